/*
 * Holds build and git text read from Resources, plus cash purchase fields set elsewhere. Load
 * fills build_info and git_info only when each asset exists; otherwise they stay empty strings.
 */
using UnityEngine;

public class TempValue
{
	public string 	buy_cash_id;		// CASH ITEM id
	public string	buy_cash_us;		// Dollar.
	public string 	build_info = string.Empty;
	public string 	git_info = string.Empty;

	public TempValue() {}
	public void Load()
	{
		if( Resources.Load( "build_info" ) != null ) {
			TextAsset build = Resources.Load ("build_info") as TextAsset;
			build_info = build.text;
		}

		if( Resources.Load( "git_info" ) != null ) {
			TextAsset build = Resources.Load ("git_info") as TextAsset;
			git_info = build.text;
		}
	}
};
