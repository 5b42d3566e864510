// Stand-in for iTween: MoveTo/ScaleTo/FadeTo move the object with the frame loop, then call "oncomplete" by name; iTweenPath keeps named paths.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeInOutQuad }
	public enum LoopType { none, loop }

	Hashtable m_args;
	string m_type;
	Vector3 m_from;
	Vector3[] m_path;
	float m_startTime;
	float m_time;

	/// <summary>Keys are case-insensitive, as iTween reads them.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { launch(target, args, "move"); }

	public static void ScaleTo(GameObject target, Hashtable args) { launch(target, args, "scale"); }

	/// <summary>Nothing is drawn, so a fade only takes its time and completes.</summary>
	public static void FadeTo(GameObject target, Hashtable args) { launch(target, args, "fade"); }

	public static void Stop(GameObject target) { Stop(target, false); }

	public static void Stop(GameObject target, bool includechildren)
	{
		foreach (iTween t in includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>())
		{
			t.enabled = false;
			Destroy(t);
		}
	}

	static void launch(GameObject target, Hashtable args, string type)
	{
		iTween t = target.AddComponent<iTween>();
		t.m_args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		t.m_type = type;
		t.m_time = args.ContainsKey("time") ? Convert.ToSingle(t.m_args["time"]) : 1f;
		t.m_startTime = Time.time + (t.m_args.ContainsKey("delay") ? Convert.ToSingle(t.m_args["delay"]) : 0f);
	}

	bool isLocal { get { return m_args.ContainsKey("islocal") && (bool)m_args["islocal"]; } }

	Vector3 position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	void Update()
	{
		if (Time.time < m_startTime) return;
		if (m_path == null)
		{
			m_from = m_type == "scale" ? transform.localScale : position;
			var path = new List<Vector3> { m_from };
			if (m_args["path"] is Vector3[] nodes) path.AddRange(nodes);
			else if (m_args.ContainsKey("position")) path.Add((Vector3)m_args["position"]);
			else if (m_args.ContainsKey("scale")) path.Add((Vector3)m_args["scale"]);
			m_path = path.ToArray();
		}
		float f = m_time > 0f ? Mathf.Clamp01((Time.time - m_startTime) / m_time) : 1f;
		Vector3 v = pointAt(ease(f));
		if (m_type == "move") position = v;
		else if (m_type == "scale") transform.localScale = v;
		call("onupdate");
		if (f < 1f) return;
		if (m_args.ContainsKey("looptype") && (LoopType)m_args["looptype"] == LoopType.loop) { m_startTime = Time.time; return; }
		Destroy(this);
		call("oncomplete");
	}

	float ease(float f)
	{
		switch (m_args.ContainsKey("easetype") ? (EaseType)m_args["easetype"] : EaseType.linear)
		{
			case EaseType.easeInQuad: return f * f;
			case EaseType.easeInOutQuad: return f < 0.5f ? 2f * f * f : 1f - 2f * (1f - f) * (1f - f);
			default: return f;
		}
	}

	/// <summary>Along the path's straight pieces, each taking an equal share.</summary>
	Vector3 pointAt(float f)
	{
		// iTween itself moves along a curve through the path's nodes. Positions between nodes
		// therefore differ from the straight pieces used in this stub.
		if (m_path.Length < 2) return m_path[0];
		float p = f * (m_path.Length - 1);
		int i = Mathf.Min((int)p, m_path.Length - 2);
		return Vector3.Lerp(m_path[i], m_path[i + 1], p - i);
	}

	void call(string key)
	{
		if (!(m_args[key] is string method)) return;
		GameObject target = m_args[key + "target"] as GameObject ?? gameObject;
		target.SendMessage(method, m_args[key + "params"], SendMessageOptions.DontRequireReceiver);
	}
}

public class iTweenPath : MonoBehaviour
{
	static readonly List<iTweenPath> s_paths = new List<iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3> { Vector3.zero, Vector3.zero };

	public int nodeCount { get { return nodes.Count; } }

	void OnEnable() { s_paths.Add(this); }

	void OnDisable() { s_paths.Remove(this); }

	/// <summary>The nodes of the enabled path of that name (any case), or null.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath p in s_paths)
			if (p != null && string.Equals(p.pathName, requestedName, StringComparison.OrdinalIgnoreCase)) return p.nodes.ToArray();
		Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
		return null;
	}
}
