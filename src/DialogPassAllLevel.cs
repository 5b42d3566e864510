/*
 * Shows the dialog reached once every level is cleared and lets the player post a feed entry built
 * from localized title and description text. shareFB packs the post fields into a form, sends it
 * through the FB API as a POST to the current user's feed, and closes the dialog without waiting
 * for the reply; onShareComplete only logs the outcome.
 */
using UnityEngine;

public class DialogPassAllLevel : SoundDialog
{
    protected virtual void Awake()
    {
        base.Awake();
      
    }

    #region extends from SoundDialog
    public override void Enter()
    {
        base.Enter();
    }
    #endregion

    #region sns facebook share
    public void shareFB()
    {
        string link = "https://page.example/game";
        string name = Localization.Get("feed_wall_complete_all_title");
        // The caption reuses the title key, so caption and name show the same text.
        string cap =  Localization.Get("feed_wall_complete_all_title");
        string desc = Localization.Get("feed_wall_complete_all_desc");
        string cs = "http://cdn.example/opengraph/complete.png";
        WWWForm par = new WWWForm();
        par.AddField("toId", "");
        par.AddField("link", link);
        par.AddField("name", name);
        par.AddField("caption", cap);
        par.AddField("description", desc);
        par.AddField("picture", cs);
        FB.API("/me/feed", Facebook.HttpMethod.POST, onShareComplete, par);
        // The close follows the request at once, so the dialog is dismissed whatever the share
        // result turns out to be.
        onClose();
    }
    void onShareComplete(FBResult result)
    {
        Debuger.Log("##onShareComplete#===");
        // On failure both the error and the raw response text are logged; on success only the
        // response text is logged.
        if (result.Error != null)
        {
           Debuger.Log("Error Response:\n" + result.Error);
           Debuger.Log("Error Response:\n" + result.Text);
        }
        else
        {
            Debug.Log("result.Text:" + result.Text);
        }
    }
    #endregion
}
