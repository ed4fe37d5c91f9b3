using System;
using System.Collections.Generic;

namespace SolidQueue
{
    /// <summary>
    /// Special Variables/configurations used across SolidQueue
    /// </summary>
    public interface ISpecialVariables : ISpecialVariablesNonModelData
    {
        /// <summary>
        /// Configuration name of the file being user (if a valid configuration exists)
        /// </summary>
        string ActiveConfigurationName { get; }

        /// <summary>
        /// BOM Part Number
        /// </summary>
        string BOMPartNumber { get; }

        /// <summary>
        /// Used to lookup custom property function, which involves the use of SolidWorks API
        /// </summary>
        Func<SpecialVariableCustomPropertyConfigurationData, string> CustomPropertyFunction { get; }

        /// <summary>
        /// Take in any string and process it with a list of special variables (SpecialVariableItemDataSystemVariables, SpecialVariableItemDataCustomSpecialVariables, SpecialVariableItemDataConverted) with the option to do a custom increment
        /// </summary>
        /// <param name="specialVariables"></param>
        /// <param name="uniqueNumberIncremet"></param>
        string ToString(IEnumerable<SpecialVariableItem> specialVariables, Func<string, bool>? uniqueNumberIncremet = null);
    }
}
