/*
 * Shows one report in a window whose DataContext is a view model built from that report after the
 * XAML loads.
 */
using PrivaLor.WpfHelper.MahApps;

namespace SolidQueue.UI;

public partial class ReportWindow : MetroWindowThemed
{
  public ReportWindow(ISolidQueueReport report)
  {
    InitializeComponent();
    ViewModel = new ReportWindowViewModel(report);
    DataContext = ViewModel;
  }

  internal ReportWindowViewModel ViewModel { get; }

  protected override void ThemeChanged(ThemeE theme)
  {
    base.ThemeChanged(theme);
  }
}
