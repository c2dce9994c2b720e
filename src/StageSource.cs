/*
 * Root editor object for a stage: creates islands and respawn points as children of its own
 * transform, each through that child type's Create factory.
 */
using UnityEngine;

public class StageSource : MonoBehaviour
{
	public void CreateIsland(string name)
	{
		GameObject island = IslandSource.Create(name);
		island.transform.parent = base.transform;
	}

	public void CreateRespawn(string name)
	{
		GameObject respawn = RespawnSource.Create(name);
		respawn.transform.parent = base.transform;
	}

	public static GameObject Create(string name)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.AddComponent<StageSource>();
		return gameObject;
	}
}
