/*
 * Static bridge to an Android activity object: each member calls a Java method on the cached
 * activity and, when none is available, returns a fixed fallback instead. It covers items and
 * purchases, achievements, leaderboards, game session state, packet exchange and background music,
 * and derives game mode and stage from the lobby id.
 */
using UnityEngine;
using System.Collections.Generic;

public class PNetHelper {
	
	static AndroidJavaObject activity;
	/// <summary>
	/// Fetched lazily through the Java class's static getInstance and cached; while it stays null,
	/// each access tries again.
	/// </summary>
	static AndroidJavaObject Activity {
		get {
			if(activity != null) {
				return activity;
			}
			AndroidJavaClass activityClass = new AndroidJavaClass("com.telsatix.lightbike2.LightBike2Activity");
			if(activityClass != null) {
				activity = activityClass.CallStatic<AndroidJavaObject>("getInstance");
			}
			return activity;
		}
	}
	
	/// <summary>
	/// 最近解除された実績を管理する
	/// </summary>
	static HashSet<AchievementType> newUnlockedAchievements = new HashSet<AchievementType>();
	/// <summary>
	/// Returns the same set instance, so callers can read it and clear it.
	/// </summary>
	public static HashSet<AchievementType> NewUnlockedAchievements {
		get { return newUnlockedAchievements; }
	}
    
    public static void LaunchMerchandiseDetail(string productIdentifier) {
        if(Activity != null) {
            Activity.Call("launchMerchandiseDetail", productIdentifier);
        }
    }
    
    public static bool HasMerchandisesForItem(ItemType itemType) {
        // Every activity-guarded member follows this shape, but the fallbacks differ, such as true
        // for IsHost and IsBgmStopped and 2 for RoommateCount.
        return Activity == null ? false : Activity.Call<bool>("hasMerchandise", (int) itemType);
    }
    
    public static bool IsLoggedIn {
        get {
            return Activity == null ? false : Activity.Call<bool>("isLoggedIn");
        }        
    }
    
    public static long GetQuantityOfItem(ItemType itemType) {
        return Activity == null ? 0L : Activity.Call<long>("getQuantityOfItem", (int) itemType);
    }
    
    public static void AcquireItem(ItemType itemType, long quantity) {
        if(Activity != null) {
            Activity.Call("acquireItem", (int) itemType, quantity);
        }
    }
    
    public static void ConsumeItem(ItemType itemType, long quantity) {
        if(Activity != null) {
            Activity.Call("consumeItem", (int) itemType, quantity);
        }
    }
	
	
	public static ScreenOrientation ScreenOrientation {
		get {
            return ScreenOrientation.Unknown;
		}
	}

	static int LobbyID {
		get {
			// Without an activity the lobby is 1, which maps to Standard mode on Stage1.
			return Activity == null ? 1 : Activity.Call<int>("getLobbyId");
		}
	}

	public static GameMode GameMode {
		get {
			// Odd lobby ids 1 to 7 give Standard and even ids 2 to 8 give DeathMatch; lobby 6, for
			// example, is DeathMatch here and Stage3 below.
			switch (LobbyID) {
			case 1:
			case 3:
			case 5:
			case 7:
				return GameMode.Standard;
			case 2:
			case 4:
			case 6:
			case 8:
				return GameMode.DeathMatch;
			// -1 defers to Game.RandomGameMode; any other unlisted id falls to Standard.
			case -1:
				return Game.RandomGameMode;
			default:
				return GameMode.Standard;
			}
		}
	}

	public static GameStage Stage {
		get {
			// Ids pair up by stage: 1 and 2 are Stage1, 3 and 4 Stage2, 5 and 6 Stage3, 7 and 8
			// Stage4.
			switch (LobbyID) {
			case 1:
			case 2:
				return GameStage.Stage1;
			case 3:
			case 4:
				return GameStage.Stage2;
			case 5:
			case 6:
				return GameStage.Stage3;
			case 7:
			case 8:
				return GameStage.Stage4;
			case -1:
				return Game.RandomStage;
			default:
				return GameStage.Stage1;
			}
		}
	}

	public static void GASendScreenView(string screenName) {
	}

	public static void LaunchDashboard() {
		if(Activity != null) {
			Activity.Call("launchDashboard");
		}
	}
	
	public static void UnlockAchievement(AchievementType achievementType) {
        // Skipped entirely during dual play.
        if(Game.SharedInstance && Game.SharedInstance.IsDualPlay) {
            return;
        }
		// Achievements that are already unlocked are not sent again; without an activity
		// IsAchievementUnlocked returns false, but the inner check then sends and records nothing.
		if(!IsAchievementUnlocked(achievementType)) {
			if(Activity != null) {
				Activity.Call("unlockAchievement", (int) achievementType);
				// The set keeps each achievement once, so repeated unlocks add no duplicates.
				newUnlockedAchievements.Add(achievementType);
			}
		}
	}
	
	public static bool IsAchievementUnlocked(AchievementType achievementType) {
		return Activity == null ? false : Activity.Call<bool>("isAchievementUnlocked", (int) achievementType);
	}
	
	public static float SessionRto {
		get {
			return 0.2f;
		}
	}
	
	public static bool IsGameSessionOpen {
		get {
			return Activity == null ? false : Activity.Call<bool>("isGameSessionOpened");
		}
	}
	
	public static float SessionTime {
		get {
			return Activity == null ? 0 : Activity.Call<float>("getSessionTime");
		}
	}
	
	public static int PeerIndex {
		get {
			return Activity == null ? 0 : Activity.Call<int>("getPeerIndex");
		}
	}
	
	public static void FinishGame(int pointForIndex0, int pointForIndex1, int pointForIndex2, int pointForIndex3) {
		if(Activity != null) {
			Activity.Call("finishGame", pointForIndex0, pointForIndex1, pointForIndex2, pointForIndex3);
		}
	}
	
	public static void GetUnlockedAchievements() {
	}
	
	public static string HandleName {
		get {
			// The ?? turns a null Java string into an empty one, so callers never get null.
			return Activity == null ? string.Empty : Activity.Call<string>("getUsername") ?? string.Empty;
		}
	}
	
	public static int RoommateCount {
		get {
			return Activity == null ? 2 : Activity.Call<int>("getMemberCount");
		}
	}
	
	public static bool IsGameStarted {
		get {
			return Activity == null ? false : Activity.Call<bool>("isGameStarted");
		}
	}
	
	public static bool IsHost {
		get {
			return Activity == null ? true : Activity.Call<bool>("isOwner");
		}
	}

	public static bool IsDashboardOpen {
		get {
			return Activity == null ? false : Activity.Call<bool>("isDashboardDisplaying");
		}
	}
	
	public static void EndGame() {
		if(Activity != null) {
			Activity.Call("endGame");
		}
	}
	
	public static void SendPacket(GamePacket packet) {
		// Packets go through GamePacketSerializer to raw bytes; SendPacket and SendPacketReliably
		// differ only in the Java method they call.
		SendDataInBytes(GamePacketSerializer.Serialize(packet));
	}
	
	public static void SendPacketReliably(GamePacket packet) {
		SendDataReliablyInBytes(GamePacketSerializer.Serialize(packet));
	}
	
	public static GamePacket ReceivePacket() {
		byte[] bytes = Activity == null ? null : Activity.Call<byte[]>("receiveData");
		// Returns null when there is no activity or no data, including an empty array; only
		// non-empty bytes are deserialized.
		return bytes == null || bytes.Length <= 0 ? null : GamePacketSerializer.Deserialize(bytes);
	}

	static void SendDataInBytes(byte[] bytes) {
		if(Activity != null) {
			Activity.Call("sendData", bytes);
		}
	}
	
	static void SendDataReliablyInBytes(byte[] bytes) {
		if(Activity != null) {
			Activity.Call("sendDataReliably", bytes);
		}
	}
	
	/// <summary>
	/// On false, score is left untouched, so callers should check the result before using it.
	/// </summary>
	public static bool GetScoreFromLeaderboard(ScoreType scoreType, ref long score) {
		if(Activity == null) {
			return false;
		}
		score = Activity.Call<long>("getScoreOnLeaderboard", (int) scoreType);
		return true;
	}
	
	public static void PostScoreToLeaderboard(ScoreType scoreType, long score) {
	}

	public static void AddScoreToLeaderboard(ScoreType scoreType, int score) {
		if(Activity != null) {
			// The int score is widened to long before it crosses to Java.
			Activity.Call("addScoreToLeaderboard", (int) scoreType, (long) score);
		}
	}

	public static void PlayTitleBgm() {
		if(Activity != null) {
			Activity.Call("playTitleBgm");
		}

		// Reapplies the saved volume, defaulting to 1 when the key is absent; SetBgmVolume does
		// nothing without an activity.
		float bgmVol = PlayerPrefs.GetFloat("bgmVolSettings", 1f);
		SetBgmVolume(bgmVol);
	}

	public static void PlayGameBgm() {
		if(Activity != null) {
			Activity.Call("playBattleBgm");
		}
	}

	public static void StopBgm() {
		if(Activity != null) {
			Activity.Call("stopBgm");
		}
	}

	public static bool IsBgmStopped {
		get {
			return Activity == null ? true : Activity.Call<bool>("isBgmStopped");
		}
	}
	
	public static void SetBgmVolume(float volume) {
		if(Activity != null) {
			Activity.Call("setBgmVolume", volume);
		}
	}
	
	public static float GetBgmVolume() {
		return Activity == null ? 0 : Activity.Call<float>("getBgmVolume");
	}
	
	public static NetworkMatchMode NetworkMatchMode {
		get {
			// Reports a network match only while a game session is open; the Java side then
			// decides internet versus nearby.
			if(IsGameSessionOpen) {
				return Activity == null ? NetworkMatchMode.NotNetworkMatch : Activity.Call<bool>("isInternetMatch") ? NetworkMatchMode.InternetMatch : NetworkMatchMode.NearbyMatch;
			}
			return NetworkMatchMode.NotNetworkMatch;
		}
	}
	
	public static bool IsInternetMatch {
		get {
			// Each call re-queries the session state and match type through Java.
			return NetworkMatchMode == NetworkMatchMode.InternetMatch;
		}
	}
	
	public static bool IsNearbyMatch {
		get {
			return NetworkMatchMode == NetworkMatchMode.NearbyMatch;
		}
	}
	
	static bool hasAcceptanceOfPrivacyPolicy;
	/// <summary>
	/// Sets the flag on the first call and returns true on every call.
	/// </summary>
	public static bool HasAcceptanceOfPrivacyPolicy() {
		if(hasAcceptanceOfPrivacyPolicy) {
			return true;
		}
		hasAcceptanceOfPrivacyPolicy = true;
		return hasAcceptanceOfPrivacyPolicy;
	}

	public static void LaunchDashboardWithPrivacyPolicy() {
	}

	public static void ShowAgreementView() {
	}

	public static string GetProductPrice(string productIdentifier) {
        // Without an activity the price is the string "0", while the locale below is null.
        if(null == Activity) {
		    return "0";
		} else {
		    return Activity.Call<string>("getProductPrice", productIdentifier);
		}
	}
    
	public static string GetProductPriceLocale(string productIdentifier) {
		return Activity == null ? null : Activity.Call<string>("getProductPriceLocale", productIdentifier);
	}

	public static int GetMerchandiseMultipleWithProductIdentifier(string productIdentifier) {
		// A null identifier gives -1, distinct from the 0 returned when no activity exists.
		if(productIdentifier == null) {
			return -1;
		}
		return Activity == null ? 0 : Activity.Call<int>("getMultipleOfMerchandise", productIdentifier);
	}
	
	public static void PurchaseProduct(string productIdentifier) {
		if(Activity != null) {
			Activity.Call("purchaseProduct", productIdentifier);
		}
	}

	public static void ShowPrivacyPolicy() {
		// Opens the privacy policy page through the platform's URL handler.
		Application.OpenURL("http://www.studio.example/lightbike2-privacy-policy/");
	}


}
