using System.Collections.Generic;
using Geo.NET;
using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// A SolidWorks sketch text object
    /// </summary>
    public class ModelSketchText : SolidWorksObject<SketchText>
    {
        /// <summary>
        /// Create a new <see cref="ModelSketchText"/> given a COM interface
        /// </summary>
        /// <param name="sketchText">The <see cref="ISketchText"/> to convert</param>
        public ModelSketchText(ISketchText sketchText) : base((SketchText) sketchText)
        {
            //Just a wrapper
        }

        /// <summary>
        /// Create a new <see cref="ModelSketchText"/> given a COM interface
        /// </summary>
        /// <param name="sketchText">The <see cref="SketchText"/> to convert</param>
        public ModelSketchText(SketchText sketchText) : base(sketchText)
        {
            //Just a wrapper
        }

        /// <summary>
        /// Gets or sets the text of the <see cref="ModelSketchText"/>
        /// </summary>
        public string Text
        {
            get => _baseObject.Text;
            set => _baseObject.Text = value;
        }

        /// <summary>
        /// Gets or sets if the <see cref="ModelSketchText"/> should use the document text format
        /// </summary>
        public bool UseDocumentTextFormat
        {
            get => _baseObject.GetUseDocTextFormat();
            // Setting true applies the document format; setting false passes a null format and
            // leaves the result of the API call to decide what happens.
            set => _baseObject.SetTextFormat(value, null);
        }

        /// <summary>
        /// Gets the coordinates of the <see cref="ModelSketchText"/> in the body of the text in the current Part, assembly, or drawing coordinate system
        /// </summary>
        public Point3D GetCoordinates() => Point3D.FromArray((double[]) _baseObject.GetCoordinates());

        /// <summary>
        /// Returns a list of edges for each character in the text based on the current text format for the sketch text in this <see cref="ModelSketchText"/>
        /// </summary>
        public List<FaceEdge> GetEdges() => ((object[]) _baseObject.GetEdges2()).GetArrayAsList<global::SolidWorks.Interop.sldworks.Edge, FaceEdge>();

        /// <summary>
        /// Gets the text format of the <see cref="ModelSketchText"/> if it uses custom text formatting
        /// </summary>
        /// <returns>If the text has a different text format than the document, returns that custom text format. Otherwise, returns <see langword="null"/></returns>
        public AnnotationTextFormat GetTextFormat()
        {
            // A null or non-TextFormat result means the text uses the document format, so null is
            // returned.
            if (_baseObject.GetTextFormat() is TextFormat textFormat)
            {
                return new AnnotationTextFormat(textFormat);
            }

            return null;
        }

        /// <summary>
        /// Sets the coordinates for the <see cref="ModelSketchText"/>
        /// </summary>
        /// <param name="position">The new position of the <see cref="ModelSketchText"/></param>
        /// <returns><see langword="True"/> if the position was successfully changed, <see langword="false"/> otherwise</returns>
        public bool SetCoordinates(Point3D position) => _baseObject.SetCoordinates(position.X, position.Y, position.Z);

        /// <summary>
        /// Sets the <see cref="ModelSketchText"/>' text format
        /// </summary>
        /// <param name="textFormat">The custom text format to apply to the <see cref="ModelSketchText"/> (can be <see langword="null" /> to reset to default document text format)</param>
        /// <returns><see langword="True"/> if the text format was correctly applied, <see langword="false"/> otherwise</returns>
        public bool SetTextFormat(AnnotationTextFormat textFormat) => _baseObject.SetTextFormat(textFormat == null, textFormat?.COMObject);
    }
}
