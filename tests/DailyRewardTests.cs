using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class DailyRewardTests : IDisposable
{
    readonly string m_savedDataPath = Application.persistentDataPath;
    readonly string m_dir = Path.Combine(Path.GetTempPath(), "daily-" + Guid.NewGuid().ToString("N"));

    public DailyRewardTests()
    {
        EngineHost.Reset();
        GameServer.reset();
        Directory.CreateDirectory(m_dir);
        Application.persistentDataPath = m_dir;
    }

    public void Dispose()
    {
        // Dialogs let go of the proxies' handlers and the Messenger only as they are destroyed.
        foreach (var d in new[] { "DialogDailyReward", "DialogDailyReardNew", "PanelGiftBoxContents" })
        {
            GameObject go = GameObject.Find(d);
            if (go != null) go.GetComponent<MonoDialog>().onClose();
        }
        EngineHost.Frame(0.02f);
        EngineHost.Reset();
        GameServer.reset();
        Application.persistentDataPath = m_savedDataPath;
        Directory.Delete(m_dir, true);
    }

    /// <summary>A player past the campaign's level 13 starts the game.</summary>
    static void startApp()
    {
        PlayerPrefs.SetInt("PlayerData_TopUnlockLevel", 20);
        new GameObject("AppManager").AddComponent<AppManager>();
    }

    static void frames(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.05f) EngineHost.Frame(0.05f);
    }

    static T field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    static int items(string id)
    {
        return PlayerPrefs.GetInt("PlayerData_Item_" + id, 0);
    }

    static DialogDailyReward weekPlan()
    {
        GameObject go = GameObject.Find("DialogDailyReward");
        return go == null ? null : go.GetComponent<DialogDailyReward>();
    }

    static string cardSprite(DialogDailyReward dialog, int day)
    {
        var card = field<List<GameObject>>(dialog, "m_listCardGORef")[day - 1];
        return card.transform.Find("m_baseSprite").GetComponent<UISprite>().spriteName;
    }

    static string messageBox()
    {
        GameObject go = GameObject.Find("DialogMessageBox");
        return go == null ? null : go.transform.Find("labelStr").GetComponent<UILabel>().text;
    }

    [Fact]
    public void StartOpensTheWeekPlanAndTodaysClaimCreditsAcornsOnlyOnce()
    {
        startApp();
        frames(0.5f);

        DialogDailyReward dialog = weekPlan();
        Assert.NotNull(dialog);
        var proxy = DailyRewardProxy.GetInstance();
        Assert.Equal(7, field<List<GameObject>>(dialog, "m_listCardGORef").Count);
        Assert.Equal(RewardCardStatus.Claimable, proxy.listCardsData[0].status);
        Assert.Equal("claim_btn", cardSprite(dialog, 1));
        Assert.Equal("back_futurereward", cardSprite(dialog, 2));

        int gold = PlayerData.Gold;
        dialog.OnClaimTodayReward();
        frames(0.1f);
        Assert.Equal(gold + 10, PlayerData.Gold);
        Assert.Equal(RewardCardStatus.Claimed, proxy.listCardsData[0].status);
        Assert.Equal("back_pastreward", cardSprite(dialog, 1));
        Assert.Contains("\"daily_reward\":\"day1\"", FileTool.ReadFile(WELVINOFacade.queuePath));

        // The server refuses a second claim; the message waits behind the week plan.
        dialog.OnClaimTodayReward();
        frames(0.1f);
        Assert.Equal(gold + 10, PlayerData.Gold);
        Assert.True(DialogManager.inst.hasDialogToShow());
        dialog.onClose();
        Assert.Equal("connect_internet_reminder", messageBox());
    }
}
