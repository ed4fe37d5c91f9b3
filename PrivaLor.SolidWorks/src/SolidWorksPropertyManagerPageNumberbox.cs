/*
 * Wraps a PropertyManager page number box, forwarding value, text, style, list items, range and
 * slider settings to the interop object. The four Displayed unit properties all read and write the
 * same DisplayedUnit integer. They differ only in which enum they cast it to, so the caller has to
 * pick the one that matches the kind of unit the box shows.
 */
namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.sldworks;
    using global::SolidWorks.Interop.swconst;
    using System.Linq;

    public class SolidWorksPropertyManagerPageNumberbox : SolidWorksObject<PropertyManagerPageNumberbox>
    {
        public SolidWorksPropertyManagerPageNumberbox(IPropertyManagerPageNumberbox numberbox) : base((PropertyManagerPageNumberbox)numberbox) { }
        public SolidWorksPropertyManagerPageNumberbox(PropertyManagerPageNumberbox numberbox) : base(numberbox) { }

        public SolidWorksPropertyManagerPageControl Control => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject);

        #region Properties
        public short CurrentSelection
        {
            get => _baseObject.CurrentSelection;
            set => _baseObject.CurrentSelection = value;
        }

        /// <summary>
        /// Setting one unit property and reading another reinterprets the same integer. For
        /// example, storing a length unit and then reading DisplayedAngleUnit casts that length
        /// value into the angle enum.
        /// </summary>
        public swAngleUnit_e DisplayedAngleUnit 
        {
            get => (swAngleUnit_e)_baseObject.DisplayedUnit;
            set => _baseObject.DisplayedUnit = (int)value;
        }

        public swUnitsForce_e DisplayedForceUnit
        {
            get => (swUnitsForce_e)_baseObject.DisplayedUnit;
            set => _baseObject.DisplayedUnit = (int)value;
        }

        public swLengthUnit_e DisplayedLengthUnit
        {
            get => (swLengthUnit_e)_baseObject.DisplayedUnit;
            set => _baseObject.DisplayedUnit = (int)value;
        }

        public swUnitsTimeUnit_e DisplayedTimeUnit
        {
            get => (swUnitsTimeUnit_e)_baseObject.DisplayedUnit;
            set => _baseObject.DisplayedUnit = (int)value;
        }

        public short Height 
        {
            get => _baseObject.Height;
            set => _baseObject.Height = value;
        }

        public swPropMgrPageNumberBoxStyle_e Style
        {
            get => (swPropMgrPageNumberBoxStyle_e)_baseObject.Style;
            set => _baseObject.Style = (int)value;
        }

        /// <summary>
        /// Only a getter is provided.
        /// </summary>
        public string Text => _baseObject.Text;

        public double Value
        {
            get => _baseObject.Value;
            set => _baseObject.Value = value;
        }
        #endregion

        #region Methods
        public string GetItemText(short index) => _baseObject.get_ItemText(index);

        public void AddItems(System.Collections.Generic.IEnumerable<string> items) => _baseObject.AddItems(items.ToArray());

        public void Clear() => _baseObject.Clear();

        public short DeleteItem(short index) => _baseObject.DeleteItem(index);

        public short InsertItem(short position, string text) => _baseObject.InsertItem(position, text);

        /// <summary>
        /// Forwards to the interop SetRange2 with the arguments in the same order, passing the
        /// units enum as its int. The minimum, maximum and the three increments go through
        /// unchanged and are not checked here.
        /// </summary>
        public void SetRange(swNumberboxUnitType_e units, double minimum, double maximum, bool inclusive, double increment, double fastIncrement, double slowIncrement) => _baseObject.SetRange2((int)units, minimum, maximum, inclusive, increment, fastIncrement, slowIncrement);

        /// <summary>
        /// Both counts go to the interop call unchanged.
        /// </summary>
        public void SetSliderParameters(int positionCount, int divisionCount) => _baseObject.SetSliderParameters(positionCount, divisionCount);
        #endregion
    }
}
