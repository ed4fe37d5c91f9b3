// Stand-in for the SolidWorks API (a CAD system, not rebuilt): members that SolidQueue.Core (its
// special variables) calls beyond those PrivaLor.SolidWorks calls. Interface members have default
// bodies that answer from the members the stand-in already has.
using SolidWorks.Interop.swdocumentmgr;

namespace SolidWorks.Interop.sldworks
{
    /// <summary>
    /// The COM indexed property IModelDocExtension.CustomPropertyManager[configurationName], which
    /// C# reads as get_CustomPropertyManager(configurationName).
    /// </summary>
    public static class ModelDocExtensionIndexedProperties
    {
        extension(IModelDocExtension modelDocExtension)
        {
            public CustomPropertyManagerIndex CustomPropertyManager => new CustomPropertyManagerIndex(modelDocExtension);
        }
    }

    /// <summary>
    /// The custom property manager of a configuration by name; an empty name gives the file's.
    /// </summary>
    public sealed class CustomPropertyManagerIndex
    {
        private readonly IModelDocExtension _modelDocExtension;

        internal CustomPropertyManagerIndex(IModelDocExtension modelDocExtension)
        {
            _modelDocExtension = modelDocExtension;
        }

        public ICustomPropertyManager this[string configurationName] => _modelDocExtension.get_CustomPropertyManager(configurationName);
    }
}

namespace SolidWorks.Interop.swdocumentmgr
{
    public partial interface ISwDMConfiguration
    {
        string Name => (this as ISwDMConfiguration14)?.Name2;

        string AlternateName => (this as ISwDMConfiguration14)?.AlternateName2;

        string GetCustomProperty(string fieldName, out SwDmCustomInfoType fieldType)
        {
            if (this is ISwDMConfiguration14 configuration)
            {
                return configuration.GetCustomPropertyValues(fieldName, out fieldType, out _);
            }

            fieldType = default;
            return default;
        }
    }

    public partial interface ISwDMDocument21
    {
        string GetCustomProperty(string fieldName, out SwDmCustomInfoType fieldType) => GetCustomPropertyValues(fieldName, out fieldType, out _);

        string GetCustomProperty2(string fieldName, out SwDmCustomInfoType fieldType) => GetCustomPropertyValues(fieldName, out fieldType, out _);
    }
}
