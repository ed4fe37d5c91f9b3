/*
 * Base user control that applies the shared Theme's current theme to itself when built, on each
 * load, and on every theme change while loaded.
 */
using System.Windows.Controls;
using PrivaLor.WpfHelper.MahApps;
using ControlzEx.Theming;

namespace PrivaLor.WpfHelper.MahApps
{
  public class UserControlThemed : UserControl
  {

    public UserControlThemed()
    {
      // Subscribed only while loaded, so the static Theme does not hold unloaded instances.
      Loaded += (s, e) =>
      {
        // Removing first keeps repeated Loaded events from stacking duplicate handlers.
        Theme.Current.ThemeChanged -= ThemeChanged;
        Theme.Current.ThemeChanged += ThemeChanged;
        // Catches up on changes missed while unloaded.
        ThemeChanged(Theme.Current.CurrentTheme);
      };
      Unloaded += (s, e) => Theme.Current.ThemeChanged -= ThemeChanged;
      ThemeChanged(Theme.Current.CurrentTheme);
    }

    protected virtual void ThemeChanged(ThemeE theme)
    {
      // Runs SetTheme on the control's dispatcher thread and blocks the caller until it finishes.
      Dispatcher.Invoke(() => Theme.Current.SetTheme(this));
    }

  }

}
