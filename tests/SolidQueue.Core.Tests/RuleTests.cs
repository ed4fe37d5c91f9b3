/*
 * Checks the rules and error paths behind the queue's jobs, each test building its objects
 * directly and asserting on the result. The tests cover how a file's status is derived from the
 * report entries for that file, how a unique number picks the first free name, and why conditions
 * that need model data wait until the model is open. They also cover how the PDM helper treats
 * plain files when no vault is given, and how report saving and loading fail with a reason. The
 * last test checks that a queue whose application does not start processes no file.
 */
using System.Text;

namespace SolidQueue.Tests;

/// <summary>
/// The rules and error paths the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void File_status_follows_its_worst_report_entries()
    {
        // The file under test; only report entries whose file is this one may change its status.
        var file = new ProcessingFileItem(new BatchFileItem("/data/a.sldprt"));
        // A second file whose entries must not count towards the first file's status.
        var other = new BatchFileItem("/data/b.sldprt");
        // The report starts with a single error, and that error belongs to the other file.
        var report = new SolidQueueReport("Run", [new SolidQueueReportItem(new ReportEntry(ReportEntryTypeE.Error, "x"), other)]);

        // With no entries of its own the status stays None, even though the report already holds
        // an error.
        file.UpdateStatus(report);
        Assert.Equal(ReportStatusE.None, file.Status);

        // One information entry for the file lifts the status to NoErrorsOrWarnings.
        report.ReportItems.Add(new SolidQueueReportItem(new ReportEntry(ReportEntryTypeE.Information, "opened"), file.File));
        file.UpdateStatus(report);
        Assert.Equal(ReportStatusE.NoErrorsOrWarnings, file.Status);

        // A warning outranks information. The counts are two entries for this file in all and a
        // LogEntriesCount of 1, so the other file's error counts in neither.
        report.ReportItems.Add(new SolidQueueReportItem(new ReportEntry(ReportEntryTypeE.Warning, "slow"), file.File));
        file.UpdateStatus(report);
        Assert.Equal((ReportStatusE.Warnings, 2, 1), (file.Status, file.TotalReportEntriesCount, file.LogEntriesCount));
    }

    [Fact]
    public void Unique_numbers_count_up_until_the_name_is_free()
    {
        // Only the file name variable is given, since no other variable is used. FileName yields
        // "Bracket" from the path, without folder or extension, as the expected strings show.
        var variables = new SpecialVariables(new FileNameVariable("/data/Bracket.sldprt"), null, null, null);
        // Names already in use. The blank number counts as the first candidate, so "Bracket_" and
        // "Bracket_1" are taken and "Bracket_2" is the first free name.
        var taken = new HashSet<string> { "Bracket_", "Bracket_1" };
        List<SpecialVariableItem> items = [new(SpecialVariableE.FileName), new(SpecialVariableE.None, "_"), new(SpecialVariableE.UniqueNumber)];

        Assert.Equal("Bracket_2", variables.ToString(items, taken.Contains));
        // With no predicate no name counts as taken, so UniqueNumber adds nothing and the
        // separator is left at the end.
        Assert.Equal("Bracket_", variables.ToString(items));
    }

    [Fact]
    public void Conditions_needing_model_data_wait_until_the_model_is_open()
    {
        var byMaterial = new ValueComparisonCondition();
        byMaterial.SetupParameterEvents();
        // The checked value reads the Material custom property, which only an open model can
        // supply.
        byMaterial.ConditionParameters.GetParameter<SolidQueueSpecialVariableParameter>("Value.ToCheck").Value =
            [new(SpecialVariableE.CustomProperty) { Data = new SpecialVariableCustomPropertyConfigurationData("Material", true, true) }];
        // The compared value is the literal text "Steel", with no variable.
        byMaterial.ConditionParameters.GetParameter<SolidQueueSpecialVariableParameter>("Value.ToCompare").Value = [new(SpecialVariableE.None, "Steel")];
        var task = new ExportTask();
        task.ConditionManager.Conditions.Add(byMaterial);
        var file = new BatchFileItem("/data/a.sldprt");
        // A logger that discards every item.
        var logger = new SolidQueueReportItemLogger(_ => { });

        Assert.True(byMaterial.ParametersRequireSpecialVariableModelData);
        // Because the condition needs model data, the pre-open check lets the file through rather
        // than judging it before the model is open.
        Assert.True(task.ConditionManager.PreOpenIsMatch(file, SpecialVariablesNonModelData.GetSpecialVariablesNonModelData(file), logger));

        // Builds the variables an open model would give: configuration "Default", and a property
        // callback that answers the given material for Material and null for any other name.
        bool IsMatch(string material) => task.ConditionManager.IsMatch(file, null, null,
            new SpecialVariables(new FileNameVariable(file.FilePath), "Default", null, p => p.PropertyName == "Material" ? material : null), logger);
        // "Steel" equals the compared text and matches; "Brass" does not.
        Assert.True(IsMatch("Steel"));
        Assert.False(IsMatch("Brass"));
    }

    [Fact]
    public void Without_a_vault_files_are_plain_files_on_disk()
    {
        using var folder = new TempFolder();
        string locked = folder.Combine("locked.pdf");
        File.WriteAllText(locked, string.Empty);
        // A read-only file is the case the helper has to refuse to overwrite.
        File.SetAttributes(locked, FileAttributes.ReadOnly);
        var log = new List<IReportEntry>();
        // Every call below passes null for the vault, so each one takes the plain-file path.
        var pdmHelper = new PdmHelper();

        // Checking out a plain file succeeds, but nothing is checked out of PDM.
        var checkOut = pdmHelper.CheckoutFile(null, locked, new ReportLogger(log.Add), null);
        var exists = PdmHelper.ExistsInPdm(null, locked);

        Assert.Equal((true, false), (checkOut.ProcessedSuccessfully, checkOut.CheckedOutOfPdm));
        // Outside a vault the vault name is an empty string, not null.
        Assert.Equal((false, string.Empty), (exists.ExistsInLoggedInPdm, exists.VaultName));
        // A path that does not exist yet may be written.
        Assert.True(pdmHelper.CanFileBeOverwritten(null, folder.Combine("new.pdf"), new ReportLogger(log.Add)));
        // The read-only file is refused. That refusal is the only entry logged by all three calls,
        // as Assert.Single shows.
        Assert.False(pdmHelper.CanFileBeOverwritten(null, locked, new ReportLogger(log.Add)));
        Assert.Equal($"The file '{locked}' cannot be overwritten as it is read-only", Assert.Single(log).Message);
    }

    [Fact]
    public void Reports_and_their_files_fail_with_a_reason()
    {
        using var folder = new TempFolder();
        var report = new SolidQueueReport("Run", [new SolidQueueReportItem(new ReportEntry("line"))]);
        // An existing file whose extension the report save does not recognise.
        string old = folder.Combine("report.pdf");
        File.WriteAllText(old, "old");
        string broken = folder.Combine("broken.sldqreport");
        // Text that is not valid JSON, written as UTF-16, so loading fails on its content.
        File.WriteAllText(broken, "{ not json", Encoding.Unicode);

        // Saving to an unrecognised extension returns false with a fixed reason and leaves the
        // existing file in place.
        Assert.False(report.SaveReport(old, out string saveError));
        Assert.Equal("Failed to save file, type not recognised", saveError);
        Assert.True(File.Exists(old));

        // A missing file gives null and an error that names the file.
        Assert.Null(JsonSerialise<SolidQueueReport>.LoadFromJsonFile(folder.Combine("missing.sldqreport"), null, out string missingError, JobTests.ProjectJsonSettings()));
        Assert.Contains("missing.sldqreport", missingError);
        // Malformed JSON also gives null. Only a non-empty error is required, since its wording is
        // not fixed here.
        Assert.Null(JsonSerialise<SolidQueueReport>.LoadFromJsonFile(broken, null, out string brokenError, JobTests.ProjectJsonSettings()));
        Assert.NotEmpty(brokenError);
    }

    [Fact]
    public void A_queue_whose_application_does_not_start_processes_nothing()
    {
        using var folder = new TempFolder();
        var settings = new QueueSettings();
        // The plain SolidWorksApplicationManager has no StartApplication override like
        // StandInSolidWorksManager's, and the test expects its start to fail.
        var queue = new RecordingSolidWorksQueue([JobTests.NewDocument(folder, "a.sldprt")], settings, () => new SolidWorksApplicationManager(settings));

        var entries = JobTests.Run(queue);

        // No file reaches ProcessModel, and the failure is logged as an error whose message starts
        // with the fixed prefix.
        Assert.Empty(queue.Processed);
        Assert.Contains(entries, e => e.ReportEntryType == ReportEntryTypeE.Error && e.Message.StartsWith("Failed to start SolidWorks: "));
    }
}
