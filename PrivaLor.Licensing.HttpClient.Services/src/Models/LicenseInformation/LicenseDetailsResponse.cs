/*
 * Wraps the result of a license-details request: either a success carrying a ProductLicenseHttp,
 * or an error case with no content. The two factory methods are the only way to set ResponseCase
 * and Content. Success and the server response are both read through ResponseCase.
 */
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.Interfaces;

namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation
{
    internal class LicenseDetailsResponse : IResponse<ProductLicenseHttp>
    {

        public bool IsSuccessCode => ResponseCase.IsSuccessCode;
        private ProductLicenseHttp _licenseInformation;

        public ProductLicenseHttp Content
        {
            get
            {
                return _licenseInformation;
            }
            private set
            {
                _licenseInformation = value;
            }
        }
        public LicenseServerResponse ServerResponse => ResponseCase.LicenseServerResponse;
        /// <summary>
        /// Starts as ResponseCase.Default until a factory sets it.
        /// </summary>
        public ResponseCase ResponseCase { get; private set; } = ResponseCase.Default;

        internal static LicenseDetailsResponse FromLicense(ProductLicenseHttp productLicenseHttp)
        {
            return new LicenseDetailsResponse
            {
                ResponseCase = ResponseCase.Success,
                Content = productLicenseHttp
            };
        }
        /// <summary>
        /// Content stays null on error responses.
        /// </summary>
        internal static LicenseDetailsResponse FromError(ResponseCase responseCase)
        {
            return new LicenseDetailsResponse
            {
                ResponseCase = responseCase
            };
        }
    }
}
