using Microsoft.Kiota.Abstractions.Serialization;

namespace PrivaLor.Licensing.HttpClient.Client.Models
{
    /// <summary>
    /// Sign-in reply: a bearer token and the time it expires.
    /// </summary>
    public class JwtResponse : IParsable
    {
        /// <summary>The expiration property</summary>
        public DateTimeOffset? Expiration { get; set; }
        /// <summary>The token property</summary>
        public string? Token { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static JwtResponse CreateFromDiscriminatorValue(IParseNode parseNode)
        {
            // Returns a plain instance; fields are filled in through GetFieldDeserializers.
            _ = parseNode ?? throw new ArgumentNullException(nameof(parseNode));
            return new JwtResponse();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers()
        {
            // The expiration is read with its offset, so it can be compared with UtcNow.
            return new Dictionary<string, Action<IParseNode>>
            {
                {"expiration", n => { Expiration = n.GetDateTimeOffsetValue(); } },
                {"token", n => { Token = n.GetStringValue(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer)
        {
            _ = writer ?? throw new ArgumentNullException(nameof(writer));
            // Written with the same keys used when reading.
            writer.WriteDateTimeOffsetValue("expiration", Expiration);
            writer.WriteStringValue("token", Token);
        }
    }
}
