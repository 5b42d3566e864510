// Stand-in for NGUI: grids, scroll views, anchors, localization and the small helpers (NGUIMath, NGUITools, RealTime).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public bool repositionNow;

	/// <summary>Lays the active children out in their order, one cell apart.</summary>
	public virtual void Reposition()
	{
		int i = 0;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(i * cellWidth, 0f, 0f) : new Vector3(0f, -i * cellHeight, 0f);
			i++;
		}
	}

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal }

	public Movement movement;
	public bool isDragging;

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars) { }

	public void UpdateScrollbars(bool recalculateBounds) { }
}

/// <summary>The stand-in's panel has no offset to spring back from, so an enabled spring settles and turns off on its next frame.</summary>
public class SpringPanel : MonoBehaviour
{
	void Update() { enabled = false; }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback();

	public OnCenterCallback onFinished;
	public GameObject centeredObject;
	bool m_moving;

	/// <summary>Centres at once and tells onFinished on the next frame, as the spring would.</summary>
	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
		m_moving = true;
	}

	void Update()
	{
		if (!m_moving) return;
		m_moving = false;
		if (onFinished != null) onFinished();
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Center }

	public GameObject container;
	public Side side = Side.Center;
	public Vector2 relativeOffset;
	public Vector2 pixelOffset;
}

/// <summary>Texts by language; Get gives the key where it has no text. A host or a test gives the texts with Set.</summary>
public static class Localization
{
	static readonly Dictionary<string, Dictionary<string, string>> s_texts = new Dictionary<string, Dictionary<string, string>>();

	public static string language = "English";

	public static string[] knownLanguages { get { return new List<string>(s_texts.Keys).ToArray(); } }

	internal static void Set(string languageName, Dictionary<string, string> texts) { s_texts[languageName] = texts; }

	public static string Get(string key)
	{
		Dictionary<string, string> texts;
		string text;
		return s_texts.TryGetValue(language, out texts) && texts.TryGetValue(key, out text) ? text : key;
	}

	public static string Format(string key, params object[] parameters) { return string.Format(Get(key), parameters); }
}

public class UILocalize : MonoBehaviour
{
	/// <summary>Empty, not null, as the engine gives an unset serialized string.</summary>
	public string key = "";
	bool m_started;

	void Start()
	{
		m_started = true;
		OnLocalize();
	}

	void OnEnable() { if (m_started) OnLocalize(); }

	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		label.text = Localization.Get(key);
	}
}

public static class NGUIMath
{
	/// <summary>Moves from towards to as a spring of this strength does over deltaTime.</summary>
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		int ms = Mathf.RoundToInt(Mathf.Min(deltaTime, 1f) * 1000f);
		float f = 0f;
		for (int i = 0; i < ms; i++) f = Mathf.Lerp(f, 1f, 0.001f * strength);
		return Vector3.Lerp(from, to, f);
	}
}

public static class NGUITools
{
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform t in go.transform) SetLayer(t.gameObject, layer);
	}
}

public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
