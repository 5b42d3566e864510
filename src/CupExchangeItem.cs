/*
 * Shows one table row of up to three drink levels with their star counts and a gift reward that
 * unlocks when the levels have three stars each. Awake wires tap and drag-start handlers on the
 * three drink sprites and the gift. InitData stores the entry and _initialize redraws the whole
 * row; forceUpdate redraws it again. Drink taps open a level tip through the shared
 * CupExchangeProxy dialog. A gift tap either sends a claim request, with the row redrawn on a
 * successful "cup exchange claim reward" message, or shows a reward tip.
 */
using UnityEngine;

public class CupExchangeItem : TableItem
{
    private CupExchangeInfo m_info;
    // The drinks' own atlas, which holds every level's drink, so each slot can go back to it from gray.
    private UIAtlas m_drinkAtlas;


    // Constructor------
    public CupExchangeItem() { }


    // Unity API--------
    private void Awake()
    {
        // The atlas is read from slot 1's sprite and kept, because _initialize later replaces a
        // slot's atlas with the gray one.
        UIEventListener listener = transform.FindChild("Drinks/1/Drink").GetComponent<UIEventListener>();
        m_drinkAtlas = listener.GetComponent<UISprite>().atlas;
        listener.onClick += OnClickCupA;
        // Every touch target gets the same drag-start handler, so a drag begun anywhere on the row
        // closes the open tip.
        listener.onDragStart += OnDragStart;

        listener = transform.FindChild("Drinks/2/Drink").GetComponent<UIEventListener>();
        listener.onClick += OnClickCupB;
        listener.onDragStart += OnDragStart;

        listener = transform.FindChild("Drinks/3/Drink").GetComponent<UIEventListener>();
        listener.onClick += OnClickCupC;
        listener.onDragStart += OnDragStart;

        listener = transform.FindChild("GiftProps").GetComponent<UIEventListener>();
        listener.onClick += OnClickReward;
        listener.onDragStart += OnDragStart;
    }

    private void Update() { }

    
    // external API-----
    override public void InitData(object obj)
    {
        // A null argument or one of another type returns here, leaving m_info and the shown row
        // unchanged.
        m_info = obj as CupExchangeInfo;
        if (m_info == null) { return; }

        _initialize();
    }



    /// <summary>
    /// Returns the bound entry, which is null until InitData receives a CupExchangeInfo.
    /// </summary>
    override public object data { get { return m_info; } }

    override public void forceUpdate()
    {
        // Redraws from the bound m_info. OnGetClaimResponse calls this after a successful claim so
        // the gift moves to its claimed state.
        _initialize();
    }

    //
    // Private ----------

    private void _initialize()
    {
        // 1. 綁定資料
        bool rewardAvailable = true;

        int level;
        Transform trans;
        int starNum;
        UISprite sprite;
        // Fills at most three slots. With two levels, only slots 1 and 2 are written, and slot 3
        // keeps what it showed before.
        for (int i = 1; i <= 3 && i <= m_info.levelList.Count; ++i)
        {
            // Slots are numbered from 1 and the list from 0, so slot i reads levelList[i - 1].
            level = m_info.levelList[i - 1];

            trans = transform.FindChild("Drinks/" + i);
            trans.FindChild("Level_bottom/Text").GetComponent<UILabel>().text = "Lv." + level;

            // star-info
            starNum = CupExchangeProxy.getInstance().GetLevelStarNum(level);
            // Every star is shown first and the checks below hide those not won, so a reused row
            // shows the stars of its new data.
            trans.FindChild("Star_all/Star_3").gameObject.SetActive(true);
            trans.FindChild("Star_all/Star_2").gameObject.SetActive(true);
            trans.FindChild("Star_all/Star_1").gameObject.SetActive(true);
            if (starNum < 3)
            {
                trans.FindChild("Star_all/Star_3").gameObject.SetActive(false);
            }
            if (starNum < 2)
            {
                trans.FindChild("Star_all/Star_2").gameObject.SetActive(false);
            }
            if (starNum < 1)
            {
                trans.FindChild("Star_all/Star_1").gameObject.SetActive(false);
            }

            sprite = trans.FindChild("Drink").GetComponent<UISprite>();
            sprite.spriteName = "Drink_" + level;
            // Any shown level under three stars grays its drink and blocks the reward. For
            // example, stars 3, 3, 2 give two colored drinks, one gray drink and rewardAvailable
            // false.
            if (starNum < 3)
            {
                rewardAvailable = false;
                sprite.atlas = CupExchangeProxy.getInstance().Dialog.GrayAtlas.GetComponent<UIAtlas>();
            }
            else
            {
                sprite.atlas = m_drinkAtlas;
            }
        }

        Transform trans_btn = transform.FindChild("GiftProps/Gift/Btn_claim");
        Transform trans_note = transform.FindChild("GiftProps/Gift/NoteTxt");
        Transform trans_ckmk = transform.FindChild("GiftProps/Checkmark");
        Transform trans_gift = transform.FindChild("GiftProps/Gift");
        Transform trans_num  = transform.FindChild("GiftProps/Gift/Number");

        // Every gift part is hidden and the pulse is stopped first, so each state below turns on
        // only its own parts on a reused row.
        trans_btn.gameObject.SetActive(false);
        trans_note.gameObject.SetActive(false);
        trans_ckmk.gameObject.SetActive(false);
        trans_num.gameObject.SetActive(false);

        trans_gift.GetComponent<TweenScale>().enabled = false;
        trans_gift.localScale = Vector3.one;
        // The gift icon and count come from the first entry of itemList.
        trans_gift.GetComponent<UISprite>().spriteName = m_info.itemList[0].Key;
        trans_num.GetComponent<UILabel>().text = "x " + m_info.itemList[0].Value.ToString();

        if (rewardAvailable)
        {
            // Claimed state: a full-opacity gift with the checkmark, and no button or count.
            if (CupExchangeProxy.getInstance().HasClaimed(m_info.idx))
            {
                trans_gift.GetComponent<UISprite>().alpha = 1f;
                trans_ckmk.gameObject.SetActive(true);
            }
            else
            {
                // Claimable state: the gift pulses, and the claim button, note and count show,
                // with the count in the available color.
                trans_gift.GetComponent<TweenScale>().enabled = true;
                trans_gift.GetComponent<UISprite>().alpha = 1f;
                trans_btn.gameObject.SetActive(true);
                trans_note.gameObject.SetActive(true);
                trans_num.gameObject.SetActive(true);
                
                trans_num.GetComponent<UILabel>().effectColor = CupExchangeProxy.getInstance().Dialog.RewardAvailable;
            }
        }
        else
        {
            // Locked state: the gift is half transparent and the count shows in the unavailable
            // color.
            trans_gift.GetComponent<UISprite>().alpha = 0.5f;

            trans_num.gameObject.SetActive(true);
            trans_num.GetComponent<UILabel>().effectColor = CupExchangeProxy.getInstance().Dialog.RewardUnavailable;
        }
    }

    private void _showCupTip(int idx)
    {
        // A drink slot past the entry's levels shows no level, so its tap opens no tip.
        if (idx > m_info.levelList.Count) { return; }
        // The tip opens at anchor T1 to T3 to match the tapped slot and gets that slot's level.
        CupExchangeProxy.getInstance().Dialog.ShowTip_Cup(transform.FindChild("TipsAnchor/T" + idx), m_info.levelList[idx - 1]);
    }

    private void OnClickCupA(GameObject go)
    {
        _showCupTip(1);
    }

    private void OnClickCupB(GameObject go)
    {
        _showCupTip(2);
    }

    private void OnClickCupC(GameObject go)
    {
        _showCupTip(3);
    }

    private void OnClickReward(GameObject go)
    {
        // A tap while a request is out waits for its answer, so one claim is sent at a time.
        if (CupExchangeProxy.getInstance().IsLoading()) { return; }
        // Stars are checked again from the proxy at tap time instead of being read from the drawn
        // row. Every level in levelList must have three stars.
        bool rewardAvailable = true;
        foreach (int level in m_info.levelList)
        {
            if (CupExchangeProxy.getInstance().GetLevelStarNum(level) < 3)
            {
                rewardAvailable = false;
                break;
            }
        }

        if (rewardAvailable && !CupExchangeProxy.getInstance().HasClaimed(m_info.idx))
        {
            CupExchangeProxy.getInstance().Dialog.CloseTip();

            // Subscribes before sending the request so the response cannot arrive unheard; the
            // response removes the listener.
            Messenger.AddListener<bool>("cup exchange claim reward", OnGetClaimResponse);

            CupExchangeProxy.getInstance().RequestClaimReward(m_info.idx);
        }
        else
        {
            // A locked or already claimed reward opens the reward tip at anchor T4 instead.
            CupExchangeProxy.getInstance().Dialog.ShowTip_Reward(transform.FindChild("TipsAnchor/T4"), m_info.itemList[0].Key);
        }
    }

    private void OnGetClaimResponse(bool succeed)
    {
        // On failure the row is not redrawn.
        if (succeed) { forceUpdate(); }

        // Each claim tap adds the listener once, and this removes it when the answer arrives.
        Messenger.RemoveListener<bool>("cup exchange claim reward", OnGetClaimResponse);
    }

    private void OnDragStart(GameObject go)
    {
        CupExchangeProxy.getInstance().Dialog.CloseTip();

        UnityEngine.Debug.Log("drag start item");
    }
}
