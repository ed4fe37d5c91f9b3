namespace SolidQueue
{
    /// <summary>
    /// Represents the how a drawing can be opened.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum OpenDrawingModeE
    {
        /// <summary>
        /// Is the option of opening the drawing resolved in SolidWorks. This is the default
        /// behaviour unless Lightweight is specified.
        /// </summary>
        [System.ComponentModel.Description("Resolved")]
        Resolved,

        /// <summary>
        /// Is the preferred option of opening a drawing, resulting in a faster processing of
        /// each drawing. However, not all drawings support lightweight mode and SolidWorks
        /// will revert back to the resolved drawing on the first portion of the drawing
        /// that can't be loaded.
        /// 
        /// This means that the SolidWorks Document Open Info / ExecutionMethod only lists the
        /// last opened ExecutionMethod.
        /// </summary>
        [System.ComponentModel.Description("Lightweight")]
        Lightweight,

        /// <summary>
        /// This forces SolidWorks to open the drawing with the detailing loaded. This means
        /// views will not appear hatched and balooned etc when necessary.
        /// If detailing doesn't exist, no items will be loaded.
        /// </summary>
        [System.ComponentModel.Description("Detailing")]
        Detailing,
    }
}
