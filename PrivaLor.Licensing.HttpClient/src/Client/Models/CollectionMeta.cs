using Microsoft.Kiota.Abstractions.Serialization;

namespace PrivaLor.Licensing.HttpClient.Client.Models
{
    /// <summary>
    /// Metadata that comes with a collection response.
    /// </summary>
    public class CollectionMeta : IParsable
    {
        /// <summary>The count property</summary>
        public int? Count { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static CollectionMeta CreateFromDiscriminatorValue(IParseNode parseNode)
        {
            // The node is only checked for null.
            _ = parseNode ?? throw new ArgumentNullException(nameof(parseNode));
            return new CollectionMeta();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers()
        {
            // Count stays null when the payload has no "count" key.
            return new Dictionary<string, Action<IParseNode>>
            {
                {"count", n => { Count = n.GetIntValue(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer)
        {
            _ = writer ?? throw new ArgumentNullException(nameof(writer));
            // Written with the same key that is read.
            writer.WriteIntValue("count", Count);
        }
    }
}
