// Usings for the files written with file-scoped namespaces and no using directives of their own
// (DrawingViewComponent, DrawingViewLine, EdgeCircleParams, EdgeCurve, EdgeCurveParamData,
// EdgeLineParams, FaceEdge, ModelEntity, ModelSplineParamData).
global using System;
global using System.Collections.Generic;
global using System.Drawing;
global using System.Linq;
global using Geo.NET;
global using Geo.NET.Geometry;
global using SolidWorks.Interop.sldworks;
global using SolidWorks.Interop.swconst;
