/*
 * Pairs a client's license request with the license the server issued for it and the time of its
 * last heartbeat. It is a data contract, so Newtonsoft.Json writes only the marked members, with
 * the two private fields under the names LicenseRequest and ProductLicense.
 */
using Newtonsoft.Json;
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.Core.Interfaces;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace PrivaLor.Licensing.Floating.Client
{
    [DataContract]
    public class FloatingLicensePoolRequest
    {
        [DataMember]
        public DateTime LastHeartbeatTime { get; set; } = DateTime.Now;
    
        [DataMember(Name = "LicenseRequest")]
        private FloatingLicenseRequest _licenseRequest;

        [DataMember(Name = "ProductLicense")]
        private ILicenseFile _productLicense;

        [JsonConstructor]
        private FloatingLicensePoolRequest()
        {
            
        }

        public FloatingLicensePoolRequest(FloatingLicenseRequest licenseRequest, ILicenseFile license)
        {
            _licenseRequest = licenseRequest ?? throw new ArgumentNullException(nameof(licenseRequest));
            ProductLicense = license ?? throw new ArgumentNullException(nameof(license));
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
        }

        public FloatingLicenseRequest LicenseRequest => _licenseRequest;

        public ILicenseFile ProductLicense
        {
            get => _productLicense;
            private set => _productLicense = value;
        }

        public LicenseTier Tier
        {
            get
            {
                // Looks up the license attribute named Tier: a value of "2" gives (LicenseTier)2,
                // while a missing attribute passes null to TryParse. That fails, as does
                // non-numeric text, and both give (LicenseTier)(-1).
                var success = int.TryParse(
                    ProductLicense.AdditionalAttributes.FirstOrDefault(r => r.Name == "Tier")?.Value, out var tier);

                return success ? (LicenseTier) tier : (LicenseTier) (-1);
            }
        }
    }
}
