/*
 * Displays a report's entries in a tree grid and a flat grid, both bound to one view model.
 * Dependency properties feed that view model the report and the running, auto-scroll and tree-view
 * flags. Once a report is set, new entries scroll both grids to the end while auto-scroll is on.
 * Resizing the fifth column recomputes the tree grid's row height from the widest message.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using PrivaLor.WpfHelper.MahApps;
using Syncfusion.UI.Xaml.TreeGrid;

namespace SolidQueue.UI;

internal partial class ReportItemsView : UserControlThemed, IDisposable
{
  #region Constructors

  public ReportItemsView()
  {
    InitializeComponent();
    // SetupFilter is passed as a callback so the view model can have its filter applied to the
    // tree grid, which only the view can reach. InitializeComponent must run first so that
    // ReportDataGrid exists.
    ViewModel = new ReportItemsViewModel(SetupFilter);
    TopGrid.DataContext = ViewModel;
    ReportDataGrid.ResizingColumns += ReportDataGrid_ResizingColumns;
  }

  #endregion Constructors

  #region Properties

  internal ReportItemsViewModel ViewModel { get; }

  public ISolidQueueReport? Report
  {
    get => GetValue(ReportProperty) as ISolidQueueReport;
    set => SetValue(ReportProperty, value);
  }

  public static readonly DependencyProperty ReportProperty =
      DependencyProperty.Register(nameof(Report),
                                  typeof(ISolidQueueReport),
                                  typeof(ReportItemsView),
                                  new UIPropertyMetadata(null, new PropertyChangedCallback(ReportPropertyChanged)));

  static void ReportPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
  {
    var reportItemsView = source as ReportItemsView;

    reportItemsView!.ViewModel.Report = e.NewValue as ISolidQueueReport;
    if (reportItemsView.ViewModel.Report != null)
    {
      // The subscription is made only for a non-null report. Entries added afterwards trigger the
      // auto-scroll handler.
      reportItemsView.ViewModel.Report.ReportItems.CollectionChanged += reportItemsView.ReportItems_CollectionChanged;
    }
  }

  public bool IsQueueRunning
  {
    get { return (bool)GetValue(IsQueueRunningProperty); }
    set { SetValue(IsQueueRunningProperty, value); }
  }

  public static readonly DependencyProperty IsQueueRunningProperty =
      DependencyProperty.Register(nameof(IsQueueRunning),
                                  typeof(bool),
                                  typeof(ReportItemsView),
                                  new UIPropertyMetadata(false, new PropertyChangedCallback(IsQueueRunningPropertyChanged)));

  static void IsQueueRunningPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
  {
    (source as ReportItemsView)!.ViewModel.IsQueueRunning = (bool)e.NewValue;
  }

  public bool AutoScrollLog
  {
    get { return (bool)GetValue(AutoScrollLogProperty); }
    set { SetValue(AutoScrollLogProperty, value); }
  }

  public static readonly DependencyProperty AutoScrollLogProperty =
      DependencyProperty.Register(nameof(AutoScrollLog),
                                  typeof(bool),
                                  typeof(ReportItemsView),
                                  new UIPropertyMetadata(false, new PropertyChangedCallback(AutoScrollLogPropertyChanged)));

  static void AutoScrollLogPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
  {
    (source as ReportItemsView)!.ViewModel.AutoScrollLog = (bool)e.NewValue;
  }

  public bool AllowReportTreeView
  {
    get { return (bool)GetValue(AllowReportTreeViewProperty); }
    set { SetValue(AllowReportTreeViewProperty, value); }
  }

  public static readonly DependencyProperty AllowReportTreeViewProperty =
      DependencyProperty.Register(nameof(AllowReportTreeView),
                                  typeof(bool),
                                  typeof(ReportItemsView),
                                  new UIPropertyMetadata(true, new PropertyChangedCallback(AllowReportTreeViewPropertyChanged)));

  static void AllowReportTreeViewPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
  {
    (source as ReportItemsView)!.ViewModel.AllowReportTreeView = (bool)e.NewValue;
  }

  #endregion Properties

  #region Event Handlers

  private void ReportDataGrid_ResizingColumns(object? sender, Syncfusion.UI.Xaml.Grid.ResizingColumnsEventArgs e)
  {
    // Only a resize of column index 4 changes the row height; resizing any other column does
    // nothing here.
    if (e.ColumnIndex == 4)
    {
      var treeGrid = (SfTreeGrid)sender!;
      // Takes the five entries with the longest message strings, or fewer if the report has fewer.
      // Character count only approximates rendered width, so each candidate is measured next.
      var orderedReports = ViewModel.Report?.ReportItems.OrderBy(ri => ri.ReportEntry.Message!.Length).TakeLast(5);
      if (orderedReports == null || !orderedReports.Any())
      {
        return;
      }
      var textSize = orderedReports.Select(ri => TextHelper.GetTextSize(treeGrid, ri.ReportEntry.Message!)).
        Aggregate((s1, s2) => s1.Width >= s2.Width ? s1 : s2);

      // Example: a measured width of 500 in a column resized to 200 gives ceil(2.5) = 3 lines.
      var rowsNeeded = (int)Math.Ceiling(textSize.Width / e.Width);

      // Three lines of height 16 give 16*3+8 = 56. The row never goes below 24.
      treeGrid.RowHeight = Math.Max(24, textSize.Height * rowsNeeded + 8);
    }
  }

  void ReportItems_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
  {
    if (ViewModel.AutoScrollLog)
    {
      if (ReportDataGrid.View != null)
      {
        // The node count is passed as the target row index, so the tree grid scrolls toward its
        // end.
        var length = ReportDataGrid.View.Nodes.Count;


        ReportDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(length, 0));
      }
      // The flat grid is scrolled as well. An empty list gives -1 and is skipped.
      var lastItem = FlatReportDataGrid.Items.Count - 1;
      if (lastItem >= 0)
      {
        FlatReportDataGrid.ScrollIntoView(FlatReportDataGrid.Items[lastItem]!);
      }
    }
  }

  #endregion Event Handlers

  #region Methods

  private void SetupFilter()
  {
    if (ReportDataGrid.View != null)
    {
      // The filter is assigned only when none is set, so repeated calls keep the existing
      // predicate and just refresh it.
      ReportDataGrid.View.Filter ??= ViewModel.FilterNodes;
    }
    // Re-applies the filter. When the tree grid has no View yet, both steps are skipped.
    ReportDataGrid.View?.RefreshFilter();
  }

  public void Dispose()
  {
    // Releases the view model, which this view created and owns.
    ViewModel?.Dispose();
  }

  #endregion Methods
}
