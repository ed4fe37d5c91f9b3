#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions;
using PrivaLor.Licensing.HttpClient.Client.Api.V2.Account;
using PrivaLor.Licensing.HttpClient.Client.Api.V2.LicenseRequests;
using PrivaLor.Licensing.HttpClient.Client.Api.V2.ProductLicenseAdditionalAttributes;
using PrivaLor.Licensing.HttpClient.Client.Api.V2.ProductLicenses;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Api.V2 {
    /// <summary>
    /// Builds and executes requests for operations under \api\v2
    /// </summary>
    public class V2RequestBuilder : BaseRequestBuilder {
        /// <summary>The Account property</summary>
        public AccountRequestBuilder Account { get => new PrivaLor.Licensing.HttpClient.Client.Api.V2.Account.AccountRequestBuilder(PathParameters, RequestAdapter); }
        /// <summary>The LicenseRequests property</summary>
        public LicenseRequestsRequestBuilder LicenseRequests { get => new PrivaLor.Licensing.HttpClient.Client.Api.V2.LicenseRequests.LicenseRequestsRequestBuilder(PathParameters, RequestAdapter); }
        /// <summary>The ProductLicenseAdditionalAttributes property</summary>
        public ProductLicenseAdditionalAttributesRequestBuilder ProductLicenseAdditionalAttributes { get => new PrivaLor.Licensing.HttpClient.Client.Api.V2.ProductLicenseAdditionalAttributes.ProductLicenseAdditionalAttributesRequestBuilder(PathParameters, RequestAdapter); }
        /// <summary>The ProductLicenses property</summary>
        public ProductLicensesRequestBuilder ProductLicenses { get => new PrivaLor.Licensing.HttpClient.Client.Api.V2.ProductLicenses.ProductLicensesRequestBuilder(PathParameters, RequestAdapter); }
        /// <summary>
        /// Instantiates a new <see cref="V2RequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="pathParameters">Path parameters for the request</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public V2RequestBuilder(Dictionary<string, object> pathParameters, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2", pathParameters) {
        }
        /// <summary>
        /// Instantiates a new <see cref="V2RequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="rawUrl">The raw URL to use for the request builder.</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public V2RequestBuilder(string rawUrl, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2", rawUrl) {
        }
    }
}
#pragma warning restore CS0618
