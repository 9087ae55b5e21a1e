/*
 * Component linking a sub-view back to its owning BaseViewController.
 */
using UnityEngine;

public class BaseSubViewController : MonoBehaviour {
	public BaseViewController parentViewController;
}
