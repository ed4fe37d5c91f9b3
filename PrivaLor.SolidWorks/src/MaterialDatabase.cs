using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Newtonsoft.Json;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    ///     A database of materials and their properties.
    /// </summary>
    [DataContract]
    public record MaterialDatabase
    {
        /// <summary>
        /// Only the path is serialised; classifications are read from the file again on each call
        /// to GetMaterialClassifications.
        /// </summary>
        [DataMember(Name = "FilePath")] private readonly string _filePath;

        /// <summary>
        ///     Creates a new <see cref="MaterialDatabase" /> from a source xml file.
        /// </summary>
        /// <param name="filePath">The source xml file.</param>
        /// <exception cref="ArgumentNullException"><paramref name="filePath" /> is <see langword="null" />.</exception>
        internal MaterialDatabase(string filePath)
        {
            // Null is rejected here, but an empty or missing path only fails when the file is
            // opened.
            _filePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
        }

        /// <summary>
        ///     The file path of the material database.
        /// </summary>
        public string FilePath => _filePath;

        /// <summary>
        ///     The name of the database based on its file name.
        /// </summary>
        public string Name => Path.GetFileNameWithoutExtension(FilePath);

        /// <summary>
        ///     Gets a list of all the classifications and each of their materials in the database.
        /// </summary>
        /// <returns>A list of all the classifications and each of their materials in the database.</returns>
        public List<MaterialClassification> GetMaterialClassifications()
        {
            // https://docs.microsoft.com/en-GB/dotnet/standard/data/xml/read-xml-fragments

            List<MaterialClassification> classifications = new List<MaterialClassification>();

            using XmlReader reader = XmlReader.Create(FilePath);

            while (!reader.EOF)
            {
                // Element names match case-insensitively; IsStartElement moves to content and is
                // false on end tags, so only an opening tag starts a classification.
                if (reader.Name.Equals("classification", StringComparison.OrdinalIgnoreCase) && reader.IsStartElement())
                {
                    string classificationName = reader.GetAttribute("name");
                    List<Material> materials = new List<Material>();
                    // The subtree reader shares its position with the outer reader, so reading it
                    // also advances reader.
                    XmlReader classReader = reader.ReadSubtree();

                    while (!classReader.EOF)
                    {
                        if (classReader.Name.Equals("material", StringComparison.OrdinalIgnoreCase) &&
                            reader.IsStartElement())
                        {
                            string materialName = reader.GetAttribute("name");
                            XmlReader materialReader = reader.ReadSubtree();
                            // These defaults remain when a material has no DENS or swatchcolor
                            // element.
                            double density = 0;
                            string swatchColor = string.Empty;
                            List<MaterialCustomProperty> customProperties = new();

                            // Stops at the material end tag or at the end of the subtree,
                            // whichever comes first.
                            while (!materialReader.EOF)
                            {
                                // break if at the end of subtree
                                if (materialReader.NodeType == XmlNodeType.EndElement &&
                                    materialReader.Name.Equals("material", StringComparison.OrdinalIgnoreCase))
                                {
                                    break;
                                }

                                if (materialReader.NodeType == XmlNodeType.Element)
                                {
                                    if (materialReader.Name.Equals("DENS", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Parsed with the invariant culture; a missing or unparsable
                                        // value leaves density at 0, and a later DENS element
                                        // overwrites an earlier one.
                                        double.TryParse(materialReader.GetAttribute("value"), NumberStyles.Float,
                                            CultureInfo.InvariantCulture, out density);
                                    }
                                    else if (materialReader.Name.Equals("swatchcolor",
                                                 StringComparison.OrdinalIgnoreCase))
                                    {
                                        // GetAttribute returns null when RGB is absent, replacing
                                        // the empty default.
                                        swatchColor = materialReader.GetAttribute("RGB");
                                    }
                                    else if (materialReader.Name.Equals("prop", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // One entry per prop element in document order; any
                                        // missing attribute is passed as null.
                                        customProperties.Add(new MaterialCustomProperty(
                                            materialReader.GetAttribute("name"),
                                            materialReader.GetAttribute("description"),
                                            materialReader.GetAttribute("value"),
                                            materialReader.GetAttribute("units")));
                                    }
                                }

                                materialReader.Read();
                            }

                            materials.Add(new Material(materialName, density, swatchColor, customProperties));
                        }

                        classReader.Read();
                    }

                    // A classification is added even when it holds no materials.
                    classifications.Add(new MaterialClassification(classificationName, materials));
                }

                // Advancing here also moves past whatever the subtree loops stopped on.
                reader.Read();
            }

            // Empty when the file contains no classification elements.
            return classifications;
        }

        /// <summary>
        ///     The name of the database.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        [JsonConstructor] private MaterialDatabase() { }
    }
}
