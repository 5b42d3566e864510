using UnityEngine;

/// <summary>
/// Puts a picture from the web (a friend's) on the tk2d sprite beside it, at the target size. The
/// picture is art that is not here, so a blank texture of that size takes its place.
/// </summary>
public class TK2dTextureLoader : MonoBehaviour
{
	private float m_targetWidth = 1.0f;
	private float m_targetHeight = 1.0f;

	private string m_url;

	public void setTargetSize(float width, float height)
	{
		m_targetWidth = width;
		m_targetHeight = height;
	}

	/// <summary>A url already shown is not loaded again unless forceReload.</summary>
	public void Load(string url, bool forceReload)
	{
		if (url == m_url && !forceReload)
			return;
		m_url = url;
		tk2dSpriteFromTexture sprite = GetComponent<tk2dSpriteFromTexture>();
		if (sprite == null)
			return;
		sprite.texture = new Texture2D((int)m_targetWidth, (int)m_targetHeight, TextureFormat.RGB24, false);
		sprite.ForceBuild();
	}
}
