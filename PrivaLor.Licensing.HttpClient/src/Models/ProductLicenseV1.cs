/*
 * Version-1 license record for the older API that stores two properties as delimited strings and
 * exposes parsed views of them. ProductFeatures splits and joins ProductFeaturesString on commas,
 * and AdditionalAttributes reads and writes AdditionalAttributesString as key:value pairs joined
 * by semicolons. Each get builds a new collection, so editing a returned collection leaves the
 * stored string unchanged; assign a new collection instead.
 */
using Standard.Licensing;
using PrivaLor.Licensing.Core.Enums;
using System.ComponentModel.DataAnnotations;

namespace PrivaLor.Licensing.HttpClient.Models
{
    [Obsolete("Please move to using the V2 API")]
    public class ProductLicenseV1
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public LicenseType LicenseType { get; set; }

        [Range(1, 100)]
        public int Activations { get; set; }

        [Required]
        public string ProductFeaturesString { get; set; } = string.Empty;

        public IReadOnlyList<string> ProductFeatures
        {
            get
            {
                // An empty string gives a one-item list holding an empty string, not an empty
                // list; "a,b" gives ["a","b"].
                return ProductFeaturesString.Split(',').ToList();
            }
            set
            {
                ProductFeaturesString = string.Join(",", value);
            }
        }

        [Required]
        public CompanyBrand CompanyBrand { get; set; }

        [Required]
        public int CompanyId { get; set; }

        [Required]
        public bool Enabled { get; set; } = false;

        public int? MaxMajorVersion { get; set; } = null;

        public int? MaxMinorVersion { get; set; } = null;

        public bool Expires => ExpiryDate != null;
        public DateTime? ExpiryDate { get; set; }

        public string AdditionalAttributesString { get; set; } = string.Empty;

        public IDictionary<string, string> AdditionalAttributes
        {
            get
            {
                var result = new Dictionary<string, string>();

                if (string.IsNullOrWhiteSpace(AdditionalAttributesString)) return result;

                foreach (var part in AdditionalAttributesString.Split(';').ToList())
                {
                    var keyValue = part.Split(':');

                    // Parts without exactly one colon are skipped, so "a:1;b;c:2:3" yields only
                    // a→1, and a repeated key makes Add throw.
                    if (keyValue.Length == 2)
                    {
                        result.Add(keyValue[0], keyValue[1]);
                    }
                }

                return result;
            }
            set
            {
                if (value != null)
                {
                    AdditionalAttributesString = String.Join(";", value.Select(v => v.Key + ":" + v.Value));
                }
                else
                {
                    AdditionalAttributesString = string.Empty;
                }

            }
        }
    }
}
