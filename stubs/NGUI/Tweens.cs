// Stand-in for NGUI: the tweens, which advance with the frame loop and then fire their finished delegates.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Style style;
	public float delay;
	public float duration = 1f;
	public AnimationCurve animationCurve = new AnimationCurve();
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float m_factor;
	float m_direction = 1f;
	float m_startTime = -1f;

	public float tweenFactor { get { return m_factor; } set { m_factor = Mathf.Clamp01(value); } }

	void Update()
	{
		if (m_startTime < 0f) m_startTime = Time.time + delay;
		if (Time.time < m_startTime) return;
		// This stub steps with scaled Time.deltaTime, unlike NGUI, whose tweens by default ignore
		// the time scale.
		m_factor += (duration > 0f ? Time.deltaTime / duration : 1000f) * m_direction;
		if (style == Style.Loop && m_factor > 1f) m_factor -= Mathf.Floor(m_factor);
		else if (style == Style.PingPong && (m_factor > 1f || m_factor < 0f))
		{
			m_factor = Mathf.Clamp01(m_factor);
			m_direction = -m_direction;
		}
		if (style == Style.Once && (m_factor > 1f || m_factor < 0f))
		{
			m_factor = Mathf.Clamp01(m_factor);
			Sample(m_factor, true);
			enabled = false;
			if (current != null) return;
			current = this;
			EventDelegate.Execute(onFinished);
			current = null;
		}
		else Sample(m_factor, false);
	}

	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del.callback); }

	/// <summary>
	/// This stub passes the clamped factor straight to OnUpdate, unlike NGUI, which first shapes it
	/// through animationCurve.
	/// </summary>
	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

	/// <summary>Not in stock NGUI: samples as the two-argument form.</summary>
	public void Sample(float factor, bool isFinished, bool instant) { Sample(factor, isFinished); }

	public void Play() { Play(true); }

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		m_direction = forward ? 1f : -1f;
		if (!enabled) { enabled = true; m_startTime = -1f; }
	}

	public void ResetToBeginning()
	{
		m_startTime = -1f;
		m_factor = m_direction < 0f ? 1f : 0f;
		Sample(m_factor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.m_factor = 0f;
		comp.m_direction = 1f;
		comp.m_startTime = -1f;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void OnUpdate(float f, bool isFinished) { transform.localScale = from * (1f - f) + to * f; }
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localRotation = Quaternion.Euler(from * (1f - f) + to * f); }
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	protected override void OnUpdate(float f, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, f);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	UIRect rect { get { return GetComponent<UIRect>(); } }

	protected override void OnUpdate(float f, bool isFinished) { if (rect != null) rect.alpha = Mathf.Lerp(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.rect != null ? comp.rect.alpha : 1f;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
