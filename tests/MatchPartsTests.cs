/*
 * Drives game scenes through a test harness. Each class's constructor resets the Engine and loads
 * definitions with Scenes.Defs. Each test then builds riders, boards or GUI objects, advances
 * simulated time with Engine.Update, Engine.Run or Scenes.Until, and asserts on the resulting
 * state. Input is fed through Scenes.Touch at screen coordinates, often taken from Scenes.OnScreen
 * of a HUD element, so tests check what a tap at that spot does. Covered areas are AI steering
 * around walls, map bounds built from islands, camera targeting, result cards, boost waves,
 * pausing, ability stock and split-screen two-player matches.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchPartsTests
{
    /// <summary>
    /// xUnit creates an instance for each test, so every test starts from a reset engine with
    /// definitions loaded.
    /// </summary>
    public MatchPartsTests()
    {
        Engine.Reset();
        Scenes.Defs();
    }

    /// <summary>
    /// Takes the second rider and runs 0.1 s so it settles into AI control. It then forces the
    /// Running state and updates once so that IsRunning reflects it.
    /// </summary>
    static Player RunningAIRider()
    {
        Player rider = Scenes.Riders()[1];
        Engine.Run(0.1f);
        Assert.Equal(PlayerControlMode.AIControl, rider.CurrentControlMode);
        rider.CurrentState = PlayerState.Running;
        Engine.Update();
        Assert.True(rider.IsRunning);
        return rider;
    }

    /// <summary>
    /// Builds a box collider named "AIWall" of the given size, centred on center; the steering test
    /// builds its obstacles with this.
    /// </summary>
    static void Wall(Vector3 center, Vector3 size)
    {
        var wall = new GameObject("AIWall").AddComponent<BoxCollider>();
        wall.size = size;
        wall.transform.position = center;
    }

    [Fact]
    public void TheMergedBikeGetsItsRendererDisabled()
    {
        // The bike has no renderer before the first update and has a disabled one after it, so the
        // merge happens during that update.
        Player rider = Scenes.Riders()[0];
        Transform bike = rider.transform.Find("Bike");
        Assert.Null(bike.GetComponent<Renderer>());

        Engine.Update();

        Renderer merged = bike.GetComponent<Renderer>();
        Assert.NotNull(merged);
        Assert.False(merged.enabled);
    }

    [Fact]
    public void AnAIRiderFacingAWallTurnsToTheFreeSideAndOnOpenRoadKeepsItsDirection()
    {
        Player rider = RunningAIRider();
        // After one second heading in direction 0, the rider has moved more than 15 along +z.
        // totalDistance is unchanged, so an AI rider's travel is not added to it.
        float mileage = AppConfig.SharedInstance.totalDistance;
        Vector3 start = rider.transform.position;
        Engine.Run(1f);
        Assert.Equal(0, rider.CurrentDirection);
        Assert.True(rider.transform.position.z > start.z + 15f);
        Assert.Equal(mileage, AppConfig.SharedInstance.totalDistance);

        Vector3 at = rider.transform.position;
        // The first wall lies 12 ahead and spans 40 across, and the second runs 60 along z at x−3,
        // closing the left side. The rider must turn to direction 1, away from that wall, and keep
        // running.
        Wall(at + new Vector3(0f, 1f, 12f), new Vector3(40f, 2f, 1f));
        Wall(at + new Vector3(-3f, 1f, 0f), new Vector3(1f, 2f, 60f));
        Engine.Run(0.5f);

        Assert.Equal(1, rider.CurrentDirection);
        Assert.True(rider.IsRunning);
    }

    [Fact]
    public void AnIslandBuiltOnAStageStretchesTheMapDownwardAndItsWallsSpanWhatTheyAreGiven()
    {
        // CreateIsland builds AllIslands/Island2 with an Island component and a MapCamera. Its
        // Plane gets a mesh collider with 100×2×100 bounds, and a tagged copy is placed at z 300
        // outside the stage before the stage is deactivated.
        GameObject stage = Stage.Create("Authored");
        stage.GetComponent<Stage>().CreateIsland("Island2");
        Transform authored = stage.transform.Find("AllIslands/Island2");
        Assert.NotNull(authored.GetComponent<Island>());
        Assert.NotNull(authored.Find("MapCamera"));
        var mesh = authored.Find("Plane").gameObject.AddComponent<MeshCollider>();
        mesh.sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(100f, 2f, 100f)) };
        authored.gameObject.tag = "Island";
        Object.Instantiate(authored.gameObject).transform.position = new Vector3(0f, 0f, 300f);
        stage.SetActive(false);

        Game game = Scenes.Board();
        // The bounds' bottom is the mesh's bottom at −1 (half its height of 2) lowered by 30 and
        // 10 more. Its far edge of 350 is the copy's z of 300 plus half its depth of 100.
        Assert.Equal(-1f - 30f - 10f, game.MapBounds.min.y, 3);
        Assert.Equal(350f, game.MapBounds.max.z, 3);

        var plane = PlaneSource.Create("Plane").GetComponent<PlaneSource>();
        plane.size = new Vector2(100f, 60f);
        // The default wall spans the plane's full 100 width.
        plane.AddDefaultWalls();
        Assert.Equal(new Vector3(100f, 4f, 0.2f), plane.GetComponentInChildren<AIWallSource>().size);
        // This wall is parented to the plane after it is created, and ends up 50 wide, half the
        // plane's width. Its centre is at x 25 and z 30, half the plane's 60 depth, and y 2, half
        // its own height of 4.
        var half = AIWallSource.Create("wall", 0f, 1f, AIWallSource.Anchor.FORWARD).GetComponent<AIWallSource>();
        half.transform.parent = plane.transform;
        Assert.Equal(new Vector3(50f, 4f, 0.2f), half.size);
        Assert.Equal(new Vector3(25f, 2f, 30f), half.pos);
    }

    [Fact]
    public void ATapOnARivalsIconTurnsTheCameraOntoThatRivalWhenTheDevicesRowComesFirst()
    {
        // In a client match the host is Players[0] and is not the device's main player.
        Game game = Scenes.ClientMatch(1);
        Scenes.HostLoaded();
        Scenes.Until(() => game.MainPlayer.IsRunning && !game.MainPlayer.IsFlying);
        Player host = game.Players[0];
        Assert.NotSame(host, game.MainPlayer);

        // The device's own row is shown first, so the host's icon is the second.
        Transform icon = game.SinglePlayHud.Player.transform.Find("Player2Icon");
        // Takes the icon's screen position so that the tap lands on it.
        Vector3 at = Scenes.OnScreen(icon);
        // The device reports the held touch as mouse button 0 too.
        Input.SetMouse(at, true);
        // The camera switches to MissileView, and its private missileTargetPlayer field, read by
        // name, must be the host.
        Scenes.Touch(at.x, at.y);

        Assert.Equal(PlayerCameraState.MissileView, game.MainCamera.CurrentState);
        Assert.Same(host, Scenes.Get<Player>(game.MainCamera, "missileTargetPlayer"));
    }

    [Fact]
    public void TheMissileViewWithoutAMissileTargetStillFollowsItsTarget()
    {
        Player rival = Scenes.Riders()[1];
        Engine.Update();
        PlayerCamera camera = Game.SharedInstance.MainCamera;
        var errors = new System.Collections.Generic.List<string>();
        // Collects only messages logged as exceptions; the handler is removed in finally so it
        // does not outlive the test.
        LogCallback record = (message, stack, type) => { if (type == LogType.Exception) errors.Add(message); };
        Application.logMessageReceived += record;
        try
        {
            camera.TargetPlayer = rival;
            // Passing null gives the missile view no missile target. The single update must then
            // log no exception and still move the camera toward TargetPlayer.
            camera.MissileViewCamera(null);
            Vector3 before = camera.transform.position;
            Engine.Update();
            Assert.Empty(errors);
            Assert.NotEqual(before, camera.transform.position);
        }
        finally
        {
            Application.logMessageReceived -= record;
        }
    }
}

public class ResultGuiTests
{
    public ResultGuiTests()
    {
        Engine.Reset();
        Scenes.Defs();
    }

    [Fact]
    public void TheResultCardsShowTheBonusAbilitiesGivenAndHideAgain()
    {
        GUIQuadMgr gui = Scenes.QuadGui();
        // The component is added to an inactive object and filled in before SetActive(true), so
        // whatever it does on activation already sees every field set. Scenes.Set assigns each
        // quad to the field with the same name.
        var result = Scenes.Inactive("ResultGui").AddComponent<ResultGui>();
        result.transform.parent = gui.transform;
        foreach (string name in new[] { "mask", "winnerCard", "perfectWinnerCard", "achievementCard" })
            Scenes.Set(result, name, Scenes.Quad(result, name, new Vector2(240f, 160f), 200, 100, false));
        result.bonusIcon1 = Scenes.Quad(result, "Bonus1", new Vector2(200f, 160f), 64, 55, false).gameObject.AddComponent<AbilityIcon>();
        result.bonusIcon2 = Scenes.Quad(result, "Bonus2", new Vector2(280f, 160f), 64, 55, false).gameObject.AddComponent<AbilityIcon>();
        result.partName = Scenes.Child<TextMesh>(result.gameObject, "PartName");
        result.gameObject.SetActive(true);
        Engine.Update();

        result.ShowMask();
        // A perfect win shows two bonus icons. The first icon's UV equals the 64×55 size its quad
        // was created with.
        result.ShowPerfectWinnerResult(AbilityType.RocketJump, AbilityType.Stealth);

        Assert.True(result.mask.Visible);
        Assert.True(result.perfectWinnerCard.Visible);
        Assert.False(result.winnerCard.Visible);
        Assert.Equal(AbilityType.RocketJump, result.bonusIcon1.AbilityType);
        Assert.Equal(new Vector2(64f, 55f), result.bonusIcon1.Quad.UV);
        Assert.Equal(AbilityType.Stealth, result.bonusIcon2.AbilityType);
        Assert.True(result.bonusIcon2.Quad.Visible);

        // Hide clears the cards and both icons but leaves the mask, which only HideMask removes.
        result.Hide();
        Assert.False(result.perfectWinnerCard.Visible);
        Assert.False(result.bonusIcon1.Quad.Visible);
        Assert.False(result.bonusIcon2.Quad.Visible);
        Assert.True(result.mask.Visible);

        // A plain win with one ability shows only the first icon.
        result.ShowWinnerResult(AbilityType.AllJump);
        Assert.True(result.winnerCard.Visible);
        Assert.True(result.bonusIcon1.Quad.Visible);
        Assert.False(result.bonusIcon2.Quad.Visible);

        // The achievement card replaces the winner card, and the part name is shown with a space,
        // "Body Jester" for BodyJester.
        result.ShowAchievementUnlockedResult(BikePartType.BodyJester);
        Assert.True(result.achievementCard.Visible);
        Assert.False(result.winnerCard.Visible);
        Assert.Equal("Body Jester", result.partName.text);

        result.Hide();
        result.HideMask();
        Assert.False(result.achievementCard.Visible);
        Assert.False(result.mask.Visible);
    }
}

public class MatchSlipsTests
{
    public MatchSlipsTests()
    {
        Engine.Reset();
        Scenes.Defs();
    }

    [Fact]
    public void BoostWavesSendTheAskedNumberFromTheBeginColorToTheEndColor()
    {
        Player rider = Scenes.Riders()[0];
        Engine.Update();
        var red = new Color(1f, 0f, 0f);
        var blue = new Color(0f, 0f, 1f);

        // Asks for 3 waves from red to blue. After 0.5 s the colours are red, the midpoint
        // Lerp(blue, red, 0.5) and blue, so the colours are spread evenly over the count at 0, 0.5
        // and 1.
        rider.GetComponent<BoostWaves>().Emit(0.1f, 3, 8f, red, blue);
        Engine.Run(0.5f);

        var colors = new System.Collections.Generic.List<Color>();
        foreach (BoostWave wave in Object.FindObjectsOfType<BoostWave>()) colors.Add(wave.Color);
        Assert.Equal(3, colors.Count);
        Assert.Contains(red, colors);
        Assert.Contains(Color.Lerp(blue, red, 0.5f), colors);
        Assert.Contains(blue, colors);
    }

    [Fact]
    public void TheMatchEndsWhenTheAppPausesButNotWhenItStartsOrResumes()
    {
        Game game = Scenes.Board();
        // Disabling the component stops Unity from calling its Update, while SendMessage still
        // reaches it.
        game.enabled = false;
        Engine.Update();

        // A pause of false, as on start or resume, leaves the game in place.
        game.SendMessage("OnApplicationPause", false);
        Engine.Update();
        Assert.Same(game, Game.SharedInstance);
        Assert.NotEqual("New Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // A pause of true clears Game.SharedInstance, loads "New Title" and sets ad_key to 1.
        game.SendMessage("OnApplicationPause", true);
        Engine.Update();
        Assert.Null(Game.SharedInstance);
        Assert.Equal("New Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("ad_key"));
    }
}

public class AbilityStockTests
{
    public AbilityStockTests()
    {
        Engine.Reset();
        Scenes.Defs();
    }

    /// <summary>
    /// Rider 0 must be the game's main player after one update.
    /// </summary>
    static Player MainRider()
    {
        Player rider = Scenes.Riders()[0];
        Engine.Update();
        Assert.Same(Game.SharedInstance.MainPlayer, rider);
        return rider;
    }

    [Fact]
    public void OfflineAnAbilityInStockIsUsedOncePerRoundWithoutSpendingIt()
    {
        // Two Protectors are put in the store before the riders exist, so the main rider starts
        // with a count of 2 while the rival has none.
        Native.NativeActivity.getInstance().acquireItem((int)ItemType.Protector, 2);
        Player rider = MainRider();
        Player rival = Game.SharedInstance.Players[1];

        Assert.Equal(2, rider.GetAbilityCount(AbilityType.Protector));
        Assert.True(rider.HasAvailableAbility(AbilityType.Protector));
        Assert.False(rider.HasAvailableAbility(AbilityType.Stealth));
        Assert.False(rival.HasAvailableAbility(AbilityType.Protector));

        // Offline, one use blocks Protector for the rest of the round, leaves the store at 2 and
        // unlocks FirstAbility.
        rider.ConsumeAbility(AbilityType.Protector);

        Assert.False(rider.HasAvailableAbility(AbilityType.Protector));
        Assert.Equal(2, PNetHelper.GetQuantityOfItem(ItemType.Protector));
        Assert.True(PNetHelper.IsAchievementUnlocked(AchievementType.FirstAbility));

        // Each new round revives the riders.
        rider.Revive();
        Assert.True(rider.HasAvailableAbility(AbilityType.Protector));
    }

    [Fact]
    public void InAnInternetMatchEachUseSpendsOneFromTheStore()
    {
        Native.NativeActivity.getInstance().acquireItem((int)ItemType.AllJump, 2);
        // ClientMatch makes this an internet match, where each use takes one item from the store.
        Player rider = Scenes.ClientMatch().MainPlayer;
        Engine.Update();

        // After the first use one item is left, so the ability is still available; the second use
        // brings both the rider's count and the store to 0.
        rider.ConsumeAbility(AbilityType.AllJump);
        Assert.True(rider.HasAvailableAbility(AbilityType.AllJump));
        rider.ConsumeAbility(AbilityType.AllJump);

        Assert.False(rider.HasAvailableAbility(AbilityType.AllJump));
        Assert.Equal(0, rider.GetAbilityCount(AbilityType.AllJump));
        Assert.Equal(0, PNetHelper.GetQuantityOfItem(ItemType.AllJump));
    }
}

public class DualPlayTests
{
    public DualPlayTests()
    {
        Engine.Reset();
        Scenes.Defs();
    }

    /// <summary>A short two-player match from the title's start, once both riders run on the ground.</summary>
    static Game DualMatch()
    {
        NewTitleSceneManager title = Scenes.Title();
        Engine.Update();
        // Picks two players, stage 1 and standard mode from the title before starting the short
        // match. The helper then waits for SimpleBoard, then for play with both riders running,
        // then for both to land.
        title.SendMessage("OnTwoPlayers");
        title.SendMessage("OnStage1");
        title.SendMessage("OnStandard");
        title.StartShortMatch();
        Scenes.Until(() => SceneManager.GetActiveScene().name == "SimpleBoard");
        Game game = Scenes.StartedBoard();
        Scenes.Until(() => game.CurrentState == GameState.Playing && game.MainPlayer.IsRunning && game.SubPlayer.IsRunning);
        Scenes.Until(() => !game.MainPlayer.IsFlying && !game.SubPlayer.IsFlying, 1f);
        return game;
    }

    [Fact]
    public void TheTwoPlayerStartTurnsTheScreenUprightAndGivesEachPlayerItsHalfAndItsOwnControls()
    {
        // One Protector is enough for each rider's ability button to raise its barrier in this
        // offline match.
        Native.NativeActivity.getInstance().acquireItem((int)ItemType.Protector, 1);
        Game game = DualMatch();
        Player main = game.MainPlayer, sub = game.SubPlayer;
        Assert.True(game.IsDualPlay);
        // Two-player play switches the screen to 320×480, portrait.
        Assert.Equal(320, Screen.width);
        Assert.Equal(480, Screen.height);

        DualPlayHud hud = game.DualPlayHud;
        // The main rider's controls sit in the lower half (y 0 to 240) and the sub rider's in the
        // upper half (y 240 to 480), both across the full width of 320.
        var players = new[] {
            (rider: main, other: sub, boost: hud.boost1, jump: hud.jump1, ability: hud.AbilityGui1, panel: hud.player1, low: 0f),
            (rider: sub, other: main, boost: hud.boost2, jump: hud.jump2, ability: hud.AbilityGui2, panel: hud.player2, low: 240f) };
        foreach (var p in players)
        {
            Vector3 boost = Scenes.OnScreen(p.boost.transform.Find("BoostOKButton"));
            Vector3 jump = Scenes.OnScreen(p.jump.transform.Find("JumpOKButton"));
            Vector3 ability = Scenes.OnScreen(p.ability.Frame);
            Vector3 panel = Scenes.OnScreen(p.panel.transform.Find("PlayerBack"));
            foreach (Vector3 button in new[] { boost, jump, ability, panel })
            {
                Assert.InRange(button.x, 0f, 320f);
                Assert.InRange(button.y, p.low, p.low + 240f);
            }
            // The other rider's state is taken before the taps, so it can be shown to be unchanged
            // afterwards.
            bool otherBoosting = p.other.IsBoosting, otherProtected = p.other.barrier.IsRunning;

            Scenes.Touch(boost.x, boost.y);
            Assert.True(p.rider.IsBoosting);
            Assert.False(p.rider.barrier.IsRunning);
            Scenes.Touch(ability.x, ability.y);
            Assert.True(p.rider.barrier.IsRunning);
            // A jump takes a press and a release, and the rider must be flying within 0.5 s.
            Scenes.Touch(jump.x, jump.y);
            Scenes.Touch(jump.x, jump.y, TouchPhase.Ended);
            Scenes.Until(() => p.rider.IsFlying, 0.5f);

            Assert.Equal(otherBoosting, p.other.IsBoosting);
            Assert.Equal(otherProtected, p.other.barrier.IsRunning);
            Assert.False(p.other.IsFlying);
            // Taps on buttons do not steer either rider.
            Assert.Equal(0, main.CurrentDirection);
            Assert.Equal(0, sub.CurrentDirection);
            // Waits for the landing so that the next player's taps start from the ground.
            Scenes.Until(() => !p.rider.IsFlying, 2f);
        }

        // The lower half's right turns its rider right; the upper half's right is its turned-round rider's left.
        Scenes.Touch(250f, 150f);
        Assert.Equal(1, main.CurrentDirection);
        Assert.Equal(0, sub.CurrentDirection);
        // A right-side tap in the upper half leaves the sub rider at 3 and leaves the main rider's
        // 1 unchanged.
        Scenes.Touch(250f, 330f);
        Assert.Equal(3, sub.CurrentDirection);
        Assert.Equal(1, main.CurrentDirection);

        // When the match ends it returns to New Title, and the screen goes back to 480×320
        // landscape.
        Scenes.Until(() => SceneManager.GetActiveScene().name == "New Title", 120f);
        Scenes.Title();
        Engine.Update();
        Assert.Equal(480, Screen.width);
        Assert.Equal(320, Screen.height);
    }

    [Fact]
    public void UnderProtectorTheRiderCrossesARivalsFixedTrailAndWithoutItDiesOnIt()
    {
        Native.NativeActivity.getInstance().acquireItem((int)ItemType.Protector, 1);
        Game game = DualMatch();
        Player main = game.MainPlayer, sub = game.SubPlayer;
        // The sub rider's starting x is the lane whose trail the main rider must cross.
        float lane = sub.transform.position.x;

        // The second player boosts ahead and turns off its lane, which leaves the trail along the lane fixed.
        Vector3 boost = Scenes.OnScreen(game.DualPlayHud.boost2.transform.Find("BoostOKButton"));
        Scenes.Touch(boost.x, boost.y);
        Engine.Run(1f);
        // A left-side tap in the upper half gives the sub rider direction 1.
        Scenes.Touch(100f, 330f);
        Assert.Equal(1, sub.CurrentDirection);

        // Under Protector the first player turns right across that trail and lives.
        Vector3 ability = Scenes.OnScreen(game.DualPlayHud.AbilityGui1.Frame);
        Scenes.Touch(ability.x, ability.y);
        Assert.True(main.Barrier.IsRunning);
        Scenes.Touch(250f, 150f);
        // Stops as soon as the rider dies or passes 4 beyond the lane, so surviving means it
        // crossed the trail.
        Scenes.Until(() => main.IsDead || main.transform.position.x > lane + 4f, 2f);
        Assert.False(main.IsDead);

        // Turned back once the barrier is down, it crosses the trail again and dies on it.
        Scenes.Touch(250f, 150f);
        Scenes.Until(() => !main.Barrier.IsRunning, 2f);
        // Each right tap in the lower half adds one to the main rider's direction, giving 1, then
        // 2, then 3. Direction 3 heads back in −x toward the lane, so the rider dies within 1 of
        // the lane's x.
        Scenes.Touch(280f, 150f);
        Assert.Equal(3, main.CurrentDirection);
        Scenes.Until(() => main.IsDead, 1f);
        Assert.InRange(main.transform.position.x, lane, lane + 1f);
    }
}
