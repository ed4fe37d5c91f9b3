#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions;
using PrivaLor.Licensing.HttpClient.Client.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace PrivaLor.Licensing.HttpClient.Client.Api.V2.ProductLicenses.Item {
    /// <summary>
    /// Builds and executes requests for operations under \Api\v2\ProductLicenses\{id}
    /// </summary>
    public class ProductLicensesItemRequestBuilder : BaseRequestBuilder {
        /// <summary>
        /// Instantiates a new <see cref="ProductLicensesItemRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="pathParameters">Path parameters for the request</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public ProductLicensesItemRequestBuilder(Dictionary<string, object> pathParameters, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/ProductLicenses/{id}", pathParameters) {
        }
        /// <summary>
        /// Instantiates a new <see cref="ProductLicensesItemRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="rawUrl">The raw URL to use for the request builder.</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public ProductLicensesItemRequestBuilder(string rawUrl, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/ProductLicenses/{id}", rawUrl) {
        }
        /// <summary>
        /// Get entity by id
        /// </summary>
        /// <param name="cancellationToken">Cancellation token to use when cancelling requests</param>
        /// <param name="requestConfiguration">Configuration for the request such as headers, query parameters, and middleware options.</param>
        /// <returns>A <see cref="ProductLicenseDto"/></returns>
        public async Task<ProductLicenseDto?> GetAsync(Action<ProductLicensesItemRequestBuilderGetRequestConfiguration>? requestConfiguration = default, CancellationToken cancellationToken = default) {
            global::Microsoft.Kiota.Abstractions.RequestInformation requestInfo = ToGetRequestInformation(requestConfiguration);
            return await RequestAdapter.SendAsync<ProductLicenseDto?>(requestInfo, ProductLicenseDto.CreateFromDiscriminatorValue, default, cancellationToken).ConfigureAwait(false);
        }
        /// <summary>
        /// Get entity by id
        /// </summary>
        /// <param name="requestConfiguration">Configuration for the request such as headers, query parameters, and middleware options.</param>
        /// <returns>A <see cref="RequestInformation"/></returns>
        public RequestInformation ToGetRequestInformation(Action<ProductLicensesItemRequestBuilderGetRequestConfiguration>? requestConfiguration = default) {
            RequestInformation requestInfo = new Microsoft.Kiota.Abstractions.RequestInformation(Method.GET, UrlTemplate, PathParameters);
            if (requestConfiguration != null) {
                var requestConfig = new ProductLicensesItemRequestBuilderGetRequestConfiguration();
                requestConfiguration.Invoke(requestConfig);
                requestInfo.AddRequestOptions(requestConfig.Options);
                requestInfo.AddHeaders(requestConfig.Headers);
            }
            requestInfo.Headers.TryAdd("Accept", "application/json, text/plain;q=0.9");
            return requestInfo;
        }
        /// <summary>
        /// Configuration for the request such as headers, query parameters, and middleware options.
        /// </summary>
        public class ProductLicensesItemRequestBuilderGetRequestConfiguration {
            /// <summary>
            /// Request headers
            /// </summary>
            public RequestHeaders Headers { get; set; }
            /// <summary>
            /// Request options
            /// </summary>
            public IList<IRequestOption> Options { get; set; }
            /// <summary>
            /// Instantiates a new <see cref="ProductLicensesItemRequestBuilderGetRequestConfiguration"/> and sets the default values.
            /// </summary>
            public ProductLicensesItemRequestBuilderGetRequestConfiguration() : base() {
                Options = new List<IRequestOption>();
                Headers = new global::Microsoft.Kiota.Abstractions.RequestHeaders();
            }
        }
    }
}
#pragma warning restore CS0618
