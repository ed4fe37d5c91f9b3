/*
 * Adds a display name for the document type to a component file and passes every other value
 * straight to the base constructor.
 */
namespace SolidQueue
{
    using SolidWorks.Interop.swdocumentmgr;

    public class ComponentFileViewModel : ComponentFile
    {
        public ComponentFileViewModel(
            string name,
            string filePath,
            SwDmDocumentType type,
            bool isVirtual,
            bool isToolbox,
            bool exists) : base(name, filePath, type, isVirtual, isToolbox, exists)
        {
        }

        /// <summary>
        /// Unknown, part, assembly and drawing get fixed labels; any other document type falls back
        /// to its enum member name.
        /// </summary>
        public string TypeName => Type switch
        {
            SwDmDocumentType.swDmDocumentUnknown => "Unknown",
            SwDmDocumentType.swDmDocumentPart => "Part",
            SwDmDocumentType.swDmDocumentAssembly => "Assembly",
            SwDmDocumentType.swDmDocumentDrawing => "Drawing",
            _ => this.Type.ToString(),
        };
    }
}
