// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the SolidWorks Visualize add-in interfaces.
// Only the members that PrivaLor.SolidWorks calls; coclass names are interfaces deriving from their
// I-form, and versioned interfaces derive from the version before them.
namespace SolidWorks.Visualize.Interfaces
{
    public interface IRenderNotificationHandler
    {
    }

    public interface IRenderOptions
    {
        bool DenoiserEnabled { get; set; }
        int FrameCount { get; set; }
        int Height { get; set; }
        ImageFormat_e ImageFormat { get; set; }
        bool IncludeAlpha { get; set; }
        string JobName { get; set; }
        long Milliseconds { get; set; }
        string OutputFolder { get; set; }
        TerminationMode_e TerminationMode { get; set; }
        int Width { get; set; }
    }

    public interface IVisualizeAddin
    {
        IVisualizeAddinManager GetAddinManager();
    }

    public interface IVisualizeAddinManager
    {
        bool Render();
        IRenderOptions RenderOptions { get; }
        bool StartRender(IRenderNotificationHandler renderNotificationHandler);
    }

    public enum ImageFormat_e
    {
        JPG = 1,
        BMP = 2,
        TIFF = 3,
        PNG = 4,
    }

    public enum TerminationMode_e
    {
    }
}
