/*
 * Lists user interface themes; only the Windows-matching option carries its own Description text.
 */
using System.ComponentModel;

namespace SolidQueue;

[TypeConverter( typeof( EnumDescriptionTypeConverter ) )]
public enum UserInterfaceThemeE
{
    [Description( "Match Windows Setting" )]
    MatchWindowsSetting,
    Light,
    Dark,
}
