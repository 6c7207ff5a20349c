/*
 * Empty MonoBehaviour with no fields, callbacks or behavior of its own.
 */
using UnityEngine;

public class IcEquipEffect : MonoBehaviour
{
	public IcEquipEffect()
	{
		
	}
}
