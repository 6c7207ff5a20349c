/*
 * Attached to the main camera by IcCameraManager.Init. Before each render it writes every
 * registered role's current height into that role's material as _RolePosY. Roles are registered
 * with a material and removed by role.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class stRoleRenderEvent
{
	public Material mat;
	public IcRole	role;
}

public class IcRenderManager : MonoBehaviour {
	
	List<stRoleRenderEvent> m_roleRenderEvent = new List<stRoleRenderEvent>();
	
	/// shader中属性_RolePosY的id
	public static int PropertyId_rolePosY = 0;
	
	void Start() {
		// The static id is resolved when this component starts. Until then it holds 0, and every
		// instance shares it.
		PropertyId_rolePosY = Shader.PropertyToID("_RolePosY");
	}

	void OnPreRender() {
		// Runs in reverse and skips null entries. Roles that are not visible keep their last
		// written value.
		for (int i = m_roleRenderEvent.Count - 1; i >= 0; --i) {
			stRoleRenderEvent evt = m_roleRenderEvent[i];
			if (evt != null) {
				SetGhostProperty(evt.mat, evt.role);
			}
		}
	}

	void SetGhostProperty(Material mat, IcRole role) {
		if (mat == null || role == null || !role.isVisible) return;
		float posY = role.GetPosition().y;
		mat.SetFloat(PropertyId_rolePosY, posY);
	}
	
	/// <summary>
	/// No duplicate check is made, so one role can have several entries, each with its own
	/// material.
	/// </summary>
	public void AddRoleRenderEvent(Material mat, IcRole role) {
		if (mat == null || role == null) return;
		stRoleRenderEvent evt = new stRoleRenderEvent();
		evt.mat = mat;
		evt.role = role;
		m_roleRenderEvent.Add(evt);
	}
	
	/// <summary>
	/// Removes every entry for the role. Iterating in reverse keeps indices valid while items are
	/// removed.
	/// </summary>
	public void RemoveRoleRenderEvent(IcRole role) {
		if (role == null || m_roleRenderEvent.Count < 1) return;
		for (int i = m_roleRenderEvent.Count - 1; i >= 0; --i) {
			stRoleRenderEvent evt = m_roleRenderEvent[i];
			if (evt != null && evt.role == role) {
				m_roleRenderEvent.RemoveAt(i);
			}
		}
	}
	
	public void AddUIRenderQueueEvent() {
	}
	
	public void RemoveUIRenderQueueEvent() {
	}
}
