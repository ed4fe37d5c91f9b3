// Stand-in for MahApps.Metro.IconPacks (not served by NuGet here): the icon SolidQueue creates in
// code. It is a plain control that keeps its Kind and draws nothing.
using System.Windows.Controls;

namespace MahApps.Metro.IconPacks
{
  public enum PackIconFontAwesomeKind
  {
    None,
    PencilAltSolid
  }

  public class PackIconFontAwesome : Control
  {
    public PackIconFontAwesomeKind Kind { get; set; }
  }
}
