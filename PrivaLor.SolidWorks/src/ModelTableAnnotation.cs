/*
 * Wraps a SolidWorks table annotation with index-based row, column and cell operations. Each
 * operation forwards to the COM object and casts integer codes to swconst enums. AsBomTable and
 * AsRevisionTable reinterpret the same COM object as a specific table kind, and GetNext moves to
 * the following table. GetOutLine combines several of these calls: it reads the split information,
 * adds up the widths and heights of visible columns and rows, and shifts the annotation's position
 * by the anchor corner to build a 2D rectangle.
 */
using Geo.NET.Geometry;
using Geo.NET.Shapes;
using System;
using SWInt =  SolidWorks.Interop.sldworks;
using SWSwConst = SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
  public class ModelTableAnnotation : SolidWorksObject<SWInt.TableAnnotation>
  {
    public ModelTableAnnotation(SWInt.ITableAnnotation tableAnnotation) : base((SWInt.TableAnnotation)tableAnnotation)
    {
    }

    public ModelTableAnnotation(SWInt.TableAnnotation tableAnnotation) : base(tableAnnotation)
    {
    }

    public bool Anchored { get => _baseObject.Anchored; set => _baseObject.Anchored = value; }

    public SWSwConst.swBOMConfigurationAnchorType_e AnchorType { get => (SWSwConst.swBOMConfigurationAnchorType_e)_baseObject.AnchorType; set => _baseObject.AnchorType = (int)value; }

    public string Title
    {
      get => _baseObject.Title;
      set
      {
        _baseObject.Title = value;
      }
    }

    public bool TitleVisible
    {
      get => _baseObject.TitleVisible;
      set
      {
        _baseObject.TitleVisible = value;
      }
    }

    /// <summary>
    /// GetOutLine loops up to TotalColumnCount and TotalRowCount and checks each index for hidden
    /// state itself.
    /// </summary>
    public int ColumnCount => _baseObject.ColumnCount;

    public int TotalColumnCount => _baseObject.TotalColumnCount;

    public int RowCount => _baseObject.RowCount;

    public int TotalRowCount => _baseObject.TotalRowCount;

    public SWSwConst.swTextJustification_e TextHorizontalJustification { get => (SWSwConst.swTextJustification_e)_baseObject.TextHorizontalJustification; set => _baseObject.TextHorizontalJustification = (int)value; }

    public SWSwConst.swTextAlignmentVertical_e TextVerticalJustification { get => (SWSwConst.swTextAlignmentVertical_e)_baseObject.TextVerticalJustification; set => _baseObject.TextVerticalJustification = (int)value; }

    public SWSwConst.swTableAnnotationType_e Type => (SWSwConst.swTableAnnotationType_e)_baseObject.Type;

    public ModelBomTableAnnotation AsBomTable()
    {
      // Uses an as-cast: when the table is not a BOM table, the cast gives null and the method
      // returns null. Callers can therefore test the table kind without catching exceptions.
      var bomTableAnnotation = _baseObject as SWInt.BomTableAnnotation;
      if (bomTableAnnotation == null)
      {
        return null;
      }
      return new ModelBomTableAnnotation(bomTableAnnotation);
    }

    public ModelRevisionTableAnnotation AsRevisionTable()
    {
      // Same test-by-cast pattern as AsBomTable, for revision tables.
      var revisionTable = _baseObject as SWInt.RevisionTableAnnotation;
      if (revisionTable == null)
      {
        return null;
      }
      return new ModelRevisionTableAnnotation(revisionTable);
    }

    /// <summary>
    /// The indexed COM property is split into a getter, ColumnHidden, and a setter, HideColumn.
    /// RowHidden and HideRow do the same for rows.
    /// </summary>
    public bool ColumnHidden(int columnIndex) => _baseObject.get_ColumnHidden(columnIndex);

    public void HideColumn(int columnIndex, bool hidden) => _baseObject.set_ColumnHidden(columnIndex, hidden);

    public bool RowHidden(int rowIndex) => _baseObject.get_RowHidden(rowIndex);

    public void HideRow(int rowIndex, bool hidden) => _baseObject.set_RowHidden(rowIndex, hidden);

    public string DisplayedText(int rowIndex, int columnIndex) => _baseObject.get_DisplayedText(rowIndex, columnIndex);

    /// <summary>
    /// Reads through get_Text2 with the includeHidden flag. DisplayedText takes no such flag.
    /// </summary>
    public string Text(int rowIndex, int columnIndex, bool includeHidden = false) => _baseObject.get_Text2(rowIndex, columnIndex, includeHidden);

    /// <summary>
    /// The API setter takes includeHidden before the text, so the wrapper reorders the arguments to
    /// keep the optional flag last.
    /// </summary>
    public void SetText(int rowIndex, int columnIndex, string text, bool includeHidden = false) => _baseObject.set_Text2(rowIndex, columnIndex, includeHidden, text);

    public bool DeleteRow(int rowIndex) => _baseObject.DeleteRow(rowIndex);

    public bool DeleteColumn(int columnIndex) => _baseObject.DeleteColumn(columnIndex);

    public bool MoveRow(int rowIndex, SWSwConst.swTableItemInsertPosition_e relativePosition, int destinationIndex) => _baseObject.MoveRow(rowIndex, (int)relativePosition, destinationIndex);

    public bool MoveColumn(int columnIndex, SWSwConst.swTableItemInsertPosition_e relativePosition, int destinationIndex) => _baseObject.MoveColumn(columnIndex, (int)relativePosition, destinationIndex);

    public bool InsertRow(SWSwConst.swTableItemInsertPosition_e relativePosition, int destinationIndex) => _baseObject.InsertRow((int)relativePosition, destinationIndex);

    /// <summary>
    /// Calls InsertColumn2, which adds a column title and a width style to the arguments InsertRow
    /// takes.
    /// </summary>
    public bool InsertColumn(SWSwConst.swTableItemInsertPosition_e relativePosition, int destinationIndex, string name, SWSwConst.swInsertTableColumnWidthStyle_e widthStyle) => _baseObject.InsertColumn2((int)relativePosition, destinationIndex, name, (int)widthStyle);

    public bool MergeCells(int rowStart, int columnStart, int rowEnd, int columnEnd) => _baseObject.MergeCells(rowStart, columnStart, rowEnd, columnEnd);

    public string GetColumnTitle(int columnIndex) => _baseObject.GetColumnTitle(columnIndex);

    public AnnotationTextFormat GetCellTextFormat(int rowIndex, int columnIndex)
    {
      var textFormat = _baseObject.GetCellTextFormat(rowIndex, columnIndex);
      if (textFormat == null)
      {
        return null;
      }
      return new AnnotationTextFormat(textFormat);
    }

    public AnnotationTextFormat GetTextFormat()
    {
      var textFormat = _baseObject.GetTextFormat();
      if (textFormat == null)
      {
        return null;
      }
      return new AnnotationTextFormat(textFormat);
    }

    public bool SaveAsPDF(string savePath)
    {
      if (string.IsNullOrWhiteSpace(savePath))
      {
        // A null, empty or whitespace-only path throws ArgumentNullException before the API is
        // called.
        throw new ArgumentNullException(nameof(savePath));
      }
      return _baseObject.SaveAsPDF(savePath);
    }

    public ModelAnnotation GetAnnotation()
    {
      var annotation = _baseObject.GetAnnotation();
      if (annotation == null)
      {
        return null;
      }
      return new ModelAnnotation(annotation);
    }

    public ModelTableAnnotation GetNext()
    {
      // Returns null at the end of the chain, so a loop can walk tables until GetNext gives null.
      var nextTable = _baseObject.GetNext();
      if (nextTable == null)
      {
        return null;
      }
      return new ModelTableAnnotation(nextTable);
    }

    public double GetRowHeight(int rowIndex) => _baseObject.GetRowHeight(rowIndex);

    public double GetColumnWidth(int columnIndex) => _baseObject.GetColumnWidth(columnIndex);

    public bool IsCellMerged(int rowIndex, int columnIndex, out int withRow, out int withColumn)
    {
      // The out values start at 0 because the API call takes them by ref.
      withRow = 0;
      withColumn = 0;
      var result = _baseObject.IsCellMerged(rowIndex, columnIndex, ref withRow, ref withColumn);
      if (!result)
      {
        // When the cell is not merged, both out values become -1, so a 0 cannot be mistaken for a
        // merge partner at row or column 0.
        withRow = -1;
        withColumn = -1;
        return result;
      }
      var withRowLocal = withRow;
      var withColumnLocal = withColumn;
      withRow = withRowLocal;
      withColumn = withColumnLocal;
      return result;
    }

    public SWSwConst.swTextJustification_e GetCellTextHorizontalJustification(int rowIndex, int columnIndex) => (SWSwConst.swTextJustification_e)_baseObject.get_CellTextHorizontalJustification(rowIndex, columnIndex);

    public SWSwConst.swTextAlignmentVertical_e GetCellTextVerticalJustification(int rowIndex, int columnIndex) => (SWSwConst.swTextAlignmentVertical_e)_baseObject.get_CellTextVerticalJustification(rowIndex, columnIndex);

    public bool UnmergeCells(int rowIndex, int columnIndex) => _baseObject.UnmergeCells(rowIndex, columnIndex);

    public SWSwConst.swTableSplitDirection_e GetSplitInformation(out int index, out int count, out int rangeStart, out int rangeEnd)
    {
      // Zeroed so they can be passed by ref. The API fills them, and its integer result is cast to
      // the split direction enum.
      index = 0;
      count = 0;
      rangeStart = 0;
      rangeEnd = 0;
      return (SWSwConst.swTableSplitDirection_e)_baseObject.GetSplitInformation(ref index, ref count, ref rangeStart, ref rangeEnd);
    }

    public Rectangle2D GetOutLine()
    {
      // Only the split direction and rangeEnd are used here; the index, count and range start are
      // discarded.
      var splitDirection = GetSplitInformation(out var _, out var _, out var _, out var rangeEnd);
      var width = 0.0;
      var height = 0.0;

      // For a vertical split, only columns from 0 up to rangeEnd (exclusive) are summed; otherwise
      // every column is. For example, visible widths of 0.02, 0.03 and 0.05 give 0.10 with no
      // split, or 0.05 with rangeEnd 2. Hidden columns add no width.
      for (int columnIndex = 0; columnIndex < (splitDirection == SWSwConst.swTableSplitDirection_e.swTableSplit_Vertical ? rangeEnd : TotalColumnCount); columnIndex++)
      {
        if (!ColumnHidden(columnIndex))
        {
          width += GetColumnWidth(columnIndex);
        }
      }

      // Rows follow the same rule, with a horizontal split limiting the range. Hidden rows add no
      // height.
      for (int rowIndex = 0; rowIndex < (splitDirection == SWSwConst.swTableSplitDirection_e.swTableSplit_Horizontal ? rangeEnd : TotalRowCount); rowIndex++)
      {
        if (!RowHidden(rowIndex))
        {
          height += GetRowHeight(rowIndex);
        }
      }

      // The annotation position is the anchored corner. The switch below moves it to the
      // bottom-left corner: it subtracts height for top anchors and width for right anchors.
      var origin = GetAnnotation().GetPosition().ToPoint2D();
      switch (AnchorType)
      {
        case SWSwConst.swBOMConfigurationAnchorType_e.swBOMConfigurationAnchor_TopLeft:
          // For example, a TopLeft anchor at (0.10, 0.20) with height 0.05 gives an origin of
          // (0.10, 0.15).
          origin = origin.NewY(origin.Y - height);
          break;
        case SWSwConst.swBOMConfigurationAnchorType_e.swBOMConfigurationAnchor_TopRight:
          origin = new Point2D(origin.X - width, origin.Y - height);
          break;
        case SWSwConst.swBOMConfigurationAnchorType_e.swBOMConfigurationAnchor_BottomRight:
          origin = origin.NewX(origin.X - width);
          break;
        case SWSwConst.swBOMConfigurationAnchorType_e.swBOMConfigurationAnchor_BottomLeft:
          break;
        // Any anchor type other than the four corners throws, so no rectangle is built for it.
        default:
          throw new ArgumentOutOfRangeException(nameof(AnchorType), "Anchor type is not handled");
      }

      // The rectangle is placed at the bottom-left origin, and its second argument is a point
      // built from the summed width and height.
      return new Rectangle2D(new CoordinateSystem2D(origin), new Point2D(width, height));
    }
  }
}
