/*
 * Tests a serialization and save library end to end. Definitions and observable values are
 * serialized to dictionaries, written as JSON text with MiniJSON, parsed back and deserialized
 * against a requested type. The achievement tests fill the static AchievementDef registry, so each
 * one unloads it first. They then wire an AchievementManager to an activity counter or a model
 * object and watch the root logger through a capturing handler, which they remove in a finally
 * block. The save test works in a fresh temporary folder that it deletes afterwards, and the
 * remaining tests check the assertion and weak-delegate helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniJSON;
using Models.Defs;
using Telsatix.GameLibrary;
using Telsatix.GameLibrary.Models;
using Telsatix.GameLibrary.Models.Achievements;
using Telsatix.GameLibrary.Models.Defs;
using Telsatix.GameLibrary.Models.Defs.Achievements;
using Telsatix.GameLibrary.StreamFinders;
using Xunit;

public class GameLibraryTests
{
    /// <summary>
    /// xUnit builds a new instance of this class for each test, so no state carries from one test
    /// to the next through this serializer.
    /// </summary>
    readonly DictionarySerializer serializer = new DictionarySerializer();

    /// <summary>
    /// Keeps the message text of every emitted record so a test can count log lines such as
    /// "achieve: runner".
    /// </summary>
    class CapturingHandler : LogHandler
    {
        public readonly List<string> messages = new List<string>();
        protected override void Emit(LogRecord record) { messages.Add(record.message); }
    }

    /// <summary>
    /// Keeps gold in an ObservableValue, and the Observable attribute names that backing field.
    /// Setting the gold property therefore changes the observed value that the model achievement
    /// test relies on.
    /// </summary>
    public class Wallet
    {
        ObservableValue<int> __gold = new ObservableValue<int>();

        [Observable("__gold")]
        public int gold { get { return __gold.value; } set { __gold.value = value; } }
    }

    /// <summary>
    /// A minimal save root that serializes to a dictionary with one "gold" entry and reads it back
    /// by casting. The defaults file written by the save test has this same shape.
    /// </summary>
    public class Root : ISerializable
    {
        public int gold;
        public object Serialize(ISerializer s) { return new Dictionary<string, object> { { "gold", s.Serialize(gold) } }; }
        public void Deserialize(ISerializer s, object obj) { gold = (int)s.Deserialize(((Dictionary<string, object>)obj)["gold"], typeof(int)); }
    }

    /// <summary>
    /// Both stream finders read the static folder each time they are asked for, so folder must be
    /// set before Load or Save is called. Saved data lives under "save" and the default root under
    /// "defaults".
    /// </summary>
    public class Save : SaveData<Save, Root>
    {
        public static string folder;
        public override IStreamFinder streamFinder { get { return new FileStreamFinder(Path.Combine(folder, "save")); } }
        public override IStreamFinder defaultRootStreamFinder { get { return new FileStreamFinder(Path.Combine(folder, "defaults"), true); } }
    }

    /// <summary>
    /// Casts the parsed result to a list, so the text must hold a JSON array; the definition tests
    /// pass arrays of objects.
    /// </summary>
    static List<object> Json(string text) { return (List<object>)MiniJSON.Json.Deserialize(text); }

    [Fact]
    public void ADefinitionWithADerivedUnlockConditionKeepsItsTypesThroughSerialization()
    {
        // The JSON names BodyDef as the definition's subclass and ItemCondition as the subclass of
        // its nested unlock. The IsType asserts check that both survive the round trip through
        // text.
        var def = (CustomizeDef)serializer.Deserialize(Json("[{\"id\":\"BodyD\",\"subclass\":\"Models.Defs.BodyDef\",\"part_id\":4,"
            + "\"unlock\":{\"subclass\":\"Models.Defs.ItemCondition\",\"target\":\"BodyD\"}}]")[0], typeof(CustomizeDef));

        string saved = MiniJSON.Json.Serialize(serializer.Serialize(def));
        var back = (CustomizeDef)serializer.Deserialize(MiniJSON.Json.Deserialize(saved), typeof(CustomizeDef));

        Assert.IsType<BodyDef>(back);
        Assert.IsType<ItemCondition>(back.unlock);
        Assert.Equal(BikePartType.BodyD, back.GetBikePartType());
    }

    [Fact]
    public void ObservableValuesOfANumberAnEnumAndADateComeBackFromParsedJson()
    {
        // DateTime equality compares ticks only, so this check depends on the instant coming back,
        // not on the Utc kind.
        var date = new DateTime(2026, 12, 14, 5, 0, 0, DateTimeKind.Utc);
        var saved = new List<object> { serializer.Serialize(new ObservableValue<int> { value = 5 }),
            serializer.Serialize(new ObservableValue<DayOfWeek> { value = DayOfWeek.Friday }),
            serializer.Serialize(new ObservableValue<DateTime> { value = date }) };
        // Writing to text and parsing again makes the deserializer work on MiniJSON's parsed
        // values rather than on the objects Serialize produced.
        var parsed = Json(MiniJSON.Json.Serialize(saved));

        Assert.Equal(5, ((ObservableValue<int>)serializer.Deserialize(parsed[0], typeof(ObservableValue<int>))).value);
        Assert.Equal(DayOfWeek.Friday, ((ObservableValue<DayOfWeek>)serializer.Deserialize(parsed[1], typeof(ObservableValue<DayOfWeek>))).value);
        Assert.Equal(date, ((ObservableValue<DateTime>)serializer.Deserialize(parsed[2], typeof(ObservableValue<DateTime>))).value);
    }

    [Fact]
    public void AnActivityAchievementIsAchievedOnceAtItsValueAndSurvivesSaveAndLoad()
    {
        // The registry is static, so definitions loaded by another test must be cleared before
        // this load.
        AchievementDef.Unload();
        AchievementDef.Load(Json("[{\"id\":\"runner\",\"subclass\":\"Telsatix.GameLibrary.Models.Defs.Achievements.ActivityAchievementDef\","
            + "\"value\":3,\"target\":\"\",\"key\":\"\",\"action\":\"run\"},"
            + "{\"id\":\"all\",\"subclass\":\"Telsatix.GameLibrary.Models.Defs.Achievements.CombinedAchievementDef\",\"achievements\":[\"runner\"]}]"),
            typeof(AchievementDef));
        var counter = new ActivityCounter();
        var manager = new AchievementManager();
        // No model object is given, since only the activity and combined definitions are loaded
        // here.
        manager.Init(null, counter, AchievementDef.GetAll());
        var runner = AchievementDef.Get("runner");
        var handler = new CapturingHandler();
        Logging.GetLogger("root").AddHandler(handler);
        try
        {
            // Two runs stay below the value 3, the third reaches it and the fourth passes it. The
            // count ends at 4, yet exactly one "achieve: runner" line is logged, so the
            // achievement fires once.
            counter.Occur("run");
            counter.Occur("run");
            Assert.False(manager.IsAchieved(runner));
            counter.Occur("run");
            counter.Occur("run");

            Assert.Equal(4, counter.GetCount("run"));
            Assert.True(manager.IsAchieved(runner));
            // The combined achievement counts as achieved once its only member, runner, is.
            Assert.True(manager.IsAchieved(AchievementDef.Get("all")));
            Assert.Single(handler.messages, m => m == "achieve: runner");
        }
        finally
        {
            Logging.GetLogger("root").RemoveHandler(handler);
        }

        var loaded = new AchievementManager();
        // The state goes through JSON text into a fresh manager that is never initialised, so the
        // achieved state must be carried by serialization alone.
        loaded.Deserialize(serializer, MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(serializer.Serialize(manager))));
        Assert.True(loaded.IsAchieved(runner));
    }

    [Fact]
    public void AModelAchievementStopsObservingOnceAchieved()
    {
        AchievementDef.Unload();
        AchievementDef.Load(Json("[{\"id\":\"rich\",\"subclass\":\"Telsatix.GameLibrary.Models.Defs.Achievements.ModelAchievementDef\","
            + "\"value\":10,\"target_path\":\"gold\"}]"), typeof(AchievementDef));
        var wallet = new Wallet();
        var manager = new AchievementManager();
        // The wallet is passed as the model, so target_path "gold" is looked up on it.
        manager.Init(wallet, new ActivityCounter(), AchievementDef.GetAll());
        var handler = new CapturingHandler();
        Logging.GetLogger("root").AddHandler(handler);
        try
        {
            // 5 is below the value 10, and 10 reaches it.
            wallet.gold = 5;
            wallet.gold = 10;
            Assert.True(manager.IsAchieved(AchievementDef.Get("rich")));
            // Taking the message count after achievement and seeing no new line at 20 shows the
            // manager no longer reacts to gold changes.
            int tries = handler.messages.Count;
            wallet.gold = 20;
            Assert.Equal(tries, handler.messages.Count);
        }
        finally
        {
            Logging.GetLogger("root").RemoveHandler(handler);
        }
    }

    [Fact]
    public void SaveDataSavesAndLoadsItsRootAndFallsBackToItsDefaultRoot()
    {
        // A Guid keeps each run in its own folder. Only "defaults" is created, so the first Load
        // finds no saved data and falls back to default_root.json, giving 7.
        Save.folder = Path.Combine(Path.GetTempPath(), "savedata-" + Guid.NewGuid());
        Directory.CreateDirectory(Path.Combine(Save.folder, "defaults"));
        File.WriteAllText(Path.Combine(Save.folder, "defaults", "default_root.json"), "{\"gold\":7}");
        try
        {
            Save first = null;
            // The asserts right after Load assume the callback has already run when Load returns.
            Save.Load(s => first = s);
            Assert.Equal(7, first.root.gold);

            // After the save, the second Load must read 42 from the saved data instead of the
            // default 7.
            first.root.gold = 42;
            bool saved = false;
            first.Save(() => saved = true);
            Assert.True(saved);

            Save second = null;
            Save.Load(s => second = s);
            Assert.Equal(42, second.root.gold);

            // An exception from the caller's own callback reaches it, after one call with the saved data.
            var roots = new List<int>();
            Assert.Throws<InvalidOperationException>(() => Save.Load(s => { roots.Add(s.root.gold); throw new InvalidOperationException(); }));
            Assert.Equal(new[] { 42 }, roots);
        }
        finally
        {
            // The recursive delete removes both subfolders even when an assert has failed.
            Directory.Delete(Save.folder, true);
        }
    }

    [Fact]
    public void ContractAssertThrowsOnlyOnAFalseCondition()
    {
        Contract.Assert(true, "fine");
        // The exception's Message is the text passed to Assert.
        Assert.Equal("broken", Assert.Throws<AssertionException>(() => Contract.Assert(false, "broken")).Message);
    }

    [Fact]
    public void AWeakActionInvokesItsHandlerUntilRemoved()
    {
        var action = new WeakAction<int>();
        var seen = new List<int>();
        var subscriber = new object();
        Action<int> handler = x => seen.Add(x);
        // The subscriber object is the key used with the handler, and the same pair is needed by
        // Remove.
        action.Add(subscriber, handler);

        action.Invoke(1);
        Assert.True(action.Remove(subscriber, handler));
        action.Invoke(2);

        Assert.Equal(new[] { 1 }, seen);

        // The second half uses a static method group, which has no target object, with the same
        // subscriber key.
        action.Add(subscriber, Record);
        action.Invoke(3);
        Assert.True(action.Remove(subscriber, Record));
        action.Invoke(4);
        Assert.Equal(new[] { 3 }, recorded);
        // Keeps the subscriber reachable up to this point, so it cannot be collected before the
        // last Invoke.
        GC.KeepAlive(subscriber);
    }

    static readonly List<int> recorded = new List<int>();
    static void Record(int x) { recorded.Add(x); }
}
