/*
 * Holds the client version and locale country, loaded from the JSON text asset "conf" in
 * Resources, and reads the game data version from the MIRROR table. The country code also selects
 * the language column in DB.GetLocale, so Load should run before any localized text is read.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class Conf
{
    /// <summary>
    /// Values start at 1; DB.GetLocale subtracts 1, so Korean reads column 0 and English column 1.
    /// </summary>
    public enum LOCALE_COUNTRY
    {
        Korean = 1,
        English,
        Japan,
        China,
        Taiwan,
    }

	public struct Version
	{
		public int major;
		public int minor;
		public int revision;

		public override string ToString ()
		{
			return string.Format ("Ver. {0}.{1}.{2}", major, minor, revision);
		}

		public string version ()
		{
			return string.Format ("{0}.{1}.{2}", major, minor, revision);
		}
	}
	
    /// <summary>
    /// Version 0.1.5 until Load overwrites it.
    /// </summary>
    public Version version = new Version {minor = 1, revision = 5};
    public LOCALE_COUNTRY country_code = LOCALE_COUNTRY.Korean;

    public Conf() { }

    /// <summary>
    /// Builds "a.b.c" from three columns of the MIRROR row keyed "version".
    /// </summary>
    public string GameDataVersion
    {
        get
        {
            return string.Format("{0}.{1}.{2}", 
                App.db.Get<int>(DATA_DB.DT.MIRROR, DATA_DB.MIRROR.first, "version"), 
                App.db.Get<int>(DATA_DB.DT.MIRROR, DATA_DB.MIRROR.second, "version"), 
                App.db.Get<int>(DATA_DB.DT.MIRROR, DATA_DB.MIRROR.third, "version"));
        }
    }

	/// <summary>
	/// Expects a "version" array of three integers and an integer "country"; if the asset is
	/// missing, text_asset is null and reading its text throws.
	/// </summary>
	public void Load ()
	{
		UnityEngine.TextAsset text_asset = UnityEngine.Resources.Load ("conf") as UnityEngine.TextAsset;

		string json_str = text_asset.text;

		Dictionary <string, object> tables = Json.Deserialize (json_str) as Dictionary<string, object>;

		List<object> ver = tables["version"] as List<object>;

		version.major = ver.Get<int>(0);
		version.minor = ver.Get<int>(1);
		version.revision = ver.Get<int>(2);

		country_code = (LOCALE_COUNTRY) ((int)tables["country"]);
	}

}
