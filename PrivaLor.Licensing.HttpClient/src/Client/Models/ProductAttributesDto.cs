#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
    /// <summary>
    /// Product record with a nullable integer id, so a product that has not been saved yet can be
    /// sent without one.
    /// </summary>
    public class ProductAttributesDto : IParsable {
#nullable enable
        /// <summary>The description property</summary>
        public string? Description { get; set; }
#nullable restore
        /// <summary>The id property</summary>
        public int? Id { get; set; }
#nullable enable
        /// <summary>The name property</summary>
        public string? Name { get; set; }
#nullable restore
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="ProductAttributesDto"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static ProductAttributesDto CreateFromDiscriminatorValue(IParseNode parseNode) {
            // Always returns the base type, because the node is only checked for null.
            ArgumentNullException.ThrowIfNull(parseNode);
            return new ProductAttributesDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            // A JSON null or an absent "id" both leave Id null, and the two cases cannot be told
            // apart afterwards.
            return new Dictionary<string, Action<IParseNode>> {
                {"description", n => { Description = n.GetStringValue(); } },
                {"id", n => { Id = n.GetIntValue(); } },
                {"name", n => { Name = n.GetStringValue(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            ArgumentNullException.ThrowIfNull(writer);
            writer.WriteStringValue("description", Description);
            // A null Id goes to the writer, which handles absent values rather than writing zero.
            writer.WriteIntValue("id", Id);
            writer.WriteStringValue("name", Name);
        }
    }
}
