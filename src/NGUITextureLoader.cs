using UnityEngine;

/// <summary>
/// Loads a picture from a URL into the UITexture beside it. The pictures are Facebook art that is not
/// fetched here, so a blank texture stands in for each.
/// </summary>
public class NGUITextureLoader : MonoBehaviour
{
	public string url;

	public void Load(string url, bool useCache)
	{
		this.url = url;
		UITexture texture = GetComponent<UITexture>();
		if (texture != null)
		{
			texture.mainTexture = new Texture2D(texture.width, texture.height, TextureFormat.RGB24, false);
			texture.mainTexture.name = url;
		}
	}
}
