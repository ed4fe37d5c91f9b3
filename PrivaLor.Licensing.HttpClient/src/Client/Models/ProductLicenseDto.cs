#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
    /// <summary>
    /// Full license resource that bundles attributes, metadata and relationships, each parsed by
    /// its own type.
    /// </summary>
    public class ProductLicenseDto : IParsable {
        /// <summary>The attributes property</summary>
        public ProductLicenseAttributesDto Attributes { get; set; }
        /// <summary>The meta property</summary>
        public ProductLicenseMetaData Meta { get; set; }
        /// <summary>The relationships property</summary>
        public ProductLicenseRelationshipsDto Relationships { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="ProductLicenseDto"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static ProductLicenseDto CreateFromDiscriminatorValue(IParseNode parseNode) {
            // Returns the base type no matter what the payload contains.
            ArgumentNullException.ThrowIfNull(parseNode);
            return new ProductLicenseDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            // Meta comes from ProductLicenseMetaData, which is a separate type from the
            // attributes.
            return new Dictionary<string, Action<IParseNode>> {
                {"attributes", n => { Attributes = n.GetObjectValue<ProductLicenseAttributesDto>(ProductLicenseAttributesDto.CreateFromDiscriminatorValue); } },
                {"meta", n => { Meta = n.GetObjectValue<ProductLicenseMetaData>(ProductLicenseMetaData.CreateFromDiscriminatorValue); } },
                {"relationships", n => { Relationships = n.GetObjectValue<ProductLicenseRelationshipsDto>(ProductLicenseRelationshipsDto.CreateFromDiscriminatorValue); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            ArgumentNullException.ThrowIfNull(writer);
            // Only the nested attributes object writes the fields it chooses, so server-derived
            // flags drop out here as well.
            writer.WriteObjectValue<ProductLicenseAttributesDto>("attributes", Attributes);
            writer.WriteObjectValue<ProductLicenseMetaData>("meta", Meta);
            writer.WriteObjectValue<ProductLicenseRelationshipsDto>("relationships", Relationships);
        }
    }
}
