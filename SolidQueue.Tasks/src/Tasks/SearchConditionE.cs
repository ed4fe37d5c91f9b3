/*
 * Four ways of comparing text, each with a description to display to the user.
 */
using System.ComponentModel;

namespace SolidQueue.Tasks
{
    internal enum SearchConditionE
    {
        [Description("Exact match")] IsEqual,
        [Description("Contains")] Contains,
        [Description("Starts with")] StartsWith,
        [Description("Ends with")]  EndsWith,
    }
}
