/*
 * A MahApps window that re-applies the shared theme to itself whenever Theme.Current raises
 * ThemeChanged, from the constructor's subscription until the window closes.
 */
using System;
using MahApps.Metro.Controls;
using PrivaLor.WpfHelper.MahApps;
using System.Windows;

namespace PrivaLor.WpfHelper.MahApps
{

  public class MetroWindowThemed : MetroWindow
  {
    public MetroWindowThemed()
    {
      Theme.Current.ThemeChanged += ThemeChanged;
      Loaded += MetroWindowThemed_Loaded;
    }

    protected virtual void ThemeChanged(ThemeE theme)
    {
      Dispatcher.Invoke(() => Theme.Current.SetTheme(this));
    }

    private void MetroWindowThemed_Loaded(object sender, RoutedEventArgs e)
    {
      Theme.Current.ChangeTheme(Theme.Current.CurrentTheme);
    }

    protected override void OnClosed(EventArgs e)
    {
      // Unsubscribing stops the singleton's event from keeping the closed window referenced and
      // calling into it.
      Theme.Current.ThemeChanged -= ThemeChanged;
      base.OnClosed(e);
    }

  }

}
