/*
 * Alert with a single OK button that just dismisses it, using the base alert's show and hide
 * animation.
 */
using UnityEngine;

public class AllSpiritsLevelMaxAlertViewController : BaseAlertViewController {
	public tk2dUIItem okButton;
	
	protected override void Awake() {
		base.Awake();
		
		okButton.OnClick += OnOkButtonClick;
	}
	
	private void OnDestroy() {
		okButton.OnClick -= OnOkButtonClick;
	}
	
	private void OnOkButtonClick() {
		Dismiss();
	}
}
