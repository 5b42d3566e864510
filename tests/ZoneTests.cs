/*
 * Tests of zone progress and the map screens built on it: ZoneDataModule timing, helpers, saving
 * and server merging, the zone lock sprites, the unlock dialogs, the opening comic and the zone
 * conversation. Each test seeds saved progress through PlayerPrefs with player(). It then either
 * queries PlayerData.TheZoneDataModule directly or boots the app with start() and advances time
 * with frames(). UI is driven by sending OnClick to buttons or calling dialog handlers, and
 * private state is read with field<T>. Dispose resets the static flag and shared friend list that
 * several tests change, so they do not carry into the next test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ZoneTests : GameTest
{
    /// <summary>
    /// Runs the base cleanup first, then clears the two pieces of static state these tests set: the
    /// just-completed flag and the shared game friends list.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        CurrentStatus.isJustZoneCompleted = false;
        FriendsProxy.inst.gameFriends.Clear();
    }

    /// <summary>The player's saved progress: the top level and the levels won with a star.</summary>
    static void player(int topLevel, params int[] starred)
    {
        // Each starred level gets its own key holding 1; levels not passed keep no star key.
        PlayerPrefs.SetInt("PlayerData_TopUnlockLevel", topLevel);
        foreach (int level in starred)
            PlayerPrefs.SetInt("PlayerData_LevelStar_" + level, 1);
    }

    static void start()
    {
        // Adding AppManager boots the game; a tenth of a second of frames lets the map and its
        // zone locks appear before the test inspects them.
        new GameObject("AppManager").AddComponent<AppManager>();
        frames(0.1f);
    }

    static void frames(float seconds)
    {
        // Steps in fixed 0.02 s frames while the float total stays under the limit, so
        // frames(0.02f) runs exactly one frame (0 < 0.02, then 0.02 < 0.02 fails), and float
        // rounding can add an extra frame to longer spans.
        for (float t = 0; t < seconds; t += 0.02f) EngineHost.Frame(0.02f);
    }

    static double daysAgo(double days)
    {
        // OLE Automation dates count days as a double, so daysAgo(0.01) is about 14.4 minutes
        // before now and daysAgo(0) is now.
        return DateTime.Now.AddDays(-days).ToOADate();
    }

    static ZoneLock zoneLock(int zone)
    {
        // GameObject.Find only sees active objects, so a lock that is absent or hidden makes this
        // throw rather than return null.
        return GameObject.Find("ZoneLock_" + zone).GetComponent<ZoneLock>();
    }

    static string lockState(int zone)
    {
        AnimatorStateInfo state = zoneLock(zone).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        // Reads layer 0 of the lock's animator; any state other than the two named ones counts as
        // "none".
        return state.IsName("tech_test_zoneunlockable") ? "unlockable" : state.IsName("tech_test_zonelock") ? "locked" : "none";
    }

    static void tapLock(int zone)
    {
        // Sends OnClick to the private button object, the same message a real tap delivers.
        field<tk2dButton>(zoneLock(zone), "m_button").SendMessage("OnClick");
    }

    static T shown<T>() where T : Component
    {
        // Dialogs are looked up by an object named after their type; GameObject.Find returns null
        // when none is active, which the tests use to check that a dialog closed or never opened.
        GameObject go = GameObject.Find(typeof(T).Name);
        return go == null ? null : go.GetComponent<T>();
    }

    /// <summary>The message boxes shown, by their text.</summary>
    static List<string> shownMessages()
    {
        // The Unity bool check on gameObject drops destroyed boxes, and results follow sibling
        // order, which the tests rely on when they compare whole lists or take Last().
        return GOUtils.FindChild("Contain/DialogContainer", DialogManager.inst.uiRoot).transform.Cast<Transform>()
            .Where(t => t.name == "DialogMessageBox" && t.gameObject && t.gameObject.activeSelf)
            .Select(t => t.Find("labelStr").GetComponent<UILabel>().text).ToList();
    }

    /// <summary>Draws the dialog prefab's friend slots, which the placeholder leaves out.</summary>
    static void drawFriendSlots(string dialog, int count)
    {
        // Changes the loaded prefab asset itself, so every later instance of the dialog gets the
        // slots Friend0 to Friend(count-1) in its private m_allFriendRoot.
        GameObject prefab = Resources.Load<GameObject>("dialog/" + dialog);
        GameObject[] roots = Enumerable.Range(0, count).Select(i => prefab.transform.Find("Friend" + i).gameObject).ToArray();
        Component script = prefab.GetComponent(dialog);
        script.GetType().GetField("m_allFriendRoot", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, roots);
    }

    static Hashtable remote(int zone, double enter, double complete, params string[] friends)
    {
        // Serialising a default ZoneData gives a table with the real save keys, which are then
        // overwritten with the test values.
        var data = new ZoneDataModule(null);
        data.m_allZoneData.Add(new ZoneDataModule.ZoneData());
        Hashtable zoneTable = data.m_allZoneData[0].toHashTable();
        zoneTable["zoneId"] = zone.ToString();
        // double.ToString uses the current culture, so under de-DE 45000.25 is written as
        // "45000,25"; the culture test relies on this.
        zoneTable["enterZoneTime"] = enter.ToString();
        zoneTable["completeZoneTime"] = complete.ToString();
        // Helpers are written as tables holding only an "id" key.
        zoneTable["allContributeFriend"] = new ArrayList(friends.Select(f => new Hashtable { { "id", f } }).ToArray());
        // Wraps the single zone in the top-level shape the module loads: the current zone id plus
        // the allZoneData list.
        return new Hashtable { { "currentZone", zone.ToString() }, { "allZoneData", new ArrayList { zoneTable } } };
    }

    [Fact]
    public void ZoneProgressStampsTimesKeepsHelpersUniqueAndFillsAnimalsOnceTheTimerRunsOut()
    {
        player(1);
        ZoneDataModule module = PlayerData.TheZoneDataModule;
        // A top level of 1 with no stars puts the player in zone 1 and stamps the entry time now,
        // so it falls between 14 minutes ago and now.
        Assert.Equal(1, module.CurrentZone);
        ZoneDataModule.ZoneData zone = module.getZoneData(1);
        Assert.InRange(zone.getEnterZoneTime(), daysAgo(0.01), daysAgo(0));
        Assert.False(zone.isCompleted());
        // A zone that is not completed reports the full 24 hours.
        Assert.Equal(24, zone.getLeftlockHours());

        module.addContributeFriend(1, "f1");
        // Adding the same friend twice keeps a single entry.
        module.addContributeFriend(1, "f1");
        Assert.Equal(new[] { "f1" }, zone.allContributeFriend);

        // Zone 1 waits 3 days after entering or 1 day after completing, whichever ends first.
        module.setCompleteZone(1);
        // Just completed: the one-day wait (24 h) ends before the three-day wait from entry (about
        // 72 h), so about 24 h remain.
        Assert.InRange(zone.getLeftlockHours(), 23.9, 24);
        Assert.Empty(module.getZoneData(1).allContributeAnimal);

        zone.setCompleteZoneTime(daysAgo(1.25));
        // Completed 1.25 days (30 h) ago gives 24 - 30 = -6 hours; once the wait has run out,
        // reading the zone fills two different animal indices in 0..5 and saves them with their
        // iconIndex.
        Assert.InRange(zone.getLeftlockHours(), -6.1, -5.9);
        List<int> animals = module.getZoneData(1).allContributeAnimal;
        Assert.Equal(2, animals.Distinct().Count());
        Assert.All(animals, a => Assert.InRange(a, 0, 5));
        Assert.Contains("\"iconIndex\"", PlayerPrefs.GetString("PlayerData_ZoneData"));

        // The last open zone has no zone after it to wait for.
        module.setCompleteZone(2);
        Assert.Equal(24, module.getZoneData(2).getLeftlockHours());
    }

    [Fact]
    public void AZoneThatProgressPassedCountsAsCompletedNowWithoutAnEnterTime()
    {
        player(4, 1, 2, 3, 4);
        Assert.Equal(2, PlayerData.TheZoneDataModule.CurrentZone);
        ZoneDataModule.ZoneData passed = PlayerData.TheZoneDataModule.getZoneData(1);
        // Four starred levels move the player to zone 2; zone 1 counts as completed with an entry
        // time of 0 and a completion stamped now, so about 24 hours remain.
        Assert.True(passed.isCompleted());
        Assert.Equal(0, passed.getEnterZoneTime());
        Assert.InRange(passed.getLeftlockHours(), 23.9, 24);
    }

    [Fact]
    public void ZoneProgressIsSavedLoadedAndMergedWithTheServerCopy()
    {
        player(1);
        ZoneDataModule module = PlayerData.TheZoneDataModule;
        module.addContributeFriend(1, "a");
        module.setCompleteZone(1);
        string saved = JSON.JsonEncode(module.toHashTable());
        // Each change is written to PlayerPrefs at once, and loading that JSON back yields
        // identical JSON.
        Assert.Equal(saved, PlayerPrefs.GetString("PlayerData_ZoneData"));
        Assert.Equal(saved, JSON.JsonEncode(new ZoneDataModule((Hashtable)JSON.JsonDecode(saved)).toHashTable()));
        // A module built from null has no current zone and reports -1.
        Assert.Equal(-1, new ZoneDataModule(null).getCurrentZoneWithOutCheck());

        double enter = module.getZoneData(1).getEnterZoneTime();
        double complete = module.getZoneData(1).getCompleteZoneTime();

        // The same zone: the server's copy, with the local friends added and the earliest times.
        module.mergeHashTable(remote(1, enter - 1, complete + 1, "b"));
        Assert.Equal(enter - 1, module.getZoneData(1).getEnterZoneTime());
        Assert.Equal(complete, module.getZoneData(1).getCompleteZoneTime());
        // The server's helpers come first and local ones not in it are appended; the completion
        // time stays local because it is the earlier one.
        Assert.Equal(new[] { "b", "a" }, module.getZoneData(1).allContributeFriend);

        // A lower remote zone is ignored; a higher one replaces everything.
        module.mergeHashTable(remote(0, 1, 1, "c"));
        Assert.Equal(new[] { "b", "a" }, module.getZoneData(1).allContributeFriend);
        module.mergeHashTable(remote(2, enter, 0, "d"));
        Assert.Equal(2, module.getCurrentZoneWithOutCheck());
        // After zone 2 replaces everything, zone 2 is the only zone data left.
        Assert.Equal(new[] { 2 }, module.m_allZoneData.Select(z => z.getZoneId()));
    }

    [Fact]
    public void ZoneTimesSavedUnderADecimalCommaReadTheSameUnderAnotherCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // de-DE writes decimals with a comma, so times saved here would be misread if parsed
            // with the en-US culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            player(1);
            PlayerData.TheZoneDataModule.setCompleteZone(1);
            double complete = PlayerData.TheZoneDataModule.getZoneData(1).getCompleteZoneTime();
            string saved = PlayerPrefs.GetString("PlayerData_ZoneData");
            // A save that a device with a decimal comma wrote before times were kept invariant.
            Hashtable older = remote(1, 45000.25, 45001.5);
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            // A save written under de-DE must load with the same completion time once the culture
            // is en-US.
            Assert.Equal(complete, new ZoneDataModule((Hashtable)JSON.JsonDecode(saved)).getZoneData(1).getCompleteZoneTime());
            PlayerPrefs.SetString("PlayerData_ZoneData", JSON.JsonEncode(older));
            // The assertions expect the module to be read from the rewritten save, so the
            // comma-formatted times come back as 45000.25 and 45001.5.
            Assert.Equal(45000.25, PlayerData.TheZoneDataModule.getZoneData(1).getEnterZoneTime());
            Assert.Equal(45001.5, PlayerData.TheZoneDataModule.getZoneData(1).getCompleteZoneTime());
        }
        finally
        {
            // Restores the culture so later tests parse numbers as before.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ZoneLockShowsItsStateAndTheCompletedCurrentZoneOpensTheUnlockDialog()
    {
        player(3, 1, 2);
        start();
        // With levels 1 and 2 starred and top level 3, zone 1 can be unlocked, zone 2 shows a
        // locked lock, and zone 3 shows neither.
        Assert.Equal("unlockable", lockState(1));
        Assert.Equal("locked", lockState(2));
        Assert.Equal("none", lockState(3));

        CurrentStatus.isJustZoneCompleted = true;
        // With the just-completed flag set, refreshing and running one frame shows zone 1 as
        // locked again.
        DynamicMap.inst.refreshZoneLocks();
        frames(0.02f);
        Assert.Equal("locked", lockState(1));

        tapLock(2);
        // Tapping a zone that is not current opens nothing, while the completed current zone opens
        // the unlock dialog.
        Assert.Null(shown<DialogUnlockZone>());
        tapLock(1);
        Assert.NotNull(shown<DialogUnlockZone>());
    }

    [Fact]
    public void ZoneLockOfAnUnfinishedZoneStaysLockedAndIgnoresTaps()
    {
        player(2, 1);
        start();
        Assert.Equal(1, PlayerData.TheZoneDataModule.CurrentZone);
        Assert.False(PlayerData.TheZoneDataModule.getZoneData(1).isCompleted());
        Assert.Equal("locked", lockState(1));
        // A current zone that is not completed shows locked and a tap opens no dialog.
        tapLock(1);
        Assert.Null(shown<DialogUnlockZone>());
    }

    [Fact]
    public void UnlockByAcornsPaysTheServerSetsGoldReportsAndEntersTheNextZone()
    {
        player(3, 1, 2);
        PlayerData.setGold(60);
        start();
        tapLock(1);
        DialogUnlockZone dialog = shown<DialogUnlockZone>();
        // The unlock costs 50 acorns; with 60 held, the acorn button shows and the free unlock
        // button is hidden.
        Assert.Equal("50", field<UILabel>(dialog, "m_labelNeedAcorn").text);
        Assert.True(field<GameObject>(dialog, "m_buttonUnlockWithAcorn").activeSelf);
        Assert.False(field<GameObject>(dialog, "m_buttonUnlock").activeSelf);

        dialog.onButtonUnlockUseAcronClicked();
        // The second click must be ignored while the first request is pending, so one payment and
        // one report result.
        dialog.onButtonUnlockUseAcronClicked();
        // The loading overlay shows until the server answers; the following frames deliver the
        // reply.
        Assert.True(GOUtils.FindChild("Loading", DialogManager.inst.uiRoot).activeSelf);
        frames(0.1f);

        Assert.Equal(2, PlayerData.TheZoneDataModule.CurrentZone);
        // 60 - 50 leaves 10, both locally and in the server's balance for this user.
        Assert.Equal(10, PlayerData.Gold);
        Assert.Equal(10, GameServer.acorns[UserProxy.inst.uid]);
        BIEventData unlock = Assert.Single(queued("unlock_map"));
        Assert.Equal("acorns", unlock.getProperty("properties/type"));
        Assert.Equal(1L, Convert.ToInt64(unlock.getProperty("properties/zone_id")));
        Assert.Equal(50L, Convert.ToInt64(unlock.getProperty("properties/m_currency_spent")));
        Assert.Null(shown<DialogUnlockZone>());
        Assert.False(GOUtils.FindChild("Loading", DialogManager.inst.uiRoot).activeSelf);
        // Unlocking starts a zone conversation, so the story is not at its end.
        Assert.False(StoryMgr.inst.IsConversationEnd());
    }

    [Fact]
    public void UnlockWithTooFewAcornsAsksToRechargeAndAServerRefusalShowsTheErrorAtOnceOverTheDialog()
    {
        player(3, 1, 2);
        PlayerData.setGold(40);
        start();
        tapLock(1);
        DialogUnlockZone dialog = shown<DialogUnlockZone>();
        dialog.onButtonUnlockUseAcronClicked();
        // 40 acorns are fewer than the 50 needed, so only the recharge message appears and the
        // dialog stays open.
        Assert.Equal(new[] { "Not_Enough_Acorns" }, shownMessages());
        Assert.True(dialog.gameObject.activeSelf);

        // The player holds enough acorns, but the server cannot be reached.
        PlayerData.setGold(60);
        GameServer.reachable = false;
        dialog.onButtonUnlockUseAcronClicked();
        frames(0.1f);
        // Reachability is restored before asserting; the failed request leaves zone, gold and
        // reports unchanged and adds the error box above the earlier message.
        GameServer.reachable = true;
        Assert.Equal(new[] { "Not_Enough_Acorns", "Error_1000" }, shownMessages());
        Assert.Equal(1, PlayerData.TheZoneDataModule.CurrentZone);
        Assert.Equal(60, PlayerData.Gold);
        Assert.False(GOUtils.FindChild("Loading", DialogManager.inst.uiRoot).activeSelf);
        Assert.NotNull(shown<DialogUnlockZone>());
        Assert.Empty(queued("unlock_map"));

        // Signed out, asking friends asks to connect first and the dialog stays.
        dialog.onButtonAskFriendsCliecked();
        Assert.Equal("FB_Connecting", shownMessages().Last());
        Assert.NotNull(shown<DialogUnlockZone>());
    }

    [Fact]
    public void AskingFriendsWhileSignedInOnTheFirstMapVisitOpensTheFriendRequestForTheZone()
    {
        player(3, 1, 2);
        start();
        // The first map visit after boot is flagged, which the friend request flow below depends
        // on.
        Assert.True(MapScene.isFirstEnterMap);
        var selector = Resources.Load<GameObject>("dialog/DialogRequestAllFriends").GetComponent<DialogRequestAllFriends>();
        var group = field<UITabGroup>(selector, "m_tabGroup");
        var tabs = new List<UIToggle> { group.transform.Find("Tab0").GetComponent<UIToggle>(), group.transform.Find("Tab1").GetComponent<UIToggle>() };
        // Gives the friend selector prefab's tab group its two tabs through the private m_tabs
        // field.
        typeof(UITabGroup).GetField("m_tabs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(group, tabs);
        tapLock(1);
        // Signs in only after the unlock dialog is open; the finally block signs out so later
        // tests start signed out.
        FB.signIn("me");
        try
        {
            shown<DialogUnlockZone>().onButtonAskFriendsCliecked();
            frames(0.1f);
            Assert.Null(shown<DialogUnlockZone>());
            // The unlock dialog closes and the friend request dialog opens set up for asking help
            // with a zone.
            Assert.Equal(FBRequestType.AskUnlockZone, field<FBRequestType>(shown<DialogRequestAllFriends>(), "m_dialogType"));
        }
        finally
        {
            FB.signOut();
        }
    }

    [Fact]
    public void UnlockIsFreeOnceEnoughFriendsHelped()
    {
        player(3, 1, 2);
        foreach (string id in new[] { "f1", "f2", "f3" })
        {
            FriendsProxy.inst.gameFriends.Add(new FriendVO { id = id, name = "Friend " + id, pic = "http://pictures/" + id });
            // Three helpers known as game friends are recorded for zone 1 before the app starts,
            // so the dialog can show their names and pictures.
            PlayerData.TheZoneDataModule.addContributeFriend(1, id);
        }
        drawFriendSlots("DialogUnlockZone", 3);
        start();
        tapLock(1);
        DialogUnlockZone dialog = shown<DialogUnlockZone>();
        // With three helpers the free unlock button shows and asking for more help is hidden.
        Assert.True(field<GameObject>(dialog, "m_buttonUnlock").activeSelf);
        Assert.False(field<GameObject>(dialog, "m_buttonAskFriend").activeSelf);
        GameObject slot = field<GameObject[]>(dialog, "m_allFriendRoot")[2];
        Assert.Equal("Friend f3", slot.transform.Find("LabelName").GetComponent<UILabel>().text);
        // Slot 2 holds the third helper, with its picture loaded into the texture.
        Assert.NotNull(slot.transform.Find("Texture").GetComponent<UITexture>().mainTexture);

        dialog.onButtonUnlockClicked();
        // A repeated click still produces one unlock and one report, marked "friends" with no
        // currency spent.
        dialog.onButtonUnlockClicked();
        frames(0.02f);
        Assert.Equal(2, PlayerData.TheZoneDataModule.CurrentZone);
        BIEventData unlock = Assert.Single(queued("unlock_map"));
        Assert.Equal("friends", unlock.getProperty("properties/type"));
        Assert.Null(unlock.getProperty("properties/m_currency_spent"));
        Assert.Null(shown<DialogUnlockZone>());
    }

    /// <summary>
    /// Zone 1 was completed two days ago, so its one-day wait is over; whether the three-day wait
    /// after entering is over too decides the report.
    /// </summary>
    [Theory]
    [InlineData(4, "stay")]
    [InlineData(2, "level_up")]
    public void AutoUnlockDialogOpensOnceTheWaitIsOverAndConfirmUnlocks(double enteredDaysAgo, string source)
    {
        player(3, 1, 2);
        ZoneDataModule module = PlayerData.TheZoneDataModule;
        // Moves the player back into zone 1 and sets its times, then saves so the booted map reads
        // them.
        module.CurrentZone = 1;
        module.getZoneData(1).setEnterZoneTime(daysAgo(enteredDaysAgo));
        module.getZoneData(1).setCompleteZoneTime(daysAgo(2));
        PlayerData.saveZoneDataModule();
        drawFriendSlots("DialogAutoUnlockZone", 3);
        start();

        tapLock(1);
        // With the wait over, tapping opens the auto unlock dialog instead of the paid one, and
        // zone 1 gets three animals.
        Assert.Null(shown<DialogUnlockZone>());
        DialogAutoUnlockZone dialog = shown<DialogAutoUnlockZone>();
        Assert.Equal(3, PlayerData.TheZoneDataModule.getZoneData(1).allContributeAnimal.Count);
        GameObject slot = field<GameObject[]>(dialog, "m_allFriendRoot")[0];
        Assert.NotNull(slot.transform.Find("Texture").GetComponent<UITexture>().mainTexture);

        dialog.onButtonConfirmClicked();
        // The second confirm is ignored; one report is queued, with the type chosen by the entry
        // time.
        dialog.onButtonConfirmClicked();
        frames(0.02f);
        Assert.Equal(2, PlayerData.TheZoneDataModule.CurrentZone);
        BIEventData unlock = Assert.Single(queued("unlock_map"));
        Assert.Equal(source, unlock.getProperty("properties/type"));
        Assert.Null(shown<DialogAutoUnlockZone>());
    }

    [Fact]
    public void OpeningComicPlaysItsPagesOnTapsAndMarksTheStoryShown()
    {
        GameObject prefab = Resources.Load<GameObject>("dialog/DialogComic");
        string[] pages = { "page1", "page2_pause", "page3" };
        // Replaces the comic's clips with three named pages; the middle page ends in "_pause".
        prefab.GetComponent<DialogComic>().animClipList = pages.Select(p => new AnimationClip { name = p }).ToList();
        int intros = 0;
        Callback onIntro = () => intros++;
        // Counts "intro" messages; the listener is removed in finally so it cannot fire in other
        // tests.
        Messenger.AddListener("intro", onIntro);
        try
        {
            player(1);
            start();
            DialogComic comic = GOUtils.UI_ROOT_CONTAIN.GetComponentInChildren<DialogComic>();
            Animator animator = comic.transform.Find("Dialog").GetComponent<Animator>();
            animator.Play("page1");
            frames(0.02f);
            UIButton next = comic.transform.Find("Dialog/nextBtn Root/nextBtn Anim/nextBtn").GetComponent<UIButton>();
            UIButton curtain = comic.transform.Find("curtain").GetComponent<UIButton>();

            next.SendMessage("OnClick");
            frames(0.02f);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("page2_pause"));
            curtain.SendMessage("OnClick");
            frames(0.02f);
            // On the pause page a curtain tap does not advance; only the next button does.
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("page2_pause"));
            next.SendMessage("OnClick");
            frames(0.02f);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("page3"));
            // The story is not marked shown until the last page is passed.
            Assert.False(PlayerData.ShowStory);

            next.SendMessage("OnClick");
            frames(0.02f);
            // The tap on the last page destroys the comic, which Unity's null check reports as
            // null, sets both story flags and sends "intro" once.
            Assert.True(comic == null);
            Assert.True(PlayerData.ShowStory);
            Assert.True(PlayerData.IsIntroAnimShown);
            Assert.Equal(1, intros);
            // A type the tutorial list lacks is step -1.
            List<BIEventData> pageRecords = queued("tutorial");
            // Each of the three page taps queues one tutorial record, in page order.
            Assert.Equal(new object[] { "0-1_pre_game_comic_1_Click", "0-1_pre_game_comic_2_Click", "0-1_pre_game_comic_3_Click" },
                pageRecords.Select(r => r.getProperty("properties/tutorial_step_desc")));
            Assert.All(pageRecords, r => Assert.Equal(-100L, r.getProperty("properties/tutorial_step")));
        }
        finally
        {
            Messenger.RemoveListener("intro", onIntro);
        }
    }

    [Fact]
    public void ZoneConversationRunsUntilItsExitTweenEnds()
    {
        GameObject prefab = Resources.Load<GameObject>("prefabs/ZoneConversation/ZoneConversation_2");
        GameObject bg = prefab.transform.Find("dialog/npc/BG").gameObject;
        // Adds an opening and an exit colour tween to the prefab's npc background, both disabled
        // and lasting 0.2 s, so the test decides when each one plays.
        foreach (DialogTweenStatus status in new[] { DialogTweenStatus.OPEN, DialogTweenStatus.EXIT })
        {
            DialogTweenColor tween = bg.AddComponent<DialogTweenColor>();
            tween.status = status;
            tween.enabled = false;
            tween.duration = 0.2f;
        }
        player(3, 1, 2);
        start();
        DynamicMap.inst.unlockCurrentZone();
        frames(0.5f);
        // After the unlock, the conversation waits on its disabled tweens and does not end by
        // itself.
        Assert.False(StoryMgr.inst.IsConversationEnd());

        ZoneConversation conversation = GOUtils.UI_ROOT_CONTAIN.GetComponentInChildren<ZoneConversation>();
        DialogTweenColor[] tweens = conversation.transform.Find("dialog/npc/BG").GetComponents<DialogTweenColor>();
        // The first tween is the opening one, as it was added first; playing it does not end the
        // conversation.
        tweens[0].PlayForward();
        frames(0.5f);
        Assert.False(StoryMgr.inst.IsConversationEnd());
        tweens[1].PlayForward();
        frames(0.5f);
        // Only the exit tween finishing ends the conversation and destroys it.
        Assert.True(StoryMgr.inst.IsConversationEnd());
        Assert.True(conversation == null);
    }
}
