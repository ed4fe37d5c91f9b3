/*
 * Wraps one queued file path as a bindable item. It derives name, extension, SolidWorks file type
 * and document type from the path, and reads size and dates from disk each time they are read. The
 * vault name is looked up once, at construction. Exists is set only by Refresh, which checks the
 * disk and then the PDM vault and raises change notifications for the disk-derived values.
 * Equality and hashing both use the path ignoring case, and GetFileReport relies on that to pick
 * this file's entries out of a full report.
 */
namespace SolidQueue
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;

    using PrivaLor.SolidWorks.PDM;

    using PrivaLor.WpfHelper;

    using SolidWorks.Interop.swconst;

    [DataContract]
    public class BatchFileItem : ViewModelBase, IBatchFileItem, IEquatable<BatchFileItem>
    {
        /// <summary>
        /// Only the path is marked as a data member; the other properties are derived from it or
        /// from lookups.
        /// </summary>
        [DataMember(Name = "FilePath")]
        private string _filePath;

        /// <summary>
        /// Stays false until Refresh is called, whatever is on disk.
        /// </summary>
        private bool _exists = false;

        public BatchFileItem(string filePath)
        {
            // A null path becomes empty, so the path properties never see null from here; with an
            // empty path no vault lookup is made and the vault name is empty.
            _filePath = filePath ?? string.Empty;
            PdmVault pdmVault = PdmVault.GetPdmVault();
            if (!string.IsNullOrEmpty(FilePath))
            {
                // With no vault object the null-conditional yields null and the name falls back to
                // empty; the lookup error is discarded.
                PdmVaultName = pdmVault?.GetVaultNameFromPath(FilePath, out PdmError error) ?? string.Empty;
            }
            else
            {
                PdmVaultName = string.Empty;
            }
        }

        public string FilePath => _filePath;

        public string Directory => Path.GetDirectoryName(FilePath);

        public string FileName => System.IO.Path.GetFileNameWithoutExtension(FilePath);
        
        public string FileNameWithExtension => System.IO.Path.GetFileName(FilePath);

        /// <summary>
        /// Lowercased so that, for example, "Bracket.SLDPRT" still gives ".sldprt" and maps to a
        /// part in FileType.
        /// </summary>
        public string FileExtension => Path.GetExtension(FilePath).ToLower();

        public FileTypeE FileType => FileExtension switch
        {
            ".sldasm" => FileTypeE.SolidWorksAssembly,
            ".sldprt" => FileTypeE.SolidWorksPart,
            ".sldlfp" => FileTypeE.SolidWorksLibraryFeaturePart,
            ".slddrw" => FileTypeE.SolidWorksDrawing,
            _ => FileTypeE.Unknown,
        };

        public string FileTypeIcon => IconHelper.GetIconPath(FilePath);

        public string PdmVaultName { get; }

        /// <summary>
        /// Recomputed on every read, unlike Exists, which keeps the value set by the last Refresh.
        /// </summary>
        public bool ExistsOnDisk => File.Exists(FilePath);

        public bool Exists { get => _exists; private set => SetProperty(ref _exists, value); }

        public long Size => GetFileSize();

        public string DateModified
        {
            get
            {
                // A missing file and any failure reading the timestamp both show "-"; the time
                // shown is UTC.
                if (!ExistsOnDisk)
                {
                    return "-";
                }

                try
                {
                    DateTime dateTime = File.GetLastWriteTimeUtc(FilePath);
                    return dateTime.ToString("dd-MMM-yyyy hh:mm:ss");
                }
                catch (Exception)
                {
                    return "-";
                }
            }
        }

        public string DateCreated
        {
            get
            {
                if (!ExistsOnDisk)
                {
                    return "-";
                }

                try
                {
                    DateTime dateTime = File.GetCreationTimeUtc(FilePath);
                    return dateTime.ToString("dd-MMM-yyyy hh:mm:ss");
                }
                catch (Exception)
                {
                    return "-";
                }
            }
        }

        /// <summary>
        /// Size and the dates have no stored field, so they are re-announced here to make bindings
        /// fetch them again after the file may have changed.
        /// </summary>
        public void Refresh(PdmVault pdmVault)
        {
            NotifyPropertyChanged(nameof(ExistsOnDisk));
            // The vault is queried only when the file is not on disk, because the or
            // short-circuits.
            Exists = ExistsOnDisk || CheckFileExistsInPdmVault(pdmVault);

            NotifyPropertyChanged(nameof(Size));
            NotifyPropertyChanged(nameof(DateCreated));
            NotifyPropertyChanged(nameof(DateModified));
        }

        private long GetFileSize()
        {
            System.IO.FileInfo fileInfo = new(this.FilePath);
            // A missing file reports a size of 0 instead of throwing.
            if (!fileInfo.Exists)
            {
                return 0;
            }

            return fileInfo.Length;
        }

        public bool CheckFileExistsInPdmVault(PdmVault pdmVault)
        {
            // A null vault, or one that is not logged in, counts as not found without any lookup.
            if (pdmVault?.IsLoggedIn != true)
            {
                return false;
            }

            return pdmVault.GetFileFromPath(this.FilePath, out PdmFolder _, out PdmError _) != null;
        }

        public swDocumentTypes_e GetDocumentType()
        {
            // Library feature parts open as parts, so both map to swDocPART; any other extension
            // gives swDocNONE.
            return FileType switch
            {
                FileTypeE.SolidWorksAssembly => swDocumentTypes_e.swDocASSEMBLY,
                FileTypeE.SolidWorksPart or FileTypeE.SolidWorksLibraryFeaturePart => swDocumentTypes_e.swDocPART,
                FileTypeE.SolidWorksDrawing => swDocumentTypes_e.swDocDRAWING,
                _ => swDocumentTypes_e.swDocNONE,
            };
        }

        public ISolidQueueReport GetFileReport(ISolidQueueReport report)
        {
            if (report is null)
            {
                throw new ArgumentNullException(nameof(report));
            }

            // Entries match when their file is a BatchFileItem whose path equals this one ignoring
            // case.
            var reportItems = report.ReportItems.Where(i => Equals(i.File));
            var exportItems = report.ExportFiles.Where(i => Equals(i.File));

            // For "Bracket.sldprt" the title is "Bracket.sldprt Processing Report"; no documents
            // are carried over, so that collection starts empty.
            return new SolidQueueReport(FileNameWithExtension + " Processing Report", reportItems, null, exportItems);
        }

        public override string ToString()
        {
            return FileNameWithExtension;
        }

        public bool Equals([AllowNull] BatchFileItem other)
        {
            if (other is null)
            {
                return false;
            }

            // Paths are compared ignoring case, the same way GetHashCode hashes them, so two
            // items that are equal hash alike in dictionaries and sets.
            return FilePath.Equals(other.FilePath, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is BatchFileItem item && Equals(item);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.FilePath);
        }

        public static bool operator ==(BatchFileItem item1, BatchFileItem item2)
        {
            // Two nulls are equal, a null left side equals nothing else, and a null right side is
            // handled by Equals.
            if (item1 is null && item2 is null)
            {
                return true;
            }

            if (item1 is null)
            {
                return false;
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(BatchFileItem item1, BatchFileItem item2)
        {
            return !(item1 == item2);
        }
    }
}
