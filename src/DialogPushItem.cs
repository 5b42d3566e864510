/*
 * Offers a single booster type: a looping frame animation of it, plus either the owned count or a
 * price. init takes the type from initParams[0], loads its animation, fills the labels and listens
 * for "buyEnd"; onClose removes that listener. The use button selects an owned booster and closes.
 * Without stock, buyCorotine subscribes to PaymentMgr events and waits frame by frame until
 * m_buying clears, then unsubscribes and selects the booster if the inventory now holds one.
 * m_buying also blocks repeated clicks during a purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using System.Collections;

public class DialogPushItem : SoundDialog
{
    private const string KEY_BUY_BOOSTER = "push_item_buy";
    private const string KEY_USE_BOOSTER = "push_item_use";
    private const string KEY_USE_BOOSTER_DESC = "push_item_desc";

    [SerializeField]
    private UITexture m_showTexture;
    [SerializeField]
    private bool m_alphaFadeInOut;
    [SerializeField]
    private UILabel m_labelButtonText;
    [SerializeField]
    private UILabel m_labelBoosterPrice;
    [SerializeField]
    private GameObject m_gameObjectPriceRoot;
    [SerializeField]
    private GameObject m_gameObjectBoosterCountRoot;

    [SerializeField]
    private float m_faceInTime = 1f;

    [SerializeField]
    private float m_faceOutTime = 2f;
    [SerializeField]
    private UILabel m_labelBoosterCount;
    [SerializeField]
    private UISprite m_spriteBoosterIcon;
    [SerializeField]
    private UILabel m_labelBoosterName;
    [SerializeField]
    private UILabel m_labelDesc;
    private TextureFramePlayer m_textureFramePlayer;
    protected bool m_buying = false;
    string m_boosterType = string.Empty;

    public override void init(object[] initParams)
    {
        base.init(initParams);
       
        // The type must be one of the four keys in dictFrames, otherwise the lookup at the
        // loadFromResources call throws KeyNotFoundException.
        m_boosterType = initParams[0] as string;
        Dictionary<string, string> dictFrames = new Dictionary<string, string>
        {
            {"booster_bubble_striped","TextureFramePack/bubbleline.tfp"},
            {"booster_butterfly", "TextureFramePack/butterfly.tfp"},
            {"booster_move3", "TextureFramePack/add3moves.tfp"},
            {"booster_swirl", "TextureFramePack/swirl.tfp"}
        };

        m_textureFramePlayer = m_showTexture.gameObject.AddComponent<TextureFramePlayer>();
        var framePack = new TextureFramePack();
        framePack.loadFromResources(dictFrames[m_boosterType]);
        m_textureFramePlayer.setTextureFramePack(framePack);
        // The UITexture displays the player's texture, so each frame the player sets becomes
        // visible.
        m_showTexture.mainTexture = m_textureFramePlayer.texture;

        m_spriteBoosterIcon.spriteName = m_boosterType;
        // For example, "booster_swirl" gives the description key "push_booster_swirl_des". The raw
        // type is also the name key and the sprite name.
        string descKey = string.Format("push_{0}_des", m_boosterType);
        m_labelDesc.text = Localization.Get(descKey);
        m_labelBoosterName.text = Localization.Get(m_boosterType);
        refreshBoosterCount();
        play(true);
        Messenger.AddListener<string>("buyEnd", OnBuyBooster);
    }

    public void onClose() 
    {
        Messenger.RemoveListener<string>("buyEnd", OnBuyBooster);        
        base.onClose();
    }

    protected void OnBuyBooster(string boosterType)
    {
        // The argument is ignored; the count is always refreshed for this dialog's own type.
        refreshBoosterCount();
    }

    public void refreshBoosterCount()
    {
        int count = Inventory.inst.getItemAmount(m_boosterType);
        // A count of zero or less shows the price and the buy text; otherwise it shows the count
        // and the use text.
        bool zeroBoosterCount = count <= 0;
        m_gameObjectPriceRoot.SetActive(zeroBoosterCount);
        m_gameObjectBoosterCountRoot.SetActive(!zeroBoosterCount);
        m_labelBoosterCount.text = count.ToString();
        if (zeroBoosterCount)
        {
            
            int boosterPrice = PaymentMgr.inst.requestBoosterPrice(m_boosterType);
            m_labelBoosterPrice.text = boosterPrice.ToString();
            m_labelButtonText.text = Localization.Get( KEY_BUY_BOOSTER);            
        }
        else
        {
            m_labelButtonText.text = Localization.Get(KEY_USE_BOOSTER);           
        }
        Debug.Log(m_labelButtonText.text);
    }


    protected void play(bool firstTime)
    {
        StartCoroutine(playCorotine(firstTime));
    }

    /// <summary>
    /// This overload is the completion callback given to the frame player, so each finished run
    /// restarts with a fade-out, looping the animation.
    /// </summary>
    protected void play()
    {
        play(false);
    }

    //播放动画
    private IEnumerator playCorotine(bool firstTime)
    {
        // 0.08 seconds per frame, i.e. 12.5 frames per second.
        float frameDelta = 0.08f;
        
        if (!firstTime)
        {
            if (m_alphaFadeInOut)
            {
                TweenAlpha.Begin(m_showTexture.gameObject, m_faceOutTime, 0f);
            }
            // The wait happens even when fading is off, leaving a pause between loops.
            yield return new WaitForSeconds(m_faceOutTime);
        }
        else
        {
            if (m_alphaFadeInOut)
            {
                // The first run starts fully transparent so the fade-in below is visible.
                m_showTexture.alpha = 0f;
            }

        }


        //initial first frame
        m_textureFramePlayer.setCurrentFrame(0);

        //fade in
        if (m_alphaFadeInOut)
        {
            TweenAlpha.Begin(m_showTexture.gameObject, m_faceInTime, 1f);
        }

        yield return new WaitForSeconds(m_faceInTime);
        m_textureFramePlayer.play(frameDelta, play);
    }


    public void onButtonUseItemClicked()
    {
        // Ignores clicks while a purchase started by buyCorotine is still pending.
        if (m_buying)
        {
            return;
        }
        List<CCPowerUp> boosters = Inventory.inst.getBoosterByType(m_boosterType);
        int count = Inventory.inst.getItemAmount(m_boosterType);
        // With no booster entry of this type, nothing happens, not even a purchase.
        if (boosters.Count <= 0)
            return;
        if (count > 0)
        {
            //use powerup
            Inventory.inst.addToSelectedBoosters(boosters[0]);
            this.onClose();
        }
        else
        {
            //not enough booster count
            this.StartCoroutine(buyCorotine(m_boosterType, 1));
        }
    }


    protected void onBuyBoosterSuccessful(string productId, int count)
    {
        // Clearing the flag ends the wait loop in buyCorotine.
        m_buying = false;
    }

    protected void onBuyBoosterFailedEvent(string error)
    {
        DialogManager.inst.MessageBox(error);
        m_buying = false;
    }


    protected IEnumerator buyCorotine(string boosterType, int count)
    {
        DialogManager.inst.EnableLoading(true);
        // The lambdas are kept in locals so the same delegate instances can be unsubscribed after
        // the wait.
        Action<string, int> onSuccessful = (string productId, int count2) => onBuyBoosterSuccessful(productId, count2);
        Action<string> onFailed = (string error) => onBuyBoosterFailedEvent(error);
        PaymentMgr.onBuyBoosterSuccessfulEvent += onSuccessful;
        PaymentMgr.onBuyBoosterFailedEvent += onFailed;
        m_buying = true;
        // A rejected request clears the flag here, so the loop below exits at once and the dialog
        // stays open unless stock already exists.
        if (!PaymentMgr.inst.buyBooster(boosterType, count))
        {
            m_buying = false;
        }
        while (m_buying)
        {
            // Yields one frame per check until a success or failure handler clears m_buying.
            yield return null;
        }
        PaymentMgr.onBuyBoosterSuccessfulEvent -= onSuccessful;
        PaymentMgr.onBuyBoosterFailedEvent -= onFailed;
        DialogManager.inst.EnableLoading(false);
        List<CCPowerUp> allPowerUp = Inventory.inst.getBoosterByType(m_boosterType);
        int amount = Inventory.inst.getItemAmount(m_boosterType);

        // After the purchase, the booster is selected and the dialog closed only if an entry
        // exists and the amount is positive.
        if (allPowerUp.Count > 0 && amount > 0)
        {
            Inventory.inst.addToSelectedBoosters(allPowerUp[0]);
            this.onClose();
        }
    }

}
