/*
 * Shows one item's icon and border, dimmed when the player lacks the item. It refreshes whenever
 * itemId is set or GameData reports that same item used.
 */
using UnityEngine;

public class ItemButton : MonoBehaviour
{
    public tk2dUIItem uiItem;
    public tk2dSprite iconSprite;
    public tk2dSlicedSprite borderSprite;

    private string _itemId;
    public string itemId {
        get {
            return _itemId;
        }
        set {
            _itemId = value;
            UpdateUI();
        }
    }


    /// <summary>
    /// Subscribed in Awake and removed in OnDestroy, so the handler lives as long as the button
    /// does.
    /// </summary>
    void Awake() {
        GameData.Instance.DidItemUse += DidItemUse;
    }

    void OnDestroy() {
        GameData.Instance.DidItemUse -= DidItemUse;
    }

    private void DidItemUse(string itemId) {
        if (itemId.Equals(this.itemId)) {
            UpdateUI();
        }
    }

    private void UpdateUI() {
        Item item = Item.FromId(itemId);
        iconSprite.SetSprite(item.spriteName);

        bool enabled = GameData.Instance.HasItem(itemId);
        iconSprite.color = new Color(1f, 1f, 1f, enabled ? 0.7f : 0.2f);
        borderSprite.color = enabled ? Color.white : Color.gray;

        // For a missing item, or for goddess_charm, the collider is turned off, so the button
        // takes no taps.
        if (!enabled || itemId.Equals("goddess_charm")) {
            BoxCollider boxCollider = GetComponent<BoxCollider>();
            boxCollider.enabled = false;
        }
    }
}
