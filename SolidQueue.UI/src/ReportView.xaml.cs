/*
 * Exposes a report display as a user control with five dependency properties (Report,
 * IsQueueRunning, AutoScrollLog, AllowReportTreeView, ShowSaveButton), each copying its new value
 * into a private view model through a static change callback. Host bindings target the control,
 * while the view model is the data context of the inner grid, so the XAML reads view model state.
 * Values flow one way, from control to view model; nothing here writes view model changes back to
 * the properties.
 */
using System.Windows;
using PrivaLor.WpfHelper.MahApps;

namespace SolidQueue.UI;

public partial class ReportView : UserControlThemed
{
  #region Fields

  /// <summary>
  /// Created once per control and kept for its lifetime, so every callback below writes into this
  /// same instance however often the report changes.
  /// </summary>
  internal ReportViewModel ViewModel { get; } = new();

  #endregion Fields

  #region Constructors

  public ReportView()
  {
    InitializeComponent();
    // Must follow InitializeComponent, because TopGrid exists only once the XAML is loaded;
    // setting it on the grid leaves the control's own DataContext inherited from the host, so the
    // host's bindings to these properties still resolve.
    TopGrid.DataContext = ViewModel;
  }

  #endregion Constructors

  #region Properties

  public ISolidQueueReport? Report
  {
    get { return GetValue(ReportProperty) as ISolidQueueReport; }
    set { SetValue(ReportProperty, value); }
  }

  /// <summary>
  /// Passes the report straight to the view model; null clears it.
  /// </summary>
  public static readonly DependencyProperty ReportProperty =
      DependencyProperty.Register(nameof(Report),
                                  typeof(ISolidQueueReport),
                                  typeof(ReportView),
                                  new UIPropertyMetadata(null, new PropertyChangedCallback(ReportPropertyChanged)));

  /// <summary>
  /// Runs only when the value actually changes, so the default null is never forwarded and the view
  /// model keeps its own initial Report until a host sets one.
  /// </summary>
  static void ReportPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
  {
    (source as ReportView)!.ViewModel.Report = e.NewValue as ISolidQueueReport;
  }

  public bool IsQueueRunning
  {
    get { return (bool)GetValue(IsQueueRunningProperty); }
    set { SetValue(IsQueueRunningProperty, value); }
  }

  /// <summary>
  /// Defaults to false so that a host must bind this explicitly while a queue runs.
  /// </summary>
  public static readonly DependencyProperty IsQueueRunningProperty =
      DependencyProperty.Register(nameof(IsQueueRunning),
                                  typeof(bool),
                                  typeof(ReportView),
                                  new UIPropertyMetadata(false, new PropertyChangedCallback(IsQueueRunningPropertyChanged)));

  /// <summary>
  /// The property is registered as bool, so the unboxing cast holds for every value that reaches
  /// this callback.
  /// </summary>
  static void IsQueueRunningPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
  {
    (source as ReportView)!.ViewModel.IsQueueRunning = (bool)e.NewValue;
  }

  public bool AutoScrollLog
  {
    get { return (bool)GetValue(AutoScrollLogProperty); }
    set { SetValue(AutoScrollLogProperty, value); }
  }

  public static readonly DependencyProperty AutoScrollLogProperty =
      DependencyProperty.Register(nameof(AutoScrollLog),
                                  typeof(bool),
                                  typeof(ReportView),
                                  new UIPropertyMetadata(false, new PropertyChangedCallback(AutoScrollLogPropertyChanged)));

  static void AutoScrollLogPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
  {
    (source as ReportView)!.ViewModel.AutoScrollLog = (bool)e.NewValue;
  }

  public bool AllowReportTreeView
  {
    get { return (bool)GetValue(AllowReportTreeViewProperty); }
    set { SetValue(AllowReportTreeViewProperty, value); }
  }

  /// <summary>
  /// Defaults to true, so the tree view is allowed unless a host turns it off.
  /// </summary>
  public static readonly DependencyProperty AllowReportTreeViewProperty =
      DependencyProperty.Register(nameof(AllowReportTreeView),
                                  typeof(bool),
                                  typeof(ReportView),
                                  new UIPropertyMetadata(true, new PropertyChangedCallback(AllowReportTreeViewPropertyChanged)));

  /// <summary>
  /// The registered default of true is not forwarded either; the view model's AllowReportTreeView
  /// stays as the view model initialised it until a host assigns a different value.
  /// </summary>
  static void AllowReportTreeViewPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
  {
    (source as ReportView)!.ViewModel.AllowReportTreeView = (bool)e.NewValue;
  }

  public bool ShowSaveButton
  {
    get { return (bool)GetValue(ShowSaveButtonProperty); }
    set { SetValue(ShowSaveButtonProperty, value); }
    }

  /// <summary>
  /// Defaults to false; the save button shows only when a host asks for it.
  /// </summary>
  public static readonly DependencyProperty ShowSaveButtonProperty =
      DependencyProperty.Register(nameof(ShowSaveButton),
                                  typeof(bool),
                                  typeof(ReportView),
                                  new UIPropertyMetadata(false,  new PropertyChangedCallback(ShowSaveButtonPropertyChanged)));

  /// <summary>
  /// The null-forgiving cast relies on this callback being registered only for ReportView, so the
  /// source is always this control type.
  /// </summary>
  static void ShowSaveButtonPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
  {
    (source as ReportView)!.ViewModel.ShowSaveButton = (bool)e.NewValue;
  }

  #endregion Properties

  /// <summary>
  /// Only calls the base handler; there is no extra theme handling for this view.
  /// </summary>
  protected override void ThemeChanged(ThemeE theme)
  {
    base.ThemeChanged(theme);
  }
}
