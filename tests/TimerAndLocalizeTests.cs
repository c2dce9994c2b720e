/*
 * Checks the Timer component's start, tick and stop events and the LocalizeManager's message
 * lookup. The test class constructor resets the Engine simulation, and xUnit builds a new instance
 * for each test, so every test starts from a fresh engine.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TimerAndLocalizeTests
{
    public TimerAndLocalizeTests() { Engine.Reset(); }

    [Fact]
    public void TimerTicksOnEngineTimeAndStopsOnceWhenItRunsOut()
    {
        var timer = new GameObject("timer").AddComponent<Timer>();
        var events = new List<string>();
        timer.TimerStart += (s, e) => events.Add("start");
        timer.TimerTick += (s, e) => events.Add("tick");
        timer.TimerStop += (s, e) => events.Add("stop");

        // A second StartTimer returns false while the first countdown is still running, and it
        // does not replace the 0.1 duration.
        Assert.True(timer.StartTimer(0.1f));
        Assert.False(timer.StartTimer(5f));
        Engine.Run(0.2f, 0.05f);

        // Exactly two ticks come between start and stop, and only one stop comes even though
        // engine time runs past the timer's length.
        Assert.Equal(new[] { "start", "tick", "tick", "stop" }, events);
        Assert.True(timer.IsStopped);
    }

    [Fact]
    public void StopTimerFiresStopAndAllowsANewStart()
    {
        var timer = new GameObject("timer").AddComponent<Timer>();
        int stops = 0;
        timer.TimerStop += (s, e) => stops++;
        timer.StartTimer(10f);
        Engine.Update();

        timer.StopTimer();
        // The repeated StopTimer raises no second stop event, so stops stays at 1; the timer is
        // then free to start again.
        timer.StopTimer();

        Assert.Equal(1, stops);
        Assert.Equal(0f, timer.TimeToStop);
        Assert.True(timer.StartTimer(1f));
    }

    [Fact]
    public void LocalizeManagerReadsTheMessageFileOfTheChosenLanguage()
    {
        var go = new GameObject("localize");
        // Unity defers Awake on an inactive object, so the message files are set before the
        // manager's activation code reads them.
        go.SetActive(false);
        var manager = go.AddComponent<LocalizeManager>();
        manager._MessageFiles = new[]
        {
            new TextAsset("greeting=Hello {0}\n# comment\nmissing_value=") { name = "messages_en" },
            new TextAsset("greeting=Konnichiwa {0}") { name = "messages_ja" },
        };
        go.SetActive(true);

        // Messages come from the file of the chosen language, with the argument filled into {0};
        // an unknown key yields an empty string.
        LocalizeManager.SharedInstance.Lang = LocalizeManager.Langs.ja;
        Assert.Equal("Konnichiwa rider", LocalizeManager.SharedInstance.GetMessage("greeting", "rider"));

        manager.Lang = LocalizeManager.Langs.en;
        Assert.Equal("Hello rider", manager.GetMessage("greeting", "rider"));
        Assert.Equal(string.Empty, manager.GetMessage("no_such_key"));
    }
}
