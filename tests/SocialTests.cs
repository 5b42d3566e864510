/*
 * Opens the social dialogs (friend selector, invitations, all-levels share, leaderboard and cup
 * exchange) against FB and GameServer state set up by each test, and checks the rows they list,
 * what they send and how they end a failed load. Prefabs are loaded from Resources and given their
 * row prefabs and fields through setField before DialogManager shows them by name. Each test signs
 * in or seeds server data, opens a dialog, advances a few frames with frames() so replies arrive,
 * then drives it with SendMessage("OnClick") or its handler methods and asserts on its fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
    /// <summary>
    /// Every test starts with a fresh AppManager and one 0.02 s frame already run.
    /// </summary>
    public SocialTests()
    {
        new GameObject("AppManager").AddComponent<AppManager>();
        EngineHost.Frame(0.02f);
    }

    /// <summary>
    /// Loading icons in these tests go off only after a frame or two, so tests call this between
    /// acting and asserting.
    /// </summary>
    static void frames(int n)
    {
        for (int i = 0; i < n; i++) EngineHost.Frame(0.02f);
    }

    /// <summary>The prefabs nobody drew: the dialog's with its script, and the row prefab it names with the row's script.</summary>
    static T prefab<T>(string rowField, Type rowType) where T : MonoDialog
    {
        // The prefab is loaded as dialog/ plus the type name, for example
        // dialog/DialogCupExchange, and is changed itself before showDialog is asked for it by
        // name.
        T dialog = Resources.Load<GameObject>("dialog/" + typeof(T).Name).GetComponent<T>();
        // A null rowField, as for the leaderboard, leaves rows to be set separately with setRow.
        if (rowField != null) setRow(dialog, rowField, rowType);
        return dialog;
    }

    static void setRow(object owner, string rowField, Type rowType)
    {
        // Row prefabs are loaded from prefabs/ by type name, and the loaded GameObject is stored
        // in the owner's field named rowField.
        GameObject row = Resources.Load<GameObject>("prefabs/" + rowType.Name);
        row.GetComponent(rowType);
        setField(owner, rowField, row);
    }

    static List<string> rowNames(UITablePlus table)
    {
        // Each table item is cast to FriendItem and its name taken in table order; any other item
        // type would throw.
        return table.items.ConvertAll(i => ((FriendItem)i)._vo.name);
    }

    /// <summary>Opens the friend selector as the game does, its check box and send button wired as in its prefab.</summary>
    static DialogMultiFriendSelector openSelector<T>(FBRequestType type) where T : DialogMultiFriendSelector
    {
        T selector = prefab<T>("m_friendItemPrefab", typeof(FriendItem));
        var group = field<UITabGroup>(selector, "m_tabGroup");
        var tabs = new List<UIToggle>();
        for (int i = 0; i < 2; i++)
        {
            // The tab group must have children named Tab0 and Tab1; otherwise Find returns null
            // and this line throws.
            GameObject tab = group.transform.Find("Tab" + i).gameObject;
            tab.GetComponent<UISprite>();
            tabs.Add(tab.GetComponent<UIToggle>());
        }
        // The two toggles go to the group in order, with group numbering and the selector's
        // multi-tab flag on, so that Tab1 can later switch the list.
        setField(group, "m_tabs", tabs);
        setField(group, "m_useGroupNumber", true);
        setField(selector, "m_hasMultiTabs", true);
        // The request type's integer value is passed as the dialog's argument.
        var dialog = (DialogMultiFriendSelector)DialogManager.inst.showDialog(typeof(T).Name, (int)type);
        // The handlers are added to the shown dialog, so a change of the select-all toggle and a
        // click on the send button reach it.
        EventDelegate.Add(field<UIToggle>(dialog, "m_allCheckBox").onChange, dialog.OnToggleValueChanged);
        EventDelegate.Add(field<UIButton>(dialog, "m_sendButton").onClick, dialog.OnSendButtonDown);
        return dialog;
    }

    [Fact]
    public void FriendRequestListsTheUnaskedFriendsByNameSearchesByWordAndSendsIdsAndTokensWithTheZone()
    {
        FB.signIn("me");
        FB.addFriend("f1", "Zoe Black", false);
        FB.addFriend("f2", "anna Maria", false);
        FB.addFriend("f3", "Bob Hanna", true);
        FB.addFriend("f4", "Carl", false);
        FB.addFriend("f5", "Dan", true);
        // The last argument of addFriend marks a friend who plays: they are sent by id, the rest
        // by token_ plus id. In the SendLives history, token_f4 was asked a minute ago, so Carl is
        // left out, and f5 was asked two exclusion windows ago, so Dan is listed again.
        var asked = new Hashtable { { ((int)FBRequestType.SendLives).ToString(), new Hashtable { { "token_f4", Utils.getCurrentUtcSec() - 60 }, { "f5", Utils.getCurrentUtcSec() - 2 * FBProxy.EXCLUDE_SECONDS } } } };
        PlayerData.ExcludedIDs = asked;

        var dialog = openSelector<DialogRequestAllFriends>(FBRequestType.SendLives);
        var table = field<UITablePlus>(dialog, "m_friendTable");
        var send = field<UIButton>(dialog, "m_sendButton");
        Assert.True(field<GameObject>(dialog, "m_loadingIcon").activeSelf);
        // A tap on send before the list has arrived sends nothing.
        send.gameObject.SendMessage("OnClick");
        Assert.Empty(FB.requests);

        frames(2);
        Assert.False(field<GameObject>(dialog, "m_loadingIcon").activeSelf);
        // Carl is excluded, and names sort without regard to case, so anna Maria comes before Bob
        // Hanna.
        Assert.Equal(new[] { "anna Maria", "Bob Hanna", "Dan", "Zoe Black" }, rowNames(table));
        Assert.True(table.items.TrueForAll(i => ((FriendItem)i)._vo.isSelected));

        var search = field<UIInput>(dialog, "m_searchBar");
        // ann is found inside Hanna as well as anna, but a m matches nothing even though anna
        // Maria has words starting with a and m; a blank search shows all four again, none of them
        // still selected.
        search.value = "ann";
        dialog.OnSearchingFilterChanged();
        Assert.Equal(new[] { "anna Maria", "Bob Hanna" }, rowNames(table));
        search.value = "a m";
        dialog.OnSearchingFilterChanged();
        Assert.Empty(table.items);
        search.value = " ";
        dialog.OnSearchingFilterChanged();
        Assert.Equal(4, table.items.Count);
        Assert.False(table.items.Exists(i => ((FriendItem)i)._vo.isSelected));

        // A tap on a row selects it; select-all turns on only when every row is.
        table.items[0].gameObject.SendMessage("OnClick");
        Assert.False(field<UIToggle>(dialog, "m_allCheckBox").value);
        field<UIToggle>(dialog, "m_allCheckBox").value = true;
        Assert.True(table.items.TrueForAll(i => ((FriendItem)i)._vo.isSelected));

        send.gameObject.SendMessage("OnClick");
        frames(1);
        Assert.True(dialog == null);
        Assert.Single(FB.requests);
        // Players come first in list order (Bob f3, Dan f5), then the others (anna, Zoe) as
        // tokens.
        Assert.Equal(new[] { "f3", "f5", "token_f2", "token_f1" }, (string[])FB.requests[0]["to"]);
        var data = (Hashtable)JSON.JsonDecode((string)FB.requests[0]["data"]);
        Assert.Equal(4L, data["type"]);
        Assert.Equal(1L, data["data"]);
        Assert.Equal("fb_request_message_SendLives", FB.requests[0]["message"]);
        var excluded = (Hashtable)PlayerData.ExcludedIDs[((int)FBRequestType.SendLives).ToString()];
        // Two earlier entries plus four sent would be six, but f5 is written over, leaving five.
        Assert.Equal(5, excluded.Count);
        // One message_sent event is queued per recipient, in the same order.
        Assert.Equal(new[] { "f3", "f5", "token_f2", "token_f1" }, queued("message_sent").ConvertAll(r => (string)r.getProperty("properties/recipient_user_id")));

        // Asked again: the friends just asked are left out; the in-game tab lists the players only.
        FB.addFriend("f6", "Eve", true);
        FB.addFriend("f7", "Fay", false);
        // Everyone asked a moment ago is left out, as is Carl, leaving the new Eve and Fay; on
        // Tab1 only Eve, who plays, is listed, and she is selected.
        dialog = openSelector<DialogRequestAllFriends>(FBRequestType.SendLives);
        table = field<UITablePlus>(dialog, "m_friendTable");
        frames(2);
        Assert.Equal(new[] { "Eve", "Fay" }, rowNames(table));
        Transform tabs = field<UITabGroup>(dialog, "m_tabGroup").transform;
        tabs.Find("Tab1").gameObject.SendMessage("OnClick");
        Assert.Equal("tab_on", tabs.Find("Tab1").GetComponent<UISprite>().spriteName);
        Assert.Equal("tab_off", tabs.Find("Tab0").GetComponent<UISprite>().spriteName);
        Assert.Equal(new[] { "Eve" }, rowNames(table));
        Assert.True(((FriendItem)table.items[0])._vo.isSelected);
        dialog.onClose();
    }

    [Fact]
    public void InvitationsListAtMostFiftyAndSendTheirTokensButSignedOutTheWaitEndsWithoutRows()
    {
        FB.signIn("me");
        // Sixty friends, none of whom plays, more than the list shows.
        for (int i = 0; i < 60; i++) FB.addFriend("n" + i.ToString("00"), "Friend " + i.ToString("00"), false);
        var dialog = openSelector<DialogRequestInvitation>(FBRequestType.InviteFriends);
        frames(2);
        var table = field<UITablePlus>(dialog, "m_friendTable");
        // The list stops at fifty rows, and invitations start unselected, unlike lives.
        Assert.Equal(50, table.items.Count);
        Assert.False(table.items.Exists(i => ((FriendItem)i)._vo.isSelected));
        field<UIToggle>(dialog, "m_allCheckBox").value = true;
        dialog.OnSendButtonDown();
        frames(1);
        Assert.Single(FB.requests);
        Assert.Equal(50, ((string[])FB.requests[0]["to"]).Length);
        // Every recipient is a token because none of them plays.
        Assert.StartsWith("token_", ((string[])FB.requests[0]["to"])[0]);
        Assert.Equal(50, queued("message_sent").Count);

        // Signed out, the friend fetch for the dialog opened next fails within its first two
        // frames.
        FB.signOut();
        dialog = openSelector<DialogRequestInvitation>(FBRequestType.InviteFriends);
        table = field<UITablePlus>(dialog, "m_friendTable");
        frames(2);
        // The failure ended the wait: friends fetched later are not set up.
        FB.signIn("me");
        FB.addFriend("x", "Xena", false);
        FBProxy.inst.FetchInvitableFriends();
        frames(3);
        Assert.Empty(table.items);
        Assert.False(field<UIButton>(dialog, "m_sendButton").isEnabled);
        dialog.onClose();
    }

    [Fact]
    public void SharingAllLevelsPassedPostsToTheFeedAndCloses()
    {
        FB.signIn("me");
        var dialog = (DialogPassAllLevel)DialogManager.inst.showDialog("DialogPassAllLevel");
        // Console output is redirected to read what the share logs, and put back in finally so
        // later tests write to the real console even if sharing throws.
        var log = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(log);
        try
        {
            dialog.shareFB();
            frames(2);
        }
        finally { Console.SetOut(old); }
        // The dialog is destroyed once the post completes; Unity's overloaded == makes a destroyed
        // object compare equal to null.
        Assert.True(dialog == null);
        Assert.Single(FB.feed);
        Assert.Equal("https://page.example/game", FB.feed[0]["link"]);
        Assert.Equal("feed_wall_complete_all_desc", FB.feed[0]["description"]);
        Assert.Contains("result.Text:{\"id\":\"me_1\"}", log.ToString());
    }

    static List<string> rankRows(LeaderboardPanel panel)
    {
        // Each row reads as rank, name and star text, with the country sprite added only when the
        // country object is active, for example 2 Ann 30 us.
        return field<UITablePlus>(panel, "m_rankTable").items.ConvertAll(i => { var c = (CardItem)i; return c.rank + " " + c.nameLabel.text + " " + c.starNumber.text + (c.country.activeSelf ? " " + c.countrySprite.spriteName : ""); });
    }

    [Fact]
    public void LeaderboardLoadsTheChallengesRanksShowsBothTabsMarksThePlayerAndAddsAMeRow()
    {
        FB.signIn("me");
        string uid = PlayerData.UserId;
        // Arguments after the name are a locale, stars and a last number that sets world order:
        // Ben at 950 leads Ann at 900 although Ann has more stars.
        GameServer.setChallengePlayer(2, "a", "Ann", "en_US", 30, 900);
        GameServer.setChallengePlayer(2, "b", "Ben", "fr_FR", 28, 950);
        GameServer.setChallengePlayer(2, uid, "Player", "en_GB", 20, 500);
        GameServer.setChallengePlayer(3, "c", "Cat", "en_AU", 0, 0);
        // cupWon is kept on the shared challenge manager, so it is reset in finally for the other
        // tests.
        ChallengeMgr.inst.getChallenge(2).cupWon = true;
        try
        {
            var board = prefab<DialogLeaderBoard>(null, null);
            // The leaderboard takes two row prefabs, set on its panel and on its cup list rather
            // than on the dialog.
            setRow(field<LeaderboardPanel>(board, "leaderboardPanel"), "cardPerfab", typeof(CardItem));
            setRow(field<ChallengeCupsList>(board, "challengeCupsList"), "m_cupPrefab", typeof(LeaderBoardCupView));
            var dialog = (DialogLeaderBoard)DialogManager.inst.showDialog("DialogLeaderBoard", 2);
            var panel = field<LeaderboardPanel>(dialog, "leaderboardPanel");
            Assert.True(field<GameObject>(panel, "loadingIcon").activeSelf);
            frames(2);
            Assert.False(field<GameObject>(panel, "loadingIcon").activeSelf);
            // Ben is not on the first tab, and the player's row is labelled me at rank 2 rather
            // than with the server name Player.
            Assert.Equal(new[] { "1 Ann 30", "2 me 20" }, rankRows(panel));

            panel.onWorldlClick();
            // Countries come from the locale's region in lower case: fr_FR gives fr and en_GB
            // gives gb.
            Assert.Equal(new[] { "1 Ben 28 fr", "2 Ann 30 us", "3 me 20 gb" }, rankRows(panel));
            Assert.Equal("tab_on", field<UISprite>(panel, "worldSprite").spriteName);

            // Challenge 2's cup was won and shows golden; challenge 1 shows gray.
            Assert.Equal("fruit_2_golden", field<UITexture>(dialog.getCupItem(2), "cupTex").mainTexture.name);
            Assert.Equal("fruit_1_gray", field<UITexture>(dialog.getCupItem(1), "cupTex").mainTexture.name);

            // Another challenge, where the player has no row: a "me" row is added at rank 51.
            dialog.getCupItem(3).gameObject.SendMessage("OnClick");
            frames(2);
            // Cat's zero stars show as --, and the player, absent from this challenge, gets a me
            // row at rank 51.
            Assert.Equal(new[] { "1 Cat --", "51 me --" }, rankRows(panel));

            // Fifty players ahead of the player: all fifty rows show, and the "me" row after them.
            for (int i = 0; i < 60; i++) GameServer.setChallengePlayer(3, "p" + i, "P" + i, "en_US", 100 - i, 1000 - i);
            // Switching to challenge 2 and back makes challenge 3 load again with the sixty new
            // players.
            dialog.getCupItem(2).gameObject.SendMessage("OnClick");
            frames(2);
            dialog.getCupItem(3).gameObject.SendMessage("OnClick");
            frames(2);
            // Sixty-one players are cut to fifty rows, with the me row as the fifty-first.
            Assert.Equal(51, rankRows(panel).Count);
            Assert.Equal("51 me --", rankRows(panel)[50]);
            dialog.OnCloseBtnClick();
            Assert.False(DialogManager.inst.isDlgLeaderBoardShowing);
        }
        finally
        {
            ChallengeMgr.inst.getChallenge(2).cupWon = false;
        }
    }

    [Fact]
    public void AFailedLeaderboardRequestEndsTheLoadingAndTheNextChallengeLoads()
    {
        FB.signIn("me");
        GameServer.setChallengePlayer(3, "c", "Cat", "en_AU", 0, 0);
        // With the server unreachable the load fails; loading still ends, scrolling is on and no
        // rows are made.
        GameServer.reachable = false;
        var board = prefab<DialogLeaderBoard>(null, null);
        setRow(field<LeaderboardPanel>(board, "leaderboardPanel"), "cardPerfab", typeof(CardItem));
        setRow(field<ChallengeCupsList>(board, "challengeCupsList"), "m_cupPrefab", typeof(LeaderBoardCupView));
        var dialog = (DialogLeaderBoard)DialogManager.inst.showDialog("DialogLeaderBoard", 2);
        var panel = field<LeaderboardPanel>(dialog, "leaderboardPanel");
        frames(2);
        Assert.False(field<GameObject>(panel, "loadingIcon").activeSelf);
        Assert.True(field<UIScrollView>(panel, "ScrollView").enabled);
        Assert.Empty(rankRows(panel));

        GameServer.reachable = true;
        // Once the server is reachable, choosing another cup loads normally, unaffected by the
        // failed load.
        dialog.getCupItem(3).gameObject.SendMessage("OnClick");
        frames(2);
        Assert.Equal(new[] { "1 Cat --", "51 me --" }, rankRows(panel));
        dialog.OnCloseBtnClick();
    }

    static Transform cupRow(DialogCupExchange dialog, int i)
    {
        return field<UITablePlus>(dialog, "m_exchangeTable").items[i].transform;
    }

    [Fact]
    public void CupExchangeShowsRowsCentresTheFirstClaimableAndGrantsItsPrizeOnce()
    {
        string uid = UserProxy.inst.uid;
        // Levels 2, 5 and 8 get two stars and all others three; with three levels per row, eight
        // rows cover 24 levels, and rows one to three each hold a two-star level.
        for (int level = 1; level <= 24; level++)
            GameServer.cupPlayer(uid).levelStars[level] = level == 2 || level == 5 || level == 8 ? 2 : 3;
        prefab<DialogCupExchange>("m_exchangeItemPrefab", typeof(CupExchangeItem));
        var dialog = (DialogCupExchange)DialogManager.inst.showDialog("DialogCupExchange");
        Assert.True(field<GameObject>(dialog, "m_loading").activeSelf);
        Assert.True(dialog.Back());
        var table = field<UITablePlus>(dialog, "m_exchangeTable");
        var centre = table.GetComponent<UICenterOnChild>();
        frames(4);
        Assert.False(field<GameObject>(dialog, "m_loading").activeSelf);
        Assert.Equal(8, table.items.Count);

        Transform row1 = cupRow(dialog, 0);
        Assert.Equal("Lv.2", row1.Find("Drinks/2/Level_bottom/Text").GetComponent<UILabel>().text);
        Assert.False(row1.Find("Drinks/2/Star_all/Star_3").gameObject.activeSelf);
        Assert.True(row1.Find("Drinks/1/Star_all/Star_3").gameObject.activeSelf);
        // Row one holds a two-star level and cannot be claimed, so its gift is drawn at half
        // alpha.
        Assert.Equal(0.5f, row1.Find("GiftProps/Gift").GetComponent<UISprite>().alpha);
        Transform row4 = cupRow(dialog, 3);
        Assert.True(row4.Find("GiftProps/Gift/Btn_claim").gameObject.activeSelf);
        // Row four, levels 10 to 12, is all three-star, so its claim button shows.
        Assert.Equal("booster_butterfly", row4.Find("GiftProps/Gift").GetComponent<UISprite>().spriteName);

        // The first claimable row, the fourth, was centred once.
        Assert.Same(table.transform.GetChild(3).gameObject, centre.centeredObject);
        // The centring component is left disabled after its single use.
        Assert.False(centre.enabled);

        int boosters = PlayerData.getItemBalance("booster_butterfly");
        row4.Find("GiftProps").gameObject.SendMessage("OnClick");
        // Two taps on the claim grant one booster; the row then shows a checkmark and hides the
        // claim button.
        row4.Find("GiftProps").gameObject.SendMessage("OnClick");
        frames(2);
        Assert.Equal(boosters + 1, PlayerData.getItemBalance("booster_butterfly"));
        Assert.True(row4.Find("GiftProps/Checkmark").gameObject.activeSelf);
        Assert.False(row4.Find("GiftProps/Gift/Btn_claim").gameObject.activeSelf);
        // Reported events are read from every file written under m_dir, joined into one string.
        string reported = string.Join("\n", Array.ConvertAll(Directory.GetFiles(m_dir, "*", SearchOption.AllDirectories), File.ReadAllText));
        Assert.Contains("\"event_type\":\"exchange\"", reported);

        // Unclaimable rows show the prize's tip; a level shows its own, with a play button once unlocked.
        row1.Find("GiftProps").gameObject.SendMessage("OnClick");
        // Each tap is followed by fifteen frames before the tip is read.
        frames(15);
        Transform tip = dialog.transform.Find("Dialog/Tip/Content");
        Assert.True(tip.gameObject.activeSelf);
        Assert.Equal("[acorns]", tip.Find("Title").GetComponent<UILabel>().text);
        row1.Find("Drinks/1/Drink").gameObject.SendMessage("OnClick");
        frames(15);
        Assert.Equal("[cup_exchange_drink_1]", tip.Find("Title").GetComponent<UILabel>().text);
        Assert.True(tip.Find("PlayBtn").gameObject.activeSelf);
        row1.Find("Drinks/3/Drink").gameObject.SendMessage("OnClick");
        frames(15);
        Assert.False(tip.Find("PlayBtn").gameObject.activeSelf);
        // Level 3's tip has no play button, while level 1's has one.
        Assert.Equal("cup_exchange_tip_level", tip.Find("Desc").GetComponent<UILabel>().text);

        // A row of two levels: a tap on its unused third drink opens no tip and fails nowhere.
        ((CupExchangeInfo)table.items[1].data).levelList.RemoveAt(2);
        Assert.DoesNotContain("Exception", captureLog(() => cupRow(dialog, 1).Find("Drinks/3/Drink").gameObject.SendMessage("OnClick")));
        dialog.onClose();
    }
}
