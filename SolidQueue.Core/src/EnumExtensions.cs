/*
 * Reflection helpers for enums: description lookup in both directions, and adding or removing flag
 * bits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace SolidQueue;

public static class EnumExtensions
{
    /// <summary>
    /// Uses the Description attribute if there is one, otherwise the member name. Combined flags
    /// values have no field, so they fall back to ToString().
    /// </summary>
    public static string GetEnumDescription(this Enum value)
    {
        return value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description
               ?? value.ToString();
    }

    /// <summary>
    /// Will get the enumeration from the description. It will also work with
    /// enum value.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="description"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    public static bool TryGetEnumFromDescription<T>(string description, out T result)
        where T : struct
    {
        Type type = typeof(T);
        if (!type.IsEnum)
        {
            throw new InvalidOperationException();
        }

        foreach (object enumValue in Enum.GetValues(type))
        {
            // The comparison is exact and case-sensitive, against either the description or the
            // member name. The first match in Enum.GetValues order wins.
            if (((Enum)enumValue).GetEnumDescription() == description ||
                enumValue.ToString() == description)
            {
                result = (T)enumValue;
                return true;
            }
        }
        result = default;
        return false;
    }
    public static T RemoveFlag<T>(this T value, T flag)
        where T: Enum
    {
        // Works through Int32, so enums whose values don't fit in an int throw. Example: value 7
        // with flag 2 gives 7 & ~2 = 5.
        int currentIntValue = Convert.ToInt32(value);
        int flagIntValue = Convert.ToInt32(flag);
        currentIntValue &= ~flagIntValue;
        return (T)Enum.ToObject(typeof(T), currentIntValue);
    }

    public static T AddFlag<T>(this T value, T flag)
        where T: Enum
    {
        // Example: value 5 with flag 2 gives 5 | 2 = 7. Adding a flag that is already set leaves
        // the value unchanged.
        int currentIntValue = Convert.ToInt32(value);
        int flagIntValue = Convert.ToInt32(flag);
        currentIntValue |= flagIntValue;
        return (T)Enum.ToObject(typeof(T), currentIntValue);
    }

    /// <summary>
    /// Returns one description for each value returned by Enum.GetValues, in that order.
    /// </summary>
    public static List<string> GetAllDescriptionsFromEnum<T>()
        where T : Enum
    {
        Type type = typeof(T);
        var descriptions = new List<string>();

        foreach (Enum enumValue in  Enum.GetValues(type))
        {
            descriptions.Add(enumValue.GetEnumDescription());
        }

        return descriptions;
    }
}
