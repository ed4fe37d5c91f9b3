/*
 * Wraps a Document Manager sheet (SwDMSheet4) and exposes its name, ID, views, and the view that
 * supplies its custom properties, each as DMView wrappers. Both constructors cast their argument
 * to SwDMSheet4.
 */
using System;
using System.Collections.Generic;


namespace PrivaLor.SolidWorks.DocumentManager
{
    using DocumentManager = global::SolidWorks.Interop.swdocumentmgr;

    public class DMSheet : SolidWorksObject<DocumentManager.SwDMSheet4>
    {
        public DMSheet(DocumentManager.ISwDMSheet sheet) : base((DocumentManager.SwDMSheet4)sheet)
        {
        }

        public DMSheet(DocumentManager.SwDMSheet sheet) : base((DocumentManager.SwDMSheet4)sheet)
        {
        }

        public string Name => _baseObject.Name;

        /// <summary>
        /// Builds a new DMView on every read. A view that is not an SwDMView2 gives null, the same
        /// as a missing view.
        /// </summary>
        public DMView CustomPropertyView
        {
            get
            {
                var refView = _baseObject.CustomPropertyView as DocumentManager.SwDMView2;
                // The cast to ISwDMView selects DMView's interface constructor.
                return refView == null ? default : new DMView((DocumentManager.ISwDMView)refView);
            }
        }

        public int GetID() => _baseObject.GetID();

        public List<DMView> GetViews()
        {
            return (_baseObject.GetViews() as Array).GetArrayAsList<DocumentManager.SwDMView2, DMView>();
        }

        public override string ToString() => Name;
    }
}
