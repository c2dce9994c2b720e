/*
 * Keeps a fixed pool of four hit-spark instances built in Awake, places one at the given point on
 * Emit, and stops them all on Clear.
 */
using System;
using UnityEngine;

public class HitSparks : MonoBehaviour
{
    ObjectPool pool;

    void Awake()
    {
        pool = (ObjectPool)gameObject.AddComponent(typeof(ObjectPool));
        pool.name = "HitSparkPool";
        for (int n = 0; n < 4; n++) {
            GameObject gameObj = UnityEngine.Object.Instantiate((GameObject)LB2Resources.HitSparks);
            HitSpark spark = (HitSpark)gameObj.AddComponent(typeof(HitSpark));
            spark.name = "HitSpark";
            pool.AddObject(spark);
        }
    }

    public void Emit(Vector3 position)
    {
        HitSpark spark = (HitSpark)pool.Activate();
        // Activate can return null, and then this emit is dropped.
        if (spark != null) {
            spark.transform.position = position;
        }
    }

    public void Clear()
    {
        foreach (HitSpark spark in pool) {
            spark.Kill();
        }
    }
}
