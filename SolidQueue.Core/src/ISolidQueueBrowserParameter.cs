using System.Collections.Generic;

namespace SolidQueue
{
    /// <summary>
    /// Used for browser UI controls, inherits this object allowing browser controls to be configured and parsed with special variables. This object is used
    /// by the SolidQueueBrowserParameter
    /// </summary>
    public interface ISolidQueueBrowserParameter
    {
        /// <summary>
        /// Converted value; executing any special variables using the ConvertString method on this object.
        /// </summary>
        public List<SpecialVariableItem> Value { get; set; }

        /// <summary>
        /// Initial directory to show when the browser window is opened
        /// </summary>
        public string InitialDirectory { get; set; }

        /// <summary>
        /// Watermark to display inside the textbox when the control is empty
        /// </summary>
        public string Watermark { get; set; }

        /// <summary>
        /// Convert the string by executing all the special variables review SpecialVariableItem
        /// </summary>
        /// <param name="specialVariables"></param>
        string GetEvaluatedString(ISpecialVariables specialVariables);
    }
}
