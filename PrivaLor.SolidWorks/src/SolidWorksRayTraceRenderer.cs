/*
 * Wraps a SolidWorks ray-trace renderer and its options object. The renderer exposes the options
 * through a wrapper created on first read and cached in a field, so repeated reads share one
 * SolidWorksRayTraceRendererOptions instance. Rendering to a file and closing are forwarded as
 * plain calls that return the COM success flag. The options wrapper converts the enum-typed
 * settings to and from the integers the COM object stores, and passes sizes and flags straight
 * through.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksRayTraceRenderer : SolidWorksObject<RayTraceRenderer>
    {
        public SolidWorksRayTraceRenderer(IRayTraceRenderer rayTraceRenderer) : base((RayTraceRenderer)rayTraceRenderer) { }
        public SolidWorksRayTraceRenderer(RayTraceRenderer rayTraceRenderer) : base(rayTraceRenderer) { }

        /// <summary>
        /// Null until RayTraceRendererOptions is first read; after that the cached wrapper is
        /// returned without asking the COM object again.
        /// </summary>
        private SolidWorksRayTraceRendererOptions _rayTraceRendererOptions;

        #region Props

        /// <summary>
        /// Gets the render options
        /// </summary>
        public SolidWorksRayTraceRendererOptions RayTraceRendererOptions
        { get { return _rayTraceRendererOptions ?? (_rayTraceRendererOptions = new SolidWorksRayTraceRendererOptions(_baseObject.RayTraceRendererOptions)); } }
        #endregion

        #region Methods

        public bool CloseRayTraceRender()
        {
            // Forwards directly and returns the COM result flag unchanged.
            return _baseObject.CloseRayTraceRender();
        }

        /// <summary>
        /// Width and height default to 0 and are passed through as given; this wrapper applies no
        /// fallback of its own for zero.
        /// </summary>
        public bool RenderToFile(string filePath, int width = 0, int height = 0)
        {
            return _baseObject.RenderToFile(filePath, width, height);
        }
        #endregion
    }

    /// <summary>
    /// Every property reads or writes the COM options object on each access; this wrapper stores
    /// nothing itself.
    /// </summary>
    public class SolidWorksRayTraceRendererOptions : SolidWorksObject<RayTraceRendererOptions>
    {
        public SolidWorksRayTraceRendererOptions(IRayTraceRendererOptions rayTraceRendererOptions) : base((RayTraceRendererOptions)rayTraceRendererOptions) { }
        public SolidWorksRayTraceRendererOptions(RayTraceRendererOptions rayTraceRendererOptions) : base(rayTraceRendererOptions) { }

        #region Props

        /// <summary>
        /// Image format
        /// </summary>
        public swRayTraceRenderImageFormat_e ImageFormat
        {
            // The int is cast to the enum without validation, so an unrecognized value from the
            // COM object comes back as an unnamed enum value rather than an error.
            get { return (swRayTraceRenderImageFormat_e)_baseObject.ImageFormat; }
            // Any enum value, including one outside the defined members, is written as its
            // underlying int.
            set { _baseObject.ImageFormat = (int)value; }
        }

        /// <summary>
        /// Height of the image in pixels
        /// </summary>
        public int ImageHeight
        {
            // Pixel sizes pass through unchecked in both directions; zero or negative values are
            // not rejected here.
            get { return _baseObject.ImageHeight; }
            set { _baseObject.ImageHeight = value; }
        }

        /// <summary>
        /// Width of the image in pixels
        /// </summary>
        public int ImageWidth
        {
            get { return _baseObject.ImageWidth; }
            set { _baseObject.ImageWidth = value; }
        }

        /// <summary>
        /// Image rendering type: Global illumination or Light Only
        /// </summary>
        public swRayTraceRenderingType_e RenderType
        {
            // Same unchecked int-to-enum conversion as ImageFormat.
            get { return (swRayTraceRenderingType_e)_baseObject.RenderType; }
            set { _baseObject.RenderType = (int)value; }
        }

        /// <summary>
        /// Final render quality
        /// </summary>
        public swRayTraceRenderQuality_e FinalRenderQuality
        {
            get { return (swRayTraceRenderQuality_e)_baseObject.FinalRenderQuality; }
            set { _baseObject.FinalRenderQuality = (int)value; }
        }

        /// <summary>
        /// Preview render quality
        /// </summary>
        public swRayTraceRenderQuality_e PreviewRenderQuality
        {
            get { return (swRayTraceRenderQuality_e)_baseObject.PreviewRenderQuality; }
            set { _baseObject.PreviewRenderQuality = (int)value; }
        }

        /// <summary>
        /// Include annotations in the rendering
        /// </summary>
        public bool IncludeAnnotationsInRendering
        {
            get { return _baseObject.IncludeAnnotationsInRendering; }
            // Written straight to the COM object, with no local copy kept.
            set { _baseObject.IncludeAnnotationsInRendering = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Updates the graphics window
        /// </summary>
        public void UpdateGraphics()
        {
            // Takes no arguments and changes no state in this wrapper; it forwards directly to the
            // COM options object.
            _baseObject.UpdateGraphics();
        }
        #endregion
    }
}
