#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Serialization;
using PrivaLor.Licensing.HttpClient.Client.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace PrivaLor.Licensing.HttpClient.Client.Api.V2.ProductLicenseAdditionalAttributes.Item {
    /// <summary>
    /// Builds and executes requests for operations under \Api\v2\ProductLicenseAdditionalAttributes\{id}
    /// </summary>
    public class ProductLicenseAdditionalAttributesItemRequestBuilder : BaseRequestBuilder {
        /// <summary>
        /// Instantiates a new <see cref="ProductLicenseAdditionalAttributesItemRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="pathParameters">Path parameters for the request</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public ProductLicenseAdditionalAttributesItemRequestBuilder(Dictionary<string, object> pathParameters, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/ProductLicenseAdditionalAttributes/{id}", pathParameters) {
        }
        /// <summary>
        /// Instantiates a new <see cref="ProductLicenseAdditionalAttributesItemRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="rawUrl">The raw URL to use for the request builder.</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public ProductLicenseAdditionalAttributesItemRequestBuilder(string rawUrl, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/ProductLicenseAdditionalAttributes/{id}", rawUrl) {
        }
        /// <summary>
        /// Get entity by id
        /// </summary>
        /// <param name="cancellationToken">Cancellation token to use when cancelling requests</param>
        /// <param name="requestConfiguration">Configuration for the request such as headers, query parameters, and middleware options.</param>
        /// <returns>A <see cref="ProductLicenseAdditionalAttributeDto"/></returns>
        /// <exception cref="Microsoft.Kiota.Abstractions.ApiException">When receiving a failed response.</exception>
        public async Task<ProductLicenseAdditionalAttributeDto?> GetAsync(Action<ProductLicenseAdditionalAttributesItemRequestBuilderGetRequestConfiguration>? requestConfiguration = default, CancellationToken cancellationToken = default) {
            // No body is sent, so unlike PatchAsync there is nothing to null-check here.
            global::Microsoft.Kiota.Abstractions.RequestInformation requestInfo = ToGetRequestInformation(requestConfiguration);
            // The {id} value comes from the path parameters set by the indexer; without it the
            // template has no id to expand.
            return await RequestAdapter.SendAsync<ProductLicenseAdditionalAttributeDto?>(requestInfo, ProductLicenseAdditionalAttributeDto.CreateFromDiscriminatorValue, default, cancellationToken).ConfigureAwait(false);
        }
        /// <summary>
        /// Update ProductLicenseAdditionalAttribute by Id
        /// </summary>
        /// <param name="body">The request body</param>
        /// <param name="cancellationToken">Cancellation token to use when cancelling requests</param>
        /// <param name="requestConfiguration">Configuration for the request such as headers, query parameters, and middleware options.</param>
        /// <returns>A <see cref="ProductLicenseAdditionalAttributeDto"/></returns>
        /// <exception cref="Microsoft.Kiota.Abstractions.ApiException">When receiving a failed response.</exception>
        public async Task<ProductLicenseAdditionalAttributeDto?> PatchAsync(ProductLicenseAdditionalAttributePatchDto body, Action<ProductLicenseAdditionalAttributesItemRequestBuilderPatchRequestConfiguration>? requestConfiguration = default, CancellationToken cancellationToken = default) {
            // Rejected before building so that a null body never reaches serialization.
            _ = body ?? throw new ArgumentNullException(nameof(body));
            global::Microsoft.Kiota.Abstractions.RequestInformation requestInfo = ToPatchRequestInformation(body, requestConfiguration);
            // A failed status raises an ApiException from the adapter, since no error mapping is
            // passed.
            return await RequestAdapter.SendAsync<ProductLicenseAdditionalAttributeDto?>(requestInfo, ProductLicenseAdditionalAttributeDto.CreateFromDiscriminatorValue, default, cancellationToken).ConfigureAwait(false);
        }
        /// <summary>
        /// Get entity by id
        /// </summary>
        /// <param name="requestConfiguration">Configuration for the request such as headers, query parameters, and middleware options.</param>
        /// <returns>A <see cref="RequestInformation"/></returns>
        public RequestInformation ToGetRequestInformation(Action<ProductLicenseAdditionalAttributesItemRequestBuilderGetRequestConfiguration>? requestConfiguration = default) {
            // GET carries no content; only the Accept header and caller configuration are added
            // below.
            RequestInformation requestInfo = new Microsoft.Kiota.Abstractions.RequestInformation(Method.GET, UrlTemplate, PathParameters);
            if (requestConfiguration != null) {
                var requestConfig = new ProductLicenseAdditionalAttributesItemRequestBuilderGetRequestConfiguration();
                // The callback runs against a fresh configuration on each call, so settings never
                // leak between requests.
                requestConfiguration.Invoke(requestConfig);
                requestInfo.AddRequestOptions(requestConfig.Options);
                requestInfo.AddHeaders(requestConfig.Headers);
            }
            // TryAdd leaves a caller-set Accept header in place.
            requestInfo.Headers.TryAdd("Accept", "application/json, text/plain;q=0.9");
            return requestInfo;
        }
        /// <summary>
        /// Update ProductLicenseAdditionalAttribute by Id
        /// </summary>
        /// <param name="body">The request body</param>
        /// <param name="requestConfiguration">Configuration for the request such as headers, query parameters, and middleware options.</param>
        /// <returns>A <see cref="RequestInformation"/></returns>
        public RequestInformation ToPatchRequestInformation(ProductLicenseAdditionalAttributePatchDto body, Action<ProductLicenseAdditionalAttributesItemRequestBuilderPatchRequestConfiguration>? requestConfiguration = default) {
            _ = body ?? throw new ArgumentNullException(nameof(body));
            // PATCH goes to the same {id} URL as GET, so the id must be present in PathParameters.
            RequestInformation requestInfo = new Microsoft.Kiota.Abstractions.RequestInformation(Method.PATCH, UrlTemplate, PathParameters);
            if (requestConfiguration != null) {
                var requestConfig = new ProductLicenseAdditionalAttributesItemRequestBuilderPatchRequestConfiguration();
                // Headers and options from the callback are applied before Accept so a caller's
                // Accept value wins.
                requestConfiguration.Invoke(requestConfig);
                requestInfo.AddRequestOptions(requestConfig.Options);
                requestInfo.AddHeaders(requestConfig.Headers);
            }
            requestInfo.Headers.TryAdd("Accept", "application/json, text/plain;q=0.9");
            // The patch DTO is written as JSON; the content type header follows from this call.
            requestInfo.SetContentFromParsable(RequestAdapter, "application/json", body);
            return requestInfo;
        }
        /// <summary>
        /// Returns a request builder with the provided arbitrary URL. Using this method means any other path or query parameters are ignored.
        /// </summary>
        /// <param name="rawUrl">The raw URL to use for the request builder.</param>
        /// <returns>A <see cref="ProductLicenseAdditionalAttributesItemRequestBuilder"/></returns>
        public ProductLicenseAdditionalAttributesItemRequestBuilder WithUrl(string rawUrl) {
            // Ignores the id already held in PathParameters; the raw URL must name the item
            // itself.
            return new ProductLicenseAdditionalAttributesItemRequestBuilder(rawUrl, RequestAdapter);
        }
        /// <summary>
        /// Configuration for the request such as headers, query parameters, and middleware options.
        /// </summary>
        public class ProductLicenseAdditionalAttributesItemRequestBuilderGetRequestConfiguration {
            /// <summary>
            /// Request headers
            /// </summary>
            public RequestHeaders Headers { get; set; }
            /// <summary>
            /// Request options
            /// </summary>
            public IList<IRequestOption> Options { get; set; }
            /// <summary>
            /// Instantiates a new <see cref="ProductLicenseAdditionalAttributesItemRequestBuilderGetRequestConfiguration"/> and sets the default values.
            /// </summary>
            public ProductLicenseAdditionalAttributesItemRequestBuilderGetRequestConfiguration() : base() {
                // Empty defaults let the configuration callback add options or headers directly.
                Options = new List<IRequestOption>();
                Headers = new global::Microsoft.Kiota.Abstractions.RequestHeaders();
            }
        }
        /// <summary>
        /// Configuration for the request such as headers, query parameters, and middleware options.
        /// </summary>
        public class ProductLicenseAdditionalAttributesItemRequestBuilderPatchRequestConfiguration {
            /// <summary>
            /// Request headers
            /// </summary>
            public RequestHeaders Headers { get; set; }
            /// <summary>
            /// Request options
            /// </summary>
            public IList<IRequestOption> Options { get; set; }
            /// <summary>
            /// Instantiates a new <see cref="ProductLicenseAdditionalAttributesItemRequestBuilderPatchRequestConfiguration"/> and sets the default values.
            /// </summary>
            public ProductLicenseAdditionalAttributesItemRequestBuilderPatchRequestConfiguration() : base() {
                // Empty defaults let the configuration callback add options or headers directly.
                Options = new List<IRequestOption>();
                Headers = new global::Microsoft.Kiota.Abstractions.RequestHeaders();
            }
        }
    }
}
#pragma warning restore CS0618
