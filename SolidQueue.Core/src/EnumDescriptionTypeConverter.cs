/*
 * A type converter that shows enum values as their Description text when converting to string.
 * Every other conversion is left to EnumConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace SolidQueue;

public class EnumDescriptionTypeConverter : EnumConverter
{
    public EnumDescriptionTypeConverter     (Type type)
        : base(type)
    {
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string))
        {
            return EnumToString(value);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Finds the field whose name matches value.ToString(). If there is no matching field, as with
    /// a combined flags value or an undefined number such as 42, the result is an empty string.
    /// Null also gives an empty string. A field with no Description, or an empty one, returns the
    /// member name.
    /// </summary>
    public static string EnumToString(object value)
    {
        if (value != null)
        {
            FieldInfo? fi = value.GetType().GetField(value.ToString()!);
            if (fi != null)
            {
                var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length == 0 || string.IsNullOrEmpty(attributes[0].Description))
                {
                    return value.ToString();
                }
                else
                {
                    return attributes[0].Description;
                }
            }
        }
        return string.Empty;
    }
}
