using UnityEngine;

/// <summary>
/// 公会元帅每个等级对应的元帅按钮 脚本
/// </summary>
public class IcGuildYuanZhuItemUI : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
