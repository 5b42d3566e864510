/*
 * Tests for dialogs, tutorial pop-ups, tab groups and animator-driven pieces, each driven through
 * the running app. Most tests call startApp for a fresh engine with an AppManager, then act
 * through DialogManager.inst or TutorialHandler.instance and advance time with EngineHost.Frame or
 * EngineHost.Run so that deferred closes and timers take effect. Clicks are simulated by sending
 * "OnClick" to the clicked GameObject. The video tests share showVideoPop, which opens a tutorial
 * pop and gives its clip a fixed length, so the unlock timing can be checked against known
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DialogTests : GameTest
{
    /// <summary>
    /// Resets the engine, adds an AppManager and runs one 0.02 s frame; the tests then rely on
    /// DialogManager.inst, TutorialHandler.instance and DynamicMap.inst being there.
    /// </summary>
    static void startApp()
    {
        EngineHost.Reset();
        new GameObject("AppManager").AddComponent<AppManager>();
        EngineHost.Frame(0.02f);
    }

    [Fact]
    public void MessageBoxShowsTheLocalizedTextAtOnceOverTheShownDialogWhichStaysAfterIt()
    {
        startApp();
        // Gives English one translated key; the finally block puts back an empty table so later
        // tests never see it.
        Localization.Set("English", new Dictionary<string, string> { { "Error_1000", "Network error" } });
        try
        {
            var closed = new List<MonoDialog>();
            // The handler is kept in a variable so it can be unsubscribed again further down.
            Action<MonoDialog> onClosed = d => closed.Add(d);
            DialogManager.dialogCloseEvent += onClosed;
            DialogManager.inst.MessageBox("Error_1000");
            var first = GameObject.Find("DialogMessageBox").GetComponent<DialogMessageBox>();
            Assert.Equal("Network error", first.transform.Find("labelStr").GetComponent<UILabel>().text);
            Assert.True(DialogManager.inst.checkHasCurrDialog());

            // This key has no translation, so the label is expected to show the key itself;
            // hasDialogToShow being false means the box was shown at once over the first rather
            // than queued.
            DialogManager.inst.MessageBox("no_text_key");
            Assert.False(DialogManager.inst.hasDialogToShow());
            // Both boxes live under uiRoot; Last picks the one opened second.
            var second = DialogManager.inst.uiRoot.GetComponentsInChildren<DialogMessageBox>().Last();
            Assert.True(second.gameObject.activeSelf);
            Assert.Equal("no_text_key", second.transform.Find("labelStr").GetComponent<UILabel>().text);

            // Closing the message over the first shows the first as it was; the curtain closes the first.
            second.onClose();
            EngineHost.Frame(0.02f);
            Assert.True(first.gameObject.activeSelf);
            Assert.True(DialogManager.inst.checkHasCurrDialog());
            DialogManager.inst.curtain.gameObject.SendMessage("OnClick");
            // The handler is removed before the next frame, yet the first dialog is still expected
            // in the list, so its close event must fire during the curtain click itself.
            DialogManager.dialogCloseEvent -= onClosed;
            EngineHost.Frame(0.02f);
            Assert.Equal(new List<MonoDialog> { second, first }, closed);
            // Equality with null holds once the Unity object has been destroyed, which takes the
            // frame above.
            Assert.True(first == null);
            Assert.False(DialogManager.inst.checkHasCurrDialog());
        }
        finally
        {
            Localization.Set("English", new Dictionary<string, string>());
        }
    }

    [Fact]
    public void SoundDialogPlaysPopupOpenOnShowAndPopupCloseOnClose()
    {
        startApp();
        string log = captureLog(() =>
        {
            MonoDialog dialog = DialogManager.inst.showDialog("SoundDialog");
            dialog.onClose();
        });
        // The sound manager logs to standard output; the close sound has to be logged after the
        // open sound.
        int open = log.IndexOf("SoundMgr: play PopupOpen");
        Assert.True(open >= 0);
        Assert.True(log.IndexOf("SoundMgr: play PopupClose") > open);
    }

    [Fact]
    public void TabGroupRestylesAndFiresSelectAndUnselectButIgnoresTheCurrentTab()
    {
        EngineHost.Reset();
        var root = new GameObject("Tabs");
        // The root stays inactive while tabs are built so that m_tabs and m_useGroupNumber are set
        // before the group is activated on the line that sets it active.
        root.SetActive(false);
        var tabs = new List<UIToggle>();
        for (int i = 0; i < 3; i++)
        {
            var tab = new GameObject("Tab" + i);
            tab.transform.SetParent(root.transform);
            tabs.Add(tab.AddComponent<UIToggle>());
            var label = new GameObject("Label");
            label.transform.SetParent(tab.transform);
            label.AddComponent<UILabel>();
        }
        var group = root.AddComponent<UITabGroup>();
        setField(group, "m_tabs", tabs);
        setField(group, "m_useGroupNumber", true);
        root.SetActive(true);
        var events = new List<string>();
        group.e_onSelectTab += (i, t) => events.Add("select " + i);
        group.e_onUnselectTab += (i, t) => events.Add("unselect " + i);
        // Before any click the first tab already carries the selected style.
        Assert.Equal(UILabel.Effect.Outline_2, tabs[0].GetComponentInChildren<UILabel>().effectStyle);

        tabs[2].gameObject.SendMessage("OnClick");

        // Clicking tab 2 unselects tab 0 first, then selects tab 2.
        Assert.Equal(new[] { "unselect 0", "select 2" }, events);
        Assert.Same(tabs[2], group.m_currSelectedTab);
        Assert.False(tabs[0].value);
        Assert.Equal(UILabel.Effect.Outline_2, tabs[2].GetComponentInChildren<UILabel>().effectStyle);
        Assert.Equal(Color.white, tabs[2].GetComponentInChildren<UILabel>().color);
        Assert.Equal(UILabel.Effect.None, tabs[0].GetComponentInChildren<UILabel>().effectStyle);

        // Clicking the current tab again, or setting its value to true, must add no events, so the
        // count stays at 2.
        tabs[2].gameObject.SendMessage("OnClick");
        tabs[2].value = true;
        Assert.Equal(2, events.Count);
        Assert.True(tabs[2].value);
    }

    [Fact]
    public void TheRemoveDialogClosesWhereNoLevelRuns()
    {
        startApp();
        MonoDialog dialog = DialogManager.inst.showDialog("DialogRemove");
        dialog.onClose();
        EngineHost.Frame(0.02f);
        Assert.True(dialog == null);
        Assert.False(DialogManager.inst.checkHasCurrDialog());
    }

    [Fact]
    public void DailyRewardTutorialPointsAtTheButtonAndGoesOnItsClick()
    {
        startApp();
        var button = new GameObject("ClaimButton").AddComponent<UIButton>();
        button.gameObject.AddComponent<UIWidget>().height = 40;
        button.transform.position = new Vector3(3f, 4f, 5f);

        TutorialHandler.instance.addTutorialPop("daily_reward");
        TutorialHandler.instance.showTutorial(button);

        Assert.Equal("daily_reward", TutorialHandler.instance.getCurrentTutorial());
        var pop = GameObject.Find("TutorialPop(Clone)").GetComponent<TutorialPopForDailyReward>();
        Transform arrow = pop.transform.Find("arrowSprite");
        // The expected y of 24 is the button's y of 4 plus half the widget's height of 40; the
        // button's z of 5 becomes 0.
        Assert.Equal(new Vector3(3f, 24f, 0f), arrow.position);
        Assert.Equal("Daily_reward_tutorial", pop.transform.Find("arrowHint").GetComponent<UILabel>().text);

        button.gameObject.SendMessage("OnClick");
        EngineHost.Frame(0.02f);
        Assert.True(pop == null);
        Assert.Equal("", TutorialHandler.instance.getCurrentTutorial());
        // After the tutorial goes on, it leaves no handler behind in the button's onClick list.
        Assert.Empty(button.onClick);
    }

    [Fact]
    public void MapTutorialPutsTheArrowOverTheTargetInTheUICamera()
    {
        startApp();
        // The map's own camera, tagged as the main one.
        Assert.Same(DynamicMap.inst.transform, Camera.main.transform.parent);
        // The arrow's expected place depends on this camera size, since the target is mapped
        // through the map camera into the UI camera.
        Camera.main.orthographicSize = 10f;
        var target = new GameObject("ZoneLock");
        target.transform.position = new Vector3(2f, 4f, 7f);

        TutorialHandler.instance.addTutorialPop("map_zone");
        TutorialHandler.instance.showTutorial(target);

        Transform arrow = GameObject.Find("TutorialPop(Clone)").transform.Find("arrowSprite");
        Assert.Equal(new Vector3(76f, 102f, 0f), arrow.position);
        // Rotation is compared to 3 decimal places.
        Assert.Equal(140f, arrow.localEulerAngles.z, 3);
    }

    [Fact]
    public void AnimatorPiecesApplyTheScoreColourAndPlayTheCloudState()
    {
        EngineHost.Reset();
        var go = new GameObject("Score");
        Animator animator = go.AddComponent<Animator>();
        go.AddComponent<ScoreAnimController>().color = 3;
        // One frame passes the controller's colour 3 into the animator's "color" integer.
        EngineHost.Frame(0.02f);
        Assert.Equal(3, animator.GetInteger("color"));

        var cloud = go.AddComponent<Cloud>();
        cloud.disapear();
        EngineHost.Frame(0.02f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("tech_test_cloud_disapear"));
    }

    /// <summary>
    /// Sets the current level, opens a target-less tutorial pop of the given type and attaches the
    /// video behaviour to its animator. It gives the state named after the type a 4 s length, then
    /// runs one 0.1 s frame; the pop is found by its clone name.
    /// </summary>
    static Transform showVideoPop(int level, string type)
    {
        CurrentStatus.currentLevel = level;
        TutorialHandler.instance.addTutorialPop(type);
        TutorialHandler.instance.showTutorial(null);
        Transform video = GameObject.Find("TutorialPop(Clone)").transform.Find("dialog_video");
        Animator animator = video.Find("Dialog/Animation").GetComponent<Animator>();
        animator.behaviours.Add(new TutorialVideoBehaviour());
        animator.stateLengths[type] = 4f;
        EngineHost.Frame(0.1f);
        return video;
    }

    [Fact]
    public void VideoTutorialUnlocksSkipAfterTheClipAndGivesTheLevelBoosterOnce()
    {
        startApp();
        string dataPath = Application.persistentDataPath;
        // Analytics records go under this folder, so the test swaps in its own empty one and
        // deletes it in the finally block.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "dialogtests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        try
        {
            PlayerPrefs.SetInt("PlayerData_TopUnlockLevel", 10);
            Transform video = showVideoPop(10, "fish");
            var skip = video.Find("Dialog/ButtonUnlock").GetComponent<UIButton>();
            Assert.True(skip.gameObject.activeSelf);
            Assert.False(skip.isEnabled);
            Assert.True(video.Find("Dialog/ButtonUnlock/Label_grey").gameObject.activeSelf);

            // 0.1 s from showVideoPop plus 3.7 s makes 3.8 s, still short of the 4 s clip; the
            // next 0.5 s reaches 4.3 s and unlocks the skip button.
            EngineHost.Run(3.7f, 0.1f);
            Assert.False(skip.isEnabled);
            EngineHost.Run(0.5f, 0.1f);
            Assert.True(skip.isEnabled);
            Assert.True(video.Find("Dialog/ButtonUnlock/Label").gameObject.activeSelf);

            skip.gameObject.SendMessage("OnClick");
            EngineHost.Frame(0.1f);
            Assert.Equal(1, PlayerPrefs.GetInt("PlayerData_Item_booster_slingshot"));
            Assert.Equal("", TutorialHandler.instance.getCurrentTutorial());

            // A second showing and skip of the same level must not raise the booster count above
            // 1.
            video = showVideoPop(10, "fish");
            EngineHost.Run(4.5f, 0.1f);
            video.Find("Dialog/ButtonUnlock").gameObject.SendMessage("OnClick");
            Assert.Equal(1, PlayerPrefs.GetInt("PlayerData_Item_booster_slingshot"));
            string[] records = FileTool.ReadFile(WELVINOFacade.queuePath).Trim().Split('\n');
            // Across both showings the queue holds exactly two records, the show and then the
            // skip, each tagged with level 10.
            Assert.Equal(2, records.Length);
            Assert.Contains("in_game_video_show_10", records[0]);
            Assert.Contains("in_game_video_skip_10", records[1]);
        }
        finally
        {
            Directory.Delete(Application.persistentDataPath, true);
            Application.persistentDataPath = dataPath;
        }
    }

    [Fact]
    public void VideoTutorialOnLevel16HalvesTheWaitAndOnOlderLevelsSkipsAtOnce()
    {
        startApp();
        // A returning player: the week plan this start offers shows no first-time arrow over the video.
        PlayerPrefs.SetInt("on_daily_reward_activity_start", 0);
        PlayerPrefs.SetInt("PlayerData_TopUnlockLevel", 16);
        var skip = showVideoPop(16, "star").Find("Dialog/ButtonUnlock").GetComponent<UIButton>();
        // On level 16 the 4 s clip unlocks after half of it: still locked at 0.1 + 1.7 = 1.8 s,
        // unlocked by 2.3 s.
        EngineHost.Run(1.7f, 0.1f);
        Assert.False(skip.isEnabled);
        EngineHost.Run(0.5f, 0.1f);
        Assert.True(skip.isEnabled);
        // The first pop is cleared and a frame run so that the name lookup in showVideoPop finds
        // the new pop, not this one.
        TutorialHandler.instance.clearAllTutorial();
        EngineHost.Frame(0.1f);

        PlayerPrefs.SetInt("PlayerData_TopUnlockLevel", 30);
        // Level 29 is below the top unlocked level of 30, so skip is enabled at once and clicking
        // it grants no free-swap booster.
        skip = showVideoPop(29, "sugar").Find("Dialog/ButtonUnlock").GetComponent<UIButton>();
        Assert.True(skip.isEnabled);
        skip.gameObject.SendMessage("OnClick");
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerData_Item_booster_free_swap"));
    }
}
