using UnityEngine;
using System.Linq;
using System.Net.NetworkInformation;

// The About scene's script, loaded when a trial ends. It keeps the licence state that the intro,
// the settings and the game read, and the licence server's addresses.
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

	// The code that belongs to an email for one product.
	public static string generatePassword(string email, string product)
	{
		return Md5.Md5Sum(product + ":" + email.Trim().ToLowerInvariant()).Substring(0, 16).ToUpperInvariant();
	}

	// This machine's network address, as the licence server registers it.
	public static string getMacAddress()
	{
		NetworkInterface card = NetworkInterface.GetAllNetworkInterfaces()
			.FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
		if (card == null) return string.Empty;
		return string.Join(":", card.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")).ToArray());
	}
}
