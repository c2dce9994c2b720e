/*
 * Checks the native layer reached through PNetHelper and AppConfig: achievement unlocking,
 * leaderboard scores posted by wins and defeats, store purchases through ProductPurchaser, and the
 * player's config saved as XML in PlayerPrefs. The constructor resets the engine and clears the
 * static list of newly unlocked achievements, since that list outlives each test.
 */
using Native;
using UnityEngine;
using Xunit;

public class NativeLayerTests
{
    public NativeLayerTests()
    {
        Engine.Reset();
        PNetHelper.NewUnlockedAchievements.Clear();
    }

    [Fact]
    public void AnAchievementIsUnlockedAndListedOnce()
    {
        Assert.False(PNetHelper.IsAchievementUnlocked(AchievementType.FirstAbility));

        // The first unlock both marks the achievement and lists it as new.
        PNetHelper.UnlockAchievement(AchievementType.FirstAbility);
        Assert.True(PNetHelper.IsAchievementUnlocked(AchievementType.FirstAbility));
        Assert.Equal(new[] { AchievementType.FirstAbility }, PNetHelper.NewUnlockedAchievements);

        PNetHelper.NewUnlockedAchievements.Clear();
        // A repeat unlock adds nothing to the list of new achievements.
        PNetHelper.UnlockAchievement(AchievementType.FirstAbility);
        Assert.Empty(PNetHelper.NewUnlockedAchievements);
    }

    [Fact]
    public void WinsAndDefeatsPostKillsAndMileageAndUnlockTheirAchievements()
    {
        Scenes.Board();
        AppConfig config = AppConfig.SharedInstance;
        config.ResetOnStart();
        for (int i = 0; i < 30; i++) config.AddKillCount();
        // Adds 90009 to the total distance after 30 kills.
        config.AddTotalDistance(30003f * 3f);

        // The defeat posts the scores: kills 30 and mileage 30003. Schemer and MoonRunner are
        // unlocked, BookMaker and MarsRunner are not.
        config.AddDefeatCount();

        long kills = 0, mileage = 0, defeats = 0;
        Assert.True(PNetHelper.GetScoreFromLeaderboard(ScoreType.DefeatsOnYourWall, ref kills));
        PNetHelper.GetScoreFromLeaderboard(ScoreType.Mileage, ref mileage);
        PNetHelper.GetScoreFromLeaderboard(ScoreType.DefeatCountInSinglePlay, ref defeats);
        Assert.Equal(30, kills);
        Assert.Equal(30003, mileage);
        Assert.Equal(1, defeats);
        Assert.True(PNetHelper.IsAchievementUnlocked(AchievementType.Schemer));
        Assert.False(PNetHelper.IsAchievementUnlocked(AchievementType.BookMaker));
        Assert.True(PNetHelper.IsAchievementUnlocked(AchievementType.MoonRunner));
        Assert.False(PNetHelper.IsAchievementUnlocked(AchievementType.MarsRunner));

        for (int i = 0; i < 40; i++) config.AddKillCount();
        // After 40 more kills and a win, kills read 100, the 30 posted before plus the running
        // total of 70. Mileage reads 60006 with no distance added since.
        config.AddWinCount();

        long wins = 0;
        PNetHelper.GetScoreFromLeaderboard(ScoreType.WinCountInSinglePlay, ref wins);
        PNetHelper.GetScoreFromLeaderboard(ScoreType.DefeatsOnYourWall, ref kills);
        PNetHelper.GetScoreFromLeaderboard(ScoreType.Mileage, ref mileage);
        Assert.Equal(1, wins);
        Assert.Equal(100, kills);
        Assert.Equal(60006, mileage);
        Assert.True(PNetHelper.IsAchievementUnlocked(AchievementType.BookMaker));
        Assert.False(PNetHelper.IsAchievementUnlocked(AchievementType.MarsRunner));
    }

    [Fact]
    public void AStorePurchaseFailsAndTheNextIsAcceptedAgain()
    {
        var purchaser = new GameObject("ProductPurchaser").AddComponent<ProductPurchaser>();
        purchaser.loadingIndicatorManager = new GameObject("LoadingIndicator").AddComponent<LoadingIndicatorManager>();
        purchaser.loadingIndicatorManager.loadingIndicator = new GameObject("Spinner").AddComponent<UISprite>();
        purchaser.loadingIndicatorManager.blackMask = new GameObject("Mask").AddComponent<UISprite>();
        var results = new System.Collections.Generic.List<bool>();

        // The second request is made while the first is still pending, and only one result arrives
        // after the update. That result is true, the loading indicator is hidden again and no
        // coins are added.
        purchaser.PurchaseProduct("coins.100", error => results.Add(error));
        purchaser.PurchaseProduct("coins.100", error => results.Add(error));
        Assert.True(purchaser.loadingIndicatorManager.loadingIndicator.gameObject.activeSelf);
        Engine.Update();

        Assert.Equal(new[] { true }, results);
        Assert.False(purchaser.loadingIndicatorManager.loadingIndicator.gameObject.activeSelf);
        Assert.Equal(0, PNetHelper.GetQuantityOfItem(ItemType.LBCOIN));

        // Once the first request has finished, a new one is accepted and also reports true.
        purchaser.PurchaseProduct("coins.100", error => results.Add(error));
        Engine.Update();
        Assert.Equal(new[] { true, true }, results);
    }

    [Fact]
    public void ThePlayersConfigIsSavedAndLoadedThroughPlayerPrefs()
    {
        AppConfig.LoadConfig();
        AppConfig config = AppConfig.SharedInstance;
        config.PlayerConfig.BikeConfig.BodyType = BikeBodyType.BodyTank;
        config.PlayerConfig.BikeConfig.WheelType = BikeWheelType.WheelG;
        config.PlayerConfig.PlayerColorIndex = PlayerColorIndex.Three;
        config.numOfKill = 12;
        // Writes the config as XML under "appConfig", which contains the enum name BodyTank.
        AppConfig.SaveConfig();
        Assert.Contains("BodyTank", PlayerPrefs.GetString("appConfig"));

        // Clearing the saved data resets the shared config to defaults, such as BodyA.
        AppConfig.ClearSavedData();
        Assert.Equal(BikeBodyType.BodyA, AppConfig.SharedInstance.PlayerConfig.BikeConfig.BodyType);
        PlayerPrefs.SetString("appConfig", XmlHelper.ToXml(config));
        // Loading from the restored XML builds a new instance that carries the saved body, wheel,
        // colour and kill count.
        AppConfig.LoadConfig();

        AppConfig loaded = AppConfig.SharedInstance;
        Assert.NotSame(config, loaded);
        Assert.Equal(BikeBodyType.BodyTank, loaded.PlayerConfig.BikeConfig.BodyType);
        Assert.Equal(BikeWheelType.WheelG, loaded.PlayerConfig.BikeConfig.WheelType);
        Assert.Equal(PlayerColorIndex.Three, loaded.PlayerConfig.PlayerColorIndex);
        Assert.Equal(12, loaded.numOfKill);
    }

    [Fact]
    public void AStoredConfigThatDoesNotParseLeavesTheLoadedOne()
    {
        AppConfig before = AppConfig.SharedInstance;
        PlayerPrefs.SetString("appConfig", "<AppConfig><PlayerConfig>broken");

        // XML that does not parse leaves the current shared instance in place, and ByXml returns
        // null for text that is not XML.
        AppConfig.LoadConfig();

        Assert.Same(before, AppConfig.SharedInstance);
        Assert.Null(XmlHelper.ByXml("not xml at all", typeof(AppConfig)));
    }
}
