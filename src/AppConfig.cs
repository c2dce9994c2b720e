/*
 * Holds the saved player profile and play statistics. It is stored as XML under one PlayerPrefs
 * key and reached through a lazily created shared instance. Win and defeat handling updates the
 * streak, posts win, defeat, distance and kill scores to PNetHelper leaderboards, and unlocks
 * achievements from the totals it reads back. Dual play skips all of this.
 */
using System;
using UnityEngine;

using System.Xml.Serialization;


[System.Serializable]
public class AppConfig {
	
	public PlayerConfig PlayerConfig = new PlayerConfig();
	
	public float totalDistance = 0;
	public int numOfKill = 0;
	public int numOfStraightWin = 0;
	public int numOfConsecutiveJump = 0;
	
	public void resetConsecutiveJumpCount () { numOfConsecutiveJump = 0; }
	
	public void AddKillCount() {
		++numOfKill;
	}

	public void ResetOnStart() {
		totalDistance = 0;
		numOfKill = 0;
		numOfConsecutiveJump = 0;
	}
			
	/// <summary>
	/// A win in a network session extends the streak and posts a multiplayer win. Thresholds use
	/// the leaderboard total read back, so a total of 10 unlocks TenVictories if it is still
	/// locked. Offline wins post a single-play win and leave the streak unchanged, but the streak
	/// achievements are still checked.
	/// </summary>
	public void AddWinCount() {
		if (Game.SharedInstance.IsDualPlay)
			return;
		
		if (PNetHelper.IsGameSessionOpen) {
			++numOfStraightWin;
			PNetHelper.AddScoreToLeaderboard (ScoreType.WinCountInMultiPlay, 1);
			
			long multiPlayWinCount = 0L;
			PNetHelper.GetScoreFromLeaderboard (ScoreType.WinCountInMultiPlay, ref multiPlayWinCount);
			
			if (!PNetHelper.IsAchievementUnlocked (AchievementType.FirstVictory) && 1 <= multiPlayWinCount)
				PNetHelper.UnlockAchievement (AchievementType.FirstVictory);
				
			if (!PNetHelper.IsAchievementUnlocked (AchievementType.TenVictories) && 10 <= multiPlayWinCount)
				PNetHelper.UnlockAchievement(AchievementType.TenVictories);
				
			if (!PNetHelper.IsAchievementUnlocked (AchievementType.HundredVictories) && 100 <= multiPlayWinCount)
				PNetHelper.UnlockAchievement(AchievementType.HundredVictories);
			
			if (!PNetHelper.IsAchievementUnlocked (AchievementType.ThousandVictories) && 1000 <= multiPlayWinCount)
				PNetHelper.UnlockAchievement (AchievementType.ThousandVictories);
		} else  {
			PNetHelper.AddScoreToLeaderboard (ScoreType.WinCountInSinglePlay, 1);
		}
			
		
		if (!PNetHelper.IsAchievementUnlocked (AchievementType.FirstStraightWin) && 2 <= numOfStraightWin) {
			PNetHelper.UnlockAchievement (AchievementType.FirstStraightWin);
		}
			
		
		if (!PNetHelper.IsAchievementUnlocked (AchievementType.Hero) && 5 <= numOfStraightWin) {
			PNetHelper.UnlockAchievement (AchievementType.Hero);
		}

		if (!PNetHelper.IsAchievementUnlocked (AchievementType.LivingLegend) && 10 <= numOfStraightWin) {
			PNetHelper.UnlockAchievement (AchievementType.LivingLegend);
		}
			
		
		PostMileage ();
		PostKillCount ();
	}
	
	/// <summary>
	/// Only a defeat in a network session breaks the streak.
	/// </summary>
	public void AddDefeatCount() {
		if (Game.SharedInstance.IsDualPlay)
			return;
		
		if (PNetHelper.IsGameSessionOpen) {
			numOfStraightWin = 0;
			
			PNetHelper.AddScoreToLeaderboard (ScoreType.DefeatCountInMultiPlay, 1);
		} else {
			PNetHelper.AddScoreToLeaderboard (ScoreType.DefeatCountInSinglePlay, 1);
		}
			
		PostMileage ();
		PostKillCount ();
	}

		
	// singleton
	private static AppConfig sharedInstance = null;
	
	/// <summary>
	/// First access runs App's static constructor through App.Load, which loads the saved config. A
	/// new default config is made only if that left none.
	/// </summary>
	public static AppConfig SharedInstance {
		get {
			if (sharedInstance == null) {
                App.Load();

                if (sharedInstance == null) {
                    sharedInstance = new AppConfig();
                }
			}
			
			return sharedInstance;
		}
	}
	
	/// <summary>
	/// Replaces the profile with defaults and overwrites the saved copy.
	/// </summary>
	public static void ClearSavedData() {
		sharedInstance = new AppConfig();
		SaveConfig();
	}
	
	public static void SaveConfig() {
		string xml = XmlHelper.ToXml(sharedInstance);
		
		// Nothing is written when serialization gives null or empty, so the earlier save stays.
		if (xml != null && xml != string.Empty) {
			PlayerPrefs.SetString("appConfig", xml);
		}
	}

	public static void LoadConfig() {
		string xml = PlayerPrefs.GetString("appConfig");
		
		// With no saved data, an existing instance is kept. A save that fails to deserialize also
		// leaves the current instance in place.
		if (xml == null || xml == string.Empty) {
			if (sharedInstance == null) {
                sharedInstance = new AppConfig();
			}
		} else {
			object o = XmlHelper.ByXml(xml, typeof(AppConfig));
			
			if (o != null) {
				sharedInstance = o as AppConfig;
			}
		}
	}
	
	/// <summary>
	/// Example: a distance of 3 adds 1 normally, and 300 with isEnableCheatAchievement.
	/// </summary>
	public void AddTotalDistance(float dist) {
		
		if (App.isEnableCheatAchievement) {
			totalDistance += dist * 100;
		} else {
			totalDistance += dist / 3;
		}
	}
	
	/// <summary>
	/// Posts the distance truncated to an int and reads back the leaderboard total. The checks run
	/// in order, and at most one achievement is unlocked per call.
	/// </summary>
	private void PostMileage ()
	{
		PNetHelper.AddScoreToLeaderboard (ScoreType.Mileage, (int) totalDistance);
		
		long accumulatedTotalDistance = 0L;
		PNetHelper.GetScoreFromLeaderboard (ScoreType.Mileage, ref accumulatedTotalDistance);
		
		if (!PNetHelper.IsAchievementUnlocked (AchievementType.MoonRunner) && 10000L < accumulatedTotalDistance)
			PNetHelper.UnlockAchievement (AchievementType.MoonRunner);
		else if (!PNetHelper.IsAchievementUnlocked (AchievementType.MarsRunner) && 100000L < accumulatedTotalDistance)
			PNetHelper.UnlockAchievement (AchievementType.MarsRunner);
		else if (!PNetHelper.IsAchievementUnlocked (AchievementType.JupiterRunner) && 1000000L < accumulatedTotalDistance)
			PNetHelper.UnlockAchievement (AchievementType.JupiterRunner);
	}
	
	private void PostKillCount ()
	{
		// Posts this session's kill count, then unlocks Schemer at 30 and BookMaker at 100 from
		// the total read back.
		PNetHelper.AddScoreToLeaderboard (ScoreType.DefeatsOnYourWall, numOfKill);
		
		long kill = 0L;
		PNetHelper.GetScoreFromLeaderboard (ScoreType.DefeatsOnYourWall, ref kill);
		
		if (30 <= kill && !PNetHelper.IsAchievementUnlocked (AchievementType.Schemer))
			PNetHelper.UnlockAchievement (AchievementType.Schemer);
			
		if (100 <= kill && !PNetHelper.IsAchievementUnlocked (AchievementType.BookMaker))
			PNetHelper.UnlockAchievement (AchievementType.BookMaker);
	}
}
