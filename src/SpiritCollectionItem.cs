/*
 * Draws one collection cell for a spirit, placing it in a four-column grid and showing whether it
 * is owned and set in a block. It redraws whenever the spirit is assigned or GameData reports
 * spirit changes.
 */
using UnityEngine;

public class SpiritCollectionItem : MonoBehaviour {

    public GameObject setLabel;
    public tk2dTextMesh nameTextMesh;
    public tk2dSprite iconSprite;
    public tk2dSprite bgSprite;

    private Spirit _spirit;
    public Spirit spirit {
        get{
            return _spirit;
        }
        set{
            _spirit = value;
            UpdateUI();
        }
    }
	void Awake () {
        GameData.Instance.DidSpiritsChange += UpdateUI;
        GameData.Instance.DidSpiritsInBlockChange += UpdateUI;
    }

    void OnDestroy() {
        GameData.Instance.DidSpiritsChange -= UpdateUI;
        GameData.Instance.DidSpiritsInBlockChange -= UpdateUI;
    }

    void UpdateUI() {
        // Grid slot comes from the spirit's index: index 5 gives column 1, row 1, so local
        // position (250, 540, 89).
        int index = Spirit.IndexOfSpirit(spirit);
        int x = index % 4;
        int y = index / 4;
        
        gameObject.transform.localPosition = new Vector3(110 + 140 * x, 700 - 160 * y, 89);
        
        bool inBlock = GameData.Instance.IsSpiritInBlock(spirit);
        int count = GameData.Instance.CountSpirit(spirit);
        
        setLabel.SetActive(inBlock);
        
        Color color = bgSprite.color;
        color.a = count > 0 ? Spirit.BGAlphaOn : Spirit.BGAlphaOff;
        bgSprite.color = color;
        
        iconSprite.SetSprite( spirit.spriteName );
        // Spirits with a count of zero are drawn at 10% brightness.
        float brightness = count > 0 ? 1 : 0.1f;
        iconSprite.color = new Color(brightness, brightness, brightness, 1);
        
        nameTextMesh.text = spirit.name;
        nameTextMesh.Commit();
    }
}
