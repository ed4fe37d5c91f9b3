using System.Windows.Controls;
using PrivaLor.WpfHelper.MahApps;
using ControlzEx.Theming;

namespace PrivaLor.WpfHelper.MahApps
{
  public class UserControlThemed : UserControl
  {

    public UserControlThemed()
    {
      // Never unsubscribed, so the static Theme holds every instance for the process lifetime.
      Theme.Current.ThemeChanged += ThemeChanged;
      ThemeChanged(Theme.Current.CurrentTheme);
    }

    protected virtual void ThemeChanged(ThemeE theme)
    {
      Dispatcher.Invoke(() => Theme.Current.SetTheme(this));
    }

  }

}
