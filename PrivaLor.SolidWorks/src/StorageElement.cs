/*
 * Describes one entry found in an OLE compound storage: its name, its element type (stream or
 * sub-storage) and its size.
 */
using Microsoft.VisualStudio.OLE.Interop;

namespace PrivaLor.SolidWorks
{
    public class StorageElement
    {
        internal StorageElement(string name, STGTY type, FileSize size)
        {
            Name = name;
            Type = type;
            Size = size;
        }

        public string Name { get; }
        public STGTY Type { get; }
        public FileSize Size { get; }

        public override string ToString()
        {
            // The size appears only for streams, as " - " followed by the FileSize text. Other
            // element types show only the name and the type.
            return $"{Name} [{Type}]{(Type == STGTY.STGTY_STREAM ? $" - {Size}" : string.Empty)}";
        }
    }
}
