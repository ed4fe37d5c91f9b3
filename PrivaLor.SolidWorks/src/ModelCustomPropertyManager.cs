using System;
using System.Collections.Generic;
using System.Linq;

using PrivaLor.SolidWorks.DocumentManager;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Exposes methods for managing custom properties
    /// </summary>
    public class CustomProperty
    {
        /// <summary>
        /// Constructs a new CustomProperty object using the provided information
        /// </summary>
        /// <param name="name">Name of the custom property</param>
        /// <param name="type">Type of the custom property</param>
        /// <param name="value">Value of the custom property</param>
        /// <param name="resolved">Status of the custom property</param>
        internal CustomProperty(string name, swCustomInfoType_e type, string value, swCustomInfoGetResult_e resolved)
        {
            Name = name;
            Type = type;
            Value = value;
            Resolved = resolved;
        }

        /// <summary>
        /// Read only name of the custom property
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Read only type of the custom property
        /// </summary>
        public swCustomInfoType_e Type { get; }
        /// <summary>
        /// Read only unresolved value of the custom property
        /// </summary>
        public string Value { get; }
        /// <summary>
        /// Read only status of the custom property
        /// </summary>
        public swCustomInfoGetResult_e Resolved { get; }

        /// <summary>
        /// This list is shared with the document-manager custom property class rather than kept as
        /// its own copy.
        /// </summary>
        public static List<string> SolidWorksStandardPropertyNames
        {
            get { return DMCustomProperty.SolidWorksStandardPropertyNames; }
        }

        /// <summary>
        /// Each pair comes from the document-manager class, whose two strings are returned as they
        /// stand.
        /// </summary>
        public static List<(string, string)> SolidWorksLinkedPropertyValues
        {
            get { return DMCustomProperty.SolidWorksLinkedPropertyValues; }
        }
    }
    /// <summary>
    /// Adds the equation text, that is the unresolved expression, to the base property data.
    /// </summary>
    public class CustomPropertyWithText : CustomProperty
    {
        /// <summary>
        /// Constructs a new CustomPropertyWithText object using the provided information
        /// </summary>
        /// <param name="name">Name of the custom property</param>
        /// <param name="type">Type of the custom property</param>
        /// <param name="text">The text of the equation associated with the property</param>
        /// <param name="value">Value of the custom property</param>
        /// <param name="resolved">Status of the custom property</param>
        public CustomPropertyWithText(string name, swCustomInfoType_e type, string text, string value, swCustomInfoGetResult_e resolved)
            : base(name, type, value, resolved)
        {
            Text = text;
        }

        /// <summary>
        /// The text of the equation associated with the property
        /// </summary>
        public string Text { get; }
    }
    /// <summary>
    /// Exposes methods for managing SolidWorks Custom Properties in a model
    /// </summary>
    public class ModelCustomPropertyManager : SolidWorksObject<CustomPropertyManager>
    {
        /// <summary>
        /// Constructs a new ModelCustomPropertyManager object from a SolidWorks Interop CustomPropertyManager.
        /// </summary>
        /// <param name="customPropertyManager">A SolidWorks Interop CustomPropertyManager to impersonate</param>
        public ModelCustomPropertyManager(ICustomPropertyManager customPropertyManager)
            : base((CustomPropertyManager)customPropertyManager) { }
        /// <summary>
        /// Constructs a new ModelCustomPropertyManager object from a SolidWorks Interop CustomPropertyManager.
        /// </summary>
        /// <param name="customPropertyManager">A SolidWorks Interop CustomPropertyManager to impersonate</param>
        public ModelCustomPropertyManager(CustomPropertyManager customPropertyManager)
            : base(customPropertyManager) { }

        /// <summary>
        /// Gets the number of custom properties for this custom property manager
        /// </summary>
        public int Count => _baseObject.Count;

        #region Manage Properties

        /// <summary>
        /// Adds, or optionally replaces, an existing custom property to the collection of custom properties
        /// </summary>
        /// <param name="name">Custom property name</param>
        /// <param name="value">Custom property value</param>
        /// <param name="result">Result of the operation</param>
        /// <param name="overwriteExisting">Whether to replace an existing custom property or just set the value of a current custom property</param>
        /// <param name="type">Custom property type</param>
        /// <returns>True if successfull, false otherwise</returns>
        public bool Add(string name, string value, out swCustomInfoAddResult_e result,
            swCustomPropertyAddOption_e overwriteExisting = swCustomPropertyAddOption_e.swCustomPropertyDeleteAndAdd,
            swCustomInfoType_e type = swCustomInfoType_e.swCustomInfoText)
        {
            // The default option deletes and re-adds an existing property rather than only
            // changing its value.
            result = (swCustomInfoAddResult_e)_baseObject.Add3(name, (int)type, value, (int)overwriteExisting);
            // Only AddedOrChanged counts as success; any other result code returns false, with the
            // detail in result.
            return result == swCustomInfoAddResult_e.swCustomInfoAddResult_AddedOrChanged;
        }

        /// <summary>
        /// Deletes a Custom Property 
        /// </summary>
        /// <param name="name">Property name to delete</param>
        /// <param name="result">Result of the operation</param>
        /// <returns>True if successfull, false otherwise</returns>
        public bool Delete(string name, out swCustomInfoDeleteResult_e result)
        {
            result = (swCustomInfoDeleteResult_e)_baseObject.Delete2(name);
            // Only an OK result counts as success; the detailed code is in result.
            return result == swCustomInfoDeleteResult_e.swCustomInfoDeleteResult_OK;
        }

        /// <summary>
        /// Gets a custom property
        /// </summary>
        /// <param name="name">Property name to retrieve</param>
        /// <param name="resolveValue">True to resolve the value</param>
        /// <returns>New CustomProperty object if successfull, null otherwise</returns>
        public CustomPropertyWithText Get(string name, bool resolveValue = true)
        {
            // The interop flag is inverted relative to this method: it takes "use cached" (true
            // means not resolved), so resolveValue is negated before the call.
            var status = (swCustomInfoGetResult_e)_baseObject.Get5(name, !resolveValue, out var text, out var value, out var resolved);

            // Only a missing property yields null; other statuses, such as cached or resolved,
            // still produce an object, with the status kept in Resolved.
            if (status == swCustomInfoGetResult_e.swCustomInfoGetResult_NotPresent)
                return null;

            // The type is read in a second call because Get5 does not return it.
            var type = GetPropertyType(name);

            return new CustomPropertyWithText(name, type, text, value, status);
        }

        /// <summary>
        /// Returns all custom properies along with equations associated with them
        /// </summary>
        /// <param name="resolveAllValues">True to resolve the value of each custom property</param>
        /// <returns>List(Of CustomPropertyWithText) of all custom properties and equations</returns>
        public List<CustomPropertyWithText> GetAllWithText(bool resolveAllValues = true)
        {
            var propertiesWithText = new List<CustomPropertyWithText>();
            var names = GetNames();

            foreach (string name in names)
            {
                // Each name costs two interop calls. A property removed between GetNames and Get
                // adds a null entry to the list.
                propertiesWithText.Add(Get(name, resolveAllValues));
            }

            return propertiesWithText;
        }

        /// <summary>
        /// Gets all custom properties
        /// </summary>
        /// <returns>List(Of CustomProperty) of all custom properties</returns>
        public List<CustomProperty> GetAll()
        {

            // GetAll2 fills parallel arrays, and index i in each refers to the same property.
            int count = GetAll(out var propertyNames, 
                out var propertyTypes, out var propertyValues, out var propertyResolvedStatuses);

            var customProperties = new List<CustomProperty>();

            // The loop trusts the returned count to match every array length; a shorter array
            // would throw here.
            for (int i = 0; i < count; i++)
            {
                customProperties.Add(new CustomProperty(propertyNames[i],
                    propertyTypes[i], propertyValues[i], propertyResolvedStatuses[i]));
            }

            return customProperties;
        }

        /// <summary>
        /// Gets all Custom Properties
        /// </summary>
        /// <param name="propertyNames">Names of the custom properties</param>
        /// <param name="propertyTypes">Types of the custom properties</param>
        /// <param name="propertyValues">Values of the custom properties</param>
        /// <param name="propertyResolvedStatuses">Statuses of the custom properties</param>
        /// <returns>Number of custom properties</returns>
        int GetAll(out List<string> propertyNames, out List<swCustomInfoType_e> propertyTypes,
            out List<string> propertyValues, out List<swCustomInfoGetResult_e> propertyResolvedStatuses)
        {
            object propNames = null;
            object propTypes = null;
            object propVals = null;
            object propResolv = null;

            // The four out values arrive as untyped objects, because COM returns variant arrays.
            int count = _baseObject.GetAll2(ref propNames, ref propTypes, ref propVals, ref propResolv);

            // When there are no properties the arrays are not typed arrays, so each list falls
            // back to empty rather than null.
            propertyNames = (propNames as string[])?.ToList() ?? new List<string>();
            // Types and statuses come back as int arrays and are cast element by element to their
            // enums.
            propertyTypes = (propTypes as int[])?.Select(t => (swCustomInfoType_e)t).ToList()
                ?? new List<swCustomInfoType_e>();
            propertyValues = (propVals as string[])?.ToList() ?? new List<string>();
            propertyResolvedStatuses = (propResolv as int[])?.Select(r => (swCustomInfoGetResult_e)r).ToList()
                ?? new List<swCustomInfoGetResult_e>();

            return count;
        }

        /// <summary>
        /// Gets the type of custom property
        /// </summary>
        /// <param name="name">The name of the property</param>
        /// <returns>A member of swCustomInfoType_e enumerator</returns>
        public swCustomInfoType_e GetPropertyType(string name)
        {
            return (swCustomInfoType_e)_baseObject.GetType2(name);
        }

        /// <summary>
        /// Gets a list of the custom property names that are in this custom property manager's configuration
        /// </summary>
        /// <returns>List(of String) in the form custom property name</returns>
        public List<string> GetNames()
        {
            // GetNames returns an untyped COM array, which is converted to a typed list.
            return Helpers.GetArrayAsList<string>(_baseObject.GetNames() as Array);
        }

        /// <summary>
        /// Replaces the value of an existing custom property
        /// </summary>
        /// <param name="name">Name of the custom property</param>
        /// <param name="value">New value of the custom property</param>
        /// <param name="result">swCustomInfoSetResult_e object to hold the result of the operation</param>
        /// <returns>True if successfull, false otherwise</returns>
        public bool Set(string name, string value, out swCustomInfoSetResult_e result)
        {
            result = (swCustomInfoSetResult_e)_baseObject.Set2(name, value);
            // Set2 only replaces the value of an existing property; result holds why a call
            // failed.
            return result == swCustomInfoSetResult_e.swCustomInfoSetResult_OK;
        }

        #endregion
    }
}
