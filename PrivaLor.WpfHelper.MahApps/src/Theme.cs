/*
 * Holds the process-wide current theme as a singleton and registers both library themes when it is
 * created. It broadcasts changes through events that the application and windows use to re-apply
 * theme resources.
 */
using System;
using MahApps.Metro.Theming;
using ControlzEx.Theming;
using System.Windows;

namespace PrivaLor.WpfHelper.MahApps
{
  public class Theme
  {

    public event ThemeChangedEventArgs? ThemeChanged;
    public event ThemeChangedEventArgs? ThemeChanging;

    public delegate void ThemeChangedEventArgs(ThemeE theme);
    public static Theme Current { get; } = new Theme();

    public ThemeE CurrentTheme { get; private set; }

    internal Theme() 
    {
      Application? app = System.Windows.Application.Current;

      Uri lightThemeUri = new Uri("pack://application:,,,/PrivaLor.WpfHelper.MahApps;component/Light.SolreLor.xaml");
      Uri darkThemeUri = new Uri("pack://application:,,,/PrivaLor.WpfHelper.MahApps;component/Dark.SolreLor.xaml");

      ThemeManager.Current.AddLibraryTheme(new LibraryTheme(lightThemeUri, MahAppsLibraryThemeProvider.DefaultInstance));
      ThemeManager.Current.AddLibraryTheme(new LibraryTheme(darkThemeUri, MahAppsLibraryThemeProvider.DefaultInstance));

    }

    public void ChangeTheme(ThemeE theme)
    {
      // ThemeChanging fires before CurrentTheme is updated, so its handlers still read the old
      // value; ThemeChanged fires after the update.
      ThemeChanging?.Invoke(theme);
      CurrentTheme = theme;
      ThemeChanged?.Invoke(theme);
    }

    public void SetTheme(FrameworkElement element)
    {
      // This is the same mapping the application uses: Dark gives "Dark.SolreLor" and every other
      // value gives "Light.SolreLor".
      string themeName = CurrentTheme switch
      {
        ThemeE.Dark => "Dark",
        _ => "Light",
      };

      ThemeManager.Current.ChangeTheme(element, themeName + ".SolreLor");
    }

  }

}
