#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Serialization;
using PrivaLor.Licensing.HttpClient.Client.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace PrivaLor.Licensing.HttpClient.Client.Api.V2.LicenseRequests {
    /// <summary>
    /// Builds and executes requests for operations under \Api\v2\LicenseRequests
    /// </summary>
    public class LicenseRequestsRequestBuilder : BaseRequestBuilder {
        /// <summary>
        /// Instantiates a new <see cref="LicenseRequestsRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="pathParameters">Path parameters for the request</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public LicenseRequestsRequestBuilder(Dictionary<string, object> pathParameters, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/LicenseRequests", pathParameters) {
        }
        /// <summary>
        /// Instantiates a new <see cref="LicenseRequestsRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="rawUrl">The raw URL to use for the request builder.</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public LicenseRequestsRequestBuilder(string rawUrl, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/LicenseRequests", rawUrl) {
        }
        /// <summary>
        /// Create a new LicenseRequest entity to begin a license request
        /// </summary>
        /// <param name="body">The request body</param>
        /// <param name="cancellationToken">Cancellation token to use when cancelling requests</param>
        /// <param name="requestConfiguration">Configuration for the request such as headers, query parameters, and middleware options.</param>
        /// <returns>A <see cref="LicenseRequestReturn"/></returns>
        /// <exception cref="Microsoft.Kiota.Abstractions.ApiException">When receiving a failed response.</exception>
        public async Task<LicenseRequestReturn?> PostAsync(LicenseRequestPost body, Action<LicenseRequestsRequestBuilderPostRequestConfiguration>? requestConfiguration = default, CancellationToken cancellationToken = default) {
            // A null body fails here, before the request information is created.
            _ = body ?? throw new ArgumentNullException(nameof(body));
            global::Microsoft.Kiota.Abstractions.RequestInformation requestInfo = ToPostRequestInformation(body, requestConfiguration);
            // The response is read as LicenseRequestReturn; a non-success status raises an
            // ApiException from the adapter.
            return await RequestAdapter.SendAsync<LicenseRequestReturn?>(requestInfo, LicenseRequestReturn.CreateFromDiscriminatorValue, default, cancellationToken).ConfigureAwait(false);
        }
        /// <summary>
        /// Create a new LicenseRequest entity to begin a license request
        /// </summary>
        /// <param name="body">The request body</param>
        /// <param name="requestConfiguration">Configuration for the request such as headers, query parameters, and middleware options.</param>
        /// <returns>A <see cref="RequestInformation"/></returns>
        public RequestInformation ToPostRequestInformation(LicenseRequestPost body, Action<LicenseRequestsRequestBuilderPostRequestConfiguration>? requestConfiguration = default) {
            _ = body ?? throw new ArgumentNullException(nameof(body));
            // POST goes to the collection URL with no id segment.
            RequestInformation requestInfo = new Microsoft.Kiota.Abstractions.RequestInformation(Method.POST, UrlTemplate, PathParameters);
            if (requestConfiguration != null) {
                var requestConfig = new LicenseRequestsRequestBuilderPostRequestConfiguration();
                // The callback fills a fresh configuration, whose values are then copied onto the
                // request.
                requestConfiguration.Invoke(requestConfig);
                requestInfo.AddRequestOptions(requestConfig.Options);
                requestInfo.AddHeaders(requestConfig.Headers);
            }
            // TryAdd keeps an Accept header already set by the caller.
            requestInfo.Headers.TryAdd("Accept", "application/json, text/plain;q=0.9");
            // The license request body is sent as JSON.
            requestInfo.SetContentFromParsable(RequestAdapter, "application/json", body);
            return requestInfo;
        }
        /// <summary>
        /// Returns a request builder with the provided arbitrary URL. Using this method means any other path or query parameters are ignored.
        /// </summary>
        /// <param name="rawUrl">The raw URL to use for the request builder.</param>
        /// <returns>A <see cref="LicenseRequestsRequestBuilder"/></returns>
        public LicenseRequestsRequestBuilder WithUrl(string rawUrl) {
            // Other path parameters are dropped; the raw URL is used as given.
            return new LicenseRequestsRequestBuilder(rawUrl, RequestAdapter);
        }
        /// <summary>
        /// Configuration for the request such as headers, query parameters, and middleware options.
        /// </summary>
        public class LicenseRequestsRequestBuilderPostRequestConfiguration {
            /// <summary>
            /// Request headers
            /// </summary>
            public RequestHeaders Headers { get; set; }
            /// <summary>
            /// Request options
            /// </summary>
            public IList<IRequestOption> Options { get; set; }
            /// <summary>
            /// Instantiates a new <see cref="LicenseRequestsRequestBuilderPostRequestConfiguration"/> and sets the default values.
            /// </summary>
            public LicenseRequestsRequestBuilderPostRequestConfiguration() : base() {
                // Empty defaults let the callback add options or headers directly.
                Options = new List<IRequestOption>();
                Headers = new global::Microsoft.Kiota.Abstractions.RequestHeaders();
            }
        }
    }
}
#pragma warning restore CS0618
