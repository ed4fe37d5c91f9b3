using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    ///     Represents a material containing a name, density, swatch colour, and custom properties.
    /// </summary>
    [DataContract]
    public record Material
    {
        /// <summary>
        /// These DataMember names are the serialised keys, so renaming a field keeps the format but
        /// changing a Name breaks existing data.
        /// </summary>
        [DataMember(Name = "Name")] private readonly string _name;
        [DataMember(Name = "Density")] private readonly double _density;
        [DataMember(Name = "SwatchColourHex")] private string _swatchColourHex;
        [DataMember(Name = "CustomProperties")] private List<MaterialCustomProperty> _customProperties;

        /// <summary>
        ///     Creates a new <see cref="Material" /> from the provided parameters.
        /// </summary>
        /// <param name="name">The name of the material.</param>
        /// <param name="density">The density of the material in kg/m^3.</param>
        /// <param name="swatchColourHex">The colour hex code of the material with or without alpha (e.g. FFFFFF or FFFFFFFF).</param>
        /// <param name="customProperties">The list of custom properties that this material has.</param>
        internal Material(string name, double density, string swatchColourHex,
            List<MaterialCustomProperty> customProperties)
        {
            _name = name;
            _density = density;
            _swatchColourHex = swatchColourHex;
            // The list is stored by reference, so later changes to the caller's list show through
            // CustomProperties.
            _customProperties = customProperties;
        }

        /// <summary>
        ///     The name of the <see cref="Material" />.
        /// </summary>
        public string Name => _name;

        /// <summary>
        ///     The density of the <see cref="Material" /> in kg/m^3.
        /// </summary>
        public double Density => _density;

        /// <summary>
        ///     The swatch colour of the <see cref="Material" /> in hex format (e.g. FBFBFC or FBFBFCFF).
        /// </summary>
        public string SwatchColourHex => _swatchColourHex;

        /// <summary>
        ///     The list of all custom properties this <see cref="Material" /> has.
        /// </summary>
        /// <remarks>
        ///     These properties are defined by the material database and cannot be modified.
        /// </remarks>
        public List<MaterialCustomProperty> CustomProperties => _customProperties;

        /// <summary>
        ///     The name of the <see cref="Material" />.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Used only by Newtonsoft.Json, which fills the readonly fields through their DataMember
        /// names.
        /// </summary>
        [JsonConstructor] private Material() { }
    }
}
