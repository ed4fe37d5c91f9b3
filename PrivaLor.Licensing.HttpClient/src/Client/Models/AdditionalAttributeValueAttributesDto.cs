using Microsoft.Kiota.Abstractions.Serialization;

namespace PrivaLor.Licensing.HttpClient.Client.Models
{
    /// <summary>
    /// One value of an additional attribute, linked to its attribute through AttributeId. Value is
    /// an integer, separate from DisplayName.
    /// </summary>
    public class AdditionalAttributeValueAttributesDto : IParsable
    {
        /// <summary>The attributeId property</summary>
        public int? AttributeId { get; set; }
        /// <summary>The displayName property</summary>
        public string? DisplayName { get; set; }
        /// <summary>The id property</summary>
        public int? Id { get; set; }
        /// <summary>The value property</summary>
        public int? Value { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static AdditionalAttributeValueAttributesDto CreateFromDiscriminatorValue(IParseNode parseNode)
        {
            // Always creates the base type, since there is no discriminator to read.
            _ = parseNode ?? throw new ArgumentNullException(nameof(parseNode));
            return new AdditionalAttributeValueAttributesDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers()
        {
            // Each entry sets one property from its matching JSON key. Renaming a key breaks
            // reading that field.
            return new Dictionary<string, Action<IParseNode>>
            {
                {"attributeId", n => { AttributeId = n.GetIntValue(); } },
                {"displayName", n => { DisplayName = n.GetStringValue(); } },
                {"id", n => { Id = n.GetIntValue(); } },
                {"value", n => { Value = n.GetIntValue(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer)
        {
            _ = writer ?? throw new ArgumentNullException(nameof(writer));
            // Written under the same keys that are read, so an object survives a round trip
            // unchanged.
            writer.WriteIntValue("attributeId", AttributeId);
            writer.WriteStringValue("displayName", DisplayName);
            writer.WriteIntValue("id", Id);
            writer.WriteIntValue("value", Value);
        }
    }
}
