/*
 * Describes one wall along an edge of the parent PlaneSource and draws it in the editor as a
 * translucent red box, with a green wireframe when selected. pos and size are recomputed on every
 * read from anchor, leftLength, rightLength and the parent's PlaneSource size, so the wall must
 * already sit under a PlaneSource when they are read.
 */
using UnityEngine;

public class AIWallSource : MonoBehaviour
{
	public enum Anchor
	{
		FORWARD,
		BACK,
		LEFT,
		RIGHT
	}

	public AIWallSource.Anchor _anchor;

	public AIWallSource.Anchor anchor
	{
		get
		{
			return this._anchor;
		}
		set
		{
			this._anchor = value;
			// Create sets anchor before the wall has a parent, so Relocate is skipped in that
			// case.
			if (base.transform.parent != null)
			{
				this.Relocate();
			}
		}
	}

	public float rightLength = -1f;

	public float leftLength = 1f;

	public PlaneSource plane
	{
		get
		{
			return base.transform.parent.GetComponent<PlaneSource>();
		}
	}

	private float lrOffset
	{
		get
		{
			// Span centre as a fraction of the plane's extent, with lengths -1 and 1 at the edge's
			// two ends: left 1, right 0 gives midpoint 0.5, times 0.5 is 0.25.
			return Mathf.Lerp(this.leftLength, this.rightLength, 0.5f) * 0.5f;
		}
	}

	private float lrLength
	{
		get
		{
			// Span width as a fraction of the edge: left 1, right -1 gives 1, the whole edge; left
			// 1, right 0 gives 0.5.
			return Mathf.Abs(this.leftLength - this.rightLength) * 0.5f;
		}
	}

	public Vector3 pos
	{
		get
		{
			if (this.anchor == AIWallSource.Anchor.FORWARD)
			{
				return new Vector3(this.lrOffset * this.plane.size.x, 2f, this.plane.size.y * 0.5f);
			}
			if (this.anchor == AIWallSource.Anchor.BACK)
			{
				return new Vector3(this.lrOffset * this.plane.size.x, 2f, -this.plane.size.y * 0.5f);
			}
			if (this.anchor == AIWallSource.Anchor.RIGHT)
			{
				return new Vector3(this.plane.size.x * 0.5f, 2f, this.lrOffset * this.plane.size.y);
			}
			// LEFT falls through to here, the negative-x edge.
			return new Vector3(-this.plane.size.x * 0.5f, 2f, this.lrOffset * this.plane.size.y);
		}
	}

	public Vector3 size
	{
		get
		{
			if (this.anchor == AIWallSource.Anchor.FORWARD || this.anchor == AIWallSource.Anchor.BACK)
			{
				return new Vector3(this.plane.size.x * this.lrLength, 4f, 0.2f);
			}
			return new Vector3(0.2f, 4f, this.plane.size.y * this.lrLength);
		}
	}

	public static GameObject Create(string name, float right, float left, AIWallSource.Anchor anchor)
	{
		GameObject gameObject = new GameObject(name);
		AIWallSource wallSource = gameObject.AddComponent<AIWallSource>();
		wallSource.rightLength = right;
		wallSource.leftLength = left;
		wallSource.anchor = anchor;
		return gameObject;
	}

	public void Relocate()
	{
	}

	private void OnDrawGizmos()
	{
		Gizmos.matrix = base.transform.localToWorldMatrix;
		Gizmos.color = new Color(1f, 0f, 0f, 0.3f);
		Gizmos.DrawCube(this.pos, this.size);
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.matrix = base.transform.localToWorldMatrix;
		Gizmos.color = new Color(0f, 1f, 0f, 1f);
		Gizmos.DrawWireCube(this.pos, this.size);
	}
}
