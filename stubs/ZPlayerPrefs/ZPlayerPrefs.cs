// Replacement for ZPlayerPrefs: keys and values kept encrypted (AES) in PlayerPrefs, with a key derived
// (PBKDF2) from the password and salt given to Initialize.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
	private static byte[] _key;
	private static byte[] _iv;

	public static void Initialize(string newPassword, string newSalt)
	{
		var derived = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(newPassword), Encoding.UTF8.GetBytes(newSalt), 10000, HashAlgorithmName.SHA256, 48);
		_key = derived[..32];
		_iv = derived[32..];
	}

	private static string Encrypt(string plain)
	{
		using (var aes = Aes.Create())
		{
			aes.Key = _key;
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), _iv));
		}
	}

	private static string Decrypt(string cipher)
	{
		using (var aes = Aes.Create())
		{
			aes.Key = _key;
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipher), _iv));
		}
	}

	public static bool HasKey(string key) { return PlayerPrefs.HasKey(Encrypt(key)); }

	public static void SetString(string key, string value) { PlayerPrefs.SetString(Encrypt(key), Encrypt(value)); }

	public static string GetString(string key, string defaultValue = "")
	{
		return HasKey(key) ? Decrypt(PlayerPrefs.GetString(Encrypt(key))) : defaultValue;
	}

	public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

	public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(GetString(key)) : defaultValue; }

	public static void Save() { PlayerPrefs.Save(); }
}
