using System;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Object to hold a component's dependency data
    /// </summary>
    public class ComponentDependency
    {
        /// <summary>
        /// Only the library creates these. Null inputs become empty strings, so every string
        /// property is never null.
        /// </summary>
        internal ComponentDependency(string? name, string? filePath, string? importedFilePath, bool readOnly)
        {
            Name = name ?? string.Empty;
            FilePath = filePath ?? string.Empty;
            ImportedFilePath = importedFilePath ?? string.Empty;
            ReadOnly = readOnly;
        }

        /// <summary>
        /// Name of the file as saved in SOLIDWORKS
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Path of the file at the time of the call
        /// </summary>
        public string FilePath { get; }
        /// <summary>
        /// Path the file was imported from
        /// </summary>
        public string ImportedFilePath { get; }
        /// <summary>
        /// Is the component a read only file
        /// </summary>
        public bool ReadOnly { get; }

        /// <summary>
        /// Determines if the file is a part file based on the file path
        /// </summary>
        /// <returns>True - Is a part. False - Is an assembly</returns>
        public bool IsPart()
        {
            // Compares case-insensitively, so ".SLDPRT" also counts. Any other extension, and an
            // empty path, returns false.
            return FilePath.EndsWith(".sldprt", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the bare name, so lists and debuggers show the file name only.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
