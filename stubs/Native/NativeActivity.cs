// Stand-in for the device's native layer (the Android activity that PNetHelper reaches): the store, sign-in,
// achievements, leaderboards, music and the network session are not rebuilt. The store answers unpaid and
// a purchase fails; achievements, scores and music are kept in memory; there is no network session.
using System.Collections.Generic;
using UnityEngine;

namespace Native
{
    public class NativeActivity
    {
        static readonly NativeActivity instance = new NativeActivity();

        readonly Dictionary<int, long> items = new Dictionary<int, long>();
        readonly HashSet<int> achievements = new HashSet<int>();
        readonly Dictionary<int, long> scores = new Dictionary<int, long>();
        bool bgmStopped = true;
        float bgmVolume = 1f;

        public static NativeActivity getInstance() { return instance; }

        /// <summary>The engine's current activity: this one.</summary>
        public static NativeActivity currentActivity { get { return instance; } }

        /// <summary>The installed app's version code.</summary>
        public int getVersionCode() { return 1; }

        /// <summary>A fresh device, as after reinstalling the app.</summary>
        public static void Reset()
        {
            instance.items.Clear();
            instance.achievements.Clear();
            instance.scores.Clear();
            instance.bgmStopped = true;
            instance.bgmVolume = 1f;
        }

        // ---- sign-in ----

        public bool isLoggedIn() { return true; }
        public string getUsername() { return string.Empty; }

        // ---- store: unpaid ----

        public long getQuantityOfItem(int item) { return items.TryGetValue(item, out long n) ? n : 0L; }
        public void acquireItem(int item, long quantity) { items[item] = getQuantityOfItem(item) + quantity; }
        public void consumeItem(int item, long quantity) { items[item] = System.Math.Max(0L, getQuantityOfItem(item) - quantity); }
        public bool hasMerchandise(int item) { return false; }
        public void launchMerchandiseDetail(string productIdentifier) { }
        public string getProductPrice(string productIdentifier) { return "0"; }
        public string getProductPriceLocale(string productIdentifier) { return null; }
        public int getMultipleOfMerchandise(string productIdentifier) { return 0; }

        /// <summary>The purchase fails; the store reports it to the game's purchaser object in a later frame.</summary>
        public void purchaseProduct(string productIdentifier)
        {
            Engine.UnitySendMessage("ProductPurchaser", "OnFailedToPurchase", "");
        }

        // ---- achievements and leaderboards ----

        public void unlockAchievement(int achievement) { achievements.Add(achievement); }
        public bool isAchievementUnlocked(int achievement) { return achievements.Contains(achievement); }
        public void launchDashboard() { }
        public bool isDashboardDisplaying() { return false; }

        /// <summary>Adds the score to the board's total.</summary>
        public void addScoreToLeaderboard(int board, long score) { scores[board] = getScoreOnLeaderboard(board) + score; }
        public long getScoreOnLeaderboard(int board) { return scores.TryGetValue(board, out long s) ? s : 0L; }

        // ---- music ----

        public void playTitleBgm() { bgmStopped = false; }
        public void playBattleBgm() { bgmStopped = false; }
        public void stopBgm() { bgmStopped = true; }
        public bool isBgmStopped() { return bgmStopped; }
        public void setBgmVolume(float volume) { bgmVolume = volume; }
        public float getBgmVolume() { return bgmVolume; }

        // ---- network session: none ----

        public bool isGameSessionOpened() { return false; }
        public bool isInternetMatch() { return false; }
        public bool isGameStarted() { return false; }
        public bool isOwner() { return true; }
        public int getPeerIndex() { return 0; }
        public int getMemberCount() { return 2; }
        public int getLobbyId() { return 1; }
        public float getSessionTime() { return Time.realtimeSinceStartup; }
        public byte[] receiveData() { return null; }
        public void sendData(byte[] data) { }
        public void sendDataReliably(byte[] data) { }
        public void finishGame(int p0, int p1, int p2, int p3) { }
        public void endGame() { }
    }
}
