/*
 * Builds the shop list once at Start: a GemTreasure with no item, one gem entry per store item
 * when billing is prepared, then the gold treasures, each as a row stacked down from the top. Row
 * clicks come back to one handler, which converts gems to gold or starts a gem purchase. On
 * destroy, the handler is removed from every child row.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureShopViewController : BaseViewController
{
    public tk2dUIScrollableArea scrollableArea;
    public TreasureRow treasureRowPrefab;
    public Transform rowsParent;

    static int TopY = 702;
    static int RowHeight = 134;
    static int PaddingY = 22;

    protected override void Awake() {
        base.Awake();
    }

    void Start() {
        UpdateUI();
    }

    void OnDestroy() {
        TreasureRow[] treasureRows = rowsParent.GetComponentsInChildren<TreasureRow>();
        foreach (TreasureRow treasureRow in treasureRows) {
            treasureRow.OnPurchaseTreasureButtonClick -= OnPurchaseTreasureButtonClick;
        }
    }

    private void UpdateUI() {
        List<Treasure> treasures = new List<Treasure>();
        treasures.Add(new GemTreasure(null));

        if (BillingUtils.Instance.IsPrepared) {
            Debug.Log(BillingUtils.Instance);
            Debug.Log(BillingUtils.Instance.GemItems);
            foreach (GemPurchasableItem item in BillingUtils.Instance.GemItems) {
                treasures.Add(new GemTreasure(item));
            }
        }

        treasures.AddRange(GoldTreasure.List);

        int cnt = 0;
        foreach (Treasure treasure in treasures) {
            TreasureRow treasureRow = Instantiate(treasureRowPrefab, Vector3.zero, Quaternion.identity) as TreasureRow;
            treasureRow.treasure = treasure;
            treasureRow.OnPurchaseTreasureButtonClick += OnPurchaseTreasureButtonClick;
            treasureRow.transform.parent = rowsParent;
            // Rows step down by padding plus height: row 0 sits at 702 - 22 = 680, and row 1 at
            // 702 - 44 - 134 = 524.
            int y = TopY - PaddingY * (cnt+1) - RowHeight * cnt;
            treasureRow.transform.localPosition = new Vector3(0, y);
            cnt++;
        }

        // Padding sits above each row and below the last one: three rows give 3 * 134 + 4 * 22 =
        // 490.
        scrollableArea.ContentLength = cnt*RowHeight + (cnt+1)*PaddingY;
    }

    private void OnPurchaseTreasureButtonClick(Treasure treasure) {
        // These are exact type checks, so a subclass of either treasure type matches neither
        // branch.
        if (treasure.GetType() == typeof(GoldTreasure)) {
            ConvertGemToGold(treasure as GoldTreasure);
        }
        else if (treasure.GetType() == typeof(GemTreasure)) {
            // A gem treasure without a positive amount opens the offers view instead of a
            // purchase.
            if (treasure.amount > 0) {
                if (GameData.Instance.CanAddGems(treasure as GemTreasure)) {
                    BillingUtils.Instance.PurchaseGem((treasure as GemTreasure).item);
                } else {
                    MainUIManager.Instance().ShowMessageAlertView(Utils.Translate("Error"), Utils.Translate("Error.NoMoreGems"));
                }
            } else {
                MyTapjoyClient.Instance.ShowOffers();
            }
        }
    }

    private void ConvertGemToGold(GoldTreasure treasure) {
        if (GameData.Instance.gem < treasure.price) {
            // With too few gems an alert shows, and its callback scrolls the list back to its
            // start.
            MainUIManager.Instance().ShowLackOfGemAlertView(() => {
                scrollableArea.SetScrollPercentWithoutEvent(0f);
            });
            return;
        }

        if (GameData.Instance.ConvertGemToGold(treasure)) {
            StartCoroutine(AudioManager.PlayClip("purchaseTreasure", false));
        }
    }
}
