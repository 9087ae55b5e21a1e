/*
 * Declares a language-change delegate and callbacks for Tapjoy event sends that succeed or fail.
 */
using UnityEngine;

public delegate void ChangeLanguageEventHandler (LanguageManager thisLanguage);

public interface ITapjoyEvent {
	void SendEventSucceeded (TapjoyEvent tapjoyEvent, bool contentIsAvailable);
	void SendEventFailed (TapjoyEvent tapjoyEvent, string error);
}
