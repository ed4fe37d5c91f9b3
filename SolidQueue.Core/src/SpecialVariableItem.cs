using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SolidQueue
{
    /// <summary>
    /// A single item that composes a special variable which can enable unique file naming when saving files
    /// </summary>
    [DataContract]
    public class SpecialVariableItem : NotifyBase
    {
        /// <summary>
        /// These DataMember names are the keys in stored settings. Renaming them stops existing
        /// settings from loading these fields.
        /// </summary>
        [DataMember(Name = "Type")]
        private SpecialVariableE _type;

        [DataMember(Name = "Text")]
        private string _text;

        [DataMember(Name = "Data")]
        private ISpecialVariableItemConfigurationData _data;

        /// <summary>
        /// Constructor used for serialisation, unknown Constructors are ignored by the serialisers
        /// </summary>
        [JsonConstructor]
        private SpecialVariableItem()
        {
        }

        /// <summary>
        /// Full constructor used for settings default type and text variables
        /// </summary>
        public SpecialVariableItem(SpecialVariableE type, string text = "")
        {
            // Text is kept only for plain text items. Other types leave it null, and evaluation
            // ignores it for them.
            if (type == SpecialVariableE.None)
            {
                Text = text;
            }

            Type = type;
            // Must run after Type is set, because the default data is chosen by Type.
            Data = GetDefaultConfigurationData();
        }

        /// <summary>
        /// Type of item
        /// </summary>
        public SpecialVariableE Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        /// <summary>
        /// Plain text if Type is Text
        /// </summary>
        public string? Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        /// <summary>
        /// Additional configuration data specific to <see cref="Type"/>
        /// </summary>
        public ISpecialVariableItemConfigurationData? Data
        {
            get => _data;
            set => SetProperty(ref _data, value);
        }

        /// <summary>
        /// The title to show when using this special variable, used in UI
        /// </summary>
        public string Title => Type.GetEnumDescription() + " Configuration";

        /// <summary>
        /// Evaluates this item as a string using a given file name variable components
        /// </summary>
        /// <param name="specialVariables">Component of a file name</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if Type is not supported</exception>
        public string? ToString(ISpecialVariables specialVariables)
        {
            // Date and time items cast Data to date-time data, so Data must hold that type. A null
            // Format falls back to the default DateTime format.
            return Type switch
            {
                SpecialVariableE.None => Text,
                SpecialVariableE.FileName => specialVariables.File.FileName,
                SpecialVariableE.FileDirectory => specialVariables.File.Directory,
                SpecialVariableE.FileExtension => specialVariables.File.FileExtension,
                SpecialVariableE.ActiveConfigurationName => specialVariables.ActiveConfigurationName,
                SpecialVariableE.BOMPartNumber => specialVariables.BOMPartNumber,
                SpecialVariableE.CurrentDate or
                    SpecialVariableE.CurrentTime => ((SpecialVariableDateTimeConfigurationData)Data).Format is string format ? specialVariables.TimeStamp.ToString(format) : specialVariables.TimeStamp.ToString(),
                SpecialVariableE.CustomProperty => specialVariables.CustomPropertyFunction((SpecialVariableCustomPropertyConfigurationData)Data),
                SpecialVariableE.UniqueNumber => string.Empty,
                _ => throw new ArgumentOutOfRangeException(nameof(Type), $"{nameof(Type)} was not handled"),
            };
        }

        /// <summary>
        /// Returns the default configuration data for the current type
        /// </summary>
        public ISpecialVariableItemConfigurationData? GetDefaultConfigurationData()
        {
            return Type switch
            {
                SpecialVariableE.CurrentDate => new SpecialVariableDateTimeConfigurationData("yyyy-MM-dd"),
                SpecialVariableE.CurrentTime => new SpecialVariableDateTimeConfigurationData("HH-mm-ss"),
                SpecialVariableE.CustomProperty => new SpecialVariableCustomPropertyConfigurationData(),
                _ => null
            };
        }

        /// <inheritdoc cref="SpecialVariableExtension.RequiresModelData"/>
        public bool RequiresModelData() => Type.RequiresModelData();
    }
}
