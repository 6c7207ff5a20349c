// Stand-in for the publisher SDK's MTPlatformEnc (the cipher of what it stores and sends): the
// SDK's cipher is not available, so Encrypt writes Base64 text that Decrypt reads back; text that
// Decrypt cannot read gives an empty string, as the callers expect of a reply that is not theirs.
// GenerateHash is a SHA-256 hex digest.
using System;
using System.Security.Cryptography;
using System.Text;

public static class MTPlatformEnc
{
    public static string Encrypt(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
    }

    public static string Decrypt(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }
        try
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
        catch (FormatException)
        {
            return string.Empty;
        }
    }

    public static string GenerateHash(string text)
    {
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
        return Convert.ToHexString(hash).ToLowerInvariant();
    }
}
