/*
 * Sets up a WPF application with MahApps styling and keeps its theme in step with the shared Theme
 * singleton. The constructor runs Initialise and then SetupAppTheme, and subclasses can override
 * either one. SetupAppTheme merges the resource dictionaries, registers the light and dark themes,
 * subscribes to Theme.Current.ThemeChanged and applies the current theme at once.
 */
using System;
using MahApps.Metro.Theming;
using PrivaLor.WpfHelper.MahApps;
using ControlzEx.Theming;
using System.Windows;

namespace PrivaLor.WpfHelper.MahApps
{
  public class DefaultApp : Application
  {
    public DefaultApp()
    {
      Initialise();
      SetupAppTheme();
    }

    protected virtual void Initialise() 
    { }

    protected virtual void SetupAppTheme()
    {
      ResourceDictionary mAppsControls = new ResourceDictionary() { Source = new Uri("pack://application:,,,/MahApps.Metro;component/Styles/Controls.xaml") };

      ResourceDictionary mAppsFonts = new ResourceDictionary() { Source = new Uri("pack://application:,,,/MahApps.Metro;component/Styles/Fonts.xaml") };

      Resources.MergedDictionaries.Add(mAppsControls);
      Resources.MergedDictionaries.Add(mAppsFonts);

      // These custom styles are added after the MahApps dictionaries so that they win for
      // duplicate keys, because WPF searches later merged dictionaries first.
      ResourceDictionary customStyles = new ResourceDictionary() { Source = new Uri("pack://application:,,,/PrivaLor.WpfHelper.MahApps;component/CustomStyles.xaml") };
      Resources.MergedDictionaries.Add(customStyles);

      Uri lightThemeUri = new Uri("pack://application:,,,/PrivaLor.WpfHelper.MahApps;component/Light.SolreLor.xaml");
      Uri darkThemeUri = new Uri("pack://application:,,,/PrivaLor.WpfHelper.MahApps;component/Dark.SolreLor.xaml");

      // Both themes must be registered before any ChangeTheme call looks them up by the name
      // "Light.SolreLor" or "Dark.SolreLor".
      ThemeManager.Current.AddLibraryTheme(new LibraryTheme(lightThemeUri, MahAppsLibraryThemeProvider.DefaultInstance));
      ThemeManager.Current.AddLibraryTheme(new LibraryTheme(darkThemeUri, MahAppsLibraryThemeProvider.DefaultInstance));

      Theme.Current.ThemeChanged += ThemeChanged;
      ThemeChanged(Theme.Current.CurrentTheme);
    }

    private void ThemeChanged(ThemeE theme)
    {
      // Any value other than Dark falls back to Light, so ThemeE.Light yields the theme name
      // "Light.SolreLor".
      string themeName = theme switch
      {
        ThemeE.Dark => "Dark",
        _ => "Light",
      };

      ThemeManager.Current.ChangeTheme(this, themeName + ".SolreLor");
    }
  }
}
