/*
 * Lists three file processing orders, each with a display Description and a custom type converter.
 */
using System.ComponentModel;

namespace SolidQueue;

[TypeConverter( typeof( EnumDescriptionTypeConverter ) )]
public enum FileProcessingOrderE
{
    [Description( "None" )]
    None,
    [Description( "Bottom Up (default)" )]
    BottomUp,
    [Description( "Top Down" )]
    TopDown
}
