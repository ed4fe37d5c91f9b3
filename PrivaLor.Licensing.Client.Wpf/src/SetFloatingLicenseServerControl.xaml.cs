/*
 * Themed WPF user control that fronts a SetFloatingLicenseServerControlViewModel with the same
 * pattern as the license control: the view model is built with the control, set as TopGrid's data
 * context, and fed ProductName and SuccessAction through dependency property change callbacks.
 * Values set on the control reach the view model only through those callbacks, so the connect
 * command always reads the view model's copy.
 */
using System.Windows;
using System.Windows.Controls;
using PrivaLor.Licensing.Client.Wpf.ViewModels;
using PrivaLor.Licensing.Floating.Client;
using PrivaLor.WpfHelper.MahApps;

namespace PrivaLor.Licensing.Client.Wpf;

/// <summary>
/// Interaction logic for SetFloatingLicenseServerControl.xaml
/// </summary>
public partial class SetFloatingLicenseServerControl : UserControlThemed
{
    /// <summary>
    /// Defaults to null, so the floating license request is built with the view model's unset
    /// product name until a host sets or binds this.
    /// </summary>
    public static readonly DependencyProperty ProductNameProperty =
        DependencyProperty.Register("ProductName", typeof(string), typeof(SetFloatingLicenseServerControl),
        new UIPropertyMetadata(null, ProductNamePropertyChanged));

    public static readonly DependencyProperty SuccessActionProperty =
        DependencyProperty.Register(nameof(SuccessAction), typeof(Action<FloatingLicenseServerConfiguration>), typeof(SetFloatingLicenseServerControl),
        new UIPropertyMetadata(null, SuccessActionPropertyChanged));

    public SetFloatingLicenseServerControl()
    {
        InitializeComponent();
        TopGrid.DataContext = ViewModel;
    }

    internal SetFloatingLicenseServerControlViewModel ViewModel { get; } = new SetFloatingLicenseServerControlViewModel();

    public string? ProductName
    {
        get => GetValue(ProductNameProperty) as string;
        set => SetValue(ProductNameProperty, value);
    }

    /// <summary>
    /// A new value that is not a string, including null, reaches the view model as null.
    /// </summary>
    private static void ProductNamePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        => ((source as SetFloatingLicenseServerControl)!).ViewModel.ProductName = e.NewValue as string;

    public Action<FloatingLicenseServerConfiguration>? SuccessAction
    {
        get => GetValue(SuccessActionProperty) as Action<FloatingLicenseServerConfiguration>;
        set => SetValue(SuccessActionProperty, value);
    }

    private static void SuccessActionPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        => ((source as SetFloatingLicenseServerControl)!).ViewModel.SuccessAction = e.NewValue as Action<FloatingLicenseServerConfiguration>;
}
