/*
 * Wraps a SolidWorks revision table annotation and forwards revision edits, custom-property column
 * mapping and lookups to the COM object. Revision methods take an id, so a caller that starts from
 * a row uses GetIdForRowNumber first, and GetRowNumberForId goes the other way. The feature view
 * and the general table view are built on first access and cached.
 */
using SWInt =  SolidWorks.Interop.sldworks;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks
{
  public class ModelRevisionTableAnnotation : SolidWorksObject<SWInt.RevisionTableAnnotation>
  {
    ModelRevisionTableFeature _revisionTableFeature;

    public ModelRevisionTableAnnotation(SWInt.IRevisionTableAnnotation revisionTableAnnotation) : base((SWInt.RevisionTableAnnotation)revisionTableAnnotation)
    {
    }

    public ModelRevisionTableAnnotation(SWInt.RevisionTableAnnotation revisionTableAnnotation) : base(revisionTableAnnotation)
    {
    }

    public string CurrentRevision => _baseObject.CurrentRevision;

    /// <summary>
    /// Built on first read. Later reads reuse the cached wrapper without calling the API again.
    /// </summary>
    public ModelRevisionTableFeature RevisionTableFeature => _revisionTableFeature ?? (_revisionTableFeature = new ModelRevisionTableFeature(_baseObject.RevisionTableFeature));

    ModelTableAnnotation _tableAnnotation;
    /// <summary>
    /// Views the same COM object through its TableAnnotation interface, which gives access to the
    /// generic row, column and cell operations in ModelTableAnnotation.
    /// </summary>
    public ModelTableAnnotation TableAnnotation => _tableAnnotation ?? (_tableAnnotation = new ModelTableAnnotation(_baseObject as SWInt.TableAnnotation));

    public int AddRevision(string revision) => _baseObject.AddRevision(revision);

    public bool DeleteRevision(int revisionId, bool deleteSymbols) => _baseObject.DeleteRevision(revisionId, deleteSymbols);

    public List<string> GetAllCustomProperties() => Helpers.GetArrayAsList<string>(_baseObject.GetAllCustomProperties() as System.Array);

    public int GetAllCustomPropertiesCount() => _baseObject.GetAllCustomPropertiesCount();

    public string GetColumnCustomProperty(int columnIndex) => _baseObject.GetColumnCustomProperty(columnIndex);

    public int GetIdForRowNumber(int rowIndex) => _baseObject.GetIdForRowNumber(rowIndex);

    public string GetRevisionForId(int revisionId) => _baseObject.GetRevisionForId(revisionId);

    public int GetRevisionSymbolCount(int revisionId) => _baseObject.GetRevisionSymbolCount(revisionId);

    public int GetRowNumberForId(int revisionId) => _baseObject.GetRowNumberForId(revisionId);

    public DrawingSheet GetSheet()
    {
      var sheet = _baseObject.GetSheet();
      // When the API reports no sheet, the method returns null instead of a wrapper around null.
      if (sheet == null)
      {
        return null;
      }
      return new DrawingSheet(sheet);
    }

    public bool SetColumnCustomProperty(int columnIndex, string customProperty) => _baseObject.SetColumnCustomProperty(columnIndex, customProperty);
  }
}
