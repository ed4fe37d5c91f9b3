#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
    /// <summary>
    /// Response to a license request, pairing the stored request with the signed license text
    /// returned as a string.
    /// </summary>
    public class LicenseRequestReturn : IParsable {
        /// <summary>The licenseRequest property</summary>
        public LicenseRequestDto LicenseRequest { get; set; }
#nullable enable
        /// <summary>The xmlLicense property</summary>
        public string? XmlLicense { get; set; }
#nullable restore
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="LicenseRequestReturn"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static LicenseRequestReturn CreateFromDiscriminatorValue(IParseNode parseNode) {
            // The discriminator is never read here, so every payload yields this exact type.
            ArgumentNullException.ThrowIfNull(parseNode);
            return new LicenseRequestReturn();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            // Keys must match the service's camelCase names exactly, and unknown keys are ignored
            // by the parser.
            return new Dictionary<string, Action<IParseNode>> {
                {"licenseRequest", n => { LicenseRequest = n.GetObjectValue<LicenseRequestDto>(LicenseRequestDto.CreateFromDiscriminatorValue); } },
                {"xmlLicense", n => { XmlLicense = n.GetStringValue(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            ArgumentNullException.ThrowIfNull(writer);
            writer.WriteObjectValue<LicenseRequestDto>("licenseRequest", LicenseRequest);
            // The license text is written back unchanged as a string. Altering it before sending
            // would change the signed content.
            writer.WriteStringValue("xmlLicense", XmlLicense);
        }
    }
}
