/*
 * View controller holding a reference to its bottom buttons controller.
 */
using UnityEngine;

public class SelectItemsViewController : BaseViewController {
	public BottomButtonsController bottomButtonsController;
}
