/*
 * Builds markdown lines that document a parameter set, with one heading and one table per
 * category. Each row links the parameter's type to an anchor in a shared task-parameters page.
 */
using System.Collections.Generic;
using System.Linq;

namespace SolidQueue;

internal static class MarkdownHelper
{
    public static List<string> GetParametersMarkdown(SolidQueueParameters parameters, int levelsToRoot)
    {
        List<string> markdown = [];

        // With no parameters the result is an empty list, with no heading at all.
        if (parameters.Parameters.Any())
        {
            markdown.AddRange(["## Parameters"]);

            List<string> tableHeader =
            [
                "|Parameter|Type|Description",
                "|-|-|-"
            ];

            // Categories appear in the order they first occur, and each gets its own heading and a
            // copy of the table header.
            foreach (string category in parameters.Parameters.Select(p => p.Category).Distinct().ToList())
            {
                markdown.Add("### " + category);
                markdown.AddRange(tableHeader);

                foreach (ISolidQueueParameterRow row in parameters.Parameters.Where(p => p.Category == category))
                {
                    // A multi parameter produces one row of its own, then one indented row for
                    // each child parameter.
                    if (row is ISolidQueueMultiParameter multiParameter)
                    {
                        //Add multiparameter first line
                        markdown.Add("|" + row.Title + "|Multi Parameter|" + row.Description);

                        foreach (SolidQueueMultiParameterItem multiParameterItem in multiParameter.Parameters)
                        {
                            markdown.Add(GetParameterMarkdown(multiParameterItem.Parameter, true, levelsToRoot));
                        }
                    }
                    else if (row is ISolidQueueParameter singleParameter)
                    {
                        markdown.Add(GetParameterMarkdown(singleParameter, false, levelsToRoot));
                    }
                }
            }
        }

        return markdown;
    }

    internal static string GetParameterMarkdown(ISolidQueueParameter singleParameter, bool childParameter, int levelsToRoot)
    {
        // The link prefix climbs levelsToRoot folders. For example, 2 gives "../../".
        string relative = string.Empty;
        for (int i = 0; i < levelsToRoot; i++)
        {
            relative += "../";
        }
        string type = singleParameter.ParameterUIType.GetEnumDescription();
        // The anchor is the type's description with spaces turned into hyphens, for example
        // "#Special-Variable". Child rows show the title as " *- Title*".
        return $"|{(childParameter ? " *- " : "")}{singleParameter.Title}{(childParameter ? "*" : "")}|[{type}]({relative}project/task-parameters.md#{type.Replace(" ", "-")})|{singleParameter.Description}";
    }
}
