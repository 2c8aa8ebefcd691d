// Stand-in for NGUI 2.x UIPopupList: a list of items and the selected one; selecting sends
// eventReceiver.functionName with the item. A tap opens the drop-down list of the items; a tap on
// one selects it and closes the list.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Popup List")]
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";

	[SerializeField] string mSelectedItem;
	GameObject mChild;

	public string selection
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem != value)
			{
				mSelectedItem = value;
				if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
					eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Start ()
	{
		if (string.IsNullOrEmpty(mSelectedItem))
		{
			if (items.Count > 0) selection = items[0];
		}
		else
		{
			string s = mSelectedItem;
			mSelectedItem = null;
			selection = s;
		}
	}

	/// <summary>
	/// A tap on the list: its drop-down opens, a child "Drop-down List" holding one label for each
	/// item (named after it) that a tap picks; a tap while it is open closes it.
	/// </summary>
	void OnClick ()
	{
		if (mChild != null)
		{
			Close();
			return;
		}
		if (!enabled || items.Count == 0) return;
		mChild = new GameObject("Drop-down List");
		mChild.transform.parent = transform;
		foreach (string item in items)
		{
			GameObject go = new GameObject(item);
			go.transform.parent = mChild.transform;
			go.AddComponent<UILabel>().text = item;
			go.AddComponent<BoxCollider>();
			UIButtonMessage message = go.AddComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnItemClick";
		}
	}

	/// <summary>A tap on an item: the list closes and the item becomes the selection.</summary>
	void OnItemClick (GameObject item)
	{
		Close();
		selection = item.name;
	}

	void Close ()
	{
		mChild.SetActive(false);
		Destroy(mChild);
		mChild = null;
	}
}
