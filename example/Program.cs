// The start: does the engine's part at launch and no more. It places the launch scene's script objects,
// runs the engine's frames in real time, closes the news splash if the data server shows one, places the
// title scene's BootChecker when the game loads "New Title", and prints the log.
using System.Linq;
using System.Threading;
using Models.Defs;
using Telsatix.GameLibrary.Models.Defs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static void Main()
    {
        // The launch scene: the splash with its two windows (hidden) and its image.
        var splash = new GameObject("SplashController").AddComponent<SplashController>();
        splash.newsSplash = Hidden("NewsSplash");
        splash.failedConnWindow = Hidden("FailedConnectionWindow");
        splash.splashImg = new GameObject("SplashImage").AddComponent<RawImage>();

        bool titleLoaded = false;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name != "New Title") return;
            new GameObject("BootChecker").AddComponent<BootChecker>();
            titleLoaded = true;
        };

        const float frame = 1f / 30f;
        for (int i = 0; i < 30 * 15 && !titleLoaded; i++)
        {
            Engine.Update(frame);
            // With the data server reached, the news splash waits for its close button: pressed as a user would.
            if (splash && splash.newsSplash.activeSelf) splash.OnCloseButtonClicked();
            Thread.Sleep((int)(frame * 1000));
        }
        Engine.Update(frame);

        if (!titleLoaded)
        {
            Debug.LogError("The title scene was not loaded.");
            return;
        }
        foreach (var group in DefRoot<CustomizeDef>.GetAll().GroupBy(r => r.value.GetTypeString()))
            Debug.Log(string.Format("Definition table {0}: {1} entries", group.Key, group.Count()));
    }

    static GameObject Hidden(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }
}
