/*
 * Builds a flat quad mesh sized from _UvRect and maps a pixel rectangle of the material's texture
 * onto it. Awake runs Reset to shape the mesh, then SetUv to set its UVs.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Texture3D : MonoBehaviour
{
	public Rect _UvRect; // should be left-top-width-height

    void Awake()
    {
		Reset();
        SetUv(ref _UvRect);
    }

    public void SetUv(float x0, float y0, float x1, float y1)
    {
        // UV order follows the vertex order from Reset: top-left, top-right, bottom-left,
        // bottom-right, with y1 on the top row.
        Vector2[] uvs = new Vector2[] {
									new Vector2(x0, y1),
									new Vector2(x1, y1), 
									new Vector2(x0, y0), 
									new Vector2(x1, y0)};

		MeshFilter meshFilter = transform.GetComponent(typeof(MeshFilter)) as MeshFilter;
		Mesh mesh = meshFilter.sharedMesh;
        if (mesh != null)
        {
            mesh.uv = uvs;
        }
    }

    public void SetUv(ref Rect rect)
    {
        Material mat = this.GetComponent<Renderer>().material;
        Texture texture = mat.mainTexture;

        if (texture != null)
        {
            float width = texture.width;
            float height = texture.height;
            
            // Pixel values become 0-1 UVs by dividing by the texture size. On a 512x256 texture, a
            // rect at x 64, y 32, sized 128 by 64, gives u from 0.125 to 0.375 and v from 0.125 to
            // 0.375.
            float x0 = rect.xMin / width;
            float x1 = rect.xMax / width;
            float y0 = rect.yMin / height;
            float y1 = rect.yMax / height;            
            
            SetUv(x0, y0, x1, y1);
        }
    }

    public void Reset()
    {
        // The quad is centred on the origin and is as many units wide and high as _UvRect is in
        // pixels.
        float x = _UvRect.width / 2;
        float y = _UvRect.height / 2;
        MeshFilter meshFilter = (MeshFilter)transform.GetComponent(typeof(MeshFilter));
        Mesh mesh = meshFilter.sharedMesh;
        // An existing sharedMesh is edited in place, so every object sharing that mesh changes
        // with it.
        bool new_mesh = (mesh == null);
        
        if (new_mesh)
        {
            mesh = new Mesh();
        }
        
        mesh.vertices = new Vector3[]
        {
            new Vector3(-x, y, 0),
            new Vector3(x, y, 0),
            new Vector3(-x, -y, 0),
            new Vector3(x, -y, 0)
        };
        
        int[] triangles = new int[] { 0, 1, 2, 1, 3, 2 };
        
        mesh.normals = new Vector3[]
        {
            Vector3.forward,
            Vector3.forward,
            Vector3.forward,
            Vector3.forward
        };
        
        mesh.triangles = triangles;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        
        if (new_mesh)
        {
            meshFilter.sharedMesh = mesh;
        }
    }
}
