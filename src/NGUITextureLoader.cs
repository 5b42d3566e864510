using UnityEngine;

/// <summary>
/// Puts a picture from the web (a friend's) on the UITexture beside it. The picture is art that is
/// not here, so a blank texture takes its place.
/// </summary>
public class NGUITextureLoader : MonoBehaviour
{
	private string m_url;

	/// <summary>A url already shown is not loaded again unless forceReload.</summary>
	public void Load(string url, bool forceReload)
	{
		if (url == m_url && !forceReload)
			return;
		m_url = url;
		UITexture texture = GetComponent<UITexture>();
		if (texture != null)
			texture.mainTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
	}
}
