namespace SolidQueue
{
    using SolidWorks.Interop.swdocumentmgr;

    /// <summary>
    /// One file referenced by a model, as the Document Manager reports it.
    /// </summary>
    public class ComponentFile
    {
        public ComponentFile(
            string name,
            string filePath,
            SwDmDocumentType type,
            bool isVirtual,
            bool isToolbox,
            bool exists)
        {
            Name = name;
            FilePath = filePath;
            Type = type;
            IsVirtual = isVirtual;
            IsToolbox = isToolbox;
            Exists = exists;
        }

        public string Name { get; }

        public string FilePath { get; }

        public SwDmDocumentType Type { get; }

        /// <summary>
        /// Stored inside its parent model and not on disk as a file of its own.
        /// </summary>
        public bool IsVirtual { get; }

        public bool IsToolbox { get; }

        public bool Exists { get; }
    }
}
