/*
 * Calls App.Update every frame once Start has run.
 */
using UnityEngine;

public class AppUpdater : MonoBehaviour
{
    bool started;

    void Start()
    {
        started = true;
    }

    void Update()
    {
        if (!started) { return; }
        App.Update();
    }
}
