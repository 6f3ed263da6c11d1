using UnityEngine;
using System.Linq;
using System.Net.NetworkInformation;

// The About scene's script, loaded when a trial ends: the player enters an Email and a KeyCode,
// saved for the intro to check again. It keeps the licence state that the intro, the settings and
// the game read, and the licence server's addresses.
[System.Serializable]
public class GUIAbout : MonoBehaviour
{
	public static bool unlocked;
	public static int koins;
	public static bool coincharged;
	public static bool macappstore;
	public static string expiration;
	// Subscription check, pay-per-play check, registration check and pay-per-play charge.
	public static string thesaddress = "http://www.pinball-licence.example/Pinball/CheckSubscription.php";
	public static string thepaddress = "http://www.pinball-licence.example/Pinball/CheckPayPerPlay.php";
	public static string themaddress = "http://www.pinball-licence.example/Pinball/CheckRegistration.php";
	public static string theppaddress = "http://www.pinball-licence.example/Pinball/ChargePayPerPlay.php";

	private string email = string.Empty;
	private string keyCode = string.Empty;

	// The code that belongs to an email for one product. The maker's rule for codes is not part of
	// these scripts and none is invented: there is no code, so every key is refused.
	public static string generatePassword(string email, string product)
	{
		return null;
	}

	// This machine's network address, as the licence server registers it.
	public static string getMacAddress()
	{
		NetworkInterface card = NetworkInterface.GetAllNetworkInterfaces()
			.FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
		if (card == null) return string.Empty;
		return string.Join(":", card.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")).ToArray());
	}

	public virtual void OnGUI()
	{
		email = GUI.TextField(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 60, 300f, 30f), email);
		keyCode = GUI.TextField(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 20, 300f, 30f), keyCode);
		if (GUI.Button(new Rect(Screen.width * 0.5f - 50, Screen.height * 0.5f + 30, 100f, 30f), "Register"))
		{
			PlayerPrefs.SetString("Email", email);
			PlayerPrefs.SetString("KeyCode", keyCode);
			Application.LoadLevel("Splash");
		}
	}
}
