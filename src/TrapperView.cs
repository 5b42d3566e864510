using UnityEngine;

/// <summary>
/// The look of a trap: the prefab instance it drives, and that object's adapter.
/// </summary>
public class TrapperView
{
	protected ITrapper r_trapper;
	protected GameObject r_trapperObj;
	protected GameObjAdapter r_adapter;

	public TrapperView(ITrapper t, GameObject prefabInstance)
	{
		r_trapper = t;
		r_trapperObj = prefabInstance;
		r_adapter = prefabInstance.GetComponent<GameObjAdapter>();
	}

	public virtual void init()
	{
	}
}

/// <summary>
/// What a view tells its prefab's adapter (sent as "MessageHandler").
/// </summary>
public class AdapterMessage
{
	public enum MESSAGE_TYPES
	{
		INIT = 1
	}

	public int messageType;
	public string objType = string.Empty;
	public string objColor = string.Empty;
	public bool objActive = true;
	public int yieldFrame;
}
