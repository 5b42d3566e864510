using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets a fresh AppManager.
    /// </summary>
    public StoreTests()
    {
        new GameObject("AppManager").AddComponent<AppManager>();
        // The store starts, and the billing plug-in answers that billing is supported.
        EngineHost.Run(0.04f, 0.02f);
    }

    public override void Dispose()
    {
        // Selected boosters and unlimited lives are static state; left alone they would carry into
        // the next test.
        Inventory.inst.selectedBoosters.Clear();
        UnlimitedLivesUtil.endUnlimitedLives();
        base.Dispose();
    }

    static List<Hashtable> queuedTables()
    {
        // A missing queue file reads as no records.
        string text = FileTool.ReadFile(WELVINOFacade.queuePath) ?? string.Empty;
        // One JSON record per line; blank lines are dropped before decoding.
        return text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => (Hashtable)JSON.JsonDecode(l.Trim())).ToList();
    }

    /// <summary>
    /// Kept in a field because the same delegate must be passed to RemoveListener.
    /// </summary>
    Callback<int> m_onGold;

    /// <summary>Draws the acorn fly effects' arrival clip; the gold counts heard while m_onGold listens go in the list.</summary>
    List<int> drawAcornFlyAndHearGold()
    {
        foreach (string side in new[] { "effects/AcornFlyLeft", "effects/AcornFlyRight" })
        {
            var acorn = Resources.Load<GameObject>(side).GetComponent<AcornFlyEffect>();
            // The effect waits on its arrival clip; 0.2 s gives it a length to play out.
            field<Animation>(acorn, "acornArriveAnim").AddClip(new AnimationClip { length = 0.2f }, "AcornFly");
        }
        var heard = new List<int>();
        m_onGold = n => heard.Add(n);
        Messenger.AddListener("gold changed", m_onGold);
        return heard;
    }

    static int messageBoxes()
    {
        // The implicit bool conversion of a Unity object skips boxes already destroyed.
        return GOUtils.FindChild("Contain/DialogContainer", DialogManager.inst.uiRoot).transform.Cast<Transform>().Count(t => t.name == "DialogMessageBox" && t.gameObject);
    }

    /// <summary>Draws what the panel's prefab holds: its four clips and the popup's open and exit tweens.</summary>
    static void drawSuperSalePrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("dialog/BuySuperSalePanel");
        var panel = prefab.GetComponent<BuySuperSalePanel>();
        var animation = prefab.GetComponent<Animation>();
        foreach (string clip in new[] { "enter", "loading_off", "loading_on", "success" })
            animation.AddClip(new AnimationClip { length = 0.5f }, clip);
        var popup = field<GameObject>(panel, "purchasePopup");
        popup.AddComponent<DialogTweenScale>().status = DialogTweenStatus.OPEN;
        // One tween for opening the popup and one for closing it.
        popup.AddComponent<DialogTweenScale>().status = DialogTweenStatus.EXIT;
    }

    [Fact]
    public void SuperSaleUnpaidPurchaseEndsInTheFailedPopupWithoutAcorns()
    {
        drawSuperSalePrefab();
        // Asked for behind a message, the panel waits; at its turn another dialog still waits, so it gives way.
        DialogManager.inst.MessageBox("busy");
        MonoDialog waiting = DialogManager.inst.showDialog("BuySuperSalePanel");
        DialogManager.inst.showDialog("SoundDialog");
        GameObject.Find("DialogMessageBox").GetComponent<MonoDialog>().onClose();
        EngineHost.Frame(0.02f);
        // Unity's == makes a destroyed dialog compare equal to null.
        Assert.True(waiting == null);
        GameObject.Find("SoundDialog").GetComponent<MonoDialog>().onClose();

        var panel = (BuySuperSalePanel)DialogManager.inst.showDialog("BuySuperSalePanel");
        Assert.Equal("$4.99", panel.priceLabel.text);
        Assert.Equal("$9.99", panel.oldPriceLabel.text);
        panel.onClickBuy();
        EngineHost.Frame(0.02f);

        var popup = field<GameObject>(panel, "purchasePopup");
        Assert.True(popup.activeSelf);
        Assert.Equal("purchase_failed_desc", field<UILabel>(panel, "popupLabel").text);
        Assert.Equal(0, PlayerData.Gold);
        Assert.Equal(0, PlayerData.isPayer);

        // Closing the popup cancels the purchase timeout; a second tap tries again.
        panel.closePopup();
        // 1.1 s lets the exit finish; the further 10 s show the timeout no longer reopens the
        // popup.
        EngineHost.Run(1.1f, 0.1f);
        Assert.False(field<bool>(panel, "isPopUpShowing"));
        EngineHost.Run(10f, 0.5f);
        Assert.False(field<bool>(panel, "isPopUpShowing"));
        panel.onClose();
    }

    [Fact]
    public void SuperSalePaidPurchaseCreditsTheAcornsAndRecordsTheFunnel()
    {
        drawSuperSalePrefab();
        var heard = drawAcornFlyAndHearGold();
        var panel = (BuySuperSalePanel)DialogManager.inst.showDialog("BuySuperSalePanel");
        // Makes the billing plug-in pay the next purchase instead of failing it.
        Prime31.GoogleIAB.payNextPurchase();
        panel.onClickBuy();
        EngineHost.Frame(0.02f);

        Assert.Equal(400, PlayerData.Gold);
        Assert.Equal(1, PlayerData.isPayer);
        // 400 acorns bring unlimited lives.
        Assert.True(UnlimitedLivesUtil.unlimitedLivesState);
        Assert.True(UnlimitedLivesUtil.unlimitedLivesEndTime > Utils.getCurrentUtcSec());
        List<Hashtable> records = queuedTables();
        string key = PaymentMgr.inst.GetCurTransactionId();
        var funnel = records.Where(r => (string)r["event"] == "iap_funnel").Select(r => (Hashtable)r["properties"]).ToList();
        Assert.Equal(new[] { "open_panel", "click_buy_panel" }, funnel.Select(p => (string)p["event_type"]));
        // Funnel and payment records share the current transaction id as their key.
        Assert.All(funnel, p => Assert.Equal(key, p["iap_funnel_key"]));
        Hashtable payment = records.Single(r => (string)r["event"] == "payment");
        Assert.Equal(key, ((Hashtable)payment["properties"])["iap_funnel_key"]);
        var acorns = (Hashtable)((IList)((Hashtable)payment["collections"])["resource_received"])[0];
        // The JSON decoder yields long for whole numbers, so 400L, not 400.
        Assert.Equal(400L, acorns["resource_amount"]);

        // The success clip plays out, then the panel closes; the acorns fly to the map and the
        // counter hears of them once all have landed; the panel's later timeout finds it gone.
        EngineHost.Run(1f, 0.1f);
        Assert.True(panel == null);
        // Nothing is heard before the acorns land.
        Assert.Empty(heard);
        EngineHost.Run(10f, 0.1f);
        Messenger.RemoveListener("gold changed", m_onGold);
        Assert.Equal(new[] { 400 }, heard);
        Assert.Null(GameObject.Find("AcornFlyLeft(Clone)"));
        Assert.Equal(400, PlayerData.Gold);
    }

    [Fact]
    public void BoosterPromotionUsesAnOwnedBoosterAndBuysAMissingOneWithAcorns()
    {
        PlayerData.addItemBalance("booster_swirl", 1);
        var owned = (DialogPushItem)DialogManager.inst.showDialog("DialogPushItem", "booster_swirl");
        Assert.Equal("push_item_use", field<UILabel>(owned, "m_labelButtonText").text);
        owned.onButtonUseItemClicked();
        EngineHost.Frame(0.02f);
        Assert.True(owned == null);
        Assert.Equal(new[] { "booster_swirl" }, Inventory.inst.selectedBoosters.Select(b => b.itemType));

        PlayerData.setGold(30);
        var buy = (DialogPushItem)DialogManager.inst.showDialog("DialogPushItem", "booster_butterfly");
        Assert.Equal("push_item_buy", field<UILabel>(buy, "m_labelButtonText").text);
        Assert.Equal("20", field<UILabel>(buy, "m_labelBoosterPrice").text);
        buy.onButtonUseItemClicked();
        EngineHost.Frame(0.02f);
        Assert.True(buy == null);
        // The price of 20 is taken from 30, leaving 10.
        Assert.Equal(10, PlayerData.Gold);
        Assert.Equal(1, Inventory.inst.getItemAmount("booster_butterfly"));
        Assert.Contains("booster_butterfly", Inventory.inst.selectedBoosters.Select(b => b.itemType));
        Hashtable transaction = (Hashtable)queuedTables().Last()["properties"];
        Assert.Equal("buy_booster", transaction["d_action"]);
        Assert.Equal(20L, transaction["m_currency_spent"]);
    }

    [Fact]
    public void BoosterPromotionWithoutEnoughAcornsStaysAndTellsOncePerTap()
    {
        PlayerData.setGold(10);
        var dialog = (DialogPushItem)DialogManager.inst.showDialog("DialogPushItem", "booster_bubble_striped");
        // Each tap without enough acorns opens its own message box, so two taps give two.
        dialog.onButtonUseItemClicked();
        dialog.onButtonUseItemClicked();
        EngineHost.Frame(0.02f);

        Assert.True(dialog != null);
        Assert.Equal(10, PlayerData.Gold);
        Assert.Equal(0, Inventory.inst.getItemAmount("booster_bubble_striped"));
        Assert.Empty(Inventory.inst.selectedBoosters);
        Assert.Equal(2, messageBoxes());
        Assert.True(DialogManager.inst.uiRoot.GetComponentsInChildren<DialogMessageBox>().All(m => m.gameObject.activeSelf));
        dialog.onClose();
    }

    [Fact]
    public void UnlimitedLivesLastTheGivenHoursOrTwoAndEndKeepsTheEndTime()
    {
        double before = Utils.getCurrentUtcSec();
        UnlimitedLivesUtil.startUnlimitedLives(1.5f);
        // 1.5 hours is 5400 s; the upper bound allows a clock tick between the two reads.
        Assert.InRange(UnlimitedLivesUtil.unlimitedLivesEndTime - before, 5400.0, 5401.0);

        // Zero hours falls back to two: 7200 s.
        UnlimitedLivesUtil.startUnlimitedLives(0f);
        double end = UnlimitedLivesUtil.unlimitedLivesEndTime;
        Assert.InRange(end - before, 7200.0, 7201.0);
        Assert.True(PlayerData.GetUnlimitedLivesState());
        Assert.True(PlayerData.GetUnlimitedLivesUsed());
        Assert.Equal(end, PlayerData.GetUnlimitedLivesEndTime());

        UnlimitedLivesUtil.endUnlimitedLives();
        Assert.False(UnlimitedLivesUtil.unlimitedLivesState);
        Assert.Equal(end, UnlimitedLivesUtil.unlimitedLivesEndTime);
        Assert.True(UnlimitedLivesUtil.unlimitedLivesUsed);
        Assert.True(UnlimitedLivesUtil.isBoughtAcornGetUnlimit(400));
        Assert.False(UnlimitedLivesUtil.isBoughtAcornGetUnlimit(399));
        // endUnlimitedLives keeps the end time and the used flag, so they are reset here by hand.
        UnlimitedLivesUtil.unlimitedLivesEndTime = -1;
        UnlimitedLivesUtil.unlimitedLivesUsed = false;
    }

    [Fact]
    public void FreeAcornsAreGrantedOnceFlyToTheMapAndASecondClaimIsRefused()
    {
        var heard = drawAcornFlyAndHearGold();
        var dialog = (DialogFreeAcorn)DialogManager.inst.showDialog("DialogFreeAcorn", 5, true);
        Assert.Equal("x30", dialog.acornLabel.text);
        dialog.addFreeAcornAndReport();
        dialog.addFreeAcornAndReport();
        // The two calls grant nothing until frames run, and then only 30 acorns in all.
        Assert.Equal(0, PlayerData.Gold);
        EngineHost.Frame(0.02f);
        EngineHost.Frame(0.02f);

        Assert.Equal(30, PlayerData.Gold);
        Assert.Equal(1, PlayerData.freeAcorn);
        // One record through the older interface, one through the new: both name the 30 acorns.
        var rewards = queuedTables().Where(r => (string)r["event"] == "free_reward").ToList();
        Assert.Equal(2, rewards.Count);
        Assert.All(rewards, r => Assert.Equal(30L, ((Hashtable)r["properties"])["reward_acorns"]));
        Assert.False(dialog.gameObject.activeSelf);
        EngineHost.Run(10f, 0.1f);
        Messenger.RemoveListener("gold changed", m_onGold);
        Assert.Equal(new[] { 30 }, heard);
        Assert.True(dialog == null);

        var again = (DialogFreeAcorn)DialogManager.inst.showDialog("DialogFreeAcorn", 5, true);
        again.addFreeAcornAndReport();
        EngineHost.Frame(0.02f);
        EngineHost.Frame(0.02f);
        // The second claim leaves the gold at 30 and shows one message box.
        Assert.Equal(30, PlayerData.Gold);
        Assert.Equal(0, PlayerData.freeAcorn);
        Assert.Equal(1, messageBoxes());
    }
}
