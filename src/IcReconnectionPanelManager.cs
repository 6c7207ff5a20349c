using UnityEngine;

/// <summary>
/// Reconnection panel with empty Start and Update; it has no behaviour yet.
/// </summary>
public class IcReconnectionPanelManager : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
