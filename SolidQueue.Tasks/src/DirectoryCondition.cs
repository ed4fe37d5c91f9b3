/*
 * Condition checked before a file is opened: it matches when the file path lies in a configured
 * directory, optionally including its sub-directories. The constructor registers the two
 * parameters under the same IDs the constants hold. PreOpenIsMatchInternal reads them back and
 * expands special variables in the directory. A blank directory returns null, so the condition
 * counts as not evaluated rather than as a mismatch.
 */
using System;
using System.IO;

namespace SolidQueue;

[SolidQueueCondition("Exists in Directory", "SolidQueue.Conditions.Icons.ExistsInDirectory-20x20.png", "General", "Checks if the file exists in a given directory (or sub directory of it)")]
public class DirectoryCondition : SolidQueueCondition
{
	internal const string DIRECTORY_PARAM_ID = "DirectoryPath";

	internal const string MATCH_SUB_DIRECTORIES_PARAM_ID = "MatchSubDirectories";

	public DirectoryCondition()
	{
		base.ConditionParameters.RegisterParameter(new SolidQueueFolderBrowserParameter("DirectoryPath", "Directory", "The directory to match", "C:\\MyFolder"));
		base.ConditionParameters.RegisterParameter(new SolidQueueBooleanParameter("MatchSubDirectories", "Match sub-directories", "If checked then sub directories will also be matched", defaultValue: true));
	}

	protected override bool? PreOpenIsMatchInternal(IFile file, ISpecialVariables specialVariables, IReportLogger logger)
	{
		string directoryPath = base.ConditionParameters.GetParameter<SolidQueueFolderBrowserParameter>("DirectoryPath").GetEvaluatedString(specialVariables);
		bool matchSubDirectories = base.ConditionParameters.GetParameter<SolidQueueBooleanParameter>("MatchSubDirectories").Value;
		if (string.IsNullOrWhiteSpace(directoryPath))
		{
			logger.Log(new ReportEntry(ReportEntryTypeE.Error, "'Directory Path' parameter was not specified, condition cannot be evaluated"));
			return null;
		}
		logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Checking if file path is in a sub directory of '{directoryPath}' ({(matchSubDirectories ? "in" : "ex")}cluding sub-directories)"));
		if (matchSubDirectories)
		{
			// Trailing separators are trimmed and exactly one is appended so sibling folders don't
			// match. For C:\MyFolder the prefix is C:\MyFolder\, so C:\MyFolder2\a.sldprt is not a
			// match.
			string directoryPrefix = directoryPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return file.FilePath.StartsWith(directoryPrefix, StringComparison.OrdinalIgnoreCase);
		}
		// Only the file's immediate folder is compared, case-insensitively and without trimming. A
		// directory given with a trailing separator, such as C:\MyFolder\, therefore does not
		// match here.
		return Path.GetDirectoryName(file.FilePath).Equals(directoryPath, StringComparison.OrdinalIgnoreCase);
	}
}
