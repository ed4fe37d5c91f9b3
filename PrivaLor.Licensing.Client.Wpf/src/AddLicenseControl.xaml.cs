/*
 * Hosts an AddLicenseControlViewModel in a themed WPF user control and exposes its two callbacks
 * as dependency properties so hosting XAML can bind them. The view model is created with the
 * control and becomes the data context of TopGrid only. When SuccessAction or PreActivationFunc
 * changes, a static change callback copies the new value onto the view model, which is where the
 * commands read it. ButtonText defaults to "Add" and is not passed to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using PrivaLor.Licensing.Client.Wpf.ViewModels;
using PrivaLor.WpfHelper.MahApps;
using PrivaLor.Licensing.Core.Interfaces;

namespace PrivaLor.Licensing.Client.Wpf;

/// <summary>
/// Interaction logic for AddLicenseControl.xaml
/// </summary>
public partial class AddLicenseControl : UserControlThemed
{
    /// <summary>
    /// Registered under the literal name "SuccessAction", which has to stay equal to the CLR
    /// property name for XAML to find it.
    /// </summary>
    public static readonly DependencyProperty SuccessActionProperty =
        DependencyProperty.Register("SuccessAction", typeof(Action<ILicenseFile>), typeof(AddLicenseControl),
        new UIPropertyMetadata(null, SuccessActionPropertyChanged));

    public static readonly DependencyProperty PreActivationFuncProperty =
        DependencyProperty.Register(nameof(PreActivationFunc), typeof(Func<Guid, Task<(bool AllowActivation, string ErrorMessage)>>), typeof(AddLicenseControl),
        new UIPropertyMetadata(null, PreActivationFuncPropertyChanged));

    public static readonly DependencyProperty ButtonTextProperty =
        DependencyProperty.Register("ButtonText", typeof(string), typeof(AddLicenseControl),
        new UIPropertyMetadata("Add"));

    public AddLicenseControl()
    {
        InitializeComponent();
        // Only TopGrid gets the view model, so the control's own data context stays inherited from
        // its parent, and bindings on SuccessAction and the other properties resolve there.
        TopGrid.DataContext = ViewModel;
    }

    internal AddLicenseControlViewModel ViewModel { get; } = new AddLicenseControlViewModel();

    public Action<ILicenseFile>? SuccessAction
    {
        get => GetValue(SuccessActionProperty) as Action<ILicenseFile>;
        set => SetValue(SuccessActionProperty, value);
    }

    private static void SuccessActionPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        => ((source as AddLicenseControl)!).ViewModel.SuccessAction = e.NewValue as Action<ILicenseFile>;

    public Func<Guid, Task<(bool AllowActivation, string ErrorMessage)>>? PreActivationFunc
    {
        get => GetValue(PreActivationFuncProperty) as Func<Guid, Task<(bool AllowActivation, string ErrorMessage)>>;
        set => SetValue(PreActivationFuncProperty, value);
    }

    private static void PreActivationFuncPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        => ((source as AddLicenseControl)!).ViewModel.PreActivationFunc = e.NewValue as Func<Guid, Task<(bool AllowActivation, string ErrorMessage)>>;

    public string? ButtonText
    {
        get => GetValue(ButtonTextProperty) as string;
        set => SetValue(ButtonTextProperty, value);
    }
}
