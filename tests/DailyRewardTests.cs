/*
 * Drives the daily reward dialogs through a full app start. Campaign state on GameServer is
 * changed first, startApp then creates the AppManager for a player at unlock level 20, and run
 * advances frames until dialogs appear. The helpers find dialogs by GameObject name, give null
 * when none is open, and read private fields through field<> to check cards, buttons and labels.
 * The tests cover week-plan claims, gift box tiers, a missed day, the tutorial arrow, the sign-in
 * dialog, an unreachable server and an already-claimed day.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class DailyRewardTests : GameTest
{
    /// <summary>A player past the campaign's level 13 starts the game.</summary>
    static void startApp()
    {
        // Level 20 is set before the AppManager exists. The last test shows that level 13 opens
        // nothing.
        PlayerPrefs.SetInt("PlayerData_TopUnlockLevel", 20);
        new GameObject("AppManager").AddComponent<AppManager>();
    }

    static int items(string id)
    {
        // The inventory count as stored, or 0 for an item never granted.
        return PlayerPrefs.GetInt("PlayerData_Item_" + id, 0);
    }

    static DialogDailyReward weekPlan()
    {
        GameObject go = GameObject.Find("DialogDailyReward");
        return go == null ? null : go.GetComponent<DialogDailyReward>();
    }

    static string cardSprite(DialogDailyReward dialog, int day)
    {
        // day is 1-based. The base sprite shows the card's state: claim_btn when claimable,
        // back_futurereward for a later day, back_pastreward once claimed.
        var card = field<List<GameObject>>(dialog, "m_listCardGORef")[day - 1];
        return card.transform.Find("m_baseSprite").GetComponent<UISprite>().spriteName;
    }

    static string messageBox()
    {
        GameObject go = GameObject.Find("DialogMessageBox");
        // The label text, which the tests compare with keys such as connect_internet_reminder and
        // Error_1000.
        return go == null ? null : go.transform.Find("labelStr").GetComponent<UILabel>().text;
    }

    [Fact]
    public void StartOpensTheWeekPlanAndTodaysClaimCreditsAcornsOnlyOnce()
    {
        startApp();
        run(0.5f);

        DialogDailyReward dialog = weekPlan();
        Assert.NotNull(dialog);
        var proxy = DailyRewardProxy.GetInstance();
        Assert.Equal(7, field<List<GameObject>>(dialog, "m_listCardGORef").Count);
        Assert.Equal(RewardCardStatus.Claimable, proxy.listCardsData[0].status);
        Assert.Equal("claim_btn", cardSprite(dialog, 1));
        Assert.Equal("back_futurereward", cardSprite(dialog, 2));

        int gold = PlayerData.Gold;
        dialog.OnClaimTodayReward();
        run(0.1f);
        Assert.Equal(gold + 10, PlayerData.Gold);
        Assert.Equal(RewardCardStatus.Claimed, proxy.listCardsData[0].status);
        Assert.Equal("back_pastreward", cardSprite(dialog, 1));
        Assert.Contains("\"daily_reward\":\"day1\"", FileTool.ReadFile(WELVINOFacade.queuePath));

        // The server refuses a second claim; the message shows at once over the week plan.
        dialog.OnClaimTodayReward();
        run(0.1f);
        Assert.Equal(gold + 10, PlayerData.Gold);
        Assert.Equal("connect_internet_reminder", messageBox());
        Assert.True(dialog.gameObject.activeSelf);
    }

    [Fact]
    public void AfterThreeClaimedDaysTheGiftBoxGrantsItsTierOnceAndShowsTheContents()
    {
        var campaign = GameServer.dailyCampaign(UserProxy.inst.uid);
        // Moving the start back two days, with days 1 and 2 claimed, makes today day 3. The box
        // button therefore stays disabled until today's claim completes three days.
        campaign.start -= 2 * GameServer.DAY;
        campaign.claimedDays.Add(1);
        campaign.claimedDays.Add(2);
        startApp();
        run(0.5f);
        DialogDailyReward dialog = weekPlan();
        PanelGiftBox box = field<PanelGiftBox>(dialog, "m_panelGiftBox");
        UIButton boxButton = field<UIButton>(box, "m_claimButton");
        Assert.False(boxButton.isEnabled);
        // The prefab's three gift slots, which no placeholder draws.
        var anim = field<GiftBoxAnimController>(box, "m_boxAnimController");
        // GiftSlot is a private nested type. Three slots, each with a sprite and a label, are
        // built by reflection and stored in the private m_GiftSlots array before the claim fills
        // them.
        Type slotType = typeof(GiftBoxAnimController).GetNestedType("GiftSlot", BindingFlags.NonPublic);
        Array slots = Array.CreateInstance(slotType, 3);
        for (int i = 0; i < 3; i++)
        {
            object slot = Activator.CreateInstance(slotType);
            slotType.GetField("rewardSprite").SetValue(slot, new GameObject("slot" + i).AddComponent<UISprite>());
            slotType.GetField("rewardAmount").SetValue(slot, new GameObject("amount" + i).AddComponent<UILabel>());
            slots.SetValue(slot, i);
        }
        typeof(GiftBoxAnimController).GetField("m_GiftSlots", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(anim, slots);

        dialog.OnClaimTodayReward();
        run(0.1f);
        Assert.True(boxButton.isEnabled);

        int gold = PlayerData.Gold;
        int swirls = items("booster_swirl");
        // The first tier gives 30 gold and one swirl booster. The button disables at once, and the
        // box reports that the dialog must not close yet.
        box.OnClaimAccumulationReward();
        run(0.1f);
        Assert.Equal(gold + 30, PlayerData.Gold);
        Assert.Equal(swirls + 1, items("booster_swirl"));
        Assert.False(boxButton.isEnabled);
        Assert.True(box.shouldBlockDialogExit);
        Assert.Equal("acorns", ((UISprite)slotType.GetField("rewardSprite").GetValue(slots.GetValue(0))).spriteName);
        Animator animator = field<Animator>(anim, "m_animator");
        Assert.Contains(Animator.StringToHash("trigger_Open"), animator.triggers);

        // After 1.1 seconds the contents panel shows two cards, the first labelled ×30. Closing it
        // fires the switch animation with the box colour set to blue, and the button stays
        // disabled.
        run(1.1f);
        GameObject contents = GameObject.Find("PanelGiftBoxContents");
        Assert.NotNull(contents);
        var cards = contents.GetComponentsInChildren<GiftBoxContentCard>();
        Assert.Equal(2, cards.Length);
        Assert.Equal("×30", field<UILabel>(cards[0], "m_rewardAmount").text);
        contents.GetComponent<MonoDialog>().onClose();
        run(0.1f);
        Assert.False(boxButton.isEnabled);
        Assert.Contains(Animator.StringToHash("trigger_Switch"), animator.triggers);
        Assert.Equal((int)GiftBoxColor.blue, animator.GetInteger(Animator.StringToHash("int_BoxColorEnum")));

        // The next tier needs seven days: the server refuses it.
        box.OnClaimAccumulationReward();
        run(0.1f);
        Assert.Equal(gold + 30, PlayerData.Gold);
        // Unlike the refusal in the first test, which shows over the open week plan, this error
        // appears only once the dialog is closed.
        dialog.onClose();
        Assert.Equal("Error_1000", messageBox());
    }

    [Fact]
    public void PastADaysWindowItIsMissedAndTheNextDaysBoosterCanBeClaimed()
    {
        // Day 1 closes about two seconds from now.
        var campaign = GameServer.dailyCampaign(UserProxy.inst.uid);
        campaign.start = GameServer.nowUtc() - GameServer.DAY + 2;
        startApp();
        run(0.5f);
        DialogDailyReward dialog = weekPlan();
        var proxy = DailyRewardProxy.GetInstance();
        Assert.Equal(1, proxy.m_curDay);

        // The loop follows the real clock, sleeping between short frames for at most five seconds.
        // If day 2 never comes, the assertion below fails instead of the test hanging.
        DateTime until = DateTime.UtcNow.AddSeconds(5);
        while (proxy.m_curDay == 1 && DateTime.UtcNow < until)
        {
            Thread.Sleep(100);
            EngineHost.Frame(0.05f);
        }
        Assert.Equal(2, proxy.m_curDay);
        // Day 1 turns Missed without a claim, and day 2 becomes claimable; its reward is one swirl
        // booster.
        Assert.Equal(RewardCardStatus.Missed, proxy.listCardsData[0].status);
        Assert.Equal(RewardCardStatus.Claimable, proxy.listCardsData[1].status);
        Assert.Equal("claim_btn", cardSprite(dialog, 2));

        int swirls = items("booster_swirl");
        dialog.OnClaimTodayReward();
        run(0.1f);
        Assert.Equal(swirls + 1, items("booster_swirl"));
        Assert.Equal("back_pastreward", cardSprite(dialog, 2));
    }

    [Fact]
    public void TheCampaignsFirstOfferPointsTheTutorialArrowAtTheClaimButtonUntilItIsClickedAndNotAgain()
    {
        startApp();
        run(0.5f);
        DialogDailyReward dialog = weekPlan();
        UIButton button = field<UIButton>(dialog, "m_floatingButton");
        // The FTUE flag is already off once the tutorial is running, and the arrow sits at the
        // claim button's x.
        Assert.False(DailyRewardProxy.GetInstance().shouldTriggerFTUE);
        Assert.Equal("daily_reward", TutorialHandler.instance.getCurrentTutorial());
        var pop = GameObject.Find("TutorialPop(Clone)").GetComponent<TutorialPopForDailyReward>();
        Assert.Equal(button.transform.position.x, pop.transform.Find("arrowSprite").position.x);

        // One short frame after the click is enough for the pop to be gone and the current
        // tutorial to be empty.
        button.gameObject.SendMessage("OnClick");
        EngineHost.Frame(0.02f);
        Assert.True(pop == null);
        Assert.Equal("", TutorialHandler.instance.getCurrentTutorial());

        // The next start offers the week plan again, without the arrow.
        EngineHost.Quit();
        EngineHost.Reset();
        startApp();
        run(0.5f);
        Assert.NotNull(weekPlan());
        Assert.Equal("", TutorialHandler.instance.getCurrentTutorial());
    }

    /// <summary>The start, the week plan closed, then the sign-in dialog opened as its button would.</summary>
    static DialogDailyReardNew openSignIn()
    {
        startApp();
        run(0.5f);
        weekPlan().onClose();
        // The cast needs showDialog to return a DialogDailyReardNew for that name. The 0.2 seconds
        // of frames come before any field is read.
        var dialog = (DialogDailyReardNew)DialogManager.inst.showDialog("DialogDailyReardNew");
        run(0.2f);
        return dialog;
    }

    [Fact]
    public void SignInDialogShowsTheGroupClaimsTodayAndThenItsButtonCloses()
    {
        var dialog = openSignIn();
        var cards = field<List<GameObject>>(dialog, "m_rewardObjs");
        Assert.Equal(7, cards.Count);
        Assert.Equal("acorns_new", cards[0].transform.Find("m_rewardSprite1").GetComponent<UISprite>().spriteName);
        Assert.Equal("booster_swirl", cards[1].transform.Find("m_rewardSprite1").GetComponent<UISprite>().spriteName);
        UILabel buttonText = field<UILabel>(dialog, "m_clainText");
        Assert.Equal("Daily_reward_claim_btn", buttonText.text);

        int gold = PlayerData.Gold;
        // The first click claims day 1 of group 1, worth 5 gold and no items. The second click
        // only closes the dialog and adds nothing.
        dialog.OnClickBtn();
        run(0.1f);
        Assert.Equal(gold + 5, PlayerData.Gold);
        BIEventData checkIn = Assert.Single(queued("check_in"));
        Assert.Equal(new object[] { "1", "1", "5" }, new[] { checkIn.getProperty("properties/section"), checkIn.getProperty("properties/day"), checkIn.getProperty("properties/m_current_received") });
        Assert.Empty((System.Collections.IList)checkIn.getProperty("properties/c_items_received"));
        Assert.Equal(RewardCardStatus.Claimed, DailyRewardProxyNew.getInstance().GetRewards(RewarGroup.Group_1)._rewardList[0]._status);
        Assert.Equal("Daily_reward_close_btn", buttonText.text);

        dialog.OnClickBtn();
        run(0.1f);
        Assert.True(dialog == null);
        Assert.Equal(gold + 5, PlayerData.Gold);
    }

    [Fact]
    public void AfterAFailedSignInATapOnTodaysCardSendsOneClaim()
    {
        var dialog = openSignIn();
        var today = field<List<GameObject>>(dialog, "m_rewardObjs")[0].GetComponent<DailyRewardBtn>();
        // The first tap fails while the server is down. The handler is attached only afterwards,
        // so it counts refusals of the second tap alone.
        GameServer.reachable = false;
        today.OnClickBtn();
        run(0.1f);
        GameServer.reachable = true;
        int refused = 0;
        Action onRefused = () => refused++;
        DailyRewardProxyNew.getInstance().OnSignUpFailAction += onRefused;
        try
        {
            today.OnClickBtn();
            run(0.1f);
        }
        finally { DailyRewardProxyNew.getInstance().OnSignUpFailAction -= onRefused; }
        Assert.Single(queued("check_in"));
        Assert.Equal(0, refused);
    }

    [Fact]
    public void AnUnreachableServerOpensNothingAtTheStartAndTheWeekPlanShowsTheConnectionMessage()
    {
        // With the server down before the start, no week plan opens. Opening it by hand then shows
        // the message with no loading icon and no cards.
        GameServer.reachable = false;
        startApp();
        run(0.5f);
        Assert.Null(weekPlan());

        DialogManager.inst.showDialog("DialogDailyReward");
        run(0.5f);
        DialogDailyReward dialog = weekPlan();
        Assert.True(field<GameObject>(dialog, "m_message").activeSelf);
        Assert.False(field<GameObject>(dialog, "m_loadingIcon").activeSelf);
        Assert.Empty(field<List<GameObject>>(dialog, "m_listCardGORef"));
    }

    [Fact]
    public void TheStartOpensNothingAtLevel13OrWhenTodayIsClaimed()
    {
        startApp();
        // Set after the AppManager is created but before any frame runs, so the level is read
        // during those frames; at 13 nothing opens.
        PlayerPrefs.SetInt("PlayerData_TopUnlockLevel", 13);
        run(0.5f);
        Assert.Null(weekPlan());

        // After the reset, marking day 1 claimed before the next start leaves today already done.
        // Neither the week plan nor a message box then appears.
        EngineHost.Reset();
        GameServer.dailyCampaign(UserProxy.inst.uid).claimedDays.Add(1);
        startApp();
        run(0.5f);
        Assert.Null(weekPlan());
        Assert.Null(messageBox());
    }
}
