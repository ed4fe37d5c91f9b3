#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
    /// <summary>
    /// Product license fields. Expires and StillActive have private setters and are filled only
    /// from responses, so callers cannot set them.
    /// </summary>
    public class ProductLicenseAttributesDto : IParsable {
        /// <summary>The activations property</summary>
        public int? Activations { get; set; }
        /// <summary>The companyBrand property</summary>
        public int? CompanyBrand { get; set; }
        /// <summary>The companyId property</summary>
        public int? CompanyId { get; set; }
        /// <summary>The enabled property</summary>
        public bool? Enabled { get; set; }
        /// <summary>The expires property</summary>
        public bool? Expires { get; private set; }
        /// <summary>The expiryDate property</summary>
        public DateTimeOffset? ExpiryDate { get; set; }
        /// <summary>The id property</summary>
        public Guid? Id { get; set; }
        /// <summary>The licenseType property</summary>
        public int? LicenseType { get; set; }
        /// <summary>The maxMajorVersion property</summary>
        public int? MaxMajorVersion { get; set; }
        /// <summary>The maxMinorVersion property</summary>
        public int? MaxMinorVersion { get; set; }
        /// <summary>The productId property</summary>
        public int? ProductId { get; set; }
        /// <summary>The stillActive property</summary>
        public bool? StillActive { get; private set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="ProductLicenseAttributesDto"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static ProductLicenseAttributesDto CreateFromDiscriminatorValue(IParseNode parseNode) {
            // Only the null check is made, and no subtype is selected.
            ArgumentNullException.ThrowIfNull(parseNode);
            return new ProductLicenseAttributesDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            // Every field is nullable, so a partial payload parses without error and only sets the
            // keys it contains.
            return new Dictionary<string, Action<IParseNode>> {
                {"activations", n => { Activations = n.GetIntValue(); } },
                {"companyBrand", n => { CompanyBrand = n.GetIntValue(); } },
                {"companyId", n => { CompanyId = n.GetIntValue(); } },
                {"enabled", n => { Enabled = n.GetBoolValue(); } },
                {"expires", n => { Expires = n.GetBoolValue(); } },
                {"expiryDate", n => { ExpiryDate = n.GetDateTimeOffsetValue(); } },
                {"id", n => { Id = n.GetGuidValue(); } },
                {"licenseType", n => { LicenseType = n.GetIntValue(); } },
                {"maxMajorVersion", n => { MaxMajorVersion = n.GetIntValue(); } },
                {"maxMinorVersion", n => { MaxMinorVersion = n.GetIntValue(); } },
                {"productId", n => { ProductId = n.GetIntValue(); } },
                {"stillActive", n => { StillActive = n.GetBoolValue(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            // Expires and StillActive are left out here, so they come in from responses but are
            // never sent back.
            ArgumentNullException.ThrowIfNull(writer);
            writer.WriteIntValue("activations", Activations);
            writer.WriteIntValue("companyBrand", CompanyBrand);
            writer.WriteIntValue("companyId", CompanyId);
            writer.WriteBoolValue("enabled", Enabled);
            // The expiry date is sent even when Expires was reported as false. The client does not
            // link the two.
            writer.WriteDateTimeOffsetValue("expiryDate", ExpiryDate);
            writer.WriteGuidValue("id", Id);
            writer.WriteIntValue("licenseType", LicenseType);
            // The major and minor version limits are separate ints. Together, 3 and 2 describe a
            // limit of version 3.2.
            writer.WriteIntValue("maxMajorVersion", MaxMajorVersion);
            writer.WriteIntValue("maxMinorVersion", MaxMinorVersion);
            writer.WriteIntValue("productId", ProductId);
        }
    }
}
