/*
 * Checks the analytics records the game queues: session and new-user records across repeated
 * starts and data folders, the header and player resources on reward records, payment amounts that
 * do not depend on culture, funnel keys tied to transaction ids, A/B test tags and booster
 * payloads. Most tests read queued records through queued(), reaching nested values by slash paths
 * with getProperty. The payment test switches the thread culture, so the culture saved at
 * construction is put back in Dispose after the base cleanup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class AnalyticsTests : GameTest
{
    /// <summary>
    /// xUnit builds one instance per test, so this holds the culture from before the test body ran.
    /// Restoring it keeps a de-DE culture from reaching later tests on the same thread.
    /// </summary>
    readonly CultureInfo m_savedCulture = Thread.CurrentThread.CurrentCulture;

    public override void Dispose()
    {
        base.Dispose();
        Thread.CurrentThread.CurrentCulture = m_savedCulture;
    }

    static Hashtable resource(BIEventData record, int index)
    {
        // Returns entry index of the player_resources list inside properties/c1. In the reward
        // test entry 0 is lives, and entry 1 carries 100, the gold set at the start.
        return (Hashtable)((IList)record.getProperty("properties/c1/player_resources"))[index];
    }

    [Fact]
    public void TheExampleQueuesSessionRecordsAndNewUserOnlyOnTheFirstStart()
    {
        // Two starts on the same data folder. Only the first may add new_user, so the expected
        // sequence is three records, then two.
        Program.Run(0.5f, 0.1f);
        Program.Run(0.5f, 0.1f);

        var events = queued().Select(r => (string)r.getProperty("event")).ToArray();
        Assert.Equal(new[] { "session_start", "new_user", "session_end", "session_start", "session_end" }, events);
        var first = queued()[0];
        Assert.Equal(BISessionModule.session, first.getProperty("session_id"));
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, first.getProperty("properties/android_id"));
    }

    [Fact]
    public void TheExampleKeepsNewUserAndTheInstallTimeInTheDataFolderItRunsOn()
    {
        Program.Run(0.5f, 0.1f);
        // Read after the first start, so the final check shows that the third start, back in
        // m_dir, kept the stored install time instead of taking a new one.
        int installTime = WELVINOConfig.InstallTime;
        Application.persistentDataPath = Path.Combine(m_dir, "other device");
        Program.Run(0.5f, 0.1f);
        Assert.Single(queued("new_user"));

        Application.persistentDataPath = m_dir;
        Program.Run(0.5f, 0.1f);
        Assert.Single(queued("new_user"));
        // Two session_start records, not three, and still one new_user: a folder that has started
        // once before is not treated as a first start again.
        Assert.Equal(2, queued("session_start").Count);
        Assert.Equal(installTime, WELVINOConfig.InstallTime);
    }

    [Fact]
    public void RewardRecordsCarryTheHeaderAndTheResourcesBeforeTheEvent()
    {
        PlayerData.setGold(100);
        PlayerPrefs.SetInt("LivesDataUtil_Lives", 2);
        // With R the recovery period, the timestamp is R plus 60 seconds old. One life is
        // therefore back (2 becomes 3, the lives amount checked below) and 60 seconds of the next
        // period have passed. The range 2R-70 to 2R-60 leaves ten seconds for the clock to move.
        PlayerPrefs.SetInt("LivesDataUtil_LivesTs", DateUtils.ConvertDateTimeInt(DateTime.Now) - LivesDataUtil.LIFE_RECOVER_SECONDS - 60);
        Assert.InRange(LivesDataUtil.getTimeToBeFull(), 2 * LivesDataUtil.LIFE_RECOVER_SECONDS - 70, 2 * LivesDataUtil.LIFE_RECOVER_SECONDS - 60);

        WELVINOFacade.reportEvent(new WELVINODailyRewardEventData(3));
        var items = new Hashtable { { "acorns", 50 }, { "booster_swirl", "2" } };
        // Section and day go in as ints and come out as strings. The acorns item becomes
        // m_current_received "50", and only the booster is listed in c_items_received, its string
        // amount "2" read as the number 2.
        WELVINOFacade.reportEvent(new WELVINOCheckInEventData(new Hashtable { { "remainAcorns", 150 }, { "section", 1 }, { "day", 2 }, { "items", items } }));

        var daily = queued()[0];
        Assert.Equal("daily_reward", daily.getProperty("event"));
        Assert.Equal("day3", daily.getProperty("properties/daily_reward"));
        Assert.Equal("2.0", daily.getProperty("data_version"));
        Assert.Equal(WELVINOConfig.Session, daily.getProperty("session_id"));
        // Numbers read back from queued records are long, since a boxed int would not equal them;
        // hence the cast and the L suffixes.
        Assert.Equal((long)WELVINOConfig.InstallTime, daily.getProperty("properties/install_ts"));
        Assert.Equal("en", daily.getProperty("properties/lang"));
        Assert.Equal("lives", resource(daily, 0)["resource_id"]);
        Assert.Equal(3L, resource(daily, 0)["resource_amount"]);
        Assert.Equal(100L, resource(daily, 1)["resource_amount"]);

        var checkIn = queued()[1];
        Assert.Equal("check_in", checkIn.getProperty("event"));
        Assert.Equal("1", checkIn.getProperty("properties/section"));
        Assert.Equal("2", checkIn.getProperty("properties/day"));
        Assert.Equal("50", checkIn.getProperty("properties/m_current_received"));
        var received = (IList)checkIn.getProperty("properties/c_items_received");
        Assert.Single(received);
        Assert.Equal("booster_swirl", ((Hashtable)received[0])["d_item_id"]);
        Assert.Equal(2L, ((Hashtable)received[0])["m_item_amount"]);
    }

    [Fact]
    public void PaymentAmountHasTwoDecimalsAndTheFunnelIsKeyedByTheTransaction()
    {
        // German formatting writes a decimal comma, so "5.00" shows the amount is formatted the
        // same under any culture, with 4.999 rounded to two places.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        string first = PaymentMgr.inst.GenerateTransactionId();
        BIUtils.reportIAPFunnelOpenPanelEvent("pack_1", "Pack 1");
        BIUtils.reportIAPFunnelClickBuyPanelEvent("pack_1", "Pack 1");
        var payment = new WELVINOPaymentEventData("GooglePlay", "order-1", 4.999f, "USD", "pack_1", "acorns", 100);
        string second = PaymentMgr.inst.GenerateTransactionId();
        BIUtils.reportIAPFunnelOpenPanelEvent("pack_2", "Pack 2");

        Assert.Equal("5.00", payment.getProperty("properties/amount"));
        Assert.Equal(first, payment.getProperty("properties/iap_funnel_key"));
        var funnel = queued();
        Assert.Equal(new[] { "open_panel", "click_buy_panel", "open_panel" }, funnel.Select(r => r.getProperty("properties/event_type")));
        // Each funnel record takes the id generated most recently before it. The two events after
        // the first call share that id, and the one after the second call gets the new id.
        Assert.Equal(new[] { first, first, second }, funnel.Select(r => r.getProperty("properties/iap_funnel_key")));
        Assert.NotEqual(first, second);
    }

    [Fact]
    public void AbTestTaggingListsOnlyExperimentsWithAConfig()
    {
        Directory.CreateDirectory(Path.Combine(m_dir, "res"));
        // exp_b has a group but no config, so only exp_a may appear. Its online value "1" is
        // expected back as the boolean true.
        File.WriteAllText(Path.Combine(m_dir, "res", "ABTest.txt"),
            "{\"groups\": {\"exp_a\": \"B\", \"exp_b\": \"A\"}, \"configs\": {\"exp_a\": {\"online\": \"1\", \"wingroup\": \"B\"}}}");
        Resources.root = Path.Combine(m_dir, "res");

        var data = IxneLixBI.inst.CreateNewEvent("daily_reward");
        IxneLixBI.inst.Add(data, true);

        var tests = (IList)((Hashtable)data["collections"])["ab_tests"];
        var entry = (Hashtable)Assert.Single(tests);
        Assert.Equal("exp_a", entry["ab_experiment"]);
        Assert.Equal("B", entry["ab_variant"]);
        Assert.Equal(true, entry["ab_online"]);
        Assert.Equal("B", entry["ab_wingroup"]);
        Assert.Equal("daily_reward", queued()[0].getProperty("event"));

        File.WriteAllText(Path.Combine(m_dir, "res", "ABTest.txt"), "{\"groups\": {\"exp_b\": \"A\"}, \"configs\": {}}");
        Resources.root = Path.Combine(m_dir, "res");
        // Run again on the same data with no experiment configured, append removes the earlier
        // ab_tests list instead of leaving it in place.
        FruitScootABTest.append(data);
        Assert.False(((Hashtable)data["collections"]).ContainsKey("ab_tests"));
    }

    [Fact]
    public void BoosterPayloadListsSpentReceivedAndBoughtBoosters()
    {
        var pre = new Hashtable();
        // The first and third flags are set, so the spent list holds swirl, then butterfly. The
        // false second flag adds nothing.
        FruitScootBooster.appendPre(pre, new PowerUpPack(true, false, true));
        var preSpent = (ArrayList)((Hashtable)pre["collections"])["items_spent"];
        Assert.Equal(new[] { "booster_swirl", "booster_butterfly" }, preSpent.Cast<Hashtable>().Select(h => h["item_id"]));

        FruitScootBooster.add("x");
        FruitScootBooster.add("x");
        // Two calls for x add up to 2, and y is added 3 at once, giving amounts 2 and 3 in that
        // order.
        FruitScootBooster.add("y", 3);
        var inGame = new Hashtable();
        FruitScootBooster.appendInGame(inGame);
        var spent = (ArrayList)((Hashtable)inGame["collections"])["items_spent"];
        Assert.Equal(new object[] { 2, 3 }, spent.Cast<Hashtable>().Select(h => h["item_amount"]));
        var later = new Hashtable();
        // A second appendInGame finds no items_spent, so the first call used up the counts.
        FruitScootBooster.appendInGame(later);
        Assert.False(((Hashtable)later["collections"]).ContainsKey("items_spent"));

        var buy = new Hashtable { { "properties", new Hashtable() } };
        FruitScootBooster.appendGetBooster(buy, "booster_swirl", 1);
        FruitScootBooster.appendBuyBooster(buy, "booster_bubble_striped", 2, 40);
        var collections = (Hashtable)buy["collections"];
        // appendBuyBooster marks the payload as a purchase. Both calls add to the same
        // items_received list, and the 40 is recorded as resource spent; these amounts are ints,
        // unlike the long values read from queued records.
        Assert.Equal("buy_booster", ((Hashtable)buy["properties"])["transaction_type"]);
        Assert.Equal(new object[] { 1, 2 }, ((ArrayList)collections["items_received"]).Cast<Hashtable>().Select(h => h["item_amount"]));
        Assert.Equal(40, ((Hashtable)((ArrayList)collections["resource_spent"])[0])["resource_amount"]);
    }
}
