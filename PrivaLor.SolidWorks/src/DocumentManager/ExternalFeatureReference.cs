using SolidWorks.Interop.swdocumentmgr;

namespace PrivaLor.SolidWorks.DocumentManager
{
    /// <summary>
    /// Immutable snapshot of one external feature reference, built from the parallel lists of a
    /// <see cref="DMExternalReferenceOption"/>.
    /// </summary>
    public class ExternalFeatureReference
    {
        internal ExternalFeatureReference(int id, string filePath, string referencedConfiguration, SwDmReferenceStatus status)
        {
            Id = id;
            FilePath = filePath;
            ReferencedConfiguration = referencedConfiguration;
            Status = status;
        }

        /// <summary>
        /// Gets the ID of the feature that holds the reference.
        /// </summary>
        public int Id { get; }

        public string FilePath { get; }

        public string ReferencedConfiguration { get; }

        public SwDmReferenceStatus Status { get; }

        public override string ToString() => FilePath;
    }
}
