/*
 * Wraps the anchor of a SolidWorks table. It exposes the anchor's position as a Point2D, its table
 * type as an enum, and its feature.
 */
using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using SWInt = SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
  public class ModelTableAnnotationAnchor : SolidWorksObject<SWInt.TableAnchor>
  {
    public ModelTableAnnotationAnchor(ITableAnchor tableAnchor) : base((SWInt.TableAnchor)tableAnchor)
    {
    }

    public ModelTableAnnotationAnchor(SWInt.TableAnchor tableAnchor) : base(tableAnchor)
    {
    }

    /// <summary>
    /// The API stores the position as a double array, so reads go through Point2D.FromArray and
    /// writes go through ToArray.
    /// </summary>
    public Point2D Position { get => Point2D.FromArray(_baseObject.Position as double[]); set => _baseObject.Position = value.ToArray(); }

    public swTableAnnotationType_e Type => (swTableAnnotationType_e)_baseObject.Type;

    public ModelFeature GetFeature()
    {
      // A null feature from the API stays null.
      var feature = _baseObject.GetFeature();
      if (feature == null)
      {
        return null;
      }
      return new ModelFeature(feature);
    }
  }
}
