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

    /// <summary>Loads the part definitions, as the boot does before any menu reads them.</summary>
    public static void Defs()
    {
        LB2DefManager.sharedInstance.Load(() => { });
    }

    /// <summary>A quad GUI's batch and the orthographic camera that sees it: at 480x320, a quad's location
    /// (x, y) is the screen point (x, 320 - y).</summary>
    public static GUIQuadMgr QuadGui()
    {
        var mgr = new GameObject("GUI").AddComponent<GUIQuadMgr>();
        mgr.gameObject.layer = 5;
        var guiCamera = new GameObject("GUI Camera L1").AddComponent<Camera>();
        guiCamera.orthographic = true;
        guiCamera.orthographicSize = 160f;
        guiCamera.cullingMask = 1 << 5;
        guiCamera.transform.position = new Vector3(240f, -160f, -10f);
        return mgr;
    }

    /// <summary>A quad in the batch, centered at the location, with a collider of its size when it takes touches.</summary>
    public static GUIQuadObj Quad(Component parent, string name, Vector2 location, int width, int height, bool collider = true)
    {
        var quad = Child<GUIQuadObj>(parent.gameObject, name);
        quad.mLocation = location;
        quad.mWidth = width;
        quad.mHeight = height;
        if (collider) quad.gameObject.AddComponent<BoxCollider>().size = new Vector3(width, height, 1f);
        return quad;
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
