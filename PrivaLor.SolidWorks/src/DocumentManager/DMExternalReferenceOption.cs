using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaLor.SolidWorks.DocumentManager
{
    using DocumentManager = global::SolidWorks.Interop.swdocumentmgr;

    /// <summary>
    /// Wraps the Document Manager's options for reading external feature references. The
    /// document fills the result lists on it (<see cref="DMDocument.GetExternalFeatureReferences"/>);
    /// the lists are parallel, paired by index.
    /// </summary>
    public class DMExternalReferenceOption : SolidWorksObject<DocumentManager.SwDMExternalReferenceOption2>
    {
        public DMExternalReferenceOption(DocumentManager.ISwDMExternalReferenceOption externalReferenceOption) : base((DocumentManager.SwDMExternalReferenceOption2)externalReferenceOption)
        {
        }

        public DMExternalReferenceOption(DocumentManager.SwDMExternalReferenceOption externalReferenceOption) : base((DocumentManager.SwDMExternalReferenceOption2)externalReferenceOption)
        {
        }

        /// <summary>
        /// Gets or sets the search options used to find the referenced documents.
        /// </summary>
        public DMSearchOption SearchOption
        {
            get => _baseObject.SearchOption is DocumentManager.SwDMSearchOption searchOption ? new DMSearchOption(searchOption) : null;
            set => _baseObject.SearchOption = value?.COMObject;
        }

        /// <summary>
        /// Gets the feature IDs of the references found; an empty list before a search.
        /// </summary>
        public List<int> IDs => (_baseObject.IDs as Array).GetArrayAsList<int>();

        /// <summary>
        /// Gets the paths of the referenced files.
        /// </summary>
        public List<string> ExternalReferences => (_baseObject.ExternalReferences as Array).GetArrayAsList<string>();

        /// <summary>
        /// Gets the referenced configuration names.
        /// </summary>
        public List<string> ReferencedConfigurations => (_baseObject.ReferencedConfigurations as Array).GetArrayAsList<string>();

        /// <summary>
        /// Gets whether each reference is broken; the raw values are cast to the status enum.
        /// </summary>
        public List<DocumentManager.SwDmReferenceStatus> BrokenStatus => (_baseObject.BrokenStatus as Array).GetArrayAsList<int>().Select(s => (DocumentManager.SwDmReferenceStatus)s).ToList();
    }
}
