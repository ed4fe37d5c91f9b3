#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Kiota.Abstractions.Serialization;
using PrivaLor.Licensing.HttpClient.Client.Api.V2.Account.Authorize;
using PrivaLor.Licensing.HttpClient.Client.Models;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Api.V2.Account {
    /// <summary>
    /// Builds and executes requests for operations under \Api\v2\Account
    /// </summary>
    public class AccountRequestBuilder : BaseRequestBuilder {
        /// <summary>
        /// The Authorize property
        /// </summary>
        public AuthorizeRequestBuilder Authorize { get => new PrivaLor.Licensing.HttpClient.Client.Api.V2.Account.Authorize.AuthorizeRequestBuilder(PathParameters, RequestAdapter); }
        /// <summary>
        /// Instantiates a new <see cref="AccountRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="pathParameters">Path parameters for the request</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public AccountRequestBuilder(Dictionary<string, object> pathParameters, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/Account", pathParameters) {
        }
        /// <summary>
        /// Instantiates a new <see cref="AccountRequestBuilder"/> and sets the default values.
        /// </summary>
        /// <param name="rawUrl">The raw URL to use for the request builder.</param>
        /// <param name="requestAdapter">The request adapter to use to execute the requests.</param>
        public AccountRequestBuilder(string rawUrl, IRequestAdapter requestAdapter) : base(requestAdapter, "{+baseurl}/api/v2/Account", rawUrl) {
        }
    }
}
#pragma warning restore CS0618
