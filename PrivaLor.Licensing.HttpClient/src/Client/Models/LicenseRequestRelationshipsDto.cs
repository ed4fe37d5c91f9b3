#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
    /// <summary>
    /// Relationship wrapper for a license request that carries the full product license attributes
    /// inline instead of a reference. Kiota fills it through the deserializer map, so each JSON key
    /// maps to one setter.
    /// </summary>
    public class LicenseRequestRelationshipsDto : IParsable {
        /// <summary>The productLicense property</summary>
        public ProductLicenseAttributesDto ProductLicense { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="LicenseRequestRelationshipsDto"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static LicenseRequestRelationshipsDto CreateFromDiscriminatorValue(IParseNode parseNode) {
            // Throws on a null node even though the node is not otherwise read, because no
            // subtypes exist to pick from.
            ArgumentNullException.ThrowIfNull(parseNode);
            return new LicenseRequestRelationshipsDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            // A new map is built on every call, so each lambda captures this instance. Keys absent
            // from the payload leave properties null.
            return new Dictionary<string, Action<IParseNode>> {
                {"productLicense", n => { ProductLicense = n.GetObjectValue<ProductLicenseAttributesDto>(ProductLicenseAttributesDto.CreateFromDiscriminatorValue); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            ArgumentNullException.ThrowIfNull(writer);
            // A null ProductLicense is passed through, and the writer decides whether to omit it.
            writer.WriteObjectValue<ProductLicenseAttributesDto>("productLicense", ProductLicense);
        }
    }
}
