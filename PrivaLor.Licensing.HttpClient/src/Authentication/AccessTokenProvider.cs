/*
 * Supplies bearer tokens for API requests. It reuses a token when the store returns one, and
 * otherwise logs in with the saved email and password. Login goes through a separate client whose
 * adapter sends no authentication. A returned token is kept in the store only when the response
 * carries an expiry. The constructor is private, so Create is the way to build an instance.
 */
using Microsoft.Kiota.Abstractions.Authentication;
using PrivaLor.Licensing.HttpClient.Client.Api.V2.Account.Authorize;
using PrivaLor.Licensing.HttpClient.Client.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Kiota.Http.HttpClientLibrary;
using PrivaLor.Licensing.HttpClient.Client;
using PrivaLor.Licensing.HttpClient.Extensions;
using PrivaLor.Licensing.HttpClient.Models;


namespace PrivaLor.Licensing.HttpClient.Authentication
{
    public class AccessTokenProvider : IAccessTokenProvider
    {
        private readonly CaldavioLicensingClient _anonymousClient;
        private readonly string _email;
        private readonly string _password;
        private readonly ITokenProcess _tokenGetter;

        private AccessTokenProvider(CaldavioLicensingClient anonymousClient, string email, string password,
            ITokenProcess tokenGetter)
        {
            _anonymousClient = anonymousClient;
            _email = email;
            _password = password;
            // A null store is replaced by an in-memory one, so later reads and writes always have
            // a store.
            _tokenGetter = tokenGetter ?? new TokenProcessInMemory();
        }

        /// <summary>
        /// Each read builds a new validator from a fixed host list, and Kiota's bearer provider
        /// only attaches a token for hosts this validator accepts.
        /// </summary>
        public AllowedHostsValidator AllowedHostsValidator =>
            new AllowedHostsValidator(["privalor", "203.0.113.10", "http://203.0.113.10", "api-host.example"]);

        public async Task<string> GetAuthorizationTokenAsync(Uri uri,
            Dictionary<string, object>? additionalAuthenticationContext = null,
            CancellationToken cancellationToken = new CancellationToken())
        {
            if (_tokenGetter != null)
            {
                var cachedToken = await _tokenGetter.GetToken();
                // A null result means nothing is cached, and control falls through to a fresh
                // login.
                if (cachedToken != null)
                    return cachedToken;
            }
            
            return await GetFromHttpClient();
        }

        private async Task<string> GetFromHttpClient()
        {
            var token = await _anonymousClient.Api.V2.Account.Authorize.PostAsync(new UserLoginPost()
            {
                Email = _email,
                Password = _password
            }, p=>p.Options.Add(ResponseHandlerOptionExtensions.DefaultResponseHandler()));
            // A missing response or missing token string ends the call with an exception rather
            // than returning null.
            if (token == null || token.Token == null)
                throw new ArgumentNullException(nameof(token), "Token could not be received");

            if (_tokenGetter != null)
            {
                // Without an expiry the token is returned but not stored, so the next call logs in
                // again.
                if (token.Expiration != null)
                    await _tokenGetter.SetToken(token.Token, token.Expiration.Value);
            }

            return token.Token;
        }

        public static AccessTokenProvider Create(
            string email,
            string password,
            string baseUrl, 
            ITokenProcess tokenProcesser)
        {
            var adapter = new HttpClientRequestAdapter(new AnonymousAuthenticationProvider())
            {
                BaseUrl = baseUrl
            };

            var anonymousClient = new CaldavioLicensingClient(adapter);

            return new AccessTokenProvider(
                anonymousClient,
                email,
                password,
                tokenProcesser);
        }
    }
}
