/*
 * Displays one shop treasure and reports purchase clicks. Assigning treasure redraws the row, and
 * the button click raises OnPurchaseTreasureButtonClick with the current treasure for a listener
 * to handle.
 */
using UnityEngine;

public class TreasureRow : MonoBehaviour {

    public tk2dSprite iconSprite;
    public tk2dTextMesh amountTextMesh;
    public tk2dTextMesh buttonTextMesh;
    public tk2dTextMesh priceTextMesh;
    public tk2dSprite buttonIconSprite;
    public tk2dUIItem purchaseButton;

	// Use this for initialization
	void Awake () {
        purchaseButton.OnClick += OnPurchaseButtonClick;
	}

    void OnDestroy() {
        purchaseButton.OnClick -= OnPurchaseButtonClick;
    }

    private Treasure _treasure;
    public Treasure treasure {
        get{
            return _treasure;
        }
        set{
            _treasure = value;
            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        iconSprite.SetSprite(treasure.iconSpriteName);

        // Exact type check, so only GoldTreasure itself shows the gem icon on the button.
        if (treasure.GetType() == typeof(GoldTreasure)) {
            buttonIconSprite.SetSprite("icon_gem");
            buttonIconSprite.gameObject.SetActive(true);
        } else {
            buttonIconSprite.gameObject.SetActive(false);
        }
        
        priceTextMesh.text = treasure.priceString;
        
        // A zero or negative amount is shown as free with a Get label.
        if (treasure.amount > 0) {
            amountTextMesh.text   = treasure.amount.ToString();
            buttonTextMesh.text   = Utils.Translate("Label.Buy");
        } else {
            amountTextMesh.text   = Utils.Translate("Label.Free");
            buttonTextMesh.text   = Utils.Translate("Button.Get");
        }
        
        // Narrows longer text: the x scale is 0.9 up to 4 characters, then falls 0.125 per
        // character, so 5 characters give 0.775.
        float amountMeshScaleX = Mathf.Min(0.9f, amountTextMesh.text.Length * (-0.125f) + 1.4f);
        amountTextMesh.scale = new Vector3(amountMeshScaleX, 0.9f, 1 );
        
        // Same for the price: 1.08 up to 6 characters, 0.945 at 7.
        float priceMeshScaleX = Mathf.Min(1.08f, priceTextMesh.text.Length * (-0.135f) + 1.89f);
        priceTextMesh.scale = new Vector3(priceMeshScaleX, 1.08f, 1 );
        
        // Committed after the scales are set, so each mesh is rebuilt once with its new text and
        // scale.
        amountTextMesh.Commit();
        buttonTextMesh.Commit();
        priceTextMesh.Commit();
    }

    public delegate void OnPurchaseTreasureButtonClickHandler(Treasure treasure);
    public event OnPurchaseTreasureButtonClickHandler OnPurchaseTreasureButtonClick;

    void OnPurchaseButtonClick ()
    {
        if (OnPurchaseTreasureButtonClick != null) {
            OnPurchaseTreasureButtonClick(treasure);
        }
    }
}
