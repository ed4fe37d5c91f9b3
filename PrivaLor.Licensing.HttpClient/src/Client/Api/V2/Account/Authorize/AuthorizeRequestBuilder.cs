#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Serialization;
using PrivaLor.Licensing.HttpClient.Client.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace PrivaLor.Licensing.HttpClient.Client.Api.V2.Account.Authorize {
    /// <summary>
    /// Builds and executes requests for operations under \Api\v2\Account\Authorize
    /// </summary>
    public class AuthorizeRequestBuilder : BaseRequestBuilder {
        /// <summary>
        /// Instantiates a new <see cref="AuthorizeRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="pathParameters">Path parameters for the request</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public AuthorizeRequestBuilder(Dictionary<string, object> pathParameters, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/Account/Authorize", pathParameters) {
        }
        /// <summary>
        /// Instantiates a new <see cref="AuthorizeRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="rawUrl">The raw URL to use for the request builder.</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public AuthorizeRequestBuilder(string rawUrl, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/Account/Authorize", rawUrl) {
        }
        /// <summary>
        /// Login user
        /// </summary>
        /// <param name="body">The request body</param>
        /// <param name="cancellationToken">Cancellation token to use when cancelling requests</param>
        /// <param name="requestConfiguration">Configuration for the request such as headers, query parameters, and middleware options.</param>
        /// <returns>A <see cref="JwtResponse"/></returns>
        /// <exception cref="Microsoft.Kiota.Abstractions.ApiException">When receiving a failed response.</exception>
        public async Task<JwtResponse?> PostAsync(UserLoginPost body, Action<AuthorizeRequestBuilderPostRequestConfiguration>? requestConfiguration = default, CancellationToken cancellationToken = default) {
            // Rejected here so a login with no body never reaches the server.
            _ = body ?? throw new ArgumentNullException(nameof(body));
            global::Microsoft.Kiota.Abstractions.RequestInformation requestInfo = ToPostRequestInformation(body, requestConfiguration);
            // Returns the JwtResponse from the login call; a failure status raises an
            // ApiException.
            return await RequestAdapter.SendAsync<JwtResponse?>(requestInfo, JwtResponse.CreateFromDiscriminatorValue, default, cancellationToken).ConfigureAwait(false);
        }
        /// <summary>
        /// Login user
        /// </summary>
        /// <param name="body">The request body</param>
        /// <param name="requestConfiguration">Configuration for the request such as headers, query parameters, and middleware options.</param>
        /// <returns>A <see cref="RequestInformation"/></returns>
        public RequestInformation ToPostRequestInformation(UserLoginPost body, Action<AuthorizeRequestBuilderPostRequestConfiguration>? requestConfiguration = default) {
            _ = body ?? throw new ArgumentNullException(nameof(body));
            // Sent with whatever authentication the adapter holds; the token provider calls this
            // through an anonymous adapter.
            RequestInformation requestInfo = new Microsoft.Kiota.Abstractions.RequestInformation(Method.POST, UrlTemplate, PathParameters);
            if (requestConfiguration != null) {
                var requestConfig = new AuthorizeRequestBuilderPostRequestConfiguration();
                // Lets the caller add options, such as a response handler, before sending.
                requestConfiguration.Invoke(requestConfig);
                requestInfo.AddRequestOptions(requestConfig.Options);
                requestInfo.AddHeaders(requestConfig.Headers);
            }
            // TryAdd keeps an Accept header the caller already set.
            requestInfo.Headers.TryAdd("Accept", "application/json, text/plain;q=0.9");
            // E-mail and password travel in the JSON body.
            requestInfo.SetContentFromParsable(RequestAdapter, "application/json", body);
            return requestInfo;
        }
        /// <summary>
        /// Returns a request builder with the provided arbitrary URL. Using this method means any other path or query parameters are ignored.
        /// </summary>
        /// <param name="rawUrl">The raw URL to use for the request builder.</param>
        /// <returns>A <see cref="AuthorizeRequestBuilder"/></returns>
        public AuthorizeRequestBuilder WithUrl(string rawUrl) {
            // Other path parameters are dropped; the raw URL is used as given.
            return new AuthorizeRequestBuilder(rawUrl, RequestAdapter);
        }
        /// <summary>
        /// Configuration for the request such as headers, query parameters, and middleware options.
        /// </summary>
        public class AuthorizeRequestBuilderPostRequestConfiguration {
            /// <summary>
            /// Request headers
            /// </summary>
            public RequestHeaders Headers { get; set; }
            /// <summary>
            /// Request options
            /// </summary>
            public IList<IRequestOption> Options { get; set; }
            /// <summary>
            /// Instantiates a new <see cref="AuthorizeRequestBuilderPostRequestConfiguration"/> and sets the default values.
            /// </summary>
            public AuthorizeRequestBuilderPostRequestConfiguration() : base() {
                // Empty defaults let the callback add options or headers directly.
                Options = new List<IRequestOption>();
                Headers = new global::Microsoft.Kiota.Abstractions.RequestHeaders();
            }
        }
    }
}
#pragma warning restore CS0618
