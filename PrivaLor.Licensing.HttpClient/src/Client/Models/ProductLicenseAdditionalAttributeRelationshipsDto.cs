#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
    /// <summary>
    /// Related records for an attribute link: the attribute definition, its selected value and the
    /// owning license, each embedded as a full object.
    /// </summary>
    public class ProductLicenseAdditionalAttributeRelationshipsDto : IParsable {
        /// <summary>The additionalAttribute property</summary>
        public AdditionalAttributeAttributesDto AdditionalAttribute { get; set; }
        /// <summary>The additionalAttributeValue property</summary>
        public AdditionalAttributeValueAttributesDto AdditionalAttributeValue { get; set; }
        /// <summary>The productLicense property</summary>
        public ProductLicenseAttributesDto ProductLicense { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="ProductLicenseAdditionalAttributeRelationshipsDto"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static ProductLicenseAdditionalAttributeRelationshipsDto CreateFromDiscriminatorValue(IParseNode parseNode) {
            // The node is null-checked only, and this type is always returned.
            ArgumentNullException.ThrowIfNull(parseNode);
            return new ProductLicenseAdditionalAttributeRelationshipsDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            // Each related object is parsed with its own factory. A missing relation leaves that
            // property null, and the other relations are unaffected.
            return new Dictionary<string, Action<IParseNode>> {
                {"additionalAttribute", n => { AdditionalAttribute = n.GetObjectValue<AdditionalAttributeAttributesDto>(AdditionalAttributeAttributesDto.CreateFromDiscriminatorValue); } },
                {"additionalAttributeValue", n => { AdditionalAttributeValue = n.GetObjectValue<AdditionalAttributeValueAttributesDto>(AdditionalAttributeValueAttributesDto.CreateFromDiscriminatorValue); } },
                {"productLicense", n => { ProductLicense = n.GetObjectValue<ProductLicenseAttributesDto>(ProductLicenseAttributesDto.CreateFromDiscriminatorValue); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            ArgumentNullException.ThrowIfNull(writer);
            // Related objects are written back in full, so serialising this type also sends nested
            // license data.
            writer.WriteObjectValue<AdditionalAttributeAttributesDto>("additionalAttribute", AdditionalAttribute);
            writer.WriteObjectValue<AdditionalAttributeValueAttributesDto>("additionalAttributeValue", AdditionalAttributeValue);
            writer.WriteObjectValue<ProductLicenseAttributesDto>("productLicense", ProductLicense);
        }
    }
}
