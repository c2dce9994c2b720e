/*
 * Keeps itself and the listed objects alive while the "SimpleBoard" scene loads, and plays its
 * tween forward after half a second. It then waits until Ready is called and destroys the listed
 * objects. ReadyWithDelay schedules Ready one second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Boot : MonoBehaviour
{
    public UITweener tween;
    public GameObject[] objectsToDestroy;
    bool isReady;

    public bool IsReady()
    {
        return isReady;
    }

	IEnumerator Start(){
		// Kept across the scene load below, so the wait for Ready runs there.
		DontDestroyOnLoad(gameObject);
		foreach(var o in objectsToDestroy)
		{
			DontDestroyOnLoad(o);
		}
		SceneManager.LoadScene("SimpleBoard");
		yield return new WaitForSeconds(0.5f);
		tween.Play(true);

        while (!isReady)
        {
            yield return null;
        }

        foreach(var o in objectsToDestroy)
        {
            Destroy(o);
        }
    }

    public void Ready()
    {
        isReady = true;
    }

    public void ReadyWithDelay()
    {
        // Invoke looks the method up by this name string, so renaming Ready breaks the call.
        Invoke("Ready", 1.0f);
    }
}
