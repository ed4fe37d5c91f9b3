/*
 * Keeps one bearer token and its expiry in this instance, handing the token out only while the
 * expiry is in the future.
 */
namespace PrivaLor.Licensing.HttpClient.Models
{
    internal class TokenProcessInMemory : ITokenProcess
    {
        private string? _token = null;
        private DateTimeOffset? _expirey;

        public Task<string?> GetToken()
        {
            // Before SetToken runs, _expirey is null, so this comparison is false and null is
            // returned.
            if (_expirey > DateTimeOffset.UtcNow)
            {
                return Task.FromResult(_token);
            }
            else
            {
                _token = null;
                return Task.FromResult(_token);
            }
        }

        public Task SetToken(string? token, DateTimeOffset expirey)
        {
            _token = token;
            _expirey = expirey;

            return Task.CompletedTask;
        }
    }
}
