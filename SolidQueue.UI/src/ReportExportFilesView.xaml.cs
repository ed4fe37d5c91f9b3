/*
 * Shows a report's export files. The Report property is forwarded to a private view model that the
 * inner grid binds to, so callers only ever set Report.
 */
using System.Windows;
using PrivaLor.WpfHelper.MahApps;

namespace SolidQueue.UI;

internal partial class ReportExportFilesView : UserControlThemed
{
  #region Fields

  ReportExportFilesViewModel ViewModel { get; } = new();

  #endregion Fields

  #region Constructors

  public ReportExportFilesView()
  {
    InitializeComponent();
    TopGrid.DataContext = ViewModel;
  }

  #endregion Constructors

  #region Properties

  public ISolidQueueReport? Report
  {
    get { return GetValue(ReportProperty) as ISolidQueueReport; }
    set { SetValue(ReportProperty, value); }
  }

  public static readonly DependencyProperty ReportProperty =
      DependencyProperty.Register(nameof(Report),
                                  typeof(ISolidQueueReport),
                                  typeof(ReportExportFilesView),
                                  new UIPropertyMetadata(null, new PropertyChangedCallback(ReportPropertyChanged)));

  /// <summary>
  /// A null or non-report value reaches the view model as null.
  /// </summary>
  static void ReportPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
  {
    (source as ReportExportFilesView)!.ViewModel.Report = e.NewValue as ISolidQueueReport;
  }

  #endregion Properties
}
