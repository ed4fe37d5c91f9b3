/*
 * Wraps one configuration of a Document Manager document and exposes its names, BOM settings,
 * custom properties, components and mass data. Custom property calls first check names
 * case-insensitively through CustomPropertyExists, which fetches the name list again on each call,
 * before touching the COM object. GetPartNumber picks its result from the BOM part number source,
 * and can climb to the parent configuration through the document's configuration manager or
 * evaluate AlternateName as syntax. The application and document wrappers are built on first use
 * and cached for the life of this object.
 */
using PrivaLor.SolidWorks.DocumentManager;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;
using System;
using System.Collections.Generic;
using System.Linq;
using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swpublished;
using System.IO;

namespace PrivaLor.SolidWorks.DocumentManager
{
    public class DMConfiguration : SolidWorksObject<SwDMConfiguration14>
    {
        /// <summary>
        /// Cached wrappers, filled lazily by Application and Document so repeated reads return the
        /// same instance.
        /// </summary>
        private DMApplication _application;
        private DMDocument _document;

        public DMConfiguration(ISwDMConfiguration configurationManager) : base((SwDMConfiguration14)configurationManager) { }
        public DMConfiguration(SwDMConfiguration configurationManager) : base((SwDMConfiguration14)configurationManager) { }

        public DMApplication Application => _application ?? (_application = new DMApplication(_baseObject.Application));

        public string AlternateName
        {
            get => _baseObject.AlternateName2;
            set => _baseObject.AlternateName2 = value;
        }

        public swBOMPartNumberSource_e BOMPartNoSource
        {
            get => (swBOMPartNumberSource_e)_baseObject.BOMPartNoSource;
            set => _baseObject.BOMPartNoSource = (int)value;
        }

        public string Comment
        {
            get => _baseObject.Comment2;
            set => _baseObject.Comment2 = value;
        }

        public DMDocument Document => _document ?? (_document = new DMDocument(_baseObject.Document));

        public string Description
        {
            get => _baseObject.Description;
            set => _baseObject.Description = value;
        }

        public string Name
        {
            get => _baseObject.Name2;
            set => _baseObject.Name2 = value;
        }

        public swDmConfigurationType Type
        {
            get => (swDmConfigurationType)_baseObject.type;
        }

        /// <summary>
        /// Returns the same stream name as PreviewPNGStreamName.
        /// </summary>
        public string PreviewStreamName => _baseObject.PreviewPNGStreamName;

        public string PreviewPNGStreamName => _baseObject.PreviewPNGStreamName;

        public List<DMCustomProperty> GetAllCustomPropertiesWithValues()
        {
            // Debugging has shown that array output types seem to come out slightly differently
            _baseObject.GetAllCustomPropertyNamesAndValues(out object names, out object types,
                out object linked, out object evaluated);
            // The four lists are parallel: index i in each describes the same property, and the
            // loop runs over the length of the names list.
            var propertyNames = Helpers.GetArrayAsList<string>(names as Array);
            var propertyTypes = Helpers.GetArrayAsList<SwDmCustomInfoType>(types as Array);
            var evaluatedValues = Helpers.GetArrayAsList<string>(evaluated as Array);
            var linkedValues = Helpers.GetArrayAsList<string>(linked as Array);

            List<DMCustomProperty> result = new List<DMCustomProperty>();
            for (int i = 0; i < propertyNames.Count; i++)
            {
                // The linked value is passed before the evaluated one, as the constructor expects,
                // so argument order matters here.
                result.Add(new DMCustomProperty(propertyNames[i], propertyTypes[i], linkedValues[i], evaluatedValues[i]));
            }
            return result;
        }

        public bool AddCustomProperty(string name, SwDmCustomInfoType type, string value)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (value == null) throw new ArgumentNullException(nameof(value));

            return _baseObject.AddCustomProperty(name, type, value);
        }

        public bool DeleteCustomProperty(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            return _baseObject.DeleteCustomProperty(name);
        }

        /// <summary>
        /// Does not create missing properties; it returns false for them. After writing, the value
        /// is read back and its evaluated form compared with the input, so text that evaluates to
        /// something else, such as a linked expression, gives false even though it was written.
        /// </summary>
        public bool SetCustomProperty(string name, string value)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (!CustomPropertyExists(name))
                return false;

            _baseObject.SetCustomProperty(name, value);
            return GetCustomProperty(name)?.EvaluatedValue == value;
        }

        public DMCustomProperty GetCustomProperty(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (!CustomPropertyExists(name))
                return null;

            // The evaluated value is the return value, while the type and the linked text arrive
            // as out parameters.
            string evaluated = _baseObject.GetCustomPropertyValues(name, out SwDmCustomInfoType type, out string linked);

            return new DMCustomProperty(name, type, linked, evaluated);
        }

        public List<string> GetCustomPropertyNames() => Helpers.GetArrayAsList<string>(_baseObject.GetCustomPropertyNames() as Array).ToList();

        public bool CustomPropertyExists(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            // The match ignores case, so asking for "partno" finds "PartNo".
            return GetCustomPropertyNames().Any(p => p.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        public List<DMComponent> GetComponents() => Helpers.GetArrayAsList<SwDMComponent9, DMComponent>(_baseObject.GetComponents() as Array);

        public List<string> GetDisplayStates() => Helpers.GetArrayAsList<string>(_baseObject.GetDisplayStates() as Array);

        public int GetID() => _baseObject.GetID();

        /// <summary>
        /// Returns null when no configuration of the document matches the parent name, since
        /// GetConfigurationByName checks the name list first.
        /// </summary>
        public DMConfiguration GetParent() => Document.ConfigurationManager.GetConfigurationByName(GetParentConfigurationName());

        public string GetParentConfigurationName() => _baseObject.GetParentConfigurationName();

        public string GetPartNumber()
        {
            switch (BOMPartNoSource)
            {
                case swBOMPartNumberSource_e.swBOMPartNumberSource_Filename:
                    // For a document named C:\Parts\Bracket.sldprt this gives "Bracket".
                    return Path.GetFileNameWithoutExtension(Document.FullName);
                case swBOMPartNumberSource_e.swBOMPartNumberSource_Configuration:
                    return Name;
                case swBOMPartNumberSource_e.swBOMPartNumberSource_Parent_Configuration:
                    // Recurses into the parent, whose own source decides the result; with no
                    // parent the part number is empty.
                    return GetParent()?.GetPartNumber() ?? string.Empty;
                case swBOMPartNumberSource_e.swBOMPartNumberSource_Evaluation_Syntax:
                    // AlternateName holds the expression, which the document evaluates against
                    // this configuration.
                    return Document.EvaluateSyntax(AlternateName, this);
                default:
                    return string.Empty;
            }
            
        }

        public DMMassProperties GetMassProperties(out SwDmMassPropError errorCode)
        {
            // The array layout is: centre of mass X, Y, Z at 0 to 2, volume at 3, surface area at
            // 4, mass at 5, moments XX, YY, ZZ at 6 to 8, products XY, XZ, YZ at 9 to 11, and at
            // 12 a flag that sets IncludesHiddenBodiesComponents only when it equals 1. Anything
            // but exactly 13 values gives null.
            var data = Helpers.GetArrayAsList<double>(_baseObject.GetMassProperties(out errorCode) as Array);
            if (data == null)
                return null;
            if (data.Count != 13)
                return null;

            double cogx = data[0];
            double cogy = data[1];
            double cogz = data[2];

            double volume = data[3];
            double area = data[4];
            double mass = data[5];

            double ixx = data[6];
            double iyy = data[7];
            double izz = data[8];

            double ixy = data[9];
            double ixz = data[10];
            double iyz = data[11];

            double includes = data[12];

            // The constructor takes mass before the inertia values and area before volume, unlike
            // the array order.
            return new DMMassProperties(
                Point3D.FromArray(new double[] { cogx, cogy, cogz }),
                mass, ixx, iyy, izz, ixy, ixz, iyz, area, volume, includes == 1
                );
        }

        public bool IsDirty() => _baseObject.IsDirty();

        public override string ToString() => Name;
    }
}
