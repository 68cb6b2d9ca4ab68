// Stand-in for NGUI 2 (Localization): the UI language files and the chosen language, as data.
using UnityEngine;

public class Localization : MonoBehaviour
{
	public TextAsset[] languages;
	public string currentLanguage;
}
