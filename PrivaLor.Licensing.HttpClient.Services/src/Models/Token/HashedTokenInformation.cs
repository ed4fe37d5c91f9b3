/*
 * Immutable record of an Info string plus Key and Iv byte arrays; record equality compares the
 * arrays by reference, not by content.
 */
namespace PrivaLor.Licensing.HttpClient.Services.Models.Token;

internal record HashedTokenInformation (string Info, byte[] Key, byte[] Iv);
