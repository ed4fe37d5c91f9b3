// Stand-in for the eDrawings API (the EModelView ActiveX viewer interop). eDrawings is a viewer of its
// own, not rebuilt here: this holds only the members SolidQueue calls, so the code that hosts the
// viewer compiles. Nothing implements the interface; where eDrawings is not installed,
// DynamicInterop reports the interop as unavailable and the viewer is never created.
namespace EModelView
{
    /// <summary>Raised when a document finished loading.</summary>
    public delegate void _IEModelViewControlEvents_OnFinishedLoadingDocumentEventHandler(string FileName);

    /// <summary>Raised when a document failed to load.</summary>
    public delegate void _IEModelViewControlEvents_OnFailedLoadingDocumentEventHandler(string FileName, int ErrorCode, string ErrorString);

    /// <summary>Raised when the active document was saved.</summary>
    public delegate void _IEModelViewControlEvents_OnFinishedSavingDocumentEventHandler();

    /// <summary>Raised when saving the active document failed.</summary>
    public delegate void _IEModelViewControlEvents_OnFailedSavingDocumentEventHandler(string FileName, int ErrorCode, string ErrorString);

    /// <summary>The eDrawings viewer control (an ActiveX control in eDrawings).</summary>
    public interface EModelViewControl
    {
        void OpenDoc(string FileName, bool IsTemp, bool ShouldCheckReadOnly, bool ShouldShowNoSavePrompt, string CommandString);

        void CloseActiveDoc(string CommandString);

        void Save(string FileName, bool AllowOverwrite, string CommandString);

        event _IEModelViewControlEvents_OnFinishedLoadingDocumentEventHandler OnFinishedLoadingDocument;

        event _IEModelViewControlEvents_OnFailedLoadingDocumentEventHandler OnFailedLoadingDocument;

        event _IEModelViewControlEvents_OnFinishedSavingDocumentEventHandler OnFinishedSavingDocument;

        event _IEModelViewControlEvents_OnFailedSavingDocumentEventHandler OnFailedSavingDocument;
    }
}
