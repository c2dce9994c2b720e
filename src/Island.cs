/*
 * Gives access to an island's map camera and collider by finding them among its direct children;
 * Create builds a bare island whose children carry the expected names.
 */
using System.Collections;
using UnityEngine;

public class Island : MonoBehaviour
{
    Camera mapCamera;
    public Camera MapCamera {
        get {
            return this.mapCamera;
        }
    }

    Collider aabb;
    public Collider Aabb {
        get {
            return this.aabb;
        }
    }
    
    void Awake()
    {
        Hashtable dict = new Hashtable();
        // Only direct children are scanned; two children with the same name make Hashtable.Add
        // throw, and a missing MapCamera or Plane child leaves a null GameObject whose
        // GetComponent call throws.
        foreach (Transform trans in transform) {
            dict.Add(trans.name, trans.gameObject);
        }
        
        this.mapCamera = ((GameObject)dict["MapCamera"]).GetComponent<Camera>();
        this.aabb = ((GameObject)dict["Plane"]).GetComponent<Collider>();
    }
    
    public static GameObject Create(string name)
    {
        GameObject island = new GameObject(name);

        // These child names match the keys Awake looks up, so the children come before the
        // component, whose Awake runs as it is added.
        GameObject aiWalls = new GameObject("AIWalls");
        aiWalls.transform.parent = island.transform;

        GameObject mapCamera = new GameObject("MapCamera");
        mapCamera.transform.parent = island.transform;
        
        GameObject plane = new GameObject("Plane");
        plane.transform.parent = island.transform;

        island.AddComponent<Island>();
        
        return island;
    }
}
