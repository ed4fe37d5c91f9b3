/*
 * Stores an access token and its expiry in a file and reads it back, returning null whenever no
 * usable token is found. SetToken serialises the token and expiry to JSON and encrypts that with
 * AES under a freshly generated key and IV. It then writes a second JSON document that holds the
 * Base64 ciphertext together with that key and IV. GetToken reverses these steps and checks the
 * expiry, so it can read only files written in that shape. Both methods first make sure the token
 * directory exists through the directory service.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace PrivaLor.Licensing.HttpClient.Services;

internal class TokenFromFile : ITokenProcess
{
    private readonly IDirectoryService _directoryService;

    public TokenFromFile(IDirectoryService directoryService)
    {
        _directoryService = directoryService;
    }

    public async Task SetToken(string token, DateTimeOffset expirey)
    {
        _directoryService.CreateTokenDirectory();
        var tokenInformation = new Models.Token.TokenInformation(token, expirey);
        using var aesAlg = Aes.Create();
        // A new random key and IV are made on every call, so each write gives different ciphertext
        // even for the same token, and the only copy of them is the one written into the file
        // below.
        aesAlg.GenerateKey();
        aesAlg.GenerateIV();

        var encrypted = EncryptStringToBytes(JsonSerializer.Serialize(tokenInformation), aesAlg.Key, aesAlg.IV);
        var hashedToken = new Models.Token.HashedTokenInformation(Convert.ToBase64String(encrypted), aesAlg.Key, aesAlg.IV);
        // The directory was created above, so File.Delete does not fail when no token file exists
        // yet.
        File.Delete(_directoryService.TokenPath);
        await File.WriteAllTextAsync(_directoryService.TokenPath, JsonSerializer.Serialize(hashedToken), Encoding.UTF8);
    }

    public async Task<string?> GetToken()
    {
        _directoryService.CreateTokenDirectory();
        // A missing file means no token has been stored, which is reported as null rather than as
        // an error.
        if (!File.Exists(_directoryService.TokenPath))
        {
            return null;
        }

        var tokenInformation = await File.ReadAllTextAsync(_directoryService.TokenPath);
        if (tokenInformation is null)
        {
            return null;
        }

        var hashedToken = JsonSerializer.Deserialize<Models.Token.HashedTokenInformation>(tokenInformation);
        if (hashedToken is null)
        {
            return null;
        }

        // Decryption uses the key and IV read from the same file. A malformed file makes Base64
        // decoding, decryption or JSON parsing throw instead of returning null.
        var info = JsonSerializer.Deserialize<Models.Token.TokenInformation>(DecryptStringFromBytes(Convert.FromBase64String(hashedToken.Info), hashedToken.Key, hashedToken.Iv));
        // A token whose expiry is at or before the current UTC time counts as absent, so an expiry
        // of exactly now returns null.
        if (info is null || info.Expirey <= DateTime.UtcNow)
        {
            return null;
        }

        return info.Token;
    }

    private static byte[] EncryptStringToBytes(string plainText, byte[] key, byte[] iv)
    {
        using var aesAlg = Aes.Create();
        aesAlg.Key = key;
        aesAlg.IV = iv;

        var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

        using var msEncrypt = new MemoryStream();
        using var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
        var plainBytes = Encoding.UTF8.GetBytes(plainText);
        csEncrypt.Write(plainBytes, 0, plainBytes.Length);
        // FlushFinalBlock writes the last padded block, and reading the memory stream before this
        // call would give ciphertext without its final block.
        csEncrypt.FlushFinalBlock();
        return msEncrypt.ToArray();
    }

    private static string DecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv)
    {
        using var aesAlg = Aes.Create();
        aesAlg.Key = key;
        aesAlg.IV = iv;

        var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

        using var msDecrypt = new MemoryStream(cipherText);
        using var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
        // StreamReader reads UTF-8 by default, which matches the encoding used for the plaintext
        // bytes in EncryptStringToBytes.
        using var srDecrypt = new StreamReader(csDecrypt);
        var plaintext = srDecrypt.ReadToEnd();
        return plaintext;
    }
}
