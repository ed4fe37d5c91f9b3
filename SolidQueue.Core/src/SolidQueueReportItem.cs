/*
 * Bundles a report entry with the optional file, task and condition it relates to, kept in private
 * data-contract fields so they serialise under fixed names. Consumers read them through
 * getter-only properties, format them for display with ToString, and filter lists of items with
 * Contains.
 */
using System;
using System.Runtime.Serialization;

namespace SolidQueue;

/// <summary>
/// Used to load the datacontract for report items
/// </summary>
[DataContract]
public class SolidQueueReportItem : ISolidQueueReportItem
{
    [DataMember(Name = "File")]
    private IBatchFileItem _file;

    [DataMember(Name = "Task")]
    private ISolidQueueTask _task;

    [DataMember(Name = "Condition")]
    private ISolidQueueCondition _condition;

    [DataMember(Name = "Feedback")]
    private IReportEntry _reportEntry;

    internal SolidQueueReportItem()
    {
    }

    public SolidQueueReportItem(IReportEntry reportEntry, IBatchFileItem file = null, ISolidQueueTask task = null,
        ISolidQueueCondition condition = null)
    {
        _reportEntry = reportEntry;
        _file = file;
        _task = task;
        _condition = condition;
    }

    public IBatchFileItem File => _file;

    IFile IReportItem.File => File;

    public ISolidQueueTask Task => _task;

    public ISolidQueueCondition Condition => _condition;

    public IReportEntry ReportEntry => _reportEntry;

    public override string ToString()
    {
        // Missing parts are dropped together with their separator. A file path ending b.txt with
        // task Copy gives "b.txt - Copy - " followed by the entry text; with neither part, only
        // the entry text remains.
        return
            $"{(File == null ? string.Empty : (File?.FileNameWithExtension + " - "))}{(Task == null ? string.Empty : $"{Task} - ")}{ReportEntry}";
    }

    public bool Contains(string searchText)
    {
        // A null, empty or whitespace search matches every item. Otherwise the fields are tried in
        // order with case-insensitive substring matching, and the first hit returns true; null
        // parts count as no match.
        if (string.IsNullOrWhiteSpace(searchText))
        {
            return true;
        }

        if (File?.FilePath.Contains(searchText, StringComparison.OrdinalIgnoreCase) ?? false)
        {
            return true;
        }

        if (Task?.Name?.Contains(searchText, StringComparison.OrdinalIgnoreCase) ?? false)
        {
            return true;
        }

        if (Task?.Title?.Contains(searchText, StringComparison.OrdinalIgnoreCase) ?? false)
        {
            return true;
        }

        if (Condition?.Name?.Contains(searchText, StringComparison.OrdinalIgnoreCase) ?? false)
        {
            return true;
        }

        if (Condition?.Title?.Contains(searchText, StringComparison.OrdinalIgnoreCase) ?? false)
        {
            return true;
        }

        if (ReportEntry?.ReportEntryType.ToString().Contains(searchText, StringComparison.OrdinalIgnoreCase) ?? false)
        {
            return true;
        }

        if (ReportEntry?.Message?.Contains(searchText, StringComparison.OrdinalIgnoreCase) ?? false)
        {
            return true;
        }

        if (ReportEntry?.Time.ToString().Contains(searchText, StringComparison.OrdinalIgnoreCase) ?? false)
        {
            return true;
        }

        return false;
    }
}
