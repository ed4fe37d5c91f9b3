using System;

namespace SolidQueue
{
    /// <summary>
    /// Parameter that can be used in numerous constructs throughout; such
    /// as custom tasks, notifications and more.
    /// </summary>
    public enum SpecialVariableE
    {
        /// <summary>
        /// No special variable supplied
        /// </summary>
        None,

        /// <summary>
        /// Current file name being processed
        /// </summary>
        [System.ComponentModel.Description("File Name")] 
        FileName,
        
        /// <summary>
        /// Directiory where the current file is being processed
        /// </summary>
        [System.ComponentModel.Description("File Directory")]
        FileDirectory,
        
        /// <summary>
        /// File that is being processed
        /// </summary>
        [System.ComponentModel.Description("File Extension")]
        FileExtension,
        
        /// <summary>
        /// Active configuration name
        /// </summary>
        [System.ComponentModel.Description("Configuration Name")]
        ActiveConfigurationName,
        
        /// <summary>
        /// Date
        /// </summary>
        [System.ComponentModel.Description("Date")]
        CurrentDate,
        
        /// <summary>
        /// Time
        /// </summary>
        [System.ComponentModel.Description("Time")]
        CurrentTime,
        
        /// <summary>
        /// Custom Property
        /// </summary>
        [System.ComponentModel.Description("Custom Property")]
        CustomProperty,
        
        /// <summary>
        /// Unique Number
        /// </summary>
        [System.ComponentModel.Description("Unique Number")]
        UniqueNumber,

        /// <summary>
        /// BOM Part Number
        /// </summary>
        [System.ComponentModel.Description("BOM Part Number")]
        BOMPartNumber,
    }

    /// <summary>
    /// Tier level that a Task or Condition may belong to.
    /// </summary>
    public enum SolidQueueTierE
    {
        /// <summary>
        /// A negative sentinel below Standard, used for a tier that has not been determined yet.
        /// Comparisons between tiers by numeric value therefore place it under every real tier.
        /// </summary>
        NotLoaded = -1,

        /// <summary>
        /// Standard Tier (Lite), some tasks or Condition may not be released in this tier
        /// </summary>
        Standard = 0,

        /// <summary>
        /// Professional Tier (Full), some tasks or Condition may not be released in this tier
        /// </summary>
        Professional = 1,

        /// <summary>
        /// Premium Tier (Xtreme), some tasks or Condition may not be released in this tier
        /// </summary>
        Premium = 2,
    }

    /// <summary>
    /// Type of UI generated from the SolidQueueParameter inside ViewModels
    /// </summary>
    public enum SolidQueueParameterUITypeE
    {
        /// <summary>
        /// Other custom UI type not listed here
        /// </summary>
        [System.ComponentModel.Description("Custom")]
        Other = 0,

        /// <summary>
        /// Create a standard text box
        /// </summary>
        [System.ComponentModel.Description("Text box")]
        TextBox,

        /// <summary>
        /// Create a numeric up down edit
        /// </summary>
        [System.ComponentModel.Description("Numeric value")]
        NumericUpDown,

        /// <summary>
        /// Create a checkbox
        /// </summary>
        [System.ComponentModel.Description("Checkbox")]
        CheckBox,

        /// <summary>
        /// Create a drop down box. This control will require SolidQueueComboBoxItem to be set.
        /// </summary>
        [System.ComponentModel.Description("Drop down box")]
        ComboBox,

        /// <summary>
        /// Create a text box with a drop down box of the current SolidQueueComboBoxItems. This control will require SolidQueueComboBoxItem to be set.
        /// </summary>
        [System.ComponentModel.Description("Editable drop down box")]
        EditableComboBox,

        /// <summary>
        /// Create a slider control.
        /// </summary>
        [System.ComponentModel.Description("Slider")]
        Slider,

        /// <summary>
        /// Create a text box with a file browser control.
        /// </summary>
        [System.ComponentModel.Description("File browser")]
        FileBrowser,

        /// <summary>
        /// Create a text box with a folder browser control.
        /// </summary>
        [System.ComponentModel.Description("Folder browser")]
        FolderBrowser,

        /// <summary>
        /// Create a standard text box with a special variable lookup control.
        /// </summary>
        [System.ComponentModel.Description("Text box (with special variables)")]
        SpecialVariableTextBox,

        /// <summary>
        /// Valid only for ParameterType of ColourPicker, creates a standard colour picker control.
        /// </summary>
        [System.ComponentModel.Description("Colour Picker")]
        ColourPicker,

        /// <summary>
        /// Create a multi select drop down box. This control will require SolidQueueMultiSelectComboBoxItem to be set.
        /// </summary>
        [System.ComponentModel.Description("Multi select drop down box")]
        MultiSelectComboBox,
    }

    /// <summary>
    /// Type of message reported by a converter
    /// </summary>
    public enum ConverterMessageTypeE
    {
        /// <summary>
        /// Information message
        /// </summary>
        Information = 0,

        /// <summary>
        /// Warning message
        /// </summary>
        Warning = 1,

        /// <summary>
        /// Error message
        /// </summary>
        Error = 2,
    }

    /// <summary>
    /// File types that are supported by SolidQueue. Some Tasks or Conditions may only support single a file type or a subset of these types.
    /// </summary>
    [Flags]
    public enum FileTypeE
    {
        /// <summary>
        /// Unknown file type
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// SolidWorks Assembly *.SLDASM.
        /// </summary>
        SolidWorksAssembly = 1,

        /// <summary>
        /// SolidWorks Part *.SLDPRT.
        /// </summary>
        SolidWorksPart = 2,

        /// <summary>
        /// SolidWorks Drawing *.SLDDRW
        /// </summary>
        SolidWorksDrawing = 4,

        /// <summary>
        /// SolidWorks Library Feature Part
        /// </summary>
        SolidWorksLibraryFeaturePart = 8,
    }

    /// <summary>
    /// Headers that are used inside the FileView list
    /// </summary>
    [Flags]
    public enum FileViewHeaderColumnE
    {
        /// <summary>
        /// File type
        /// </summary>
        Type = 1,

        /// <summary>
        /// File name
        /// </summary>
        Name = 2,

        /// <summary>
        /// Current closed file path
        /// </summary>
        Path = 4,

        /// <summary>
        /// PDM Vault name or PDM Vault folder path
        /// </summary>
        PdmVault = 8,

        /// <summary>
        /// File size
        /// </summary>
        Size = 16,

        /// <summary>
        /// Date modified
        /// </summary>
        DateModified = 32,

        /// <summary>
        /// Date created
        /// </summary>
        DateCreated = 64,

        /// <summary>
        /// File exists
        /// </summary>
        Exists = 128,

        /// <summary>
        /// Default grid view columns that are displayed; consists of Type, Name, Path and PdmVault.
        /// This is the default settings the user can revert back to.
        /// </summary>
        Default = Type | Name | Path | PdmVault,
    }

    /// <summary>
    /// Status of the reports
    /// </summary>
    public enum ReportStatusE
    {
        /// <summary>
        /// No processing has been performed
        /// </summary>
        [System.ComponentModel.Description("-")]
        None,

        /// <summary>
        /// Processing performed with no errors or warnings reported
        /// </summary>
        [System.ComponentModel.Description("Successfully processed")]
        NoErrorsOrWarnings,

        /// <summary>
        /// Processing performed with error(s)
        /// </summary>
        [System.ComponentModel.Description("Processed with errors")]
        Errors,

        /// <summary>
        /// Processing performed with warning(s)
        /// </summary>
        [System.ComponentModel.Description("Processed with warnings")]
        Warnings,
    }

    /// <summary>
    /// Supported execution methods used by the Task.
    /// </summary>
    [Flags]
    public enum SolidQueueExecutionMethodE
    {
        /// <summary>
        /// Not supported
        /// </summary>
        None = 0,

        /// <summary>
        /// Executes a task using SoldiWorks
        /// </summary>
        SolidWorksApplication = 1 << 0,

        /// <summary>
        /// Execute a task without SolidWorks loaded; using the SolidWorks Document Manager
        /// </summary>
        DocumentManager = 1 << 1
    }
}
