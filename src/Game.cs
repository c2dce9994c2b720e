/*
 * Drives a whole match from one scene object: Awake reads the saved match settings from
 * PlayerPrefs, builds the chosen stage, the map bounds and the shared materials, and Start then
 * runs a loop that hands control to one coroutine per GameState until the state becomes Exited.
 * Each coroutine keeps running while currentState holds its own value and moves the match on by
 * changing it, so states advance by assignment rather than by direct calls. Player events come in
 * through NotifyDeath, NotifyWin and NotifyDisconnect, which count defeats, pick a winner with
 * SetWinner and set RoundOver. LateUpdate turns screen touches into steering and target-camera
 * commands. Standard mode plays timed rounds until someone reaches roundsToOver wins, DeathMatch
 * gives each player three lives in one round, and networked host or client play adds handshakes
 * with 15-second timeouts that call ExitGame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Awake publishes the live instance through SharedInstance and ExitGame clears it, so other
/// scripts reach the match through that static.
/// </summary>
public class Game : MonoBehaviour
{
	/// <summary>
	/// Bounds the config slots SetupPlayers scans, the HUD lamp rows set up in UpdateLoading and
	/// the four rank points sent at game over.
	/// </summary>
	public const int MaxPlayerCount = 4;

	public GUICameras guiCameras;
	public GUITextMgr textMgr;

	public Player PlayerPrefab;

	public UITweener LoadingSplash;
	public SplashScreen BlackScreen;

	public CameraBase UpperCameraBase;
	public CameraBase LowerCameraBase;

	public SinglePlayHud SinglePlayHud;
	public DualPlayHud DualPlayHud;

	public GameMessage UpperGameMessage;
	public GameMessage LowerGameMessage;

	public ResultGui ResultGui;

	public GameObject Stage1Prefab;
	public GameObject Stage2Prefab;
	public GameObject Stage3Prefab;
	public GameObject Stage4Prefab;

	public PlayerCamera MainCamera;
	public PlayerCamera SubCamera;

	public GameObject gui;

    [SerializeField]
    private GameObject StartButton;
    [SerializeField]
    private GameObject PreStart;
    [SerializeField]
    private Text loadingText;
    [SerializeField]
    private Camera mainCamera;

	/// <summary>
	/// Filled in Awake from objects tagged Island and sorted by name, so index 0 is the island
	/// whose bounds seed mapBounds.
	/// </summary>
	Island[] islands;
	
	GameMode gameMode;
	PlayerType playerType;
	GameStage stage;

	IHud hud;

	/// <summary>
	/// Sorted by name in Awake; SetupPlayers indexes it by config slot, and its length also sets
	/// how many colour indices are collected for offline opponents.
	/// </summary>
	GameObject[] respawnPoints;

	Player[] players;
	Player mainPlayer;
	Player subPlayer;
	/// <summary>
	/// Set at most once per round by SetWinner and cleared in UpdateLoading; UpdateRoundEnd treats
	/// null as no winner, which is a draw in Standard.
	/// </summary>
	Player winnerPlayer;
	/// <summary>
	/// The last player to fall before a win was decided; UpdateRoundEnd aims the winning rider's
	/// camera at it for the slow-motion shot.
	/// </summary>
	Player lastRivalPlayer;

	Material gameUnlitMaterial;
	Material background3DMaterial;
	Material gameLitMaterial;
	Material tronTrailMaterial;
	Material gameLitAlphaBlendedMaterial;

	Texture2D gameTexture;

	/// <summary>
	/// Players out of the round; SetupPlayers resets it to zero and NotifyDeath compares it with
	/// players.Length to detect the last runner or a full wipe.
	/// </summary>
	int deadPlayerCount;
	/// <summary>
	/// Read by the loop in Start to choose the next coroutine; each coroutine loops while this
	/// still holds its own value.
	/// </summary>
	GameState currentState = GameState.RoundStart;
	int roundCount;

	/// <summary>
	/// Wins needed to end a Standard match: 3 by default, 1 when the matchType preference is 1.
	/// </summary>
	int roundsToOver = 3;

	float timeRemain;
	/// <summary>
	/// Clock value at round start, kept so UpdateRoundEnd can compute elapsed time for the
	/// LightningVictory check.
	/// </summary>
	float initTimeRemain;

	/// <summary>
	/// Countdown in seconds, set to 0.2 by a top-right touch; LateUpdate starts the target camera
	/// when it passes zero.
	/// </summary>
	float delayForTargetCameraStart;

	bool isGameOver;
	/// <summary>
	/// Set when every DeathMatch player is out at once; the next UpdatePlaying pass then leaves
	/// player states alone instead of forcing Running, and clears it.
	/// </summary>
	bool playoff;

	bool isTargettingCamera;
    /// <summary>
    /// Per-frame flags that suppress steering touches for that rider; LateUpdate clears both at its
    /// end, so they only block the frame in which they were set.
    /// </summary>
    bool isMainPlayerUseItem;
    bool isSubPlayerUseItem;
    bool startButtonDisplay;

    bool isHQGraphics;

	/// <summary>
	/// Open for five seconds after StartExterminator; NotifyDeath counts rivals dying in that
	/// window toward the Exterminator achievement.
	/// </summary>
	bool isExterminating;
	int exterminatedCount;

	/// <summary>
	/// Union of all island bounds, computed once in Awake and exposed through MapBounds.
	/// </summary>
	Bounds mapBounds = new Bounds();

	/// <summary>
	/// True when no player reports IsDead; an empty array also gives true.
	/// </summary>
	public bool AllPlayersAlive
	{
		get
		{
			foreach(Player player in players)
			{
				if (player.IsDead)
					return false;
			}
			return true;
		}
	}

	public bool NoPlayerName
	{
		get { return App.IsLegacy || IsDualPlay; }
	}

	public bool IsDualPlay
	{
		get { return playerType == PlayerType.Dual; }
	}

	public Player[] Players
	{
		get { return players; }
	}

	public Player MainPlayer
	{
		get { return mainPlayer; }
	}

	public Player SubPlayer
	{
		get { return subPlayer; }
	}

	public GameMode GameMode
	{
		get { return gameMode; }
	}

	public PlayerType PlayerType
	{
		get { return playerType; }
	}

	public GameState CurrentState
	{
		get { return currentState; }
		set { SetCurrentState(value); }
	}

	public GUITextMgr TextMgr
	{
		get { return textMgr; }
	}

	public Island[] Islands
	{
		get { return islands; }
	}

	public int RoundCount
	{
		get { return roundCount; }
	}

	public Material GameUnlitMaterial
	{
		get { return gameUnlitMaterial; }
	}

	public Material Background3DMaterial
	{
		get { return background3DMaterial; }
	}

	public Material TronTrailMaterial
	{
		get { return tronTrailMaterial; }
	}

	public Material GameLitMaterial
	{
		get { return gameLitMaterial; }
	}

	public Material GameLitAlphaBlendedMaterial
	{
		get { return gameLitAlphaBlendedMaterial; }
	}

	public Texture2D GameTexture
	{
		get { return gameTexture; }
	}

	/// <summary>
	/// Networked play; every branch that tests this treats Dual and any other player type as local
	/// play.
	/// </summary>
	public bool IsHostOrClient
	{
		get { return playerType == PlayerType.Host || playerType == PlayerType.Client; }
	}

	public GameStage Stage
	{
		get { return stage; }
	}

	public Bounds MapBounds
	{
		get { return mapBounds; }
	}

	public bool IsStage1
	{
		get { return stage == GameStage.Stage1; }
	}

	public bool IsStage2
	{
		get { return stage == GameStage.Stage2; }
	}

	public bool IsStage3
	{
		get { return stage == GameStage.Stage3; }
	}

	public bool IsStage4
	{
		get { return stage == GameStage.Stage4; }
	}

	public bool IsStandard
	{
		get { return GameMode == GameMode.Standard; }
	}

	public bool IsDeathMatch
	{
		get { return GameMode == GameMode.DeathMatch; }
	}

	/// <summary>
	/// The Start loop turns this on for RoundStart and Playing and off for Ready and after
	/// GameOver, and ExitGame turns it off; it is exposed as EnableToProceedActionPackets.
	/// </summary>
	static bool enableToProceedActionPackets;
	public static bool EnableToProceedActionPackets
	{
		get { return enableToProceedActionPackets; }
	}

	static Game sharedInstance;
	public static Game SharedInstance
	{
		get { return sharedInstance; }
	}

	/// <summary>
	/// Opens the window only when every player is alive; a repeat call restarts the five-second
	/// timer by cancelling the pending EndExterminator first.
	/// </summary>
	public void StartExterminator()
	{
		if (AllPlayersAlive)
		{
			exterminatedCount = 0;
			isExterminating = true;
			CancelInvoke("EndExterminator");
			Invoke("EndExterminator", 5.0f);
		}
	}

	/// <summary>
	/// Invoked five seconds after Start begins waiting; it swaps the gui object for the start
	/// button, and Start stays blocked until OnClickStartButton sets startButtonDisplay.
	/// </summary>
	private void EnableStartButton()
	{
		gui.SetActive(false);
		StartButton.SetActive(true);
        loadingText.text = "Ready!";
	}

	private void DisableStartButton()
	{
		StartButton.SetActive(false);
		gui.SetActive(true);
	}

	/// <summary>
	/// Only the single-play HUD has this display, so in dual play this call and AddHex do nothing.
	/// </summary>
	public void ShowAbility(int playerIndex, AbilityType abilityType)
	{
		if (!IsDualPlay)
		{
			SinglePlayHud.Player.ShowAbility(playerIndex, abilityType);
		}
	}

	public void AddHex(int playerIndex, AbilityType abilityType)
	{
		if (!IsDualPlay)
		{
			SinglePlayHud.Player.AddHex(playerIndex, abilityType);
		}
	}

	/// <summary>
	/// Dead players are skipped, so only riders still in the round play the clip.
	/// </summary>
	public void PlaySoundAtAllPlayers(AudioClip clip)
	{
		foreach(Player player in players)
		{
			if (!player.IsDead)
				player.PlaySound(clip);
		}
	}

	public void NotifyUseItem(Player player, string itemName)
	{
		UpperGameMessage.ShowMessage(player.PlayerConfig.PlayerName + " USED", 0.5f);
		LowerGameMessage.ShowMessage("\"" + itemName + "\"!", 0.5f);
	}

	public void TestMessage(string upper, string lower)
	{
		UpperGameMessage.ShowMessage(upper, 0.5f);
		LowerGameMessage.ShowMessage(lower, 0.5f);
	}

	/// <summary>
	/// Ignored once the game is over or when the config has no spawned Player.
	/// </summary>
	public void NotifyDisconnect(PlayerConfig playerConfig)
	{
		if(currentState == GameState.GameOver)
			return;

		Player player = playerConfig.Player;
		if (player == null)
			return;

		if (IsStandard)
		{
			player.Die();
		}
		else if(IsDeathMatch)
		{
			// In DeathMatch the defeat count is forced to the maximum of 3 and the player's lamps
			// go dark before the kill, leaving no lives.
			playerConfig.DefeatCount = 3;

			foreach(var guiPlayer in hud.Players)
				guiPlayer.TurnOffAllLamps(playerConfig.PlayerIndex);

			player.Die();
		}

		UpperGameMessage.ShowMessage("Disconnect", 1.5f);
		LowerGameMessage.ShowMessage(playerConfig.PlayerName, 1.5f);
		// If the local player is now the only connected one, WinMeIfAlone awards the round and the
		// loading splash is dismissed in case the match had not started yet.
		if (WinMeIfAlone())
			DismissLoadingSplash();
	}

	/// <summary>
	/// Used when a win is reported from outside this class; SetWinner keeps any winner already
	/// chosen this round.
	/// </summary>
	public void NotifyWin(Player player)
	{
		SetWinner(player);
		SetCurrentState(GameState.RoundOver);
	}

	/// <summary>
	/// Handles every death: first the Exterminator window bookkeeping, then the rules of the mode.
	/// Standard counts each death once per round and ends the round when one runner or none is
	/// left; DeathMatch spends a life and respawns until three defeats, then counts the player out.
	/// </summary>
	public void NotifyDeath(Player deadPlayer)
	{
		if(isExterminating)
		{
			// The main player's own death closes the window at once; any other death counts as a
			// kill.
			if(deadPlayer.IsMainPlayer)
			{
				CancelInvoke("EndExterminator");
				EndExterminator();
			}
			else
			{
				exterminatedCount++;
				if(PNetHelper.IsInternetMatch && exterminatedCount >= 3)
				{
					PNetHelper.UnlockAchievement(AchievementType.Exterminator);
				}
			}
		}

		if (gameMode == GameMode.Standard)
		{
			// Deaths after the round is decided are ignored, so riders killed while finishing a
			// decided round do not add to the counts.
			if (currentState == GameState.RoundOver || winnerPlayer != null)
				return;

			// DefeatCount is capped at 3, the same ceiling DeathMatch uses.
			deadPlayer.PlayerConfig.DefeatCount++;
			if (deadPlayer.PlayerConfig.DefeatCount > 3)
				deadPlayer.PlayerConfig.DefeatCount = 3;

			deadPlayerCount++;

			// Everyone down, for example the last two falling together, ends the round with no
			// winner, which UpdateRoundEnd shows as a draw.
			if(players.Length <= deadPlayerCount)
			{
				SetCurrentState(GameState.RoundOver);
				return;
			}
			
			// Exactly one player left, e.g. 4 players with deadPlayerCount 3: the first running
			// player wins and the dead one becomes the rival for the victory camera. Networked,
			// only the machine whose own main player survived declares it and broadcasts
			// PlayerWinPacket; other machines do nothing here.
			if(players.Length - 1 <= deadPlayerCount)
			{
				foreach(Player player in players)
				{
					if(player.IsRunning)
					{
						lastRivalPlayer = deadPlayer;

						if(IsHostOrClient && mainPlayer == player)
						{
							App.SendPacketReliably(new PlayerWinPacket());
							SetWinner(player);
							SetCurrentState(GameState.RoundOver);
						}
						else if(!IsHostOrClient)
						{
							SetWinner(player);
							SetCurrentState(GameState.RoundOver);
						}

						break;
					}
				}
			}
			else if(IsHostOrClient)
			{
				if(mainPlayer == deadPlayer)
				{
					SetCurrentState(GameState.ChaseCamera);
				}
			}
			else
			{
				// Local play: toMe becomes true once no human-controlled rider is still running;
				// in dual play that is the second of the two to fall.
				bool toMe;
				if(IsDualPlay)
				{
					toMe = (mainPlayer == deadPlayer && !subPlayer.IsRunning)
						|| (subPlayer == deadPlayer && !mainPlayer.IsRunning);
				}
				else
				{
					toMe = mainPlayer == deadPlayer;
				}

				if(toMe)
				{
					// The remaining AI riders are not played out. The running rival with the
					// fewest wins is picked: 10 is only a starting value replaced by the first
					// candidate, and ties keep the earlier player, e.g. WinCounts B=2, C=1 gives
					// C. Everyone else is commanded to die, and SetWinner ignores a null pick.
					int minimumWinCount = 10;
					Player minimumWinPlayer = null;
					foreach(Player player in players)
					{
						if(player.IsRunning && deadPlayer != player)
						{
							if(minimumWinPlayer != null)
							{
								if(player.PlayerConfig.WinCount < minimumWinCount)
								{
									minimumWinCount = player.PlayerConfig.WinCount;
									minimumWinPlayer = player;
								}
							}
							else
							{
								minimumWinCount = player.PlayerConfig.WinCount;
								minimumWinPlayer = player;
							}
						}
					}

					foreach(Player player in players)
					{
						if(player != minimumWinPlayer)
							player.CommandToDie();
					}

					lastRivalPlayer = deadPlayer;
					SetWinner(minimumWinPlayer);
					SetCurrentState(GameState.RoundOver);
				}
			}
		}
		else if(IsDeathMatch)
		{
			// Each death spends one of three lives and darkens lamp 3 - DefeatCount, e.g. the
			// first death (DefeatCount 1) turns off lamp 2 and the third turns off lamp 0.
			deadPlayer.PlayerConfig.DefeatCount++;
			if (deadPlayer.PlayerConfig.DefeatCount > 3)
				deadPlayer.PlayerConfig.DefeatCount = 3;

			foreach (var playerHud in hud.Players)
				playerHud.TurnOffLamp(deadPlayer.PlayerConfig.PlayerIndex, 3 - deadPlayer.PlayerConfig.DefeatCount);

			// With lives left and still connected, the player respawns after 3 seconds; for the
			// single-play main player the ability display is refreshed on the same delay.
			if (!deadPlayer.PlayerConfig.IsDisconnected && 
				deadPlayer.PlayerConfig.DefeatCount < 3)
			{
				if(!IsDualPlay && deadPlayer.IsMainPlayer)
				{
					Invoke("UpdateAbilityGui", 3.0f);
				}

				deadPlayer.Respawn(3.0f);
			}
			else
			{
				// Out of lives or disconnected: the player is counted out.
				deadPlayerCount++;

				// All counted out together starts a playoff: every connected player gets one life
				// (DefeatCount 2, lamp 0 lit) and respawns in 3 seconds, and deadPlayerCount
				// restarts from the disconnected count. Setting Playing ends a ChaseCamera loop,
				// and the camera returns to the main player.
				if(players.Length <= deadPlayerCount)
				{
					UpperGameMessage.ShowMessage("PLAYOFF!", 2.0f);
					LowerGameMessage.ShowMessage(string.Empty, 2.0f);

					foreach(Player player in players)
					{
						if(!player.PlayerConfig.IsDisconnected)
						{
							player.PlayerConfig.DefeatCount = 2;
							player.Respawn(3.0f);

							foreach(var playerHud in hud.Players)
								playerHud.TurnOnLamp(player.PlayerConfig.PlayerIndex, 0);
						}
					}
			
					deadPlayerCount = App.DisconnectedPlayerCount;
					MainCamera.TargetPlayer = mainPlayer;
					playoff = true;
					SetCurrentState(GameState.Playing);
				}
				else if(mainPlayer == deadPlayer)
				{
					if(IsHostOrClient)
					{
						SetCurrentState(GameState.ChaseCamera);
					}
					else
					{
						int minimumWinCount = 10;
						Player minimumWinPlayer = null;
						foreach(Player player in players)
						{
							if(player.IsRunning && deadPlayer != player)
							{
								if(minimumWinPlayer != null)
								{
									if(player.PlayerConfig.WinCount < minimumWinCount)
									{
										minimumWinCount = player.PlayerConfig.WinCount;
										minimumWinPlayer = player;
									}
								}
								else
								{
									minimumWinCount = player.PlayerConfig.WinCount;
									minimumWinPlayer = player;
								}
							}
						}

						foreach(Player player in players)
						{
							if(player != minimumWinPlayer)
							{
								player.PlayerConfig.DefeatCount = 3;

								foreach(var playerHud in hud.Players)
									playerHud.TurnOffAllLamps(player.PlayerConfig.PlayerIndex);
							}
						}

						lastRivalPlayer = deadPlayer;
						SetWinner(minimumWinPlayer);
						SetCurrentState(GameState.RoundOver);
					}
				}
				else
				{
					bool allPlayed = true;
					foreach(Player player in players)
					{
						if(player != mainPlayer && player.PlayerConfig.DefeatCount < 3)
						{
							allPlayed = false;
							break;
						}
					}

					if(allPlayed)
					{
						if (IsHostOrClient)
						{
							App.SendPacketReliably(new PlayerWinPacket());
						}
						SetWinner(mainPlayer);
						SetCurrentState(GameState.RoundOver);
					}
				}
			}
		}
	}

	/// <summary>
	/// SinglePlay and DualPlayUpright map to the main rider and any other gui type to the sub
	/// rider; BoostRequested and JumpRequested use the same mapping.
	/// </summary>
	public void PlayerUseItem(PlayerGuiType guiType)
	{
        if(guiType == PlayerGuiType.SinglePlay || guiType == PlayerGuiType.DualPlayUpright)
			isMainPlayerUseItem = true;
		else
			isSubPlayerUseItem = true;
	}

	public bool BoostRequested(PlayerGuiType guiType)
	{
		Player player;
        if(guiType == PlayerGuiType.SinglePlay || guiType == PlayerGuiType.DualPlayUpright)
			player = mainPlayer;
		else
			player = subPlayer;

		// A winner can no longer act; the return value tells the caller whether the action was
		// issued.
		if(player.CanBoost && !player.IsWinner)
		{
			player.UseAction(ActionType.Boost, BoostAction.CreateParameters());
			return true;
		}
		
		return false;
	}

	public bool JumpRequested(PlayerGuiType guiType, float jumpBias)
	{
		Player player;
        if(guiType == PlayerGuiType.SinglePlay || guiType == PlayerGuiType.DualPlayUpright)
			player = mainPlayer;
		else
			player = subPlayer;

		if(player.CanJump && !player.IsWinner)
		{
			player.UseAction(ActionType.Jump, JumpAction.CreateParameters(jumpBias));
			return true;
		}

		return false;
	}

	/// <summary>
	/// Random.Range with int bounds excludes the maximum, so this yields mode 0 or 1 and
	/// RandomStage yields 0 to 3.
	/// </summary>
	public static GameMode RandomGameMode
	{
		get { return (GameMode)UnityEngine.Random.Range(0, 2); }
	}

	public static GameStage RandomStage
	{
		get { return (GameStage)UnityEngine.Random.Range(0, 4); }
	}

	void EndExterminator()
	{
		isExterminating = false;
	}

	/// <summary>
	/// Runs before Start: it reads the settings, builds the stage, and computes the shared data
	/// that SetupPlayers and the HUD depend on.
	/// </summary>
	void Awake()
	{
		sharedInstance = this;

		BannerAdContainer.Instance.ShowBannerAd();
		Input.multiTouchEnabled = true;

		if (UpperCameraBase.CutInCamera != null)
			UpperCameraBase.CutInCamera.gameObject.SetActive(false);
		if (LowerCameraBase.CutInCamera != null)
			LowerCameraBase.CutInCamera.gameObject.SetActive(false);


		// Settings come from PlayerPrefs; missing keys fall back to 0, the first enum value.
		playerType = (PlayerType)PlayerPrefs.GetInt("gameType", 0);
		gameMode = (GameMode)PlayerPrefs.GetInt("gameMode", 0);
		stage = (GameStage)PlayerPrefs.GetInt("Stage", 0);

		// graphicsSettings 0 is the high-quality path; 2 strips bloom from the serialized camera
		// here, and any value other than 0 also strips bloom from Camera.main further down.
		int graphicsValue = PlayerPrefs.GetInt("graphicsSettings", 2);
		if (graphicsValue == 2)
		{
			Destroy(mainCamera.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>());
		}
        isHQGraphics = (graphicsValue == 0);

		Debug.Log ("GameMode = " + gameMode);
		
		roundsToOver = 3;

		// matchType 1 makes a Standard match a single round.
		if(PlayerPrefs.GetInt("matchType", 0) == 1)
			roundsToOver = 1;

		if(stage == GameStage.Stage1)
		{
			GameObject willInstantiate = Instantiate(Stage1Prefab) as GameObject;
			willInstantiate.name = "Stage1";
		}
		else if(stage == GameStage.Stage2)
		{
			GameObject willInstantiate = Instantiate(Stage2Prefab) as GameObject;
			willInstantiate.name = "Stage2";
		}
		else if(stage == GameStage.Stage3)
		{
			GameObject willInstantiate = Instantiate(Stage3Prefab) as GameObject;
			willInstantiate.name = "Stage3";
		}
		else if(stage == GameStage.Stage4)
		{
			GameObject willInstantiate = Instantiate(Stage4Prefab) as GameObject;
			willInstantiate.name = "Stage4";
		}


		// Islands are found by tag and sorted by name so their order is the same on every run;
		// islands[0] must exist because its bounds seed mapBounds.
		GameObject[] islandObjects = GameObject.FindGameObjectsWithTag("Island");
		islands = new Island[islandObjects.Length];
		for (int ii = 0; ii < islandObjects.Length; ii++)
		{
			islands[ii] = (Island) islandObjects[ii].GetComponent(typeof(Island));
		}

		Array.Sort(islands, new ObjectNameComparer());

		mapBounds = islands[0].Aabb.bounds;
		for(int ii = 1; ii < islands.Length; ii++)
		{
			Island island = islands[ii];
			// Mesh-collider islands have their bounds stretched 30 units below their lowest point
			// before being merged.
			if(island.Aabb is MeshCollider)
			{
				Bounds bounds = island.Aabb.bounds;
				bounds.Encapsulate(bounds.min + Vector3.down * 30.0f);
				mapBounds.Encapsulate(bounds);
			}
			else
			{
				mapBounds.Encapsulate(island.Aabb.bounds);
			}
		}

		// Size grows by 10 on Y while the center drops by 5, so the top stays put and the bottom
		// extends 10 units further down.
		const float HighestY = 10.0f;
		mapBounds.center -= new Vector3(0.0f, HighestY * 0.5f, 0.0f);
		mapBounds.size += new Vector3(0.0f, HighestY, 0.0f);


		respawnPoints = GameObject.FindGameObjectsWithTag("Respawn");
		Array.Sort(respawnPoints, new ObjectNameComparer());

		roundCount = 0;

		// The dual-play preference overrides gameType; it has to come before the hud choice at the
		// end, since IsDualPlay reads playerType.
		if(PlayerPrefs.GetInt("IsDualPlay", 0) > 0)
		{
			playerType = PlayerType.Dual;
		}

		// Stage 1 uses texture A and the other stages texture B; every shared material below is
		// built from it.
		if(stage == GameStage.Stage1)
		{
			gameTexture = LB2Resources.GameTextureA;
		}
		else if(stage == GameStage.Stage2)
		{
			gameTexture = LB2Resources.GameTextureB;
		}
		else if(stage == GameStage.Stage3)
		{
			gameTexture = LB2Resources.GameTextureB;
		}
		else if(stage == GameStage.Stage4)
		{
			gameTexture = LB2Resources.GameTextureB;
		}

		gameUnlitMaterial = LB2Materials.GameUnlitMaterial(gameTexture);
		tronTrailMaterial = LB2Materials.TronTrailMaterial(gameTexture);

		if(isHQGraphics)
		{
			gameLitMaterial = LB2Materials.GameLitMaterialHQ(gameTexture);
		}
		else
		{
			Destroy(Camera.main.transform.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>());
			gameLitMaterial = LB2Materials.GameLitMaterial(gameTexture);
		}
		
		gameLitAlphaBlendedMaterial = LB2Materials.GameLitAlphaBlendedMaterial(gameTexture);
		background3DMaterial = LB2Materials.BackgroundMaterial(gameTexture);

		// Stage 2 gets a larger, flatter background, wider still in legacy mode.
		GameObject background = Instantiate(!App.IsLegacy ? LB2Resources.Background : LB2Resources.BackgroundLQ) as GameObject;
		background.name = "Background";
		background.GetComponent<Renderer>().material = background3DMaterial;
		if(stage == GameStage.Stage1 || stage == GameStage.Stage3 || stage == GameStage.Stage4)
		{
			background.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		}
		else if(stage == GameStage.Stage2)
		{
			if(App.IsLegacy)
			{
				background.transform.localScale = new Vector3(4.0f, 2.0f, 4.0f);
			}
			else
			{
				background.transform.localScale = new Vector3(3.0f, 2.0f, 3.0f);
			}
		}

		hud = IsDualPlay ? (IHud)DualPlayHud : (IHud)SinglePlayHud;
	}

	/// <summary>
	/// Restores normal time after the round-end slow motion; UpdatePlaying also calls it directly
	/// at the start of each Playing phase.
	/// </summary>
	void FinishSlowMotion()
	{
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// Runs once per scene as the main loop of the match.
	/// </summary>
	IEnumerator Start()
	{
		Application.targetFrameRate = 60;

		// Dual play turns the GUI vertical and rotates the black screen 270 degrees; single play
		// on iPad restores the last saved orientation.
		if(IsDualPlay)
		{
			guiCameras.VerticalOrientation = true;
			BlackScreen.Quad.Rotation = 270.0f;
			BlackScreen.Quad.Location = GuiHelper.IPhonePortraitCenter;
		}
		else if(GuiHelper.IsIPad)
		{
			Screen.orientation = ScreenRotation.GetLastScreenOrientation();
		}

		// Offline, slot 0 is the local player and takes the handle name from PNetHelper.
		if(!IsHostOrClient)
			App.PlayerConfigs[0].PlayerName = PNetHelper.HandleName;

		enableToProceedActionPackets = false;
		AppConfig.SharedInstance.ResetOnStart();
		lastRivalPlayer = null;

		// Every config's game-level counters are reset before any round.
		foreach(var playerConfig in App.PlayerConfigs)
			playerConfig.ResetGame();
	
		textMgr = GameObject.Find("GUITextMgr").GetComponent<GUITextMgr>();


		if(IsDualPlay)
		{
			SinglePlayHud.gameObject.SetActive(false);
			SinglePlayHud.Hide();
			SinglePlayHud.abilityGui.gameObject.SetActive(false);

			DualPlayHud.gameObject.SetActive(true);
			DualPlayHud.Hide();
			DualPlayHud.AbilityGui1.gameObject.SetActive(true);
			DualPlayHud.AbilityGui2.gameObject.SetActive(true);

			SubCamera.gameObject.SetActive(false);
		}
		else
		{
			SinglePlayHud.gameObject.SetActive(true);
			SinglePlayHud.abilityGui.gameObject.SetActive(true);

			DualPlayHud.gameObject.SetActive(false);
			DualPlayHud.AbilityGui1.gameObject.SetActive(false);
			DualPlayHud.AbilityGui2.gameObject.SetActive(false);

			SubCamera.gameObject.SetActive(true);
		}

		// The 60-second value only fills the display before the first round; UpdateRoundStart sets
		// 99 for each round.
		if(gameMode == GameMode.Standard)
		{
			timeRemain = 60.0f;
			UpdateTimeDisplay();
		}
		SetCurrentState(GameState.Ready);
		
		// The splash stays up through Ready and Loading and is dismissed on the first RoundStart;
		// before that, the coroutine waits for the start button, which appears five seconds later.
		bool loadingSplashShowing = true;
		if (currentState != GameState.Ready)
		{
			DismissLoadingSplash();
			loadingSplashShowing = false;
		}
		else
		{
			LoadingSplash.Play(false);

			Invoke("EnableStartButton", 5.0f);
			yield return new WaitWhile(() => !startButtonDisplay);
			BannerAdContainer.Instance.HideBannerAd();
		}


		// Each pass runs the coroutine for the current state to completion; that coroutine ends
		// when it has moved currentState on, and Exited ends the loop.
		while(true)
		{
			if(currentState == GameState.Ready)
			{
				enableToProceedActionPackets = false;
				yield return StartCoroutine("UpdateReady");
			}
			else if(currentState == GameState.Loading)
			{
				yield return StartCoroutine("UpdateLoading");
			}
			else if(currentState == GameState.RoundStart)
			{
				if(loadingSplashShowing)
				{
					DismissLoadingSplash();
					loadingSplashShowing = false;
				}

				enableToProceedActionPackets = true;

				yield return StartCoroutine("UpdateRoundStart");
			}
			else if(currentState == GameState.Playing)
			{
				enableToProceedActionPackets = true;

				yield return StartCoroutine("UpdatePlaying");
			}
			else if(currentState == GameState.RoundOver)
			{
				yield return StartCoroutine("UpdateRoundEnd");
			}
			else if(currentState == GameState.GameOver)
			{
				yield return StartCoroutine("UpdateGameOver");

				enableToProceedActionPackets = false;
			}
			else if(currentState == GameState.ChaseCamera)
			{
				yield return StartCoroutine("UpdateChaseCamera");
			}
			else if(currentState == GameState.Exiting)
			{
				yield return StartCoroutine("UpdateExiting");
			}
			else if(currentState == GameState.Exited)
			{
				yield break;
			}
		}
	}

	/// <summary>
	/// On iPad single play the screen follows the orientation reported by PNetHelper, limited to
	/// the two landscape values; App.Update runs every frame whatever the state.
	/// </summary>
	void Update()
	{
		if(!IsDualPlay && GuiHelper.IsIPad)
		{
			switch(PNetHelper.ScreenOrientation)
			{
			case ScreenOrientation.LandscapeLeft:
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				break;
			case ScreenOrientation.LandscapeRight:
				Screen.orientation = ScreenOrientation.LandscapeRight;
				break;
			}
		}

		App.Update();
	}

	/// <summary>
	/// Touch input is read only while Playing and while time is not stopped. Only touches in their
	/// Began phase count, and at most one per frame steers each rider.
	/// </summary>
	void LateUpdate()
	{
		bool mainTouched = false;
		bool subTouched = false;

		if(currentState == GameState.Playing)
		{
			if(isTargettingCamera && delayForTargetCameraStart > 0.0f)
			{
				delayForTargetCameraStart -= Time.deltaTime;
				if(delayForTargetCameraStart < 0.0f)
				{
					delayForTargetCameraStart = 0.0f;
					BeginTargetCamera();
				}
			}

			if(Input.touchCount > 0 && Time.timeScale > 0.0f)
			{
				foreach (var touch in Input.touches)
				{
					if (touch.phase != TouchPhase.Began)
						continue;

					// Dual play splits the screen: the upper half steers the sub rider with left
					// and right swapped, matching the view that UpdateRoundStart rotates by 180
					// degrees, and the lower half steers the main rider.
					if(IsDualPlay)
					{
						if(Screen.height / 2.0f < touch.position.y)
						{
							if(!isSubPlayerUseItem && !subTouched)
							{
								subTouched = true;
								if(Screen.width / 2.0f < touch.position.x)
								{
									subPlayer.CommandToTurnLeft(touch);
								}
								else
								{
									subPlayer.CommandToTurnRight(touch);
								}
							}
						}
						else
						{
							if(!isMainPlayerUseItem && !mainTouched)
							{
								mainTouched = true;
								if(Screen.width / 2.0f < touch.position.x)
								{
									mainPlayer.CommandToTurnRight(touch);
								}
								else
								{
									mainPlayer.CommandToTurnLeft(touch);
								}
							}
						}
					}
					else
					{
                        // In single play, a touch right of x = 400 pixels and above two thirds of
                        // the screen height arms the target camera after a 0.2 second delay
                        // instead of steering.
                        if (touch.position.x > 400)
                        {
                            if(touch.position.y > Screen.height / 6.0f * 4.0f)
                            {
                                isTargettingCamera = true;
							    delayForTargetCameraStart = 0.2f;
							    continue;
                            }
                        }
						
						// The HUD turn animation plays only when the turn command returns true.
						if(!isMainPlayerUseItem && !mainTouched) 
						{
							mainTouched = true;
							if(Screen.width / 2.0f < touch.position.x)
							{
								if(!IsDualPlay && mainPlayer.CommandToTurnRight(touch))
									SinglePlayHud.Main.OnPlayerTurnRight();
							}
							else
							{
								if(!IsDualPlay && mainPlayer.CommandToTurnLeft(touch))
									SinglePlayHud.Main.OnPlayerTurnLeft();
							}
						}
					}
				}
			}
			else if(isTargettingCamera)
			{
				isTargettingCamera = false;
				delayForTargetCameraStart = 0.0f;
				EndTargetCamera();
			}




			// In the editor, a left mouse click steers the main rider by screen half when there
			// are no touches.
			if(Application.isEditor)
			{
				if(Input.touchCount <= 0 && Time.timeScale > 0.0f && Input.GetMouseButtonDown(0) && !isMainPlayerUseItem)
				{
					if(Input.mousePosition.x < Screen.width * 0.5f)
					{
						if(mainPlayer.CommandToTurnLeft() && !IsDualPlay)
							SinglePlayHud.Main.OnPlayerTurnLeft();
					}
					else
					{
						if(mainPlayer.CommandToTurnRight() && !IsDualPlay)
							SinglePlayHud.Main.OnPlayerTurnRight();
					}
				}
			}
		}

		// Clearing here makes item-use blocking last one frame; PlayerUseItem has to be called
		// again on every frame it should apply.
		isMainPlayerUseItem = false;
		isSubPlayerUseItem = false;
	}

	/// <summary>
	/// The only effect is the assignment; the loop in Start acts on the change once the running
	/// coroutine sees currentState differ and returns.
	/// </summary>
	void SetCurrentState(GameState state)
	{
		if(currentState != state)
		{
			currentState = state;
		}
	}

	/// <summary>
	/// Through Unity's object truth test, nothing happens when a winner already exists this round
	/// or the candidate is null. Otherwise the win is counted once on the player's config, and a
	/// main-player win while IsSlowDownUsing in an internet match unlocks SafeDriver.
	/// </summary>
	void SetWinner(Player player)
	{
		if(!winnerPlayer && player)
		{
			winnerPlayer = player;
			winnerPlayer.IsWinner = true;
			winnerPlayer.PlayerConfig.WinCount++;

			if(PNetHelper.IsInternetMatch && player.IsMainPlayer && player.IsSlowDownUsing)
			{
				PNetHelper.UnlockAchievement(AchievementType.SafeDriver);
			}
		}
	}

	/// <summary>
	/// Awards the round to the main player when every other player is disconnected. It acts only in
	/// live states, and in Ready only before the first round; the return value says whether it did.
	/// </summary>
	bool WinMeIfAlone()
	{
		if(CurrentState != GameState.RoundOver &&
			CurrentState != GameState.GameOver &&
			CurrentState != GameState.Exiting &&
			CurrentState != GameState.Exited)
		{
			if(roundCount == 0 || CurrentState != GameState.Ready)
			{
				foreach(Player player in players)
				{
					if(player == mainPlayer)
						continue;

					if(!player.PlayerConfig.IsDisconnected)
						return false;
				}

				SetWinner(mainPlayer);
				SetCurrentState(GameState.RoundOver);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Refreshes item visibility, then hides and shows every icon; NotifyDeath invokes it three
	/// seconds after a single-play DeathMatch respawn starts.
	/// </summary>
	void UpdateAbilityGui()
	{
		if(!IsDualPlay)
		{
			SinglePlayHud.abilityGui.UpdateItemVisibilities();
			SinglePlayHud.abilityGui.HideAll();
			SinglePlayHud.abilityGui.ShowAll();
		}
		else
		{
			DualPlayHud.AbilityGui1.UpdateItemVisibilities();
			DualPlayHud.AbilityGui1.HideAll();
			DualPlayHud.AbilityGui1.ShowAll();

			DualPlayHud.AbilityGui2.UpdateItemVisibilities();
			DualPlayHud.AbilityGui2.HideAll();
			DualPlayHud.AbilityGui2.ShowAll();
		}
	}

	/// <summary>
	/// On the first round it builds players and spawns them; on every round it drops disconnected
	/// players, revives the rest and assigns control modes. It returns false only when no connected
	/// config exists on the first round, which makes UpdateLoading exit the game.
	/// </summary>
	bool SetupPlayers()
	{
		if (roundCount == 0)
		{
			// Dual play has two riders; otherwise there is one per connected config.
			if (IsDualPlay)
				players = new Player[2];
			else
				players = new Player[App.PlayerConfigs.Length - App.DisconnectedPlayerCount];

			// Offline opponents get random colours: every index below the respawn point count
			// except the main player's colour is collected, then shuffled by swapping each
			// position with a random one at or before it. E.g. four points and main colour 2 give
			// [0,1,3] in random order for configs 1 onward.
			if (!IsHostOrClient)
			{
				var colors = new System.Collections.ArrayList();
				var mainPlayerConfig = App.PlayerConfigs[0];

				for (int ii = 0; ii < respawnPoints.Length; ii++)
				{
					if (mainPlayerConfig.PlayerColorIndex != (PlayerColorIndex)ii)
					{
						colors.Add(ii);
					}
				}

				for (int ii = 1; ii < colors.Count; ii++)
				{
					int jj = UnityEngine.Random.Range(0, ii + 1);
					var obj = colors[ii];
					colors[ii] = colors[jj];
					colors[jj] = obj;
				}

				for (int ii = 0; ii < players.Length - 1; ii++)
				{
					var anotherPlayerConfig = App.PlayerConfigs[ii + 1];

					anotherPlayerConfig.PlayerColorIndex = (PlayerColorIndex)colors[ii];
				}
			}

			int linearIndex = 0;
			int activeCount = 0;
			// Config slot ii spawns at respawn point ii, so a start position follows the config
			// index, not the place in players; linearIndex packs the spawned players without gaps.
			for (int ii = 0; ii < MaxPlayerCount && linearIndex < players.Length; ii++)
			{
				if (!App.PlayerConfigs[ii].IsDisconnected)
				{
					Transform respawnPoint = respawnPoints[ii].transform;
					Player player = Instantiate(
						PlayerPrefab,
						respawnPoint.position,
						respawnPoint.rotation) as Player;

					PlayerConfig playerConfig = App.PlayerConfigs[ii];
					player.PlayerConfig = playerConfig;
					playerConfig.Player = player;

					players[linearIndex++] = player;
					activeCount++;
				}
			}

			if (activeCount <= 0)
				return false;
		}

		// Players whose configs disconnected since the last round lose their trails and object,
		// and null entries are dropped; iterating backwards keeps RemoveAt from skipping items.
		List<Player> alivePlayers = new List<Player>();
		foreach (var player in players)
		{
			alivePlayers.Add(player);
		}

		for (int index = alivePlayers.Count - 1; index >= 0; index--)
		{
			Player player = alivePlayers[index];
			if (player == null)
			{
				alivePlayers.RemoveAt(index);
			}
			else if (player.PlayerConfig.IsDisconnected)
			{
				player.RemoveTrails();
				Destroy(player.gameObject);
				alivePlayers.RemoveAt(index);
			}
		}

		players = alivePlayers.ToArray();


		// Everyone restarts stopped; UpdatePlaying later sets Running.
		foreach (var player in players)
		{
			player.Revive();
			player.CurrentState = PlayerState.Stopping;
		}
		deadPlayerCount = 0;

		// In dual play without Autoplay, config index 1 becomes the sub rider on the sub camera;
		// the config matching the local AppConfig becomes the main rider, AI-driven when Autoplay
		// is set; others are AI. Networked, every non-local player becomes RemoteControl,
		// overriding these.
		for (int index = 0; index < players.Length; index++)
		{
			Player player = players[index];
			if ((playerType == PlayerType.Dual) && (player.PlayerConfig.PlayerIndex == 1) &&
				(PlayerPrefs.GetInt("Autoplay") == 0))
			{
				subPlayer = player;
				player.CurrentControlMode = PlayerControlMode.PlayerControl;
				SubCamera.TargetPlayer = subPlayer;
				subPlayer.DedicatedCamera = SubCamera;
			}
			else if (AppConfig.SharedInstance.PlayerConfig.PlayerIndex == player.PlayerConfig.PlayerIndex)
			{
				mainPlayer = player;
				AppConfig.SharedInstance.PlayerConfig.Player = mainPlayer;
				if (PlayerPrefs.GetInt("Autoplay") == 0)
				{
					player.CurrentControlMode = PlayerControlMode.PlayerControl;
				}
				else
				{
					player.CurrentControlMode = PlayerControlMode.AIControl;
				}
				MainCamera.TargetPlayer = mainPlayer;
				mainPlayer.DedicatedCamera = MainCamera;
			}
			else
			{
				player.CurrentControlMode = PlayerControlMode.AIControl;
			}

			if ((IsHostOrClient) &&
				(player.PlayerConfig.PlayerIndex != AppConfig.SharedInstance.PlayerConfig.PlayerIndex))
			{
				player.CurrentControlMode = PlayerControlMode.RemoteControl;
			}
		}

		return true;
	}

	public void HideBanner()
	{
		BannerAdContainer.Instance.HideBannerAd();
	}

	/// <summary>
	/// Offline, Ready only pauses one second before Loading. Networked, it announces readiness and
	/// polls App.TryLoad each frame, and the game exits if 15 seconds pass first.
	/// </summary>
	IEnumerator UpdateReady()
	{
		if (!IsHostOrClient)
		{
			yield return new WaitForSeconds(1);
			currentState = GameState.Loading;
			yield break;
		}

		App.SendNotifyReady();

		var startTime = System.DateTime.Now;
		while (currentState == GameState.Ready)
		{
			var endTime = System.DateTime.Now;

			if(new TimeSpan(0, 0, 15) <= endTime - startTime)
			{
				ExitGame();
				yield break;
			}

			if (App.TryLoad())
			{
				currentState = GameState.Loading;
				break;
			}
			else
			{
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Prepares each round: clears the winner and the time scale, sets up players and resets the
	/// HUD, which stays hidden until UpdateRoundStart shows it.
	/// </summary>
	IEnumerator UpdateLoading()
	{
		HideMapCameras();

		foreach(var playerHud in hud.Players)
			playerHud.HidePlayerNames();

		Time.timeScale = 1.0f;
		winnerPlayer = null;


		if (!SetupPlayers())
		{
			ExitGame();
			yield break;
		}

		if (IsHostOrClient)
		{
			SinglePlayHud.Player.PriorityPlayerIndex = AppConfig.SharedInstance.PlayerConfig.PlayerIndex;
		}


		if(!IsDualPlay)
		{
			SinglePlayHud.gameObject.SetActive(false);
			SinglePlayHud.Reset();
			SinglePlayHud.abilityGui.gameObject.SetActive(false);
		}
		else
		{
			DualPlayHud.gameObject.SetActive(false);
			DualPlayHud.Reset();
			DualPlayHud.AbilityGui1.gameObject.SetActive(false);
			DualPlayHud.AbilityGui2.gameObject.SetActive(false);
		}


		// Lamps are set up once per match: Standard lamps start off and light one per round win,
		// DeathMatch lamps start on as lives, and rows for absent player slots are hidden.
		if (roundCount == 0)
		{
			if (gameMode == GameMode.Standard)
			{
				for (int ii = 0; ii < MaxPlayerCount; ii++)
				{
					foreach (var playerHud in hud.Players)
					{
						if (ii < players.Length)
							playerHud.TurnOffAllLamps(ii);
						else
							playerHud.HideAllLamps(ii);
					}
				}
			}
			else if (gameMode == GameMode.DeathMatch)
			{
				for (int ii = 0; ii < MaxPlayerCount; ii++)
				{
					foreach (var playerHud in hud.Players)
					{
						if (ii < players.Length)
							playerHud.TurnOnAllLamps(ii);
						else
							playerHud.HideAllLamps(ii);
					}
				}
			}
		}

		MainCamera.resetFOV();
		MainCamera.sleep();

		if(IsDualPlay)
		{
			SubCamera.resetFOV();
			SubCamera.sleep();
		}


		// Only the first networked round waits for all peers through App.TryStartRound, with the
		// same 15-second exit timeout; later rounds and offline play go straight to RoundStart.
		if (roundCount == 0 && IsHostOrClient)
		{
			App.SendNotifyLoadingCompleted();
			var startTime = System.DateTime.Now;
			while (currentState == GameState.Loading)
			{
				var endTime = System.DateTime.Now;

				if(new TimeSpan(0, 0, 15) <= endTime - startTime)
				{
					ExitGame();
					yield break;
				}

				if (App.TryStartRound())
				{
					currentState = GameState.RoundStart;
					break;
				}
				else
				{
					yield return 0;
				}
			}
		}
		else
		{
			SetCurrentState(GameState.RoundStart);
		}
	}

	/// <summary>
	/// Plays the round intro: on the first round a board entry animation, then cut-in shots of the
	/// players, then the starting camera move, after which Playing begins and roundCount increases.
	/// </summary>
	IEnumerator UpdateRoundStart()
	{
		if(!IsDualPlay)
		{
			SinglePlayHud.abilityGui.UpdateItemVisibilities();
		}
		else
		{
			DualPlayHud.AbilityGui1.UpdateItemVisibilities();
			DualPlayHud.AbilityGui2.UpdateItemVisibilities();
		}


		if (roundCount == 0)
		{
			if(!IsDualPlay)
			{
				UpperCameraBase.CutInCamera.gameObject.SetActive(false);
				LowerCameraBase.CutInCamera.gameObject.SetActive(false);

				MainCamera.gameObject.SetActive(true);
				SubCamera.gameObject.SetActive(false);

				if(stage == GameStage.Stage1 || stage == GameStage.Stage3 || stage == GameStage.Stage4)
					MainCamera.GetComponent<Animation>().Play("SimpleBoardEntering");
				else if(stage == GameStage.Stage2)
					MainCamera.GetComponent<Animation>().Play("Stage2Entering");
			}
			else
			{
				MainCamera.gameObject.SetActive(false);
				SubCamera.gameObject.SetActive(false);

				// The 180-degree roll is multiplied into the current projection matrix, so it is
				// applied on the first round only.
				if(IsDualPlay && roundCount == 0)
				{
					UpperCameraBase.CutInCamera.ResetAspect();
					UpperCameraBase.CutInCamera.projectionMatrix *= Matrix4x4.TRS(Vector3.zero,
						Quaternion.Euler(0.0f, 0.0f, 180.0f), Vector3.one);
				}

				UpperCameraBase.CutInCamera.gameObject.SetActive(true);
				LowerCameraBase.CutInCamera.gameObject.SetActive(true);

				UpperCameraBase.CutInCamera.GetComponent<Animation>().Play("SimpleBoardEntering");
				LowerCameraBase.CutInCamera.GetComponent<Animation>().Play("SimpleBoardEntering");
			}
			PNetHelper.PlayGameBgm();
            float bgmVolume = PlayerPrefs.GetFloat("bgmVolSettings", 1);
            PNetHelper.SetBgmVolume(bgmVolume);
			yield return new WaitForSeconds(1.714f);
		}


		if(gameMode == GameMode.Standard)
		{
			initTimeRemain = timeRemain = 99.0f;
			UpdateTimeDisplay();

			if(0 < roundCount)
			{
				UpperGameMessage.ShowMessage("START!", 1.0f);
				LowerGameMessage.ShowMessage("ROUND " + (roundCount + 1), 1.0f);
			}
		}
		else if(gameMode == GameMode.DeathMatch)
		{
			initTimeRemain = timeRemain = 99.0f;
			UpdateTimeDisplay();

			UpperGameMessage.ShowMessage("DEATH", 1.0f);
			LowerGameMessage.ShowMessage("MATCH", 1.0f);
		}

		// Cut-in order rotates by roundCount % 4, each step moving the front player to the back;
		// e.g. players [A,B,C] with roundCount 1 give [B,C,A].
		Queue dequeue = new Queue(players);
		for (int ii = 0; ii < roundCount % 4; ii++)
		{
			dequeue.Enqueue(dequeue.Dequeue());
		}

		Player[] players4Round = new Player[players.Length];
		IEnumerator enumerator = dequeue.GetEnumerator();
		for (int ii = 0; ii < players4Round.Length && enumerator.MoveNext(); ii++)
		{
			players4Round[ii] = (Player)enumerator.Current;
		}


		Player targetPlayer1, targetPlayer2, targetPlayer3, targetPlayer4;

		// With two players each is shown twice and with three the second is reused; any other
		// count shows the main rider in all four slots.
		if (players.Length == 2)
		{
			targetPlayer1 = players4Round[1];
			targetPlayer2 = players4Round[1];
			targetPlayer3 = players4Round[0];
			targetPlayer4 = players4Round[0];
		}
		else if (players.Length == 3)
		{
			targetPlayer1 = players4Round[0];
			targetPlayer2 = players4Round[1];
			targetPlayer3 = players4Round[2];
			targetPlayer4 = players4Round[1];
		}
		else if (players.Length == 4)
		{
			targetPlayer1 = players4Round[0];
			targetPlayer2 = players4Round[1];
			targetPlayer3 = players4Round[2];
			targetPlayer4 = players4Round[3];
		}
		else
		{
			targetPlayer1 = mainPlayer;
			targetPlayer2 = mainPlayer;
			targetPlayer3 = mainPlayer;
			targetPlayer4 = mainPlayer;
		}

		MainCamera.gameObject.SetActive(false);
		UpperCameraBase.CutInCamera.gameObject.SetActive(true);
		LowerCameraBase.CutInCamera.gameObject.SetActive(true);

		int cutInIndex = 0;

		// The first round shows both pairs of shots; later rounds alternate, odd counts showing
		// targets 4 and 2 and even counts targets 3 and 1.
		var showUnder = (RoundCount == 0 || (RoundCount & 1) == 1);
		if (showUnder)
		{
			UpperCameraBase.transform.position = targetPlayer4.transform.position;
			UpperCameraBase.transform.rotation = targetPlayer4.transform.rotation;

			UpperCameraBase.CutInCamera.GetComponent<Animation>().Stop();
			// cutInIndex steps forward by a random amount and is masked to 0..7 to pick an
			// animation name; e.g. 0+2 = 2, then 2+4 = 6, then 6+3 = 9, masked to 1.
			cutInIndex = (cutInIndex + UnityEngine.Random.Range(1, 3)) & 0x07;
			UpperCameraBase.CutInCamera.GetComponent<Animation>().Play("StartCutInCamera" + cutInIndex);

			LowerCameraBase.transform.position = targetPlayer2.transform.position;
			LowerCameraBase.transform.rotation = targetPlayer2.transform.rotation;

			LowerCameraBase.CutInCamera.GetComponent<Animation>().Stop();
			cutInIndex = (cutInIndex + UnityEngine.Random.Range(1, 5)) & 0x07;
			LowerCameraBase.CutInCamera.GetComponent<Animation>().Play("StartCutInCamera" + cutInIndex);

			targetPlayer4.CurrentShowMode = PlayerShowMode.Appearing;
			targetPlayer2.CurrentShowMode = PlayerShowMode.Appearing;

			yield return new WaitForSeconds(1.714f);
		}

		bool showUpper = (RoundCount == 0 || (RoundCount & 1) == 0);
		if (showUpper)
		{
			UpperCameraBase.transform.position = targetPlayer3.transform.position;
			UpperCameraBase.transform.rotation = targetPlayer3.transform.rotation;

			UpperCameraBase.CutInCamera.GetComponent<Animation>().Stop();
			cutInIndex = (cutInIndex + UnityEngine.Random.Range(1, 5)) & 0x07;
			UpperCameraBase.CutInCamera.GetComponent<Animation>().Play("StartCutInCamera" + cutInIndex);

			LowerCameraBase.transform.position = targetPlayer1.transform.position;
			LowerCameraBase.transform.rotation = targetPlayer1.transform.rotation;

			LowerCameraBase.CutInCamera.GetComponent<Animation>().Stop();
			cutInIndex = (cutInIndex + UnityEngine.Random.Range(1, 5)) & 0x07;
			LowerCameraBase.CutInCamera.GetComponent<Animation>().Play("StartCutInCamera" + cutInIndex);

			targetPlayer3.CurrentShowMode = PlayerShowMode.Appearing;
			targetPlayer1.CurrentShowMode = PlayerShowMode.Appearing;

			yield return new WaitForSeconds(1.714f);
		}

		UpperCameraBase.CutInCamera.gameObject.SetActive(false);
		LowerCameraBase.CutInCamera.gameObject.SetActive(false);

		if(IsDualPlay && roundCount == 0)
		{
			// Dual play splits the view: MainCamera takes the bottom half of the screen and
			// SubCamera the top half.
			MainCamera.GetComponent<Camera>().rect = new Rect(0.0f, 0.0f, 1.0f, 0.5f);
			SubCamera.GetComponent<Camera>().rect = new Rect(0.0f, 0.5f, 1.0f, 0.5f);
		}


		// Each player camera is parented to a base placed on its rider, so the Starting animation
		// plays relative to that rider.
		LowerCameraBase.transform.position = mainPlayer.transform.position;
		LowerCameraBase.transform.rotation = mainPlayer.transform.rotation;

		MainCamera.transform.parent = LowerCameraBase.transform;
		MainCamera.gameObject.SetActive(true);
		MainCamera.GetComponent<Animation>().Play("Starting");

		if(IsDualPlay)
		{
			UpperCameraBase.transform.position = subPlayer.transform.position;
			UpperCameraBase.transform.rotation = subPlayer.transform.rotation;

			SubCamera.transform.parent = UpperCameraBase.transform;
			SubCamera.gameObject.SetActive(true);
			SubCamera.GetComponent<Animation>().Play("Starting");

			if(roundCount == 0)
			{
				SubCamera.GetComponent<Camera>().ResetAspect();
				SubCamera.GetComponent<Camera>().projectionMatrix *= Matrix4x4.TRS(Vector3.zero,
					Quaternion.Euler(0.0f, 0.0f, 180.0f), Vector3.one);
			}
		}

		if(!IsDualPlay)
		{
			SinglePlayHud.gameObject.SetActive(true);
			SinglePlayHud.abilityGui.gameObject.SetActive(true);

			if(roundCount == 0)
				SinglePlayHud.FirstShow();

			SinglePlayHud.Show();
		}
		else
		{
			DualPlayHud.gameObject.SetActive(true);
			DualPlayHud.AbilityGui1.gameObject.SetActive(true);
			DualPlayHud.AbilityGui2.gameObject.SetActive(true);

			if(roundCount == 0)
				DualPlayHud.FirstShow();

			DualPlayHud.Show();
		}

		if(!IsDualPlay)
			ShowMapCameras();

		yield return new WaitForSeconds(roundCount == 0 ? 1.714f : 0.3f);
		MainCamera.GetComponent<Animation>().Stop();
		if(IsDualPlay)
			SubCamera.GetComponent<Animation>().Stop();

		SetCurrentState(GameState.Playing);

		// roundCount rises only after Playing is set, so throughout this method it holds the
		// number of rounds started before this one.
		roundCount++;
	}

	/// <summary>
	/// Starts the riders, resets the cameras and slow motion, then idles while the state is
	/// Playing. In Standard single play the round clock counts down here and ends the round at
	/// zero; dual play has no clock.
	/// </summary>
	IEnumerator UpdatePlaying()
	{
		if(!playoff)
		{
			foreach(Player player in players)
			{
				if(!player.PlayerConfig.IsDisconnected)
				{
					player.CurrentState = PlayerState.Running;
				}
			}
		}
		playoff = false;

		MainCamera.followViewCameraWithResetSpring();
		if(IsDualPlay)
			SubCamera.followViewCameraWithResetSpring();


		CancelInvoke("FinishSlowMotion");
		FinishSlowMotion();

		// Handles the case where every other player disconnected during the intro.
		WinMeIfAlone();


		if(gameMode == GameMode.Standard)
		{
			while(currentState == GameState.Playing)
			{
				if(!IsDualPlay)
				{
					timeRemain -= Time.deltaTime;
					if(timeRemain < 0.0f)
					{
						timeRemain = 0.0f;
						SetCurrentState(GameState.RoundOver);
					}
				}

				UpdateTimeDisplay();
				yield return 0;
			}
		}
		else if (gameMode == GameMode.DeathMatch)
		{
			while(currentState == GameState.Playing)
			{
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Shows the result of the round, waits, then chooses the next state.
	/// </summary>
	IEnumerator UpdateRoundEnd()
	{
		bool draw = false;

		if (winnerPlayer)
		{
			// Main-player Standard wins unlock LightningVictory when under 10 seconds have passed
			// (e.g. 99 - 90.5 = 8.5) and MiracleVictory with under a second left.
			if(winnerPlayer == mainPlayer)
			{
				if(gameMode == GameMode.Standard && (initTimeRemain - timeRemain) < 10.0f)
				{
					PNetHelper.UnlockAchievement(AchievementType.LightningVictory);
				}

				if(gameMode == GameMode.Standard && (timeRemain) < 1.0f)
				{
					PNetHelper.UnlockAchievement(AchievementType.MiracleVictory);
				}
			}
		}
		else if (gameMode != GameMode.DeathMatch)
		{
			UpperGameMessage.ShowMessage("DRAW!", 2.0f);
			LowerGameMessage.ShowMessage(string.Empty, 2.0f);
			foreach (Player player in players)
			{
				if (player.IsRunning)
				{
					player.Die();
				}
			}
			draw = true;
		}

		if (!draw && winnerPlayer != null && (winnerPlayer == mainPlayer || winnerPlayer == subPlayer))
		{
			if (lastRivalPlayer)
			{
				if(winnerPlayer == mainPlayer)
					MainCamera.MissileViewCamera(lastRivalPlayer);
				else if (winnerPlayer == subPlayer)
					SubCamera.MissileViewCamera(lastRivalPlayer);
			}

			// Slow motion at 0.3; Invoke and WaitForSeconds run on scaled time, so 2.0 * 0.3 = 0.6
			// scaled seconds lasts 2 real seconds.
			Time.timeScale = 0.3f;
			Invoke("FinishSlowMotion", 2.0f * Time.timeScale);

			if (IsDualPlay)
			{
				if (winnerPlayer == mainPlayer)
				{
					hud.Result.ShowMainWin();
				}
				else if (winnerPlayer == subPlayer)
				{
					hud.Result.ShowSubWin();
				}
			}
			else
			{
				hud.Result.ShowMainWin();
			}
		}

		// 2.5 seconds with a winner, 0.5 without, scaled the same way: 2.5 * 0.3 = 0.75 scaled
		// seconds still lasts 2.5 real seconds in slow motion.
		float timeForShow = 2.5f;
		if (!winnerPlayer)
			timeForShow = 0.5f;

		timeForShow *= Time.timeScale;

		yield return new WaitForSeconds(timeForShow);

		if (winnerPlayer)
		{
			MainCamera.lookAtWinnerCamera(winnerPlayer);
			if(IsDualPlay)
				SubCamera.lookAtWinnerCamera(winnerPlayer);

			// The winner is handed to AI control for the victory shot.
			winnerPlayer.CurrentControlMode = PlayerControlMode.AIControl;

			if(gameMode == GameMode.DeathMatch)
				UpperGameMessage.ShowMessage("WINNER", 2.0f);
			else
				UpperGameMessage.ShowMessage("ROUND WINNER", 2.0f);

			LowerGameMessage.ShowMessage(!string.IsNullOrEmpty(winnerPlayer.PlayerConfig.PlayerName) ? winnerPlayer.PlayerConfig.PlayerName : "???", 2.0f);

			if(gameMode == GameMode.Standard)
			{
				// SetWinner has already counted the win, so WinCount - 1 is the lamp to light; the
				// first win lights lamp 0.
				foreach(var playerHud in hud.Players)
					playerHud.TurnOnLamp(winnerPlayer.PlayerConfig.PlayerIndex, winnerPlayer.PlayerConfig.WinCount - 1);
			}
		}

		// Losers still running are removed silently.
		foreach (Player player in players)
		{
			if (player.IsRunning)
			{
				if (player != winnerPlayer)
					player.DieSilently();
			}
		}

		if (IsDualPlay)
		{
			if (winnerPlayer == mainPlayer)
			{
				hud.Result.HideMainWin();
			}
			else if (winnerPlayer == subPlayer)
			{
				hud.Result.HideSubWin();
			}
		}
		else
		{
			hud.Result.HideMainWin();
		}

		if (winnerPlayer)
			yield return new WaitForSeconds(4.0f);
		else if (draw)
			yield return new WaitForSeconds(3.0f);
		else
			yield return new WaitForSeconds(2.0f);

		// Standard ends when no other player is connected or the winner has reached roundsToOver;
		// otherwise networked play repeats the Ready handshake and offline play goes straight to
		// Loading. DeathMatch ends after its single round.
		if(gameMode == GameMode.Standard)
		{
			bool allPlayed = true;
			foreach(Player player in players)
			{
				if(player != mainPlayer && !player.PlayerConfig.IsDisconnected)
				{
					allPlayed = false;
					break;
				}
			}

			if(allPlayed || (winnerPlayer != null && roundsToOver <= winnerPlayer.PlayerConfig.WinCount))
			{
				SetCurrentState(GameState.GameOver);
			}
			else if (playerType == PlayerType.Host || playerType == PlayerType.Client)
			{
				SetCurrentState(GameState.Ready);
			}
			else
			{
				SetCurrentState(GameState.Loading);
			}
		}
		else if (gameMode == GameMode.DeathMatch)
		{
			SetCurrentState(GameState.GameOver);
		}
	}

	/// <summary>
	/// Releases the wait in Start.
	/// </summary>
	public void OnClickStartButton()
	{
		Debug.Log("Start button pressed");
		startButtonDisplay = true;
		DisableStartButton();
	}

	/// <summary>
	/// After the main player dies in networked play, the camera first shows the owner of the wall
	/// that killed it, then cycles between running players.
	/// </summary>
	IEnumerator UpdateChaseCamera()
	{
		yield return new WaitForSeconds(2.0f);

		Player firstChaseTarget = null;
		Player secondChaseTarget = null;
		if(mainPlayer.KillerWall != null)
		{
			secondChaseTarget = mainPlayer.KillerWall.OwnerPlayer;
			MainCamera.MissileViewCamera(secondChaseTarget);
		}

		const float MaxTimeForShow = 7.0f;
		float timeForShow = MaxTimeForShow;

		while(currentState == GameState.ChaseCamera)
		{
			// Takes the first two running players in array order; with two, a coin toss decides
			// which is followed and which is looked at, and a lone runner gets the winner view.
			if(firstChaseTarget == null)
			{
				foreach(Player player in players)
				{
					if(player.IsRunning)
					{
						if(firstChaseTarget == null)
						{
							firstChaseTarget = player;
						}
						else
						{
							secondChaseTarget = player;
							break;
						}
					}
				}

				if(firstChaseTarget != null)
				{
					if(secondChaseTarget != null)
					{
						if(UnityEngine.Random.Range(0, 100) < 50)
						{
							MainCamera.TargetPlayer = secondChaseTarget;
							MainCamera.MissileViewCamera(firstChaseTarget);
						}
						else
						{
							MainCamera.TargetPlayer = firstChaseTarget;
							MainCamera.MissileViewCamera(secondChaseTarget);
						}
					}
					else
					{
						MainCamera.lookAtWinnerCamera(firstChaseTarget);
					}
				}

				timeForShow = MaxTimeForShow;
			}

			// A new pair is chosen when the second target stops or after 7 seconds.
			if(secondChaseTarget != null && secondChaseTarget.IsStopping)
			{
				timeForShow = MaxTimeForShow;
				firstChaseTarget = null;
				secondChaseTarget = null;
			}

			if(timeForShow < 0.0f)
			{
				timeForShow = MaxTimeForShow;
				firstChaseTarget = null;
				secondChaseTarget = null;
			}

			timeForShow -= Time.deltaTime;

			// Outside DeathMatch the round clock keeps running here, so the round can still time
			// out while the local player watches.
			if(gameMode != GameMode.DeathMatch)
			{
				timeRemain -= Time.deltaTime;
				if(timeRemain < 0.0f)
				{
					timeRemain = 0.0f;
					SetCurrentState(GameState.RoundOver);
				}

				UpdateTimeDisplay();
			}
			
			yield return 0;
		}
	}

	/// <summary>
	/// Sets Exited so the Start loop ends, stops player and AI coroutines, clears the shared
	/// instance and hands off to App.ExitGame; timeouts, pause and the exit fade all call it.
	/// </summary>
	public void ExitGame()
	{
		SetCurrentState(GameState.Exited);
		if (players != null)
		{
			foreach (Player player in players)
			{
				player.StopAllCoroutines();
				player.aiController.StopAllCoroutines();
			}
		}

		BannerAdContainer.Instance.RecreateBanner();

		enableToProceedActionPackets = false;
		sharedInstance = null;

		App.ExitGame();
	}

	void HideGui()
	{
		SinglePlayHud.gameObject.SetActive(false);
		SinglePlayHud.Hide();
		SinglePlayHud.abilityGui.gameObject.SetActive(false);

		DualPlayHud.gameObject.SetActive(false);
		DualPlayHud.Hide();
		DualPlayHud.AbilityGui1.gameObject.SetActive(false);
		DualPlayHud.AbilityGui2.gameObject.SetActive(false);
		textMgr.gameObject.SetActive(false);

		HideMapCameras();
	}

	IEnumerator UpdateGameOver()
	{
		// isGameOver makes the win or defeat totals and the network result be recorded only once.
		if(!isGameOver)
		{
			enableToProceedActionPackets = false;

			if(winnerPlayer == mainPlayer)
			{
				AppConfig.SharedInstance.AddWinCount();
			}
			else
			{
				AppConfig.SharedInstance.AddDefeatCount();
			}

			if(IsHostOrClient && PNetHelper.IsGameSessionOpen)
			{
				// Rank points are sent as four values, one per slot, and slots beyond the configs
				// stay 0.
				int[] pointsForRank = new int[MaxPlayerCount];
				for(int ii = 0; ii < App.PlayerConfigs.Length; ii++)
				{
					pointsForRank[ii] = App.PlayerConfigs[ii].PointForRank;
				}
				PNetHelper.FinishGame(pointsForRank[0], pointsForRank[1], pointsForRank[2], pointsForRank[3]);
			}

			isGameOver = true;
		}
		
		// Cameras are lifted 80 units before the GUI is hidden.
		MainCamera.transform.position += new Vector3(0.0f, 80.0f, 0.0f);
		if(IsDualPlay)
			SubCamera.transform.position += new Vector3(0.0f, 80.0f, 0.0f);

		HideGui();

		// Item rewards go only to a single-play main-player winner outside nearby matches.
		if(!IsDualPlay &&
           PNetHelper.NetworkMatchMode != NetworkMatchMode.NearbyMatch &&
            winnerPlayer && winnerPlayer.IsMainPlayer)
		{
			yield return new WaitForSeconds(1.0f);

			// A perfect win in Standard means at least 3 wins with no rival win; in DeathMatch it
			// means no lives lost and every rival at 3 defeats. It earns two random items instead
			// of one.
			bool perfectWin = true;
			if(IsStandard)
			{
				if(perfectWin && mainPlayer.PlayerConfig.WinCount < 3)
					perfectWin = false;

				if(perfectWin)
				{
					foreach(Player player in players)
					{
						if(player.IsMainPlayer)
							continue;

						if(0 < player.PlayerConfig.WinCount)
						{
							perfectWin = false;
							break;
						}
					}
				}
			}
			else if(IsDeathMatch)
			{
				if(perfectWin && 0 < mainPlayer.PlayerConfig.DefeatCount)
					perfectWin = false;
				
				if(perfectWin)
				{
					foreach(Player player in players)
					{
						if(player.IsMainPlayer)
							continue;

						if(player.PlayerConfig.DefeatCount < 3)
						{
							perfectWin = false;
							break;
						}
					}
				}
			}

			if(perfectWin)
			{
				AbilityType bonusItem1 = GetRandomAbility(IsStage2, IsHostOrClient, players.Length == 4);
                PNetHelper.AcquireItem(AbilityHelper.ToItemType(bonusItem1), 1);

				AbilityType bonusItem2 = GetRandomAbility(IsStage2, IsHostOrClient, players.Length == 4);
                PNetHelper.AcquireItem(AbilityHelper.ToItemType(bonusItem2), 1);

				ResultGui.ShowMask();
				ResultGui.ShowPerfectWinnerResult(bonusItem1, bonusItem2);
			}
			else
			{
				AbilityType bonusItem = GetRandomAbility(IsStage2, IsHostOrClient, players.Length == 4);
                PNetHelper.AcquireItem(AbilityHelper.ToItemType(bonusItem), 1);
				ResultGui.ShowMask();
				ResultGui.ShowWinnerResult(bonusItem);
			}

			yield return new WaitForSeconds(5.0f);

			ResultGui.Hide();
			ResultGui.HideMask();
		}
		else
		{
			yield return new WaitForSeconds(3.0f);

			UpperGameMessage.ShowMessage("Game", 2.0f);
			LowerGameMessage.ShowMessage("Over", 2.0f);

			yield return new WaitForSeconds(3.0f);
		}


		// Each new achievement can map to several parts; each part is shown for 3 seconds after a
		// 0.5 second pause, with the mask raised before the first. The list is cleared afterwards
		// so later games do not show them again.
		if(!IsDualPlay && 0 < PNetHelper.NewUnlockedAchievements.Count)
		{
			yield return new WaitForSeconds(1.0f);

			int count = 0;
			foreach(var achievement in PNetHelper.NewUnlockedAchievements)
			{
				var parts = BikeHelper.AchievementToParts(achievement);
				foreach(var part in parts)
				{
					yield return new WaitForSeconds(0.5f);

					if(count == 0)
						ResultGui.ShowMask();

					ResultGui.ShowAchievementUnlockedResult(part);

					yield return new WaitForSeconds(3.0f);

					ResultGui.Hide();

					count++;
				}
			}
			ResultGui.HideMask();

			PNetHelper.NewUnlockedAchievements.Clear();

			yield return new WaitForSeconds(1.0f);
		}

		// Exit is synchronised: App.TryExit is polled each frame until the state leaves GameOver
		// or the 15-second TimeOutExitSync fires and calls ExitGame.
		App.SendReadyExit();
		Invoke("TimeOutExitSync", 15.0f);

		while (currentState == GameState.GameOver && IsInvoking("TimeOutExitSync"))
		{
			App.TryExit();
			yield return 0;
		}
		CancelInvoke("TimeOutExitSync");
		yield break;
	}

	/// <summary>
	/// Fades the screen and the music over 3 seconds: volume drops by deltaTime / 3 each frame, so
	/// from 1.0 it reaches 0 in about 3 seconds.
	/// </summary>
	IEnumerator UpdateExiting()
	{
		BlackScreen.FadeIn(3.0f);

		float timeForShow = 3.0f;
		while(currentState == GameState.Exiting)
		{
			float volume = PNetHelper.GetBgmVolume();
			volume -= Time.deltaTime / 3.0f;
			volume = Mathf.Max(volume, 0.0f);
			PNetHelper.SetBgmVolume(volume);

			timeForShow -= Time.deltaTime;
			if(timeForShow <= 0.0f)
				break;

			yield return 0;
		}

		PNetHelper.StopBgm();
		ExitGame();
		yield break;
	}

	void TimeOutExitSync()
	{
		ExitGame();
	}

	/// <summary>
	/// Only Standard single play shows the clock.
	/// </summary>
	void UpdateTimeDisplay()
	{
		if (IsDeathMatch)
			return;

		if (!IsDualPlay)
		{
			SinglePlayHud.Main.UpdateTimeDisplay(timeRemain);
		}
	}

	void DismissLoadingSplash()
	{
		LoadingSplash.Play(true);
		
		PreStart.SetActive(false);
	}

	/// <summary>
	/// Also blocks steering for the rest of this frame. Picks the nearest running rival by squared
	/// distance, with riders ahead weighted; e.g. one ahead at distance 10 (100 halved to 50) beats
	/// one behind at distance 8 (64).
	/// </summary>
	void BeginTargetCamera()
	{
		isMainPlayerUseItem = true;

		if(!mainPlayer.IsRunning || mainPlayer.IsWinner)
			return;

		float minSqrDistance = float.MaxValue;
		Player nearestPlayer = null;

		Quaternion mainInverseRotation = Quaternion.Inverse(mainPlayer.transform.rotation);
		foreach(Player player in players)
		{
			if(player == mainPlayer || !player.IsRunning)
				continue;

			float sqrDistance = Vector3.SqrMagnitude((mainPlayer.transform.position - player.transform.position));
			Vector3 localPos = mainInverseRotation * (player.transform.position - mainPlayer.transform.position);
			// Rotating the rival's position relative to the main rider by the inverse of its
			// rotation tests forward in front of it; such riders count at half squared distance, so
			// targets ahead are preferred.
			if (0.0f < localPos.z)
				sqrDistance *= 0.5f;
			if(sqrDistance < minSqrDistance)
			{
				minSqrDistance = sqrDistance;
				nearestPlayer = player;
			}
		}

		if(nearestPlayer != null)
		{
			MainCamera.MissileViewCamera(nearestPlayer);
		}
	}

	/// <summary>
	/// Leaves the camera alone unless it is in missile view, and keeps the winner's view.
	/// </summary>
	void EndTargetCamera()
	{
		if(MainCamera.CurrentState != PlayerCameraState.MissileView || mainPlayer.IsWinner)
			return;

		MainCamera.followViewCamera();
	}

	/// <summary>
	/// Island map cameras are shown only during single-play rounds and hidden while loading and at
	/// game over.
	/// </summary>
	void ShowMapCameras()
	{
		foreach(Island island in Islands)
			island.MapCamera.gameObject.SetActive(true);
	}

	void HideMapCameras()
	{
		foreach(Island island in Islands)
			island.MapCamera.gameObject.SetActive(false);
	}

	/// <summary>
	/// Weighted random pick: the base weights total 130, so TurboBoost and RocketJump each get
	/// 32/130, about 25%, and AllBoost 1/130. Stage 2 doubles Protector, multiplayer doubles
	/// FastCharge, and four-player multiplayer quadruples AllBoost and AllJump.
	/// </summary>
	public static AbilityType GetRandomAbility(bool isStage2, bool isMultiPlayer, bool isFourPlayer)
	{
		var table = new Dictionary<AbilityType, float>();
		table.Add(AbilityType.TurboBoost, 32);
		table.Add(AbilityType.RocketJump, 32);
		table.Add(AbilityType.AirTurn, 16);
		table.Add(AbilityType.SlowDown, 16);
		table.Add(AbilityType.FastCharge, 8);
		table.Add(AbilityType.DoubleJump, 8);
		table.Add(AbilityType.Stealth, 8);
		table.Add(AbilityType.Protector, 8);
		table.Add(AbilityType.AllBoost, 1);
		table.Add(AbilityType.AllJump, 1);

		if(isStage2)
		{
			table[AbilityType.Protector] = table[AbilityType.Protector] * 2.0f;
		}
		if(isMultiPlayer)
		{
			table[AbilityType.FastCharge] = table[AbilityType.FastCharge] * 2.0f;
			if(isFourPlayer)
			{
				table[AbilityType.AllBoost] = table[AbilityType.AllBoost] * 4.0f;
				table[AbilityType.AllJump] = table[AbilityType.AllJump] * 4.0f;
			}
		}

		float totalValue = 0.0f;
		foreach(var pair in table)
		{
			totalValue += pair.Value;
		}

		// randomValue is one of 1024 steps in [0, 1), and the shares are summed until the total
		// passes it. The final return applies if rounding leaves the summed shares at or below
		// randomValue.
		float randomValue = (float)UnityEngine.Random.Range(0, 1024) / 1024.0f;
		float weight = 0.0f;
		foreach(var pair in table)
		{
			weight += pair.Value / totalValue;
			if(randomValue < weight)
			{
				return pair.Key;
			}
		}

		return AbilityType.TurboBoost;
	}

	/// <summary>
	/// A pause, including going to the background, ends the match. The engine's call with false,
	/// at start and on resume, does not.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (!pause)
			return;
		PNetHelper.StopBgm();
		ExitGame();
		PNetHelper.EndGame();
	}
}
