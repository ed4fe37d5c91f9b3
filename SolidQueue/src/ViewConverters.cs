using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;

namespace SolidQueue
{
    /// <summary>
    /// A tri-state header check box (bool?) over the view models' WinForms CheckState:
    /// Indeterminate is null.
    /// </summary>
    public class CheckStateToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
        {
            CheckState.Checked => true,
            CheckState.Unchecked => false,
            _ => null,
        };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value switch
        {
            true => CheckState.Checked,
            false => CheckState.Unchecked,
            _ => CheckState.Indeterminate,
        };
    }

    /// <summary>
    /// Visible when the flags value holds the flag given as the parameter (e.g. a file view column
    /// in FileViewHeaderColumns).
    /// </summary>
    public class HasFlagToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is Enum flags && parameter is Enum flag && flags.HasFlag(flag) ? Visibility.Visible : Visibility.Collapsed;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// True when the flags value holds the flag given as the parameter (menu check marks).
    /// </summary>
    public class HasFlagConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is Enum flags && parameter is Enum flag && flags.HasFlag(flag);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => System.Windows.Data.Binding.DoNothing;
    }

    /// <summary>
    /// Carries a DataContext to elements outside the visual tree (data grid columns, context
    /// menus), declared as a resource.
    /// </summary>
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(nameof(Data), typeof(object), typeof(BindingProxy));

        public object Data
        {
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        protected override Freezable CreateInstanceCore() => new BindingProxy();
    }
}
