/*
 * Plain data for one path node: a node type, a world position, and integer settings for chat,
 * script, scene, task count, wait time and server values.
 */
using UnityEngine;

public class IcNPCPathNode
{
	private const int SERVER_NODETYPE_MAX = 99;

	public eNPCPathNodeType nodeType;

	public Vector3 position;

	public bool sayByNpcType;

	public int npcTypeId;

	public int chatSeqId;

	public int scriptId;

	public int sceneId;

	public int sceneX;

	public int sceneY;

	public int taskCount;

	public int waitMilliSecond;

	public int serverX;

	public int serverY;

	public int serverValue;

	public int serverScript;
}
