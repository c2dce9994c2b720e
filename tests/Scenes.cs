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

    /// <summary>A match's Game, with its scripts stopped, the single-play HUD that riders report to, and
    /// riders at the respawn points: what a rider looks up while it runs.</summary>
    public static Player[] Riders(int count)
    {
        var configs = new PlayerConfig[count];
        for (int i = 0; i < count; i++)
            configs[i] = new PlayerConfig { PlayerIndex = i, PlayerColorIndex = (PlayerColorIndex)i, PlayerName = "Player" + i };
        return Riders(configs);
    }

    /// <summary>Riders for the given players' configs, as Game.SetupPlayers makes them.</summary>
    public static Player[] Riders(PlayerConfig[] configs)
    {
        int count = configs.Length;
        Game game = Game();
        game.enabled = false;
        var hud = Inactive("SinglePlayHud").AddComponent<SinglePlayHud>();
        hud.player = Inactive("PlayerGui").AddComponent<NewGuiPlayer>();
        hud.jump = Inactive("JumpGui").AddComponent<NewGuiJump>();
        game.SinglePlayHud = hud;
        Player prefab = RiderPrefab();
        GameObject[] respawns = GameObject.FindGameObjectsWithTag("Respawn");
        var riders = new Player[count];
        for (int i = 0; i < count; i++)
        {
            riders[i] = (Player)Object.Instantiate(prefab, respawns[i].transform.position, Quaternion.identity);
            riders[i].PlayerConfig = configs[i];
            configs[i].Player = riders[i];
        }
        Set(game, "players", riders);
        return riders;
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

    static T Trail<T>(string name) where T : Component
    {
        GameObject trail = Engine.NewPrefab(name);
        trail.tag = "Wall";
        trail.AddComponent<BoxCollider>().isTrigger = true;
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
