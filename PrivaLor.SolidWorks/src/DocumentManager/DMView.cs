/*
 * Wraps a Document Manager drawing view (SwDMView2) and exposes its name, referenced document and
 * configuration, and its sheet. Reading Sheet returns a fresh DMSheet or null, and writing it
 * passes the wrapper's COM object back.
 */
namespace PrivaLor.SolidWorks.DocumentManager
{
    using DocumentManager = global::SolidWorks.Interop.swdocumentmgr;

    public class DMView : SolidWorksObject<DocumentManager.SwDMView2>
    {
        public DMView(DocumentManager.ISwDMView view) : base((DocumentManager.SwDMView2)view)
        {
        }

        public DMView(DocumentManager.SwDMView view) : base((DocumentManager.SwDMView2)view)
        {
        }

        public string Name
        {
            get => _baseObject.Name;
            set => _baseObject.Name = value;
        }

        public string ReferencedConfiguration => _baseObject.ReferencedConfiguration;

        public int ReferencedConfigurationID => _baseObject.ReferencedConfigurationID;

        public string ReferencedDocument => _baseObject.ReferencedDocument;

        public DMSheet Sheet
        {
            get
            {
                var sheet = _baseObject.Sheet;
                return sheet == null ? default : new DMSheet(sheet);
            }
            // value.COMObject is cast to SwDMSheet, so assigning null throws
            // NullReferenceException.
            set => _baseObject.Sheet = (DocumentManager.SwDMSheet)value.COMObject;
        }

        public string SheetName
        {
            get => _baseObject.SheetName;
            set => _baseObject.SheetName = value;
        }

        public override string ToString() => Name;
    }
}
