/*
 * Wraps a SolidWorks DocumentSpecification so callers can set and read its open options through
 * typed properties. Each property forwards straight to the wrapped object in the inherited
 * _baseObject. Where the interop stores an int, the property converts between that int and the
 * matching swconst enum. The constructor taking the concrete type turns Silent on; the interface
 * constructor leaves it as it is.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksDocumentSpecification : SolidWorksObject<DocumentSpecification>
    {
        #region Constructors

        /// <summary>
        /// Casts the interface to the concrete DocumentSpecification before passing it to the base.
        /// A null argument stays null through the cast. Unlike the other constructor, this one
        /// leaves Silent as the wrapped object already has it.
        /// </summary>
        public SolidWorksDocumentSpecification(IDocumentSpecification documentSpecification) : base(
            (DocumentSpecification)documentSpecification)
        {
        }

        /// <summary>
        /// The body runs after the base constructor, so Silent is forced to true on every
        /// specification wrapped this way. A caller who wants prompts must set it back to false
        /// afterwards.
        /// </summary>
        public SolidWorksDocumentSpecification(DocumentSpecification documentSpecification) : base(documentSpecification)
        {
            Silent = true;
        }

        #endregion Constructors

        #region Public Properties

        public swAddToRecentDocumentList_e AddToRecentDocumentList
        {
            // The int is cast without a range check, so a value with no named member comes back as
            // its bare number instead of failing; the setter casts the enum back to int the same
            // way.
            get { return (swAddToRecentDocumentList_e)_baseObject.AddToRecentDocumentList; }
            set { _baseObject.AddToRecentDocumentList = (int)value; }
        }

        public bool AutoRepair
        {
            get { return _baseObject.AutoRepair; }
            set { _baseObject.AutoRepair = value; }
        }

        public string ConfigurationName
        {
            get { return _baseObject.ConfigurationName; }
            set { _baseObject.ConfigurationName = value; }
        }

        public bool CriticalDataRepair
        {
            get { return _baseObject.CriticalDataRepair; }
            set { _baseObject.CriticalDataRepair = value; }
        }

        public bool DetailingMode
        {
            get { return _baseObject.DetailingMode; }
            set { _baseObject.DetailingMode = value; }
        }

        public string DisplayState
        {
            get { return _baseObject.DisplayState; }
            set { _baseObject.DisplayState = value; }
        }

        /// <summary>
        /// Uses the same unchecked int-to-enum cast as AddToRecentDocumentList.
        /// </summary>
        public swDocumentTypes_e DocumentType
        {
            get { return (swDocumentTypes_e)_baseObject.DocumentType; }
            set { _baseObject.DocumentType = (int)value; }
        }

        /// <summary>
        /// The load result code is exposed through the same unchecked cast, and the setter lets a
        /// caller overwrite the stored code.
        /// </summary>
        public swFileLoadError_e Error
        {
            get { return (swFileLoadError_e)_baseObject.Error; }
            set { _baseObject.Error = (int)value; }
        }

        public string FileName
        {
            get { return _baseObject.FileName; }
            set { _baseObject.FileName = value; }
        }

        public bool IgnoreHiddenComponents
        {
            get { return _baseObject.IgnoreHiddenComponents; }
            set { _baseObject.IgnoreHiddenComponents = value; }
        }

        public bool InteractiveAdvancedOpen
        {
            get { return _baseObject.InteractiveAdvancedOpen; }
            set { _baseObject.InteractiveAdvancedOpen = value; }
        }

        public bool InteractiveComponentSelection
        {
            get { return _baseObject.InteractiveComponentSelection; }
            set { _baseObject.InteractiveComponentSelection = value; }
        }

        public bool LightWeight
        {
            get { return _baseObject.LightWeight; }
            set { _baseObject.LightWeight = value; }
        }

        public bool LoadExternalReferencesInMemory
        {
            get { return _baseObject.LoadExternalReferencesInMemory; }
            set { _baseObject.LoadExternalReferencesInMemory = value; }
        }

        public bool LoadModel
        {
            get { return _baseObject.LoadModel; }
            set { _baseObject.LoadModel = value; }
        }

        public PlmObjectSpecification PlmObjectSpecification
        {
            get
            {
                // The `as` cast yields null both when the interop returns null and when it returns
                // an object of another type, so the getter then returns null instead of throwing.
                var plmObjectSpecification = _baseObject.PLMObjectSpecification as PLMObjectSpecification;
                // A new wrapper is built on each read, so two reads never return the same wrapper
                // instance and cannot be compared by reference.
                return plmObjectSpecification != null ? new PlmObjectSpecification(plmObjectSpecification) : null;
            }
        }

        public bool Query
        {
            get { return _baseObject.Query; }
            set { _baseObject.Query = value; }
        }

        public bool ReadOnly
        {
            get { return _baseObject.ReadOnly; }
            set { _baseObject.ReadOnly = value; }
        }

        public bool Selective
        {
            get { return _baseObject.Selective; }
            set { _baseObject.Selective = value; }
        }

        public string SheetName
        {
            get { return _baseObject.SheetName; }
            set { _baseObject.SheetName = value; }
        }

        /// <summary>
        /// The DocumentSpecification constructor sets this to true.
        /// </summary>
        public bool Silent
        {
            get { return _baseObject.Silent; }
            set { _baseObject.Silent = value; }
        }

        public bool UseLightWeightDefault
        {
            get { return _baseObject.UseLightWeightDefault; }
            set { _baseObject.UseLightWeightDefault = value; }
        }

        public bool UseSpeedPak
        {
            get { return _baseObject.UseSpeedPak; }
            set { _baseObject.UseSpeedPak = value; }
        }

        public bool ViewOnly
        {
            get { return _baseObject.ViewOnly; }
            set { _baseObject.ViewOnly = value; }
        }

        /// <summary>
        /// Warning codes follow the same unchecked cast as Error, and this setter can likewise
        /// overwrite them.
        /// </summary>
        public swFileLoadWarning_e Warning
        {
            get { return (swFileLoadWarning_e)_baseObject.Warning; }
            set { _baseObject.Warning = (int)value; }
        }
        #endregion Public Properties
    }
}
