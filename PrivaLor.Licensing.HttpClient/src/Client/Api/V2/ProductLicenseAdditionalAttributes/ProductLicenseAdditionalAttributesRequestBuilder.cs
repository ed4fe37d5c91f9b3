#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Serialization;
using PrivaLor.Licensing.HttpClient.Client.Api.V2.ProductLicenseAdditionalAttributes.Item;
using PrivaLor.Licensing.HttpClient.Client.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace PrivaLor.Licensing.HttpClient.Client.Api.V2.ProductLicenseAdditionalAttributes {
    /// <summary>
    /// Builds and executes requests for operations under \Api\v2\ProductLicenseAdditionalAttributes
    /// </summary>
    public class ProductLicenseAdditionalAttributesRequestBuilder : BaseRequestBuilder {
        /// <summary>
        /// Gets an item from the PrivaLor.Licensing.HttpClient.Client.api.v2.productLicenseAdditionalAttributes.item collection
        /// </summary>
        /// <param name="position">Unique identifier of the item</param>
        /// <returns>A <see cref="ProductLicenseAdditionalAttributesItemRequestBuilder"/></returns>
        public ProductLicenseAdditionalAttributesItemRequestBuilder this[int position] { get {
                // The dictionary is copied so adding "id" leaves this builder's own path
                // parameters unchanged for later calls.
                var urlTplParams = new Dictionary<string, object>(PathParameters);
                // The integer fills the {id} segment of the item URL template, for example
                // position 7 gives /api/v2/ProductLicenseAdditionalAttributes/7.
                urlTplParams.Add("id", position);
                return new ProductLicenseAdditionalAttributesItemRequestBuilder(urlTplParams, RequestAdapter);
            } }
        /// <summary>
        /// Gets an item from the PrivaLor.Licensing.HttpClient.Client.api.v2.productLicenseAdditionalAttributes.item collection
        /// </summary>
        /// <param name="position">Unique identifier of the item</param>
        /// <returns>A <see cref="ProductLicenseAdditionalAttributesItemRequestBuilder"/></returns>
        [Obsolete("This indexer is deprecated and will be removed in the next major version. Use the one with the typed parameter instead.")]
        public ProductLicenseAdditionalAttributesItemRequestBuilder this[string position] { get {
                // Copied for the same reason as the typed indexer, so this builder's parameters
                // stay unchanged.
                var urlTplParams = new Dictionary<string, object>(PathParameters);
                // A null, empty or whitespace position adds no "id", so the {id} segment of the
                // item template is left without a value.
                if(!string.IsNullOrWhiteSpace(position)) {
                    urlTplParams.Add("id", position);
                }
                return new ProductLicenseAdditionalAttributesItemRequestBuilder(urlTplParams, RequestAdapter);
            } }
        /// <summary>
        /// Instantiates a new <see cref="ProductLicenseAdditionalAttributesRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="pathParameters">Path parameters for the request</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public ProductLicenseAdditionalAttributesRequestBuilder(Dictionary<string, object> pathParameters, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/ProductLicenseAdditionalAttributes", pathParameters) {
        }
        /// <summary>
        /// Instantiates a new <see cref="ProductLicenseAdditionalAttributesRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="rawUrl">The raw URL to use for the request builder.</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public ProductLicenseAdditionalAttributesRequestBuilder(string rawUrl, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/ProductLicenseAdditionalAttributes", rawUrl) {
        }
        /// <summary>
        /// Add ProductLicenseAdditionalAttribute
        /// </summary>
        /// <param name="body">The request body</param>
        /// <param name="cancellationToken">Cancellation token to use when cancelling requests</param>
        /// <param name="requestConfiguration">Configuration for the request such as headers, query parameters, and middleware options.</param>
        /// <returns>A <see cref="ProductLicenseAdditionalAttributeDto"/></returns>
        /// <exception cref="Microsoft.Kiota.Abstractions.ApiException">When receiving a failed response.</exception>
        public async Task<ProductLicenseAdditionalAttributeDto?> PostAsync(ProductLicenseAdditionalAttributePostDto body, Action<ProductLicenseAdditionalAttributesRequestBuilderPostRequestConfiguration>? requestConfiguration = default, CancellationToken cancellationToken = default) {
            // Checked here as well as in ToPostRequestInformation so a null body fails before any
            // request is built.
            _ = body ?? throw new ArgumentNullException(nameof(body));
            global::Microsoft.Kiota.Abstractions.RequestInformation requestInfo = ToPostRequestInformation(body, requestConfiguration);
            // Passing default for the error mapping leaves failed responses to the adapter, which
            // raises an ApiException; a response with no body gives null.
            return await RequestAdapter.SendAsync<ProductLicenseAdditionalAttributeDto?>(requestInfo, ProductLicenseAdditionalAttributeDto.CreateFromDiscriminatorValue, default, cancellationToken).ConfigureAwait(false);
        }
        /// <summary>
        /// Add ProductLicenseAdditionalAttribute
        /// </summary>
        /// <param name="body">The request body</param>
        /// <param name="requestConfiguration">Configuration for the request such as headers, query parameters, and middleware options.</param>
        /// <returns>A <see cref="RequestInformation"/></returns>
        public RequestInformation ToPostRequestInformation(ProductLicenseAdditionalAttributePostDto body, Action<ProductLicenseAdditionalAttributesRequestBuilderPostRequestConfiguration>? requestConfiguration = default) {
            _ = body ?? throw new ArgumentNullException(nameof(body));
            // Built from this builder's template and parameters, so a builder made by WithUrl
            // sends to its raw URL instead.
            RequestInformation requestInfo = new Microsoft.Kiota.Abstractions.RequestInformation(Method.POST, UrlTemplate, PathParameters);
            if (requestConfiguration != null) {
                var requestConfig = new ProductLicenseAdditionalAttributesRequestBuilderPostRequestConfiguration();
                // The caller's callback fills a fresh configuration whose headers and options are
                // then copied onto this request only.
                requestConfiguration.Invoke(requestConfig);
                requestInfo.AddRequestOptions(requestConfig.Options);
                requestInfo.AddHeaders(requestConfig.Headers);
            }
            // TryAdd keeps any Accept header the caller set in the configuration; otherwise JSON
            // is preferred over plain text.
            requestInfo.Headers.TryAdd("Accept", "application/json, text/plain;q=0.9");
            // The body is serialized as JSON through the adapter's serialization factory, so that
            // factory must support application/json.
            requestInfo.SetContentFromParsable(RequestAdapter, "application/json", body);
            return requestInfo;
        }
        /// <summary>
        /// Returns a request builder with the provided arbitrary URL. Using this method means any other path or query parameters are ignored.
        /// </summary>
        /// <param name="rawUrl">The raw URL to use for the request builder.</param>
        /// <returns>A <see cref="ProductLicenseAdditionalAttributesRequestBuilder"/></returns>
        public ProductLicenseAdditionalAttributesRequestBuilder WithUrl(string rawUrl) {
            // Path parameters of this builder are not carried over; the raw URL must already be
            // complete.
            return new ProductLicenseAdditionalAttributesRequestBuilder(rawUrl, RequestAdapter);
        }
        /// <summary>
        /// Configuration for the request such as headers, query parameters, and middleware options.
        /// </summary>
        public class ProductLicenseAdditionalAttributesRequestBuilderPostRequestConfiguration {
            /// <summary>
            /// Request headers
            /// </summary>
            public RequestHeaders Headers { get; set; }
            /// <summary>
            /// Request options
            /// </summary>
            public IList<IRequestOption> Options { get; set; }
            /// <summary>
            /// Instantiates a new <see cref="ProductLicenseAdditionalAttributesRequestBuilderPostRequestConfiguration"/> and sets the default values.
            /// </summary>
            public ProductLicenseAdditionalAttributesRequestBuilderPostRequestConfiguration() : base() {
                // Both collections start empty so the request configuration callback can add to
                // them without a null check.
                Options = new List<IRequestOption>();
                Headers = new global::Microsoft.Kiota.Abstractions.RequestHeaders();
            }
        }
    }
}
#pragma warning restore CS0618
