using System;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Marks class destined to be a SolidWorks-API based addin, providing specification how it should be named and described.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SolidWorksAddinAttribute : Attribute
    {
        /// <summary>
        /// Initializes this attribute.
        /// </summary>
        /// <param name="title">Addin title as it would be shown in SolidWorks.</param>
        /// <param name="description">Addin description which would be shown in Addins management window in SolidWorks.</param>
        /// <param name="iconPath">Path for this addin's icon to be shown in Addins management window in SolidWorks.</param>
        /// <param name="loadAtStartup">Whether this addin should be loaded automatically as SolidWorks starts.</param>
        public SolidWorksAddinAttribute(string title, string description, string iconPath = null, bool loadAtStartup = true)
        {
            // Title and Description are required because registration writes both as registry
            // values.
            Title = title ?? throw new ArgumentNullException(nameof(title));
            Description = description ?? throw new ArgumentNullException(nameof(description));
            LoadAtStartup = loadAtStartup;
            // Null means no Icon Path registry value is written.
            IconPath = iconPath;
        }

        public string Title { get; }
        public string Description { get; }
        /// <summary>
        /// Stored in the registry as 1 or 0 under the current user's startup key.
        /// </summary>
        public bool LoadAtStartup { get; }
        public string IconPath { get; }
    }
}
