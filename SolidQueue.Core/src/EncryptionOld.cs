using System;
using System.Security.Cryptography;
using System.Text;

namespace SolidQueue;

/// <summary>
/// The password encryption of settings saved before SettingsVersion was stamped, kept only to read
/// those passwords once so they can be encrypted again with AESThenHMAC: Triple DES in ECB mode
/// with the MD5 hash of the key, over a Base64 message.
/// </summary>
public static class EncryptionOld
{
    /// <summary>
    /// A message that is not valid Base64 or does not decrypt with this key gives an empty
    /// password, so the other settings still load and the user enters the password again.
    /// </summary>
    public static string Decrypt(string cipherText, string key)
    {
        try
        {
            using TripleDES tripleDes = TripleDES.Create();
            tripleDes.Key = MD5.HashData(Encoding.UTF8.GetBytes(key));
            return Encoding.UTF8.GetString(tripleDes.DecryptEcb(Convert.FromBase64String(cipherText), PaddingMode.PKCS7));
        }
        catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
        {
            return string.Empty;
        }
    }
}
