using UnityEngine;

/// <summary>
/// Holds scene roots and camera references used when exporting scene content.
/// </summary>
public class IcSceneExporter : MonoBehaviour {
	public Camera m_camera;
    public Transform entity;
    public Transform effect;
    public Transform npc;
    public GameObject sceneStatic;

    public string sceneName;
    public string scenePath;

	// Use this for initialization
	void Start () {
		
	}

    // Update is called once per frame
    void Update()
    {

    }
}
