// Stand-in for NGUI's UIPopupList: keeps its items and the selected value; a change runs onChange
// with UIPopupList.current set. No list is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// items and itemData run in parallel; data gives the entry at the selected item's first index, or
/// null.
/// </summary>
public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<object> itemData = new List<object>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem != value)
			{
				mSelectedItem = value;
				if (mSelectedItem != null && current == null)
				{
					current = this;
					try
					{
						EventDelegate.Execute(onChange);
					}
					finally
					{
						current = null;
					}
				}
			}
		}
	}

	public object data
	{
		get
		{
			int index = items.IndexOf(mSelectedItem);
			return (index > -1 && index < itemData.Count) ? itemData[index] : null;
		}
	}

	public void Clear ()
	{
		items.Clear();
		itemData.Clear();
	}

	public void AddItem (string text)
	{
		items.Add(text);
		itemData.Add(null);
	}

	public void AddItem (string text, object data)
	{
		items.Add(text);
		itemData.Add(data);
	}

	public void RemoveItem (string text)
	{
		int index = items.IndexOf(text);
		if (index != -1)
		{
			items.RemoveAt(index);
			if (index < itemData.Count) itemData.RemoveAt(index);
		}
	}
}
