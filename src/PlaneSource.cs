/*
 * Marks a rectangular floor area of the given size and draws it as a gizmo box whose top face sits
 * at the object's local origin. pos maps between a 2D x/z pair and the transform's local position.
 * AddDefaultWalls creates four AIWallSource children, one per edge, which read this size when
 * drawn.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PlaneSource : MonoBehaviour
{
	public Vector2 size;

	public Vector2 pos
	{
		get
		{
			return new Vector2(base.transform.localPosition.x, base.transform.localPosition.z);
		}
		set
		{
			// Setting pos always resets the local y to 0.
			base.transform.localPosition = new Vector3(value.x, 0f, value.y);
		}
	}

	private void Awake()
	{
	}

	public static GameObject Create(string name)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.AddComponent<PlaneSource>();
		return gameObject;
	}

	public void AddDefaultWalls()
	{
		// Each default wall spans its whole edge, from -1 to 1.
		List<GameObject> list = new List<GameObject>
		{
			AIWallSource.Create("wall", -1f, 1f, AIWallSource.Anchor.FORWARD),
			AIWallSource.Create("wall", -1f, 1f, AIWallSource.Anchor.BACK),
			AIWallSource.Create("wall", -1f, 1f, AIWallSource.Anchor.LEFT),
			AIWallSource.Create("wall", -1f, 1f, AIWallSource.Anchor.RIGHT)
		};
		foreach (GameObject wall in list)
		{
			// Parenting comes before Relocate so each wall's plane getter can find this component.
			wall.transform.parent = base.transform;
			wall.transform.localPosition = new Vector3(0f, 0f, 0f);
			wall.GetComponent<AIWallSource>().Relocate();
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.matrix = base.transform.localToWorldMatrix;
		Gizmos.color = new Color(1f, 1f, 1f, 0.8f);
		// Centred 2 below the origin with height 4, the box spans y -4 to 0.
		Gizmos.DrawCube(Vector3.down * 2f, new Vector3(this.size.x, 4f, this.size.y));
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.matrix = base.transform.localToWorldMatrix;
		Gizmos.color = new Color(0f, 1f, 0f, 1f);
		Gizmos.DrawWireCube(Vector3.down * 2f, new Vector3(this.size.x, 4f, this.size.y));
	}
}
