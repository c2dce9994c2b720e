/*
 * Builds an empty stage object with SpawnPoints, Lights, DeathWalls and AllIslands children, and
 * adds islands under AllIslands.
 */
using UnityEngine;

public class Stage : MonoBehaviour
{
    public void CreateIsland(string name)
    {
        GameObject island = Island.Create(name);
        // Finds the container by its exact child name, so CreateIsland depends on Create having
        // made a child named AllIslands.
        island.transform.parent = this.transform.Find("AllIslands");
    }

    public static GameObject Create(string name)
    {
        GameObject stageObject = new GameObject(name);

        Stage stage = stageObject.AddComponent<Stage>();

        GameObject spawnPoints = new GameObject("SpawnPoints");
        spawnPoints.transform.parent = stageObject.transform;
        
		GameObject lights = new GameObject("Lights");
        lights.transform.parent = stageObject.transform;
        
        GameObject deathWalls = new GameObject("DeathWalls");
        deathWalls.transform.parent = stageObject.transform;
        
		GameObject islands = new GameObject("AllIslands");
        islands.transform.parent = stageObject.transform;


        return stageObject;
    }
}
