/*
 * Marks a respawn point as an editor gizmo: a 1.5-unit cube at the origin plus a unit cube 2 units
 * along local forward, which shows its facing.
 */
using UnityEngine;

public class RespawnSource : MonoBehaviour
{
	public static GameObject Create(string name)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.AddComponent<RespawnSource>();
		return gameObject;
	}

	private void OnDrawGizmos()
	{
		Gizmos.matrix = base.transform.localToWorldMatrix;
		Gizmos.color = new Color(0.5f, 0.5f, 1f, 1f);
		Gizmos.DrawCube(Vector3.zero, Vector3.one * 1.5f);
		Gizmos.DrawCube(Vector3.forward * 2f, Vector3.one);
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.matrix = base.transform.localToWorldMatrix;
		Gizmos.color = new Color(0f, 1f, 0f, 1f);
		Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 3f);
	}
}
