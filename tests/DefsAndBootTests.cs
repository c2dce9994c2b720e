using System.Linq;
using Models.Defs;
using Telsatix.GameLibrary.Models.Defs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DefsAndBootTests
{
    public DefsAndBootTests() { Engine.Reset(); }

    [Fact]
    public void TheShippedDefinitionTablesLoad()
    {
        bool loaded = false;
        // The asserts that follow run right after Load returns, so the callback must already have
        // been called by then, which is what the loaded flag checks.
        LB2DefManager.sharedInstance.Load(() => loaded = true);

        Assert.True(loaded);
        var all = DefRoot<CustomizeDef>.GetAll().Select(r => r.value).ToList();
        foreach (var kind in new[] { typeof(BodyDef), typeof(TireDef), typeof(WheelDef), typeof(AbilityDef), typeof(AuraDef) })
            Assert.Contains(all, d => d.GetType() == kind);

        CustomizeDef wheel = CustomizeDef.FromBikePartType(BikePartType.WheelG).value;
        Assert.Equal("wheel-g", wheel.name);
        Assert.Equal(ItemType.WheelG, wheel.GetItemType());
        Assert.True(wheel.canPurchase);
        Assert.True(CustomizeDef.FromBikePartType(BikePartType.WheelA).value.isFree);

        Assert.True(BikeHelper.IsSpecialBody(BikePartType.BodyTank));
        Assert.False(BikeHelper.IsSpecialBody(BikePartType.BodyA));

        CustomizeDef jester = CustomizeDef.FromBikePartType(BikePartType.BodyJester).value;
        Assert.Equal(AchievementType.Tricky, jester.relatedAchievement);
        Assert.False(string.IsNullOrEmpty(jester.GetUnlockDescription()));
        Assert.Equal(new[] { BikePartType.BodyJester }, BikeHelper.AchievementToParts(AchievementType.Tricky));

        // Ability definitions are all paid items, and exactly ten of them ship in the tables.
        Assert.All(all.Where(d => d.IsAbility()), d => Assert.False(d.isFree));
        Assert.Equal(10, all.Count(d => d.IsAbility()));
    }

    [Fact]
    public void BootIsReadyAfterTheCheckersLoadAndItsDelayAndLetsGoOfItsObjects()
    {
        var bootObject = new GameObject("Boot");
        var boot = bootObject.AddComponent<Boot>();
        boot.tween = bootObject.AddComponent<TweenPosition>();
        var splash = new GameObject("splash");
        boot.objectsToDestroy = new[] { splash };
        // The scene load happens at the end of the first frame into an empty scene, so this
        // handler must be subscribed before Engine.Update to place the BootChecker that Boot waits
        // on.
        SceneManager.sceneLoaded += PlaceChecker;
        try
        {
            // After one frame the scene has switched, but the splash object still lives and Boot
            // is not yet ready.
            Engine.Update();
            Assert.Equal("SimpleBoard", SceneManager.GetActiveScene().name);
            Assert.True(splash);
            Assert.False(boot.IsReady());

            // Between these two runs the game clock goes from 0.9 to 1.1 seconds, so Boot's delay
            // has to end within that window.
            Engine.Run(0.9f);
            Assert.False(boot.IsReady());
            Engine.Run(0.2f);
            Assert.True(boot.IsReady());
            Engine.Update();
            // The implicit bool of an engine Object tests whether it is still alive: the splash is
            // destroyed one frame after Boot turns ready.
            Assert.False(splash);
            Assert.True(Object.FindObjectOfType<BootChecker>().IsReady());
        }
        finally
        {
            // sceneLoaded is a static event, so the handler is removed even when an assert fails,
            // to keep it from placing checkers in later tests.
            SceneManager.sceneLoaded -= PlaceChecker;
        }
    }

    static void PlaceChecker(Scene scene, LoadSceneMode mode)
    {
        new GameObject("BootChecker").AddComponent<BootChecker>();
    }
}
