// Stand-in for 2D Toolkit (tk2d): sprites keep their sprite name, colour and clip rect; a host presses a button with SendMessage("OnClick").
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public string spriteName;

	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}

public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 100f;
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
	public Texture texture;

	/// <summary>
	/// ForceBuild does nothing in this stub. In 2D Toolkit it builds the sprite from the texture.
	/// </summary>
	public void ForceBuild() { }
}

public class tk2dCameraSettings
{
	public float orthographicPixelsPerMeter = 100f;
}

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 640;
	tk2dCameraSettings m_settings = new tk2dCameraSettings();

	public tk2dCameraSettings CameraSettings { get { return m_settings; } }
}

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	public event ButtonHandlerDelegate ButtonPressedEvent;

	void OnClick() { if (enabled && ButtonPressedEvent != null) ButtonPressedEvent(this); }
}
