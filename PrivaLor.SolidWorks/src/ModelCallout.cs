/*
 * Wraps a SolidWorks callout so that its appearance flags, position, text format and per-row
 * contents can be read and changed through .NET types. Whole-callout settings are properties that
 * forward to the wrapped Callout. Nested SolidWorks objects are wrapped on read and unwrapped
 * through COMObject on write. Row data such as the label, value, text colour and target point is
 * reached through methods that take a row ID, which is passed straight through to the callout's
 * indexed accessors.
 */
namespace PrivaLor.SolidWorks
{
    using Geo.NET.Geometry;
    using global::SolidWorks.Interop.sldworks;
    using global::SolidWorks.Interop.swconst;
    using System.Drawing;

    public class ModelCallout : SolidWorksObject<Callout>
    {
        public ModelCallout(ICallout callout)
            : base((Callout)callout)
        {
        }

        public ModelCallout(Callout callout)
            : base(callout)
        {
        }

        public bool EnablePushPin
        {
            get { return _baseObject.EnablePushPin; }
            set { _baseObject.EnablePushPin = value; }
        }

        public int FontSize
        {
            get { return _baseObject.FontSize; }
            set { _baseObject.FontSize = value; }
        }

        public bool MultipleLeaders
        {
            get { return _baseObject.MultipleLeaders; }
            set { _baseObject.MultipleLeaders = value; }
        }

        public Color OpaqueColour
        {
            // The callout stores the colour as an integer. The getter converts it to a
            // System.Drawing.Color and the setter converts it back, using the FromColorRef and
            // ToColorRef extension helpers.
            get { return _baseObject.OpaqueColor.FromColorRef(); }
            set { _baseObject.OpaqueColor = value.ToColorRef(); }
        }

        public SolidWorksMathPoint Position
        {
            get { 
                var position = _baseObject.Position;

                // Returns null when the callout has no position instead of wrapping a null object.
                // The setter likewise sends null when given null.
                return position == null ? null : new SolidWorksMathPoint(position); 
            }
            set { _baseObject.Position = value?.COMObject; }
        }

        public bool SkipColon
        {
            get { return _baseObject.SkipColon; }
            set { _baseObject.SkipColon = value; }
        }

        public swCalloutTargetStyle_e TargetStyle
        {
            get { return (swCalloutTargetStyle_e)_baseObject.TargetStyle; }
            set { _baseObject.TargetStyle = (int)value; }
        }

        public bool TextBox
        {
            get { return _baseObject.TextBox; }
            set { _baseObject.TextBox = value; }
        }

        public AnnotationTextFormat TextFormat
        {
            get { 
                var format = _baseObject.TextFormat;

                return format == null ? null : new AnnotationTextFormat(format); 
            }
            set { _baseObject.TextFormat = value.COMObject; }
        }

        public string GetLabel(int rowId)
        {
            return _baseObject.get_Label2(rowId);
        }

        public void SetLabel(string label, int rowId)
        {
            // The wrapper takes the label before the row ID, but the underlying set_Label2 call
            // takes the row ID first.
            _baseObject.set_Label2(rowId, label);
        }

        public Color GetTextColour(int rowId)
        {
            return _baseObject.get_TextColor(rowId).FromColorRef();
        }

        public void SetTextColour(Color colour, int rowId)
        {
            _baseObject.set_TextColor(rowId, colour.ToColorRef());
        }

        public string GetValue(int rowId)
        {
            return _baseObject.get_Value(rowId);
        }

        public void SetValue(string value, int rowId)
        {
            _baseObject.set_Value(rowId, value);
        }

        public bool GetValueVisibility(int rowId)
        {
            // The underlying flag records whether the row's value is ignored, so it is negated
            // here: a stored IgnoreValue of false reports the value as visible.
            return !_baseObject.get_IgnoreValue(rowId);
        }

        public void IgnoreValue(bool visible, int rowId)
        {
            _baseObject.set_IgnoreValue(rowId, visible);
        }

        public bool GetValueEditable(int rowId)
        {
            return !_baseObject.get_ValueInactive(rowId);
        }

        public void SetValueEditable(bool editable, int rowId)
        {
            // Editable is the inverse of the underlying ValueInactive flag, so passing true stores
            // false, and GetValueEditable then reads it back as true.
            _baseObject.set_ValueInactive(rowId, !editable);
        }

        public bool Display(bool show)
        {
            return _baseObject.Display(show);
        }

        public Point3D GetTargetPoint(int rowId)
        {
            double x;
            double y;
            double z;

            // The three coordinates come back as separate out parameters and are combined into one
            // Point3D.
            _baseObject.GetTargetPoint(rowId, out x, out y, out z);

            return new Point3D(x, y, z);
        }

        public void SetTargetPoint(int rowId, Point3D point)
        {
            // Unlike the other row setters, this one takes the row ID first. The point is split
            // back into its X, Y and Z components for the call.
            _baseObject.SetTargetPoint(rowId, point.X, point.Y, point.Z);
        }

    }
}
