/*
 * Groups planes: CreatePlane makes a PlaneSource object and parents it under this island's
 * transform.
 */
using UnityEngine;

public class IslandSource : MonoBehaviour
{
	public void CreatePlane(string name)
	{
		GameObject plane = PlaneSource.Create(name);
		plane.transform.parent = base.transform;
	}

	public static GameObject Create(string name)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.AddComponent<IslandSource>();
		return gameObject;
	}
}
