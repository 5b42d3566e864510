/*
 * A tutorial pop that points an arrow and a localized hint at the UIButton passed as info, hiding
 * dialog, NPC and next/skip buttons. Init sets these flags and the arrow offset, then
 * resetPosition moves the mask and arrow onto the button; clicking the button removes the pop.
 */
using UnityEngine;

/// <summary>
/// 指向按钮的箭头提醒
/// </summary>
public class TutorialPopForDailyReward : TutorialPopBase
{
    UIButton button;

    Transform buttonTrans;

    UILabel arrowHint;

    public override void Init(string type, object info)
    {
        // info must be a UIButton, or this cast throws.
        button = (UIButton)info;
        this.buttonTrans = button.transform;
        EventDelegate.Add(button.onClick, OnButtonClicked);
        this.showDialog = false;
        this.showArrow = true;
        this.showNextBtn = false;
        this.showSkipBtn = false;
        this.forceShowSkipBtn = false;
        this.showNpc = false;

        int offsetY = 0;
        var widget = button.GetComponent<UIWidget>();
        if (widget != null)
        {
            // Half the widget height, e.g. 80 gives 40; stays 0 without a UIWidget.
            offsetY = widget.height / 2;
        }
        this.arrowOffset = new Vector3(0, offsetY, 0);

        Transform t = this.arrowSprite.transform.parent.FindChild("arrowHint");
        if (t != null)
	    {
            t.gameObject.SetActive(true);
            this.arrowHint = t.GetComponent<UILabel>();
            this.arrowHint.text = Localization.Get("Daily_reward_tutorial");
	    }
	

        


        this.resetPosition(1);

        base.Init(type, info);
    }

    public override bool Back()
    {
        return false;
    }

    public override void resetPosition(float multi)
    {
        this.mask.resetPosition(multi);
        Vector3 p = this.buttonTrans.position;
        // Zeroing z keeps the mask and arrow in the UI plane.
        p.z = 0;
        this.mask.transform.position = p;
        this.arrowPos = p;

        this.resetArrow(false);

        if (this.arrowHint != null)
        {
            // Shifts the hint down by twice the offset, e.g. offset 40 moves it 80 units.
            this.arrowHint.transform.localPosition -=  this.arrowOffset * 2;
        }
    }

    void OnButtonClicked()
    {
        // Unsubscribing keeps the handler from staying on the button after the pop is removed.
        EventDelegate.Remove(this.button.onClick, OnButtonClicked);
        this.removePop();
    }
}
