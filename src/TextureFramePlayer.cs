/*
 * Plays a TextureFramePack into a single texture by decoding the current frame's bytes into it at
 * each frame step. play resets to frame 0 and starts a clock that advances one frame per
 * frameDelta; when it passes the last frame it stays there, stops and calls the end callback.
 * setCurrentFrame shows a frame directly without starting playback.
 */
using UnityEngine;


public class TextureFramePlayer : MonoBehaviour
{
    public delegate void OnPlayEndCallBack();

    protected Texture2D m_texture;
    public float frameDelta = 0.2f;
    protected float m_delta = 0;
    protected int m_currentFrame;

    protected bool m_onPlay;

    protected TextureFramePack m_textureFramePack = new TextureFramePack();

    protected OnPlayEndCallBack m_playEndCallBack;

    public Texture2D texture
    {
        get { return m_texture; }
    }

    private void Awake()
    {
        // The engine refuses to create a texture while a component is constructed.
        m_texture = new Texture2D(10, 10, TextureFormat.RGB24, false);
    }

    private void OnDestroy()
    {
        if (m_texture)
        {
            GameObject.DestroyImmediate(m_texture);
        }
        m_textureFramePack = null;
    }


    // Use this for initialization
    private void Start()
    {

    }

    private void Update()
    {
        if (!m_onPlay)
        {
            return;
        }

        if (m_textureFramePack == null || m_textureFramePack.frameCount <= 0)
        {
            return;
        }

        m_delta += Time.deltaTime;
        // With frameDelta 0.2 and three frames, frames 1 and 2 show at 0.2 and 0.4 seconds. At 0.6
        // the index clamps back to 2, playback stops, the callback runs, and frame 2 is loaded
        // again.
        if (m_delta >= frameDelta)
        {
            m_delta -= frameDelta;
            m_currentFrame++;
            if (m_currentFrame >= m_textureFramePack.frameCount)
            {
                m_currentFrame = m_textureFramePack.frameCount - 1;
                m_onPlay = false;
                m_playEndCallBack();
            }
            updateToFrame(m_currentFrame);
        }
    }

    void updateToFrame(int frameIndex)
    {
        if (m_texture)
        {
            m_texture.LoadImage(m_textureFramePack.getFrameByteData(frameIndex));
        }
    }

    //params
    public void setTextureFramePack(TextureFramePack textureFramePack)
    {
        m_textureFramePack = textureFramePack;
    }

    public void setCurrentFrame(int frameIndex)
    {
        if (m_textureFramePack != null && frameIndex < m_textureFramePack.frameCount)
        {
            m_currentFrame = frameIndex;
            updateToFrame(frameIndex);
        }
    }

    //将m_currentFrame置0，m_onplay＝true
    public void play(float frameDelta, OnPlayEndCallBack callBack)
    {
        m_playEndCallBack = callBack;
        this.frameDelta = frameDelta;
        // Frame 0 is not loaded here, so the texture keeps whatever it last held until the first
        // step shows frame 1.
        m_currentFrame = 0;
        m_delta = 0;
        m_onPlay = true;
    }

    //将m_onplay＝false
    public void pause()
    {
        m_onPlay = false;
    }
}
