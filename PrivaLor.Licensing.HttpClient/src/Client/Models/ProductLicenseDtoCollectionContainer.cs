#pragma warning disable CS0618
using Microsoft.Kiota.Abstractions.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
namespace PrivaLor.Licensing.HttpClient.Client.Models {
#pragma warning disable CS1591
    /// <summary>
    /// One page of licenses along with collection metadata. Both parts may be null when the keys
    /// are absent.
    /// </summary>
    public class ProductLicenseDtoCollectionContainer : IParsable {
#nullable enable
        /// <summary>The data property</summary>
        public List<ProductLicenseDto>? Data { get; set; }
        /// <summary>The meta property</summary>
        public CollectionMeta? Meta { get; set; }
#nullable restore
        /// <summary>
        /// Creates a new instance of the appropriate class based on discriminator value
        /// </summary>
        /// <returns>A <see cref="ProductLicenseDtoCollectionContainer"/></returns>
        /// <param name="parseNode">The parse node to use to read the discriminator value and create the object</param>
        public static ProductLicenseDtoCollectionContainer CreateFromDiscriminatorValue(IParseNode parseNode) {
            // The node is null-checked only.
            ArgumentNullException.ThrowIfNull(parseNode);
            return new ProductLicenseDtoCollectionContainer();
        }
        /// <summary>
        /// The deserialization information for the current model
        /// </summary>
        /// <returns>A IDictionary&lt;string, Action&lt;IParseNode&gt;&gt;</returns>
        public virtual IDictionary<string, Action<IParseNode>> GetFieldDeserializers() {
            // The parsed collection is copied into a List by ToList. If the collection comes back
            // null, the null-conditional call leaves Data null instead of throwing.
            return new Dictionary<string, Action<IParseNode>> {
                {"data", n => { Data = n.GetCollectionOfObjectValues<ProductLicenseDto>(ProductLicenseDto.CreateFromDiscriminatorValue)?.ToList(); } },
                {"meta", n => { Meta = n.GetObjectValue<CollectionMeta>(CollectionMeta.CreateFromDiscriminatorValue); } },
            };
        }
        /// <summary>
        /// Serializes information the current object
        /// </summary>
        /// <param name="writer">Serialization writer to use to serialize this model</param>
        public virtual void Serialize(ISerializationWriter writer) {
            ArgumentNullException.ThrowIfNull(writer);
            // A null Data is passed to the writer unchanged, so an empty list and no list can
            // serialise differently.
            writer.WriteCollectionOfObjectValues<ProductLicenseDto>("data", Data);
            writer.WriteObjectValue<CollectionMeta>("meta", Meta);
        }
    }
#pragma warning restore CS1591
}
