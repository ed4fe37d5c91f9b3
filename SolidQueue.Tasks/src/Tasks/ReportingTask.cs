/*
 * Lets a user pick error, warning and information entries as flags, and writes one fixed report
 * entry for each chosen flag from either Execute overload. The task belongs to no tier.
 */
using System;

namespace SolidQueue.Tasks;
[SolidQueueTask("Reporting",
                "SolidQueue.Tasks.Icons.CALDAVIOLogo-20x20.png",
                "Testing",
                "Reports warnings or errors for testing")]
public class ReportingTask : SolidQueueTask
{
   /// <summary>
   /// Each member is a single bit (1, 2 and 4), and All is 7, so any mix of the three can be
   /// selected.
   /// </summary>
   [FlagsAttribute]
   public enum ReportingTypeE
   {
      Error = 1 << 0,
      Warning = 1 << 1,
      Information = 1 << 2,
      All = Error | Warning | Information
   }

   private const string reportingTypeId = "ReportingType";

   public ReportingTask() : base(null)
   {
      // default here is 0, which sets no flag, so nothing is logged until the value is changed.
      TaskParameters.RegisterParameter(new SolidQueueEnumParameter<ReportingTypeE>(
         reportingTypeId, "Reporting Type", "The type of report to raise", default, true));
   }
   public override void Execute(SwProcessingFile file, IReportLogger logger)
   {
      LogSelections(logger);
   }

   public override void Execute(DmProcessingFile file, IReportLogger logger)
   {
      LogSelections(logger);
   }

   private void LogSelections(IReportLogger logger)
   {
      var reportType = TaskParameters.GetParameter<SolidQueueEnumParameter<ReportingTypeE>>(reportingTypeId).Value;

      // Flags are tested independently in this fixed order. A value of 5 (Error | Information)
      // logs Error, then Information, and skips Warning.
      if (reportType.HasFlag(ReportingTypeE.Error))
      {
         logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Error"));
      }

      if (reportType.HasFlag(ReportingTypeE.Warning))
      {
         logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Warning"));
      }

      if (reportType.HasFlag(ReportingTypeE.Information))
      {
         logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Information"));
      }
   }

   public override bool IsIncludedInTier(SolidQueueTierE tier)
   {
      return false;
   }
}
