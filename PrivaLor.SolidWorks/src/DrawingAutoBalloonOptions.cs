/*
 * Exposes a SolidWorks auto-balloon options object as typed .NET properties. Each property reads
 * or writes the same-named member of the wrapped object held by the SolidWorksObject base class.
 * Integer-coded settings are converted to and from swconst enumerations, and the first-item
 * setting is wrapped as an AssemblyComponent. The wrapper keeps no state of its own, so every read
 * reflects the current value on the underlying options object and every write goes straight to it.
 */
namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.sldworks;
    using global::SolidWorks.Interop.swconst;

    public class DrawingAutoBalloonOptions : SolidWorksObject<AutoBalloonOptions>
    {
        /// <summary>
        /// Accepts the interface type and casts it to the AutoBalloonOptions class that the base
        /// class is typed on, so callers holding either form can build the wrapper.
        /// </summary>
        public DrawingAutoBalloonOptions(IAutoBalloonOptions options)
            : base((AutoBalloonOptions)options)
        {
        }

        public DrawingAutoBalloonOptions(AutoBalloonOptions options)
            : base(options)
        {
        }

        public double CustomSize
        {
            get { return _baseObject.CustomSize; }
            set { _baseObject.CustomSize = value; }
        }

        public swEditBalloonOption_e EditBalloonOption
        {
            // The stored integer is cast to the enumeration without validation, so a value with no
            // named member comes back as a bare numeric enum value. The setter sends the enum's
            // underlying integer back unchanged.
            get { return (swEditBalloonOption_e)_baseObject.EditBalloonOption; }
            set { _baseObject.EditBalloonOption = (int)value; }
        }

        public bool EditBalloons
        {
            get { return _baseObject.EditBalloons; }
            set { _baseObject.EditBalloons = value; }
        }

        public AssemblyComponent FirstItem
        {
            get {
                // The as-cast yields null both when no first item is set and when the stored
                // object is not an IComponent2, and in either case the getter returns null instead
                // of a wrapper.
                var component = _baseObject.FirstItem as IComponent2;

                return component == null ? null : new AssemblyComponent(component);
            }
            // A null component is passed through as null rather than dereferenced, so assigning
            // null writes null to FirstItem.
            set { _baseObject.FirstItem = value?.COMObject; }
        }

        public bool IgnoreMultiple
        {
            get { return _baseObject.IgnoreMultiple; }
            set { _baseObject.IgnoreMultiple = value; }
        }

        public bool InsertMagneticLine
        {
            get { return _baseObject.InsertMagneticLine; }
            set { _baseObject.InsertMagneticLine = value; }
        }

        public int ItemNumberIncrement
        {
            get { return _baseObject.ItemNumberIncrement; }
            set { _baseObject.ItemNumberIncrement = value; }
        }

        public int ItemNumberStart
        {
            get { return _baseObject.ItemNumberStart; }
            set { _baseObject.ItemNumberStart = value; }
        }

        public swBalloonItemNumbersOrder_e ItemOrder
        {
            get { return (swBalloonItemNumbersOrder_e)_baseObject.ItemOrder; }
            set { _baseObject.ItemOrder = (int)value; }
        }

        public string LayerName
        {
            // The wrapped member is spelled Layername, and this property only gives it a different
            // name.
            get { return _baseObject.Layername; }
            set { _baseObject.Layername = value; }
        }

        public swBalloonLayoutType_e Layout
        {
            get { return (swBalloonLayoutType_e)_baseObject.Layout; }
            set { _baseObject.Layout = (int)value; }
        }

        public bool LeaderAttachmentToFaces
        {
            get { return _baseObject.LeaderAttachmentToFaces; }
            set { _baseObject.LeaderAttachmentToFaces = value; }
        }

        public string LowerText
        {
            get { return _baseObject.LowerText; }
            set { _baseObject.LowerText = value; }
        }

        public swBalloonTextContent_e LowerTextContent
        {
            get { return (swBalloonTextContent_e)_baseObject.LowerTextContent; }
            set { _baseObject.LowerTextContent = (int)value; }
        }

        public bool ReverseDirection
        {
            get { return _baseObject.ReverseDirection; }
            set { _baseObject.ReverseDirection = value; }
        }

        public swBalloonFit_e Size
        {
            get { return (swBalloonFit_e)_baseObject.Size; }
            set { _baseObject.Size = (int)value; }
        }

        public swBalloonStyle_e Style
        {
            get { return (swBalloonStyle_e)_baseObject.Style; }
            set { _baseObject.Style = (int)value; }
        }

        public string UpperText
        {
            get { return _baseObject.UpperText; }
            set { _baseObject.UpperText = value; }
        }

        public swBalloonTextContent_e UpperTextContent
        {
            get { return (swBalloonTextContent_e)_baseObject.UpperTextContent; }
            set { _baseObject.UpperTextContent = (int)value; }
        }
    }
}
