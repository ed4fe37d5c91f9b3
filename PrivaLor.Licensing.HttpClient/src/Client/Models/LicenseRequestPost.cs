using Microsoft.Kiota.Abstractions.Serialization;

namespace PrivaLor.Licensing.HttpClient.Client.Models
{
    /// <summary>
    /// Body for a new license request: the license id, the request type, and the machine and user
    /// details.
    /// </summary>
    public class LicenseRequestPost : IParsable
    {
        /// <summary>The licenseId property</summary>
        public Guid? LicenseId { get; set; }
        /// <summary>The licenseRequestTypeClient property</summary>
        public int? LicenseRequestTypeClient { get; set; }
        /// <summary>The machineIdentification property</summary>
        public MachineIdentificationPost? MachineIdentification { get; set; }
        /// <summary>The osVersion property</summary>
        public string? OsVersion { get; set; }
        /// <summary>The updatedMachineIdentification property</summary>
        public MachineIdentificationPost? UpdatedMachineIdentification { get; set; }
        /// <summary>The userDomainName property</summary>
        public string? UserDomainName { get; set; }
        /// <summary>The userName property</summary>
        public string? UserName { get; set; }
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static LicenseRequestPost CreateFromDiscriminatorValue(IParseNode parseNode)
        {
            // There is only one type, so no discriminator is read.
            _ = parseNode ?? throw new ArgumentNullException(nameof(parseNode));
            return new LicenseRequestPost();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers()
        {
            // The same MachineIdentificationPost factory parses both the current and the updated
            // machine identification.
            return new Dictionary<string, Action<IParseNode>>
            {
                {"licenseId", n => { LicenseId = n.GetGuidValue(); } },
                {"licenseRequestTypeClient", n => { LicenseRequestTypeClient = n.GetIntValue(); } },
                {"machineIdentification", n => { MachineIdentification = n.GetObjectValue<MachineIdentificationPost>(MachineIdentificationPost.CreateFromDiscriminatorValue); } },
                {"osVersion", n => { OsVersion = n.GetStringValue(); } },
                {"updatedMachineIdentification", n => { UpdatedMachineIdentification = n.GetObjectValue<MachineIdentificationPost>(MachineIdentificationPost.CreateFromDiscriminatorValue); } },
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
            // Written under the same keys that are read; a null property is passed on as null.
            writer.WriteGuidValue("licenseId", LicenseId);
            writer.WriteIntValue("licenseRequestTypeClient", LicenseRequestTypeClient);
            writer.WriteObjectValue<MachineIdentificationPost>("machineIdentification", MachineIdentification);
            writer.WriteStringValue("osVersion", OsVersion);
            // Both machine identification objects use the same shape and can be sent in the same
            // request.
            writer.WriteObjectValue<MachineIdentificationPost>("updatedMachineIdentification", UpdatedMachineIdentification);
            writer.WriteStringValue("userDomainName", UserDomainName);
            writer.WriteStringValue("userName", UserName);
        }
    }
}
