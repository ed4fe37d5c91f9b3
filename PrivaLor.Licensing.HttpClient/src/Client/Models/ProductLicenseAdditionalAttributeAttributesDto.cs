#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
    /// <summary>
    /// Link between a product license and an additional attribute. The license is keyed by a Guid,
    /// while the attribute, its chosen value and this row use ints. Value holds free text alongside
    /// the value id.
    /// </summary>
    public class ProductLicenseAdditionalAttributeAttributesDto : IParsable {
        /// <summary>The additionalAttributeId property</summary>
        public int? AdditionalAttributeId { get; set; }
        /// <summary>The additionalAttributeValueId property</summary>
        public int? AdditionalAttributeValueId { get; set; }
        /// <summary>The id property</summary>
        public int? Id { get; set; }
        /// <summary>The productLicenseId property</summary>
        public Guid? ProductLicenseId { get; set; }
#nullable enable
        /// <summary>The value property</summary>
        public string? Value { get; set; }
#nullable restore
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="ProductLicenseAdditionalAttributeAttributesDto"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static ProductLicenseAdditionalAttributeAttributesDto CreateFromDiscriminatorValue(IParseNode parseNode) {
            // There is no polymorphism here, so the parse node is only null-checked.
            ArgumentNullException.ThrowIfNull(parseNode);
            return new ProductLicenseAdditionalAttributeAttributesDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            // The Guid is parsed with GetGuidValue. A string that is not a valid Guid will not
            // fill ProductLicenseId.
            return new Dictionary<string, Action<IParseNode>> {
                {"additionalAttributeId", n => { AdditionalAttributeId = n.GetIntValue(); } },
                {"additionalAttributeValueId", n => { AdditionalAttributeValueId = n.GetIntValue(); } },
                {"id", n => { Id = n.GetIntValue(); } },
                {"productLicenseId", n => { ProductLicenseId = n.GetGuidValue(); } },
                {"value", n => { Value = n.GetStringValue(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            ArgumentNullException.ThrowIfNull(writer);
            // The field order mirrors the deserializer map. The order is not significant to JSON,
            // but it keeps output stable between runs.
            writer.WriteIntValue("additionalAttributeId", AdditionalAttributeId);
            writer.WriteIntValue("additionalAttributeValueId", AdditionalAttributeValueId);
            writer.WriteIntValue("id", Id);
            // Written as a Guid so the key type matches the Guid id on the product license
            // attributes.
            writer.WriteGuidValue("productLicenseId", ProductLicenseId);
            writer.WriteStringValue("value", Value);
        }
    }
}
