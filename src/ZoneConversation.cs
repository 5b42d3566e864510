/*
 * Waits for the exit color tween on the conversation background, then tells StoryMgr the
 * conversation has ended and destroys its object. If no tween on that background has EXIT status,
 * nothing is hooked.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZoneConversation : MonoBehaviour {

    void Start()
    {
        var bgTweenList = new List<DialogTweenColor>();

        transform.FindChild("dialog/npc/BG").GetComponents<DialogTweenColor>(bgTweenList);
        foreach(var bgTween in bgTweenList)
        {
            if (bgTween.getStatus() == DialogTweenStatus.EXIT)
            {
                bgTween.AddOnFinished(OnExitFinished);
                break;
            }
        }
    }

    void OnExitFinished()
    { 
        StoryMgr.inst.NotifyConvrsationEnd();
        Destroy(this.gameObject);
    }
}
