using Microsoft.Kiota.Abstractions.Serialization;

namespace PrivaLor.Licensing.HttpClient.Client.Models
{
    /// <summary>
    /// Wrapper that splits a license request into an attributes object and a relationships object.
    /// </summary>
    public class LicenseRequestDto : IParsable
    {
        /// <summary>The attributes property</summary>
        public LicenseRequestAttributesDto? Attributes { get; set; }
        /// <summary>The relationships property</summary>
        public LicenseRequestRelationshipsDto? Relationships { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static LicenseRequestDto CreateFromDiscriminatorValue(IParseNode parseNode)
        {
            // Returns a plain wrapper; the nested objects are made by their own factories.
            _ = parseNode ?? throw new ArgumentNullException(nameof(parseNode));
            return new LicenseRequestDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers()
        {
            // Each nested object is parsed with its own factory; a missing key leaves that
            // property null.
            return new Dictionary<string, Action<IParseNode>>
            {
                {"attributes", n => { Attributes = n.GetObjectValue<LicenseRequestAttributesDto>(LicenseRequestAttributesDto.CreateFromDiscriminatorValue); } },
                {"relationships", n => { Relationships = n.GetObjectValue<LicenseRequestRelationshipsDto>(LicenseRequestRelationshipsDto.CreateFromDiscriminatorValue); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer)
        {
            _ = writer ?? throw new ArgumentNullException(nameof(writer));
            // Nested objects are written by calling their own Serialize under these keys.
            writer.WriteObjectValue<LicenseRequestAttributesDto>("attributes", Attributes);
            writer.WriteObjectValue<LicenseRequestRelationshipsDto>("relationships", Relationships);
        }
    }
}
