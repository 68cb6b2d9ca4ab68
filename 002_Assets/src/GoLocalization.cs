/*
 * Hands the Localization component required on the same object to App.ui_locale during Awake.
 */
using UnityEngine;

[RequireComponent(typeof(Localization))]
public class GoLocalization : MonoBehaviour {
	void Awake ()
	{
		App.ui_locale.SetLocalization( GetComponent<Localization>() );
	}
}
