/*
 * Keeps the static network state of a multiplayer bike match. Each Update pulls packets from
 * PNetHelper and either runs them at once or holds them in delayedPackets until their ReservedTime
 * passes or actions are allowed. Packets are applied to players, counters and the title scene.
 * Local actions go through SendActionPacket, which stamps them with the expected lag, runs them
 * locally through the same queue and repeats the latest ones inside FollowPackets; Update also
 * sends a FollowPacket every third of a second. Handshaking runs SessionDidStart, then entries to
 * the host, whose SessionHostStatus answers with a NotifyGameStartPacket; TryLoad, TryStartRound
 * and TryExit then wait until enough notices arrive to cover the players still connected.
 * playerConfigs, indexed by peer index, is shared by all of these, and dummy players fill it for
 * single play and after exit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public static class App {
	
	public static bool isGameStarted = false;
	public static bool isEnableCheatAchievement = false;
	
	public static PlayerColorIndex InitialPlayerColorIndex = PlayerColorIndex.One;
	
	/// <summary>
	/// Seconds between the FollowPackets sent from Update, so about three per second while
	/// Time.timeScale is above zero.
	/// </summary>
	private static float resendingInterval = 1f/3f;
	
	// Session
	private static SessionHostStatus sessionHostStatus = null;
	/// <summary>
	/// Entries that arrive before SessionDidStart makes this peer a host. They are replayed into
	/// the new SessionHostStatus there and then cleared, so an entry that comes in early is not
	/// lost.
	/// </summary>
	private static List<EntryToHostPacket> entriesBeforeHostInit = new List<EntryToHostPacket>();
	private static PlayerConfig[] playerConfigs = null;
	/// <summary>
	/// actualPlayerCount comes from the start packet. The others count NotifyReady,
	/// NotifyLoadingCompleted and ReadyExit packets, and each is zeroed by its matching Try method
	/// when that method succeeds.
	/// </summary>
	private static int actualPlayerCount = 0, readyPlayerCount = 0, loadingCompletedPlayerCount = 0, readyExitPlayerCount = 0;
	/// <summary>
	/// Delay added to the ReservedTime of lagged packets. It starts at 30 ms and is set to 0.7 of
	/// PNetHelper.SessionRto at each round start; for example, an RTO of 0.2 s gives 0.14 s.
	/// </summary>
	private static float expectedLagTime = 0.03f;
	private static float sessionTime = 0f;
	private static float resendingTime = 0f;
	private static int disconnectedPlayerCount = 0;
	/// <summary>
	/// Packets waiting for their ReservedTime or for Game.EnableToProceedActionPackets; Update
	/// drains them.
	/// </summary>
	private static List<GamePacket> delayedPackets = new List<GamePacket>();
	/// <summary>
	/// Actions this peer sent in the current round, in order. The last two or three are repeated in
	/// each FollowPacket so that an action lost once can still arrive. Cleared at round start and
	/// by ResetToStart.
	/// </summary>
	private static List<ActionPacket> actionPacketsISent = new List<ActionPacket>();
	
	/// <summary>
	/// Scratch list, reused each Update, that holds the delayed packets handled in that pass.
	/// </summary>
	private static List<GamePacket> packetsShouldRemove = new List<GamePacket>();
	
	/// <summary>
	/// Runs on first use of App. It loads the saved config before anything reads
	/// AppConfig.SharedInstance, and remembers the saved color so ResetToOriginalPlayerColorIndex
	/// can restore it. In the macOS editor it also fills playerConfigs with dummy players.
	/// </summary>
	static App() {
		AppConfig.LoadConfig();
		
		InitialPlayerColorIndex = AppConfig.SharedInstance.PlayerConfig.PlayerColorIndex;
		
		if (Application.platform == RuntimePlatform.OSXEditor) {
			InsertDummyPlayers();
		}
		
		PNetHelper.GetUnlockedAchievements ();
	}
	
	/// <summary>
	/// Has no body: calling it forces the static constructor to run, which is how
	/// AppConfig.SharedInstance gets the saved config loaded.
	/// </summary>
	public static void Load() { }
	
	
	public static float ExpectedLagTime {
		get { return expectedLagTime; }
	}
	
	
	public static int DisconnectedPlayerCount {
		get { return disconnectedPlayerCount; }
	}
	
	
	public static PlayerConfig[] PlayerConfigs {
		get { return playerConfigs; }
	}
	
	
	public static float SessionTime {
		get { return sessionTime; }
	}
	
	
	public static bool IsLegacy {
		get { return false; }
	}

	/// <summary>
	/// Per call, it copies the session clock and moves every received packet through StackPacket.
	/// It then runs the delayed packets that are now due, and sends a FollowPacket once the resend
	/// timer has passed.
	/// </summary>
	public static void Update() {
		sessionTime = PNetHelper.SessionTime;
		
		// A timer of zero means nothing has been scheduled since ResetToStart, so the first
		// FollowPacket is put one interval ahead instead of firing at once.
		if (resendingTime <= 0f) resendingTime = sessionTime + resendingInterval;
				
		// 패킷 스택
		GamePacket packet;
		while ((packet = PNetHelper.ReceivePacket()) != null) {
			StackPacket(packet);
		}
		
		// 패킷 처리
		packetsShouldRemove.Clear();
		
		// A copy is walked, because a deferred follow packet may defer the actions it carries.
		new List<GamePacket>(delayedPackets).ForEach(
			delegate (GamePacket p) {
                // Handshake and disconnect packets leave the queue on the first pass whatever
                // their time. Other packets wait until actions are allowed and their ReservedTime
                // is strictly behind the session clock.
                if (p is EntryToHostPacket || p is NotifyGameStartPacket || p is NotifyDisconnect || 
					p is NotifyReady || p is NotifyLoadingCompleted || p is ReadyExit || (Game.EnableToProceedActionPackets && p.ReservedTime < sessionTime)) 
				{
					// A follow packet deferred until actions were allowed is handled as
					// StackPacket handles one now.
					if (p is FollowPacket) StackPacket(p); else ProcessPacket(p);
					// Removal waits until the pass ends. Action packets that StackPacket queued
					// during the pass are new entries and stay in delayedPackets.
					packetsShouldRemove.Add(p);
				}
			}
		);	
		
		packetsShouldRemove.ForEach(
			delegate (GamePacket p) {
				delayedPackets.Remove(p);
			}
		);
		
		// While Time.timeScale is zero the timer stays expired, so a FollowPacket goes out on the
		// first frame after time runs again.
		if (resendingTime < sessionTime && 0f < Time.timeScale) {
			resendingTime = sessionTime + resendingInterval;
			
			FollowPacket followPacket = new FollowPacket();
			followPacket.PeerIndex = GamePacket.CurrentPeerIndex;
			followPacket.ReservedTime = sessionTime;
			
			// For example, with five sent actions the last three (list positions 2, 3 and 4) are
			// copied oldest first. With none, no array is created here.
			if (0 < actionPacketsISent.Count) {
				int numPacketsToSend = actionPacketsISent.Count;
				
				// 2tick
				if (3 < numPacketsToSend) numPacketsToSend = 3;
				
				followPacket.ActionPackets = new ActionPacket[numPacketsToSend];
				
				for (int index = 0; index < numPacketsToSend; index++) {
					followPacket.ActionPackets[index] = actionPacketsISent[actionPacketsISent.Count - numPacketsToSend + index];
				}
			}
			
			PNetHelper.SendPacket(followPacket);
		}
	}

	
	/// <summary>
	/// Applies one due packet by trying its type in a fixed order and returning after the first
	/// branch that takes it. Once playerConfigs exists, a PeerIndex outside it is rejected up
	/// front, so the branches below can index the array directly.
	/// </summary>
	private static void ProcessPacket(GamePacket packet) {
		if (playerConfigs != null && (packet.PeerIndex < 0 || playerConfigs.Length <= packet.PeerIndex)) return;
		
		// Action Packet
		if (playerConfigs != null && Game.EnableToProceedActionPackets) {
			ActionPacket actionPacket = packet as ActionPacket; 
			if (actionPacket != null) {
				// This peer's own actions come from SendActionPacket and are not checked against
				// the action index.
				if (actionPacket.PeerIndex != GamePacket.CurrentPeerIndex) {
                    PlayerConfig playerConfig = playerConfigs[actionPacket.PeerIndex];
					
					// Index 오류 보정
					if (playerConfig.LatestActionIndex + 4 < actionPacket.ActionIndex) {
						// Latest is the next index expected: the other branches drop indexes below
						// it as duplicates and otherwise move it past the applied one.
						playerConfig.LatestActionIndex = actionPacket.ActionIndex + 1;
					} else if (actionPacket.ActionIndex < playerConfig.LatestActionIndex) {
						// 기 처리, 중복 액션 패킷 드랍
						return;
					} else {
						// Example with LatestActionIndex 1005: indexes 1005 to 1009 are applied
						// and set it to index+1, and 1004 is dropped. Index 1010 is more than four
						// ahead; it is also applied, and resyncs the value to 1011.
						playerConfig.LatestActionIndex = actionPacket.ActionIndex + 1;
					}
				}
				
				playerConfigs[actionPacket.PeerIndex].Player.ControlByPacket(actionPacket);
				
				return;
			}
		}
		
		// Game Win Packet
		if (playerConfigs != null && packet is PlayerWinPacket && Game.EnableToProceedActionPackets) {
			// Win and die packets are acted on only while actions are allowed.
			Game.SharedInstance.NotifyWin(playerConfigs[packet.PeerIndex].Player);
			return;
		}
		
		// Game Die Packet
		PlayerDiePacket diePacket = packet as PlayerDiePacket;
		if (playerConfigs != null && diePacket != null && Game.EnableToProceedActionPackets) {
			PlayerConfig playerConfig = playerConfigs[diePacket.PeerIndex];
			playerConfig.Player.Die();
			
			// The kill is credited when the killer index equals this player's PlayerIndex. In an
			// internet match, a kill made while the main player uses stealth unlocks Assassin.
			if (diePacket.IndexOfKiller == AppConfig.SharedInstance.PlayerConfig.PlayerIndex) {
				AppConfig.SharedInstance.AddKillCount();
				if (PNetHelper.IsInternetMatch) {
					if (Game.SharedInstance.MainPlayer.IsStealthUsing) {
						PNetHelper.UnlockAchievement (AchievementType.Assassin);
					}
				}
			}
			
			
			return;
		}		
		
		// Notify Disconnect
		if (playerConfigs != null && packet is NotifyDisconnect) {
            PlayerConfig config = playerConfigs[packet.PeerIndex];
			
			// A repeated disconnect for the same peer is ignored, so each player adds at most one
			// to disconnectedPlayerCount, which the Try methods subtract from the expected count.
			if (!config.IsDisconnected) {
				++disconnectedPlayerCount;
				config.IsDisconnected = true;
				if (Game.SharedInstance != null) {
					Game.SharedInstance.NotifyDisconnect(config);
                }
			}
			
			return;
		}
		
		// Handshaking-Client
		if (packet is NotifyReady) {
			// The counter counts arrivals, not senders. This peer's own notice counts too, because
			// SendPacketReliablyWithLagTime also stacks it locally.
			++readyPlayerCount;
			return;
		}
		
		// Handshaking-Client
		if (packet is NotifyLoadingCompleted) {
			++loadingCompletedPlayerCount;
			return;
		}
		
		// Handshaking-Client
		if (packet is ReadyExit) {
			++readyExitPlayerCount;
			return;
		}
		
		
		// Handshaking-Host
		EntryToHostPacket entryToHostPacket = packet as EntryToHostPacket;
		// Only a host has sessionHostStatus. Until SessionDidStart creates it, entries are kept
		// for replay.
		if (entryToHostPacket != null) {
			
			if (sessionHostStatus != null) {
				sessionHostStatus.ReceivePacket(entryToHostPacket);
			} else {
				entriesBeforeHostInit.Add(entryToHostPacket);
			}
			
			return;
		}
		
		// Handshaking-Client
		NotifyGameStartPacket notifyGameStartPacket = packet as NotifyGameStartPacket;
		if (notifyGameStartPacket != null) {
			// The host's list, sorted by PlayerIndex, replaces playerConfigs. This peer's own
			// entry is swapped for the local AppConfig PlayerConfig, so the color the host
			// assigned lands on the object the rest of the game uses.
			actualPlayerCount = notifyGameStartPacket.PlayerConfigs.Length;
			playerConfigs = new PlayerConfig[actualPlayerCount];
			
			for (int index = 0; index < actualPlayerCount; ++index) {
                PlayerConfig config = notifyGameStartPacket.PlayerConfigs[index];
				
				// Update player color info
				if (config.PlayerIndex == AppConfig.SharedInstance.PlayerConfig.PlayerIndex) {
					AppConfig.SharedInstance.PlayerConfig.PlayerColorIndex = config.PlayerColorIndex;
					playerConfigs[index] = AppConfig.SharedInstance.PlayerConfig;
				} else {
					playerConfigs[index] = config;
				}
			}
			
			var newTitleSceneManager = GameObject.Find ("New Title Scene Manager").GetComponent<NewTitleSceneManager> ();
			// Starts the match from the title scene with the mode and stage the host chose.
			newTitleSceneManager.StartNetworkMatch(notifyGameStartPacket.GameMode, notifyGameStartPacket.Stage);
				
			return;
		}
		
		if (packet is LogInPacket) {
			// Outside a game, any bike part the account cannot use is reset to BodyA, TireA or
			// WheelA, and the preview bike is redrawn. This happens only if a SampleBike is found.
			if (!Game.SharedInstance) {
				SampleBike bike = UnityEngine.Object.FindObjectOfType(typeof (SampleBike)) as SampleBike;
				
				if (bike) {
					if (!BikePartInfo.CanUseBikePart(BikeHelper.ToPart(AppConfig.SharedInstance.PlayerConfig.BikeConfig.BodyType))) {
						AppConfig.SharedInstance.PlayerConfig.BikeConfig.BodyType = BikeBodyType.BodyA;
					}
					
					if (!BikePartInfo.CanUseBikePart(BikeHelper.ToPart(AppConfig.SharedInstance.PlayerConfig.BikeConfig.TireType))) {
						AppConfig.SharedInstance.PlayerConfig.BikeConfig.TireType = BikeTireType.TireA;
					}
					
					if (!BikePartInfo.CanUseBikePart(BikeHelper.ToPart(AppConfig.SharedInstance.PlayerConfig.BikeConfig.WheelType))) {
						AppConfig.SharedInstance.PlayerConfig.BikeConfig.WheelType = BikeWheelType.WheelA;
					}
					
					bike.ApplyBikeConfig(AppConfig.SharedInstance.PlayerConfig.BikeConfig);
				}
			} 
			
			return;
		}
		
		if (packet is SwitchAccountPacket) {
			// Outside a game, the customize UI is refreshed. If a preview bike exists, it falls
			// back to the A parts.
			if (!Game.SharedInstance) {
				GameObject customize = GameObject.Find("Customize");
				
				if (customize) {
					Customize customizeScript = customize.GetComponent<Customize>();
					if (customizeScript) {
						customizeScript.RefreshUI();
					}
				}
				
				SampleBike bike = UnityEngine.Object.FindObjectOfType(typeof (SampleBike)) as SampleBike;
				
				if (bike) {
					AppConfig.SharedInstance.PlayerConfig.BikeConfig.BodyType = BikeBodyType.BodyA;
					AppConfig.SharedInstance.PlayerConfig.BikeConfig.TireType = BikeTireType.TireA;
					AppConfig.SharedInstance.PlayerConfig.BikeConfig.WheelType = BikeWheelType.WheelA;
					
					bike.ApplyBikeConfig(AppConfig.SharedInstance.PlayerConfig.BikeConfig);
				}
			}
			
			return;
		}
	}
	
	
	/// <summary>
	/// Decides whether a packet runs now or waits in delayedPackets. Outside a game session every
	/// packet runs at once. In a session, FollowPackets and bare action packets wait while actions
	/// are not allowed. A FollowPacket first updates its sender's player, then each carried action
	/// runs or waits according to its ReservedTime. Other packets wait only while a positive
	/// ReservedTime is still ahead of the clock.
	/// </summary>
	private static void StackPacket(GamePacket packet) {
		if (PNetHelper.IsGameSessionOpen) {
			FollowPacket followPacket = packet as FollowPacket;
			if (followPacket != null) {
				if (!Game.EnableToProceedActionPackets) {
					delayedPackets.Add(packet);
					return;
				}
				
				if (playerConfigs != null && 0 <= packet.PeerIndex && packet.PeerIndex < playerConfigs.Length && playerConfigs[packet.PeerIndex].Player != null) {
					playerConfigs[packet.PeerIndex].Player.UpdateByFollowPacket(followPacket);
				}
				
				foreach (ActionPacket actionPacket in followPacket.ActionPackets) {
				    // A ReservedTime of zero means no time was set, so the action runs at once.
				    // Resent copies of old actions also reach ProcessPacket, whose index check
				    // drops them.
				    if (0f < actionPacket.ReservedTime && sessionTime < actionPacket.ReservedTime) {
                        delayedPackets.Add(actionPacket);
                    }
				    else {
				        ProcessPacket(actionPacket);
				    }
				}
			}
            else if ((packet as ActionPacket) != null && !Game.EnableToProceedActionPackets) {
                delayedPackets.Add(packet);
            }
            else if (0f < packet.ReservedTime && sessionTime < packet.ReservedTime) {
				delayedPackets.Add(packet);
			} else {
				ProcessPacket(packet);
			}
		} else {
			ProcessPacket(packet);
		}
	}
	
	
	/// <summary>
	/// Clears per-session timing and queues. playerConfigs, the handshake counters and
	/// entriesBeforeHostInit are left as they are.
	/// </summary>
	public static void ResetToStart() {
		resendingTime = 0f;
		disconnectedPlayerCount = 0;
		
		sessionHostStatus = null;
		sessionTime = 0f;
		
		actionPacketsISent.Clear();
		actionPacketsISent.TrimExcess();
		
		delayedPackets.Clear();
		delayedPackets.TrimExcess();
	}
	
	
	public static void SetPlayerColorIndex(PlayerColorIndex value) {
		AppConfig.SharedInstance.PlayerConfig.PlayerColorIndex = value;
		InitialPlayerColorIndex = value;
	}
	
	
	public static void ResetToOriginalPlayerColorIndex() {
		AppConfig.SharedInstance.PlayerConfig.PlayerColorIndex = InitialPlayerColorIndex;
	}
	
	
	/// <summary>
	/// Leaves playerConfigs holding dummy players after resetting the session state.
	/// </summary>
	public static void prepareForSinglePlay ()
	{
		InsertDummyPlayers ();
		
		ResetToStart();
		
		InsertDummyPlayers ();
	}
	
	
	/// <summary>
	/// Returns to the title. It clears session state and pending entries, detaches the player
	/// object and refills dummy players. It then flags end-game handling for the title, restores
	/// normal time, saves the config and loads the title scene.
	/// </summary>
	public static void ExitGame() {
		ResetToStart();
		
		entriesBeforeHostInit.Clear();
		entriesBeforeHostInit.TrimExcess();

		AppConfig.SharedInstance.PlayerConfig.Player = null;
		
		isGameStarted = false;
		
		// In case of online game, insert dummy players
		InsertDummyPlayers();
		
		// Notify the end game
		NewTitle.shouldCallEndGame = true;
		
		Time.timeScale = 1f;
		
		playerConfigs = null;
		
		AppConfig.SaveConfig();

		// show ad
		PlayerPrefs.SetInt("ad_key", 1);
		
		SceneManager.LoadScene("New Title");
	}
			
	
	/// <summary>
	/// Stamps the action expectedLagTime ahead and passes it through StackPacket, so locally it
	/// also waits until that time. The FollowPacket sent right away carries the last two actions,
	/// this one included; the periodic one from Update carries up to three.
	/// </summary>
	public static void SendActionPacket(ActionPacket packet) {
		// For example, at session time 10.0 with a lag of 0.14, ReservedTime becomes 10.14.
		packet.ReservedTime = sessionTime + expectedLagTime;
		
		actionPacketsISent.Add(packet);
		
		StackPacket(packet);
		
		FollowPacket followPacket = new FollowPacket();
		followPacket.PeerIndex = GamePacket.CurrentPeerIndex;
		followPacket.ReservedTime = sessionTime;
		 
		if (0 < actionPacketsISent.Count) {
			int numPacketsToSend = actionPacketsISent.Count;
			
			// 1tick
			if (2 < numPacketsToSend) numPacketsToSend = 2;
			
			followPacket.ActionPackets = new ActionPacket[numPacketsToSend];
			
			for (int index = 0; index < numPacketsToSend; index++) {
				followPacket.ActionPackets[index] = actionPacketsISent[actionPacketsISent.Count - numPacketsToSend + index];
			}
		}

		PNetHelper.SendPacket(followPacket);
	}


	/// <summary>
	/// Runs once until ExitGame clears isGameStarted. After this peer's index is set, the host
	/// creates SessionHostStatus and replays early entries, while a client sends its entry.
	/// gameType 2 (host) or 3 (client) is stored in PlayerPrefs.
	/// </summary>
	public static void SessionDidStart() {
		if (!isGameStarted) {
			ResetToStart();
			isGameStarted = true;
			sessionTime = 0.0001f;
			
			GamePacket.CurrentPeerIndex = PNetHelper.PeerIndex;
			AppConfig.SharedInstance.PlayerConfig.Setup(GamePacket.CurrentPeerIndex);
  
			if (PNetHelper.IsHost) {
                PlayerPrefs.SetInt("gameType", 2);

				sessionHostStatus = new SessionHostStatus();
				foreach (EntryToHostPacket entry in entriesBeforeHostInit) {
					sessionHostStatus.ReceivePacket(entry);
				}
			    entriesBeforeHostInit.Clear();
			} else {
                PlayerPrefs.SetInt("gameType", 3);

				SendEntryToHost();
			}
		}
	}

	
	public static void SendPacketReliably(GamePacket packet) {
		packet.ReservedTime = sessionTime;
		PNetHelper.SendPacketReliably(packet);
		// The local copy is processed at once and skips StackPacket. The host uses this for the
		// start packet, so it applies the final list itself right away.
		ProcessPacket(packet);
	}
	
	
	// need no regards order and response
	public static void SendPacketReliablyWithLagTime(GamePacket packet) {
		packet.ReservedTime = sessionTime + expectedLagTime;
		PNetHelper.SendPacketReliably(packet);
		// Unlike SendPacketReliably, the local copy goes through StackPacket. A handshake notice
		// held there is processed on the next Update whatever its time.
		StackPacket(packet);
	}
	
	
	public static void SendEntryToHost() {
		// The host adds this config in SessionHostStatus.ReceivePacket.
		AppConfig.SharedInstance.PlayerConfig.Setup(GamePacket.CurrentPeerIndex);
		
		EntryToHostPacket packet = new EntryToHostPacket();
		packet.PlayerConfig = AppConfig.SharedInstance.PlayerConfig;
		PNetHelper.SendPacketReliably(packet);
	}
	
	
	public static void SendNotifyReady() {
		SendPacketReliablyWithLagTime(new NotifyReady());
	}
	
	
	public static void SendNotifyLoadingCompleted() {
		SendPacketReliablyWithLagTime(new NotifyLoadingCompleted());
	}
	
	
	public static void SendReadyExit() {
		SendPacketReliablyWithLagTime(new ReadyExit());
	}
	
	
	public static bool TryLoad() {
		// Succeeds once a Game exists and the ready notices cover the players still connected,
		// then zeroes the counter for the next use. For example, four players with one
		// disconnected need three NotifyReady.
		if (playerConfigs != null && Game.SharedInstance && actualPlayerCount - disconnectedPlayerCount <= readyPlayerCount) {
			readyPlayerCount = 0;
			return true;
		}
		
		return false;
	}
	
	public static bool TryStartRound() {
		// Each round gets its own block of action indexes: round count 2 gives 3000, so packets
		// from earlier rounds fall below every peer's LatestActionIndex and are dropped. Sent
		// actions are cleared so FollowPackets stop repeating them.
		if (playerConfigs != null && Game.SharedInstance && actualPlayerCount - disconnectedPlayerCount <= loadingCompletedPlayerCount) {
			loadingCompletedPlayerCount = 0;
			
			expectedLagTime = PNetHelper.SessionRto * 0.7f;
			
			int actionIndex = (Game.SharedInstance.RoundCount + 1) * 1000;
			ActionPacket.NextActionIndex = actionIndex;
			
			foreach (PlayerConfig config in playerConfigs) {
				config.LatestActionIndex = actionIndex;
			}
			
			actionPacketsISent.Clear();
			
			return true;
		}
		
		return false;
	}
	
	public static bool TryExit() {
		// Same check as TryLoad, using ReadyExit. On success it also switches the game state to
		// Exiting.
		if (playerConfigs != null && Game.SharedInstance && actualPlayerCount - disconnectedPlayerCount <= readyExitPlayerCount) {
			readyExitPlayerCount = 0;
			Game.SharedInstance.CurrentState = GameState.Exiting;
			return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Slot 0 is the local config, set up as index 0. Every other slot gets the name Player plus
	/// its index, its index as its color, and a random bike.
	/// </summary>
	private static void InsertDummyPlayers() {
		playerConfigs = new PlayerConfig[Game.MaxPlayerCount];
		
        playerConfigs[0] = AppConfig.SharedInstance.PlayerConfig;
        playerConfigs[0].Setup(0);

        for (int index = 1; index < Game.MaxPlayerCount; ++index) {
            playerConfigs[index] = new PlayerConfig();
            playerConfigs[index].PlayerName = "Player" + index;
            playerConfigs[index].PlayerIndex = index;
            playerConfigs[index].PlayerColorIndex = (PlayerColorIndex) index;
            playerConfigs[index].BikeConfig.Randomize();
        }
	}
}

/// <summary>
/// Host-side collection of entries. It starts with the host's own config and, once it holds as many
/// configs as PNetHelper.RoommateCount, builds and sends the start packet.
/// </summary>
public class SessionHostStatus {
	public int ActualPlayerCount;
	public System.Collections.ArrayList playerConfigs;
	
	
	public SessionHostStatus() {
		ActualPlayerCount = PNetHelper.RoommateCount;
		playerConfigs = new System.Collections.ArrayList();
		
		// 자기 자신
		playerConfigs.Add(AppConfig.SharedInstance.PlayerConfig);
	}

	
	public void ReceivePacket(EntryToHostPacket packet) {
		foreach(PlayerConfig config in playerConfigs) {
			// An entry whose PeerIndex matches a held config's PlayerIndex is rejected with an
			// error log, so a repeated entry is not added twice.
			if (config.PlayerIndex == packet.PeerIndex) {
				Debug.LogError("EntryToHostPacket error!");
				return;
			}
		}

		playerConfigs.Add(packet.PlayerConfig);

		if (ActualPlayerCount <= playerConfigs.Count && PNetHelper.IsHost) {
			NotifyGameStartPacket notifyGameStartPacket = CreateNotifyGameStartPacket();
			// Sent through App.SendPacketReliably, so the host processes the start packet locally
			// at once.
			App.SendPacketReliably(notifyGameStartPacket);
		}
	}
	
	
	/// <summary>
	/// Sorts configs by PlayerIndex and settles color clashes. The host keeps its color, and every
	/// other player keeps its color if it is still free; the rest get random leftover colors. For
	/// example, with the host on 0 and players asking for 1, 1 and 3: the first keeps 1, the second
	/// is moved to 2 and the third keeps 3.
	/// </summary>
	private NotifyGameStartPacket CreateNotifyGameStartPacket() {
		// 리스트 정렬
		playerConfigs.Sort(new PlayerConfigComparer());
		
		NotifyGameStartPacket packet = new NotifyGameStartPacket();
		packet.GameMode = PNetHelper.GameMode;
		packet.Stage = PNetHelper.Stage;
		PlayerConfig hostPlayerConfig = AppConfig.SharedInstance.PlayerConfig;
		
		// 가능한 컬러를 등록하고
		List<PlayerColorIndex> possibleColorIndexList = new List<PlayerColorIndex>();
		List<PlayerConfig> playerConfigsToRecolor = new List<PlayerConfig>();
		
		// Color indexes 0 to 3, less the host's own.
		for (int index = 0; index < 4; ++index) {
			if (hostPlayerConfig.PlayerColorIndex != (PlayerColorIndex) index) {
				possibleColorIndexList.Add((PlayerColorIndex) index);
			}
		}
		
		// 사용하는 컬러는 제외해준다.
		for (int index = 0; index < playerConfigs.Count; ++index) {
            PlayerConfig config = (PlayerConfig) playerConfigs[index];
			
			if (config == hostPlayerConfig) {
				continue;
			}
			
			if (possibleColorIndexList.Contains(config.PlayerColorIndex) == true) {
				possibleColorIndexList.Remove(config.PlayerColorIndex);
			} else {
				playerConfigsToRecolor.Add(config);
			}
		}
		
		// 섞어줌
		for (int index = 1; index < possibleColorIndexList.Count; ++index) {
			// Shuffles the free colors. Unity's integer Random.Range excludes its maximum, so
			// pivot falls in 0..index.
			int pivot = UnityEngine.Random.Range(0, index + 1);
			
			PlayerColorIndex temp = possibleColorIndexList[index];
			possibleColorIndexList[index] = possibleColorIndexList[pivot];
			possibleColorIndexList[pivot] = temp;
		}
		
		for (int index = 0; index < playerConfigsToRecolor.Count; ++index) {
            PlayerConfig config = playerConfigsToRecolor[index];
			// Each recolored player takes, and removes, the last free color, so two recolored
			// players never share one.
			config.PlayerColorIndex = possibleColorIndexList[possibleColorIndexList.Count - 1];
			possibleColorIndexList.RemoveAt(possibleColorIndexList.Count - 1);
		}
		
		// The array holds the same config objects, the host's included, so the recolors also apply
		// to the host's own objects.
		packet.PlayerConfigs = playerConfigs.ToArray(typeof(PlayerConfig)) as PlayerConfig[];
		return packet;
	}
}

public class PlayerConfigComparer : System.Collections.IComparer {
	public PlayerConfigComparer() {
	}
	#region IComparer implementation
	public int Compare (object x, object y) {
        PlayerConfig px = (PlayerConfig) x;
        PlayerConfig py = (PlayerConfig) y;
		
		// Orders by ascending PlayerIndex; for example, indexes 1 and 3 give -2, which puts 1
		// first.
		return (px.PlayerIndex - py.PlayerIndex);
	}
	#endregion
}
