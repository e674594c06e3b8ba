/*
 * Hashes a string's UTF-8 bytes with SHA-256 and returns the 32-byte digest as 64 lowercase hex
 * characters without separators.
 */
namespace QuabeVio.Shared.Utils;

using System;
using System.Security.Cryptography;
using System.Text;

public static class SecurityUtils
{
    public static string GetStringSha256Hash(string text)
    {
        using var sha = SHA256.Create();
        byte[] textData = Encoding.UTF8.GetBytes(text);
        byte[] hash = sha.ComputeHash(textData);
        return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
    }
}
