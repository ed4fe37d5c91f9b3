#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
    /// <summary>
    /// Patch body that carries only the value id. Other fields of the link cannot be changed
    /// through this type.
    /// </summary>
    public class ProductLicenseAdditionalAttributePatchDto : IParsable {
        /// <summary>The additionalAttributeValueId property</summary>
        public int? AdditionalAttributeValueId { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="ProductLicenseAdditionalAttributePatchDto"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static ProductLicenseAdditionalAttributePatchDto CreateFromDiscriminatorValue(IParseNode parseNode) {
            // The node is checked for null only, and no subtype is chosen.
            ArgumentNullException.ThrowIfNull(parseNode);
            return new ProductLicenseAdditionalAttributePatchDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            // Only one key is recognised, so any other keys in the payload are ignored.
            return new Dictionary<string, Action<IParseNode>> {
                {"additionalAttributeValueId", n => { AdditionalAttributeValueId = n.GetIntValue(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            ArgumentNullException.ThrowIfNull(writer);
            // When AdditionalAttributeValueId is null, what gets sent depends on the writer's
            // handling of null ints.
            writer.WriteIntValue("additionalAttributeValueId", AdditionalAttributeValueId);
        }
    }
}
