/*
 * Metadata for condition classes, read by SolidQueueCondition. A blank tooltip falls back to the
 * description.
 */
using System;

namespace SolidQueue;

public class SolidQueueConditionAttribute : Attribute
{
    public SolidQueueConditionAttribute(string name, string image, string category, string description, string tooltip = "")
    {
        Name = name;
        Image = image;
        Category = category;
        Description = description;
        Tooltip = string.IsNullOrWhiteSpace(tooltip) ? description : tooltip;
    }

    public string Name { get; }
    public string Image { get; }
    public string Category { get; }
    public string Description { get; }
    public string Tooltip { get; }
}
