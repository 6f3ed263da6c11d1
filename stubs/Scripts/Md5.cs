// Small replacement of an outside helper script: the lower-case hex MD5 of a text's UTF-8 bytes.
using System.Security.Cryptography;
using System.Text;

public static class Md5
{
	public static string Md5Sum(string text)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
		StringBuilder hex = new StringBuilder();
		foreach (byte b in hash) hex.Append(b.ToString("x2"));
		return hex.ToString();
	}
}
