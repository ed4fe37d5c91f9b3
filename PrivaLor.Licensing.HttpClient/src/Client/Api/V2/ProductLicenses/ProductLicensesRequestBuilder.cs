#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions;
using PrivaLor.Licensing.HttpClient.Client.Api.V2.ProductLicenses.Item;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Api.V2.ProductLicenses {
    /// <summary>
    /// Builds and executes requests for operations under \Api\v2\ProductLicenses
    /// </summary>
    public class ProductLicensesRequestBuilder : BaseRequestBuilder {
        /// <summary>
        /// Gets an item from the PrivaLor.Licensing.HttpClient.Client.api.v2.productLicenses.item collection
        /// </summary>
        /// <param name="position">Unique identifier of the item</param>
        /// <returns>A <see cref="ProductLicensesItemRequestBuilder"/></returns>
        public ProductLicensesItemRequestBuilder this[Guid position] { get {
                var urlTplParams = new Dictionary<string, object>(PathParameters);
                urlTplParams.Add("id", position);
                return new ProductLicensesItemRequestBuilder(urlTplParams, RequestAdapter);
            } }
        /// <summary>
        /// Instantiates a new <see cref="ProductLicensesRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="pathParameters">Path parameters for the request</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public ProductLicensesRequestBuilder(Dictionary<string, object> pathParameters, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/ProductLicenses", pathParameters) {
        }
        /// <summary>
        /// Instantiates a new <see cref="ProductLicensesRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="rawUrl">The raw URL to use for the request builder.</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public ProductLicensesRequestBuilder(string rawUrl, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/ProductLicenses", rawUrl) {
        }
    }
}
#pragma warning restore CS0618
