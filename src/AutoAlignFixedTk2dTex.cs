/*
 * Sizes a tk2d sprite built from a texture to match the tk2d camera, and resizes it each time a
 * "level_tk2d_cam_changed" message arrives. It computes the sprite's pixels per meter from the
 * screen aspect, the camera's native resolution and an optional dialog tween scale, then rebuilds
 * the sprite.
 */
using UnityEngine;

public class AutoAlignFixedTk2dTex : MonoBehaviour {

    public enum ScaleType
    {
        From,
        To
    }

    /// <summary>
    /// Picks the DialogTweenScale's from or to x value as the size factor; without that component
    /// the factor stays 1.
    /// </summary>
    public ScaleType m_scaleType = ScaleType.From;

    private void Awake()
    {
        Messenger.AddListener("level_tk2d_cam_changed", UpdateAlignByMode);
    }

    public void UpdateAlignByMode () {
        tk2dSpriteFromTexture sft=gameObject.GetComponent<tk2dSpriteFromTexture>();
        if (sft == null||PrefabMgr.inst==null)
        {
            return;
        }
        
        Texture texture=sft.texture;
        tk2dCamera cam = PrefabMgr.inst.tk2dCamera.gameObject.GetComponent<tk2dCamera>();
        if ( texture==null || cam == null)
        {
            return;
        }
        UIAutoAlign.AlignResolution mode=UIAutoAlignRoot.m_AlignMode;
        
        float dialogScaleFactor=1;
        DialogTweenScale sca = gameObject.GetComponent<DialogTweenScale>();
        if (sca != null)
        {
            if (m_scaleType == ScaleType.From)
            {
                dialogScaleFactor = sca.from.x;
            }
            else
            {
                dialogScaleFactor = sca.to.x;
            }
        }
        
        if (mode==UIAutoAlign.AlignResolution.Wide)
        {
            // Wide mode fits the texture height. Example: native width 960 on a 1920x1080 screen
            // gives realWidth 540; at 100 pixels per meter hotScale is 5.4, so a 1080-pixel
            // texture with factor 1 gets 200 pixels per meter and is 5.4 units tall.
            float realWidth=1f*cam.nativeResolutionWidth*Screen.height/Screen.width;
            float hotScale = realWidth / cam.CameraSettings.orthographicPixelsPerMeter;


            float paintAreaWidth =hotScale*Screen.width/Screen.height;

            float scale =( texture.height*dialogScaleFactor)/hotScale;
            sft.spriteCollectionSize.pixelsPerMeter = scale;

            sft.ForceBuild();

        }
        else
        {
            // Mirrors the Wide case, but fits the texture width against the native height scaled
            // by screen width over height.
            float realHeight = 1f * cam.nativeResolutionHeight * Screen.width / Screen.height;
            float hotScale = realHeight / cam.CameraSettings.orthographicPixelsPerMeter;
            float paintAreaHeight = hotScale * Screen.height / Screen.width;
            float scale = (texture.width * dialogScaleFactor) / hotScale;
            sft.spriteCollectionSize.pixelsPerMeter = scale;
            sft.ForceBuild();
        }
    }

    private void OnDestroy()
    {
        if (Application.isPlaying && !AppManager.isApplicationQuit)
        {
            Messenger.RemoveListener("level_tk2d_cam_changed", UpdateAlignByMode);
        }
    }

}
