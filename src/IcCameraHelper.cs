/*
 * Unity component whose Start, Update and gizmo callbacks have empty bodies.
 */
using UnityEngine;

public class IcCameraHelper : MonoBehaviour
{
	public IcCameraHelper()
	{	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnDrawGizmos()
	{
	}
}
