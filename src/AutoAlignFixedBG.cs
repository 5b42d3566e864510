/*
 * Keeps a UITexture anchored edge to edge on the dialog container under the UI root, and lays it
 * out again each time an "Update Align By Mode" message brings an align mode. Awake subscribes,
 * marks the align root ready and applies a mode once. OnDestroy unsubscribes only if Awake
 * recorded the subscription and the app is still playing and not quitting.
 */
using UnityEngine;

/// <summary>
/// Stretches this object's UITexture across the dialog container, fitting by height in the
/// Wide mode and by width in every other mode.
/// </summary>
public class AutoAlignFixedBG : MonoBehaviour
{
    /// <summary>
    /// Used only outside Wide mode, as the top anchor's absolute offset from the container's top
    /// edge; Wide mode pins the top with offset 0.
    /// </summary>
    public int verticleOffset;

    /// <summary>
    /// Set only when Awake runs while the application is not quitting; OnDestroy checks it before
    /// removing the listener.
    /// </summary>
    private bool initListener;

    private void Awake()
    {
        Messenger.AddListener<UIAutoAlign.AlignResolution>("Update Align By Mode", UpdateAlignByMode);
        UIAutoAlignRoot.ready = true;
        if(!AppManager.isApplicationQuit)
        {
            initListener = true;
        }

        // In the editor outside play mode the first layout uses the editor's initial mode;
        // otherwise it uses the current runtime mode.
        if(Application.isEditor && !Application.isPlaying)
        {
            UpdateAlignByMode(UIAutoAlignRoot.EditorInitAlignMode);
        }
        else
        {
            UpdateAlignByMode(UIAutoAlignRoot.m_AlignMode);
        }
    }


   public void UpdateAlignByMode(UIAutoAlign.AlignResolution mode)
   {
        UITexture texture = gameObject.GetComponent<UITexture>();
        if(null == texture)
        {
            return;
        }

        // Every anchor targets this container with relative 0 or 1, tying left and bottom to its
        // lower edges and right and top to its upper edges; ResetAnchors then applies the new
        // targets.
        GameObject dialogContainer = GOUtils.FindChild("Contain/DialogContainer", GOUtils.UI_ROOT);

        if(mode == UIAutoAlign.AlignResolution.Wide)
        {
            texture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;

            texture.leftAnchor.target = dialogContainer.transform;
            texture.leftAnchor.relative = 0;
            texture.leftAnchor.absolute = 0;

            texture.rightAnchor.target = dialogContainer.transform;
            texture.rightAnchor.relative = 1;
            texture.rightAnchor.absolute = 0;

            texture.topAnchor.target = dialogContainer.transform;
            texture.topAnchor.relative = 1;
            texture.topAnchor.absolute = 0;

            texture.bottomAnchor.target = dialogContainer.transform;
            texture.bottomAnchor.relative = 0;
            texture.bottomAnchor.absolute = 0;

            texture.ResetAnchors();
        }
        else
        {
            texture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;

            texture.leftAnchor.target = dialogContainer.transform;
            texture.leftAnchor.relative = 0;
            texture.leftAnchor.absolute = 0;

            texture.rightAnchor.target = dialogContainer.transform;
            texture.rightAnchor.relative = 1;
            texture.rightAnchor.absolute = 0;

            texture.topAnchor.target = dialogContainer.transform;
            texture.topAnchor.relative = 1;
            texture.topAnchor.absolute = verticleOffset;

            texture.bottomAnchor.target = dialogContainer.transform;
            texture.bottomAnchor.relative = 0;
            texture.bottomAnchor.absolute = 0;
            texture.ResetAnchors();
        }
   }

   private void OnDestroy()
   {
        if(initListener && Application.isPlaying && !AppManager.isApplicationQuit)
        {
            Messenger.RemoveListener<UIAutoAlign.AlignResolution>("Update Align By Mode", UpdateAlignByMode);
            initListener = false;
        }
   }
}
