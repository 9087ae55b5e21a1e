// Stand-in for the UniRate rating prompt: shows nothing; it only holds the labels the game sets.
using UnityEngine;

public class UniRate : MonoBehaviour
{
	public string messageTitle;
	public string message;
	public string rateButtonLabel;
	public string cancelButtonLabel;
	public string remindButtonLabel;
}
