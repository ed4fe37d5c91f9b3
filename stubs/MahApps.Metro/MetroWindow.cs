// Stand-in for MahApps.Metro (not served by NuGet here): the types SolidQueue uses. MetroWindow is
// a plain WPF window; the resource dictionaries the program merges (Styles/Controls.xaml,
// Styles/Fonts.xaml) are in this assembly in their plainest form.
using System.Windows;
using System.Windows.Markup;
using ControlzEx.Theming;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
  public class MetroWindow : Window
  {
  }
}

namespace MahApps.Metro.Theming
{
  public class MahAppsLibraryThemeProvider : LibraryThemeProvider
  {
    public static readonly MahAppsLibraryThemeProvider DefaultInstance = new MahAppsLibraryThemeProvider();
  }
}
