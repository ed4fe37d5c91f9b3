/*
 * Condition checked before a file is opened: it compares two values, each with special variables
 * expanded, using a chosen text or numeric comparison. The constructor registers four parameters.
 * RegisterParameterEvents ties the case-sensitivity option's enabled state to the comparison type.
 * PreOpenIsMatchInternal parses both values as doubles up front and rejects a numeric comparison
 * unless both parse. It then dispatches on the comparison type, logging each check before
 * returning its result.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace SolidQueue;

[SolidQueueCondition("Value Comparison", "SolidQueue.Conditions.Icons.SpecialVariable-20x20.png", "General", "Evaluates a value and compares it with the expected value (supports special variables in both cases)")]
public class ValueComparisonCondition : SolidQueueCondition
{
	/// <summary>
	/// The first four members compare text and the last four compare numbers. That split is also
	/// listed as arrays in RegisterParameterEvents and PreOpenIsMatchInternal, so a new text
	/// comparison must be added to both arrays.
	/// </summary>
	private enum ComparisonTypeE
	{
		Equals,
		Contains,
		[Description("Starts With")]
		StartsWith,
		[Description("Ends With")]
		EndsWith,
		[Description("More Than (>)")]
		MoreThan,
		[Description("More than or equal to (>=)")]
		MoreThanOrEqualTo,
		[Description("Less Than (<)")]
		LessThan,
		[Description("Less than or equal to (<=)")]
		LessThanOrEqualTo
	}

	internal const string VALUE_TO_CHECK_PARAM_ID = "Value.ToCheck";

	internal const string VALUE_TO_COMPARE_PARAM_ID = "Value.ToCompare";

	internal const string COMPARISON_TYPE_PARAM_ID = "ComparisonType";

	internal const string CASE_SENSITIVE_PARAM_ID = "CaseSensitive";

	public ValueComparisonCondition()
	{
		base.ConditionParameters.RegisterParameter(new SolidQueueSpecialVariableParameter("Value.ToCheck", "Value", "The value to evaluate"));
		base.ConditionParameters.RegisterParameter(new SolidQueueSpecialVariableParameter("Value.ToCompare", "Comparison value", "The comparison value"));
		base.ConditionParameters.RegisterParameter(new SolidQueueEnumParameter<ComparisonTypeE>("ComparisonType", "Comparison Type", "The comparison type to use when checking the file name", ComparisonTypeE.Equals, true));
		base.ConditionParameters.RegisterParameter(new SolidQueueBooleanParameter("CaseSensitive", "Case sensitive", "If checked then the casing of the file name must also match", defaultValue: false));
	}

	protected override void RegisterParameterEvents()
	{
		SolidQueueEnumParameter<ComparisonTypeE> comparisonType = base.ConditionParameters.GetParameter<SolidQueueEnumParameter<ComparisonTypeE>>("ComparisonType");
		ISolidQueueParameter caseSensitivity = base.ConditionParameters.GetSingleParameter("CaseSensitive");
		comparisonType.ValueChanged += delegate
		{
			// Case sensitivity is enabled only for the four text comparisons. This runs only when
			// the value changes, so it does not set the initial enabled state.
			caseSensitivity.Enabled = new ComparisonTypeE[4]
			{
				ComparisonTypeE.Equals,
				ComparisonTypeE.Contains,
				ComparisonTypeE.StartsWith,
				ComparisonTypeE.EndsWith
			}.Contains(comparisonType.Value);
		};
	}

	protected override bool? PreOpenIsMatchInternal(IFile file, ISpecialVariables specialVariables, IReportLogger logger)
	{
		string valueToCheck = base.ConditionParameters.GetParameter<SolidQueueSpecialVariableParameter>("Value.ToCheck").GetEvaluatedString(specialVariables);
		string valueToCompare = base.ConditionParameters.GetParameter<SolidQueueSpecialVariableParameter>("Value.ToCompare").GetEvaluatedString(specialVariables);
		ComparisonTypeE comparisonType = base.ConditionParameters.GetParameter<SolidQueueEnumParameter<ComparisonTypeE>>("ComparisonType").Value;
		bool caseSensitive = base.ConditionParameters.GetParameter<SolidQueueBooleanParameter>("CaseSensitive").Value;
		logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Evaluated special variable value to '" + valueToCheck + "'"));
		ComparisonTypeE[] textComparisonTypes = new ComparisonTypeE[4]
		{
			ComparisonTypeE.Equals,
			ComparisonTypeE.Contains,
			ComparisonTypeE.StartsWith,
			ComparisonTypeE.EndsWith
		};
		// Both values are parsed with the current culture's number settings, so the decimal
		// separator accepted depends on the machine. A failed parse leaves the number at 0.
		bool isValueToCheckNumeric = double.TryParse(valueToCheck, out var numberToCheck);
		bool isValueToCompareNumeric = double.TryParse(valueToCompare, out var numberToCompare);
		// A numeric comparison where either value is not a number logs a warning and returns
		// false, a mismatch, not null. For example, 'abc' > '5' is false.
		if (!textComparisonTypes.Contains(comparisonType) && (!isValueToCheckNumeric || !isValueToCompareNumeric))
		{
			logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Numeric comparison type '" + comparisonType.GetEnumDescription() + "' was selected, but the evaluated or value to match are not numeric"));
			return false;
		}
		switch (comparisonType)
		{
		case ComparisonTypeE.Equals:
			logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Checking if '{valueToCheck}' is equal to '{valueToCompare}' (case {((!caseSensitive) ? "in" : "")}sensitive)"));
			// Text comparisons are ordinal, optionally ignoring case: 'ABC' equals 'abc' unless
			// Case sensitive is checked.
			return valueToCheck.Equals(valueToCompare, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
		case ComparisonTypeE.Contains:
			logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Checking if '{valueToCheck}' contains '{valueToCompare}' (case {((!caseSensitive) ? "in" : "")}sensitive)"));
			// With ordinal comparison an empty comparison value is found at index 0. An empty
			// value therefore matches Contains, StartsWith and EndsWith.
			return valueToCheck.IndexOf(valueToCompare, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0;
		case ComparisonTypeE.StartsWith:
			logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Checking if '{valueToCheck}' starts with '{valueToCompare}' (case {((!caseSensitive) ? "in" : "")}sensitive)"));
			return valueToCheck.StartsWith(valueToCompare, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
		case ComparisonTypeE.EndsWith:
			logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Checking if '{valueToCheck}' ends with '{valueToCompare}' (case {((!caseSensitive) ? "in" : "")}sensitive)"));
			return valueToCheck.EndsWith(valueToCompare, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
		case ComparisonTypeE.MoreThan:
			logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Checking if '{valueToCheck}' > '{valueToCompare}'"));
			// Numeric cases compare the parsed doubles, so '10' > '9' is true even though '10'
			// sorts before '9' as text.
			return numberToCheck > numberToCompare;
		case ComparisonTypeE.MoreThanOrEqualTo:
			logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Checking if '{valueToCheck}' >= '{valueToCompare}'"));
			return numberToCheck >= numberToCompare;
		case ComparisonTypeE.LessThan:
			logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Checking if '{valueToCheck}' < '{valueToCompare}'"));
			return numberToCheck < numberToCompare;
		case ComparisonTypeE.LessThanOrEqualTo:
			logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Checking if '{valueToCheck}' <= '{valueToCompare}'"));
			return numberToCheck <= numberToCompare;
		// Reached only for a value outside the enum's members. Null marks the condition as not
		// evaluated.
		default:
			logger.Log(new ReportEntry(ReportEntryTypeE.Error, "'Comparison Type' parameter was not handled, condition cannot be evaluated"));
			return null;
		}
	}
}
