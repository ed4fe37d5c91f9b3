/*
 * Pairs a report entry with an optional file and formats the pair as text. Both members are
 * interface-typed, so their concrete types must be known to the data-contract serializer.
 */
using System.Runtime.Serialization;

namespace SolidQueue
{
    [DataContract]
    public class ReportItem : IReportItem
    {
        [DataMember(Name = nameof(ReportEntry))]
        private IReportEntry _reportEntry;

        [DataMember(Name = nameof(IReportItem.File))]
        private IFile _file;

        protected ReportItem()
        {
        }

        public ReportItem(IReportEntry reportEntry, IFile file = null)
        {
            _reportEntry = reportEntry;
            _file = file;
        }

        public IReportEntry ReportEntry { get { return _reportEntry; } }
       
        public IFile File { get { return _file; } }


        public override string ToString()
        {
            // Without a file, this is just the entry's text. Otherwise name and extension are
            // joined directly, so "Part" and ".txt" give "Part.txt - " followed by the entry.
            return $"{(File == null ? string.Empty : File.FileName + File.FileExtension + " - ")}{ReportEntry}";
        }
    }
}
