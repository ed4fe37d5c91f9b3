using System;
using System.Collections.Generic;
using System.Linq;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Exposes methods to manage how dimensions are displayed in drawing views
    /// </summary>
    public class ModelDisplayDimension : SolidWorksObject<DisplayDimension>
    {
        /*************** constructors ********************/

        public ModelDisplayDimension(IDisplayDimension displayDimension) : base((DisplayDimension)displayDimension)
        {
        }

        /// <summary>
        /// Both constructors wrap the same object; the interface overload only casts.
        /// </summary>
        public ModelDisplayDimension(DisplayDimension displayDimension) : base(displayDimension)
        {
        }


        /************** public properties *********************/

        /// <summary>
        /// Gets or sets a value indicating whether the dimension is marked for drawing.
        /// </summary>
        public bool MarkedForDrawing
        {
            get => _baseObject.MarkedForDrawing;
            set => _baseObject.MarkedForDrawing = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the dimension is a SmartWitness witness line dimension.
        /// </summary>
        public bool SmartWitness
        {
            get => _baseObject.SmartWitness;
            set => _baseObject.SmartWitness = value;
        }


        /// <summary>
        /// Gets the type of DisplayDimension object.
        /// </summary>
        public swDimensionType_e Type => (swDimensionType_e)_baseObject.Type2;


        /// <summary>
        /// Gets or sets a dimension's Display as chain state.
        /// </summary>
        public bool DisplayAsChain
        {
            get => _baseObject.DisplayAsChain;
            set => _baseObject.DisplayAsChain = value;
        }

        /// <summary>
        /// Gets or sets whether to offset the dimension text.
        /// </summary>
        public bool OffsetText
        {
            get => _baseObject.OffsetText;
            set => _baseObject.OffsetText = value;
        }



        /********************** public methods *******************/

        /// <summary>
        /// Gets the dimension annotation of the display dimension
        /// </summary>
        /// <returns>A new ModelAnnotation that represents the annotation associated with the dimension</returns>
        public ModelAnnotation GetAnnotation()
        {
            // A null or non-Annotation result becomes null rather than an invalid wrapper.
            return (_baseObject.GetAnnotation() as Annotation) is Annotation a ? new ModelAnnotation(a) : null;
        }

        /// <summary>
        /// Gets the dimension associated with the display dimension
        /// </summary>
        /// <returns>A new ModelDimension that represents the dimension</returns>
        public ModelDimension GetDimension()
        {
            // A chamfer display dimension has two dimensions, so this returns null for it; use
            // GetChamferDimensions instead.
            return Type == swDimensionType_e.swChamferDimension ? null:
                new ModelDimension(_baseObject.GetDimension2(0));
        }

        /// <summary>
        /// Gets the dimensions associated with a chamfer display dimension
        /// </summary>
        /// <returns>List(Of ModelDimension) for each dimension associated with the chamfer display dimension</returns>
        public List<ModelDimension> GetChamferDimensions()
        {
            // Non-chamfer dimensions give an empty list, never null.
            if (Type != swDimensionType_e.swChamferDimension)
                return new List<ModelDimension>();

            // A chamfer has exactly two dimensions, at indices 0 and 1; both are wrapped in that
            // order.
            var dims = new List<IDimension>
            {
                _baseObject.GetDimension2(0),
                _baseObject.GetDimension2(1)
            };

            return dims.Select(d =>  new ModelDimension(d)).ToList();
        }

        /// <summary>
        /// Gets whether to display the dimension as the supplemental angle
        /// For swAngularDimension objects only.
        /// </summary>
        /// <returns>True if displayed as the supplemental angle, false otherwise</returns>
        public bool SupplementaryAngle()
        {
            return _baseObject.SupplementaryAngle();
        }

        /// <summary>
        /// Gets whether to display the dimension as the explementary angle
        /// For swAngularDimension objects only.
        /// </summary>
        /// <returns>True if displayed as the explementary angle, false otherwise</returns>
        public bool ExplementaryAngle()
        {
            return _baseObject.ExplementaryAngle();
        }

        /// <summary>
        /// Gets whether to display the dimension as the vertically opposite angle.
        /// For swAngularDimension objects only.
        /// </summary>
        /// <returns>True if displayed as the vertically opposite angle, false otherwise</returns>
        public bool VerticallyOppositeAngle()
        {
            return _baseObject.VerticallyOppositeAngle();
        }


        /// <summary>
        /// Overrides the NominalValue value of a dimension with the value provided
        /// </summary>
        /// <param name="overrideState">False to revert to the dimension's true value</param>
        /// <param name="value">Value of the dimension</param>
        /// <returns>True if successfull, false otherwise</returns>
        public bool SetOverride(bool overrideState, double value)
        {
            // Passing false reverts to the true value, and the value argument is then still
            // required by the call.
            return _baseObject.SetOverride(overrideState, value);
        }
    }
}
