/*
 * Opens a window for managing one task's conditions, with a view model built from that task before
 * the XAML loads.
 */
using PrivaLor.WpfHelper.MahApps;

namespace SolidQueue.UI;

public partial class ConditionManagerWindow : MetroWindowThemed
{
  public ConditionManagerWindow(ISolidQueueTask task)
  {
    ViewModel = new ConditionManagerWindowViewModel(task);
    InitializeComponent();
    DataContext = ViewModel;
  }

  internal ConditionManagerWindowViewModel ViewModel { get; }
}
