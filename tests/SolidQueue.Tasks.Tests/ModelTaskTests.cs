/*
 * Runs each task through StandInRun.Execute on a document file the test has just written, then
 * checks the saved DocumentFile it returns, a file read back from disk, or run.Log. Set and
 * SetEnum give a task its parameters by id, and Part builds a new part on every call, so a test
 * can change its copy freely. Tasks that gather output across files are first wired to their own
 * DocumentManager by Documents. Output is read only after SaveAndCloseAllDocuments has been
 * called, or from documents.ExportFiles. A few tests close the file in run.Application and run the
 * same task a second time through a DmProcessingFile, to check that both document paths give the
 * same result.
 */
using System.IO.Compression;
using OfficeOpenXml;
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;
using SolidQueue.Documents;
using SolidWorks.Interop.swconst;
using SolidWorks.StandIn;

namespace SolidQueue.Tasks.Tests;

/// <summary>
/// The model, configuration, custom-property and feature tasks, each run through Execute on a
/// stand-in document, asserting what the saved document (or the written file) holds.
/// </summary>
public class ModelTaskTests
{
    /// <summary>A part with configurations Default and Alt, file and configuration properties, and a flat feature tree.</summary>
    private static DocumentFile Part() => new()
    {
        Configurations =
        [
            new ConfigurationEntry { Name = "Default", Properties = [new PropertyEntry { Name = "Finish", Value = "Painted" }] },
            new ConfigurationEntry { Name = "Alt", Properties = [new PropertyEntry { Name = "Finish", Value = "Raw" }] },
        ],
        Properties = [new PropertyEntry { Name = "PartNo", Value = "P-100" }, new PropertyEntry { Name = "Description", Value = "Bracket" }],
        Material = "AISI 304",
        Features =
        [
            new FeatureEntry { Name = "Origin", Type = "OriginProfileFeature" },
            new FeatureEntry { Name = "Sketch1", Type = "ProfileFeature" },
            new FeatureEntry { Name = "Boss1", Type = "Extrusion" },
            new FeatureEntry { Name = "Fillet1", Type = "Fillet" },
            new FeatureEntry { Name = "Cut1", Type = "Cut" },
        ],
    };

    /// <summary>
    /// SetValue returning false fails the test at once, with the parameter id as the failure
    /// message. Without this check, a value the parameter rejects would leave the task on its
    /// default.
    /// </summary>
    private static void Set(ISolidQueueTask task, string id, object value) =>
        Assert.True(task.TaskParameters.GetSingleParameter(id).SetValue(value), id);

    /// <summary>Sets a parameter of an enum type the task keeps to itself, by member name or value.</summary>
    private static void SetEnum(ISolidQueueTask task, string id, object member)
    {
        // The enum type is taken from the runtime type of the value the parameter holds now. The
        // parameter must therefore already hold a value of its enum type before it is set.
        var parameter = task.TaskParameters.GetSingleParameter(id);
        var type = parameter.GetValue().GetType();
        // A string goes through Enum.Parse, which is case-sensitive and throws on an unknown name.
        // Any other value, such as 569, goes through Enum.ToObject, which also accepts numbers
        // that no member names.
        Assert.True(parameter.SetValue(member is string name ? Enum.Parse(type, name) : Enum.ToObject(type, member)), id);
    }

    /// <summary>
    /// Wraps plain text as a one-item list tagged SpecialVariableE.None. Tests pass this list
    /// wherever a parameter takes text that could hold special variables, such as a folder, path or
    /// configuration name.
    /// </summary>
    private static List<SpecialVariableItem> Text(string text) => [new(SpecialVariableE.None, text)];

    /// <summary>
    /// SingleOrDefault throws if two properties share the name, so every lookup also checks that
    /// the name is unique. It returns null when the name is absent, which lets tests assert that a
    /// property was not added.
    /// </summary>
    private static string Property(IEnumerable<PropertyEntry> properties, string name) => properties.SingleOrDefault(p => p.Name == name)?.Value;

    /// <summary>
    /// Info entries pass. Only Warning and Error entries fail the test. Tests that skip this call
    /// make no claim about the log level of their run.
    /// </summary>
    private static void NoProblems(StandInRun run) =>
        Assert.DoesNotContain(run.Log, e => e.ReportEntryType is ReportEntryTypeE.Warning or ReportEntryTypeE.Error);

    /// <summary>What the program does for each task before the queue runs (SolidQueueFileProcessingQueueData.InitialiseTasks), without PDM.</summary>
    private static DocumentManager Documents(ISolidQueueTask task)
    {
        // Every call makes a new manager, so output gathered for one task never mixes with another
        // test's output. The caller keeps it to flush or inspect once Execute has run.
        var documents = new DocumentManager();
        // The PDM callbacks pass null for the vault argument and hand the path and logger through
        // unchanged.
        var pdm = new PdmHelper();
        ((ISolidQueueTaskInternal)task).InitialiseTask(documents, (path, logger) => pdm.CanFileBeOverwritten(null, path, logger),
            (path, logger) => pdm.CheckoutFile(null, path, logger, null), path => PdmHelper.ExistsInPdm(null, path));
        // In these tests this is called before the task's parameters are set and before it runs.
        return documents;
    }

    #region Configuration

    [Fact]
    public void Activate_and_delete_configuration_change_the_configurations()
    {
        // Both tasks use the same path, so the second Execute opens the file exactly as the first
        // one saved it, with Alt already active.
        using var run = new StandInRun();
        var path = run.Write("Bracket.SLDPRT", Part());
        var activate = new ActivateConfiguration();
        // ActivateConfiguration takes its name as a plain string. DeleteConfiguration below takes
        // a Text list for a parameter with the same id.
        Set(activate, "ConfigurationName", "Alt");
        Assert.Equal("Alt", run.Execute(activate, path).ActiveConfiguration);

        var delete = new DeleteConfiguration();
        Set(delete, "ConfigurationName", Text("Default"));
        var saved = run.Execute(delete, path);

        NoProblems(run);
        Assert.Equal(["Alt"], saved.Configurations.Select(c => c.Name));
    }

    [Fact]
    public void Display_data_mark_is_set_on_the_named_configurations_only()
    {
        using var run = new StandInRun();
        var task = new AddDisplayDataMark();
        SetEnum(task, "ConfigurationsToApplyTo", "CustomConfigurations");
        // Alt is named twice. The expected [false, true] shows that Default stays unmarked and
        // that the part still has exactly two configurations.
        Set(task, "CustomConfigurationNames", "Alt|Alt");

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        NoProblems(run);
        Assert.Equal([false, true], saved.Configurations.Select(c => c.LargeDesignReviewMark));
    }

    [Fact]
    public void Rebuild_on_save_mark_is_removed_from_the_active_configuration()
    {
        using var run = new StandInRun();
        var part = Part();
        // Every configuration starts with the mark set, so a removal shows up. The expected
        // [false, true] means Default is the active configuration when the part opens, and Alt
        // keeps its mark.
        part.Configurations.ForEach(c => c.AddRebuildSaveMark = true);
        var task = new AddRebuildOnSaveMark();
        SetEnum(task, "RebuildOnSaveMarkAction", "Remove");
        SetEnum(task, "ConfigurationsToApplyTo", "ActiveConfiguration");

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", part));

        Assert.Equal([false, true], saved.Configurations.Select(c => c.AddRebuildSaveMark));
    }

    [Fact]
    public void Configurations_document_option_is_kept_in_the_document()
    {
        using var run = new StandInRun();
        var task = new SetConfigurationsDocumentOption();
        // The integer goes through Enum.ToObject. The saved Toggles map is keyed by the same
        // integer, which the final assertion reads.
        SetEnum(task, "DocumentToggleOption", 569);
        Set(task, "DocumentToggleOption.Value", true);

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        NoProblems(run);
        Assert.True(saved.Toggles[569]);
    }

    #endregion

    #region Custom properties

    [Fact]
    public void Basic_custom_property_adds_a_configuration_property()
    {
        using var run = new StandInRun();
        var task = new BasicCustomProperty();
        SetEnum(task, "Action", "Add");
        Set(task, "PropertyName", "Coating");
        Set(task, "PropertyValue", "Zinc");
        // Text("Alt") aims the task at that configuration alone. The last assertion checks that
        // the file-level properties did not gain the property.
        Set(task, "ConfiguratioName", Text("Alt"));

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        NoProblems(run);
        Assert.Equal("Zinc", Property(saved.Configuration("Alt").Properties, "Coating"));
        Assert.Null(Property(saved.Properties, "Coating"));
    }

    [Fact]
    public void Copy_custom_properties_copies_file_properties_to_every_configuration_without_overwriting()
    {
        using var run = new StandInRun();
        var part = Part();
        // This adds a file-level Finish that clashes with each configuration's own Finish. The
        // expected Painted and Raw show that existing configuration values are kept, while PartNo,
        // which no configuration has, is copied to both.
        part.Properties.Add(new PropertyEntry { Name = "Finish", Value = "Anodised" });
        var task = new CopyCustomProperties();
        // The numbers go through Enum.ToObject. The test checks only what lands in the
        // configurations, not what each number names.
        SetEnum(task, "PropertiesToCopyFrom", 1);
        SetEnum(task, "PropertiesToCopyTo", 2);
        Set(task, "CopyToAllConfigurations", true);

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", part));

        Assert.All(saved.Configurations, c => Assert.Equal("P-100", Property(c.Properties, "PartNo")));
        Assert.Equal(["Painted", "Raw"], saved.Configurations.Select(c => Property(c.Properties, "Finish")));
    }

    [Fact]
    public void Export_custom_properties_writes_every_property_to_a_csv_file()
    {
        using var run = new StandInRun();
        var task = new ExportCustomProperties();
        SetEnum(task, "SaveFileType", "Csv");
        Set(task, "SaveFolder", Text(run.Folder.Path));
        var part = Part();
        // The value holds a comma and double quotes, to test CSV escaping: the expected text puts
        // the field in quotes, doubles each inner quote, and follows the comma that separates it
        // from the previous field.
        part.Properties.Add(new PropertyEntry { Name = "Note", Value = "left, \"mirrored\"" });

        run.Execute(task, run.Write("Bracket.SLDPRT", part));

        NoProblems(run);
        // The output name is the document name without its extension, plus " (Custom
        // Properties).csv", placed in SaveFolder.
        var csv = File.ReadAllText(run.Folder.Combine("Bracket (Custom Properties).csv"));
        Assert.All(new[] { "PartNo", "P-100", "Bracket", "Alt", "Raw", "Painted" }, t => Assert.Contains(t, csv));
        Assert.Contains(",\"left, \"\"mirrored\"\"\"", csv);
    }

    [Fact]
    public void Remove_and_rename_custom_properties_change_the_file_properties()
    {
        using var run = new StandInRun();
        var path = run.Write("Bracket.SLDPRT", Part());
        var rename = new RenameCustomProperty();
        // An empty configuration list makes the rename act on the file-level properties, which the
        // next assertion reads.
        Set(rename, "ConfigurationName", new List<SpecialVariableItem>());
        Set(rename, "ExistingPropertyName", "PartNo");
        Set(rename, "NewPropertyName", "Number");
        // Order() sorts the names, so the check does not depend on where the renamed entry ends
        // up.
        Assert.Equal(["Description", "Number"], run.Execute(rename, path).Properties.Select(p => p.Name).Order());

        var remove = new RemoveCustomProperties();
        // NonConfigurationSpecific clears only the file-level list. Each configuration keeps its
        // single Finish, as the assertions after Execute show.
        SetEnum(remove, "Action", "NonConfigurationSpecific");
        var saved = run.Execute(remove, path);

        NoProblems(run);
        Assert.Empty(saved.Properties);
        Assert.All(saved.Configurations, c => Assert.Single(c.Properties));
    }

    [Fact]
    public void Remove_custom_properties_except_keeps_the_named_ones()
    {
        using var run = new StandInRun();
        var task = new RemoveCustomPropertiesExcept();
        SetEnum(task, "Action", "All");
        // "partno" is lowercase, yet PartNo survives, so names match without regard to case.
        // Description is removed from the file level, and each configuration keeps only Finish.
        Set(task, "ConfigurationNameParamId", "partno|Finish");

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        Assert.Equal(["PartNo"], saved.Properties.Select(p => p.Name));
        Assert.All(saved.Configurations, c => Assert.Equal("Finish", Assert.Single(c.Properties).Name));
    }

    [Fact]
    public void Import_custom_property_values_takes_the_row_of_the_document()
    {
        using var run = new StandInRun();
        var workbook = run.Folder.Combine("Values.xlsx");
        using (var excel = new ExcelPackage(new FileInfo(workbook)))
        {
            var sheet = excel.Workbook.Worksheets.Add("Values");
            // Row one is the header. The File column is matched against the document name without
            // its extension ("Bracket"), so the Plate row is ignored. Supplier is added as a new
            // property, and Description, which the sheet lacks, is kept.
            object[,] cells = { { "File", "PartNo", "Supplier" }, { "Plate", "X-1", "Other" }, { "Bracket", "P-200", "Acme" } };
            for (var row = 0; row < 3; row++)
                for (var column = 0; column < 3; column++)
                    sheet.Cells[row + 1, column + 1].Value = cells[row, column];
            excel.Save();
        }
        var task = new ImportCustomPropertyValuesFromExcelSheet();
        Set(task, "ImportFilePath", Text(workbook));

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        NoProblems(run);
        Assert.Equal(("P-200", "Acme", "Bracket"), (Property(saved.Properties, "PartNo"), Property(saved.Properties, "Supplier"), Property(saved.Properties, "Description")));
    }

    [Fact]
    public void Import_properties_from_excel_reads_the_rows_after_a_blank_name()
    {
        using var run = new StandInRun();
        var workbook = run.Folder.Combine("Props.xlsx");
        using (var excel = new ExcelPackage(new FileInfo(workbook)))
        {
            var sheet = excel.Workbook.Worksheets.Add("@");
            // The second row has no name. The test checks only that Coating and Supplier, the rows
            // after it, reach the document.
            object[,] cells = { { "Name", "Type", "Value" }, { null, "Text", "x" }, { "Coating", "Text", "Zinc" }, { "Supplier", "Text", "Acme" } };
            for (var row = 0; row < 4; row++)
                for (var column = 0; column < 3; column++)
                    sheet.Cells[row + 1, column + 1].Value = cells[row, column];
            excel.Save();
        }
        var task = new ImportPropertiesFromExcel();
        Set(task, "SourceFilePath", Text(workbook));
        // With this false, the assertions look only at file-level properties.
        Set(task, "ImportConfigurationSpecificProperties", false);

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        Assert.Equal(("Zinc", "Acme"), (Property(saved.Properties, "Coating"), Property(saved.Properties, "Supplier")));
    }

    [Fact]
    public void Mass_property_export_writes_a_row_for_the_document()
    {
        using var run = new StandInRun();
        var task = new FenteVioMassPropertyExport();
        // The manager is wired in before Execute, and the workbook is opened only after
        // SaveAndCloseAllDocuments has been called.
        var documents = Documents(task);
        var workbook = run.Folder.Combine("Mass.xlsx");
        Set(task, "ExportFilePath", Text(workbook));
        var path = run.Write("Bracket.SLDPRT", Part());

        run.Execute(task, path);
        documents.SaveAndCloseAllDocuments(new ReportLogger(run.Log.Add));

        using var excel = new ExcelPackage(new FileInfo(workbook));
        var cells = excel.Workbook.Worksheets.Single().Cells;
        // Row one is the header starting with "File Path". Row two holds the document path and its
        // configuration, "Default".
        Assert.Equal(("File Path", path, "Default"), (cells[1, 1].Text, cells[2, 1].Text, cells[2, 2].Text));
        // A part with no bodies has no mass properties: the row says so.
        Assert.Equal("No mass data present (i.e. no bodies or components)", cells[2, 3].Text);
    }

    [Fact]
    public void Mass_property_export_writes_the_volume_and_area_of_the_bodies_through_solidworks_and_the_document_manager()
    {
        using var run = new StandInRun();
        var task = new FenteVioMassPropertyExport();
        var documents = Documents(task);
        var workbook = run.Folder.Combine("Mass.xlsx");
        Set(task, "ExportFilePath", Text(workbook));
        var part = Part();
        // The volumes add up to 0.003 and the face areas to 0.25 + 0.5 + 0.25 = 1.0. The expected
        // 3,000,000 and 1,000,000 are these totals times 1e9 and 1e6, which fits cubic and square
        // metres given in millimetres.
        part.Bodies =
        [
            new BodyEntry { Name = "Plate", Volume = 0.002, Faces = [new FaceEntry { Area = 0.25 }, new FaceEntry { Area = 0.5 }] },
            new BodyEntry { Name = "Pin", Volume = 0.001, Faces = [new FaceEntry { Area = 0.25 }] },
        ];
        var path = run.Write("Bracket.SLDPRT", part);

        run.Execute(task, path);
        // Closing the document in the application frees the file for the DMApplication opened on
        // the next line.
        run.Application.CloseDoc(path);
        var document = new DMApplication(SolidWorksStandIn.CreateDocumentManager()).GetDocument(path, true, out _);
        // The same task runs a second time on the same file, through the Document Manager objects
        // and the active configuration, and adds row three.
        task.Execute(new DmProcessingFile(new BatchFileItem(path), document.Application.COMObject, document.COMObject,
            document.ConfigurationManager.GetActiveConfiguration().COMObject), new ReportLogger(run.Log.Add));
        documents.SaveAndCloseAllDocuments(new ReportLogger(run.Log.Add));

        using var excel = new ExcelPackage(new FileInfo(workbook));
        var cells = excel.Workbook.Worksheets.Single().Cells;
        // Rows two and three must hold the same totals, so the two paths through the task agree on
        // volume and area.
        foreach (var row in new[] { 2, 3 })
        {
            Assert.Equal(3_000_000, cells[row, 3].GetValue<double>(), 6);
            Assert.Equal(1_000_000, cells[row, 4].GetValue<double>(), 6);
        }
    }

    [Fact]
    public void Copy_material_properties_copies_from_the_material_database()
    {
        using var run = new StandInRun();
        // The part's MaterialDatabase becomes "Shop Materials", the database file name without its
        // extension, and its Material "AISI 304" matches a material there.
        var database = WriteMaterialDatabase(run);
        var part = Part();
        part.MaterialDatabase = Path.GetFileNameWithoutExtension(database);
        var task = new CopyMaterialProperties();
        // "supplier" is lowercase, yet it takes Outokumpu from the database's Supplier, written
        // under the requested name. Grade is missing and gets a log message. Finish was not asked
        // for, so Alt keeps Raw and not the database's Brushed.
        Set(task, "MaterialCustomPropertyNames", "supplier|Grade");

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", part));

        Assert.Equal(("Outokumpu", "Raw"), (Property(saved.Configuration("Default").Properties, "supplier"), Property(saved.Configuration("Alt").Properties, "Finish")));
        Assert.Contains(run.Log, e => e.Message == "The material property 'Grade' was not present");
    }

    [Fact]
    public void Apply_material_sets_the_material_from_a_database_in_the_named_configurations()
    {
        using var run = new StandInRun();
        WriteMaterialDatabase(run);
        var task = new ApplyMaterial(new ApplicationData(SolidQueueTierE.Premium, () => null));
        // Assert.Single checks that the application finds exactly one database in the folder set
        // by WriteMaterialDatabase, and that database becomes the parameter value.
        Set(task, "MaterialDatabases", Assert.Single(run.Application.GetMaterialDatabases()));
        Set(task, "MaterialNameSelection", "Ti-6Al-4V");

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        NoProblems(run);
        Assert.Equal(("Ti-6Al-4V", "Shop Materials"), (saved.Material, saved.MaterialDatabase));
    }

    /// <summary>A material database in the application's material database folder.</summary>
    private static string WriteMaterialDatabase(StandInRun run)
    {
        var folder = Directory.CreateDirectory(run.Folder.Combine("materials")).FullName;
        // The material database location preference points at the new folder, which is how
        // run.Application finds the file.
        run.Application.SetUserPreferenceStringValue(swUserPreferenceStringValue_e.swFileLocationsMaterialDatabases, folder);
        // The name without its extension, "Shop Materials", is the database name the tests expect
        // in saved documents.
        var path = Path.Combine(folder, "Shop Materials.sldmat");
        File.WriteAllText(path, """
            <mstns:materials xmlns:mstns="http://www.solidworks.com/sldmaterials" version="2008.03">
              <classification name="Steel">
                <material name="AISI 304"><custom><prop name="Supplier" value="Outokumpu"/><prop name="Finish" value="Brushed"/></custom></material>
              </classification>
              <classification name="Titanium"><material name="Ti-6Al-4V"/></classification>
            </mstns:materials>
            """);
        return path;
    }

    #endregion

    #region Model

    [Fact]
    public void Bounding_box_is_created_and_then_updated()
    {
        using var run = new StandInRun();
        var path = run.Write("Bracket.SLDPRT", Part());
        var task = new BoundingBox();
        Set(task, "IncludeSurfaces", true);
        // The first run adds a feature named "Bounding Box1" at the end of the feature tree.
        var box = run.Execute(task, path).Features.Last();
        Assert.Equal(("Bounding Box1", "BoundingBoxProfileFeat", true, false), (box.Name, box.Type, box.BoundingBox.IncludeSurfaces, box.BoundingBox.IncludeHiddenBodies));

        Set(task, "IncludeSurfaces", false);
        Set(task, "IncludeHiddenBodies", true);
        // The second run on the same path must find and update that feature. Assert.Single below
        // shows that no second bounding box was added.
        var saved = run.Execute(task, path);

        NoProblems(run);
        box = Assert.Single(saved.Features, f => f.BoundingBox != null);
        Assert.Equal((false, true), (box.BoundingBox.IncludeSurfaces, box.BoundingBox.IncludeHiddenBodies));
        Assert.Contains(run.Log, e => e.Message == "Successfully updated existing bounding box feature 'Bounding Box1'");
    }

    [Fact]
    public void Delete_all_equations_empties_the_equations()
    {
        using var run = new StandInRun();
        var part = Part();
        part.Equations = ["\"D1@Sketch1\" = 20", "\"D1@Boss1\" = \"D1@Sketch1\" / 2"];

        var saved = run.Execute(new DeleteAllEquations(), run.Write("Bracket.SLDPRT", part));

        Assert.Empty(saved.Equations);
        // The message reports the deleted count over the count present: 2 of 2 here.
        Assert.Equal("Deleted 2/2 equations", run.Log.Last().Message);
    }

    [Fact]
    public void Delete_feature_removes_the_features_whose_name_matches()
    {
        using var run = new StandInRun();
        var task = new DeleteFeature();
        // "fillet" in lowercase with Contains removes Fillet1, so matching ignores case. The
        // remaining features keep their order.
        Set(task, "FeatureName", "fillet");
        SetEnum(task, "SearchCondition", "Contains");

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        NoProblems(run);
        Assert.Equal(["Origin", "Sketch1", "Boss1", "Cut1"], saved.Features.Select(f => f.Name));
    }

    [Fact]
    public void Find_and_replace_element_names_renames_a_part_used_twice_in_an_assembly_once()
    {
        using var run = new StandInRun();
        var part = run.Write("Bracket.SLDPRT", new DocumentFile { Features = [new FeatureEntry { Name = "Front Plane", Type = "RefPlane", PlaneTransform = [1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0] }] });
        var task = new FindReplaceElementNames();
        Set(task, "searchText", "Plane");
        Set(task, "replaceText", "Plane A");
        Set(task, "refPlaneSelected", true);

        // The assembly references Bracket.SLDPRT twice. The single "Front Plane A" and the count
        // of 1 show that the part is renamed once, not once per reference.
        run.Execute(task, run.Write("Frame.SLDASM", new DocumentFile { References = [new ReferenceEntry { Path = "Bracket.SLDPRT" }, new ReferenceEntry { Path = "Bracket.SLDPRT" }] }));

        Assert.Equal("Front Plane A", Assert.Single(DocumentFile.Load(part).Features).Name);
        Assert.Equal("1 occurrences were replaced in the model.", run.Log.Last().Message);
    }

    [Fact]
    public void A_feature_name_the_model_lacks_is_reported_and_changes_nothing()
    {
        using var run = new StandInRun();
        var path = run.Write("Bracket.SLDPRT", Part());
        // The file text is kept so that it can be compared after the run: a missing feature must
        // leave the file's text unchanged.
        var before = File.ReadAllText(path);
        var task = new SetFeatureSuppressionState();
        Set(task, "FeatureName", "Chamfer1");
        Set(task, "SuppressToggle", true);

        run.Execute(task, path);

        // Exactly one Warning entry is allowed, and it names the missing feature.
        Assert.Equal("No feature(s) found named 'Chamfer1'", Assert.Single(run.Log, e => e.ReportEntryType == ReportEntryTypeE.Warning).Message);
        Assert.Equal(before, File.ReadAllText(path));
    }

    [Fact]
    public void Set_feature_suppression_state_suppresses_the_features_of_the_chosen_types()
    {
        using var run = new StandInRun();
        var task = new SetFeatureSuppressionState();
        // Name filtering is turned off and type filtering on. The expected result shows that the
        // Fillet and Cut features match FeatureTypeE.Fillet and CutExtrude.
        Set(task, "FilterByName", false);
        Set(task, "FeatureType.Filter", true);
        Set(task, "FeatureType.Types", new List<FeatureTypeE> { FeatureTypeE.Fillet, FeatureTypeE.CutExtrude });
        Set(task, "SuppressToggle", true);

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        NoProblems(run);
        Assert.Equal(["Fillet1", "Cut1"], saved.Features.Where(f => f.Suppressed).Select(f => f.Name));
    }

    [Fact]
    public void Document_toggle_and_units_are_kept_in_the_document()
    {
        using var run = new StandInRun();
        var path = run.Write("Bracket.SLDPRT", Part());
        var toggle = new DocumentPropertiesToggleOption();
        Set(toggle, "TogglePreference.Option", swUserPreferenceToggle_e.swDxfExportSplinesAsSplines);
        Set(toggle, "TogglePreference.Value", true);
        run.Execute(toggle, path);

        var units = new DocumentUnits();
        Set(units, "LengthUnits", swLengthUnit_e.swINCHES);
        Set(units, "AngleUnits", swAngleUnit_e.swRADIANS);
        // The units task runs on the file the toggle task saved, so the checks below also show
        // that the second save keeps the first task's toggle.
        var saved = run.Execute(units, path);

        NoProblems(run);
        Assert.True(saved.Toggles[(int)swUserPreferenceToggle_e.swDxfExportSplinesAsSplines]);
        // Integers is keyed by the integer value of the preference enum, and it stores the unit as
        // the integer value of its own enum.
        Assert.Equal((int)swLengthUnit_e.swINCHES, saved.Integers[(int)swUserPreferenceIntegerValue_e.swUnitsLinear]);
        Assert.Equal((int)swAngleUnit_e.swRADIANS, saved.Integers[(int)swUserPreferenceIntegerValue_e.swUnitsAngular]);
    }

    [Fact]
    public void Load_drafting_standard_takes_the_standard_of_the_file()
    {
        using var run = new StandInRun();
        var standard = run.Folder.Combine("Shop ISO.sldstd");
        // An empty file is enough here: the standard's name is taken from the file name without
        // its extension, "Shop ISO".
        File.WriteAllText(standard, "");
        var task = new LoadDraftingStandard();
        Set(task, "DraftingStandardPath", Text(standard));

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        NoProblems(run);
        Assert.Equal("Shop ISO", saved.DraftingStandard);
    }

    [Fact]
    public void Freeze_and_rollback_bars_move_to_the_named_features()
    {
        using var run = new StandInRun();
        var path = run.Write("Bracket.SLDPRT", Part());
        var freeze = new MoveFreezeBar();
        SetEnum(freeze, "FreezeBarLocation", "BeforeFeature");
        Set(freeze, "FeatureName", "Fillet1");
        // Placed before Fillet1, the freeze bar is stored as Boss1, the feature just above it.
        Assert.Equal("Boss1", run.Execute(freeze, path).FreezeBar);

        var rollback = new MoveRollbackBar();
        SetEnum(rollback, "RollbackBarLocation", "AfterFeature");
        Set(rollback, "FeatureName", "Boss1");
        // Placed after Boss1, the rollback bar is stored as Fillet1, the feature just below it.
        // The two bars are recorded from opposite sides.
        Assert.Equal("Fillet1", run.Execute(rollback, path).RollbackBar);

        SetEnum(rollback, "RollbackBarLocation", "AfterOrigin");
        // AfterOrigin puts the rollback bar below Origin, so it is stored as Sketch1. The freeze
        // bar stays on Boss1.
        var saved = run.Execute(rollback, path);

        NoProblems(run);
        Assert.Equal(("Sketch1", "Boss1"), (saved.RollbackBar, saved.FreezeBar));
    }

    [Fact]
    public void Rebuild_model_rebuilds_the_active_configuration()
    {
        using var run = new StandInRun();
        var part = Part();
        part.Configurations.ForEach(c => c.NeedsRebuild = true);

        var saved = run.Execute(new RebuildModel(), run.Write("Bracket.SLDPRT", part));

        NoProblems(run);
        // Every configuration started out needing a rebuild, and only Default, the active one, is
        // cleared.
        Assert.Equal([false, true], saved.Configurations.Select(c => c.NeedsRebuild));
    }

    [Fact]
    public void Run_macro_runs_the_procedure_on_the_document()
    {
        using var run = new StandInRun();
        var macro = run.Folder.Combine("Stamp.swp");
        // An empty macro file is enough. The run leaves one JSON line in "Stamp.runs.jsonl" beside
        // the macro, giving the module, the procedure and the active document.
        File.WriteAllText(macro, "");
        var task = new RunMacro();
        Set(task, "MacroFilePath", Text(macro));
        Set(task, "MacroModuleName", "Stamp1");
        Set(task, "MacroProcedureName", "main");
        var path = run.Write("Bracket.SLDPRT", Part());

        run.Execute(task, path);

        NoProblems(run);
        // Single() requires exactly one line, so the macro ran once.
        var record = System.Text.Json.JsonDocument.Parse(File.ReadAllLines(run.Folder.Combine("Stamp.runs.jsonl")).Single()).RootElement;
        Assert.Equal(("Stamp1", "main", path), (record.GetProperty("module").GetString(), record.GetProperty("procedure").GetString(), record.GetProperty("activeDocument").GetString()));
    }

    [Fact]
    public void Update_design_table_writes_the_configurations_into_the_table()
    {
        using var run = new StandInRun();
        var part = Part();
        // The table starts with one stale row, Default=Old, under the Finish column.
        part.DesignTable = new DesignTableEntry { Columns = ["Finish"], Rows = [new DesignTableRow { Configuration = "Default", Values = ["Old"] }] };

        var saved = run.Execute(new UpdateDesignTable(), run.Write("Bracket.SLDPRT", part));

        NoProblems(run);
        // After the update, the table has one row per configuration, in configuration order,
        // filled from each configuration's Finish. Old is replaced and Alt is added.
        Assert.Equal(["Default=Painted", "Alt=Raw"], saved.DesignTable.Rows.Select(r => r.Configuration + "=" + string.Join(",", r.Values)));
    }

    [Fact]
    public void Pack_and_go_of_a_part_copies_it_and_its_drawing_with_a_prefix()
    {
        using var run = new StandInRun();
        var path = run.Write("Bracket.SLDPRT", Part());
        run.Write("Bracket.SLDDRW", new DocumentFile { Sheets = [new SheetEntry { Name = "Sheet1", Views = [new ViewEntry { Name = "Front", Model = "Bracket.SLDPRT" }] }] });
        // Other.SLDDRW does not reference the part, so it must not be copied. Only Bracket.SLDDRW,
        // whose view shows the part, goes along.
        run.Write("Other.SLDDRW", new DocumentFile());
        var task = new PackAndGo();
        Set(task, "SaveFolder", Text(run.Folder.Combine("packed")));
        Set(task, "IncludeDrawings", true);
        Set(task, "AddPrefix", "X-");

        run.Execute(task, path);

        NoProblems(run);
        Assert.Equal(["X-Bracket.SLDDRW", "X-Bracket.SLDPRT"], Directory.GetFiles(run.Folder.Combine("packed")).Select(Path.GetFileName).Order());
        Assert.Equal("P-100", Property(DocumentFile.Load(run.Folder.Combine("packed", "X-Bracket.SLDPRT")).Properties, "PartNo"));
        // The copied drawing's view points at the renamed part, so references are rewritten to the
        // prefixed names.
        Assert.Equal("X-Bracket.SLDPRT", DocumentFile.Load(run.Folder.Combine("packed", "X-Bracket.SLDDRW")).Sheets[0].Views[0].Model);
    }

    [Fact]
    public void Pack_and_go_of_an_assembly_zips_it_flat_without_toolbox_parts()
    {
        using var run = new StandInRun();
        Directory.CreateDirectory(run.Folder.Combine("parts"));
        run.Write(Path.Combine("parts", "Plate.SLDPRT"), new DocumentFile());
        // The bolt is marked as a toolbox standard part and must stay out of the zip. Its full
        // path is kept for the last assertion.
        var bolt = run.Write("Bolt.SLDPRT", new DocumentFile { ToolboxPartType = (int)swToolBoxPartType_e.swToolboxStandardPart });
        var path = run.Write("Frame.SLDASM", new DocumentFile { References = [new ReferenceEntry { Path = "parts/Plate.SLDPRT" }, new ReferenceEntry { Path = "Bolt.SLDPRT" }] });
        var task = new PackAndGo();
        var documents = Documents(task);
        Set(task, "SaveFolder", Text(run.Folder.Combine("out")));
        Set(task, "SaveToZipFile", true);
        Set(task, "SaveFileName", Text("Frame-pack"));
        Set(task, "FlattenToSingleFolder", true);
        Set(task, "AddSuffix", "_v2");
        // The output folder is created before the task runs.
        Directory.CreateDirectory(run.Folder.Combine("out"));

        run.Execute(task, path);

        NoProblems(run);
        var zip = run.Folder.Combine("out", "Frame-pack.zip");
        // The zip is registered as the manager's only export file.
        Assert.Equal(zip, Assert.Single(documents.ExportFiles).FilePath);
        using var archive = ZipFile.OpenRead(zip);
        // With flattening on, Plate loses its "parts" folder. Both names gain the "_v2" suffix,
        // and the bolt is left out.
        Assert.Equal(["Frame_v2.SLDASM", "Plate_v2.SLDPRT"], archive.Entries.Select(e => e.FullName).Order());
        using var reader = new StreamReader(archive.GetEntry("Frame_v2.SLDASM").Open());
        // Entries hold DocumentFile JSON, read here with property names matched regardless of
        // case.
        var frame = System.Text.Json.JsonSerializer.Deserialize<DocumentFile>(reader.ReadToEnd(), new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        // The assembly's reference to the excluded bolt is rewritten to the bolt's full original
        // path, while Plate points at its packed name.
        Assert.Equal(["Plate_v2.SLDPRT", bolt], frame.References.Select(r => r.Path));
    }

    #endregion

    #region Part

    [Fact]
    public void Toolbox_flag_is_set_through_solidworks_and_removed_through_the_document_manager()
    {
        using var run = new StandInRun();
        var path = run.Write("Bolt.SLDPRT", Part());
        var task = new ToolboxFlag();
        Set(task, "SetToolboxFlag", true);
        // The first pass goes through run.Application and saves the flag.
        Assert.Equal((int)swToolBoxPartType_e.swToolboxStandardPart, run.Execute(task, path).ToolboxPartType);
        // The document is closed so the Document Manager can open the file for the second pass.
        run.Application.CloseDoc(path);

        var application = new DMApplication(SolidWorksStandIn.CreateDocumentManager());
        var document = application.GetDocument(path, false, out _);
        Set(task, "SetToolboxFlag", false);
        // The second pass runs the same task through the Document Manager with no configuration.
        // document.Save() on the next line is what writes the cleared flag to the file.
        task.Execute(new DmProcessingFile(new BatchFileItem(path), application.COMObject, document.COMObject, null), new ReportLogger(run.Log.Add));
        document.Save();

        Assert.Equal((int)SolidWorks.Interop.swdocumentmgr.SwDmToolboxPartType.swDmNotAToolboxPart, DocumentFile.Load(path).ToolboxPartType);
    }

    #endregion
}
