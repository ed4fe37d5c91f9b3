/*
 * Converts between custom property type values and display names, and turns a property value into
 * text according to its type. Both name conversions use the same constants, so a name from
 * TypeToString converts back to the same enum value.
 */
using System;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    internal static class SwCustomInfoTypeExtensions
    {
        /// <summary>
        /// These display names are shared by both conversion directions, so changing one changes
        /// what is written and what is recognised.
        /// </summary>
        private const string UNKNOWN = "Unknown";
        private const string TEXT = "Text";
        private const string DATE = "Date";
        private const string NUMBER = "Number";
        private const string DOUBLE = "Double";
        private const string YESNO = "Yes or No";

        /// <summary>
        /// Values outside the six listed members return null rather than a name.
        /// </summary>
        internal static string TypeToString(this swCustomInfoType_e type)
        {
            return type switch
            {
                swCustomInfoType_e.swCustomInfoUnknown => UNKNOWN,
                swCustomInfoType_e.swCustomInfoText => TEXT,
                swCustomInfoType_e.swCustomInfoDate => DATE,
                swCustomInfoType_e.swCustomInfoNumber => NUMBER,
                swCustomInfoType_e.swCustomInfoDouble => DOUBLE,
                swCustomInfoType_e.swCustomInfoYesNo => YESNO,
                _ => null
            };
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "text" is not recognised; any unmatched string,
        /// including null, falls back to Unknown, so this never throws.
        /// </summary>
        internal static swCustomInfoType_e StringToswCustomInfoType_e(this string type)
        {
            return type switch
            {
                UNKNOWN => swCustomInfoType_e.swCustomInfoUnknown,
                TEXT => swCustomInfoType_e.swCustomInfoText,
                DATE => swCustomInfoType_e.swCustomInfoDate,
                NUMBER => swCustomInfoType_e.swCustomInfoNumber,
                DOUBLE => swCustomInfoType_e.swCustomInfoDouble,
                YESNO => swCustomInfoType_e.swCustomInfoYesNo,
                _ => swCustomInfoType_e.swCustomInfoUnknown
            };
        }

        internal static string ObjectToString(this swCustomInfoType_e type, object value)
        {
            return type switch
            {
                swCustomInfoType_e.swCustomInfoUnknown => (string)value,
                swCustomInfoType_e.swCustomInfoText => (string)value,
                swCustomInfoType_e.swCustomInfoDate => Convert.ToDateTime(value).ToString("dd/MM/yyyy"),
                swCustomInfoType_e.swCustomInfoNumber => Convert.ToDouble(value).ToString(),
                swCustomInfoType_e.swCustomInfoDouble => Convert.ToDouble(value).ToString(),
                swCustomInfoType_e.swCustomInfoYesNo => (string)value,
                _ => throw new Exception($"Enum {nameof(swCustomInfoType_e)} has been exhausted")
            };
        }


    }
}
