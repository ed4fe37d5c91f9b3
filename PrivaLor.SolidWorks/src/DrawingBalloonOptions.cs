/*
 * Wraps a SolidWorks single-balloon options object, giving typed get and set access to its size,
 * numbering, text, layer and quantity settings. Each property forwards directly to the wrapped
 * BalloonOptions member. Integer-coded fields are converted to swconst enumerations on read and
 * back to integers on write, and nothing is cached in the wrapper.
 */
namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.sldworks;
    using global::SolidWorks.Interop.swconst;

    public class DrawingBalloonOptions : SolidWorksObject<BalloonOptions>
    {
        /// <summary>
        /// The interface argument is cast to the BalloonOptions class before it reaches the base
        /// constructor, which is typed on the class.
        /// </summary>
        public DrawingBalloonOptions(IBalloonOptions options)
            : base((BalloonOptions)options)
        {
        }

        public DrawingBalloonOptions(BalloonOptions options)
            : base(options)
        {
        }

        public double CustomSize
        {
            get { return _baseObject.CustomSize; }
            set { _baseObject.CustomSize = value; }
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
            // No range check is done on the cast, so an integer outside the enumeration's named
            // values is returned as an unnamed enum value.
            get { return (swBalloonItemNumbersOrder_e)_baseObject.ItemOrder; }
            set { _baseObject.ItemOrder = (int)value; }
        }

        public string LayerName
        {
            get { return _baseObject.Layername; }
            set { _baseObject.Layername = value; }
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

        public string QuantityDenotationText
        {
            get { return _baseObject.QuantityDenotationText; }
            set { _baseObject.QuantityDenotationText = value; }
        }

        /// <summary>
        /// QuantityOverride is a flag stored separately from QuantityOverrideValue, and this
        /// wrapper sets each one independently without tying one to the other.
        /// </summary>
        public bool QuantityOverride
        {
            get { return _baseObject.QuantityOverride; }
            set { _baseObject.QuantityOverride = value; }
        }

        public string QuantityOverrideValue
        {
            get { return _baseObject.QuantityOverrideValue; }
            set { _baseObject.QuantityOverrideValue = value; }
        }

        public swBalloonQuantityPlacement_e QuantityPlacement
        {
            // This uses the same unchecked enum conversion as the other integer-coded properties:
            // reads cast the stored int, and writes cast the enum back to int.
            get { return (swBalloonQuantityPlacement_e)_baseObject.QuantityPlacement; }
            set { _baseObject.QuantityPlacement = (int)value; }
        }

        public bool ShowQuantity
        {
            get { return _baseObject.ShowQuantity; }
            set { _baseObject.ShowQuantity = value; }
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
