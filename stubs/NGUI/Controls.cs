// Stand-in for NGUI: buttons, toggles, inputs, event listeners and EventDelegate; a host clicks with SendMessage("OnClick").
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public Callback callback;
	public bool oneShot;

	public EventDelegate(Callback call) { callback = call; }

	/// <summary>Adding the same callback again keeps the one already in the list.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		foreach (EventDelegate d in list)
			if (d.callback == callback) return d;
		var ed = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(ed);
		return ed;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list.RemoveAll(d => d.callback == callback) > 0;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d.oneShot) list.Remove(d);
			if (d.callback != null) d.callback();
		}
	}

	/// <summary>Calls the target's public method of that name.</summary>
	public EventDelegate(MonoBehaviour target, string methodName) { callback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), target, methodName); }
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Disabled }

	public GameObject tweenTarget;
	public State state;

	/// <summary>
	/// This stub only stores the state and ignores instant, unlike NGUI, which also tweens the
	/// button's colour to match the new state.
	/// </summary>
	public void SetState(State state, bool instant) { this.state = state; }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite;

	public bool isEnabled
	{
		// This stub reads the stored state, unlike NGUI, which reports whether the button's
		// collider is enabled; here the setter changes no collider.
		get { return enabled && state != State.Disabled; }
		set { SetState(value ? State.Normal : State.Disabled, false); }
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> s_list = new List<UIToggle>();

	public static UIToggle current;

	public int group;
	/// <summary>
	/// This stub never reads startsActive, unlike NGUI, whose toggle takes it as its value when it
	/// starts.
	/// </summary>
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool m_isActive;

	/// <summary>A toggle of a group is turned off only by turning another of its group on.</summary>
	public bool value
	{
		get { return m_isActive; }
		set { if (group == 0 || value) Set(value); }
	}

	void OnEnable() { s_list.Add(this); }

	void OnDisable() { s_list.Remove(this); }

	void OnClick() { if (enabled) value = !value; }

	void Set(bool state)
	{
		if (m_isActive == state) return;
		if (group != 0 && state)
			foreach (UIToggle t in s_list.ToArray())
				if (t != null && t != this && t.group == group) t.Set(false);
		m_isActive = state;
		if (current != null) return;
		current = this;
		EventDelegate.Execute(onChange);
		current = null;
	}
}

public class UIInput : MonoBehaviour
{
	string m_value = "";

	/// <summary>Set to null, it reads back empty.</summary>
	public string value
	{
		get { return m_value; }
		set { m_value = value ?? ""; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	public float value;
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;
	public VoidDelegate onDragStart;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}

	void OnClick() { if (onClick != null) onClick(gameObject); }

	void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
}
