using Geo.NET;
using Geo.NET.Geometry;
using Geo.NET.Shapes;
using Geo.NET.Units;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Class representing a SolidWorks <see cref="global::SolidWorks.Interop.sldworks.SketchManager"/>, providing useful methods and properties extending that functionality.
    /// </summary>
    public class ModelSketchManager : SolidWorksObject<global::SolidWorks.Interop.sldworks.SketchManager>
    {
        private Model _model = null;
        private bool _numericInputOnEntityCreationToggle = false;
        private bool _enableSnappingToggle = true;
        private bool _sketchPerformanceSet = false;

        /// <summary />
        public ModelSketchManager(ISketchManager sketchManager)
            : base((global::SolidWorks.Interop.sldworks.SketchManager)sketchManager)
        { }

        /// <summary />
        public ModelSketchManager(global::SolidWorks.Interop.sldworks.SketchManager sketchManager)
            : base(sketchManager)
        { }

        /// <summary>
        /// <see cref="Model"/> for interacting with this <see cref="ModelSketchManager"/>.
        /// </summary>
        public Model Model => _model = _model ?? new Model(_baseObject.Document);

        /// <summary>
        /// <see cref="ModelSketch"/> in this <see cref="ModelSketchManager"/>.
        /// </summary>
        public ModelSketch ActiveSketch => _baseObject.ActiveSketch is global::SolidWorks.Interop.sldworks.Sketch activeSketch ? new ModelSketch(activeSketch) : null;

        /// <summary>
        /// Specifies whether to automatically place newly created sketch entities into current database.
        /// <para>
        ///     Set to true to add sketch entities to the default database after creation; otherwise, set to false.
        /// </para>
        /// </summary>
        /// <remarks>
        /// This method can be used with the <see cref="DisplayWhenAdded"/> to specify the state of the sketch entity's creation.
        /// <para>
        /// Can specify if this sketch is to be added to the database and if it appears on the screen as the sketch entities are created.
        /// This method will update the database accordingly.
        /// </para>
        /// </remarks>
        public bool AddToDB
        {
            get { return _baseObject.AddToDB; }
            set { _baseObject.AddToDB = value; }
        }

        /// <summary>
        /// Operator for DisplayWhenAdded property.
        /// <para>
        ///     True to display sketch entities as they are created; otherwise, false to 
        ///     display sketch entities only after they are created.
        /// </para>
        /// </summary>
        /// <remarks>
        /// This method can be used with the <see cref="AddToDB"/> to specify the state of the sketch entity's creation.
        /// <para>
        /// Can specify if this sketch is to be added to the database and if it appears on the screen as the sketch entities are created.
        /// This method will update the database accordingly.
        /// </para>
        /// </remarks>
        public bool DisplayWhenAdded
        {
            get { return _baseObject.DisplayWhenAdded; }
            set { _baseObject.DisplayWhenAdded = value; }
        }

        /// <summary>
        /// Sets the sketch entity and database performance of the current sketch.
        /// </summary>
        /// <param name="solidworksApplication">Current <see cref="SolidWorksApplication"/> object.</param>
        /// <param name="reset">True if resetting performance settings. False is setting for performance.</param>
        public void SetSketchPerformance(SolidWorksApplication solidworksApplication, bool reset = false)
        {
            if (solidworksApplication == null)
            {
                throw new ArgumentNullException(nameof(solidworksApplication));
            }

            // Performance mode adds entities straight to the database and suppresses on-screen
            // display; reset restores the reverse (AddToDB false, DisplayWhenAdded true), not the
            // values that were in place before.
            AddToDB = !reset;
            DisplayWhenAdded = reset;

            if (!reset)
            {
                // The user's snapping and numeric-input toggles are saved in fields before being
                // switched off, so a later reset can restore them.
                if (!_sketchPerformanceSet)
                {
                    _enableSnappingToggle = solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swSketchSnapping);
                    _numericInputOnEntityCreationToggle = solidworksApplication.GetUserPreferenceToggle(swUserPreferenceToggle_e.swSketchNumericInputOnEntityCreation);
                }
                _sketchPerformanceSet = true;

                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swSketchSnapping, false);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swSketchNumericInputOnEntityCreation, false);
            }
            else
            {
                // Reset restores whatever was last saved; if no performance call came first, the
                // field defaults (snapping on, numeric input off) are written instead. Calling
                // performance mode twice keeps the values saved by the first call.
                _sketchPerformanceSet = false;
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swSketchSnapping, _enableSnappingToggle);
                solidworksApplication.SetUserPreferenceToggle(swUserPreferenceToggle_e.swSketchNumericInputOnEntityCreation, _numericInputOnEntityCreationToggle);
            }
        }

        /// <summary>
        /// Get all the sketch block definitions in a list.
        /// </summary>
        public List<ModelSketchBlockDefinition> GetSketchBlockDefinitions() => Helpers.GetArrayAsList<global::SolidWorks.Interop.sldworks.SketchBlockDefinition, ModelSketchBlockDefinition>(_baseObject.GetSketchBlockDefinitions() as Array);

        /// <summary>
        /// Gets the sketch block definition using the specified file of a <see cref="global::SolidWorks.Interop.sldworks.SketchSegment"/> representing the block definition as defined in the DXF/DWG file.
        /// <para>
        /// This method can be applied to an open sketch where a block is to be inserted, or to create a block definition in a Block library part.
        /// </para>
        /// </summary>
        /// <param name="insertionPoint">The <see cref="ModelSketchPoint"/> where the block will be inserted.</param>
        /// <param name="filePath">The filepath for the DXF/DWG file with block information.</param>
        /// <param name="linkedToFile">True to link the block definition to the file; false to instantiate the block definition only once in the DXF/DWG file.</param>
        /// <param name="scale">Block definition scale (1 = full scale).</param>
        /// <param name="angle">Block definition angle in radians.</param>
        /// <returns></returns>
        public ModelSketchBlockDefinition MakeSketchBlockFromFile(SolidWorksMathPoint insertionPoint, string filePath, bool linkedToFile, double scale, Angle angle)
        {
            if (_baseObject.MakeSketchBlockFromFile(insertionPoint.COMObject, filePath, linkedToFile, scale, (double)angle) is global::SolidWorks.Interop.sldworks.SketchBlockDefinition blockDefinition)
            {
                return new ModelSketchBlockDefinition(blockDefinition);
            }
            return null;
        }

        /// <summary>
        /// Make a Sketch Block from an <see cref="ModelSketch"/> in the scene.
        /// </summary>
        /// <param name="insertionPoint"></param>
        /// <returns></returns>
        public ModelSketchBlockDefinition MakeSketchBlockFromSelected(SolidWorksMathPoint insertionPoint)
        {
            if (_baseObject.MakeSketchBlockFromSelected(insertionPoint.COMObject) is global::SolidWorks.Interop.sldworks.SketchBlockDefinition blockDefinition)
            {
                return new ModelSketchBlockDefinition(blockDefinition);
            }
            return null;
        }

        /// <summary>
        /// Gets the <see cref="ModelSketchBlockDefinition"/> using the specified <see cref="ModelSketch"/>.
        /// </summary>
        /// <param name="insertionPoint">The <see cref="ModelSketchPoint"/> where the block will be inserted.</param>
        /// <param name="sketch"></param>
        /// <returns></returns>
        public ModelSketchBlockDefinition MakeSketchBlockFromSketch(SolidWorksMathPoint insertionPoint, ModelSketch sketch)
        {
            if (_baseObject.MakeSketchBlockFromSketch(insertionPoint.COMObject, sketch.COMObject) is global::SolidWorks.Interop.sldworks.SketchBlockDefinition blockDefinition)
            {
                return new ModelSketchBlockDefinition(blockDefinition);
            }
            return null;
        }

        /// <summary>
        /// Turns a <see cref="ModelSketchBlockInstance"/> to <see cref="ModelSketchSegment"/> entries in the sketch.
        /// <para>Sketch block instance after the method has been executed.</para>
        /// </summary>
        /// <param name="blockInstance">The <see cref="ModelSketchBlockInstance"/> to explode.</param>
        /// <remarks>This method will also delete the block instance from the sketch.</remarks>
        public void ExplodeSketchBlockInstance(ModelSketchBlockInstance blockInstance)
        {
            _baseObject.ExplodeSketchBlockInstance(blockInstance.COMObject);
        }

        /// <summary>
        /// Insert a <see cref="ModelSketchBlockInstance"/> at the specified point it relates to a <see cref="ModelSketchBlockDefinition"/>.
        /// </summary>
        /// <param name="blockDefinition">The <see cref="ModelSketchBlockDefinition"/> to create the <see cref="ModelSketchBlockInstance"/> with.</param>
        /// <param name="position">
        ///     Defines location of SketchBlockInstance origin relative to its parent sketch origin. 
        ///     <see cref="ModelSketchPoint"/> have no meaning if parent sketch does not have position. In either case, 3d point x,y,z should be zero.
        ///     If parent sketch does not have position, then points should have zero x and y component.
        /// </param>
        /// <param name="scale">
        ///     Defines scale of instance relative to its blockdefinition scale. If blockdefinition scale is set to 2.0 and inserted instance uses 
        ///     scale factor of 1.5, finally instance will have scale factor as 3.0 .
        /// </param>
        /// <param name="angle">
        /// Defines rotation of the Sketch Block Definition
        /// </param>
        /// <returns>The new instance of the sketch block instance.</returns>
        public ModelSketchBlockInstance InsertSketchBlockInstance(ModelSketchBlockDefinition blockDefinition, SolidWorksMathPoint position, double scale, Angle angle)
        {
            if (_baseObject.InsertSketchBlockInstance(blockDefinition.COMObject, position.COMObject, scale, (double)angle) is global::SolidWorks.Interop.sldworks.SketchBlockInstance blockInstance)
            {
                return new ModelSketchBlockInstance(blockInstance);
            }
            return null;
        }

        /// <summary>
        /// Insert a <see cref="ModelSketchPicture"/> in the current <see cref="ModelSketch"/>.
        /// </summary>
        /// <param name="fileName">The file path pointing to an image file.</param>
        /// <returns>The <see cref="ModelSketchPicture"/> inserted.</returns>
        public ModelSketchPicture InsertSketchPicture(string fileName)
        {
            if (_baseObject.InsertSketchPicture(fileName) is global::SolidWorks.Interop.sldworks.SketchPicture sketchPicture)
            {
                return new ModelSketchPicture(sketchPicture);
            }
            return null;
        }

        /// <summary>
        /// Creates the sketch or returns the existing sketch if <paramref name="useActiveSketch"/> is true and the active sketch is the correct type.
        /// </summary>
        /// <param name="solidworksApplication"></param>
        /// <param name="is3D">Create a 3D sketch.</param>
        /// <param name="useActiveSketch"></param>
        /// <param name="sketch2DPlaneFeat">The <see cref="ModelFeature"/> to use as a plane to create a 2D sketch on (only used if <paramref name="is3D"/> equals false).</param>
        /// <param name="sketchName">The name to show on the created feature.</param>
        /// <param name="setSketchPerformance"></param>
        /// <returns></returns>
        public ModelSketch CreateSketch(SolidWorksApplication solidworksApplication, bool is3D, bool useActiveSketch, ModelFeature sketch2DPlaneFeat = null, string sketchName = null, bool setSketchPerformance = false)
        {
            global::SolidWorks.Interop.sldworks.Sketch activeSketch = _baseObject.ActiveSketch;

            if (useActiveSketch && activeSketch != null)
            {
                if (activeSketch.Is3D() == is3D)
                {
                    return new ModelSketch(activeSketch);
                }
            }

            // An active sketch of the wrong type, or any active sketch when useActiveSketch is
            // false, is closed before a new one is inserted.
            CloseSketch(solidworksApplication);

            // Re-reading ActiveSketch confirms the close worked; inserting while a sketch is still
            // open would toggle that sketch instead of creating a new one.
            activeSketch = _baseObject.ActiveSketch;
            if (activeSketch != null)
            {
                throw new Exception("Failed to close the active sketch");
            }

            // Clearing the selection first means only the plane feature selected next decides
            // where the 2D sketch goes; with no plane given, nothing is selected.
            _baseObject.Document.ClearSelection2(true);

            if (is3D)
            {
                _baseObject.Insert3DSketch(false);
            }
            else
            {
                sketch2DPlaneFeat?.Select(false, -1);
                _baseObject.InsertSketch(false);
            }

            if (_baseObject.ActiveSketch is global::SolidWorks.Interop.sldworks.Sketch sketch)
            {
                if (!string.IsNullOrWhiteSpace(sketchName))
                {
                    ((global::SolidWorks.Interop.sldworks.Feature)sketch).Name = sketchName;
                }

                // Performance mode is only applied when a sketch was created; a sketch reused
                // through useActiveSketch returns earlier and never reaches here.
                if (setSketchPerformance)
                {
                    SetSketchPerformance(solidworksApplication);
                }

                return new ModelSketch(sketch);
            }

            // Null means the insert call left no active sketch.
            return null;
        }

        /// <summary>
        /// Closes the active sketch.
        /// </summary>
        /// <param name="solidworksApplication">The <see cref="SolidWorksApplication"/> to use if <paramref name="resetSketchPerformance"/> is true.</param>
        /// <param name="resetSketchPerformance">True if the method should reset the SketchPerformance.</param>
        public void CloseSketch(SolidWorksApplication solidworksApplication, bool resetSketchPerformance = false)
        {
            // Performance settings are reset before checking for an active sketch, so they are
            // restored even when no sketch is open.
            if (resetSketchPerformance)
            {
                SetSketchPerformance(solidworksApplication, true);
            }

            global::SolidWorks.Interop.sldworks.Sketch sketch = _baseObject.ActiveSketch;

            if (sketch == null)
            {
                return;
            }

            // The same insert call toggles a sketch closed, so the 3D or 2D variant must match the
            // active sketch type.
            if (sketch.Is3D())
            {
                _baseObject.Insert3DSketch(true);
            }
            else
            {
                _baseObject.InsertSketch(true);
            }
        }

        /// <summary>
        /// Returns true if a sketch is active.
        /// </summary>
        /// <param name="sketchType">The type of sketch that should be active.</param>
        /// <param name="sketch">The active sketch.</param>
        /// <returns></returns>
        public bool IsSketchActive(ModelSketchTypeE sketchType, out ModelSketch sketch)
        {
            sketch = null;
            global::SolidWorks.Interop.sldworks.Sketch sketchObj = _baseObject.ActiveSketch;
            if (sketchObj == null)
            {
                return false;
            }

            sketch = new ModelSketch(sketchObj);

            switch (sketchType)
            {
                case ModelSketchTypeE.Any: return true;
                case ModelSketchTypeE.is2D: return !sketch.Is3D();
                case ModelSketchTypeE.is3D: return sketch.Is3D();
                default: throw new ArgumentOutOfRangeException(nameof(sketchType));
            }
        }

        /// <summary>
        /// Creates a sketch spline.
        /// </summary>
        /// <param name="points">An array of doubles to use as X, Y, Z sets in metres.</param>
        /// <param name="simulateNaturalEnds"></param>
        /// <returns></returns>
        public ModelSketchSpline CreateSpline(IEnumerable<Point3D> points, bool simulateNaturalEnds)
        {
            object dummy;
            // Points are flattened to one X, Y, Z sequence as CreateSpline3 expects; for example
            // two points (0,0,0) and (0.01,0,0) become six doubles. The values are passed without
            // conversion, so they must already be in metres.
            if (_baseObject.CreateSpline3(points.SelectMany(p => p.ToArray()).ToArray(), null, null, simulateNaturalEnds, out dummy) is SketchSpline sketchSpline)
            {
                return new ModelSketchSpline(sketchSpline);
            }
            return null;
        }
        #region Draw Geometry
        
        /// <summary>
        /// Draws a <see cref="ModelSketchPoint"/> using the specified <see cref="Point2D"/>.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        public ModelSketchPoint Draw(Point2D point, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            return Draw(point.ToPoint3D(), inMillimetres, convertToSWCoords);
        }
        
        /// <summary>
        /// Draws a <see cref="ModelSketchPoint"/> using the specified <see cref="Point3D"/>.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        public ModelSketchPoint Draw(Point3D point, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            if (inMillimetres)
            {
                // Geo.NET values in millimetres are divided by 1000 because the SolidWorks API
                // works in metres; for example 25 mm becomes 0.025. Scaling happens before the
                // coordinate-system conversion.
                point = point / 1000;
            }

            if (convertToSWCoords)
            {
                point = point.ConvertToSolidWorksCoordinateSystem();
            }

            if (_baseObject.CreatePoint(point.X, point.Y, point.Z) is global::SolidWorks.Interop.sldworks.SketchPoint sketchPoint)
            {
                return new ModelSketchPoint(sketchPoint);
            }
            return null;
        }

        /// <summary>
        /// Draws a <see cref="ModelSketchLine"/> using the specified <see cref="Line2D"/>.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        public ModelSketchLine Draw(Line2D line, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            return Draw(line.ToLine3D(), inMillimetres, convertToSWCoords);
        }

        /// <summary>
        /// Draws a <see cref="ModelSketchLine"/> using the specified <see cref="Line3D"/>.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        public ModelSketchLine Draw(Line3D line, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            if (inMillimetres)
            {
                line = line / 1000;
            }

            if (convertToSWCoords)
            {
                line = line.ConvertToSolidWorksCoordinateSystem();
            }

            Point3D startPoint = line.StartPoint;
            Point3D endPoint = line.EndPoint;

            if (_baseObject.CreateLine(startPoint.X, startPoint.Y, startPoint.Z, endPoint.X, endPoint.Y, endPoint.Z) is global::SolidWorks.Interop.sldworks.SketchLine sketchLine)
            {
                return new ModelSketchLine(sketchLine);
            }
            return null;
        }

        /// <summary>
        /// Draws a <see cref="ModelSketchArc"/> using the specified <see cref="Circle2D"/>
        /// </summary>
        /// <param name="circle"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        public ModelSketchArc Draw(Circle2D circle, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            // A 2D circle is placed on the front plane before drawing, so it is drawn in the XY
            // plane.
            return Draw(circle.GetOnPlane(Geo.NET.Geometry.Plane.FrontPlane), inMillimetres, convertToSWCoords);
        }

        /// <summary>
        /// Draws a <see cref="ModelSketchArc"/> using the specified <see cref="Circle3D"/>
        /// </summary>
        /// <param name="circle"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        public ModelSketchArc Draw(Circle3D circle, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            if (inMillimetres)
            {
                circle = circle / 1000;
            }

            if (convertToSWCoords)
            {
                circle = circle.ConvertToSolidWorksCoordinateSystem();
            }

            if (_baseObject.CreateCircleByRadius(circle.Center.X, circle.Center.Y, circle.Center.Z, circle.Radius) is global::SolidWorks.Interop.sldworks.SketchArc sketchArc)
            {
                return new ModelSketchArc(sketchArc);
            }
            return null;
        }

        /// <summary>
        /// Draws a <see cref="ModelSketchArc"/> using the specified <see cref="Arc2D"/>.
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        public ModelSketchArc Draw(Arc2D arc, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            return Draw(arc.GetOnPlane(Geo.NET.Geometry.Plane.FrontPlane), inMillimetres, convertToSWCoords);
        }

        /// <summary>
        /// Draws a <see cref="ModelSketchArc"/> using the specified <see cref="Arc3D"/>.
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        public ModelSketchArc Draw(Arc3D arc, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            if (inMillimetres)
            {
                arc = arc / 1000;
            }

            if (convertToSWCoords)
            {
                arc = arc.ConvertToSolidWorksCoordinateSystem();
            }

            Point3D startPoint = arc.StartPoint;
            Point3D endPoint = arc.EndPoint;
            // Create3PointArc takes the end point before the mid point; the mid point fixes which
            // side the arc bulges to.
            Point3D midPoint = arc.MidPoint();

            if (_baseObject.Create3PointArc(startPoint.X, startPoint.Y, startPoint.Z, endPoint.X, endPoint.Y, endPoint.Z, 
                midPoint.X, midPoint.Y, midPoint.Z) is global::SolidWorks.Interop.sldworks.SketchArc sketchArc)
            {
                return new ModelSketchArc(sketchArc);
            }
            return null;
        }

        /// <summary>
        /// Draws a <see cref="ModelSketchLine"/> for each section of the <see cref="PolyLine2D"/> specified.
        /// </summary>
        /// <param name="polyLine"></param>
        /// <param name="closed"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public List<ModelSketchLine> Draw(PolyLine2D polyLine, bool closed = false, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            return Draw(polyLine.ToPolyLine3D(), closed, inMillimetres, convertToSWCoords);
        }
        
        /// <summary>
        /// Draws a <see cref="ModelSketchLine"/> for each section of the <see cref="PolyLine3D"/> specified.
        /// </summary>
        /// <param name="polyLine"></param>
        /// <param name="closed"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public List<ModelSketchLine> Draw(PolyLine3D polyLine, bool closed = false, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            if (polyLine == null)
            {
                throw new ArgumentNullException(nameof(polyLine));
            }

            // The closed flag adds the segment from the last vertex back to the first; each
            // segment is a separate line with no merge or fix constraint between them.
            return polyLine.AsLines(closed).Select(l => Draw(l, inMillimetres, convertToSWCoords)).ToList();
        }

        /// <summary>
        /// Draws a <see cref="ModelSketchLine"/> for each section of the <see cref="Polygon2D"/> specified.
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public List<ModelSketchLine> Draw(Polygon2D polygon, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            return Draw(polygon.ToPolygon3D(), inMillimetres, convertToSWCoords);
        }

        /// <summary>
        /// Draws a <see cref="ModelSketchLine"/> for each section of the <see cref="Polygon3D"/> specified.
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public List<ModelSketchLine> Draw(Polygon3D polygon, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            if (polygon == null)
            {
                throw new ArgumentNullException(nameof(polygon));
            }

            return polygon.AsLines().Select(l => Draw(l, inMillimetres, convertToSWCoords)).ToList();
        }

        /// <summary>
        /// Draws a <see cref="Helix"/> using the specified <see cref="ModelSketch"/>.
        /// </summary>
        /// <param name="helix"></param>
        /// <param name="sketch3dToUse"></param>
        /// <param name="removeHelixFeatures"></param>
        /// <param name="helixFeatureData"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <param name="helixName"></param>
        /// <returns></returns>
        public ModelSketchSpline Draw(Helix helix, ModelSketch sketch3dToUse, bool removeHelixFeatures, out DrawnHelixFeatureData helixFeatureData, bool inMillimetres = true, bool convertToSWCoords = false, string helixName = "")
        {
            if (sketch3dToUse == null)
            {
                throw new ArgumentNullException(nameof(sketch3dToUse));
            }

            if (!sketch3dToUse.Is3D())
            {
                throw new ArgumentException("sketch3dToUse is not a 3D sketch", nameof(sketch3dToUse));
            }

            Model model = Model;
            // A point is drawn while the sketch is still open, then removed after the sketch is
            // reopened; it exists only for the span of the helix creation.
            ModelSketchPoint point = Draw(Point3D.Origin);

            // The reference helix is created as a model feature, so the 3D sketch must be closed
            // first; the temporary origin point drawn just before is deleted again once the sketch
            // is reopened for editing.
            CloseSketch(null);

            helixFeatureData = model.CreateRefHelix(helix, inMillimetres, convertToSWCoords, helixName);
            if (helixFeatureData != null)
            {
                helixFeatureData.HelixFeature.Select(false);
                // Hides reference geometry that is selected, so the helix feature stays in the
                // model without being shown.
                model.BlankRefGeom();
            }

            // If the sketch feature cannot be selected, null is returned with the sketch left
            // closed and any created helix features still in the model; helixFeatureData still
            // reports them.
            if (!sketch3dToUse.ModelFeature.Select(false))
            {
                return null;
            }

            model.EditSketch();
            if (point.Select(false))
            {
                model.Extension.DeleteSelection(0);
            }

            // A failed helix creation is only detected here, after the sketch has been reopened
            // and the temporary point cleaned up.
            if (helixFeatureData?.HelixFeature == null)
            {
                return null;
            }

            // Snapshot of the segments before the helix edge is converted, taken after the
            // temporary point has been deleted so it cannot show up in the difference.
            List<ModelSketchSegment> pastSegments = sketch3dToUse.GetAllSketchSegments().ToList();

            if (!helixFeatureData.HelixFeature.Select(false))
            {
                return null;
            }
            
            if (!_baseObject.SketchUseEdge3(false, false))
            {
                return null;
            }

            // Only segments absent from the snapshot taken before SketchUseEdge3 are new, so the
            // converted helix edge is found by difference; Single throws if the conversion
            // produced no segment or more than one.
            ModelSketchSpline spline = sketch3dToUse.GetAllSketchSegments().Except(pastSegments).Single().AsSketchSpline();

            if (removeHelixFeatures)
            {
                // Relations are deleted and helix features removed outside sketch editing; the
                // sketch is reopened afterwards only if its feature can be selected again,
                // otherwise the sketch stays closed.
                CloseSketch(null);

                ModelSketchRelationManager sketchRelationManager = sketch3dToUse.SketchRelationManager;
                // Relations tying the spline to the helix edge are removed before the helix
                // features are deleted, so the spline no longer depends on them.
                spline.SketchSegment.GetRelations().ForEach(r => sketchRelationManager.DeleteRelation(r));
                helixFeatureData.DeleteFeatures(model);
                helixFeatureData = null;

                if (sketch3dToUse.ModelFeature.Select(false))
                {
                    model.EditSketch();
                }
            }
            else
            {
                // When the helix is kept, the sketch is moved after the helix feature in the
                // feature tree, because the sketch now references the helix edge.
                model.Extension.COMObject.ReorderFeature(sketch3dToUse.ModelFeature.Name, helixFeatureData.HelixFeature.Name, (int)swMoveLocation_e.swMoveLocationAfter);
            }

            return spline;
        }

        /// <summary>
        /// Draws a <see cref="DrawnSketchData"/> from the <see cref="Sketch2D"/> specified.
        /// </summary>
        /// <param name="sketch"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public DrawnSketchData Draw(Sketch2D sketch, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            if (sketch == null)
            {
                throw new ArgumentNullException(nameof(sketch));
            }

            List<ModelSketchSegment> segments = new List<ModelSketchSegment>();
            List<ModelSketchPoint> points = new List<ModelSketchPoint>();
            foreach (ISketchElement2D sketchElement in sketch.SketchElements)
            {
                // Points are drawn separately because the element dispatcher only returns segments
                // and throws for a point.
                if (sketchElement is Point2D point)
                {
                    var modelSketchPoint = Draw(point, inMillimetres, convertToSWCoords);
                    points.Add(modelSketchPoint);
                }
                else
                {
                    // Nested elements are drawn with removeHelixFeatures true and their helix data
                    // discarded, so any helix features they create are deleted.
                    var newSegments = Draw(sketchElement, true, out var _,  inMillimetres, convertToSWCoords);
                    segments.AddRange(newSegments);
                }
            }

            return new DrawnSketchData(segments, points);
        }

        /// <summary>
        /// Draws a <see cref="DrawnSketchData"/> from the <see cref="Sketch3D"/> specified.
        /// </summary>
        /// <param name="sketch"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public DrawnSketchData Draw(Sketch3D sketch, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            if (sketch == null)
            {
                throw new ArgumentNullException(nameof(sketch));
            }

            List<ModelSketchSegment> segments = new List<ModelSketchSegment>();
            List<ModelSketchPoint> points = new List<ModelSketchPoint>();
            foreach (ISketchElement3D sketchElement in sketch.SketchElements)
            {
                if (sketchElement is Point3D point)
                {
                    var modelSketchPoint = Draw(point, inMillimetres, convertToSWCoords);
                    points.Add(modelSketchPoint);
                }
                else
                {
                    var newSegments = Draw(sketchElement, true, out var _, inMillimetres, convertToSWCoords);
                    segments.AddRange(newSegments);
                }
            }

            return new DrawnSketchData(segments, points);
        }

        /// <summary>
        /// Draws each <see cref="ModelSketchSegment"/> individually from the <see cref="ContinuousSketchLine2D"/> specified.
        /// </summary>
        /// <param name="continuousSketchLine"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="fixPoints"></param>
        /// <param name="convertToSWCoords"></param>
        /// <param name="removeHelixFeatures"></param>
        /// <param name="helixFeatureNamePrefix"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public List<ModelSketchSegment> Draw(ContinuousSketchLine2D continuousSketchLine, bool inMillimetres = true, bool fixPoints = false, bool convertToSWCoords = false, bool removeHelixFeatures = true, string helixFeatureNamePrefix = "")
        {
            if (continuousSketchLine == null)
            {
                throw new ArgumentNullException(nameof(continuousSketchLine));
            }

            Model model = Model;

            void ApplyConstraints(ModelSketchSegment sketchSegment)
            {
                // The non-short-circuit & evaluates both operands; the result is the same as &&
                // because both sides are plain booleans.
                if (sketchSegment != null & fixPoints)
                {
                    var points = sketchSegment.GetAllSketchPoints();
                    // All points of the segment are selected together so a single fixed constraint
                    // covers them.
                    model.SelectSketchPoints(true, points.ToArray());
                    model.SketchAddConstraints(ModelSketchConstraintE.sgFIXED);
                }
            }

            List<DrawnHelixFeatureData> helixFeatureDatas = new List<DrawnHelixFeatureData>();

            List<ModelSketchSegment> segments = new List<ModelSketchSegment>();
            foreach (IContinuousSketchElement2D sketchElement in continuousSketchLine.Elements)
            {
                ISketchElement2D element2D = (ISketchElement2D)sketchElement;
                // Each helix gets the prefix followed by a running number starting at 1, for
                // example "Coil 1"; the number only advances for helix features that are kept.
                var newSegments = Draw(element2D, removeHelixFeatures, out var helixFeatureData, inMillimetres, convertToSWCoords, $"{helixFeatureNamePrefix} {helixFeatureDatas.Count + 1}", fixPoints);
                segments.AddRange(newSegments);

                if (!removeHelixFeatures && helixFeatureData != null)
                {
                    helixFeatureDatas.Add(helixFeatureData);
                }

                if (newSegments.Count > 0 && fixPoints)
                {
                    foreach (ModelSketchSegment sketchSegment in newSegments)
                    {
                        ApplyConstraints(sketchSegment);
                    }
                }
            }

            // Kept helix features and their base-circle planes are grouped into two feature
            // folders named from the prefix, planes first.
            if (helixFeatureDatas.Any())
            {
                model.ClearAllSelections(false);
                helixFeatureDatas.ForEach(h => h.BaseCirclePlane.ModelFeature.Select(true));
                model.FeatureManager.CreateFeatureFolder($"{helixFeatureNamePrefix} Plane Features", true);

                model.ClearAllSelections(false);
                helixFeatureDatas.ForEach(h => h.HelixFeature.Select(true));
                model.FeatureManager.CreateFeatureFolder($"{helixFeatureNamePrefix} Features", true);
            }
            
            return segments;
        }

        /// <summary>
        /// Draws each <see cref="ModelSketchSegment"/> individually from the <see cref="ContinuousSketchLine3D"/> specified.
        /// </summary>
        /// <param name="continuousSketchLine"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="drawingConstraint"></param>
        /// <param name="convertToSWCoords"></param>
        /// <param name="removeHelixFeatures"></param>
        /// <param name="helixFeatureNamePrefix"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public List<ModelSketchSegment> Draw(ContinuousSketchLine3D continuousSketchLine, bool inMillimetres = true, DrawingConstraintE drawingConstraint = DrawingConstraintE.None, bool convertToSWCoords = false, bool removeHelixFeatures = true, string helixFeatureNamePrefix = "")
        {
            if (continuousSketchLine == null)
            {
                throw new ArgumentNullException(nameof(continuousSketchLine));
            }

            Model model = Model;
            ModelSketchPoint previousPoint = null;

            void ApplyConstraints(ModelSketchSegment sketchSegment)
            {
                if (sketchSegment != null & drawingConstraint != DrawingConstraintE.None)
                {
                    if (drawingConstraint == DrawingConstraintE.MergedEndPoints || drawingConstraint == DrawingConstraintE.MergeAndFixEndPoints)
                    {
                        // Merging only applies to segments with both a start and end point; any
                        // other segment breaks the chain, so the next segment is not merged to
                        // anything.
                        if (sketchSegment.TryGetStartPoint(out var startPoint) && sketchSegment.TryGetEndPoint(out var endPoint))
                        {
                            if (previousPoint != null)
                            {
                                var points = sketchSegment.GetSketch().GetAllSketchPoints();
                                // The previous end point is looked up again among the sketch's
                                // current points; if it is gone, for example after an earlier
                                // merge or a helix redraw, no merge is attempted.
                                previousPoint = points.FirstOrDefault(p => previousPoint == p);

                                // The previous end point is selected alone and the new start point
                                // appended, so the merge relation joins exactly these two points.
                                if (previousPoint != null && previousPoint != startPoint &&
                                    previousPoint.Select(false) && startPoint.Select(true))
                                {
                                    model.SketchAddConstraints(ModelSketchConstraintE.sgMERGEPOINTS);
                                }
                            }
                            
                            // This segment's end point becomes the merge target for the next
                            // segment, giving start-to-end chaining in element order.
                            previousPoint = endPoint;
                        }
                        else
                        {
                            previousPoint = null;
                        }
                    }
                    
                    if (drawingConstraint == DrawingConstraintE.FixedEndPoints || drawingConstraint == DrawingConstraintE.MergeAndFixEndPoints)
                    {
                        var points = sketchSegment.GetAllSketchPoints();
                        model.SelectSketchPoints(true, points.ToArray());
                        model.SketchAddConstraints(ModelSketchConstraintE.sgFIXED);
                    }
                }
            }

            List<DrawnHelixFeatureData> helixFeatureDatas = new List<DrawnHelixFeatureData>();

            List<ModelSketchSegment> segments = new List<ModelSketchSegment>();
            foreach (var sketchElement in continuousSketchLine.Elements)
            {
                ISketchElement3D element3D = (ISketchElement3D)sketchElement;
                // The constraint choice is passed down so nested continuous lines constrain their
                // own segments; their segments are also constrained again here.
                var newSegments = Draw(element3D, removeHelixFeatures, out var helixFeatureData, inMillimetres, convertToSWCoords, $"{helixFeatureNamePrefix} {helixFeatureDatas.Count + 1}", drawingConstraint);
                segments.AddRange(newSegments);

                if (!removeHelixFeatures && helixFeatureData != null)
                {
                    helixFeatureDatas.Add(helixFeatureData);
                }

                if (newSegments.Count > 0 && drawingConstraint != DrawingConstraintE.None)
                {
                    foreach (ModelSketchSegment sketchSegment in newSegments)
                    {
                        ApplyConstraints(sketchSegment);
                    }
                }
            }

            if (helixFeatureDatas.Any())
            {
                model.ClearAllSelections(false);
                helixFeatureDatas.ForEach(h => h.BaseCirclePlane.ModelFeature.Select(true));
                model.FeatureManager.CreateFeatureFolder($"{helixFeatureNamePrefix} Plane Features", true);

                model.ClearAllSelections(false);
                helixFeatureDatas.ForEach(h => h.HelixFeature.Select(true));
                model.FeatureManager.CreateFeatureFolder($"{helixFeatureNamePrefix} Features", true);
            }

            return segments;
        }

        private List<ModelSketchSegment> Draw(ISketchElement2D sketchElement, bool removeHelixFeatures, out DrawnHelixFeatureData helixFeatureData, bool inMillimetres = true, bool convertToSWCoords = false, string helixFeatureNamePrefix = "", bool fixPoints = false)
        {
            if (sketchElement == null)
            {
                throw new ArgumentNullException(nameof(sketchElement));
            }

            helixFeatureData = null;

            if (sketchElement is Line2D line)
            {
                // A failed draw yields a list holding a single null rather than an empty list, so
                // callers can receive null segments.
                return new List<ModelSketchSegment>(1) { Draw(line, inMillimetres, convertToSWCoords)?.SketchSegment };
            }
            
            if (sketchElement is Circle2D circle)
            {
                return new List<ModelSketchSegment>(1) { Draw(circle, inMillimetres, convertToSWCoords)?.SketchSegment };
            }
            
            if (sketchElement is Arc2D arc)
            {
                return new List<ModelSketchSegment>(1) { Draw(arc, inMillimetres, convertToSWCoords)?.SketchSegment };
            }
            
            if (sketchElement is ContinuousSketchLine2D continuousSketchLine)
            {
                return Draw(continuousSketchLine, inMillimetres, fixPoints, convertToSWCoords, removeHelixFeatures, helixFeatureNamePrefix);
            }
            
            if (sketchElement is PolyLine2D polyLine)
            {
                // Polylines inside a sketch are always drawn open.
                return Draw(polyLine, false, inMillimetres, convertToSWCoords).Select(t => t?.SketchSegment).ToList();
            }

            throw new ArgumentException("The sketch element is not of a known type", nameof(sketchElement));
        }

        private List<ModelSketchSegment> Draw(ISketchElement3D sketchElement, bool removeHelixFeatures, out DrawnHelixFeatureData helixFeatureData, bool inMillimetres = true, bool convertToSWCoords = false, string helixFeatureNamePrefix = "", DrawingConstraintE drawingConstraint = DrawingConstraintE.None)
        {
            if (sketchElement == null)
            {
                throw new ArgumentNullException(nameof(sketchElement));
            }

            helixFeatureData = null;

            if (sketchElement is Line3D line)
            {
                return new List<ModelSketchSegment>(1) { Draw(line, inMillimetres, convertToSWCoords)?.SketchSegment };
            }

            if (sketchElement is Circle3D circle)
            {
                return new List<ModelSketchSegment>(1) { Draw(circle, inMillimetres, convertToSWCoords)?.SketchSegment };
            }

            if (sketchElement is Arc3D arc)
            {
                return new List<ModelSketchSegment>(1) { Draw(arc, inMillimetres, convertToSWCoords)?.SketchSegment };
            }

            if (sketchElement is Helix helix)
            {
                // Helices are drawn into whatever sketch is active, so a 3D sketch must be open;
                // otherwise the helix draw throws.
                return new List<ModelSketchSegment>(1) { Draw(helix, ActiveSketch, removeHelixFeatures, out helixFeatureData, inMillimetres, convertToSWCoords, string.IsNullOrWhiteSpace(helixFeatureNamePrefix) ? "" : helixFeatureNamePrefix)?.SketchSegment };
            }

            if (sketchElement is ContinuousSketchLine3D continuousSketchLine)
            {
                return Draw(continuousSketchLine, inMillimetres, drawingConstraint, convertToSWCoords, removeHelixFeatures, helixFeatureNamePrefix);
            }

            if (sketchElement is PolyLine3D polyLine)
            {
                return Draw(polyLine, false, inMillimetres, convertToSWCoords).Select(t => t?.SketchSegment).ToList();
            }

            throw new ArgumentException("The sketch element is not of a known type", nameof(sketchElement));
        }

        /// <summary>
        /// Draws a <see cref="Geo.NET.Geometry.CoordinateSystem3D"/> as sketch lines in this <see cref="ModelSketch"/>.
        /// </summary>
        /// <param name="coordinateSystem"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        public void DrawCoordinateSystem(CoordinateSystem3D coordinateSystem, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            if (coordinateSystem == null)
            {
                throw new ArgumentNullException(nameof(coordinateSystem));
            }

            Draw(coordinateSystem.Origin, inMillimetres, convertToSWCoords);
            // Axis lines are 50 units long, scaled with the origin; with inMillimetres they are 50
            // mm, red for X, blue for Y and green for Z. A failed line draw throws here because
            // the result is not null-checked.
            Draw(new Line3D(coordinateSystem.Origin, coordinateSystem.Origin + (coordinateSystem.XAxis * 50)), inMillimetres, convertToSWCoords).SketchSegment.Colour = System.Drawing.Color.Red;
            Draw(new Line3D(coordinateSystem.Origin, coordinateSystem.Origin + (coordinateSystem.YAxis * 50)), inMillimetres, convertToSWCoords).SketchSegment.Colour = System.Drawing.Color.Blue;
            Draw(new Line3D(coordinateSystem.Origin, coordinateSystem.Origin + (coordinateSystem.ZAxis * 50)), inMillimetres, convertToSWCoords).SketchSegment.Colour = System.Drawing.Color.Green;
        }

        /// <summary>
        /// Draw a cube in 3D on the current plane
        /// </summary>
        /// <param name="cuboid"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        public List<ModelSketchLine> Draw(Cuboid cuboid, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            if (cuboid == null)
            {
                throw new ArgumentNullException(nameof(cuboid));
            }

            return cuboid.AsLines().Select(l => Draw(l, inMillimetres, convertToSWCoords)).ToList();
        }

        /// <summary>
        /// Draws a <see cref="Rectangle2D"/> in 2D as a <see cref="ModelSketchLine"/> in this <see cref="ModelSketch"/>
        /// </summary>
        /// <param name="rectangle"></param>
        /// <param name="inMillimetres"></param>
        /// <param name="convertToSWCoords"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public List<ModelSketchLine> Draw(Rectangle2D rectangle, bool inMillimetres = true, bool convertToSWCoords = false)
        {
            if (rectangle == null)
            {
                throw new ArgumentNullException(nameof(rectangle));
            }

            // The rectangle is drawn as a closed polygon, so it gives four separate lines with no
            // relations between them.
            return Draw(rectangle.AsPolygon(), inMillimetres, convertToSWCoords);
        }
        #endregion
    }
}
