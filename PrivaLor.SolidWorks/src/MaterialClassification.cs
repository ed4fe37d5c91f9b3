using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    ///     A classification of materials (e.g. Stainless Steel)
    /// </summary>
    [DataContract]
    public record MaterialClassification
    {
        /// <summary>
        /// The serialised keys come from these DataMember names, not from the field names.
        /// </summary>
        [DataMember(Name = "Name")] private readonly string _name;
        [DataMember(Name = "Materials")] private readonly List<Material> _materials;

        /// <summary>
        ///     Creates a new <see cref="MaterialClassification" /> using the provided arguments.
        /// </summary>
        /// <param name="name">The classification name.</param>
        /// <param name="materials">The materials contained in the classification.</param>
        internal MaterialClassification(string name, List<Material> materials)
        {
            _name = name;
            _materials = materials;
        }

        /// <summary>
        ///     The name of the classification.
        /// </summary>
        public string Name => _name;

        /// <summary>
        ///     The materials contained in the classification.
        /// </summary>
        public List<Material> Materials => _materials;

        /// <summary>
        ///     Compares the name and the materials of both classifications.
        /// </summary>
        public virtual bool Equals(MaterialClassification other)
        {
            // Materials must match in the same order, each compared with Material's record
            // equality; the same materials in another order are unequal.
            return other != null && Name.Equals(other.Name) && Materials.SequenceEqual(other.Materials);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = Name?.GetHashCode() ?? 0;
                if (Materials != null)
                    foreach (var material in Materials)
                        hash = hash * 31 + (material?.GetHashCode() ?? 0);
                return hash;
            }
        }

        /// <summary>
        ///     The name of the <see cref="MaterialClassification" />.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Used only by Newtonsoft.Json, which fills the fields through their DataMember names.
        /// </summary>
        [JsonConstructor] private MaterialClassification() { }
    }
}
