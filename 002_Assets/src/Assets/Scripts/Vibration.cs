/*
 * Vibrates the device on Play, but only while is_vibrate_on is set, and it starts off.
 */
using UnityEngine;

public class Vibration
{
	public bool is_vibrate_on = false;

	public Vibration() {}

	public void Play()
	{
		if( is_vibrate_on ) {
			Handheld.Vibrate();
		}
	}
};
