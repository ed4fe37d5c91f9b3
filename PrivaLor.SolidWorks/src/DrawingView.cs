/*
 * Wraps a SolidWorks drawing view COM object and exposes its properties and calls through typed
 * wrappers and Geo.NET geometry. Each corner and center setter reads the current outline, works
 * out the offset to the outline center, and moves the view through Position. GetLines and
 * GetPolylines unpack flat arrays of doubles from the view into record objects. BalloonEntities
 * puts four magnetic lines around an enlarged outline, inserts a BOM balloon for each entity it
 * can select, and attaches each balloon to its nearest line in positional order. The sheet,
 * referenced model and root component wrappers are created on first access and then cached.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

using Geo.NET.Geometry;
using Geo.NET.Shapes;

namespace PrivaLor.SolidWorks
{
	public class DrawingView : SolidWorksObject<View>
	{
		/// <summary>
		/// These cached wrappers start null and are filled on first read. Nothing in this class
		/// resets them, so later reads return the first wrapper created.
		/// </summary>
		private DrawingSheet _sheet = null;
		private Model _referencedModel = null;
		private DrawingViewComponent _rootDrawingComponent = null;

		/// <summary>
		/// The cast hands the same concrete View type to the base as the other constructor does.
		/// </summary>
		public DrawingView(IView view) : base((View)view)
		{
		}

		public DrawingView(View view) : base(view)
		{
		}

		public DrawingSheet Sheet
		{
			// Null-coalescing assignment creates the wrapper once and stores it for later reads.
			get => _sheet = _sheet ?? new DrawingSheet(_baseObject.Sheet);
		}

		public List<PartBody> Bodies
		{
			// Each read builds a new list of new wrappers. The setter unwraps each PartBody to its
			// Body2 COM object before assigning the array.
			get => Helpers.GetArrayAsList<Body2, PartBody>(_baseObject.Bodies as Array);
			set => _baseObject.Bodies = value.Select(b=>b.COMObject).ToArray();
		}

		public Model ReferencedModel
		{
			get => _referencedModel = _referencedModel ?? new Model(_baseObject.ReferencedDocument);
		}
		
		public DrawingViewComponent RootDrawingComponent
		{
			get => _rootDrawingComponent = _rootDrawingComponent ?? new DrawingViewComponent(_baseObject.RootDrawingComponent);
		}
		
		public List<FaceEdge> HiddenEdges
		{
			get => Helpers.GetArrayAsList<Edge, FaceEdge>(_baseObject.HiddenEdges as Array);
			// Unlike Bodies, a null list is passed through as null rather than being projected.
			set => _baseObject.HiddenEdges = value != null ? value.Select(e=>e.COMObject).ToArray() : null;
		}

		public string ReferencedConfigurationName
		{
			get => _baseObject.ReferencedConfiguration;
			set => _baseObject.ReferencedConfiguration = value;
		}

		public string Name
		{
			get => _baseObject.GetName2();
			set => _baseObject.SetName2(value);
		}

		/// <summary>
		/// The getter returns the outline corner; the setter moves the whole view so that corner
		/// lands on value. For example, with upper-left (0,10) and center (5,5), the
		/// corner-to-center vector is (5,-5), so setting (20,30) sets CenterPosition to (25,25).
		/// </summary>
		public Point2D TopLeftPosition
		{
			get => Outline().UpperLeft();
			set
			{
				Rectangle2D outline = Outline();
				CenterPosition = value + outline.UpperLeft().VectorTo(outline.Center()); ;
			}
		}

		/// <summary>
		/// Same scheme as TopLeftPosition, using the upper-right corner as the reference point.
		/// </summary>
		public Point2D TopRightPosition
		{
			get => Outline().UpperRight();
			set
			{
				Rectangle2D outline = Outline();
				CenterPosition = value + outline.UpperRight().VectorTo(outline.Center()); ;
			}
		}

		/// <summary>
		/// Same scheme as TopLeftPosition, using the lower-left corner as the reference point.
		/// </summary>
		public Point2D BottomLeftPosition
		{
			get => Outline().LowerLeft();
			set
			{
				Rectangle2D outline = Outline();
				CenterPosition = value + outline.LowerLeft().VectorTo(outline.Center()); ;
			}
		}

		/// <summary>
		/// Same scheme as TopLeftPosition, using the lower-right corner as the reference point.
		/// </summary>
		public Point2D BottomRightPosition
		{
			get => Outline().LowerRight();
			set
			{
				Rectangle2D outline = Outline();
				CenterPosition = value + outline.LowerRight().VectorTo(outline.Center()); ;
			}
		}

		/// <summary>
		/// The getter adds and removes Position, so it returns the outline center. The setter keeps
		/// the anchor-to-center offset fixed. For example, with Position (2,2) and center (5,5),
		/// setting (10,10) writes Position (7,7).
		/// </summary>
		public Point2D CenterPosition
		{
			get
			{
				Vector2D anchorToCenter = Outline().Center() - Position;
				return Position + anchorToCenter;
			}
			set
			{
				Vector2D anchorToCenter = Outline().Center() - Position;
				Position = value - anchorToCenter;
			}
		}

		public Point2D Position
		{
			// The view reports its anchor as an array of doubles, which is cast to double[] and
			// converted to a Point2D.
			get => Point2D.FromArray((double[])_baseObject.Position);
			set => _baseObject.Position = value.ToArray();
		}

		public bool PositionLocked
		{
			get => _baseObject.PositionLocked;
			set => _baseObject.PositionLocked = value;
		}

		public bool ProjectedDimensions
		{
			get => _baseObject.ProjectedDimensions;
			set => _baseObject.ProjectedDimensions = value;
		}

		public double ScaleDecimal
		{
			get => _baseObject.ScaleDecimal;
			set => _baseObject.ScaleDecimal = value;
		}

		/// <summary>
		/// The ratio is stored as a two-element array, read here by index 0 and 1. For example,
		/// (1,2) is written as {1,2}.
		/// </summary>
		public (double,double) ScaleRatio
		{
			get
			{
				Array arr = _baseObject.ScaleRatio as Array;
				return ((double)arr.GetValue(0), (double)arr.GetValue(1));
			}
			set => _baseObject.ScaleRatio = new double[] { value.Item1, value.Item2 };
		}
		
		public bool UseParentScale
		{
			get => _baseObject.UseParentScale;
			set => _baseObject.UseParentScale = value;
		}

		public bool UseSheetScale
		{
			// The underlying value is an integer: any nonzero value reads as true, and true is
			// written as 1.
			get => Convert.ToBoolean(_baseObject.UseSheetScale);
			set => _baseObject.UseSheetScale = Convert.ToInt32(value);
		}

		public swDrawingViewTypes_e Type
		{
			get => (swDrawingViewTypes_e)_baseObject.Type;
		}

		public SolidWorksMathTransform ModelToViewTransform
		{
			get => new SolidWorksMathTransform(_baseObject.ModelToViewTransform);
		}

		public bool AlignWithView(swAlignViewTypes_e alignType, DrawingView view)
		{
			return _baseObject.AlignWithView((int)alignType, view.COMObject);
		}

		public int GetBodiesCount()
		{
			return _baseObject.GetBodiesCount();
		}

		/// <summary>
		/// Returns null when the view reports no next view, which lets callers walk the chain until
		/// null.
		/// </summary>
		public DrawingView GetNextView()
		{
			View view = _baseObject.GetNextView() as View;

			if (view is null)
				return null;

			return new DrawingView(view);
		}

		/// <summary>
		/// Only the first four values are read. The first two form the origin and the differences
		/// give the size. For example, (1,2,5,8) yields origin (1,2) and size (4,6).
		/// </summary>
		public Rectangle2D Outline()
		{
			Array arr = _baseObject.GetOutline() as Array;
			return new Rectangle2D(
				new CoordinateSystem2D(new Point2D((double)arr.GetValue(0), (double)arr.GetValue(1))),
				new Point2D((double)arr.GetValue(2) - (double)arr.GetValue(0), (double)arr.GetValue(3) - (double)arr.GetValue(1))
				);
		}

		/// <summary>
		/// The view returns one flat list of doubles with 12 values per line: six leading values
		/// cast to ints or enums, then a start point and an end point. For example, 24 values
		/// produce two lines.
		/// </summary>
		public List<DrawingViewLine> GetLines(swCrossHatchFilter_e crossHatchOption)
		{
			List<double> lines = Helpers.GetArrayAsList<double>(_baseObject.GetLines4((short)crossHatchOption) as Array);
			List<DrawingViewLine> drawingViewLines = new List<DrawingViewLine>();

			for (int i=0;i<lines.Count;i+=12)
			{
				DrawingViewLine line = new DrawingViewLine((int)lines[i],(swLineTypes_e)lines[i+1], (swLineStyles_e)lines[i+2], (swLineWeights_e)lines[i+3], (int)lines[i+4],(int)lines[i+5],new Point3D(lines[i+6],lines[i+7],lines[i+8]),new Point3D(lines[i+9],lines[i+10],lines[i+11]));
				drawingViewLines.Add(line);
			}

			return drawingViewLines;
		}

		/// <summary>
		/// Returned objects are sorted into edges and silhouette edges; objects of any other type
		/// are dropped. Polyline data comes back separately through the out argument.
		/// </summary>
		public void GetPolylines(swCrossHatchFilter_e crossHatchOption, out List<FaceEdge> edges, out List<DrawingSilhouetteEdge> silhouetteEdges, out List<Polyline> polylines)
		{
			object polylinesObj;
			Array returnedObjects = _baseObject.GetPolylines7((short)crossHatchOption,out polylinesObj) as Array;
			edges = new List<FaceEdge>();
			silhouetteEdges = new List<DrawingSilhouetteEdge>();

			foreach(object returnedObject in returnedObjects)
			{
				Edge edge = returnedObject as Edge;

				if(edge != null){
					edges.Add(new FaceEdge(edge));
				}else{
					SilhouetteEdge silhouetteEdge = returnedObject as SilhouetteEdge;

					if(silhouetteEdge != null)
					{
						silhouetteEdges.Add(new DrawingSilhouetteEdge(silhouetteEdge));
					}
				}
			}
			
			// With no polyline data, an empty list is returned, but the edge lists above are still
			// filled.
			if(polylinesObj is null){
				polylines= new List<Polyline>();
				return;
			}

			polylines = new List<Polyline>();

			// The array is reversed before being pushed, so each Pop yields values in their
			// original order.
			Stack<double> doubles = new Stack<double>((polylinesObj as double[]).Reverse());

			// Each record is consumed in place from the stack; the loop runs while values remain.
			while (doubles.Count > 0)
			{
				// Each record is laid out as type, GeomDataSize, geometry, seven attribute values
				// ending with the point count, then three coordinates per point. For example, a
				// non-arc record with GeomDataSize 0 and two points uses 2+0+7+6 = 15 values.
				Polyline polyline = new Polyline();

				polyline.Type = (PolylineTypeE)doubles.Pop();
				polyline.GeomDataSize = (int)doubles.Pop();

				// Arc records are read as exactly 12 values (start, end, center, vector),
				// regardless of GeomDataSize.
				if(polyline.Type == PolylineTypeE.ArcOrCircle)
				{
					Point3D circumferenceStart = new Point3D(doubles.Pop(), doubles.Pop(), doubles.Pop());
					Point3D circumferenceEnd = new Point3D(doubles.Pop(), doubles.Pop(), doubles.Pop());
					Point3D arcCenter = new Point3D(doubles.Pop(), doubles.Pop(), doubles.Pop());
					Vector3D arcBiPlane = new Vector3D(doubles.Pop(), doubles.Pop(), doubles.Pop());

					polyline.GeomData = new GeomData(circumferenceStart, circumferenceEnd, arcCenter, arcBiPlane);
				}
				else
				{
					// Non-arc geometry is popped and discarded according to its declared size.
					for (int g = 0; g < polyline.GeomDataSize; g++)
						doubles.Pop();
				}

				// The colour is stored as a COLORREF-style integer and converted by
				// ColorExtension.
				polyline.LineColour = ColorExtension.FromColorRef((int)doubles.Pop());
				polyline.LineStyle = (swLineStyles_e)doubles.Pop();
				polyline.LineFont = (int)doubles.Pop();
				polyline.LineWeight = doubles.Pop();
				polyline.LayerId = (int)doubles.Pop();
				polyline.LayerOverride = (LayerOverrideE)doubles.Pop();
				polyline.NumPolyPoints = (int)doubles.Pop();

				for (int i = 0; i < polyline.NumPolyPoints;i++ )
				{
					Point3D point = new Point3D(doubles.Pop(), doubles.Pop(), doubles.Pop());
					polyline.PolyPoints.Add(point);
				}

				polylines.Add(polyline);
			}
		}

		/// <summary>
		/// Maps the COM type T to the view entity kind. Any other T throws before the view is
		/// queried. TResult must wrap T so the helper can build each wrapper.
		/// </summary>
		public List<TResult> GetVisibleEntities<T, TResult>(AssemblyComponent component) where TResult : SolidWorksObject<T>
		{
			swViewEntityType_e entityType;

			if (typeof(T) == typeof(Edge))
				entityType = swViewEntityType_e.swViewEntityType_Edge;
			else if (typeof(T) == typeof(Vertex))
				entityType = swViewEntityType_e.swViewEntityType_Vertex;
			else if (typeof(T) == typeof(Face2))
				entityType = swViewEntityType_e.swViewEntityType_Face;
			else if(typeof(T) == typeof(SilhouetteEdge))
				entityType = swViewEntityType_e.swViewEntityType_SilhouetteEdge;
			else
				throw new ArgumentOutOfRangeException("T","The entity type is not supported. Only face, edge, vertex and silhouette edges are supported");
			
			return Helpers.GetArrayAsList<T, TResult>(_baseObject.GetVisibleEntities2(component.COMObject, (int)entityType) as Array);
		}

		public List<DrawingViewComponent> GetVisibleDrawingComponents()
		{	
			// The returned DrawingComponent objects are wrapped as DrawingViewComponent instances.
			return Helpers.GetArrayAsList<DrawingComponent, DrawingViewComponent>(_baseObject.GetVisibleDrawingComponents() as Array);
		}

		public bool SelectEntity(ModelEntity entity, bool append)
		{
			// append=false replaces the current selection, and true adds to it.
			return _baseObject.SelectEntity(entity.COMObject, append);
		}

		public swDisplayMode_e GetDisplayMode()
		{
			return (swDisplayMode_e)_baseObject.GetDisplayMode2();
		}

		public bool GetDisplayEdgesInShadedMode()
		{
			return _baseObject.GetDisplayEdgesInShadedMode();
		}

		public bool GetUseParentDisplayMode()
		{
			return _baseObject.GetUseParentDisplayMode();
		}

		/// <summary>
		/// swSHADED_EDGES is not passed on directly; it becomes swSHADED with the edges flag set.
		/// The faceted flag is true only for the three faceted modes.
		/// </summary>
		public bool SetDisplayMode(bool useParent, swDisplayMode_e mode)
		{
			bool displayEdges = false;
			if (mode == swDisplayMode_e.swSHADED_EDGES)
			{
				displayEdges = true;
				mode = swDisplayMode_e.swSHADED;
			}

			bool facetted = mode == swDisplayMode_e.swFACETED_HIDDEN || mode == swDisplayMode_e.swFACETED_HIDDEN_GREYED || mode == swDisplayMode_e.swFACETED_WIREFRAME;

			return _baseObject.SetDisplayMode3(useParent, (int)mode, facetted, displayEdges);
		}

		/// <summary>
		/// This overload passes the caller's faceted and edges flags unchanged.
		/// </summary>
		public bool SetDisplayMode(bool useParent, swDisplayMode_e mode, bool facetted, bool edges)
		{
			return _baseObject.SetDisplayMode3(useParent, (int)mode, facetted, edges);
		}

		public ModelBomTableAnnotation InsertBomTable(swBOMConfigurationAnchorType_e tableAnchor, swBomType_e type, string template, bool detailedCutList, string configuration = null, bool hidden = false, swNumberingType_e indentedNumberingType = swNumberingType_e.swNumberingType_None, Point2D? location = null)
		{
			// A null or whitespace configuration is sent as an empty string.
			string config = string.IsNullOrWhiteSpace(configuration) ? string.Empty : configuration;

			// When location is null, the first argument is true and both coordinates are sent as
			// 0. Otherwise the given X and Y are used.
			BomTableAnnotation table = _baseObject.InsertBomTable4(
				!location.HasValue,
				location.HasValue ? location.GetValueOrDefault().X : 0,
				location.HasValue ? location.GetValueOrDefault().Y : 0,
				(int)tableAnchor,
				(int)type,
				config,
				template,
				hidden,
				(int)indentedNumberingType,
				detailedCutList);

			// A null result from the view maps to a null wrapper.
			if (table is null)
				return null;

			return new ModelBomTableAnnotation(table);
		}

		public List<ModelNote> BalloonEntities(SolidWorksApplication solidworksApplication, Drawing drawing, List<ModelEntity> entities, DrawingBalloonOptions balloonOptions = null, double scale = 1.1)
		{
			#region Parameters Check
			if (solidworksApplication == null)
				throw new ArgumentNullException("solidworksApplication");

			if (drawing == null)
				throw new ArgumentNullException("drawing");
			
			// An empty list is rejected with the same exception as a null list.
			if (entities is null || !entities.Any())
				throw new ArgumentNullException("entities");
			#endregion
			
			Model model = drawing.Model;
			SolidWorksMathUtility mathUtility = solidworksApplication.GetMathUtility();

			// The outline is scaled about its own center by scale (1.1 by default) before the
			// corners are taken.
			Rectangle2D outline = Outline();
			outline = outline.Scale(scale,outline.Center());

			Point2D topLeft = outline.UpperLeft();
			Point2D topRight = outline.UpperRight();
			Point2D bottomLeft = outline.LowerLeft();
			Point2D bottomRight = outline.LowerRight();

			// Sheet math points need 3D coordinates, so each corner is lifted with z = 0.
			SolidWorksMathPoint mathTopLeft = mathUtility.CreateMathPoint(topLeft.ToPoint3D(0), false, false);
			SolidWorksMathPoint mathTopRight = mathUtility.CreateMathPoint(topRight.ToPoint3D(0), false, false);
			SolidWorksMathPoint mathBottomLeft = mathUtility.CreateMathPoint(bottomLeft.ToPoint3D(0), false, false);
			SolidWorksMathPoint mathBottomRight = mathUtility.CreateMathPoint(bottomRight.ToPoint3D(0), false, false);

			// Four magnetic lines are inserted on the sheet, one per side of the scaled outline,
			// each with equal spacing turned on.
			DrawingMagneticLine topMagneticLine = Sheet.InsertMagneticLine(mathTopLeft, mathTopRight);
			topMagneticLine.EqualSpacing = true;

			DrawingMagneticLine rightMagneticLine = Sheet.InsertMagneticLine(mathTopRight, mathBottomRight);
			rightMagneticLine.EqualSpacing = true;

			DrawingMagneticLine bottomMagneticLine = Sheet.InsertMagneticLine(mathBottomLeft, mathBottomRight);
			bottomMagneticLine.EqualSpacing = true;

			DrawingMagneticLine leftMagneticLine = Sheet.InsertMagneticLine(mathTopLeft, mathBottomLeft);
			leftMagneticLine.EqualSpacing = true;

			// Each 2D side is paired with its magnetic line so the nearest line can be found from
			// a balloon position.
			List<(Line2D Line, DrawingMagneticLine MagneticLine)> magneticLines = new List<(Line2D, DrawingMagneticLine)>()
			{
				(new Line2D(topLeft,topRight),topMagneticLine),
				(new Line2D(topRight,bottomRight),rightMagneticLine),
				(new Line2D(bottomLeft,bottomRight),bottomMagneticLine),
				(new Line2D(topLeft,bottomLeft),leftMagneticLine)
			};

			if (balloonOptions == null)
			{
				balloonOptions = model.Extension.CreateBalloonOptions();
			}

			List<(Point2D BalloonPosition, ModelNote Balloon, DrawingMagneticLine MagneticLine)> magneticallyOrderedBalloons = new List<(Point2D, ModelNote, DrawingMagneticLine)>();

			foreach (ModelEntity entity in entities)
			{
				if (entity != null)
				{
					// Entities that are null or fail to select are skipped without error.
					// Selecting without append leaves only this entity selected when the balloon
					// is inserted.
					if (SelectEntity(entity, false))
					{
						ModelNote balloon = model.Extension.InsertBomBalloon(balloonOptions);

						ModelAnnotation balloonAnnotation = balloon.GetAnnotation();

						Point3D balloonPosition = balloonAnnotation.GetPosition();
						Point2D balloonPosition2D = balloonPosition.ToPoint2D();

						// The last leader point sets the sort order later, while the nearest-line
						// choice uses the balloon's own position.
						Point3D balloonLeaderPosition = balloon.GetLeaderInfo().Last();

						(Line2D Line, DrawingMagneticLine MagneticLine) closestMagneticLine = magneticLines.Aggregate((l1, l2) =>
						{
							// On equal distances the later line in the list wins, because the
							// comparison is strict.
							return l1.Line.DistanceToPoint(balloonPosition2D, false) < l2.Line.DistanceToPoint(balloonPosition2D, false) ? l1 : l2;
						});

						magneticallyOrderedBalloons.Add((balloonLeaderPosition.ToPoint2D(), balloon, closestMagneticLine.MagneticLine));
					}
				}
			}

			// Balloons on the top and bottom lines are attached in ascending X order of their
			// leader point.
			foreach ((Point2D BalloonPosition, ModelNote Balloon, DrawingMagneticLine MagneticLine) info in magneticallyOrderedBalloons.Where(b => b.MagneticLine == topMagneticLine || b.MagneticLine == bottomMagneticLine).OrderBy(b=>b.BalloonPosition.X))
			{
				info.MagneticLine.AddNote(info.Balloon, 1);
			}

			// Balloons on the left and right lines are attached in ascending Y order of their
			// leader point.
			foreach ((Point2D BalloonPosition, ModelNote Balloon, DrawingMagneticLine MagneticLine) info in magneticallyOrderedBalloons.Where(b => b.MagneticLine == leftMagneticLine || b.MagneticLine == rightMagneticLine).OrderBy(b => b.BalloonPosition.Y))
			{
				info.MagneticLine.AddNote(info.Balloon, 0);
			}

			// The result keeps entity order, not attachment order, and holds one balloon per
			// selected entity.
			return magneticallyOrderedBalloons.Select(b => b.Balloon).ToList();
		}
		
		public ModelSketch GetSketch()
		{
			// GetSketch and the GetFirst methods below each return null when the view returns
			// nothing.
			Sketch sketch = _baseObject.GetSketch() as Sketch;

			if (sketch is null)
				return null;

			return new ModelSketch(sketch);
		}

		public List<ModelDisplayDimension> GetDisplayDimensions()
		{
			// This getter and the other list getters below wrap each element of the array the view
			// returns.
			return Helpers.GetArrayAsList<DisplayDimension,ModelDisplayDimension>(_baseObject.GetDisplayDimensions() as Array);
		}

		public swViewAlignment_e GetAlignment()
		{
			return (swViewAlignment_e)_baseObject.GetAlignment();
		}

		public void RemoveAlignment()
		{
			_baseObject.RemoveAlignment();
		}

		public DrawingSectionView GetSection()
		{
			DrSection drSection = _baseObject.GetSection() as DrSection;

			if (drSection is null)
				return null;

			return new DrawingSectionView(drSection);
		}

		public ModelNote GetFirstNote()
		{
			Note note = _baseObject.GetFirstNote() as Note;

			if (note is null)
				return null;

			return new ModelNote(note);
		}

		public List<ModelNote> GetNotes()
		{
			return Helpers.GetArrayAsList<Note,ModelNote>(_baseObject.GetNotes() as Array);
		}

		public ModelAnnotation GetFirstAnnotation()
		{
			Annotation annotation = _baseObject.GetFirstAnnotation3();

			if (annotation is null)
				return null;

			return new ModelAnnotation(annotation);
		}

		public List<ModelAnnotation> GetAnnotations()
		{
			return Helpers.GetArrayAsList<Annotation, ModelAnnotation>(_baseObject.GetAnnotations() as Array);
		}

		public int GetAnnotationCount()
		{
			return _baseObject.GetAnnotationCount();
		}
		
		public ModelTableAnnotation GetFirstTableAnnotation()
		{
			TableAnnotation tableAnnotation = _baseObject.GetFirstTableAnnotation();

			if (tableAnnotation is null)
				return null;

			return new ModelTableAnnotation(tableAnnotation);
		}

		public List<ModelTableAnnotation> GetTableAnnotations()
		{
			return Helpers.GetArrayAsList<TableAnnotation, ModelTableAnnotation>(_baseObject.GetTableAnnotations() as Array);

		}

		public int GetTableAnnotationCount()
		{
			return _baseObject.GetTableAnnotationCount();
		}

		public bool HasDesignTable()
		{
			return _baseObject.HasDesignTable();
		}

		public bool ReplaceViewWithSketch()
		{
			return _baseObject.ReplaceViewWithSketch();
		}

		public string GetReferencedModelName()
		{
			return _baseObject.GetReferencedModelName();
		}

		public void SetResolvedToLightweight()
		{
			// Sets the view to lightweight, the reverse of SetLightweightToResolved below.
			_baseObject.SetResolvedToLightweight();
		}

		public void SetLightweightToResolved()
		{
			_baseObject.SetLightweightToResolved();
		}

		public bool IsLightweight()
		{
			return _baseObject.IsLightweight();
		}

		public override string ToString()
		{
			// Name calls GetName2 on each access, so the text always matches the current view
			// name.
			return Name;
		}
	}
}
