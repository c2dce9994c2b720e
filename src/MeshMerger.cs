using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Merges the part meshes of a bike into one mesh on its own object, drawn with one material. With
/// no meshFilters given it takes those of its children. The renderer starts disabled, as the rider
/// starts hidden.
/// </summary>
public class MeshMerger : MonoBehaviour
{
	public MeshFilter[] meshFilters;
	public Material material;

	void Start()
	{
		var filters = new List<MeshFilter>(meshFilters != null && meshFilters.Length > 0 ? meshFilters : GetComponentsInChildren<MeshFilter>(true));
		filters.Remove(GetComponent<MeshFilter>());

		var combine = new List<CombineInstance>();
		Matrix4x4 toLocal = transform.worldToLocalMatrix;
		foreach (MeshFilter filter in filters) {
			if (filter.sharedMesh != null) {
				combine.Add(new CombineInstance { mesh = filter.sharedMesh, transform = toLocal * filter.transform.localToWorldMatrix });
			}
		}
		var mesh = new Mesh();
		mesh.CombineMeshes(combine.ToArray());

		MeshFilter merged = GetComponent<MeshFilter>() ?? gameObject.AddComponent<MeshFilter>();
		merged.mesh = mesh;
		MeshRenderer renderer = gameObject.AddComponent<MeshRenderer>();
		renderer.material = material;
		renderer.enabled = false;
	}
}
