using System.Reflection;
using UnityEngine;

/// <summary>
/// The scene objects that the code under test looks up (by field, name or tag), with blank
/// placeholders for art; the scenes themselves are not rebuilt.
/// </summary>
static class Scenes
{
    /// <summary>Sets a serialized private field, as the scene would.</summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    public static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    /// <summary>What Game.Awake looks up: its cameras and a stage with one island and four respawn points.</summary>
    public static Game Game()
    {
        var go = Inactive("Game");
        var game = go.AddComponent<Game>();
        game.UpperCameraBase = new GameObject("UpperCameraBase").AddComponent<CameraBase>();
        game.LowerCameraBase = new GameObject("LowerCameraBase").AddComponent<CameraBase>();
        var mainCamera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        Set(game, "mainCamera", mainCamera);
        game.Stage1Prefab = Stage();
        go.SetActive(true);
        return game;
    }

    static GameObject Stage()
    {
        GameObject stage = Engine.NewPrefab("Stage");
        var island = new GameObject("Island1") { tag = "Island" };
        island.transform.parent = stage.transform;
        Child<Camera>(island, "MapCamera");
        var plane = Child<BoxCollider>(island, "Plane");
        plane.size = new Vector3(200f, 0.1f, 200f);
        plane.gameObject.tag = "Terrain";
        plane.gameObject.layer = 28;
        island.AddComponent<Island>();
        for (int i = 0; i < 4; i++)
        {
            var respawn = new GameObject("Respawn" + i) { tag = "Respawn" };
            respawn.transform.parent = stage.transform;
            respawn.transform.position = new Vector3(-30f + 20f * i, 0f, 0f);
        }
        return stage;
    }
}
