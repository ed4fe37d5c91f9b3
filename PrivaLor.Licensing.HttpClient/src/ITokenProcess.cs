/*
 * Token store contract: GetToken returns a cached token or null, and SetToken saves a token with
 * its expiry.
 */
using System;
using System.Threading.Tasks;

namespace PrivaLor.Licensing.HttpClient
{
    public interface ITokenProcess
    {
        Task<string?> GetToken();
        Task SetToken(string token, DateTimeOffset expiry);
    }
}
