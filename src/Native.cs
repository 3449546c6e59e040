/*
 * Both HapticFeedback overloads ignore their argument and just vibrate, and the last method opens
 * a fixed web address.
 */
using UnityEngine;

public static class Native
{
	public static void HapticFeedback(int type)
	{
		Handheld.Vibrate();
	}

	public static void HapticFeedback(HapticType type)
	{
		Handheld.Vibrate();
	}

	public static void OpenBelvotecInstagram()
	{
		Application.OpenURL("http://www.partner.example/instagram");
	}
}
