/*
 * Shows one spirit block slot, labelled Equip when the block is open and Open otherwise, with the
 * equipped spirit's sprite and a background dimmed for closed blocks. It redraws on any change to
 * spirits in blocks, but on a block opening only when that block is its own index.
 */
using UnityEngine;

public class SetSpiritButton : MonoBehaviour {
    public tk2dUIItem buttonItem;
    public tk2dSprite spiritSprite;
    public tk2dSprite spiritBGSprite;
    /// <summary>
    /// Must be set to a valid block index before Awake, since Awake already reads
    /// spiritBlocks[index].
    /// </summary>
    public int index = -1;

    tk2dTextMesh buttonTextMesh;

    void Awake() {
        // The label mesh is looked up once under the button.
        buttonTextMesh = buttonItem.GetComponentInChildren<tk2dTextMesh>();
        UpdateUIs();
        GameData.Instance.DidSpiritBlockOpen += DidSpiritBlockOpen;
        GameData.Instance.DidSpiritsInBlockChange += UpdateUIs;
    }
    void OnDestroy() {
        GameData.Instance.DidSpiritBlockOpen -= DidSpiritBlockOpen;
        GameData.Instance.DidSpiritsInBlockChange -= UpdateUIs;
    }

    public void UpdateUIs() {
        bool isOpen = GameData.Instance.spiritBlocks[index];

        if(isOpen) {
            buttonTextMesh.text = Utils.Translate("Label.Equip");
            Spirit spirit = GameData.Instance.SpiritAtBlockIndex(index);
            if (spirit != null) {
                spiritSprite.SetSprite(spirit.spriteName);
                spiritSprite.gameObject.SetActive(true);
            } else {
                spiritSprite.gameObject.SetActive(false);
            }
            
        } else {
            buttonTextMesh.text = Utils.Translate("Label.Open");
            spiritSprite.gameObject.SetActive(false);
        }
        buttonTextMesh.Commit();

        Color color = spiritBGSprite.color;
		color.a = isOpen ? Spirit.BGAlphaOn : Spirit.BGAlphaOff;
		spiritBGSprite.color = color;
    }
    void DidSpiritBlockOpen(int index) {
        if(this.index == index) {
            UpdateUIs();
        }
    }
}
