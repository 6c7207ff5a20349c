/*
 * Computes MD5 digests of strings, byte arrays or streams as lowercase hex text, and checks a
 * digest against an expected hex string. Strings are encoded with Encoding.Default first, so the
 * same text can hash differently where that default differs.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class MD5Hash
{
	public static string Get(string input)
	{
		return MD5Hash.Get(Encoding.Default.GetBytes(input));
	}

	public static string Get(byte[] input)
	{
		MD5 md5 = MD5.Create();
		byte[] array = md5.ComputeHash(input);
		StringBuilder stringBuilder = new StringBuilder();
		foreach (byte b in array)
		{
			// Format "x2" gives two lowercase hex digits per byte, so the 16-byte digest becomes
			// 32 characters.
			stringBuilder.Append(b.ToString("x2"));
		}
		return stringBuilder.ToString();
	}

	public static string Get(Stream stream)
	{
		MD5 md5 = MD5.Create();
		// Reads the stream from its current position to the end.
		byte[] array = md5.ComputeHash(stream);
		StringBuilder stringBuilder = new StringBuilder();
		foreach (byte b in array)
		{
			stringBuilder.Append(b.ToString("x2"));
		}
		return stringBuilder.ToString();
	}

	public static bool Verify(string input, string hash)
	{
		string computed = MD5Hash.Get(input);
		StringComparer ordinalIgnoreCase = StringComparer.OrdinalIgnoreCase;
		// Ignoring case lets an uppercase expected hash match the lowercase output of Get.
		return 0 == ordinalIgnoreCase.Compare(computed, hash);
	}

	public static bool Verify(byte[] input, string hash)
	{
		string computed = MD5Hash.Get(input);
		StringComparer ordinalIgnoreCase = StringComparer.OrdinalIgnoreCase;
		return 0 == ordinalIgnoreCase.Compare(computed, hash);
	}

	public static bool Verify(Stream input, string hash)
	{
		string computed = MD5Hash.Get(input);
		StringComparer ordinalIgnoreCase = StringComparer.OrdinalIgnoreCase;
		return 0 == ordinalIgnoreCase.Compare(computed, hash);
	}
}
