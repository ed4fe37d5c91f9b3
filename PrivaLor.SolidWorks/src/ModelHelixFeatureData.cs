/*
 * Wraps SolidWorks helix feature data, passing its settings through and rebuilding a geometric
 * Helix from them. StartingAngle and TaperAngle convert between the stored radians and Angle
 * values. GetHelix finds the helix's single sketch sub-feature and uses that sketch's one
 * non-construction arc as the base circle. It maps the arc's center and a start point from sketch
 * space to model space, then picks a Helix constructor from DefinedBy. Tapered or variable-pitch
 * helices, and sketches it cannot reduce to one arc, give null.
 */
using System;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    using Geo.NET;
    using Geo.NET.Geometry;
    using Geo.NET.Units;
    using global::SolidWorks.Interop.swconst;
    using global::SolidWorks.Interop.sldworks;

    public class ModelHelixFeatureData : SolidWorksObject<HelixFeatureData>
    {

        // --------------------------------------------------------------
        // Constructors

        public ModelHelixFeatureData(IHelixFeatureData helixFeatureData)
            : base((HelixFeatureData)helixFeatureData)
        {
        }

        public ModelHelixFeatureData(HelixFeatureData helixFeatureData)
            : base(helixFeatureData)
        {
        }

        // --------------------------------------------------------------
        // Properties

        public bool Clockwise
        {
            get { return this._baseObject.Clockwise; }
            set { this._baseObject.Clockwise = value; }
        }

        public swHelixDefinedBy_e DefinedBy
        {
            get { return (swHelixDefinedBy_e)(this._baseObject.DefinedBy); }
            set { this._baseObject.DefinedBy = (int)value; }
        }

        public double Height
        {
            get { return this._baseObject.Height; }
            set { this._baseObject.Height = value; }
        }
        
        public double Pitch
        {
            get { return this._baseObject.Pitch; }
            set { this._baseObject.Pitch = value; }
        }

        public int PitchCount
        {
            get { return this._baseObject.PitchCount; }
        }

        public bool ReverseDirection
        {
            get { return this._baseObject.ReverseDirection; }
            set { this._baseObject.ReverseDirection = value; }
        }
        
        public double Revolution
        {
            get { return this._baseObject.Revolution; }
            set { this._baseObject.Revolution = value; }
        }

        public Angle StartingAngle
        {
            // SolidWorks stores the angle in radians, so the getter wraps it and the setter
            // unwraps Radians.
            get { return Angle.FromRadians(this._baseObject.StartingAngle); }
            set { this._baseObject.StartingAngle = value.Radians; }
        }
        
        public bool Taper
        {
            get { return this._baseObject.Taper; }
            set { this._baseObject.Taper = value; }
        }

        public Angle TaperAngle
        {
            get { return Angle.FromRadians(this._baseObject.TaperAngle); }
            set { this._baseObject.TaperAngle = value.Radians; }
        }

        public bool TaperOutward
        {
            get { return this._baseObject.TaperOutward; }
            set { this._baseObject.TaperOutward = value; }
        }

        public bool VariablePitch
        {
            get { return this._baseObject.VariablePitch; }
            set { this._baseObject.VariablePitch = value; }
        }
        
        // --------------------------------------------------------------
        // Methods

        public Helix? GetHelix(ModelFeature helixFeature)
        {
            // A null feature throws here, so a null return from this method only ever means the
            // helix could not be described.
            if (helixFeature == null)
            {
                throw new ArgumentNullException(nameof(helixFeature));
            }
            
            // Only an untapered, constant-pitch helix is rebuilt; the sketch is not read in the
            // other cases.
            if (this.Taper || this.VariablePitch)
            {
                return null;
            }

            // Sub-features are reduced to those whose specific feature is a Sketch. Zero sketches
            // or more than one gives null.
            var sketches = helixFeature.GetSubFeatures()
                .Select(f => f.GetSpecificFeature<Sketch, ModelSketch>()).Where(s => s != null).ToList();
            if (sketches.Count != 1)
            {
                return null;
            }
            var sketch = sketches.Single();

            var segments = sketch.GetAllSketchSegments();
            // Exactly one arc that is not construction geometry must exist; construction arcs are
            // ignored, and any other count gives null.
            if (segments.Count(s => !s.ConstructionGeometry && s.Type == swSketchSegments_e.swSketchARC) != 1)
            {
                return null;
            }
            var arc = segments.Single(s => !s.ConstructionGeometry && s.Type == swSketchSegments_e.swSketchARC).AsSketchArc();

            var center = arc.GetCenterPoint().Point;
            // Inverting the model-to-sketch transform gives the sketch's frame in model
            // coordinates, which maps sketch points into the model.
            var ucs = sketch.ModelToSketchTransform.Inverse().CoordinateSystem;
            center = ucs.Transform(center);
            // The start is taken at StartingAngle minus a quarter turn, so a StartingAngle of 90°
            // reads the circle point at 0°. It is placed at z = 0 in the sketch plane before
            // mapping.
            var start = ucs.Transform(arc.GetCircle2D(false).PointFromAngle(this.StartingAngle - Angle.QuarterRotation).ToPoint3D(0));
            // The axis is the sketch normal, flipped when ReverseDirection is set.
            var axis = ucs.ZAxis;
            if (this.ReverseDirection)
            {
                axis = axis.Invert();
            }
            var rotDir = this.Clockwise ? RotationDirectionE.Clockwise : RotationDirectionE.CounterClockwise;

            // The argument order selects the Helix overload for the two defining quantities; other
            // DefinedBy values give null.
            switch (this.DefinedBy)
            {
                case swHelixDefinedBy_e.swHelixDefinedBy_PitchAndRevolution: return new Helix(center, axis, start, this.Pitch, this.Revolution, rotDir);
                case swHelixDefinedBy_e.swHelixDefinedBy_HeightAndRevolution: return new Helix(center, axis, start, this.Revolution, rotDir, Height);
                case swHelixDefinedBy_e.swHelixDefinedBy_HeightAndPitch: return new Helix(center, axis, start, rotDir, this.Pitch, Height);
                default: return null;
            }
        }
    }
}
