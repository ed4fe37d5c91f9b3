using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// A single material custom property, as defined by the given material body.
    /// </summary>
    [DataContract]
    public class MaterialCustomProperty
    {
        /// <summary>
        /// DataMember names fix the serialized keys independently of the private field names, so
        /// renaming fields does not change the format.
        /// </summary>
        [DataMember(Name = "Name")]
        readonly string _name;

        [DataMember(Name = "Description")]
        readonly string _description;

        [DataMember(Name = "Value")]
        readonly string _value;

        [DataMember(Name = "Units")]
        readonly string _units;

        /// <summary>
        /// JSON deserialization constructor.
        /// </summary>
        [JsonConstructor]
        MaterialCustomProperty()
        { }

        /// <summary>
        /// Initializes a new instance of <see cref="MaterialCustomProperty"/>.
        /// </summary>
        internal MaterialCustomProperty(string name, string description, string value, string units)
        {
            // Null inputs become empty strings, so instances built here never expose null
            // properties.
            _name = name ?? string.Empty;
            _description = description ?? string.Empty;
            _value = value ?? string.Empty;
            _units = units ?? string.Empty;
        }

        /// <summary>
        /// Name of the custom property.
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// Description of the custom property.
        /// </summary>
        public string Description => _description;

        /// <summary>
        /// Value of the custom property.
        /// </summary>
        public string Value => _value;

        /// <summary>
        /// Unit of the custom property.
        /// </summary>
        public string Units => _units;
    }
}
