using Geo.NET.Units;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents an instance of a sketch block.
    /// </summary>
    public class ModelSketchBlockInstance : SolidWorksObject<SketchBlockInstance>
    {
        /// <summary>
        /// Represents an instance of a sketch block.
        /// </summary>
        /// <param name="sketchBlockInstance">The <see cref="ISketchBlockInstance"/> base object.</param>
        /// <exception cref="System.ArgumentNullException"/>
        public ModelSketchBlockInstance(ISketchBlockInstance sketchBlockInstance) : base((SketchBlockInstance)sketchBlockInstance) { }

        /// <summary>
        /// Represents an instance of a sketch block.
        /// </summary>
        /// <param name="sketchBlockInstance">The <see cref="SketchBlockInstance"/> base object.</param>
        /// <exception cref="System.ArgumentNullException"/>
        public ModelSketchBlockInstance(SketchBlockInstance sketchBlockInstance) : base(sketchBlockInstance) { }

        #region Properties

        /// <summary>
        /// Gets or sets the rotation angle of a sketch block instance.
        /// </summary>
        public Angle Angle
        {
            // Converts between the COM double and Angle through explicit casts in both directions,
            // so the units depend on those casts.
            get => (Angle)_baseObject.Angle;
            set => _baseObject.Angle = (double)value;
        }

        /// <summary>
        /// Gets the transform from the sketch block to the sketch block instance.
        /// </summary>
        public SolidWorksMathTransform BlockToSketchTransform => new SolidWorksMathTransform(_baseObject.BlockToSketchTransform);

        /// <summary>
        /// Gets or sets the definition for this sketch block instance.
        /// </summary>
        public ModelSketchBlockDefinition Definition
        {
            // A null COM definition reaches the wrapper constructor, which throws
            // ArgumentNullException.
            get => new ModelSketchBlockDefinition(_baseObject.Definition);
            set => _baseObject.Definition = value.COMObject;
        }

        /// <summary>
        /// Gets the dimension display in the sketch block instance.
        /// </summary>
        public bool DimensionDisplay => _baseObject.DimensionDisplay;

        /// <summary>
        /// Gets or sets the x, y, and z components of the sketch block instance insertion point.
        /// </summary>
        public SolidWorksMathPoint InstancePosition
        {
            // Returns a fresh wrapper each time; changes to it take effect only once it is
            // assigned back.
            get => new SolidWorksMathPoint(_baseObject.InstancePosition);
            set => _baseObject.InstancePosition = value.COMObject;
        }

        /// <summary>
        /// Gets or sets the layer name applied to a sketch block instance.
        /// </summary>
        public string Layer
        {
            get => _baseObject.Layer;
            set => _baseObject.Layer = value;
        }

        /// <summary>
        /// Gets or sets the locked state of the sketch block's angle.
        /// </summary>
        public bool LockAngle
        {
            get => _baseObject.LockAngle;
            set => _baseObject.LockAngle = value;
        }  
        
        /// <summary>
        /// Gets or sets the name of the sketch block instance.
        /// </summary>
        public string Name
        {
            get => _baseObject.Name;
            set => _baseObject.Name = value;
        }

        /// <summary>
        /// Gets or sets the scale of the sketch block instance.
        /// </summary>
        public double Scale
        {
            // Maps to the COM Scale2 member, not Scale.
            get => _baseObject.Scale2;
            set => _baseObject.Scale2 = value;
        }

        /// <summary>
        /// Gets or sets how text is displayed in the <see cref="ModelSketchBlockInstance"/>.
        /// </summary>
        public swBlockInstanceTextDisplay_e TextDisplay
        {
            // The COM property is an int; the casts in both directions do not check the value
            // against the enum.
            get => (swBlockInstanceTextDisplay_e)_baseObject.TextDisplay;
            set => _baseObject.TextDisplay = (int)value;
        }
        /// <summary>
        /// Gets or sets the visibility of the sketch block instance.
        /// </summary>
        public swAnnotationVisibilityState_e Visible
        {
            // Visible is a swAnnotationVisibilityState_e, not a bool, and an unknown int still
            // casts to it.
            get => (swAnnotationVisibilityState_e)_baseObject.Visible;
            set => _baseObject.Visible = (int)value;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the count of the attribute instances in the sketch block instance.
        /// </summary>
        public int GetAttributeCount()
        {
            return _baseObject.GetAttributeCount();
        }

        /// <summary>
        /// Gets the attribute instances in the sketch block instance.
        /// </summary>
        public List<ModelNote> GetAttributes()
        {
            // The attributes are Note objects on the COM side, so they are returned wrapped as
            // ModelNote.
            return Helpers.GetArrayAsList<Note, ModelNote>(_baseObject.GetAttributes() as System.Array);
        }

        /// <summary>
        /// Gets the value of the <see cref="ModelSketchBlockInstance"/> attribute with the specified name.
        /// </summary>
        /// <param name="tagName">The attribute name.</param>
        public string GetAttributeValue(string tagName)
        {
            return _baseObject.GetAttributeValue(tagName);
        }

        /// <summary>
        /// Gets the arrowhead style of the sketch block leader.
        /// </summary>
        public swArrowStyle_e GetArrowHeadStyle()
        {
            return (swArrowStyle_e)_baseObject.GetArrowHeadStyle();
        }

        /// <summary>
        /// Gets the style of the sketch block leader.
        /// </summary>
        public swLeaderStyle_e GetLeaderStyle()
        {
            return (swLeaderStyle_e)_baseObject.GetLeaderStyle();
        }

        /// <summary>
        /// Gets the <see cref="ModelSketch"/> belonging to the sketch block instance.
        /// </summary>
        public ModelSketch GetSketch()
        {
            return Helpers.GetObject<Sketch, ModelSketch>(_baseObject.GetSketch());
        }

        /// <summary>
        /// Selects the sketch block instance.
        /// </summary>
        /// <param name="append"> 
        /// <c>true</c> if appending selection, <c>false</c> if the existing selection is cleared before this sketch block instance is selected.
        /// </param>
        /// <param name="selectData">The <see cref="ModelSelectData"/> object specifying parameters pertaining to the selection of the sketch block instance.</param>
        public bool Select(bool append, ModelSelectData selectData = null)
        {
            // A null selectData is passed to COM as null, which leaves the default selection
            // parameters in place.
            return _baseObject.Select(append, selectData?.COMObject);
        }

        /// <summary>
        /// Sets the value of the <see cref="ModelSketchBlockInstance"/> attribute with the specified name.
        /// </summary>
        /// <param name="tagName">The attribute name.</param>
        /// <param name="value">The value to set the attribute to.</param>
        public bool SetAttributeValue(string tagName, string value)
        {
            return _baseObject.SetAttributeValue(tagName, value);
        }
        
        /// <summary>
        /// Sets the style of the leader and arrowhead for the <see cref="ModelSketchBlockInstance"/>.
        /// </summary>
        /// <param name="leaderStyle">The leader style.</param>
        /// <param name="arrowStyle">The arrowhead style.</param>
        public bool SetLeader(swLeaderStyle_e leaderStyle, swArrowStyle_e arrowStyle)
        {
            return _baseObject.SetLeader((int)leaderStyle, (int)arrowStyle);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets a string representation of the <see cref="ModelSketchBlockInstance"/> object.
        /// </summary>
        public override string ToString()
        {
            // Name is not null-checked, so this can return null.
            return Name;
        }

        #endregion
    }
}
