/// <summary>
/// Points the given Localization at a single text asset, "ui_locale/" plus the country code, and
/// makes that country its current language. Load returns false and changes nothing until
/// SetLocalization has supplied an instance.
/// </summary>
public class UILocale
{
	private Localization localization;
	public UILocale() { }
	public void SetLocalization( Localization localization )
	{
		this.localization = localization;
	}

	public bool Load()
	{
		if( localization == null )
			return false;

		string country = App.conf.country_code.ToString();
		
		localization.languages = new UnityEngine.TextAsset[1] { UnityEngine.Resources.Load("ui_locale/"  + country) as UnityEngine.TextAsset };
		localization.currentLanguage = country;
		return true;
	}
}
