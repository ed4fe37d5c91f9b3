using System;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// A SolidWorks release as given by the application's revision number, e.g. "31.2.0" is
    /// major version 31 (SOLIDWORKS 2023), service pack 2, minor 0.
    /// </summary>
    public class SolidWorksVersion : IEquatable<SolidWorksVersion>
    {
        #region Constructors

        /// <summary>
        /// Initialises a new instance of a <see cref="SolidWorksVersion"/> object.
        /// </summary>
        /// <param name="revisionNumber">The revision number, "major.servicePack.minor"; missing parts are read as 0.</param>
        public SolidWorksVersion(string revisionNumber)
        {
            if (string.IsNullOrWhiteSpace(revisionNumber))
                throw new ArgumentNullException(nameof(revisionNumber));

            var parts = revisionNumber.Trim().Split('.');
            if (!int.TryParse(parts[0], out var majorVersion))
                throw new ArgumentException("Must start with a numeric major version", nameof(revisionNumber));

            RevisionNumber = revisionNumber.Trim();
            MajorVersion = majorVersion;
            ServicePack = parts.Length > 1 && int.TryParse(parts[1], out var servicePack) ? servicePack : 0;
            MinorVersion = parts.Length > 2 && int.TryParse(parts[2], out var minorVersion) ? minorVersion : 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the revision number this version was read from.
        /// </summary>
        public string RevisionNumber { get; }

        /// <summary>
        /// Gets the major version, e.g. 31.
        /// </summary>
        public int MajorVersion { get; }

        /// <summary>
        /// Gets the service pack, e.g. 2.
        /// </summary>
        public int ServicePack { get; }

        /// <summary>
        /// Gets the minor version within the service pack.
        /// </summary>
        public int MinorVersion { get; }

        /// <summary>
        /// Gets the release year, by the same rule as <see cref="SolidWorksVersionRegistryKey.Year"/>: 31 - 8 + 2000 = 2023.
        /// </summary>
        public int Year => MajorVersion - 8 + 2000;

        #endregion

        #region Methods

        public override string ToString() => $"SOLIDWORKS {Year} SP{ServicePack}.{MinorVersion}";

        public bool Equals(SolidWorksVersion other)
        {
            if (other is null)
                return false;

            return MajorVersion == other.MajorVersion && ServicePack == other.ServicePack && MinorVersion == other.MinorVersion;
        }

        public override bool Equals(object obj) => Equals(obj as SolidWorksVersion);

        public override int GetHashCode() => HashCode.Combine(MajorVersion, ServicePack, MinorVersion);

        #endregion
    }
}
