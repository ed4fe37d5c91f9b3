#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
    /// <summary>
    /// Create body naming the attribute, its value and the owning license. The row id and the
    /// free-text value are not included, unlike the full attributes type.
    /// </summary>
    public class ProductLicenseAdditionalAttributePostDto : IParsable {
        /// <summary>The additionalAttributeId property</summary>
        public int? AdditionalAttributeId { get; set; }
        /// <summary>The additionalAttributeValueId property</summary>
        public int? AdditionalAttributeValueId { get; set; }
        /// <summary>The productLicenseId property</summary>
        public Guid? ProductLicenseId { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="ProductLicenseAdditionalAttributePostDto"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static ProductLicenseAdditionalAttributePostDto CreateFromDiscriminatorValue(IParseNode parseNode) {
            // This factory never inspects the node beyond the null check.
            ArgumentNullException.ThrowIfNull(parseNode);
            return new ProductLicenseAdditionalAttributePostDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            // Each key sets one nullable property, so absent keys stay null after parsing.
            return new Dictionary<string, Action<IParseNode>> {
                {"additionalAttributeId", n => { AdditionalAttributeId = n.GetIntValue(); } },
                {"additionalAttributeValueId", n => { AdditionalAttributeValueId = n.GetIntValue(); } },
                {"productLicenseId", n => { ProductLicenseId = n.GetGuidValue(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            ArgumentNullException.ThrowIfNull(writer);
            // All three ids are written even when null, with omission decided by the writer.
            writer.WriteIntValue("additionalAttributeId", AdditionalAttributeId);
            writer.WriteIntValue("additionalAttributeValueId", AdditionalAttributeValueId);
            writer.WriteGuidValue("productLicenseId", ProductLicenseId);
        }
    }
}
