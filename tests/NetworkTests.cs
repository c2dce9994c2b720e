/*
 * Tests multiplayer networking: GamePacketSerializer round trips for each packet type, a host
 * starting the game after a client's entry, remote turn actions applied at their reserved session
 * time with resent copies dropped, and disconnect notices. The constructor resets the engine, the
 * definitions and App's static state before each test. Packets reach the game through
 * Scenes.Deliver with a sender's peer index. What the device sends is read back from
 * NativeActivity's sent list and deserialized.
 */
using System.Linq;
using System.Reflection;
using Native;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class NetworkTests
{
    public NetworkTests()
    {
        Engine.Reset();
        Scenes.Defs();
        App.isGameStarted = false;
        App.ResetToStart();
    }

    static NativeActivity Device { get { return NativeActivity.getInstance(); } }

    /// <summary>
    /// Round-trips a packet through bytes; the cast throws if a different packet type comes back.
    /// </summary>
    static T Back<T>(GamePacket packet) where T : GamePacket
    {
        byte[] bytes = GamePacketSerializer.Serialize(packet);
        return (T)GamePacketSerializer.Deserialize(bytes);
    }

    [Fact]
    public void EveryPacketTypeComesBackEqualAndOnlyItsWrittenBytesAreSent()
    {
        var config = new PlayerConfig { PlayerIndex = 2, PlayerName = "Rival", PlayerColorIndex = PlayerColorIndex.Three };
        config.BikeConfig.BodyType = BikeBodyType.BodyTank;
        var entry = Back<EntryToHostPacket>(new EntryToHostPacket { PeerIndex = 2, ReservedTime = 1.5f, PlayerConfig = config });
        Assert.Equal(2, entry.PeerIndex);
        Assert.Equal(1.5f, entry.ReservedTime);
        Assert.Equal("Rival", entry.PlayerConfig.PlayerName);
        Assert.Equal(BikeBodyType.BodyTank, entry.PlayerConfig.BikeConfig.BodyType);
        Assert.Equal(PlayerColorIndex.Three, entry.PlayerConfig.PlayerColorIndex);

        var start = Back<NotifyGameStartPacket>(new NotifyGameStartPacket { PeerIndex = 0, GameMode = GameMode.DeathMatch, Stage = GameStage.Stage4, PlayerConfigs = new[] { new PlayerConfig(), config } });
        Assert.Equal(GameMode.DeathMatch, start.GameMode);
        Assert.Equal(GameStage.Stage4, start.Stage);
        Assert.Equal(2, start.PlayerConfigs[1].PlayerIndex);

        var action = Back<ActionPacket>(new ActionPacket(ActionType.Turn, new ActionParameters(1f, 2f, 3f, 2f)) { PeerIndex = 3, ReservedTime = 9f });
        Assert.Equal(new[] { 1f, 2f, 3f, 2f }, new[] { action.X, action.Y, action.Z, action.W });
        Assert.Equal(ActionType.Turn, action.ActionType);
        Assert.Equal(3, action.PeerIndex);

        var follow = Back<FollowPacket>(new FollowPacket { PeerIndex = 1, ReservedTime = 4f, ActionPackets = new[] { action } });
        Assert.Equal(action.ActionIndex, follow.ActionPackets.Single().ActionIndex);
        Assert.Equal(4f, follow.ReservedTime);

        Assert.Equal(3, Back<PlayerDiePacket>(new PlayerDiePacket { IndexOfKiller = 3 }).IndexOfKiller);
        // Packets that carry only the shared fields serialize to 9 bytes and come back as the same
        // type with PeerIndex 3 and ReservedTime 2.25.
        foreach (GamePacket header in new GamePacket[] { new NotifyReady(), new NotifyLoadingCompleted(), new ReadyExit(), new PlayerWinPacket(), new NotifyDisconnect(), new LogInPacket(), new SwitchAccountPacket() })
        {
            header.PeerIndex = 3;
            header.ReservedTime = 2.25f;
            byte[] bytes = GamePacketSerializer.Serialize(header);
            Assert.Equal(9, bytes.Length);
            GamePacket back = GamePacketSerializer.Deserialize(bytes);
            Assert.IsType(header.GetType(), back);
            Assert.Equal(3, back.PeerIndex);
            Assert.Equal(2.25f, back.ReservedTime);
        }
        // The action packet is those 9 bytes plus 4, then 16 for its four floats, then 4 more: 33
        // bytes.
        Assert.Equal(1 + 8 + 4 + 4 * 4 + 4, GamePacketSerializer.Serialize(action).Length);
    }

    [Fact]
    public void AClientsEntryReachesTheHostWhichStartsTheGameForAllPeers()
    {
        Device.OpenSession(0, 2, true, true, 4);
        Scenes.Title();
        new GameObject("App").AddComponent<AppUpdater>();
        Engine.Update();
        App.SessionDidStart();
        var guest = new PlayerConfig { PlayerIndex = 1, PlayerName = "Guest", PlayerColorIndex = AppConfig.SharedInstance.PlayerConfig.PlayerColorIndex };
        // The guest asks for the host's own colour index.
        Scenes.Deliver(new EntryToHostPacket { PlayerConfig = guest }, 1);

        Engine.Update();

        // Keeps only the sent entries whose flag is true and expects exactly one game start among
        // them.
        var starts = Device.sent.Where(s => s.Value).Select(s => GamePacketSerializer.Deserialize(s.Key)).OfType<NotifyGameStartPacket>().ToList();
        NotifyGameStartPacket start = Assert.Single(starts);
        Assert.Equal(GameMode.DeathMatch, start.GameMode);
        Assert.Equal(GameStage.Stage2, start.Stage);
        Assert.Equal(new[] { 0, 1 }, start.PlayerConfigs.Select(c => c.PlayerIndex));
        // Even though the guest asked for the host's colour, the two players in the start packet
        // get different colours.
        Assert.NotEqual(start.PlayerConfigs[0].PlayerColorIndex, start.PlayerConfigs[1].PlayerColorIndex);
        Assert.Equal(2, App.PlayerConfigs.Length);
        // Slot 0 is the host's own config object, not a copy.
        Assert.Same(AppConfig.SharedInstance.PlayerConfig, App.PlayerConfigs[0]);
        Assert.Equal(2, PlayerPrefs.GetInt("gameType"));

        // After 1.2 s the board scene is active.
        Engine.Run(1.2f);
        Assert.Equal("SimpleBoard", SceneManager.GetActiveScene().name);
    }

    /// <summary>The host's rider in a client's match, before the round starts.</summary>
    static Player RivalInMatch()
    {
        Scenes.ClientMatch();
        return App.PlayerConfigs[1].Player;
    }

    /// <summary>
    /// Builds a turn from peer 1 at the rider's current position, with the new direction in W.
    /// </summary>
    static ActionPacket Turn(Player rider, int index, int direction, float reservedTime)
    {
        Vector3 at = rider.transform.position;
        return new ActionPacket(ActionType.Turn) { PeerIndex = 1, ActionIndex = index, X = at.x, Y = at.y, Z = at.z, W = direction, ReservedTime = reservedTime };
    }

    [Fact]
    public void AnActionFromAnotherPeerIsAppliedOnceAtItsTimeAndAResentCopyIsDropped()
    {
        Player rival = RivalInMatch();
        Scenes.HostLoaded();
        float now = App.SessionTime;

        // The action is reserved 0.3 s ahead, so it is not applied at the next update but is
        // applied within 0.4 s.
        Scenes.Deliver(Turn(rival, 1001, 1, now + 0.3f), 1);
        Engine.Update();
        Assert.Equal(0, rival.CurrentDirection);
        Engine.Run(0.4f);
        Assert.Equal(1, rival.CurrentDirection);

        ActionPacket third = Turn(rival, 1003, 2, App.SessionTime);
        Scenes.Deliver(third, 1);
        // Index 1002 is skipped. Both actions are due at once and the later one, direction 3, is
        // the one that stands.
        Scenes.Deliver(Turn(rival, 1004, 3, App.SessionTime), 1);
        Engine.Run(0.1f);
        Assert.Equal(3, rival.CurrentDirection);

        // Resending action 1003 inside a FollowPacket is ignored. LatestActionIndex stays 1005,
        // one past the last applied action, 1004.
        Scenes.Deliver(new FollowPacket { ReservedTime = App.SessionTime, ActionPackets = new[] { third } }, 1);
        Engine.Run(0.1f);

        Assert.Equal(3, rival.CurrentDirection);
        Assert.Equal(1005, App.PlayerConfigs[1].LatestActionIndex);
    }

    [Fact]
    public void AFollowPacketThatCameBeforeActionsWereAllowedIsAppliedOnceTheyAre()
    {
        Player rival = RivalInMatch();
        // Before HostLoaded, the follow packet has no effect for 0.2 s. Within 0.1 s of HostLoaded
        // it is applied, and LatestActionIndex becomes 1002, one past 1001.
        Scenes.Deliver(new FollowPacket { ReservedTime = App.SessionTime, ActionPackets = new[] { Turn(rival, 1001, 2, App.SessionTime) } }, 1);
        Engine.Run(0.2f);
        Assert.Equal(0, rival.CurrentDirection);

        Scenes.HostLoaded();
        Engine.Run(0.1f);

        Assert.Equal(2, rival.CurrentDirection);
        Assert.Equal(1002, App.PlayerConfigs[1].LatestActionIndex);
    }

    [Fact]
    public void ADisconnectNoticeForAPeerCountsOnce()
    {
        Device.OpenSession(0, 4, true, true, 1);
        App.prepareForSinglePlay();
        new GameObject("App").AddComponent<AppUpdater>();
        Engine.Update();

        var notice = new NotifyDisconnect();
        // The same notice from peer 2 is delivered twice, yet the disconnected count is 1 and only
        // config 2 is marked.
        Scenes.Deliver(notice, 2);
        Scenes.Deliver(notice, 2);
        Engine.Update();

        Assert.Equal(1, App.DisconnectedPlayerCount);
        Assert.True(App.PlayerConfigs[2].IsDisconnected);
        Assert.False(App.PlayerConfigs[1].IsDisconnected);
    }
}
