using System;

namespace PrivaLor.SolidWorks.DocumentManager
{
    using DocumentManager = global::SolidWorks.Interop.swdocumentmgr;

    /// <summary>
    /// Wraps the Document Manager's options for finding referenced documents; made by
    /// <see cref="DMApplication.GetSearchOption"/> and passed on through <see cref="SolidWorksObject{T}.COMObject"/>.
    /// </summary>
    public class DMSearchOption : SolidWorksObject<DocumentManager.SwDMSearchOption>
    {
        public DMSearchOption(DocumentManager.ISwDMSearchOption searchOption) : base((DocumentManager.SwDMSearchOption)searchOption)
        {
        }

        public DMSearchOption(DocumentManager.SwDMSearchOption searchOption) : base(searchOption)
        {
        }
    }
}
