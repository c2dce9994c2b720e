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
            instance.sessionOpen = instance.internetMatch = false;
            instance.owner = true;
            instance.peerIndex = 0;
            instance.memberCount = 2;
            instance.lobbyId = 1;
            instance.incoming.Clear();
            instance.sent.Clear();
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

        // ---- network session: none, unless a test's own call opens one ----

        bool sessionOpen;
        bool internetMatch;
        bool owner = true;
        int peerIndex;
        int memberCount = 2;
        int lobbyId = 1;
        readonly Queue<byte[]> incoming = new Queue<byte[]>();

        /// <summary>What the game sent in the open session, each with whether it went reliably.</summary>
        public readonly List<KeyValuePair<byte[], bool>> sent = new List<KeyValuePair<byte[], bool>>();

        /// <summary>A test's own call: a game session opens in the given lobby with this device as the given peer.</summary>
        public void OpenSession(int peer, int members, bool isOwner, bool internet, int lobby)
        {
            lobbyId = lobby;
            sessionOpen = true;
            peerIndex = peer;
            memberCount = members;
            owner = isOwner;
            internetMatch = internet;
        }

        /// <summary>A test's own call: a packet that another peer sent, for the next receiveData.</summary>
        public void Deliver(byte[] data) { incoming.Enqueue(data); }

        public bool isGameSessionOpened() { return sessionOpen; }
        public bool isInternetMatch() { return sessionOpen && internetMatch; }
        public bool isGameStarted() { return sessionOpen; }
        public bool isOwner() { return owner; }
        public int getPeerIndex() { return peerIndex; }
        public int getMemberCount() { return memberCount; }
        public int getLobbyId() { return lobbyId; }
        public float getSessionTime() { return Time.realtimeSinceStartup; }
        public byte[] receiveData() { return incoming.Count > 0 ? incoming.Dequeue() : null; }
        public void sendData(byte[] data) { if (sessionOpen) sent.Add(new KeyValuePair<byte[], bool>(data, false)); }
        public void sendDataReliably(byte[] data) { if (sessionOpen) sent.Add(new KeyValuePair<byte[], bool>(data, true)); }
        public void finishGame(int p0, int p1, int p2, int p3) { }

        /// <summary>The session ends: it is no longer open and what was queued for it is dropped.</summary>
        public void endGame()
        {
            sessionOpen = false;
            incoming.Clear();
        }
    }
}
