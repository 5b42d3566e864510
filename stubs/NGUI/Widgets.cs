// Stand-in for NGUI: the widgets and panels, which keep their properties (nothing is drawn).
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public void Set(float relative, float absolute) { this.relative = relative; this.absolute = Mathf.RoundToInt(absolute); }

		public void Set(Transform target, float relative, float absolute) { this.target = target; Set(relative, absolute); }
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	public void ResetAnchors() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public AspectRatioSource keepAspectRatio;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	public void MakePixelPerfect() { }
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Outline_2 }
	public enum Overflow { ShrinkContent, ResizeFreely, ResizeHeight }

	public string text = "";
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public NGUIText.Alignment alignment;
	public Overflow overflowMethod;
	public int maxLineCount;

	public int lineWidth { get { return width; } set { width = value; } }

	/// <summary>No font is measured: the printed size is the widget's size.</summary>
	public Vector2 printedSize { get { return new Vector2(width, height); } }
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIWidget
{
	public string spriteName = "";
	public UIAtlas atlas;

	public void ResizeCollider() { }

	/// <summary>Not in stock NGUI: a material drawn in place of the atlas's (null for the atlas's own).</summary>
	public Material materialCustom;
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0 }

	public Material dynamicMaterial;
}

public class UITexture : UIWidget
{
	public UIDrawCall drawCall;

	/// <summary>Bottom-left, top-left, top-right, bottom-right, around the pivot at the centre.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector3 c = transform.position, s = transform.lossyScale;
			float x = width * s.x / 2f, y = height * s.y / 2f;
			return new Vector3[] { c + new Vector3(-x, -y, 0f), c + new Vector3(-x, y, 0f), c + new Vector3(x, y, 0f), c + new Vector3(x, -y, 0f) };
		}
	}

	public Texture mainTexture;

	/// <summary>As the panel does once a textured widget is drawn: the draw call and its material come on its first LateUpdate.</summary>
	void LateUpdate()
	{
		if (drawCall != null || mainTexture == null) return;
		drawCall = new GameObject("_UIDrawCall").AddComponent<UIDrawCall>();
		drawCall.dynamicMaterial = new Material();
	}
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UIPanel : UIRect
{
	public enum PanelAlignment { Center }

	public int depth;
	public UIDrawCall.Clipping clipping;
	public Vector2 clipOffset;
	public Vector4 clipRange;
	public Vector2 clipSoftness = new Vector2(4f, 4f);
	public PanelAlignment panelAlignment;
	float m_alpha = 1f;

	public override float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }

	public void RebuildAllDrawCalls() { }
}
