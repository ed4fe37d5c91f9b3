#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
    /// <summary>
    /// Body posted to identify a machine. Both fields are optional strings, and nothing here checks
    /// whether they are empty or missing.
    /// </summary>
    public class MachineIdentificationPost : IParsable {
#nullable enable
        /// <summary>The deviceId property</summary>
        public string? DeviceId { get; set; }
#nullable restore
#nullable enable
        /// <summary>The machineName property</summary>
        public string? MachineName { get; set; }
#nullable restore
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="MachineIdentificationPost"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static MachineIdentificationPost CreateFromDiscriminatorValue(IParseNode parseNode) {
            // Only the null check runs, and the node is not inspected for a type.
            ArgumentNullException.ThrowIfNull(parseNode);
            return new MachineIdentificationPost();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            // A missing deviceId or machineName in the payload leaves the matching property null
            // rather than empty.
            return new Dictionary<string, Action<IParseNode>> {
                {"deviceId", n => { DeviceId = n.GetStringValue(); } },
                {"machineName", n => { MachineName = n.GetStringValue(); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            ArgumentNullException.ThrowIfNull(writer);
            // Null values are handed to the writer as is, and no validation is done on the client
            // side.
            writer.WriteStringValue("deviceId", DeviceId);
            writer.WriteStringValue("machineName", MachineName);
        }
    }
}
