using UnityEngine;

/// <summary>
/// Sits on the UI root and tells the screen's shape: Wide when the screen is wider than tall, else
/// Tall. When the shape changes, every aligned element hears "Update Align By Mode" with it.
/// </summary>
public class UIAutoAlignRoot : MonoBehaviour
{
	/// <summary>Raised once an aligned element has woken.</summary>
	public static bool ready;
	/// <summary>The stored set the editor applies outside play mode.</summary>
	public static UIAutoAlign.AlignResolution EditorInitAlignMode = UIAutoAlign.AlignResolution.Tall;
	public static UIAutoAlign.AlignResolution m_AlignMode = matchScreen();

	/// <summary>The index of the set that matches the screen, the same as m_AlignMode.</summary>
	public static int GetMatchAlignIndex()
	{
		return (int)m_AlignMode;
	}

	static UIAutoAlign.AlignResolution matchScreen()
	{
		return Screen.width > Screen.height ? UIAutoAlign.AlignResolution.Wide : UIAutoAlign.AlignResolution.Tall;
	}

	void Awake()
	{
		m_AlignMode = matchScreen();
	}

	void Update()
	{
		UIAutoAlign.AlignResolution mode = matchScreen();
		if (mode == m_AlignMode)
		{
			return;
		}
		m_AlignMode = mode;
		Messenger.Broadcast<UIAutoAlign.AlignResolution>("Update Align By Mode", m_AlignMode);
	}
}
