/*
 * Steps a comic dialog through an ordered list of animation clips on the "Dialog" Animator, moving
 * from whichever clip is playing to the next one in the list. Both the curtain and the next button
 * advance it, but only the next button moves past a clip whose name ends in "pause". Start tells
 * StoryMgr the comic is ready, and passing the last clip tells StoryMgr the comic has ended and
 * destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogComic : MonoBehaviour
{
    public List<AnimationClip> animClipList = new List<AnimationClip>();

    /// <summary>
    /// Starts at 1 and is post-incremented, so successive clicks report pre_game_comic_1, then
    /// pre_game_comic_2, and so on.
    /// </summary>
    int pageIdx = 1;

    void Start()
    {
        var fastForwardBtn = gameObject.transform.FindChild("curtain").GetComponent<UIButton>();
        EventDelegate.Add(fastForwardBtn.onClick, FastForward);

        var nextBtn = gameObject.transform.FindChild("Dialog/nextBtn Root/nextBtn Anim/nextBtn").GetComponent<UIButton>();
        EventDelegate.Add(nextBtn.onClick, EnterNextPage);

        StoryMgr.inst.NotifyComicReady();

        SoundMgr.inst.musicPlayer.Play(MusicPlayer.Track.MapMusic);
    }

    void _implement(bool skipPause = false)
    {
        var animator = gameObject.transform.FindChild("Dialog").GetComponent<Animator>();
        var curAnimState = animator.GetCurrentAnimatorStateInfo(0);
        int index = 0;
        bool isPause = false    ;
        // Index stays at Count when no clip matches the current state, so an unmatched state ends
        // the comic below, just as the last clip does.
        for (index = 0; index < animClipList.Count; ++index)
        {
            var clip = animClipList[index];
            if (curAnimState.IsName(clip.name))
            {
                if (clip.name.EndsWith("pause"))
                {
                
                    isPause = true;
                }
                break;
            }
        }

        if (isPause && !skipPause)
        {
        
            return;
        }
        if (index < animClipList.Count - 1)
        {
            var nextClip = animClipList[index + 1];
            animator.Play(nextClip.name);
        }
        else
        {

            StoryMgr.inst.NotifyComicEnd();

            Destroy(gameObject);
        }
    }

    void FastForward()
    {
        _implement();
    }

    void EnterNextPage()
    {
        _implement(true);
        WELVINOFacade.reportEvent(new WELVINOTutorialEventData("pre_game_comic_" + pageIdx++ , "Click"));
    }
}
