/*
 * Wraps Visualize render settings as read-write properties and derives the output image path from
 * them. Every property reads and writes the underlying object directly, so the path methods use
 * the current JobName, OutputFolder and ImageFormat at the time of the call.
 */
using SolidWorks.Visualize.Interfaces;
using System;

namespace PrivaLor.SolidWorks.Visualize
{
    public class RenderOptions : SolidWorksObject<IRenderOptions>
    {
        public RenderOptions(IRenderOptions renderOptions) : base(renderOptions) { }

        public bool DenoiserEnabled
        {
            get => _baseObject.DenoiserEnabled;
            set => _baseObject.DenoiserEnabled = value;
        }

        public int FrameCount
        {
            get => _baseObject.FrameCount;
            set => _baseObject.FrameCount = value;
        }

        public int Height
        {
            get => _baseObject.Height;
            set => _baseObject.Height = value;
        }

        public ImageFormat_e ImageFormat
        {
            get => _baseObject.ImageFormat;
            set => _baseObject.ImageFormat = value;
        }

        public bool IncludeAlpha
        {
            get => _baseObject.IncludeAlpha;
            set => _baseObject.IncludeAlpha = value;
        }

        public string JobName
        {
            get => _baseObject.JobName;
            set => _baseObject.JobName = value;
        }

        public long Milliseconds
        {
            get => _baseObject.Milliseconds;
            set => _baseObject.Milliseconds = value;
        }

        public string OutputFolder
        {
            get => _baseObject.OutputFolder;
            set => _baseObject.OutputFolder = value;
        }

        public TerminationMode_e TerminationMode
        {
            get => _baseObject.TerminationMode;
            set => _baseObject.TerminationMode = value;
        }

        public int Width
        {
            get => _baseObject.Width;
            set => _baseObject.Width = value;
        }

        /// <summary>
        /// Joins the parts with backslashes and places the image in a subfolder named after the
        /// job. For example, OutputFolder "renders", JobName "car" and PNG give
        /// "renders\car\car.png".
        /// </summary>
        public string GetImageFilePath()
        {
            return OutputFolder + "\\" + JobName + "\\" + GetImageFileNameWithExtension();
        }

        public string GetImageFileNameWithExtension()
        {
            return JobName + GetImageFileExtension();
        }

        /// <summary>
        /// Only JPG, BMP, TIFF and PNG are mapped, with TIFF using the three-letter ".tif". Any
        /// other format throws NotImplementedException, and so do both path methods, since they
        /// call this one.
        /// </summary>
        public string GetImageFileExtension()
        {
            switch (ImageFormat)
            {
                case ImageFormat_e.JPG:
                    return ".jpg";
                case ImageFormat_e.BMP:
                    return ".bmp";
                case ImageFormat_e.TIFF:
                    return ".tif";
                case ImageFormat_e.PNG:
                    return ".png";
                default: throw new NotImplementedException();
            }
        }
    }
}
