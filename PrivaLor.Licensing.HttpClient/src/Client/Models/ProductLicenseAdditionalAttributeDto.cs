#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
    /// <summary>
    /// Envelope that splits the link into its own attributes and a relationships object holding the
    /// related records. Either part may be absent and stays null.
    /// </summary>
    public class ProductLicenseAdditionalAttributeDto : IParsable {
        /// <summary>The attributes property</summary>
        public ProductLicenseAdditionalAttributeAttributesDto Attributes { get; set; }
        /// <summary>The relationships property</summary>
        public ProductLicenseAdditionalAttributeRelationshipsDto Relationships { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="ProductLicenseAdditionalAttributeDto"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static ProductLicenseAdditionalAttributeDto CreateFromDiscriminatorValue(IParseNode parseNode) {
            // Always returns this type, and the node is only checked for null.
            ArgumentNullException.ThrowIfNull(parseNode);
            return new ProductLicenseAdditionalAttributeDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            // Nested objects are built through their own factories, so each child reads its fields
            // through its own map.
            return new Dictionary<string, Action<IParseNode>> {
                {"attributes", n => { Attributes = n.GetObjectValue<ProductLicenseAdditionalAttributeAttributesDto>(ProductLicenseAdditionalAttributeAttributesDto.CreateFromDiscriminatorValue); } },
                {"relationships", n => { Relationships = n.GetObjectValue<ProductLicenseAdditionalAttributeRelationshipsDto>(ProductLicenseAdditionalAttributeRelationshipsDto.CreateFromDiscriminatorValue); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            ArgumentNullException.ThrowIfNull(writer);
            // Null children are passed to the writer, which handles them, so partial envelopes
            // round-trip without throwing.
            writer.WriteObjectValue<ProductLicenseAdditionalAttributeAttributesDto>("attributes", Attributes);
            writer.WriteObjectValue<ProductLicenseAdditionalAttributeRelationshipsDto>("relationships", Relationships);
        }
    }
}
