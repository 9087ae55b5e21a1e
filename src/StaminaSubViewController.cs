/*
 * Shows hearts for the current stamina and a refill timer, and opens the stamina shop alert from
 * the add button. The hearts redraw on each stamina change event. The timer text refreshes once a
 * second from OnEnable.
 */
using UnityEngine;
using System.Collections;

public class StaminaSubViewController : BaseSubViewController
{
    public tk2dUIItem addStaminaButton;
    public tk2dTextMesh timerTextMesh;

    public StaminaShopAlertViewController staminaShopAlertViewController;

    public tk2dSprite[] fullHeartSpirites = new tk2dSprite[GameData.MaxStaminaCount];

    void Awake() {
        addStaminaButton.OnClick += OnAddStaminaButtonClick;

        GameData.Instance.DidStaminaCountChange += UpdateHeartsUI;
    }

    void OnDestroy() {
        addStaminaButton.OnClick -= OnAddStaminaButtonClick;

        GameData.Instance.DidStaminaCountChange -= UpdateHeartsUI;
    }

    void Start() {
        UpdateHeartsUI();
    }

    void OnEnable() {
        // Restarted on every enable, since Unity stops an object's coroutines when the object is
        // deactivated.
        StartCoroutine(UpdateTimerText());
    }

    private void UpdateHeartsUI() {
        int staminaCount = GameData.Instance.staminaCount;
        for (int i = 0; i < GameData.MaxStaminaCount; i++) {
            tk2dSprite fullHeartSprite = fullHeartSpirites[i];
            // Heart i shows when i is below the count: with 3 stamina, hearts 0 to 2 show.
            fullHeartSprite.gameObject.SetActive(i < staminaCount);
        }
    }

    private IEnumerator UpdateTimerText() {
        while (true) {
            timerTextMesh.text = GameData.Instance.StaminaTimerString();
            timerTextMesh.Commit();
            yield return new WaitForSeconds(1f);
        }
    }

    private void OnAddStaminaButtonClick() {
        parentViewController.ShowAlertView(staminaShopAlertViewController);
    }
}
