using System;
using System.Collections.Generic;
using System.Linq;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Exposes methods for reading and setting model dimensions
    /// </summary>
    public class ModelDimension : SolidWorksObject<Dimension>
    {
        /*************** constructors ***********************/
        public ModelDimension(IDimension dimension) : base((Dimension)dimension)
        {
        }

        public ModelDimension(Dimension dimension) : base(dimension)
        {
        }


        /************** public properties ********************/

        /// <summary>
        /// Gets the local name of the specified Dimension object;Excludes feature or sketch name.
        /// </summary>
        public string Name
        {
            get => _baseObject.Name;
            set => _baseObject.Name = value;
        }

        /// <summary>
        /// Full name of the dimension including the feature name, a period (.), the dimension name, and the parent name
        /// </summary>
        public string FullName => _baseObject.FullName;

        /// <summary>
        /// Gets the type of the dimension object
        /// </summary>
        public swDimensionParamType_e DimensionType => (swDimensionParamType_e)_baseObject.GetType();


        /// <summary>
        /// Gets or sets the driven state of dimension
        /// </summary>
        public swDimensionDrivenState_e DrivenState
        {
            // The driven state is stored as an int code and cast to and from the enum.
            get => (swDimensionDrivenState_e)_baseObject.DrivenState;
            set => _baseObject.DrivenState = (int)value;
        }

        /// <summary>
        /// Specifies whether the dimension is a cosmetic thread diameter or a cosmetic thread dimension feature 
        /// (either the EE FeatureCut2 or FeatureCut3 feature method)
        /// </summary>
        public bool ReadOnly
        {
            get => _baseObject.ReadOnly;
            set => _baseObject.ReadOnly = value;
        }

        /******************** public methods ***********************/

        /// <summary>
        /// Gets the value of this dimension object.
        /// </summary>
        /// <param name="configOption">Type of value to retrieve</param>
        /// <param name="configurationNames">List(of String) indicating the configurations inquired</param>
        /// <returns>List(of Double) if successfull, otherwise null</returns>
        public double[] GetValue(swInConfigurationOpts_e configOption, List<string> configurationNames = null)
        {
            if (configurationNames == null)
            {
                configurationNames = new List<string>();
            }

            // Specifying configurations with an empty list is rejected before any interop call. A
            // null list becomes empty first, so a null list also throws here.
            if (configOption == swInConfigurationOpts_e.swSpecifyConfiguration && !configurationNames.Any())
                throw new ArgumentNullException("configurationNames", "configuration names must be specified if configOption is set to 'specify configuration'");

            // Names are sent as an array even when empty, which the non-specific options accept.
            // The result is cast directly, so an unexpected return type throws
            // InvalidCastException.
            return (double[])_baseObject.GetValue3((int)configOption, configurationNames.ToArray());
        }

        /// <summary>
        /// Sets the value of the dimension and specifies whether the dimension is read-only in the part or assembly document.
        /// This method can be used to change the value of a dimension in a model, and to control whether user
        /// can change the value of a dimension in the model.
        /// </summary>
        /// <param name="value">Value of the dimension</param>
        /// <param name="configOption">Configurations in which the value is set</param>
        /// <param name="configurationNames">List(of String) indicated the name of configurations in which to set the value</param>
        /// <returns>A swSetValueReturnStatus_e</returns>
        public swSetValueReturnStatus_e SetValue(double value,
            swSetValueInConfiguration_e configOption, List<string> configurationNames = null)
        {
            if (configurationNames == null)
            {
                configurationNames = new List<string>();
            }

            // Same rule as GetValue: the in-specific-configurations option needs at least one
            // name.
            if (configOption == swSetValueInConfiguration_e.swSetValue_InSpecificConfigurations 
                && !configurationNames.Any())
                throw new ArgumentNullException("configurationNames", 
                    "configuration names must be specified if configOption is set to 'in specific configurations'");

            // The status code is cast to the enum rather than checked, so callers must inspect it.
            return (swSetValueReturnStatus_e)_baseObject.SetValue3(value, (int)configOption, configurationNames.ToArray());
        }
    }
}
