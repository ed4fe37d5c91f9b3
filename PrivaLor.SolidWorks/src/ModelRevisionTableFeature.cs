/*
 * Wraps a SolidWorks revision table feature and links it to its feature and to its table
 * annotations. GetTableAnnotations turns the COM array into a list of ModelRevisionTableAnnotation
 * wrappers; each of those can reach this feature again through its RevisionTableFeature property.
 */
using System.Collections.Generic;
using SWInt = SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
  public class ModelRevisionTableFeature : SolidWorksObject<SWInt.RevisionTableFeature>
  {
    public ModelRevisionTableFeature(SWInt.IRevisionTableFeature revisionTableFeature) : base((SWInt.RevisionTableFeature)revisionTableFeature)
    {
    }

    public ModelRevisionTableFeature(SWInt.RevisionTableFeature revisionTableFeature) : base(revisionTableFeature)
    {
    }

    public ModelFeature GetFeature()
    {
      var feature = _baseObject.GetFeature();
      // A null feature from the API is returned as null, not wrapped.
      if (feature == null)
      {
        return null;
      }
      return new ModelFeature(feature);
    }

    /// <summary>
    /// Each returned element is cast to the API's revision table type and wrapped as a revision
    /// table wrapper.
    /// </summary>
    public List<ModelRevisionTableAnnotation> GetTableAnnotations() => Helpers.GetArrayAsList<SWInt.RevisionTableAnnotation, ModelRevisionTableAnnotation>(_baseObject.GetTableAnnotations() as System.Array);

    public int GetTableAnnotationCount() => _baseObject.GetTableAnnotationCount();
  }
}
