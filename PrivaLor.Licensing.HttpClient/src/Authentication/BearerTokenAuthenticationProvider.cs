/*
 * Hands AccessTokenProvider to Kiota's base bearer provider, which adds its token as the request's
 * Authorization header.
 */
using Microsoft.Kiota.Abstractions.Authentication;


namespace PrivaLor.Licensing.HttpClient.Authentication;

public class BearerTokenAuthenticationProvider : BaseBearerTokenAuthenticationProvider
{
    public BearerTokenAuthenticationProvider(AccessTokenProvider accessTokenProvider) : base(accessTokenProvider)
    {
    }
}
