/*
 * Shows a two-tab (local and world) rank list for a challenge. reset or refresh starts the
 * loadData coroutine, which empties the table and lists, asks the remote service for ranks, and
 * waits until onGetGFCRankSucceed has parsed the world, local and own-player entries and set
 * isDataReady. The active tab's list then fills the rank table; if no row was flagged as the
 * player's and a Facebook session is valid, an extra own card is appended after the rows.
 * MoveToPosition sets a scroll target from the player's row, and Update springs the scroll view
 * toward it each frame until it arrives or the user drags.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class LeaderboardPanel : MonoBehaviour
{

    public const string TAP_ON = "tab_on";
    public const string TAP_OFF = "tab_off";

    [SerializeField]
    private UISprite localSprite;
    [SerializeField]
    private UISprite worldSprite;
    [SerializeField]
    private Transform tabPointer;
    [SerializeField]
    private Transform localTrans;
    [SerializeField]
    private Transform worldTrans;
    [SerializeField]
    private UILabel localLabel;
    [SerializeField]
    private UILabel worldLabel;

    [SerializeField]
    private UITablePlus m_rankTable;
    [SerializeField]
    private GameObject cardPerfab;
    [SerializeField]
    private UIScrollView ScrollView;
    [SerializeField]
    private GameObject loadingIcon;

    private enum tabOn
    {
        local = 0,
        world = 1
    }

    /// <summary>
    /// Which tab is showing; loadData picks the list to display by it and AddMeInTable adds a
    /// country only on the world tab.
    /// </summary>
    private tabOn tabOnWitch;

    /// <summary>
    /// Captured from the labels in Awake; the tab methods give the active label the local color and
    /// the inactive one the world color.
    /// </summary>
    private Color local;
    private Color world;

    /// <summary>
    /// Compared in reset so the same challenge is not loaded twice in a row.
    /// </summary>
    private int challengeIndex;//选取的Challenge
    private Challenge challenge;//保存显示的Challenge
	
    /// <summary>
    /// False from the start of loadData until the success callback; while false, setLocalData and
    /// setWorldData return at once, so switching tabs mid-load only changes the tab visuals.
    /// </summary>
    private bool isDataReady;

    private List<leaderboardVO> leaderboardLocal;
    private List<leaderboardVO> leaderboardWorld;

    /// <summary>
    /// Handle of the running loadData; reset and refresh stop it before starting another so only
    /// one load waits for data.
    /// </summary>
    private Coroutine r_coDataReady;

    void Awake()
    {
		backMe = false;

        local = localLabel.color;
        world = worldLabel.color;

        // The table holds every row the server sends, 50 at most; the own card past them ranks 51.
        m_rankTable.MAX_VIEW_ITEMS = 50;
        m_rankTable.setOriginal(cardPerfab);

        leaderboardLocal = new List<leaderboardVO>();
        leaderboardWorld = new List<leaderboardVO>();
    }

    void Update()
    {
        if (isToMove)
        {
            // Keeps the scroll view's own spring from pulling against the manual move below.
            ScrollView.DisableSpring();

            delta = RealTime.deltaTime;

            // A user drag cancels the move, though this frame still takes its step.
            if (ScrollView.isDragging)
            {
                isToMove = false;
            }

            //移向目标点
            before = ScrollView.gameObject.transform.localPosition;
            // NGUI spring with strength 8, scaled by real frame time so the speed does not depend
            // on time scale.
            after = NGUIMath.SpringLerp(before, target, 8f, delta);
            ScrollView.gameObject.transform.localPosition = after;

            // Moving the panel by offset and its clipOffset by the opposite amount leaves the clip
            // window fixed on screen while the content scrolls; e.g. a move of +10 on y lowers
            // clipOffset.y by 10.
            offset = after - before;
            mPanel = ScrollView.gameObject.GetComponent<UIPanel>();
            clipOffset = mPanel.clipOffset;
            clipOffset.x -= offset.x;
            clipOffset.y -= offset.y;
            mPanel.clipOffset = clipOffset;
            ScrollView.UpdateScrollbars(false);

            //停止
            if ((after - target).sqrMagnitude < 0.01f)
            {
                isToMove = false;
            }
        }
    }

    #region 连网

    /// <summary>
    /// The reply arrives later through the two callbacks; the language comes from the current
    /// localization.
    /// </summary>
    public void getGFCRank(int challengeIndex)
    {
        string language = BILanguageUtils.getLanguageCode(Localization.language);
        RemoteService.inst.getGFCRank(challengeIndex, language, onGetGFCRankSucceed, onGetGFCRankFailed);
    }

    //获取GFC排行榜
    public void onGetGFCRankSucceed(object data)
    {

        // Appends to lists that loadData has just cleared. Each number goes through ToString and
        // int.Parse, so it parses whether the reply holds it as a number or a string. Only world
        // rows carry a country.
        Hashtable result = data as Hashtable;
        if (result.ContainsKey("world"))
        {
            ArrayList arrayWorld = result["world"] as ArrayList;
            for (int i = 0; i < arrayWorld.Count; i++)
            {
                Hashtable item = arrayWorld[i] as Hashtable;

                leaderboardVO info = new leaderboardVO();
                info.uid = item["uid"].ToString();
                info.name = item["name"].ToString();
                info.country = BILanguageUtils.getLanguageCodeByBack(item["locale"].ToString());
                info.totalStars = int.Parse(item["total_stars"].ToString());
                info.totalPoints = int.Parse(item["total_points"].ToString());
                info.rank = int.Parse(item["rank"].ToString());
                info.pic = item["picture"].ToString();
                leaderboardWorld.Add(info);
            }
        }

        if (result.ContainsKey("local"))
        {
            ArrayList arrayLocal = result["local"] as ArrayList;
            for (int i = 0; i < arrayLocal.Count; i++)
            {
                Hashtable item = arrayLocal[i] as Hashtable;

                leaderboardVO info = new leaderboardVO();
                info.uid = item["uid"].ToString();
                info.name = item["name"].ToString();
                info.totalStars = int.Parse(item["total_stars"].ToString());
                info.totalPoints = int.Parse(item["total_points"].ToString());
                info.rank = int.Parse(item["rank"].ToString());
                info.pic = item["picture"].ToString();
                leaderboardLocal.Add(info);
            }

        }

        // Own totals for the extra card; locale is optional and updates myLocal only when present.
        if (result.ContainsKey("me"))
        {

            backMe = true;

            Hashtable me = result["me"] as Hashtable;
            myTotalStar = int.Parse(me["total_stars"].ToString());
            myTotalPoint = int.Parse(me["total_points"].ToString());
            if (me["locale"] != null)
            {
                myLocal = BILanguageUtils.getLanguageCodeByBack(me["locale"].ToString());
            }
        }
        else
        {
            backMe = false;
        }


        // Releases the wait in loadData.
        isDataReady = true;
    }

    //获取GFC排行榜失败
    public void onGetGFCRankFailed(string error)
    {
        // Ends the wait in loadData: the table stays empty, the loading icon goes and scrolling
        // comes back; the next refresh asks again.
        StopCoroutine(r_coDataReady);
        ScrollView.enabled = true;
        loadingIcon.SetActive(false);
    }

    #endregion

    /// <summary>
    /// 加载数据
    /// </summary>
    private IEnumerator loadData()
    {
        // Cleared first so tab changes during the request do not fill the table from lists being
        // emptied and refilled.
        isDataReady = false;
        //保证第一次tableItems为空，不调用clear函数
        if (m_rankTable.items != null)
        {
            m_rankTable.clear();
        }
        leaderboardWorld.Clear();
        leaderboardLocal.Clear();
        // Scrolling is off while the loading icon shows.
        ScrollView.enabled = false;
        loadingIcon.SetActive(true);
        getGFCRank(challenge.challengeIndex);

        // Waits one frame at a time until onGetGFCRankSucceed sets isDataReady; a failure stops this
        // wait in onGetGFCRankFailed.
        while (!isDataReady)
        {
            yield return null;
        }

        // Uses whichever tab is active when the data arrives, not when the load started.
        if (tabOnWitch == tabOn.local)
        {
            setLocalData();
        }
        else
        {
            setWorldData();
        }

        ScrollView.enabled = true;
        loadingIcon.SetActive(false);
    }

    public void onLocalClick()
    {
        // A click on the tab already shown does nothing; otherwise any pending auto-scroll is
        // cancelled before switching.
        if (tabOnWitch == tabOn.local)
        {
            return;
        }
        isToMove = false;
        TabOnLocal();
    }

    public void onWorldlClick()
    {
        if (tabOnWitch == tabOn.world)
        {
            return;
        }
        isToMove = false;
        TabOnWorld();
    }
    /// <summary>
    /// 本地Tab
    /// </summary>
    public void TabOnLocal()
    {
        ScrollView.DisableSpring();
        localSprite.spriteName = TAP_ON;
        worldSprite.spriteName = TAP_OFF;
        worldLabel.color = world;
        localLabel.color = local;
        tabOnWitch = tabOn.local;
        // Only x changes, so the pointer slides under the tab while keeping its height.
        Vector3 pointerPos = tabPointer.position;
        pointerPos.x = localTrans.position.x;
        tabPointer.position = pointerPos;

        setLocalData();
    }

    /// <summary>
    /// 世界Tab
    /// </summary>
    public void TabOnWorld()
    {
        ScrollView.DisableSpring();
        worldSprite.spriteName = TAP_ON;
        localSprite.spriteName = TAP_OFF;
        worldLabel.color = local;
        localLabel.color = world;
        tabOnWitch = tabOn.world;
        Vector3 pointerPos = tabPointer.position;
        pointerPos.x = worldTrans.position.x;
        tabPointer.position = pointerPos;

        setWorldData();
    }

    public void setLocalData()
    {
        if (!isDataReady)
        {
            return;
        }

        // HaveMe is cleared before setItems so that, if it is still false afterward, the player's
        // own card is appended. WhereMe becomes the row after the list, e.g. 50 rows give 51,
        // matching the rank AddMeInTable writes. Reposition then lays out the table, including
        // that card.
        CardItem.HaveMe = false;
        m_rankTable.setItems(leaderboardLocal, true);
        if (!CardItem.HaveMe && FBProxy.inst.isSessionValid)
        {
            AddMeInTable();
            CardItem.WhereMe = leaderboardLocal.Count + 1;
        }
        m_rankTable.Reposition();
        MoveToPosition(CardItem.WhereMe);
    }

    public void setWorldData()
    {
        if (!isDataReady)
        {
            return;
        }

        CardItem.HaveMe = false;
        m_rankTable.setItems(leaderboardWorld, true);
        if (!CardItem.HaveMe && FBProxy.inst.isSessionValid)
        {
            AddMeInTable();
            CardItem.WhereMe = leaderboardWorld.Count + 1;
        }
        m_rankTable.Reposition();
        MoveToPosition(CardItem.WhereMe);
    }

    private void AddMeInTable()
    {
        // Totals are filled only when the reply held a me entry; otherwise they stay at zero.
        leaderboardVO me = new leaderboardVO();
        me.name = "me";
        me.rank = 51;
        if (backMe)
        {
            me.totalStars = myTotalStar;
            me.totalPoints = myTotalPoint;
            if (tabOnWitch == tabOn.world)
            {
                me.country = myLocal;
            }
        }
        me.pic = "https://graph.facebook.com/" + PlayerData.CurrentFBId + "/picture?width=50&height=50";
        me.isMe = true;


        // Built outside setItems, so it is parented to the table at unit scale and added to items
        // by hand, letting Reposition and the next clear include it.
        GameObject newMe = Instantiate(cardPerfab);
        Transform mytransform = newMe.transform;
        mytransform.parent = m_rankTable.transform;
        mytransform.localScale = Vector3.one;
        TableItem t_table = newMe.GetComponent<TableItem>();
        t_table.InitData(me);

        // Lets a drag that starts on this card scroll the list.
        UIDragScrollView dragList = newMe.GetComponent<UIDragScrollView>();
        if (dragList != null && ScrollView != null)
        {
            dragList.scrollView = ScrollView;
        }

        m_rankTable.items.Add(t_table);
    }

    /// <summary>
    /// Row pitch used to turn a row count into a scroll distance.
    /// </summary>
    private const float cardHeight = 86f;
    /// <summary>
    /// 滚动到玩家所在位置
    /// </summary>
    private void MoveToPosition(int Position)
    {
        // No scroll for the top three or when the table has five items or fewer. Position is
        // capped at items.Count minus 2; e.g. with 51 items, Position 51 becomes 49, and the
        // target is 46 × 86 = 3956 units above the current position.
        if (Position <= 3)//前3名
        {
            return;
        }
        else if (m_rankTable.items.Count - 2 <= 3)
        {
            return;
        }
        else
        {
            if (Position > m_rankTable.items.Count - 2)
            {
                Position = m_rankTable.items.Count - 2;
            }

            before = ScrollView.gameObject.transform.localPosition;
            target = new Vector3(0, (Position - 3) * cardHeight, 0) + before;
            isToMove = true;
        }
    }

	/// <summary>
	/// 重置Leaderboard面板
	/// </summary>
    public void reset(Challenge challenge)
    {
        // Same challenge as shown: keep the current table and tab.
        if(challenge.challengeIndex == challengeIndex)       //重置时检查Challenge是否一样
        {
            return;
        }

        this.challenge = challenge;
        challengeIndex = challenge.challengeIndex;
        
        // A load still waiting is dropped so its result cannot be mixed with the new challenge.
        if(r_coDataReady!=null)
        {
            StopCoroutine(r_coDataReady);
            r_coDataReady = StartCoroutine(loadData());
        }
        else
        {
            r_coDataReady = StartCoroutine(loadData());
        }

        isToMove = false;
        // loadData has already run up to its first yield and cleared isDataReady, so setLocalData
        // normally returns early here and the table is filled when the data arrives.
        TabOnLocal();
    }
    /// <summary>
    /// Reloads the current challenge and keeps the current tab, unlike reset, which also switches
    /// to the local tab.
    /// </summary>
    public void refresh()
    {
        if (r_coDataReady != null)
        {
            StopCoroutine(r_coDataReady);
            r_coDataReady = StartCoroutine(loadData());
        }
        else
        {
            r_coDataReady = StartCoroutine(loadData());
        }
    }
    /// <summary>
    /// Scroll state shared between MoveToPosition, which sets target, and Update, which steps
    /// toward it.
    /// </summary>
    Vector3 before;
    Vector3 target;
    Vector3 after;

    bool isToMove = false;
    Vector3 offset;
    UIPanel mPanel;
    Vector2 clipOffset;
    float delta;

    /// <summary>
    /// Whether the last reply held a me entry; set false in Awake and on each success without one.
    /// </summary>
    bool backMe; // 返回us true
    int myTotalStar;//总的星星数
    int myTotalPoint;//得分
    string myLocal;
}
