/*
 * Exercises the title scene, bike part purchase and usability rules, the settings window, the
 * match flow and the interstitial ads by driving the simulated Engine and the Scenes helpers. Each
 * test class constructor resets the engine before setting up scene definitions. CustomizeMenuTests
 * also clears saved app config so that earlier tests leave no selection behind. DataServer stands
 * in as an HTTP proxy on a loopback port, and the ad test routes HttpClient through it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Native;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TitleAndStoreTests
{
    public TitleAndStoreTests()
    {
        Engine.Reset();
        Scenes.Defs();
    }

    /// <summary>
    /// Gives access to the native device singleton; its acquireItem grants coins and parts for the
    /// purchase and usability checks.
    /// </summary>
    static NativeActivity Device { get { return NativeActivity.getInstance(); } }

    [Fact]
    public void APartIsUsableWhenFreeBoughtOrUnlockedByItsAchievement()
    {
        // The checks cover three routes to a usable part: BodyB and AuraNone are free, TireE
        // becomes usable once one is bought, and BodyTRex becomes usable once the Exterminator
        // achievement is unlocked.
        Assert.True(BikePartInfo.CanUseBikePart(BikePartType.BodyB));
        Assert.True(BikePartInfo.CanUseBikePart(BikePartType.AuraNone));

        Assert.False(BikePartInfo.CanUseBikePart(BikePartType.TireE));
        Device.acquireItem((int)ItemType.TireE, 1);
        Assert.True(BikePartInfo.CanUseBikePart(BikePartType.TireE));

        Assert.False(BikePartInfo.CanUseBikePart(BikePartType.BodyTRex));
        PNetHelper.UnlockAchievement(AchievementType.Exterminator);
        Assert.True(BikePartInfo.CanUseBikePart(BikePartType.BodyTRex));
    }

    [Fact]
    public void BuyingAPartWithTooFewCoinsOpensTheCoinShopAndWithEnoughAcquiresIt()
    {
        CustomizeItemInfo info = Scenes.ItemInfo();
        // The wheel-h part is priced at 50 coins.
        info.ShowItemInfo("wheel-h", true, false, false);
        Assert.Equal("50 coin", info.bikePartPriceLabel.text);

        // The player starts with no coins, so the purchase opens the coin shop instead; nothing is
        // acquired and no dialog is shown.
        info.SendMessage("BuyBikePart");

        Assert.True(GameObject.Find("LB Coin Shop").activeSelf);
        Assert.Equal(0, PNetHelper.GetQuantityOfItem(ItemType.WheelH));
        Assert.False(DialogManager.Instance.dialog.activeSelf);

        // With 80 coins the purchase goes through: 80 − 50 leaves 30, which is stored and shown on
        // the coin label, and a "Thank You" dialog opens.
        Device.acquireItem((int)ItemType.LBCOIN, 80);
        info.SendMessage("BuyBikePart");

        Assert.Equal(1, PNetHelper.GetQuantityOfItem(ItemType.WheelH));
        Assert.Equal(30, PNetHelper.GetQuantityOfItem(ItemType.LBCOIN));
        Assert.Equal("30", LBCoinManager.Current.coinLabel.text);
        Assert.True(DialogManager.Instance.dialog.activeSelf);
        Assert.Equal("Thank You", DialogManager.Instance.titleLabel.text);
        Assert.True(BikePartInfo.CanUseBikePart(BikePartType.WheelH));

        bool closed = false;
        // The submit callback receives true when OnSubmit is sent, and the dialog is hidden
        // afterwards.
        DialogManager.Instance.ShowSubmitDialog("Thank you", "You got 5 LB coins.", ok => closed = ok);
        DialogManager.Instance.SendMessage("OnSubmit");
        Assert.True(closed);
        Assert.False(DialogManager.Instance.dialog.activeSelf);
    }

    /// <summary>
    /// The window is built on an inactive object so its toggles, slider and blur are wired before
    /// activation runs its setup.
    /// </summary>
    static ConfigWindow OpenConfigWindow()
    {
        var go = Scenes.Inactive("Config Window");
        var window = go.AddComponent<ConfigWindow>();
        window.graphicsHigh = new GameObject("High").AddComponent<Toggle>();
        window.graphicsMid = new GameObject("Mid").AddComponent<Toggle>();
        window.graphicsLow = new GameObject("Low").AddComponent<Toggle>();
        window.bgmVolSlider = new GameObject("Volume").AddComponent<Slider>();
        window.blur = go.AddComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
        go.SetActive(true);
        return window;
    }

    [Fact]
    public void TheSettingsWindowSavesGraphicsAndVolumeAndTheVolumeReachesTheDevice()
    {
        // Opened first with nothing stored: the detected setting is stored and shown, and the window stays.
        ConfigWindow first = OpenConfigWindow();
        // Graphics index 0 is stored and shown as the High toggle; the volume key stays unset, so
        // the default −1 comes back.
        Engine.Update();
        Assert.True(first.graphicsHigh.isOn);
        Assert.Equal(0, PlayerPrefs.GetInt("graphicsSettings", -1));
        Assert.Equal(-1f, PlayerPrefs.GetFloat("bgmVolSettings", -1f));
        Assert.NotEqual("New Title", SceneManager.GetActiveScene().name);

        // A stored index of 1 selects the Mid toggle, and the stored volume appears on the slider.
        PlayerPrefs.SetInt("graphicsSettings", 1);
        PlayerPrefs.SetFloat("bgmVolSettings", 0.8f);
        ConfigWindow window = OpenConfigWindow();
        Assert.True(window.graphicsMid.isOn);
        Assert.Equal(0.8f, window.bgmVolSlider.value);

        // The volume reaches the device as soon as it changes, but the graphics choice is written
        // to PlayerPrefs only when Save is pressed.
        window.OnGraphicsToggleChanged(0);
        window.bgmVolSlider.value = 0.3f;
        window.OnVolumeChanged();
        Assert.Equal(0.3f, PNetHelper.GetBgmVolume());
        Assert.Equal(1, PlayerPrefs.GetInt("graphicsSettings"));

        // Save writes both settings and, after one update, the active scene is "New Title".
        window.OnSaveButtonClicked();
        Engine.Update();

        Assert.Equal(0, PlayerPrefs.GetInt("graphicsSettings"));
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("bgmVolSettings"));
        Assert.Equal("New Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheOlderTitlesStageButtonLoadsTheBoard()
    {
        // A tagged main camera with an AudioSource is set up for the title manager.
        var mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<AudioSource>();
        GUIQuadMgr gui = Scenes.QuadGui();
        var page = Scenes.Path(null, "Scenes/title");
        var go = Scenes.Inactive("Title Sub Scene Manager");
        go.tag = "TitleSubSceneManager";
        var title = go.AddComponent<TitleSubSceneManager>();
        title.infoBox = Scenes.Inactive("InfoBox").AddComponent<InfoBox>();
        title.telsatixLogo = Scenes.Quad(gui, "Logo 1", Vector2.zero, 10, 10);
        title.valtaraLogo = Scenes.Quad(gui, "Logo 2", Vector2.zero, 10, 10);
        title.dualPlay = title.dualPlayLocked = title.dualPlayIcon = Scenes.Quad(gui, "Dual Play", Vector2.zero, 10, 10);
        title.blackMask = new GameObject("Black Mask");
        title.sampleBikeCamera = new GameObject("Sample Bike Camera");
        title.customizeSubScene = Scenes.Inactive("Customize");
        title.guiCameraL1 = GameObject.Find("GUI Camera L1").GetComponent<Camera>();
        // Places a "logo" quad with a MenuButton on the title page, centred at (240, 100) and 80
        // by 30 in size.
        Scenes.Quad(page.transform, "logo", new Vector2(240f, 100f), 80, 30).gameObject.AddComponent<MenuButton>();
        go.SetActive(true);
        // The test waits up to 5 seconds for the black mask to hide, then runs another second
        // before pressing the stage button.
        Scenes.Until(() => title.blackMask.activeSelf == false, 5f);
        Engine.Run(1f);

        // The button name picks stage 1 in standard mode as a single player, which the stored
        // gameMode and IsDualPlay of 0 confirm once SimpleBoard loads.
        title.onButtonDown("singlePlayStage1Standard");
        Scenes.Until(() => SceneManager.GetActiveScene().name == "SimpleBoard", 3f);

        Assert.Equal((int)GameMode.Standard, PlayerPrefs.GetInt("gameMode"));
        Assert.Equal(0, PlayerPrefs.GetInt("IsDualPlay"));
    }

    [Fact]
    public void BackFromTheMatchLengthReturnsToTheStagesModeChoiceWithBothModeButtonsBack()
    {
        NewTitleSceneManager title = Scenes.Title();
        // Both mode buttons get the target (0, 100, 0), so it shows whether Back moves them there
        // again; choosing Standard leaves the standard button at zero.
        foreach (TweenPosition mode in new[] { title.standardTween, title.deathMatchTween }) mode.to = new Vector3(0f, 100f, 0f);
        Engine.Update();
        title.SendMessage("OnOnePlayer");
        title.SendMessage("OnStage2");
        title.SendMessage("OnStandard");
        Engine.Run(1.1f);
        Assert.Equal(Vector3.zero, title.standardTween.transform.localPosition);

        // The first Back returns to the stage 2 mode choice and moves both mode buttons back to
        // (0, 100, 0).
        title.SendMessage("OnBackToStageSelect");
        Engine.Run(1.1f);
        Assert.Equal(NewTitleSceneManager.State.OnePlayerStage2, title.CurrentState.Value);
        Assert.Equal(new Vector3(0f, 100f, 0f), title.standardTween.transform.localPosition);
        Assert.Equal(new Vector3(0f, 100f, 0f), title.deathMatchTween.transform.localPosition);

        // A second Back leads to the stage list, where Stage 3 is picked; the Stage preference is
        // zero-based, so it stores 2.
        title.SendMessage("OnBackToStageSelect");
        title.SendMessage("OnStage3");
        Assert.Equal(NewTitleSceneManager.State.OnePlayerStage3, title.CurrentState.Value);
        Assert.Equal(2, PlayerPrefs.GetInt("Stage"));
    }

    /// <summary>Counts the clicks that a back button gets.</summary>
    sealed class Clicks : MonoBehaviour
    {
        /// <summary>
        /// Incremented by each OnClick message that the button receives.
        /// </summary>
        public int count;
        void OnClick() { count++; }
    }

    [Fact]
    public void TheBackKeyClicksTheBackButtonOfTheScreenShownForOneFrame()
    {
        NewTitleSceneManager title = Scenes.Title();
        // Counters are attached by hierarchy path to the back buttons of the stage select and mode
        // select screens.
        var toHome = GameObject.Find("4. Stage Select/3/3. Back/Tween/Button").AddComponent<Clicks>();
        var toStages = GameObject.Find("5. Mode Select/3/3. Back/Tween/Button").AddComponent<Clicks>();
        Engine.Update();

        title.SendMessage("OnOnePlayer");
        // On the stage list, Escape clicks only the stage select back button.
        Input.PressKey(KeyCode.Escape);
        Engine.Update();
        Assert.Equal(1, toHome.count);
        Assert.Equal(0, toStages.count);

        // After Stage 1 is picked, Escape and two updates click the mode select back button once
        // and do not click the stage select one again.
        title.SendMessage("OnStage1");
        Input.PressKey(KeyCode.Escape);
        Engine.Update();
        Engine.Update();
        Assert.Equal(1, toStages.count);
        Assert.Equal(1, toHome.count);
    }

    [Fact]
    public void AShortSinglePlayMatchFromTheTitleIsRiddenToItsWinnerAndBackToTheTitle()
    {
        NewTitleSceneManager title = Scenes.Title();
        Engine.Update();

        title.SendMessage("OnOnePlayer");
        title.SendMessage("OnStage3");
        title.SendMessage("OnStandard");
        Assert.Equal(NewTitleSceneManager.State.MatchTypeSelect, title.CurrentState.Value);
        // Starts the short match from the match type choice; matchType 1 and Stage 2 for stage 3
        // are stored before SimpleBoard loads.
        title.StartShortMatch();
        Scenes.Until(() => SceneManager.GetActiveScene().name == "SimpleBoard");

        Assert.Equal((int)PlayerType.Single, PlayerPrefs.GetInt("gameType", -1));
        Assert.Equal((int)GameMode.Standard, PlayerPrefs.GetInt("gameMode", -1));
        Assert.Equal(2, PlayerPrefs.GetInt("Stage", -1));
        Assert.Equal(1, PlayerPrefs.GetInt("matchType", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("IsDualPlay", -1));
        // The background music is stopped by the time the board is active.
        Assert.True(PNetHelper.IsBgmStopped);

        // The board has four players, and the main player uses the shared AppConfig's player
        // config.
        Game game = Scenes.StartedBoard();
        Scenes.Until(() => game.CurrentState == GameState.Playing);
        Assert.Equal(4, game.Players.Length);
        Player me = game.MainPlayer, rival = game.Players[1];
        Assert.Same(AppConfig.SharedInstance.PlayerConfig, me.PlayerConfig);
        Scenes.Until(() => me.IsRunning && !me.IsFlying, 1f);

        // The halves of the screen turn the rider right and left; the HUD's jump button lifts it off the island.
        Scenes.Touch(360f, 160f);
        // A touch at x 360 sets direction 1 and a touch at x 120 sets direction 0; the press and
        // release at (430, 50) start the jump.
        Assert.Equal(1, me.CurrentDirection);
        Engine.Run(0.2f);
        Scenes.Touch(120f, 160f);
        Assert.Equal(0, me.CurrentDirection);
        Scenes.Touch(430f, 50f);
        Scenes.Touch(430f, 50f, TouchPhase.Ended);
        Scenes.Until(() => me.IsFlying, 0.5f);
        Scenes.Until(() => !me.IsFlying, 2f);
        Assert.True(me.IsRunning);

        // Turned right again, it dies on the trail that the rival on its right leaves.
        Scenes.Touch(360f, 160f);
        Scenes.Until(() => me.IsDead, 2f);
        // The rider dies within one unit left of the rival's x, with the rival further along z.
        Assert.InRange(me.transform.position.x, rival.transform.position.x - 1f, rival.transform.position.x);
        Assert.True(rival.transform.position.z > me.transform.position.z);

        Scenes.Until(() => game.CurrentState == GameState.GameOver);
        // The game ends with a winner other than the main player.
        Assert.Contains(game.Players, p => p.IsWinner && p != me);

        // The defeated player's "Game Over" shows through the engine's text meshes after the HUD and its text manager are off.
        GUITextObj gameText = null;
        // Polls for an enabled GUITextObj whose text is "Game", keeping the match in gameText.
        Scenes.Until(() => (gameText = System.Array.Find(UnityEngine.Object.FindObjectsOfType<GUITextObj>(), t => t.Enabled && t.Text == "Game")) != null);
        Assert.False(game.TextMgr.gameObject.activeSelf);
        Assert.Equal("Game", gameText.GetComponent<TextMesh>().text);
        Assert.True(gameText.GetComponent<MeshRenderer>().enabled);
        Assert.NotNull(gameText.GetComponent<TextMesh>().font);
        Engine.Run(1.5f);
        // After 1.5 seconds, the text's screen position must lie inside the 480 by 320 view.
        Vector3 onScreen = Scenes.OnScreen(gameText);
        Assert.InRange(onScreen.x, 0f, 480f);
        Assert.InRange(onScreen.y, 0f, 320f);
        Scenes.Until(() => SceneManager.GetActiveScene().name == "New Title");
        // After returning to "New Title", no Game instance remains shared.
        Assert.Null(Game.SharedInstance);
    }

    /// <summary>Answers every request it gets, as a proxy would, with the cloud data; records the request lines.</summary>
    sealed class DataServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; Address reads back the port that was given.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> requests = new List<string>();

        public DataServer(string json)
        {
            listener.Start();
            // The background thread does not keep the process alive. Stopping the listener makes
            // AcceptTcpClient throw, and the catches below end the loop quietly.
            new Thread(() =>
            {
                try
                {
                    while (true)
                        using (TcpClient client = listener.AcceptTcpClient())
                        using (NetworkStream stream = client.GetStream())
                        {
                            var buffer = new byte[4096];
                            int read = stream.Read(buffer, 0, buffer.Length);
                            // The lock is needed because the list is filled from the server thread
                            // while the test thread reads it.
                            lock (requests) requests.Add(Encoding.ASCII.GetString(buffer, 0, read).Split('\r')[0]);
                            byte[] body = Encoding.UTF8.GetBytes(json);
                            // Content-Length counts the UTF-8 bytes of the body. Connection: close
                            // matches the server closing the socket when the using block ends.
                            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                            stream.Write(head, 0, head.Length);
                            stream.Write(body, 0, body.Length);
                        }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        public string Address { get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Dispose() { listener.Stop(); }
    }

    [Fact]
    public void LeavingCustomizeShowsTheInterstitialOfTheWeightedNetworkFirstAndFallsThroughBoth()
    {
        var log = new List<string>();
        LogCallback record = (message, stack, type) => { lock (log) log.Add(message); };
        // The previous default proxy is kept so the finally block can restore it for later tests.
        IWebProxy proxy = HttpClient.DefaultProxy;
        // The cloud data gives Facebook a weight of 100 and AdMob 0, so Facebook's interstitial is
        // tried first.
        using (var server = new DataServer("{\"ad_inter_admob\":\"0\",\"ad_inter_fb\":\"100\",\"splash_type\":\"fb\"}"))
        {
            // Every HttpClient request is sent to the local server acting as a proxy.
            HttpClient.DefaultProxy = new WebProxy(server.Address);
            Application.logMessageReceived += record;
            try
            {
                NewTitleSceneManager title = Scenes.Title();
                var adManager = new GameObject("AdManager").AddComponent<AdManager>();
                adManager.adDialog = Scenes.Inactive("Ad Dialog");
                new GameObject("Interstitial").AddComponent<InterstitialAdPresenter>().adManager = adManager;
                Engine.Update();

                title.SendMessage("OnCustomize");
                title.SendMessage("OnBackToMainMenu");
                // Up to 1000 updates, 5 ms apart, are run until the final "No fallback" failure is
                // logged.
                for (int i = 0; i < 1000 && !log.Exists(m => m.Contains("No fallback")); i++)
                {
                    Engine.Update();
                    Thread.Sleep(5);
                }

                Assert.Contains(server.requests, r => r.StartsWith("GET http://data.example/data?"));
                int facebook = log.FindIndex(m => m == "FBInterstitialAd showing...");
                int adMob = log.FindIndex(m => m == "AdMobInterstitialAd showing...");
                // The Facebook ad is shown before AdMob, AdMob then fails with "No fill", and the
                // interstitial as a whole fails with no fallback left.
                Assert.True(0 <= facebook && facebook < adMob);
                Assert.Contains(log, m => m.StartsWith("AdMobInterstitialAd failed: ") && m.Contains("No fill"));
                Assert.Contains(log, m => m.StartsWith("interstitial failed: ") && m.Contains("No fallback"));
            }
            finally
            {
                // The handler is unsubscribed and the proxy restored even when an assertion fails,
                // so other tests are not affected.
                Application.logMessageReceived -= record;
                HttpClient.DefaultProxy = proxy;
            }
        }
    }
}

public class CustomizeMenuTests
{
    public CustomizeMenuTests()
    {
        Engine.Reset();
        Scenes.Defs();
        AppConfig.ClearSavedData();
    }

    [Fact]
    public void ASidewaysMouseDragTurnsTheBikeViewerRoundTheBikeAtItsHeightAndDistance()
    {
        var viewer = new GameObject("Bike Viewer Camera").AddComponent<BikeViewerCamera>();
        // The mouse is released first so the drag starts from a settled frame; a 60-pixel drag to
        // the right is then made and released.
        Input.SetMouse(new Vector3(100f, 100f), false);
        Engine.Update();
        Vector3 rest = viewer.transform.position;

        Input.SetMouse(new Vector3(100f, 100f), true);
        Engine.Update();
        Input.SetMouse(new Vector3(160f, 100f), true);
        Engine.Update();
        Input.SetMouse(new Vector3(160f, 100f), false);
        Engine.Run(1f);

        Vector3 turned = viewer.transform.position;
        // The camera has moved more than a unit, kept its height, and stays viewer.distance from
        // the world origin.
        Assert.True(Vector3.Distance(rest, turned) > 1f);
        Assert.Equal(rest.y, turned.y, 3);
        Assert.Equal(viewer.distance, turned.magnitude, 3);
    }

    static CustomizeItemButton Button(GameObject menu, BikePartType part)
    {
        // Returns the first button in the menu for that part, or null if there is none.
        return System.Array.Find(menu.GetComponentsInChildren<CustomizeItemButton>(), b => b.bikePartType == part);
    }

    [Fact]
    public void ThePartMenusListEveryPartAndAUsablePickIsAppliedSavedAndShownOnThePreviewBike()
    {
        CustomizeMenuCreator creator = Scenes.MenuCreator();
        Engine.Update();

        // The menus list 29 body and 10 ability buttons. BodyA is selected by default, BodyC is
        // unlocked and BodyD is locked.
        Assert.Equal(29, creator.bodyMenu.GetComponentsInChildren<CustomizeItemButton>().Length);
        Assert.Equal(10, creator.abilityMenu.GetComponentsInChildren<AbilityItemButton>().Length);
        Assert.True(Button(creator.bodyMenu, BikePartType.BodyA).selectCheckbox.isChecked);
        Assert.True(Button(creator.bodyMenu, BikePartType.BodyC).unlockCheckbox.isChecked);
        Assert.False(Button(creator.bodyMenu, BikePartType.BodyD).unlockCheckbox.isChecked);

        // Checking BodyC unchecks BodyA, sets the body in the player config, saves it in the
        // "appConfig" XML, fits it on the preview bike and shows its name.
        Button(creator.bodyMenu, BikePartType.BodyC).selectCheckbox.isChecked = true;

        Assert.False(Button(creator.bodyMenu, BikePartType.BodyA).selectCheckbox.isChecked);
        Assert.Equal(BikeBodyType.BodyC, AppConfig.SharedInstance.PlayerConfig.BikeConfig.BodyType);
        Assert.Contains("<BodyType>BodyC</BodyType>", PlayerPrefs.GetString("appConfig"));
        Assert.Equal(BikeBodyType.BodyC, creator.sampleBike.CurrentBodyType);
        Assert.Equal("Body C", creator.customizeItemInfo.nameLabel.text);

        // WheelG is not usable, so the configured wheel stays WheelA, though the info panel still
        // shows its name and 50-coin price.
        Button(creator.wheelMenu, BikePartType.WheelG).selectCheckbox.isChecked = true;

        Assert.Equal(BikeWheelType.WheelA, AppConfig.SharedInstance.PlayerConfig.BikeConfig.WheelType);
        Assert.Equal("Wheel G", creator.customizeItemInfo.nameLabel.text);
        Assert.Equal("50 coin", creator.customizeItemInfo.bikePartPriceLabel.text);
    }

    /// <summary>A part image of the older title's strip: a quad of the width, with its collider.</summary>
    static Texture3D PartImage(GameObject parent, string name, float width)
    {
        // The object stays inactive while the collider and a UV rect of the given width by 60 are
        // set, and is activated last.
        var image = Scenes.Inactive(name).AddComponent<Texture3D>();
        image.gameObject.AddComponent<MeshCollider>();
        image._UvRect = new Rect(0f, 0f, width, 60f);
        image.transform.parent = parent != null ? parent.transform : null;
        image.gameObject.SetActive(true);
        return image;
    }

    [Fact]
    public void AFlickInsideANarrowGroupOfTheOlderTitlesPartStripRestsWithinTheGroupsSlack()
    {
        // MenuManager is looked up by name in the assembly of CustomizeMenu.
        new GameObject("Menu Manager").AddComponent(typeof(CustomizeMenu).Assembly.GetType("MenuManager"));
        var guiCamera = new GameObject("GUI Camera").AddComponent<Camera>();
        guiCamera.orthographic = true;
        // An orthographic size of 160 gives a view 320 units tall.
        guiCamera.orthographicSize = 160f;
        guiCamera.transform.position = new Vector3(0f, 0f, -10f);
        var go = Scenes.Inactive("Customize Menu");
        go.AddComponent<BoxCollider>();
        var strip = go.AddComponent<CustomizeMenu>();
        strip.guiCamera = guiCamera;
        strip.sampleBike = new GameObject("SampleBike").AddComponent<SampleBike>();
        strip.infoBox = Scenes.Inactive("InfoBox").AddComponent<InfoBox>();
        strip.partEffect = PartImage(null, "Part Effect", 100f);
        GameObject icon = Engine.NewPrefab("Icon");
        PartImage(icon, "Image", 20f);
        // One icon image serves as the prefab for locked, info and new parts alike.
        strip._LockPartPrefab = strip._InfoPartPrefab = strip._NewPartPrefab = icon.transform.Find("Image").gameObject;
        // One part in each of the three groups, each 100 wide: a group narrower than the 480-wide view.
        foreach (BikePartType part in new[] { BikePartType.BodyA, BikePartType.TireA, BikePartType.WheelA })
        {
            var item = Scenes.Child<CustomizeMenuItem>(go, part.ToString());
            item.BikePartType = part;
            PartImage(item.gameObject, "Image", 100f);
        }
        go.SetActive(true);
        Engine.Update();
        float start = go.transform.position.x;

        // The finger drags the strip 100 to the left, holds still and lifts.
        Input.SetMouse(new Vector3(300f, 160f), true);
        Engine.Update();
        for (float x = 280f; x >= 200f; x -= 20f)
        {
            Input.SetMouse(new Vector3(x, 160f), true);
            Engine.Update();
        }
        Engine.Run(0.5f);
        Input.SetMouse(new Vector3(200f, 160f), false);
        Engine.Run(2f);

        // A precision of 0 compares after rounding, so the strip must end within about half a unit
        // of 100 left of where it started.
        Assert.Equal(start - 100f, go.transform.position.x, 0);
    }
}
