using System;
using System.Collections.Generic;

/// <summary>
/// Named events between objects that do not know each other: Broadcast calls every listener of
/// that name at once; a broadcast nobody listens to does nothing.
/// </summary>
public static class Messenger
{
	static readonly Dictionary<string, Delegate> s_eventTable = new Dictionary<string, Delegate>();

	public static void AddListener(string eventType, Callback handler) { add(eventType, handler); }

	public static void AddListener<T>(string eventType, Callback<T> handler) { add(eventType, handler); }

	public static void RemoveListener(string eventType, Callback handler) { remove(eventType, handler); }

	public static void RemoveListener<T>(string eventType, Callback<T> handler) { remove(eventType, handler); }

	public static void Broadcast(string eventType)
	{
		Callback callback = find(eventType) as Callback;
		if (callback != null) callback();
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		Callback<T> callback = find(eventType) as Callback<T>;
		if (callback != null) callback(arg1);
	}

	static Delegate find(string eventType)
	{
		Delegate d;
		s_eventTable.TryGetValue(eventType, out d);
		return d;
	}

	/// <summary>Listeners of one event share one signature; a different one throws.</summary>
	static void add(string eventType, Delegate handler) { s_eventTable[eventType] = Delegate.Combine(find(eventType), handler); }

	static void remove(string eventType, Delegate handler)
	{
		Delegate d = Delegate.Remove(find(eventType), handler);
		if (d == null) s_eventTable.Remove(eventType);
		else s_eventTable[eventType] = d;
	}
}
