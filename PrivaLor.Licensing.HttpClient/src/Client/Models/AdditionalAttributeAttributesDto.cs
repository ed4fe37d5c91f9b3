using Microsoft.Kiota.Abstractions.Serialization;

namespace PrivaLor.Licensing.HttpClient.Client.Models
{
    /// <summary>
    /// Attribute definition: a numeric id and a display name.
    /// </summary>
    public class AdditionalAttributeAttributesDto : IParsable
    {
        /// <summary>The id property</summary>
        public int? Id { get; set; }
        /// <summary>The name property</summary>
        public string? Name { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static AdditionalAttributeAttributesDto CreateFromDiscriminatorValue(IParseNode parseNode)
        {
            // The parse node is only checked; there is no subtype to choose, so a plain instance
            // always comes back.
            _ = parseNode ?? throw new ArgumentNullException(nameof(parseNode));
            return new AdditionalAttributeAttributesDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers()
        {
            // Keys must match the JSON property names exactly; unknown keys are ignored.
            return new Dictionary<string, Action<IParseNode>>
            {
                {"id", n => { Id = n.GetIntValue(); } },
                {"name", n => { Name = n.GetStringValue(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer)
        {
            _ = writer ?? throw new ArgumentNullException(nameof(writer));
            // Null properties are passed on as null; whether they are written is up to the writer.
            writer.WriteIntValue("id", Id);
            writer.WriteStringValue("name", Name);
        }
    }
}
