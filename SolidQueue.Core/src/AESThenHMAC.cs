using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SolidQueue;

/// <summary>
/// Authenticated string encryption with a password: AES-256-CBC, then HMAC-SHA256 over the whole
/// message. Both keys are derived from the password with PBKDF2 and their own random salts. The
/// Base64 message holds [non-secret payload][crypt salt][auth salt][IV][cipher text][tag].
/// </summary>
public static class AESThenHMAC
{
    private const int BlockBitSize = 128;
    private const int KeyBitSize = 256;
    private const int SaltBitSize = 64;
    private const int Iterations = 10000;
    private const int MinPasswordLength = 12;

    /// <summary>
    /// Encrypts a UTF-8 message; the non-secret payload is stored in clear but authenticated.
    /// </summary>
    /// <exception cref="ArgumentException">The password is shorter than 12 characters.</exception>
    public static string SimpleEncryptWithPassword(string secretMessage, string password, byte[] nonSecretPayload = null)
    {
        if (secretMessage == null)
        {
            throw new ArgumentNullException(nameof(secretMessage));
        }

        return Convert.ToBase64String(EncryptWithPassword(Encoding.UTF8.GetBytes(secretMessage), password, nonSecretPayload ?? Array.Empty<byte>()));
    }

    /// <summary>
    /// Returns null when the message was not made with this password or has been altered.
    /// </summary>
    /// <exception cref="ArgumentException">The password is shorter than 12 characters.</exception>
    public static string SimpleDecryptWithPassword(string encryptedMessage, string password, int nonSecretPayloadLength = 0)
    {
        if (string.IsNullOrWhiteSpace(encryptedMessage))
        {
            throw new ArgumentNullException(nameof(encryptedMessage));
        }

        byte[] plainText = DecryptWithPassword(Convert.FromBase64String(encryptedMessage), password, nonSecretPayloadLength);
        return plainText == null ? null : Encoding.UTF8.GetString(plainText);
    }

    private static byte[] EncryptWithPassword(byte[] secretMessage, string password, byte[] nonSecretPayload)
    {
        CheckPassword(password);

        byte[] cryptSalt = RandomNumberGenerator.GetBytes(SaltBitSize / 8);
        byte[] authSalt = RandomNumberGenerator.GetBytes(SaltBitSize / 8);
        byte[] cryptKey = DeriveKey(password, cryptSalt);
        byte[] authKey = DeriveKey(password, authSalt);

        using Aes aes = Aes.Create();
        aes.Key = cryptKey;
        aes.GenerateIV();
        byte[] cipherText = aes.EncryptCbc(secretMessage, aes.IV, PaddingMode.PKCS7);

        using MemoryStream message = new MemoryStream();
        message.Write(nonSecretPayload);
        message.Write(cryptSalt);
        message.Write(authSalt);
        message.Write(aes.IV);
        message.Write(cipherText);
        message.Write(HMACSHA256.HashData(authKey, message.ToArray()));
        return message.ToArray();
    }

    private static byte[] DecryptWithPassword(byte[] encryptedMessage, string password, int nonSecretPayloadLength)
    {
        CheckPassword(password);

        int saltLength = SaltBitSize / 8;
        int ivLength = BlockBitSize / 8;
        int tagLength = HMACSHA256.HashSizeInBytes;
        int headerLength = nonSecretPayloadLength + 2 * saltLength + ivLength;

        if (encryptedMessage.Length < headerLength + tagLength + ivLength)
        {
            return null;
        }

        byte[] cryptSalt = encryptedMessage.AsSpan(nonSecretPayloadLength, saltLength).ToArray();
        byte[] authSalt = encryptedMessage.AsSpan(nonSecretPayloadLength + saltLength, saltLength).ToArray();
        byte[] authKey = DeriveKey(password, authSalt);

        // The tag is checked before anything is decrypted, in constant time.
        ReadOnlySpan<byte> authenticated = encryptedMessage.AsSpan(0, encryptedMessage.Length - tagLength);
        ReadOnlySpan<byte> tag = encryptedMessage.AsSpan(encryptedMessage.Length - tagLength);
        if (!CryptographicOperations.FixedTimeEquals(HMACSHA256.HashData(authKey, authenticated), tag))
        {
            return null;
        }

        using Aes aes = Aes.Create();
        aes.Key = DeriveKey(password, cryptSalt);
        byte[] iv = encryptedMessage.AsSpan(headerLength - ivLength, ivLength).ToArray();
        return aes.DecryptCbc(encryptedMessage.AsSpan(headerLength, encryptedMessage.Length - headerLength - tagLength), iv, PaddingMode.PKCS7);
    }

    private static byte[] DeriveKey(string password, byte[] salt)
    {
        return Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA1, KeyBitSize / 8);
    }

    private static void CheckPassword(string password)
    {
        if (string.IsNullOrWhiteSpace(password) || password.Length < MinPasswordLength)
        {
            throw new ArgumentException($"Must have a password of at least {MinPasswordLength} characters", nameof(password));
        }
    }
}
