/*
 * Configures a special variable that reads a custom property, optionally from a named or active
 * configuration. Five parameters are registered in DataParameters under constant ids, and the
 * typed properties look them up by id on every read, so nothing is cached. SetEvents links the two
 * checkboxes to the enabled state of the dependent parameters and attaches validation functions.
 * ToString encodes the chosen settings as pipe-separated text.
 */
using System.Runtime.Serialization;

namespace SolidQueue;

[DataContract]
public class SpecialVariableCustomPropertyConfigurationData : SpecialVariableItemConfigurationData
{
    private const string _propertyNameParamId = "PropertyName";
    private const string _configurationSpecificParamId = "ConfigurationSpecificCheckbox";
    private const string _useActiveConfigurationParamId = "UseActiveConfiguration";
    private const string _configurationNameParamId = "ConfigurationName";
    private const string _useGeneralCustomPropertyIfConfigurationPropertyNotFoundParamId = "UseGeneralCustomPropertyIfConfigurationPropertyNotFound";

    public SpecialVariableCustomPropertyConfigurationData()
    {
        // Registration order sets SortOrder 0 to 4. SetEvents must follow all five registrations,
        // because it looks the parameters up by id and would dereference null for a missing one.
        DataParameters.RegisterParameter(new SolidQueueStringParameter(_propertyNameParamId, "Property Name", "The name of the custom property for which to retrieve the value"));
        DataParameters.RegisterParameter(new SolidQueueBooleanParameter(_configurationSpecificParamId, "Configuration Specific", "If checked then the configuration specific custom properties will be searched for the property name"));
        DataParameters.RegisterParameter(new SolidQueueBooleanParameter(_useActiveConfigurationParamId, "Use Active Configuration", "If checked then the active configuration will be used"));
        DataParameters.RegisterParameter(new SolidQueueStringParameter(_configurationNameParamId, "Configuration Name", "The name of the configuration from which to retrieve the custom property"));
        DataParameters.RegisterParameter(new SolidQueueBooleanParameter(_useGeneralCustomPropertyIfConfigurationPropertyNotFoundParamId, "Use non-configuration specific property if not found", "If the configuration specific property does not exist, or the value is blank then the non-configuration specific property shall be used instead"));
        SetEvents();
    }

    public SpecialVariableCustomPropertyConfigurationData(string propertyName, bool useActiveConfiguration, bool useGeneralCustomPropertyIfConfigurationPropertyNotFound, string configuration = "") : this()
    {
        PropertyNameParameter.SetValue(propertyName);
        // Chaining to this() registers the parameters and events first, so each SetValue below can
        // trigger UpdateEnabledProperty. ConfigurationSpecific is inferred from configuration: the
        // default empty string makes it false, so ConfigurationName reads as empty and
        // useActiveConfiguration is stored while its parameter is disabled.
        ConfigurationSpecificParameter.SetValue(!string.IsNullOrEmpty(configuration));
        UseActiveConfigurationParameter.SetValue(useActiveConfiguration);
        ConfigurationNameParameter.SetValue(configuration);
        UseGeneralCustomPropertyIfConfigurationPropertyNotFoundParameter.SetValue(useGeneralCustomPropertyIfConfigurationPropertyNotFound);
    }

    private void SetEvents()
    {
        // The configuration-specific checkbox is observed through PropertyChanged, whereas the
        // active-configuration checkbox uses ValueChanged. After updating enabled states, both
        // handlers re-notify Value on the configuration-name parameter, so anything bound to it,
        // including the validation that reads these checkboxes, can refresh.
        ConfigurationSpecificParameter.PropertyChanged += (_, _) =>
        {
            UpdateEnabledProperty();
            ((SolidQueueStringParameter)ConfigurationNameParameter).NotifyPropertyChanged(nameof(SolidQueueParameter<string>.Value));
        };

        UseActiveConfigurationParameter.ValueChanged += (_, _) =>
        {
            UpdateEnabledProperty();
            ((SolidQueueStringParameter)ConfigurationNameParameter).NotifyPropertyChanged(nameof(SolidQueueParameter<string>.Value));
        };

        var configNameParam = DataParameters.GetParameter<SolidQueueStringParameter>(_configurationNameParamId);
        // A configuration name is required only when configuration-specific is on and active
        // configuration is off; string.Empty signals valid to OnValidate.
        configNameParam.DataValidationFunc = value => string.IsNullOrWhiteSpace(value) && ConfigurationSpecific && !UseActiveConfiguration
            ? "You must enter the configuration name for a configuration specific property"
            : string.Empty;

        var customPropertyParam = DataParameters.GetParameter<SolidQueueStringParameter>(_propertyNameParamId);
        customPropertyParam.DataValidationFunc = value => string.IsNullOrWhiteSpace(value) ? "You must specify a property name" : string.Empty;

        // Sets the initial state: with both checkboxes false, all three dependent parameters start
        // disabled.
        UpdateEnabledProperty();
    }

    private ISolidQueueParameter PropertyNameParameter => DataParameters.GetSingleParameter(_propertyNameParamId);

    private ISolidQueueParameter ConfigurationSpecificParameter => DataParameters.GetSingleParameter(_configurationSpecificParamId);

    private SolidQueueBooleanParameter UseActiveConfigurationParameter => DataParameters.GetParameter<SolidQueueBooleanParameter>(_useActiveConfigurationParamId);

    private ISolidQueueParameter ConfigurationNameParameter  => DataParameters.GetSingleParameter(_configurationNameParamId);

    private ISolidQueueParameter UseGeneralCustomPropertyIfConfigurationPropertyNotFoundParameter  => DataParameters.GetSingleParameter(_useGeneralCustomPropertyIfConfigurationPropertyNotFoundParamId);

    public string PropertyName => PropertyNameParameter.GetValue<string>();

    public bool ConfigurationSpecific => ConfigurationSpecificParameter.GetValue<bool>();

    public bool UseActiveConfiguration => UseActiveConfigurationParameter.Value;

    public string ConfigurationName
    {
        get
        {
            if (!ConfigurationSpecific)
            {
                return string.Empty;
            }

            return ConfigurationNameParameter.GetValue<string>();
        }
    }

    public bool UseGeneralCustomPropertyIfConfigurationPropertyNotFound => UseGeneralCustomPropertyIfConfigurationPropertyNotFoundParameter.GetValue<bool>();


    public override string ToString()
    {
        string configuration = string.Empty;

        if (ConfigurationSpecific)
        {
            // Example: property Material, configuration-specific on, active off, name Default and
            // backup on gives Material|Default|General Backup; with active on it gives
            // Material|Active Config. With configuration-specific off, the result is just the
            // property name.
            configuration = "|" + (UseActiveConfiguration ? "Active Config" : ConfigurationName);

            if (UseGeneralCustomPropertyIfConfigurationPropertyNotFound)
            {
                configuration += "|General Backup";
            }
        }

        return PropertyName + configuration;
    }

    private void UpdateEnabledProperty()
    {
        UseActiveConfigurationParameter.Enabled = ConfigurationSpecific;
        ConfigurationNameParameter.Enabled = ConfigurationSpecific && !UseActiveConfigurationParameter.Value;
        UseGeneralCustomPropertyIfConfigurationPropertyNotFoundParameter.Enabled = ConfigurationSpecific;
    }
}
