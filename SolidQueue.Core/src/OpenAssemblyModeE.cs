namespace SolidQueue
{
    /// <summary>
    /// Represents the how an assembly can be opened.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum OpenAssemblyModeE
    {
        /// <summary>
        /// Is the option of opening the assembly resolved in SolidWorks. This is the default
        /// behaviour unless Lightweight is specified.
        /// </summary>
        [System.ComponentModel.Description("Resolved")]
        Resolved,

        /// <summary>
        /// Is the preferred option of opening an assembly, resulting in a faster processing of
        /// each assembly. However, not all assemblies support lightweight mode and SolidWorks
        /// will revert back to the resolved assembly on the first portion of the assembly
        /// that can't be loaded.
        /// 
        /// This means that the SolidWorks Document Open Info / ExecutionMethod only lists the
        /// last opened ExecutionMethod.
        /// </summary>
        [System.ComponentModel.Description("Lightweight")]
        Lightweight,
    }
}
