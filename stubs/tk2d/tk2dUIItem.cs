// Stand-in for the 2D toolkit's touchable UI item and toggle button. The player touches an item
// with Touch(); there is no raycast: the player itself keeps a touch to the front layer.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnClick;
	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnClickUIItem;

	/// <summary>True while the item is enabled, its object is active in the hierarchy and any collider on that object is enabled.</summary>
	public bool CanTouch {
		get {
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Collider collider = GetComponent<Collider>();
			return collider == null || collider.enabled;
		}
	}

	/// <summary>
	/// A press and release on the item: OnDown, OnDownUIItem, OnClick, OnClickUIItem in that order.
	/// Returns false, raising nothing, when the item cannot take a touch.
	/// </summary>
	public bool Touch() {
		if (!CanTouch) return false;
		if (OnDown != null) OnDown();
		if (OnDownUIItem != null) OnDownUIItem(this);
		if (OnClick != null) OnClick();
		if (OnClickUIItem != null) OnClickUIItem(this);
		return true;
	}
}

/// <summary>Flips IsOn on each click of its item (uiItem, or the item on its own object).</summary>
public class tk2dUIToggleButton : MonoBehaviour
{
	public tk2dUIItem uiItem;
	public event Action<tk2dUIToggleButton> OnToggle;

	private bool isOn;

	/// <summary>Setting a new value raises OnToggle.</summary>
	public bool IsOn {
		get { return isOn; }
		set {
			if (isOn == value) return;
			isOn = value;
			if (OnToggle != null) OnToggle(this);
		}
	}

	void OnEnable() {
		if (uiItem == null) uiItem = GetComponent<tk2dUIItem>();
		if (uiItem != null) uiItem.OnClick += Flip;
	}

	void OnDisable() {
		if (uiItem != null) uiItem.OnClick -= Flip;
	}

	private void Flip() {
		IsOn = !IsOn;
	}
}
