/*
 * Builds a licensing client from one options object: the credentials, base URL and token process
 * feed an access token provider, which a Kiota bearer authentication provider wraps so requests
 * carry a token.
 */
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Kiota.Http.HttpClientLibrary;
using PrivaLor.Licensing.HttpClient.Authentication;
using PrivaLor.Licensing.HttpClient.Client;

namespace PrivaLor.Licensing.HttpClient
{
    public static class CaldavioLicensingClientGenerater
    {
        public static CaldavioLicensingClient Generate(CaldavioLicensingClientGeneraterOptions caldavioLicensingClientGeneraterOptions)
        {
            var accessTokenProvider = AccessTokenProvider.Create(caldavioLicensingClientGeneraterOptions.Email, caldavioLicensingClientGeneraterOptions.Password, caldavioLicensingClientGeneraterOptions.BaseUrl, caldavioLicensingClientGeneraterOptions.TokenProcess);

            var authProvider = new BearerTokenAuthenticationProvider(accessTokenProvider);

            // The adapter's BaseUrl fills the client's "{+baseurl}" template, so requests go to
            // the same base URL the token provider was given.
            var requestAdapter = new HttpClientRequestAdapter(authProvider, httpClient: caldavioLicensingClientGeneraterOptions.HttpClient)
            {
                BaseUrl = caldavioLicensingClientGeneraterOptions.BaseUrl
            };

            return new CaldavioLicensingClient(requestAdapter);
        }
    }
}
