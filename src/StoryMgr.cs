/*
 * Decides when the opening comic and zone conversations are shown and tracks their progress
 * through flags that the UI objects set. The comic is loaded by CheckPreparingComic, reports
 * itself ready through NotifyComicReady, and reports its end through NotifyComicEnd, which records
 * the story as shown and broadcasts "intro". ShowUnlockZoneConversation is a coroutine that loads
 * a conversation prefab and yields each frame until NotifyConvrsationEnd is called.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class StoryMgr : MonoBehaviour
{
    public static StoryMgr inst;

    readonly string comic_path = "dialog/DialogComic";
    GameObject comicObj = null;
    bool isComicReady = false;

    readonly string conversation_path = "prefabs/ZoneConversation/ZoneConversation_";
    GameObject conversationObj = null;
    bool isConversationEnd = false;

    void Awake()
    {
        // Only the first instance becomes inst; later instances leave it in place.
        if (null == inst)
        {
            inst = this;
        }
    }

    /// <summary>
    /// Returns true while level 1 is the top unlocked level, the story has not been shown and the
    /// comic has not reported ready. The comic object is created only once.
    /// </summary>
    public bool CheckPreparingComic()
    {
        //Load comic resource 
        if (PlayerData.TopUnlockLevel == 1 && !PlayerData.ShowStory && !isComicReady)
        {
            if (comicObj == null)
            {
                LoadComic();
            }
            return true;
        }
        return false;
    }

    public bool CheckComicAvailable()
    {
        if (isComicReady)
        {
            PlayComic();

            return true;
        }
        return false;
    }

    public void NotifyComicReady()
    {
        isComicReady = true;
    }

    public void NotifyComicEnd()
    {
        isComicReady = false;

        PlayerData.ShowStory = true;
        Messenger.Broadcast("intro");
        PlayerData.IsIntroAnimShown = true;
    }

    void LoadComic()
    {
        comicObj = ResMgr.inst.CreateGO(comic_path, ResMgr.UnloadType.CUR_LEVEL);
        comicObj.transform.parent = GOUtils.UI_ROOT_CONTAIN.transform; 
        comicObj.transform.localPosition = Vector3.zero;
        comicObj.transform.localScale = Vector3.one;
        comicObj.GetComponent<DialogComic>(); // the comic prefab carries its DialogComic
    }

    void PlayComic()
    {
    }

    public IEnumerator ShowUnlockZoneConversation(int zoneId)
    {
        isConversationEnd = false;
        LoadConversation(zoneId);
        while (!isConversationEnd)
        {
            yield return null;
        }
    }

    void LoadConversation(int zoneId)
    {
        // A zoneId of 3 loads prefabs/ZoneConversation/ZoneConversation_3.
        conversationObj = ResMgr.inst.CreateGO(conversation_path + zoneId.ToString(), ResMgr.UnloadType.CUR_LEVEL);
        conversationObj.transform.parent = GOUtils.UI_ROOT_CONTAIN.transform;
        conversationObj.transform.localPosition = Vector3.zero;
        conversationObj.transform.localScale = Vector3.one;

        // The added ZoneConversation is what calls NotifyConvrsationEnd and so ends the wait loop
        // in ShowUnlockZoneConversation.
        conversationObj.AddComponent<ZoneConversation>();
    }

    public bool IsConversationEnd()
    {
        return isConversationEnd;
    }

    public void NotifyConvrsationEnd()
    {
        isConversationEnd = true;
    }
}
