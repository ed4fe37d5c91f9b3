/*
 * Hosts a colour picker that passes its Parameter dependency property to a view model it owns. The
 * inner grid binds to that view model, not to the control's own DataContext, so the control still
 * inherits the caller's DataContext for outside bindings.
 */
using System.Windows;
using PrivaLor.WpfHelper.MahApps;

namespace SolidQueue.UI;

public partial class ColourPickerControl : UserControlThemed
{
  #region Fields

  internal ColourPickerControlViewModel ViewModel { get; } = new();

  #endregion Fields

  #region Constructors

  public ColourPickerControl()
  {
    InitializeComponent();
    TopGrid.DataContext = ViewModel;
  }

  #endregion Constructors

  #region Properties

  public SolidQueueColourPickerParameter? Parameter
  {
    get { return GetValue(ParameterProperty) as SolidQueueColourPickerParameter; }
    set { SetValue(ParameterProperty, value); }
  }

  public static readonly DependencyProperty ParameterProperty =
      DependencyProperty.Register(nameof(Parameter),
                                  typeof(SolidQueueColourPickerParameter),
                                  typeof(ColourPickerControl),
                                  new UIPropertyMetadata(null, new PropertyChangedCallback(ParameterPropertyChanged)));

  /// <summary>
  /// Runs on every change of Parameter. A value that is not a SolidQueueColourPickerParameter
  /// reaches the view model as null.
  /// </summary>
  static void ParameterPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
  {
    (source as ColourPickerControl)!.ViewModel.Parameter = e.NewValue as SolidQueueColourPickerParameter;
  }

  #endregion Properties
}
