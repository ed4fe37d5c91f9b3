/*
 * Two theme choices; Light, being zero, is CurrentTheme's starting value.
 */
namespace PrivaLor.WpfHelper.MahApps
{
  public enum ThemeE { Light, Dark };
}
