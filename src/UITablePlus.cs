using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grid of TableItems made from one original: setItems clones the original for each datum, up
/// to MAX_VIEW_ITEMS, and binds it at once with InitData.
/// </summary>
public class UITablePlus : UIGrid
{
	public int MAX_VIEW_ITEMS = 10;
	public List<TableItem> items = new List<TableItem>();

	private GameObject m_original;
	private Action m_itemClick;

	public void setOriginal(GameObject original)
	{
		m_original = original;
	}

	public void setItemClick(Action onItemClick)
	{
		m_itemClick = onItemClick;
	}

	public void setItems(IList data, bool reposition)
	{
		clear();
		for (int i = 0; i < data.Count && i < MAX_VIEW_ITEMS; i++)
		{
			GameObject go = Instantiate(m_original);
			go.transform.SetParent(transform, false);
			TableItem item = go.GetComponent<TableItem>();
			item.InitData(data[i]);
			UIEventListener.Get(go).onClick = onItemClick;
			items.Add(item);
		}
		if (reposition) Reposition();
	}

	public void clear()
	{
		foreach (TableItem item in items)
			if (item != null) Destroy(item.gameObject);
		items.Clear();
	}

	/// <summary>Lays the items out in their order, one cell apart.</summary>
	public override void Reposition()
	{
		for (int i = 0; i < items.Count; i++)
			items[i].transform.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(i * cellWidth, 0f, 0f) : new Vector3(0f, -i * cellHeight, 0f);
	}

	private void onItemClick(GameObject go)
	{
		if (m_itemClick != null) m_itemClick();
	}
}
