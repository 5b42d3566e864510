/*
 * Drives the game through pause, resume and quit, and through idle and tapped frames, then checks
 * what it asked the Android side to schedule and how it set frame rate and time scale.
 * broadcasts() rebuilds each logged sendBroadcast Intent as a dictionary, and at1830 builds the
 * local times that reminders are matched against. The constructor adds the AppManager object that
 * both tests run on, and Dispose releases the mouse button that tap() holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NotificationTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with its own AppManager
    /// object in the scene before any frame or pause is driven.
    /// </summary>
    public NotificationTests()
    {
        new GameObject("AppManager").AddComponent<AppManager>();
    }

    /// <summary>What the phone was asked to do: each broadcast Intent's action and extras, in order.</summary>
    static List<Dictionary<string, object>> broadcasts()
    {
        var sent = new List<Dictionary<string, object>>();
        // Only sendBroadcast calls count, and the log's order is kept, so sent[0] is the first
        // broadcast made.
        foreach (AndroidCall call in AndroidJavaObject.log.Where(c => c.method == "sendBroadcast"))
        {
            var intent = (AndroidJavaObject)call.args[0];
            var extras = new Dictionary<string, object>();
            // The Intent's own recorded calls are replayed: setAction is stored under the key
            // action, and every other call is keyed by its first argument with its second as the
            // value, so a later call with the same key overwrites an earlier one.
            foreach (AndroidCall c in intent.calls)
                extras[c.method == "setAction" ? "action" : (string)c.args[0]] = c.method == "setAction" ? c.args[0] : c.args[1];
            sent.Add(extras);
        }
        return sent;
    }

    /// <summary>
    /// Gives 18:30 local time on the calendar day of day, moved by addDays; for an install at 10:00
    /// two days ago and addDays 7, that is 18:30 five days from today.
    /// </summary>
    static DateTime at1830(DateTime day, int addDays)
    {
        return new DateTime(day.Year, day.Month, day.Day, 18, 30, 0).AddDays(addDays);
    }

    [Fact]
    public void LeavingTheGameSchedulesLivesNewAndOldUserAndZoneRemindersAndComingBackClearsThem()
    {
        DateTime now = DateTime.Now;
        DateTime install = now.AddDays(-2);
        PlayerPrefs.SetInt("WELVINOConfig_InstallTime", DateUtils.ConvertDateTimeInt(install));
        PlayerPrefs.SetInt("LivesDataUtil_Lives", 1);
        PlayerPrefs.SetInt("LivesDataUtil_LivesTs", DateUtils.ConvertDateTimeInt(now));
        PlayerPrefs.SetInt("PlayerData_TopUnlockLevel", 2);
        PlayerPrefs.SetInt("PlayerData_LevelStar_2", 1);
        // Cleared after setup so that only the calls made by the pause are read back.
        AndroidJavaObject.log.Clear();

        EngineHost.Pause(true);
        List<Dictionary<string, object>> sent = broadcasts();
        Assert.Equal("CLEAR_ALL_NOTIFICATION_TASK_ACTION", sent[0]["action"]);
        List<Dictionary<string, object>> added = sent.Skip(1).ToList();
        Assert.All(added, n => Assert.Equal("NOTIFICATION_TASK_ACTION", n["action"]));
        Assert.All(added, n => Assert.Equal(false, n["vibrate"]));
        // Finds the one added reminder whose delay in milliseconds is within a minute of when;
        // Single throws if none or more than one match, so each lookup also proves there is no
        // duplicate.
        Func<DateTime, Dictionary<string, object>> dueAt = when =>
            added.Single(n => Math.Abs((long)n["delay"] - (long)(when - now).TotalMilliseconds) < 60000);

        // Lives are full 4 x 30 minutes from now: reminded only when that falls from 9:00 to 21:00.
        DateTime full = now.AddSeconds(4 * LivesDataUtil.LIFE_RECOVER_SECONDS);
        int lives = added.Count(n => (string)n["title"] == "Push_Full_Lives_title");
        Assert.Equal(full.Hour >= 9 && full.Hour < 21 ? 1 : 0, lives);

        // Installed two days ago: days 7, 14 and 30 remain; the old-user day 5 falls on day 7 and is skipped.
        Assert.Equal("Push_New_Users_1", dueAt(at1830(install, 7))["contentText"]);
        Assert.Equal("Push_New_Users_2", dueAt(at1830(install, 14))["contentText"]);
        Assert.Equal("Push_New_Users_3", dueAt(at1830(install, 30))["contentText"]);
        Assert.Equal("Push_OLD_Users_1", dueAt(at1830(now, 3))["contentText"]);
        Assert.Equal("Push_OLD_Users_3", dueAt(at1830(now, 10))["contentText"]);
        Assert.DoesNotContain(added, n => (string)n["contentText"] == "Push_OLD_Users_2");
        Assert.Equal(true, dueAt(at1830(now, 3))["sound"]);

        // Zone 1 is finished and zone 2 unlocks a day after that: reminded then, silent at night.
        Dictionary<string, object> zone = dueAt(now.AddHours(24));
        Assert.Equal("ZoneUnlocked_title", zone["title"]);
        Assert.Equal(!(now.Hour >= 22 || now.Hour < 8), zone["sound"]);
        // Three new-user, two old-user and one zone reminder make six, plus the lives reminder
        // when it was scheduled.
        Assert.Equal(lives + 6, added.Count);

        AndroidJavaObject.log.Clear();
        EngineHost.Pause(false);
        // Resuming only clears; no reminder is added while the game is in front.
        Assert.Equal(new object[] { "CLEAR_ALL_NOTIFICATION_TASK_ACTION" }, broadcasts().Select(n => n["action"]));

        EngineHost.Quit();
        // The log is not cleared before Quit, so the count is the resume's clear, then a clear and
        // the same lives + 6 reminders from quitting.
        Assert.Equal(1 + 1 + lives + 6, broadcasts().Count);
    }

    public override void Dispose()
    {
        // A test that fails between pressing and releasing the button would leave it held for the
        // next test, so it is released here.
        Input.mouseButtonDown[0] = false;
        base.Dispose();
    }

    [Fact]
    public void FrameRateFallsIdleOnTheMapRisesAtOnceOnATapAndTapsWhileTheBoardSettlesSpeedItUp()
    {
        // Holds the left button down for exactly one 0.02 s frame.
        Action tap = () => { Input.mouseButtonDown[0] = true; EngineHost.Frame(0.02f); Input.mouseButtonDown[0] = false; };
        // Sixty frames of 0.02 s are 1.2 s without input on the map, after which the rate has
        // dropped to 10.
        for (int i = 0; i < 60; i++) EngineHost.Frame(0.02f);
        Assert.Equal(10, Application.targetFrameRate);
        tap();
        Assert.Equal(60, Application.targetFrameRate);
        // A further 31 frames, 0.62 s after the tap, leave the rate at 57.
        for (int i = 0; i < 31; i++) EngineHost.Frame(0.02f);
        Assert.Equal(57, Application.targetFrameRate);
        Assert.Equal(TimeManager.EAccelMode.DISALLOW, TimeManager.inst.AccelMode);

        // In a level, taps on a stable board change no speed; while a swap's line falls they do.
        Board board = Logic.startLevel(3).getBoard();
        // Frames run for 0.2 s first so the new board is stable before the tap.
        EngineHost.Run(0.2f, 0.02f);
        tap();
        Assert.Equal(1f, Time.timeScale);
        board.switchItems(2, 6, 2, 7);
        tap();
        tap();
        Assert.True(Time.timeScale > 1f);
        Assert.Equal(60, Application.targetFrameRate);
        // Five seconds in 0.1 s steps let the falling line settle; afterwards speed is back to
        // normal and the power state is Low.
        EngineHost.Run(5f, 0.1f);
        Assert.True(board.isStable());
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(TimeManager.EPowerState.Low, TimeManager.inst.PowerState);
    }
}
