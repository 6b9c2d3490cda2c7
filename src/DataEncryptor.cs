using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Turns a name into the key the game stores it under (saved level files, the leaderboard
/// folder). The key is a keyed one-way hash of the name: the same name always gives the same
/// key, and the name cannot be read back from it.
/// </summary>
public static class DataEncryptor
{
	static readonly byte[] secretKey = Encoding.UTF8.GetBytes("LannoLin.ChristmasCookie.DataEncryptor");

	static byte[] Hash(string value)
	{
		using (HMACSHA256 hmac = new HMACSHA256(secretKey))
		{
			return hmac.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty));
		}
	}

	/// <summary>
	/// Base64 text of the keyed hash; it may hold '/', which callers replace before using it as a
	/// file name.
	/// </summary>
	public static string Encrypt(string value)
	{
		return Convert.ToBase64String(Hash(value));
	}

	/// <summary>
	/// The same keyed hash in a form safe as a folder or file name (no '/', '+' or '=').
	/// </summary>
	public static string GetEncryptedString(string value)
	{
		return Convert.ToBase64String(Hash(value)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
	}
}
