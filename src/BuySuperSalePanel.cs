/*
 * Shows a one-off acorn bundle sale, buys it through the store manager and reacts to the result.
 * On enter it fills the price, discount and acorn labels from the static sale info, requests
 * product data and subscribes to purchase and analytics events, which onExit removes again. A buy
 * click shows a loading clip, schedules a 10-second timeout and starts the purchase. Failure or
 * timeout opens a message popup. Success grants the acorns, plays the final clip and closes the
 * panel when that clip is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IxneLix;


public class BuySuperSalePanel : PurchasePanel
{
    #region Components
    const string superSalePercentOffkey = "acorn_sale_percent_off";

    public UILabel oldPriceLabel;
    public UILabel discountLabel;
    public UIButton buyButton;
    public UILabel acornLabel;
    #endregion

    #region Serialized Fields
    [SerializeField] private GameObject purchasePopup;
    [SerializeField] private UILabel popupLabel;
    #endregion

    #region Members
    protected UITweener _enterPopupTween;
    protected UITweener _exitPopupTween;
    UILocalize _popupLocalize;
    Vector3 m_acornFlyStartPos = Vector3.zero;
    bool closeAfterPopup = false;
    bool buyingInProgress = false;
    bool isPopUpShowing = false;
    #endregion

    #region Internal Logic
    Animation _animation;
    /// <summary>
    /// Holds four clip names in the order the Animation component lists them: 0 plays on enter, 1
    /// when loading stops, 2 while loading and 3 after a successful purchase.
    /// </summary>
    string[] animations = new string[4];
    string productId = string.Empty;
    #endregion
    #region Unity
    /// <summary>
    /// Static, so every panel instance reads the same sale values; they start as the SuperSaleInfo
    /// defaults.
    /// </summary>
    public static SuperSaleInfo sueprSaleInfo = new SuperSaleInfo();

    void Awake()
    {
        _lockBoard = true;

        _animation = GetComponent<Animation>();
        m_acornFlyStartPos = Vector3.zero;
    }
    #endregion

    #region Actions
    public override void init(object[] initParams)
    {
        _changeCurtain = false;
        int index = 0;
        // The clip indices used elsewhere depend on this enumeration order.
        foreach (AnimationState state in _animation)
        {
            animations[index++] = state.name;
        }

        initPopup();
    }

    protected override void onExit()
    {
        Messenger.Broadcast("update super sale panel");

        Messenger.Broadcast<bool>("blur", false);
        base.onExit();

        FSStoreManager.purchaseSuccessful -= this.purchaseSuccessful;
        FSStoreManager.purchaseFailed -= this.purchaseFailed;
        FruitScootAnalytics.OnBuildPaymentEvent -= AddSuperSaleItemsToPaymentEvent;
    }

    protected override void onEnter()
    {
        base.onEnter();
        _animation.Play(animations[0]);

        if (oldPriceLabel != null)
        {
            // The "0.00" format keeps two decimals, so 9.99 gives "$9.99" and 5 would give
            // "$5.00".
            oldPriceLabel.text = "$" + sueprSaleInfo.oldPrice.ToString("0.00");
        }
        if (discountLabel != null)
        {
            // The localized text is a format template, and the discount (50 by default) is put
            // into its first placeholder.
            discountLabel.text = string.Format(Localization.Get(superSalePercentOffkey), sueprSaleInfo.discount.ToString());
        }
        if (priceLabel != null)
        {
            priceLabel.text = "$" + sueprSaleInfo.newPrice.ToString("0.00");
        }
        if (acornLabel != null)
        {
            acornLabel.text = "×" + sueprSaleInfo.acornsInPackage.ToString();
        }

        // Copied here because the buy click and the analytics calls use this field, not the static
        // info.
        productId = sueprSaleInfo.productId;
        PaymentMgr.inst.requestProductData(productId);
        // Paired with the removals in onExit, so the store callbacks reach this panel only while
        // it is open.
        FSStoreManager.purchaseSuccessful += this.purchaseSuccessful;
        FSStoreManager.purchaseFailed += this.purchaseFailed;

        FruitScootAnalytics.OnBuildPaymentEvent += AddSuperSaleItemsToPaymentEvent;
        PlayerData.setSuperSaleShown();
        PaymentMgr.inst.GenerateTransactionId();

        BIUtils.reportIAPFunnelOpenPanelEvent(productId, productId);

        Messenger.Broadcast<bool>("blur", true);
    }

    public override bool checkCanShow()
    {
        // Refuses to show while another dialog is showing or waiting to be shown.
        if (DialogManager.inst.hadDialogShow() || DialogManager.inst.hasDialogToShow())
        {
            return false;
        }

        return base.checkCanShow();
    }

    IEnumerator workWaitFinishAnimDone()
    {
        // The short wait lets the success clip start before polling begins. Its normalized time
        // reading zero is then taken as the clip having finished.
        yield return new WaitForSeconds(0.1f);
        while (true)
        {
            if (_animation[animations[3]].normalizedTime == 0f)
            {
                _animation.Stop();
                onClose();
                yield break;
            }
            yield return null;
        }
    }

    void onTimeout()
    {
        // Unity's overloaded equality reports a destroyed component as null.
        if (this == null)
        {
            // To avoid IxneLix.FrameEventDispatcher.HandleDispatch() after this panel destroied.
            return;
        }
        buyingInProgress = false;
        popup(Localization.Get("purchase_failed_desc"));
    }

    bool checkCanBuy()
    {
        bool ret = true;

        // The loading clip was started before this check; the popup stops the animation, and its
        // exit plays clip 1.
        ret = FSStoreManager.inst.canMakePayments();
        if (!ret)
        {
            popup(Localization.Get("purchase_failed_desc"));
            return false;
        }

        return true;
    }
    #endregion

    #region popup
    void onPopupExit()
    {
        showLoading(false);
        // Stops every coroutine running on the shared dispatcher, not only ones started by this
        // panel.
        FrameEventDispatcher.inst.StopAllCoroutines();
        if (closeAfterPopup)
        {
            onClose();
        }
        isPopUpShowing = false;
    }

    void initPopup()
    {
        IDialogTween _IDialogTween;
        // Tweens are sorted by status: OPEN becomes the enter tween and EXIT the exit tween. If
        // several match, the last one wins.
        foreach (UITweener t in purchasePopup.GetComponents<UITweener>())
        {
            _IDialogTween = t as IDialogTween;
            if (_IDialogTween != null && _IDialogTween.getStatus() == DialogTweenStatus.OPEN)
            {
                _enterPopupTween = _IDialogTween as UITweener;
            }
            else if (_IDialogTween != null && _IDialogTween.getStatus() == DialogTweenStatus.EXIT)
            {
                _exitPopupTween = _IDialogTween as UITweener;
            }
        }

        if (_exitPopupTween != null)
        {
            _exitPopupTween.enabled = false;
            // When the exit tween finishes, onPopupExit ends loading, closes the panel if asked
            // to, and allows the next popup.
            _exitPopupTween.AddOnFinished(onPopupExit);
        }
        if (_enterPopupTween != null)
        {
            _enterPopupTween.enabled = false;
            _enterPopupTween.ResetToBeginning();
        }
        if (popupLabel != null)
        {
            _popupLocalize = popupLabel.GetComponent<UILocalize>();
        }
        // Stays hidden until popup() activates it.
        purchasePopup.SetActive(false);
    }
    #endregion
    #region private
    void showLoading(bool show)
    {
        if (show)
        {
            _animation.Play(animations[2]);
        }
        else
        {
            _animation.Play(animations[1]);
        }
    }
    #endregion
    #region UI Listeners
    public void closePopup()
    {
        _exitPopupTween.ResetToBeginning();
        _exitPopupTween.PlayForward();
    }
    public void onClickBuy()
    {
        // This runs before the in-progress check, so each click, even one that is ignored,
        // schedules onTimeout after 10 seconds.
        FrameEventDispatcher.inst.WaitAndCallBack(10.0f, onTimeout);
        if (buyingInProgress)
        {
            return;
        }
        showLoading(true);

        BIUtils.reportIAPFunnelClickBuyPanelEvent(productId, productId);

        if (!checkCanBuy()) return;
        Messenger.Broadcast<string>("starter pack buy", productId);
        // Set only once checkCanBuy passes. It is cleared by success, by failure or by the
        // timeout.
        buyingInProgress = true;

        FSStoreManager.inst.purchaseProduct(productId);
    }
    void AddSuperSaleItemsToPaymentEvent(Hashtable ht)
    {
        // Adds the package's acorn count to the payment event being built. It is subscribed only
        // while the panel is open.
        FruitScootResources.appendGetAcorns(ht, sueprSaleInfo.acornsInPackage);
    }
    void popup(string msg, bool closeAfterward = false)
    {
        // Only one popup shows at a time; later messages are dropped until onPopupExit clears the
        // flag.
        if (isPopUpShowing)
        {
            return;
        }

        if (string.IsNullOrEmpty(msg))
        {
            // An empty message is replaced by a placeholder, so the label is never blank.
            msg = "(?)";
        }
        if (popupLabel != null && !string.IsNullOrEmpty(msg))
        {
            if (_popupLocalize != null)
            {
                // Disabling UILocalize keeps the label on this runtime message instead of its
                // localized key text.
                _popupLocalize.enabled = false;
            }
            popupLabel.text = msg;
        }
        purchasePopup.SetActive(true);
        // Stops the panel's clips, freezing the loading clip, while the popup tween plays.
        _animation.Stop();
        _enterPopupTween.enabled = true;
        _enterPopupTween.ResetToBeginning();
        _enterPopupTween.PlayForward();

        // Every caller here passes the default false, so closing the popup returns to the panel.
        closeAfterPopup = closeAfterward;
        isPopUpShowing = true;
    }
    #endregion
    #region Callbacks
    public virtual void purchaseSuccessful(string productId, string paymentProcessor, string transactionId)
    {
        buyingInProgress = false;
        // The gold UI is not refreshed here; the "gold changed" broadcast does that when the fly
        // effect arrives.
        PlayerData.addGoldNotUpdateUI(sueprSaleInfo.acornsInPackage);
        // Some acorn counts also grant unlimited lives for the configured number of hours.
        if (UnlimitedLivesUtil.isBoughtAcornGetUnlimit(sueprSaleInfo.acornsInPackage))
            UnlimitedLivesUtil.startUnlimitedLives(UnlimitedLivesUtil.unlimitedHours);
        PlayerData.isPayer = 1;
        PlayerData.SetBought50offGift();
        PlayerData.SetActivityState_50off(false);
        Messenger.Broadcast("update super sale panel");
        _animation.Play(animations[3]);
        HandleAcornFly();
        // The coroutine closes the panel once clip 3 reports that it is finished.
        StartCoroutine(workWaitFinishAnimDone());
    }

    public virtual void purchaseFailed(string error)
    {
        buyingInProgress = false;
        popup(Localization.Get("purchase_failed_desc"));
    }

    public override void Unload()
    {
        base.Unload();
    }

    public override void setupUI()
    {
        base.setupUI();
    }
    #endregion
    public static void parseDataFromBackend(Hashtable superSale)
    {
    }
    #region animation
    void HandleAcornFly()
    {
        Vector3 pos = new Vector3();
        // The start position is set to Vector3.zero in Awake and not changed anywhere in this
        // class.
        pos = m_acornFlyStartPos;

        AcornFlyEffectMgr acorn;
        // Loads the effect prefab from Resources and creates a new instance on each successful
        // purchase.
        acorn = GameObject.Instantiate(Resources.Load<GameObject>("effects/AcornFlyEffectMgr")).GetComponent<AcornFlyEffectMgr>();
        acorn.transform.position = pos;

        acorn.OnAcornArrive += AcornArrivedCallBack;
    }

    void AcornArrivedCallBack()
    {
        // MapUI may be absent, for example when the map widget is not loaded; the gold broadcast
        // is sent either way.
        MapUI mapUI = GOUtils.FindComponent<MapUI>("MapWidget", GOUtils.UI_ROOT_CONTAIN);

        Messenger.Broadcast<int>("gold changed", sueprSaleInfo.acornsInPackage);

        if (mapUI != null)
        {
            mapUI.ShowAcornParticle(false);
        }
    }
    #endregion
}

public class SuperSaleInfo
{
    public Dictionary<string, int> itemTable = new Dictionary<string, int>();
    /// <summary>
    /// The defaults describe 400 acorns for 4.99 instead of 9.99. The discount of 50 is stored on
    /// its own rather than computed: (9.99 − 4.99) / 9.99 ≈ 0.50.
    /// </summary>
    public int acornsInPackage = 400;
    public float newPrice = 4.99f;
    public float oldPrice = 9.99f;
    public int discount = 50;
    public string productId = "com.ixnelix.fruitscoot.super_sale";
    public int activityHours = 48;
}
