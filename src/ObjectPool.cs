/*
 * Keeps pooled objects in an idle list and an active list. Activate moves the last idle object to
 * active, and each Update returns objects that are no longer living to the idle list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
public class ObjectPool : MonoBehaviour, IEnumerable {
	
	List<IPoolObject> pool = new List<IPoolObject>();
    List<IPoolObject> activeObjects = new List<IPoolObject>();
	
	public void AddObject(IPoolObject obj)
	{
		pool.Add(obj);
	}
    
    public IPoolObject this[int index]
    {
        get
        {
            return activeObjects[index];
        }
    }
	
	public int ActiveObjectCount
	{
		get
		{
			return activeObjects.Count;
		}
	}
    
    public System.Collections.IEnumerator GetEnumerator()
    {
        return activeObjects.GetEnumerator();
    }
    
	public IPoolObject Activate()
	{
		// Returns null when no idle object is left; idle objects are taken from the end, last in
		// first out.
		if (pool.Count > 0)
		{
			IPoolObject obj = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
            activeObjects.Add(obj);
			obj.Activated();
			return obj;
		}
		return null;
	}
	
	void Update()
	{
		// Walks backwards so RemoveAt doesn't shift items not yet visited.
		for (int i = activeObjects.Count - 1; i >= 0; i--)
		{
			IPoolObject obj = activeObjects[i];
			if (!obj.IsLiving)
			{
				activeObjects.RemoveAt(i);
				pool.Add(obj);
				obj.Deactivated();
			}
		}
	}
}
