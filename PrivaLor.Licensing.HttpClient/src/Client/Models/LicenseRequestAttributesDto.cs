using Microsoft.Kiota.Abstractions.Serialization;

namespace PrivaLor.Licensing.HttpClient.Client.Models
{
    /// <summary>
    /// Stored record of one license request: the machine and user details sent, the license it is
    /// for, and when it was made.
    /// </summary>
    public class LicenseRequestAttributesDto : IParsable
    {
        /// <summary>The deviceId property</summary>
        public string? DeviceId { get; set; }
        /// <summary>The id property</summary>
        public int? Id { get; set; }
        /// <summary>The ipAddress property</summary>
        public string? IpAddress { get; set; }
        /// <summary>The machineName property</summary>
        public string? MachineName { get; set; }
        /// <summary>The osVersion property</summary>
        public string? OsVersion { get; set; }
        /// <summary>The productLicenseId property</summary>
        public Guid? ProductLicenseId { get; set; }
        /// <summary>The requestTime property</summary>
        public DateTimeOffset? RequestTime { get; set; }
        /// <summary>The requestType property</summary>
        public int? RequestType { get; set; }
        /// <summary>The userDomainName property</summary>
        public string? UserDomainName { get; set; }
        /// <summary>The userName property</summary>
        public string? UserName { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static LicenseRequestAttributesDto CreateFromDiscriminatorValue(IParseNode parseNode)
        {
            // Always returns the base type; the parse node is checked but not read.
            _ = parseNode ?? throw new ArgumentNullException(nameof(parseNode));
            return new LicenseRequestAttributesDto();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers()
        {
            // Every field is nullable and stays null when its key is missing. RequestType is read
            // as a raw integer, not as an enum.
            return new Dictionary<string, Action<IParseNode>>
            {
                {"deviceId", n => { DeviceId = n.GetStringValue(); } },
                {"id", n => { Id = n.GetIntValue(); } },
                {"ipAddress", n => { IpAddress = n.GetStringValue(); } },
                {"machineName", n => { MachineName = n.GetStringValue(); } },
                {"osVersion", n => { OsVersion = n.GetStringValue(); } },
                {"productLicenseId", n => { ProductLicenseId = n.GetGuidValue(); } },
                {"requestTime", n => { RequestTime = n.GetDateTimeOffsetValue(); } },
                {"requestType", n => { RequestType = n.GetIntValue(); } },
                {"userDomainName", n => { UserDomainName = n.GetStringValue(); } },
                {"userName", n => { UserName = n.GetStringValue(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer)
        {
            _ = writer ?? throw new ArgumentNullException(nameof(writer));
            // Writes the same ten keys that GetFieldDeserializers reads, so a new property has to
            // be added in both places.
            writer.WriteStringValue("deviceId", DeviceId);
            writer.WriteIntValue("id", Id);
            writer.WriteStringValue("ipAddress", IpAddress);
            writer.WriteStringValue("machineName", MachineName);
            writer.WriteStringValue("osVersion", OsVersion);
            // The GUID is written as a GUID value, and read back with GetGuidValue.
            writer.WriteGuidValue("productLicenseId", ProductLicenseId);
            writer.WriteDateTimeOffsetValue("requestTime", RequestTime);
            writer.WriteIntValue("requestType", RequestType);
            writer.WriteStringValue("userDomainName", UserDomainName);
            writer.WriteStringValue("userName", UserName);
        }
    }
}
