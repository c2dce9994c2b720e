using System.Linq;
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

    /// <summary>The board's scene ("SimpleBoard") as Game and its HUD look it up: the cameras, the quad GUI with the
    /// single-play and dual-play HUDs, the messages, the result cards, the text manager, the stages and the rider
    /// prefab. Placed by a test after the board loads, as the scene's objects are.</summary>
    public static Game Board()
    {
        var go = Inactive("Game");
        var game = go.AddComponent<Game>();
        game.PlayerPrefab = RiderPrefab();
        game.Stage1Prefab = game.Stage2Prefab = game.Stage3Prefab = game.Stage4Prefab = Stage();
        game.UpperCameraBase = CameraBase("UpperCameraBase");
        game.LowerCameraBase = CameraBase("LowerCameraBase");
        game.MainCamera = Camera<PlayerCamera>("MainPlayerCamera");
        game.SubCamera = Camera<PlayerCamera>("SubPlayerCamera");
        var mainCamera = Camera<UnityStandardAssets.ImageEffects.BloomOptimized>("Main Camera");
        mainCamera.tag = "MainCamera";
        Set(game, "mainCamera", mainCamera.GetComponent<Camera>());
        Set(game, "StartButton", Inactive("StartButton"));
        Set(game, "PreStart", new GameObject("PreStart"));
        Set(game, "loadingText", new GameObject("LoadingText").AddComponent<UnityEngine.UI.Text>());
        game.LoadingSplash = new GameObject("LoadingSplash").AddComponent<TweenPosition>();
        game.UpperGameMessage = new GameObject("UpperGameMessage").AddComponent<GameMessage>();
        game.LowerGameMessage = new GameObject("LowerGameMessage").AddComponent<GameMessage>();
        game.LowerGameMessage.Type = GameMessageType.Lower;

        // The GUI lies away from the arena, as its own layer; its camera sees the 480x320 layout. Its parts wake once
        // it is whole, as a loaded scene's objects do.
        var gui = Inactive("GUI").AddComponent<GUIQuadMgr>();
        gui.gameObject.layer = 5;
        gui.gameObject.AddComponent<CrossPlatformGui>().material = new Material(Shader.Find("GUI"));
        game.gui = gui.gameObject;
        game.guiCameras = Child<GUICameras>(gui.gameObject, "GUICameras");
        var guiCamera = Child<Camera>(game.guiCameras.gameObject, "GUI Camera L1");
        guiCamera.orthographic = true;
        guiCamera.orthographicSize = 160f;
        guiCamera.cullingMask = 1 << 5;
        guiCamera.transform.localPosition = new Vector3(240f, -160f, -10f);
        Child<GUITextMgr>(gui.gameObject, "GUITextMgr");
        game.BlackScreen = Part<SplashScreen>(gui, "BlackScreen", "Splash");
        game.ResultGui = Part<ResultGui>(gui, "ResultGui");

        var single = game.SinglePlayHud = Child<SinglePlayHud>(gui.gameObject, "SinglePlayHud");
        single.boost = Boost(single, "Boost", PlayerGuiType.SinglePlay, new Vector2(50f, 270f));
        single.jump = Jump(single, "Jump", PlayerGuiType.SinglePlay, new Vector2(430f, 270f));
        single.player = Players(single, "Players", PlayerGuiType.SinglePlay);
        single.main = Part<NewGuiMain>(single, "Main", "ResumeButton", "ExitButton", "Mask", "LeftArrow", "RightArrow", "TimeBack",
            "TimeSecH", "TimeSecL", "TimeMSecH", "TimeMSecL", "TimePeriod", "NoLimit", "PauseButton");
        single.map = Part<NewGuiMap>(single, "Map", "MapThumbIcon1", "MapThumbIcon2", "MapThumbIcon3", "MapThumbIcon4", "MapTapAreaL",
            "MapTapAreaT", "MapTapAreaR", "MapTapAreaB", "MapArrowL", "MapArrowT", "MapArrowR", "MapArrowB", "MapBack", "MapThumbFocus", "MapThumbFrame");
        single.result = Part<NewGuiResult>(single, "Result");
        single.abilityGui = Abilities(gui, "AbilityGui", PlayerGuiType.SinglePlay);

        // The dual-play HUD is laid out on the 320x480 portrait design; the second player's copy is turned round.
        var dual = game.DualPlayHud = Child<DualPlayHud>(gui.gameObject, "DualPlayHud");
        dual.boost1 = Boost(dual, "Boost1", PlayerGuiType.DualPlayUpright, new Vector2(50f, 430f));
        dual.boost2 = Boost(dual, "Boost2", PlayerGuiType.DualPlayUpsideDown, new Vector2(50f, 430f));
        dual.jump1 = Jump(dual, "Jump1", PlayerGuiType.DualPlayUpright, new Vector2(270f, 430f));
        dual.jump2 = Jump(dual, "Jump2", PlayerGuiType.DualPlayUpsideDown, new Vector2(270f, 430f));
        dual.player1 = Players(dual, "Players1", PlayerGuiType.DualPlayUpright);
        dual.player2 = Players(dual, "Players2", PlayerGuiType.DualPlayUpsideDown);
        dual.result = Part<NewGuiResult>(dual, "Result");
        dual.AbilityGui1 = Abilities(gui, "AbilityGui1", PlayerGuiType.DualPlayUpright, new Vector2(160f, 430f), 0f);
        dual.AbilityGui2 = Abilities(gui, "AbilityGui2", PlayerGuiType.DualPlayUpsideDown, new Vector2(160f, 50f), 180f);
        gui.transform.position = new Vector3(0f, -1000f, 0f);
        gui.gameObject.SetActive(true);
        go.SetActive(true);
        return game;
    }

    /// <summary>Runs frames until the condition holds; fails past the given seconds.</summary>
    public static void Until(System.Func<bool> done, float seconds = 30f)
    {
        for (float t = 0f; !done(); t += 1f / 30f)
        {
            if (t > seconds) throw new System.TimeoutException("Still waiting after " + seconds + " s");
            Engine.Update();
        }
    }

    /// <summary>The point on the screen where the GUI camera draws the quad.</summary>
    public static Vector3 OnScreen(Component quad)
    {
        return GameObject.Find("GUI Camera L1").GetComponent<Camera>().WorldToScreenPoint(quad.transform.position);
    }

    /// <summary>A touch of one frame at the screen point.</summary>
    public static void Touch(float x, float y, TouchPhase phase = TouchPhase.Began)
    {
        Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(x, y), phase = phase });
        Engine.Update();
    }

    /// <summary>Places the board and presses its start button once it shows, as a player does.</summary>
    public static Game StartedBoard()
    {
        Game game = Board();
        GameObject startButton = Get<GameObject>(game, "StartButton");
        Until(() => startButton.activeSelf);
        game.OnClickStartButton();
        return game;
    }

    /// <summary>The riders of an offline match, as the program gets them: the title prepares App's four players, the
    /// board is placed and started, and Game sets the riders up once it is ready. The first is the device's own.</summary>
    public static Player[] Riders()
    {
        App.prepareForSinglePlay();
        Game game = StartedBoard();
        Until(() => game.Players != null);
        return game.Players;
    }

    /// <summary>A packet from another peer, for the device's next receive.</summary>
    public static void Deliver(GamePacket packet, int peer)
    {
        packet.PeerIndex = peer;
        Native.NativeActivity.getInstance().Deliver(GamePacketSerializer.Serialize(packet));
    }

    /// <summary>A network match with this device as a client at the peer (0 unless given) and the host at the other: the host's start
    /// packet reaches the title, the board loads and is started, and the host's ready notice lets Game set the riders
    /// up. It stops while Game waits for the host's loading notice, before actions are allowed.</summary>
    public static Game ClientMatch(int peer = 0)
    {
        hostPeer = 1 - peer;
        App.isGameStarted = false;
        Native.NativeActivity.getInstance().OpenSession(peer, 2, false, true, 1);
        Title();
        new GameObject("App").AddComponent<AppUpdater>();
        Engine.Update();
        App.SessionDidStart();
        var host = new PlayerConfig { PlayerIndex = hostPeer, PlayerName = "Host", PlayerColorIndex = PlayerColorIndex.Two };
        var device = new PlayerConfig { PlayerIndex = peer };
        Deliver(new NotifyGameStartPacket { GameMode = GameMode.Standard, Stage = GameStage.Stage1, PlayerConfigs = peer == 0 ? new[] { device, host } : new[] { host, device } }, hostPeer);
        Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SimpleBoard");
        Game game = StartedBoard();
        Deliver(new NotifyReady(), hostPeer);
        Until(() => game.Players != null);
        return game;
    }

    static int hostPeer;

    /// <summary>The host's loading notice: the round starts and actions are allowed.</summary>
    public static void HostLoaded()
    {
        Deliver(new NotifyLoadingCompleted(), hostPeer);
        Until(() => Game.EnableToProceedActionPackets);
    }

    static T Camera<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<Camera>();
        go.AddComponent<Animation>();
        return go.AddComponent<T>();
    }

    static CameraBase CameraBase(string name)
    {
        var cameraBase = Inactive(name).AddComponent<CameraBase>();
        Child<Camera>(cameraBase.gameObject, "CutInCamera").gameObject.AddComponent<Animation>();
        cameraBase.gameObject.SetActive(true);
        return cameraBase;
    }

    /// <summary>A touchable quad of the GUI with a button, centered at the location.</summary>
    public static GUIQuadObj Button(Component parent, string name, Vector2 location = default)
    {
        GUIQuadObj quad = Quad(parent, name, location, 40, 40);
        quad.gameObject.AddComponent<NewGuiButton>();
        return quad;
    }

    /// <summary>A HUD part under the GUI: its named quads, and a quad (with the component) for each of its fields that
    /// is not set; its arrays are empty.</summary>
    static T Part<T>(Component parent, string name, params string[] quads) where T : Component
    {
        var part = Child<T>(parent.gameObject, name);
        foreach (string quad in quads) Button(part, quad);
        foreach (FieldInfo f in typeof(T).GetFields())
        {
            if (f.GetValue(part) != null) continue;
            if (f.FieldType.IsArray) f.SetValue(part, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
            else if (f.FieldType == typeof(GUIQuadObj)) f.SetValue(part, Button(part, f.Name));
            else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(part, Button(part, f.Name).gameObject.AddComponent(f.FieldType));
        }
        return part;
    }

    static NewGuiBoost Boost(Component hud, string name, PlayerGuiType type, Vector2 button)
    {
        var boost = Part<NewGuiBoost>(hud, name, "BoostButton", "BoostFrame", "BoostGauge", "BoostWaitButton", "BoostWhiteGrow", "BoostYellowGrow");
        boost.guiType = type;
        Button(boost, "BoostOKButton", button);
        boost.transform.Find("BoostGauge").gameObject.AddComponent<NewGuiGauge>();
        return boost;
    }

    static NewGuiJump Jump(Component hud, string name, PlayerGuiType type, Vector2 button)
    {
        var jump = Part<NewGuiJump>(hud, name, "JumpButton", "JumpChargeGauge", "JumpFrame", "JumpGauge", "JumpWaitButton",
            "JumpWhiteGrow", "JumpYellowGrow");
        jump.guiType = type;
        Button(jump, "JumpOKButton", button);
        jump.transform.Find("JumpGauge").gameObject.AddComponent<NewGuiGauge>();
        jump.transform.Find("JumpChargeGauge").gameObject.AddComponent<NewGuiGauge>();
        return jump;
    }

    static NewGuiPlayer Players(Component hud, string name, PlayerGuiType type)
    {
        var quads = new System.Collections.Generic.List<string> { "PlayerBack" };
        for (int i = 1; i <= 4; i++)
        {
            quads.Add("Player" + i + "Icon");
            quads.Add("Player" + i + "Select");
            for (int j = 1; j <= 3; j++) quads.Add("Lamp" + i + "_" + j);
        }
        var players = Part<NewGuiPlayer>(hud, name, quads.ToArray());
        players.GUIType = type;
        players.transform.Find("PlayerBack").GetComponent<GUIQuadObj>().mLocation = new Vector2(60f, 30f);
        // The single-play rows stand one under the other down the left side, each icon with its select mark.
        for (int i = 1; i <= 4 && type == PlayerGuiType.SinglePlay; i++)
            foreach (string quad in new[] { "Icon", "Select" })
                players.transform.Find("Player" + i + quad).GetComponent<GUIQuadObj>().mLocation = new Vector2(20f, 80f + 30f * i);
        return players;
    }

    /// <summary>An ability slot with its picker: the frame at the location, back and next beside it, turned by the degrees.</summary>
    static AbilityGui Abilities(Component gui, string name, PlayerGuiType type, Vector2 frame = default, float degrees = 0f)
    {
        var abilities = Part<AbilityGui>(gui, name);
        abilities.gameObject.AddComponent<SingleDualGui>().GuiType = type;
        var picker = abilities.gameObject.AddComponent<NewGuiAbility>();
        picker.abilityGui = abilities;
        picker.frame = abilities.Frame;
        picker.back = abilities.Back;
        picker.next = abilities.Next;
        picker.frameYellowGrow = abilities.FrameYellowGrow;
        foreach (string quad in new[] { "countH", "countM", "countL", "backYellowGrow", "nextYellowGrow" })
            Set(picker, quad, Button(abilities, quad));
        Vector2 side = new Vector2(degrees == 0f ? 50f : -50f, 0f);
        foreach (var (quad, at) in new[] { (abilities.Frame, frame), (abilities.Back, frame - side), (abilities.Next, frame + side) })
        {
            quad.mLocation = at;
            quad.Rotation = degrees;
        }
        return abilities;
    }

    /// <summary>The rider prefab: the components and the objects that Player's fields name.</summary>
    static Player RiderPrefab()
    {
        GameObject prefab = Engine.NewPrefab("Player");
        prefab.layer = LayerMask.NameToLayer("Player");
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<BoxCollider>();
        foreach (System.Type action in typeof(BikeAction).Assembly.GetTypes())
        {
            if (!action.IsSubclassOf(typeof(BikeAction))) continue;
            var sound = action.GetField("Sound");
            Component added = prefab.AddComponent(action);
            if (sound != null) sound.SetValue(added, Sound("Action"));
        }
        Player player = prefab.AddComponent<Player>();
        player.audioSourcePrefab = Engine.NewPrefab("SoundEffect").AddComponent<AudioSource>();
        player.JumpTrailReferenceMesh = Engine.NewPrefab("JumpTrailReference").AddComponent<MeshFilter>();
        player.JumpTrailReferenceMesh.sharedMesh = new Mesh { uv = new Vector2[3] };
        player.jumpTrailPrefab = Trail<JumpTrail>("JumpTrail");
        player.FixedTrailPrefab = Trail<Trail>("FixedTrail");
        player.MutableTrailPrefab = Trail<MutableTrail>("MutableTrail");
        player.blitzBox = Child<Transform>(prefab, "BlitzBox");
        Child<MeshRenderer>(player.blitzBox.gameObject, "Box");
        player.teleportBox = Child<MeshRenderer>(prefab, "TeleportBox").gameObject;
        player.teleportBox.AddComponent<Animation>();
        player.barrier = Child<MeshRenderer>(prefab, "Barrier").gameObject.AddComponent<Barrier>();
        player.UpEffect = Child<ParticleEmitter>(prefab, "UpEffect").gameObject.AddComponent<UpEffect>();
        player.DownEffect = Child<ParticleEmitter>(prefab, "DownEffect").gameObject.AddComponent<DownEffect>();
        player.UpEffect.gameObject.AddComponent<ParticleAnimator>();
        player.DownEffect.gameObject.AddComponent<ParticleAnimator>();
        player.aiController = prefab.AddComponent<AIController>();
        player.boostSound = player.turnSound = player.crashSound = player.jumpSound = player.landSound = Sound("Bike");
        player.TurboBoostSound = player.TurboBoostChargeSound = player.RocketJumpSound = Sound("Bike");
        player.sparkSounds = new[] { Sound("Spark") };
        return player;
    }

    /// <summary>A trail prefab; the growing trail carries a kinematic Rigidbody, so that trails meeting it get contacts.</summary>
    static T Trail<T>(string name) where T : Component
    {
        GameObject trail = Engine.NewPrefab(name);
        trail.tag = "Wall";
        trail.AddComponent<BoxCollider>().isTrigger = true;
        if (typeof(T) == typeof(MutableTrail)) trail.AddComponent<Rigidbody>().isKinematic = true;
        trail.AddComponent<MeshFilter>();
        trail.AddComponent<MeshRenderer>();
        return trail.AddComponent<T>();
    }

    static AudioClip Sound(string name)
    {
        return Resources.Load<AudioClip>("Sounds/" + name);
    }

    /// <summary>Creates the objects of a path of names under the root, or at the scene's root.</summary>
    public static GameObject Path(GameObject root, string path)
    {
        GameObject at = root;
        foreach (string name in path.Split('/'))
        {
            Transform found = at != null ? at.transform.Find(name) : null;
            GameObject next = found != null ? found.gameObject : (at == null ? GameObject.Find(name) : null) ?? new GameObject(name);
            if (at != null) next.transform.parent = at.transform;
            at = next;
        }
        return at;
    }

    /// <summary>The live title's manager and what it looks up: its tweens and buttons, the back buttons that
    /// it finds by scene path, and a BootChecker.</summary>
    public static NewTitleSceneManager Title()
    {
        foreach (string select in new[] { "4. Stage Select", "5. Mode Select" })
        {
            Path(null, select + "/1");
            Path(null, select + "/2");
            Path(null, select + "/3/3. Back/Tween/Button");
        }
        Path(null, "6. Customize/Back Button/Anchor/Tween/Button");
        foreach (string menu in new[] { "1. Body", "2. Tire", "3. Wheel", "4. Color", "5. Abilities", "6. Auras" })
            Path(null, "6. Customize/Menues/Anchor/Second Menues/" + menu + "/Offset/Tween/Panel/Offset/Button");
        var go = Inactive("New Title Scene Manager");
        var title = go.AddComponent<NewTitleSceneManager>();
        title.configButton = new GameObject("Config Button");
        title.configButton.AddComponent<Animator>();
        title.mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
        title.loadingSplash = new GameObject("Loading Splash").AddComponent<TweenPosition>();
        title.standardTween = new GameObject("Standard").AddComponent<TweenPosition>();
        title.deathMatchTween = new GameObject("Death Match").AddComponent<TweenPosition>();
        title.tweens = new UITweener[0];
        title.bootChecker = new GameObject("BootChecker").AddComponent<BootChecker>();
        new GameObject("Screen Rotation").AddComponent<ScreenRotation>();
        var matchType = new GameObject("Match Type");
        matchType.AddComponent<TweenPosition>();
        matchType.SetActive(false);
        Set(title, "matchType", matchType);
        go.SetActive(true);
        return title;
    }

    public static UILabel Label(string name) { return new GameObject(name).AddComponent<UILabel>(); }

    /// <summary>The customize screen's item info and what it looks up: its labels, checkboxes, menus, the
    /// Customize object, the coin counter and the dialog.</summary>
    public static CustomizeItemInfo ItemInfo()
    {
        var go = Scenes.Inactive("Item Info");
        var info = go.AddComponent<CustomizeItemInfo>();
        foreach (var field in typeof(CustomizeItemInfo).GetFields())
        {
            if (field.FieldType == typeof(UILabel)) field.SetValue(info, Label(field.Name));
            else if (field.FieldType == typeof(UICheckbox)) field.SetValue(info, new GameObject(field.Name).AddComponent<UICheckbox>());
            else if (field.FieldType == typeof(GameObject)) field.SetValue(info, new GameObject(field.Name));
        }
        info.screenshotView = new GameObject("Screenshot View").AddComponent<UIPanel>();
        info.screenshot = new GameObject("Screenshot").AddComponent<UITexture>();
        info.screenShotLockedLabel = new GameObject("Locked").AddComponent<UISprite>();
        info.screenshotBlocker = new GameObject("Blocker").AddComponent<BoxCollider>();
        info.customizeSecondMenuUpdater = new GameObject("Second Menu").AddComponent<CustomizeSecondMenuUpdater>();
        foreach (string menu in new[] { "bodyMenu", "tireMenu", "wheelMenu", "auraMenu" })
            Scenes.Set(info.customizeSecondMenuUpdater, menu, new GameObject(menu));
        info.abilityItemMenuUpdater = new GameObject("Ability Menu").AddComponent<AbilityItemMenuUpdater>();
        info.abilityItemMenuUpdater.abilityMenu = new GameObject("Abilities").AddComponent<UIGrid>();
        var customize = new GameObject("Customize").AddComponent<Customize>();
        customize.customizeItemInfo = info;
        customize.customizeSecondMenuUpdater = info.customizeSecondMenuUpdater;
        customize.abilityItemMenuUpdater = info.abilityItemMenuUpdater;
        customize.customizeFirstMenuUpdater = new GameObject("First Menu").AddComponent<CustomizeFirstMenuUpdater>();
        customize.customizeFirstMenuUpdater.tireMenu = new GameObject("tireMenu");
        customize.customizeFirstMenuUpdater.wheelMenu = new GameObject("wheelMenu");
        customize.dualPlayButtonUpdater = new GameObject("Dual Play").AddComponent<DualPlayButtonUpdater>();
        customize.dualPlayButtonUpdater.checkbox = new GameObject("Dual Play Key").AddComponent<UICheckbox>();
        customize.lbCoinShop = Scenes.Inactive("LB Coin Shop");
        var coins = new GameObject("LB Coin").AddComponent<LBCoinManager>();
        coins.coinLabel = Label("Coins");
        coins.productIdentifiers = new string[0];
        coins.priceLabels = new UILabel[0];
        var dialogs = new GameObject("Dialogs").AddComponent<DialogManager>();
        dialogs.dialog = Scenes.Inactive("Dialog");
        dialogs.titleLabel = Label("Title");
        dialogs.messageLabel = Label("Message");
        go.SetActive(true);
        return info;
    }

    /// <summary>The customize screen's menu builder and what it looks up: six menus with a grid each, the
    /// preview bike, the item info, and the button prefabs.</summary>
    public static CustomizeMenuCreator MenuCreator()
    {
        var go = Inactive("Menu Creator");
        var creator = go.AddComponent<CustomizeMenuCreator>();
        foreach (string menu in new[] { "bodyMenu", "tireMenu", "wheelMenu", "colorMenu", "abilityMenu", "auraMenu" })
        {
            var root = new GameObject(menu);
            var grid = Child<UIGrid>(root, "Grid");
            grid.arrangement = UIGrid.Arrangement.Vertical;
            grid.gameObject.AddComponent<GridColliderResizer>();
            Child<UIDraggableCamera>(root, "Camera");
            Set(creator, menu, root);
        }
        creator.sampleBike = new GameObject("SampleBike").AddComponent<SampleBike>();
        creator.customizeItemInfo = ItemInfo();
        creator.customizeFirstMenuUpdater = new GameObject("First Menu").AddComponent<CustomizeFirstMenuUpdater>();
        creator.customizeFirstMenuUpdater.tireMenu = creator.tireMenu;
        creator.customizeFirstMenuUpdater.wheelMenu = creator.wheelMenu;
        GameObject partButton = Engine.NewPrefab("Part Button");
        creator.customizeItemButtonPrefab = partButton.AddComponent<CustomizeItemButton>();
        creator.customizeItemButtonPrefab.icon = Child<UISprite>(partButton, "Icon");
        creator.customizeItemButtonPrefab.allIcon = Child<UISprite>(partButton, "All");
        creator.customizeItemButtonPrefab.saleLabel = Child<UISprite>(partButton, "Sale");
        creator.customizeItemButtonPrefab.label = Child<UILabel>(partButton, "Label");
        creator.customizeItemButtonPrefab.unlockCheckbox = Child<UICheckbox>(partButton, "Unlock Checkbox");
        creator.customizeItemButtonPrefab.selectCheckbox = Child<UICheckbox>(partButton, "Select Checkbox");
        GameObject abilityButton = Engine.NewPrefab("Ability Button");
        creator.abilityItemButtonPrefab = abilityButton.AddComponent<AbilityItemButton>();
        creator.abilityItemButtonPrefab.icon = Child<UISprite>(abilityButton, "Icon");
        creator.abilityItemButtonPrefab.nameLabel = Child<UILabel>(abilityButton, "Name");
        creator.abilityItemButtonPrefab.countLabel = Child<UILabel>(abilityButton, "Count");
        creator.abilityItemButtonPrefab.selectCheckbox = Child<UICheckbox>(abilityButton, "Select Checkbox");
        go.SetActive(true);
        return creator;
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
