// Options saved on the device (volumes, vibration, auto mode), read with a default when never saved.
public static class Option
{
	public static float GetFloat(string key, float default_value)
	{
		return PreviewLabs.PlayerPrefs.GetFloat(key, default_value);
	}

	public static int GetInt(string key, int default_value)
	{
		return PreviewLabs.PlayerPrefs.GetInt(key, default_value);
	}

	public static bool GetBool(string key, bool default_value)
	{
		return PreviewLabs.PlayerPrefs.GetInt(key, default_value ? 1 : 0) != 0;
	}
}
