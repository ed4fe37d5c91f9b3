/*
 * Read-only wrapper over a Document Manager table (SwDMTable5) that exposes its display mode,
 * hidden flag, name and part configuration grouping. Both constructors cast their argument to
 * SwDMTable5.
 */
namespace PrivaLor.SolidWorks.DocumentManager
{
    using DocumentManager = global::SolidWorks.Interop.swdocumentmgr;

    public class DMTable : SolidWorksObject<DocumentManager.SwDMTable5>
    {
        public DMTable(DocumentManager.ISwDMTable table) : base((DocumentManager.SwDMTable5)table)
        {
        }

        public DMTable(DocumentManager.SwDMTable table) : base((DocumentManager.SwDMTable5)table)
        {
        }

        public bool DisplayAsOneItem => _baseObject.DisplayAsOneItem;

        public bool Hidden => _baseObject.Hidden;

        public string Name => _baseObject.Name;

        /// <summary>
        /// The raw COM value is cast to swDMPartConfigurationGrouping with no range check, so an
        /// unlisted number passes through as an unnamed enum value.
        /// </summary>
        public DocumentManager.swDMPartConfigurationGrouping PartConfigurationGrouping => (DocumentManager.swDMPartConfigurationGrouping)_baseObject.PartConfigurationGrouping;

        public override string ToString() => Name;
    }
}
