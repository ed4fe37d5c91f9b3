#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
    /// <summary>
    /// Related records of a license: its product and the links to its additional attributes.
    /// </summary>
    public class ProductLicenseRelationshipsDto : IParsable {
        /// <summary>The product property</summary>
        public ProductAttributesDto Product { get; set; }
        /// <summary>The productLicenseAdditionalAttributes property</summary>
        public List<ProductLicenseAdditionalAttributeAttributesDto> ProductLicenseAdditionalAttributes { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="ProductLicenseRelationshipsDto"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static ProductLicenseRelationshipsDto CreateFromDiscriminatorValue(IParseNode parseNode) {
            ArgumentNullException.ThrowIfNull(parseNode);
            return new ProductLicenseRelationshipsDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            return new Dictionary<string, Action<IParseNode>> {
                {"product", n => { Product = n.GetObjectValue<ProductAttributesDto>(ProductAttributesDto.CreateFromDiscriminatorValue); } },
                {"productLicenseAdditionalAttributes", n => { ProductLicenseAdditionalAttributes = n.GetCollectionOfObjectValues<ProductLicenseAdditionalAttributeAttributesDto>(ProductLicenseAdditionalAttributeAttributesDto.CreateFromDiscriminatorValue)?.ToList(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            ArgumentNullException.ThrowIfNull(writer);
            writer.WriteObjectValue<ProductAttributesDto>("product", Product);
            writer.WriteCollectionOfObjectValues<ProductLicenseAdditionalAttributeAttributesDto>("productLicenseAdditionalAttributes", ProductLicenseAdditionalAttributes);
        }
    }
}
