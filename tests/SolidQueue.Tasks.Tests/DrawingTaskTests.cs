/*
 * Runs each drawing and export task, the way the queue runs them, against documents written into a
 * StandInRun folder, then checks the saved document or the exported file. Helpers build A3 sheets
 * and drawings and set task parameters by id, with enum parameters set by member name. Queued
 * hands export and creation tasks the document store and no-vault PDM callbacks before they run.
 * Exported files are parsed back as JSON. WriteFrameDrawing and DrawingFromBodies first write the
 * referenced models and templates a task needs, then run it and give back the drawing to inspect.
 */
using System.Drawing;
using System.Text.Json;
using SolidWorks.Interop.swconst;
using SolidWorks.StandIn;

namespace SolidQueue.Tasks.Tests;

/// <summary>
/// The drawing and export tasks run as the queue runs them on stand-in documents: the effect is
/// read back from the saved document or the written file.
/// </summary>
public class DrawingTaskTests
{
    /// <summary>
    /// A3 landscape size in metres: 420 by 297 mm.
    /// </summary>
    private const double A3Width = 0.42, A3Height = 0.297;

    /// <summary>
    /// Every sheet built here has the same size, and its view list is a new list holding the given
    /// views.
    /// </summary>
    private static SheetEntry Sheet(string name, params ViewEntry[] views) =>
        new() { Name = name, PaperSize = 10, Width = A3Width, Height = A3Height, Views = [.. views] };

    /// <summary>
    /// The first sheet is made active, so at least one sheet must be passed or sheets[0] throws.
    /// </summary>
    private static DocumentFile Drawing(params SheetEntry[] sheets) => new() { Sheets = [.. sheets], ActiveSheet = sheets[0].Name };

    /// <summary>
    /// Fails the test, with the parameter id as the message, when the parameter rejects the value.
    /// </summary>
    private static void Set(ISolidQueueTask task, string id, object value) => Assert.True(task.TaskParameters.GetSingleParameter(id).SetValue(value), id);

    /// <summary>Sets an enum parameter by member name; the tasks' enums are internal.</summary>
    private static void SetEnum(ISolidQueueTask task, string id, string member) =>
        Set(task, id, Enum.Parse(task.TaskParameters.GetSingleParameter(id).GetValue().GetType(), member));

    /// <summary>
    /// A special-variable value made of one literal item, used wherever a file or folder path is
    /// needed.
    /// </summary>
    private static List<SpecialVariableItem> PathValue(string path) => [new SpecialVariableItem(SpecialVariableE.None, path)];

    /// <summary>What the queue does before a task runs: hands it the document store and the PDM checks (no vault).</summary>
    private static T Queued<T>(T task) where T : ISolidQueueTask
    {
        // Every callback passes null for the vault, so overwrite checks, check-out and PDM lookups
        // all treat files as plain files.
        var pdm = new PdmHelper();
        ((ISolidQueueTaskInternal)task).InitialiseTask(new DocumentManager(), (path, logger) => pdm.CanFileBeOverwritten(null, path, logger),
            (path, logger) => pdm.CheckoutFile(null, path, logger, null), path => PdmHelper.ExistsInPdm(null, path));
        return task;
    }

    /// <summary>
    /// Exported files are JSON objects, and format, exportOf, documentType and sheets are the
    /// properties read here.
    /// </summary>
    private static JsonElement ReadExport(string path) => JsonDocument.Parse(File.ReadAllText(path)).RootElement;

    private static string[] ExportedSheets(string path) =>
        ReadExport(path).GetProperty("sheets").EnumerateArray().Select(s => s.GetString()).ToArray();

    [Fact]
    public void Activate_sheet_by_number_activates_that_sheet()
    {
        using var run = new StandInRun();
        var task = new ActivateSheet();
        // Number selects by SheetNumber counted from 1: the value 2 picks Sheet2, the second
        // sheet.
        SetEnum(task, "SheetActivationMethod", "Number");
        Set(task, "SheetNumber", 2);

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", Drawing(Sheet("Sheet1"), Sheet("Sheet2"))));

        Assert.Equal("Sheet2", saved.ActiveSheet);
    }

    [Fact]
    public void Rename_sheets_by_find_and_replace_renames_the_matching_sheets()
    {
        using var run = new StandInRun();
        var task = new RenameDrawingSheets();
        SetEnum(task, "RenamdTypeOption", "FindReplace");
        // The find text "sheet" also matches "Sheet", so Sheet1 becomes Page1 and Sheet3 becomes
        // Page3, while Detail stays unchanged.
        Set(task, "FindText", "sheet");
        Set(task, "ReplaceText", "Page");

        var drawing = Drawing(Sheet("Sheet1"), Sheet("Detail"), Sheet("Sheet3"));
        // A note on Sheet3 has to follow its sheet's new name.
        drawing.Notes = [new NoteEntry { Text = "Break all edges", Sheet = "Sheet3" }];

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", drawing));

        Assert.Equal(["Page1", "Detail", "Page3"], saved.Sheets.Select(s => s.Name));
        // Both the active sheet and the note's sheet reference carry the new names.
        Assert.Equal(("Page1", "Page3"), (saved.ActiveSheet, saved.Notes[0].Sheet));
    }

    [Fact]
    public void Export_part_and_assembly_write_the_chosen_format_beside_the_document()
    {
        using var run = new StandInRun();
        // The export tasks take an ApplicationData at the Premium tier in their constructor, here
        // with a callback that returns null.
        var part = Queued(new ExportPartAs(new ApplicationData(SolidQueueTierE.Premium, () => null)));
        SetEnum(part, "FileType", "STEP_AP214");
        var assembly = Queued(new ExportAssemblyAs(new ApplicationData(SolidQueueTierE.Premium, () => null)));
        SetEnum(assembly, "FileType", "IGS");

        // Both documents are written to the run folder, and their exports land beside them.
        run.Execute(part, run.Write("Bracket.SLDPRT", new DocumentFile { ActiveConfiguration = "Default" }));
        run.Execute(assembly, run.Write("Frame.SLDASM", new DocumentFile { References = [new ReferenceEntry { Path = "Bracket.SLDPRT" }] }));

        // STEP_AP214 gives a .step file whose exportOf is the source's full path.
        var step = ReadExport(Assert.Single(Directory.GetFiles(run.Folder.Path, "*.step")));
        Assert.Equal(("STEP", run.Folder.Combine("Bracket.SLDPRT")), (step.GetProperty("format").GetString(), step.GetProperty("exportOf").GetString()));
        var iges = ReadExport(Assert.Single(Directory.GetFiles(run.Folder.Path, "*.igs")));
        // The IGS export of an assembly records Assembly as its document type.
        Assert.Equal(("IGS", "Assembly"), (iges.GetProperty("format").GetString(), iges.GetProperty("documentType").GetString()));
    }

    [Fact]
    public void Export_part_named_by_bom_part_number_takes_the_source_of_the_active_configuration()
    {
        using var run = new StandInRun();
        var task = Queued(new ExportPartAs(new ApplicationData(SolidQueueTierE.Premium, () => null)));
        SetEnum(task, "FileType", "STEP_AP214");
        // The file name comes from the BOM part number alone, with no literal text around it.
        Set(task, "SaveFileName", new List<SpecialVariableItem> { new(SpecialVariableE.BOMPartNumber, "") });
        // A configuration whose part number is taken from its own name.
        var byName = new ConfigurationEntry { Name = "Laser", BOMPartNoSource = (int)swBOMPartNumberSource_e.swBOMPartNumberSource_Name };

        run.Execute(task, run.Write("Bracket.SLDPRT", new DocumentFile()));
        run.Execute(task, run.Write("Plate.SLDPRT", new DocumentFile { Configurations = [byName], ActiveConfiguration = "Laser" }));

        // Bracket has no configurations and exports under its file name. Plate's active Laser
        // configuration names its part number, so Plate exports as Laser.step.
        Assert.Equal(["Bracket.step", "Laser.step"], Directory.GetFiles(run.Folder.Path, "*.step").Select(Path.GetFileName).Order());
    }

    [Fact]
    public void Add_note_places_it_from_the_chosen_corner_on_the_named_sheet()
    {
        using var run = new StandInRun();
        var task = new AddNote();
        Set(task, "NoteText", "CHECKED");
        // Red 200, green 10, blue 0.
        Set(task, "TextColour", Color.FromArgb(200, 10, 0));
        Set(task, "FontSize", 14);
        SetEnum(task, "Origin", "TopRight");
        // Offsets measured in millimetres from the top-right corner.
        Set(task, "HorizontalOffset", 10.0);
        Set(task, "VerticalOffset", 20.0);
        // Only the sheets named in SheetNames get the note.
        SetEnum(task, "SheetsToProcess", "CustomSheets");
        Set(task, "SheetNames", "Sheet2");

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", Drawing(Sheet("Sheet1"), Sheet("Sheet2"))));

        var note = Assert.Single(saved.Notes);
        Assert.Equal(("CHECKED", "Sheet2", false), (note.Text, note.Sheet, note.Format));
        // From the top-right corner: x = 0.42 − 0.010 = 0.410 m and y = 0.297 − 0.020 = 0.277 m.
        Assert.Equal(A3Width - 0.010, note.X, 9);
        Assert.Equal(A3Height - 0.020, note.Y, 9);
        // Points to metres: 14 × 0.0254 / 72 ≈ 0.004939 m.
        Assert.Equal(14 * 0.0254 / 72, note.Height, 9);
        Assert.Equal((4, 3), (note.Justification, note.VerticalJustification));
        // Red sits in the low byte and green in the next: 200 + 10 × 256 = 2760, and blue 0 adds
        // nothing.
        Assert.Equal(200 + 10 * 256, note.Color);
        // Adding the note to Sheet2 leaves Sheet1 active.
        Assert.Equal("Sheet1", saved.ActiveSheet);
    }

    [Fact]
    public void Delete_notes_removes_matching_sheet_and_view_notes_but_keeps_template_notes()
    {
        using var run = new StandInRun();
        var task = new DeleteNotes();
        Set(task, "NoteText", "break");
        // "break" matches texts that start with "Break", so the comparison ignores case.
        SetEnum(task, "SearchCondition", "StartsWith");
        var drawing = Drawing(Sheet("Sheet1", new ViewEntry { Name = "Drawing View1" }), Sheet("Sheet2"));
        drawing.Notes =
        [
            new NoteEntry { Name = "DetailItem1", Text = "Break all edges", Sheet = "Sheet1" },
            new NoteEntry { Name = "DetailItem2", Text = "Break edges 0.5", Sheet = "Sheet1", View = "Drawing View1" },
            new NoteEntry { Name = "DetailItem3", Text = "Break sharp corners", Sheet = "Sheet2", Format = true },
            new NoteEntry { Name = "DetailItem4", Text = "Paint after welding", Sheet = "Sheet2" },
        ];

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", drawing));

        // DetailItem1 on the sheet and DetailItem2 in a view are deleted. DetailItem3 matches but
        // lies on the sheet format and stays, and DetailItem4 does not match.
        Assert.Equal(["DetailItem3", "DetailItem4"], saved.Notes.Select(n => n.Name));
        // Both deletions on Sheet1 are reported in one log line for that sheet.
        Assert.Contains(run.Log, e => e.Message == "Deleted 2 notes from sheet 'Sheet1'");
    }

    [Fact]
    public void Watermark_add_puts_one_tagged_note_on_each_sheet_format_along_the_diagonal()
    {
        using var run = new StandInRun();
        var task = new DrawingWatermark();
        SetEnum(task, "Action", "Add");
        Set(task, "WatermarkText", new List<SpecialVariableItem> { new(SpecialVariableE.None, "DRAFT") });
        var drawing = Drawing(Sheet("Sheet1"), Sheet("Sheet2"));
        // Sheet2 is made 0.297 by 0.21, so each sheet tests its own centre, angle and text size.
        drawing.Sheets[1].Width = 0.297;
        drawing.Sheets[1].Height = 0.21;
        // An earlier tagged watermark on Sheet1's format is replaced rather than kept, which
        // leaves two notes for two sheets.
        drawing.Notes = [new NoteEntry { Name = "DetailItem1", Text = "OLD", Sheet = "Sheet1", Format = true, TagName = "Watermark" }];

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", drawing));

        Assert.Equal(2, saved.Notes.Count);
        // Zip pairs notes with sheets by position, so the notes must come out in sheet order.
        foreach (var (note, sheet) in saved.Notes.Zip(saved.Sheets))
        {
            Assert.Equal(("DRAFT", sheet.Name, true, "Watermark"), (note.Text, note.Sheet, note.Format, note.TagName));
            // The note sits at the sheet's centre: (0.21, 0.1485) on the A3 sheet.
            Assert.Equal((sheet.Width / 2, sheet.Height / 2), (note.X, note.Y));
            // The angle runs along the diagonal: atan2(0.297, 0.42) ≈ 0.6155 rad on A3.
            Assert.Equal(Math.Atan2(sheet.Height, sheet.Width), note.Angle, 9);
            // Scaled so that the text runs half the sheet diagonal (five characters, each as wide as high).
            Assert.Equal(Math.Sqrt(sheet.Width * sheet.Width + sheet.Height * sheet.Height) / 2, note.Height * 5, 9);
            // Both flags are set on every watermark note.
            Assert.True(note.BehindSheet && note.LockPosition);
        }
    }

    [Fact]
    public void View_quality_sets_draft_quality_on_every_view_keeping_its_display_mode()
    {
        using var run = new StandInRun();
        var task = new DrawingViewQuality();
        SetEnum(task, "DisplayModeQuality", "DraftQuality");
        var drawing = Drawing(
            Sheet("Sheet1", new ViewEntry { Name = "Drawing View1", DisplayMode = 2 }, new ViewEntry { Name = "Drawing View2", DisplayMode = 3, DisplayEdges = true }),
            Sheet("Sheet2", new ViewEntry { Name = "Drawing View3", DisplayMode = 5 }));

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", drawing));

        var views = saved.Sheets.SelectMany(s => s.Views).ToList();
        Assert.All(views, v => Assert.True(v.DraftQuality));
        // Display mode and edge display pass through unchanged for each view.
        Assert.Equal([(2, false), (3, true), (5, false)], views.Select(v => (v.DisplayMode, v.DisplayEdges)));
    }

    [Fact]
    public void Delete_sheet_removes_the_named_sheet()
    {
        using var run = new StandInRun();
        var task = new DeleteDrawingSheet();
        // The lower-case "sheet2" still finds Sheet2.
        Set(task, "SheetName", new List<SpecialVariableItem> { new(SpecialVariableE.None, "sheet2") });

        var drawing = Drawing(Sheet("Sheet1"), Sheet("Sheet2"), Sheet("Sheet3"));
        drawing.Notes = [new NoteEntry { Text = "Weld all round", Sheet = "Sheet2" }, new NoteEntry { Text = "Break all edges", Sheet = "Sheet3" }];

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", drawing));

        Assert.Equal(["Sheet1", "Sheet3"], saved.Sheets.Select(s => s.Name));
        // The note on the deleted sheet is removed along with it.
        Assert.Equal(["Break all edges"], saved.Notes.Select(n => n.Text));
    }

    [Fact]
    public void Delete_sheet_of_a_name_the_drawing_lacks_warns_and_changes_nothing()
    {
        using var run = new StandInRun();
        var task = new DeleteDrawingSheet();
        Set(task, "SheetName", new List<SpecialVariableItem> { new(SpecialVariableE.None, "Sheet9") });
        var path = run.Write("Frame.SLDDRW", Drawing(Sheet("Sheet1"), Sheet("Sheet2")));
        // The text from before the run is kept to show the file is not rewritten at all.
        var before = File.ReadAllText(path);

        run.Execute(task, path);

        Assert.Equal(before, File.ReadAllText(path));
        // The warning is the only entry logged.
        var entry = Assert.Single(run.Log);
        Assert.Equal((ReportEntryTypeE.Warning, "Sheet 'Sheet9' does not exist, no action will be taken"), (entry.ReportEntryType, entry.Message));
    }

    [Fact]
    public void Replace_sheet_format_gives_each_sheet_the_format_file_of_its_size()
    {
        using var run = new StandInRun();
        var a3 = run.Folder.Combine("A3.slddrt");
        var a4Portrait = run.Folder.Combine("A4P.slddrt");
        File.WriteAllText(a3, "A3 format");
        File.WriteAllText(a4Portrait, "A4 portrait format");
        var task = new ReplaceSheetFormat();
        // Format files are set per size and orientation id. No file is given for A4 landscape, and
        // the 0.5 by 0.5 sheet has no standard size.
        Set(task, "SheetFormatFile.A3.Landscape", PathValue(a3));
        Set(task, "SheetFormatFile.A4.Portrait", PathValue(a4Portrait));
        // Sheet2 is 0.21 by 0.297, an A4 portrait size, at a scale of 1:2. Sheet3 matches no
        // standard size.
        var drawing = Drawing(Sheet("Sheet1"), new SheetEntry { Name = "Sheet2", Width = 0.21, Height = 0.297, ScaleDenominator = 2 },
            new SheetEntry { Name = "Sheet3", Width = 0.5, Height = 0.5 });

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", drawing));

        // Sheet1 gets the A3 file and Sheet2 the A4 portrait file. Sheet3 gets no format.
        Assert.Equal([a3, a4Portrait, null], saved.Sheets.Select(s => s.Format));
        // The replaced sheets carry template 13, and the untouched sheet keeps 0.
        Assert.Equal([13, 13, 0], saved.Sheets.Select(s => s.Template));
        // Sheet2's size and scale survive the format swap.
        Assert.Equal((0.21, 0.297, 2.0), (saved.Sheets[1].Width, saved.Sheets[1].Height, saved.Sheets[1].ScaleDenominator));
    }

    [Fact]
    public void Layer_visibility_hides_then_shows_the_named_layers()
    {
        using var run = new StandInRun();
        var task = new LayerVisibility();
        // Layer names are separated by "|", and Dims appears in both lists.
        Set(task, "LayersToHide", "Tables|Dims");
        Set(task, "LayersToShow", "FORMAT|Dims");
        var drawing = Drawing(Sheet("Sheet1"));
        drawing.Layers = [new LayerEntry { Name = "FORMAT", Visible = false }, new LayerEntry { Name = "Tables" }, new LayerEntry { Name = "Dims" }, new LayerEntry { Name = "Notes" }];

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", drawing));

        // Hiding runs before showing, so Dims ends visible and FORMAT, hidden before, is shown.
        // Tables is hidden, and Notes, in neither list, keeps its state.
        Assert.Equal([true, false, true, true], saved.Layers.Select(l => l.Visible));
    }

    [Fact]
    public void Insert_model_items_brings_the_chosen_types_into_the_views_without_duplicates()
    {
        using var run = new StandInRun();
        // The model items belong to the part, and the views refer to the part by file name.
        run.Write("Bracket.SLDPRT", new DocumentFile
        {
            ModelItems = [new ModelItemEntry { Name = "D1@Sketch1", Type = "Dimensions" }, new ModelItemEntry { Name = "D2@Boss1", Type = "Dimensions" }, new ModelItemEntry { Name = "Note1", Type = "Notes" }],
        });
        var drawing = Drawing(
            Sheet("Sheet1", new ViewEntry { Name = "Drawing View1", Model = "Bracket.SLDPRT" }, new ViewEntry { Name = "Drawing View2", Model = "Bracket.SLDPRT", ModelItems = ["D1@Sketch1"] }),
            Sheet("Sheet2", new ViewEntry { Name = "Drawing View3", Model = "Bracket.SLDPRT" }));

        // The task runs with its default parameters.
        var saved = run.Execute(new InsertModelItems(), run.Write("Frame.SLDDRW", drawing));

        var views = saved.Sheets.SelectMany(s => s.Views).ToList();
        // On Sheet1 each item appears once: D1@Sketch1, already in View2, is not added to View1,
        // and D2@Boss1 goes to the first view only. Sheet2's only view gets both. Note1, of type
        // Notes, is inserted nowhere.
        Assert.Equal(["D2@Boss1"], views[0].ModelItems);
        Assert.Equal(["D1@Sketch1"], views[1].ModelItems);
        Assert.Equal(["D1@Sketch1", "D2@Boss1"], views[2].ModelItems);
    }

    /// <summary>A frame of two brackets and a subassembly of four bolts, with a suppressed plate; a drawing of it.</summary>
    private static string WriteFrameDrawing(StandInRun run, params TableEntry[] tables)
    {
        // Only Bracket and Bolt have a Description, so Fixing's description cell is empty.
        run.Write("Bracket.SLDPRT", new DocumentFile { Properties = [new PropertyEntry { Name = "Description", Value = "Bent bracket" }] });
        run.Write("Bolt.SLDPRT", new DocumentFile { Properties = [new PropertyEntry { Name = "Description", Value = "M8 bolt" }] });
        run.Write("Plate.SLDPRT", new DocumentFile());
        // Four references to Bolt; Enumerable.Repeat repeats the same ReferenceEntry object.
        run.Write("Fixing.SLDASM", new DocumentFile { References = [.. Enumerable.Repeat(new ReferenceEntry { Path = "Bolt.SLDPRT" }, 4)] });
        // Frame holds Bracket twice, one Fixing and a suppressed Plate.
        run.Write("Frame.SLDASM", new DocumentFile
        {
            References =
            [
                new ReferenceEntry { Path = "Bracket.SLDPRT" }, new ReferenceEntry { Path = "Fixing.SLDASM" },
                new ReferenceEntry { Path = "Bracket.SLDPRT" }, new ReferenceEntry { Path = "Plate.SLDPRT", Suppressed = true },
            ],
        });
        var drawing = Drawing(Sheet("Sheet1", new ViewEntry { Name = "Drawing View1", Model = "Frame.SLDASM", Configuration = "Default" }));
        // The anchor for table type 1 at (0.01, 0.287), the top left inside a 10 mm margin. The
        // BOM test expects its table at exactly this point.
        drawing.Sheets[0].TableAnchors[1] = [0.01, 0.287];
        drawing.Tables = [.. tables];
        return run.Write("Frame.SLDDRW", drawing);
    }

    /// <summary>
    /// Indented keeps the subassembly row, with its bolts numbered 2.1 under it. Parts-only lists
    /// the four bolts directly as item 2. The suppressed Plate appears in neither, and the two
    /// Brackets make one row of quantity 2.
    /// </summary>
    [Theory]
    [InlineData("swBomType_Indented", "1 Bracket Bent bracket 2|2 Fixing  1|2.1 Bolt M8 bolt 4")]
    [InlineData("swBomType_PartsOnly", "1 Bracket Bent bracket 2|2 Bolt M8 bolt 4")]
    public void Insert_bom_table_lists_the_view_models_components_at_the_sheet_anchor(string bomType, string rows)
    {
        using var run = new StandInRun();
        var template = run.Folder.Combine("parts.sldbomtbt");
        // The template holds only the title Parts and the header row, and the task fills the rows
        // below.
        File.WriteAllText(template, JsonSerializer.Serialize(new TableEntry { Title = "Parts", Rows = [new TableRowEntry { Cells = ["ITEM NO.", "PART NUMBER", "DESCRIPTION", "QTY."] }] }));
        var task = new InsertBOMTable();
        Set(task, "UseCustomBOMTemplate", true);
        Set(task, "CustomBOMTemplatePath", PathValue(template));
        // BOMType takes the interop enum value itself, so no SetEnum is needed here.
        Set(task, "BOMType", Enum.Parse<SolidWorks.Interop.swconst.swBomType_e>(bomType));

        var saved = run.Execute(task, WriteFrameDrawing(run));

        var table = Assert.Single(saved.Tables);
        Assert.Equal(("Parts", 1, "Sheet1", "Drawing View1", 0.01, 0.287), (table.Title, table.Type, table.Sheet, table.View, table.X, table.Y));
        Assert.Equal(["ITEM NO.", "PART NUMBER", "DESCRIPTION", "QTY."], table.Rows[0].Cells);
        // Fixing's empty description leaves a double space in its row.
        Assert.Equal(rows, string.Join("|", table.Rows.Skip(1).Select(r => string.Join(" ", r.Cells))));
    }

    [Fact]
    public void Export_bom_tables_writes_each_bom_table_to_a_worksheet()
    {
        using var run = new StandInRun();
        // A BOM table (type 1) with a header, one data row and a row holding a single cell, plus a
        // type 3 table that gets no worksheet.
        var bom = new TableEntry
        {
            Type = 1, Title = "Parts", Sheet = "Sheet1", View = "Drawing View1", Bold = true, Font = "Arial", TextHeight = 12,
            Rows = [new TableRowEntry { Cells = ["ITEM NO.", "PART NUMBER", "QTY."] }, new TableRowEntry { Id = 1, Cells = ["1", "Bracket", "2"] }, new TableRowEntry { Id = 2, Cells = ["Fixings"] }],
        };
        var revisions = new TableEntry { Type = 3, Rows = [new TableRowEntry { Cells = ["REV.", "DESCRIPTION"] }] };
        var task = Queued(new ExportBOMTablesToExcel());

        run.Execute(task, WriteFrameDrawing(run, bom, revisions));

        // The workbook is named after the drawing with " (BOM Tables)" appended, and saved beside
        // it.
        using var workbook = new OfficeOpenXml.ExcelPackage(new FileInfo(run.Folder.Combine("Frame (BOM Tables).xlsx")));
        var sheet = Assert.Single(workbook.Workbook.Worksheets);
        // Only the BOM table becomes a worksheet, named with its number.
        Assert.Equal("BOM Table 1", sheet.Name);
        Assert.Equal(["ITEM NO.", "PART NUMBER", "QTY.", "1", "Bracket", "2", "Fixings"], sheet.Cells["A1:C3"].Where(c => c.Text != "").Select(c => c.Text));
        // The one-cell "Fixings" row is spread across the table width by merging A3:C3.
        Assert.True(sheet.Cells["A3:C3"].Merge);
        Assert.True(sheet.Cells["B2"].Style.Font.Bold);
        // The table's bold, font name and text height carry over to the cells.
        Assert.Equal(("Arial", 12f), (sheet.Cells["B2"].Style.Font.Name, sheet.Cells["B2"].Style.Font.Size));
    }

    [Theory]
    [InlineData("PDF", "swExportData_ExportSpecifiedSheets", "Sheet3|Sheet1", "Sheet1|Sheet3")]
    [InlineData("DXF", "swExportData_ExportAllSheets", "", "Sheet1|Sheet2|Sheet3")]
    public void Export_drawing_writes_the_chosen_format_with_the_exported_sheets(string format, string whichSheets, string sheetNames, string exported)
    {
        using var run = new StandInRun();
        var task = Queued(new ExportDrawingAs(new ApplicationData(SolidQueueTierE.Premium, () => null)));
        SetEnum(task, "FileType", format);
        Set(task, "Pdf.WhichSheetsToExport", Enum.Parse<SolidWorks.Interop.swconst.swExportDataSheetsToExport_e>(whichSheets));
        Set(task, "Pdf.ExportSheetNames", sheetNames);
        var drawing = Drawing(Sheet("Sheet1"), Sheet("Sheet2"), Sheet("Sheet3"));
        // Sheet2 is active, yet the PDF export leaves it out while DXF includes it with the rest.
        drawing.ActiveSheet = "Sheet2";

        run.Execute(task, run.Write("Frame.SLDDRW", drawing));

        // The export is named after the drawing, with the lower-case format as its extension.
        var export = run.Folder.Combine("Frame." + format.ToLowerInvariant());
        Assert.Equal(format, ReadExport(export).GetProperty("format").GetString());
        Assert.Equal(exported, string.Join("|", ExportedSheets(export)));
    }

    [Fact]
    public void Create_drawing_fills_the_templates_predefined_view_and_adds_the_three_standard_views()
    {
        using var run = new StandInRun();
        var template = run.Folder.Combine("A3.drwdot");
        // A template with one predefined isometric view and no model in it.
        Drawing(Sheet("Sheet1", new ViewEntry { Name = "Drawing View1", Orientation = "*Isometric" })).Save(template);
        // Drawings are saved to a folder of their own.
        var output = Directory.CreateDirectory(run.Folder.Combine("drawings")).FullName;
        var task = Queued(new CreateDrawing());
        Set(task, "SaveFolder", PathValue(output));
        Set(task, "UseCustomDrawingTemplate", true);
        Set(task, "CustomDrawingTemplatePath", PathValue(template));
        var part = run.Write("Bracket.SLDPRT", new DocumentFile());

        run.Execute(task, part);

        // The drawing is named after the part and saved in the chosen folder, and it has a single
        // sheet.
        var views = Assert.Single(DocumentFile.Load(Path.Combine(output, "Bracket.slddrw")).Sheets).Views;
        Assert.Equal(["Drawing View1", "Drawing View2", "Drawing View3", "Drawing View4"], views.Select(v => v.Name));
        // The predefined view stays first, then Front, Top and Right are added after it.
        Assert.Equal(["*Isometric", "Front", "Top", "Right"], views.Select(v => v.Orientation));
        // Every view, the predefined one included, shows the part.
        Assert.All(views, v => Assert.Equal(part, v.Model));
        // After the run the application holds a single document.
        Assert.Single(run.Application.GetDocuments());
    }

    [Fact]
    public void Clear_revision_table_deletes_the_revisions_and_adds_the_new_one()
    {
        using var run = new StandInRun();
        var drawing = Drawing(Sheet("Sheet1"), Sheet("Sheet2"));
        drawing.Tables =
        [
            new TableEntry
            {
                // A revision table (type 3) with a title row, a header row and two revision rows
                // with ids 1 and 2.
                Type = 3, Sheet = "Sheet1",
                Rows =
                [
                    new TableRowEntry { Cells = ["REVISIONS"] }, new TableRowEntry { Cells = ["REV.", "DESCRIPTION", "DRAWN BY"] },
                    new TableRowEntry { Id = 1, Cells = ["A", "First issue", "JS"] }, new TableRowEntry { Id = 2, Cells = ["B", "Holes moved", "KL"] },
                ],
            },
        ];
        // The task carries a licence of its own; the queue reaches Execute only behind that check.
        var task = new ClearRevisionTable();
        Set(task, "AddNewRevision", true);
        Set(task, "Revision", "C");
        Set(task, "Description", "Reissued");
        Set(task, "DrawnBy", "QA");

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", drawing));

        // The title and header rows stay, the A and B rows are deleted, and the new C row is
        // added.
        Assert.Equal(["REVISIONS", "REV. DESCRIPTION DRAWN BY", "C Reissued QA"], saved.Tables[0].Rows.Select(r => string.Join(" ", r.Cells)));
    }

    /// <summary>A box body's six faces and extent (metres): x by y faces look along z, and so on.</summary>
    private static BodyEntry Box(string name, double x, double y, double z) => new()
    {
        Name = name, Box = [x, y, z],
        Faces =
        [
            new FaceEntry { Area = x * y, Normal = [0, 0, 1] }, new FaceEntry { Area = x * y, Normal = [0, 0, -1] },
            new FaceEntry { Area = x * z, Normal = [0, 1, 0] }, new FaceEntry { Area = x * z, Normal = [0, -1, 0] },
            new FaceEntry { Area = y * z, Normal = [1, 0, 0] }, new FaceEntry { Area = y * z, Normal = [-1, 0, 0] },
        ],
    };

    /// <summary>A standard plane placed by its x, y and z axes; z is its normal.</summary>
    private static FeatureEntry Plane(string name, double[] x, double[] y, double[] z) =>
        new() { Name = name, Type = "RefPlane", PlaneType = 10, PlaneTransform = [.. x, .. y, .. z, 0, 0, 0, 1, 0, 0, 0] };

    /// <summary>Runs Create Drawing from Bodies on the part, with a template (a BOM anchor) and a BOM template, at 1:2; gives the drawing.</summary>
    private static DocumentFile DrawingFromBodies(StandInRun run, DocumentFile part, bool flatPatternViews = false)
    {
        var template = run.Folder.Combine("A3.drwdot");
        var sheet = Sheet("Sheet1");
        // The template's single sheet carries the BOM anchor at the top left.
        sheet.TableAnchors[1] = [0.01, 0.287];
        Drawing(sheet).Save(template);
        var bomTemplate = run.Folder.Combine("parts.sldbomtbt");
        File.WriteAllText(bomTemplate, JsonSerializer.Serialize(new TableEntry { Rows = [new TableRowEntry { Cells = ["ITEM NO.", "PART NUMBER", "QTY."] }] }));
        // Queued gives the task the document store and the no-vault PDM callbacks before it runs.
        var task = Queued(new CreateDrawingFromBodies());
        Set(task, "CustomDrawingTemplate.Selected", true);
        Set(task, "CustomDrawingTemplate.FilePath", PathValue(template));
        Set(task, "CustomBOMTemplate.Selected", true);
        Set(task, "CustomBOMTemplate.FilePath", PathValue(bomTemplate));
        // A scale denominator of 2, as a decimal, gives views at 1:2.
        Set(task, "Scale.Denominator", 2M);
        Set(task, "SheetMetal.AddFlatPatternView", flatPatternViews);

        // The part is named Frame, so the drawing is loaded back as Frame.slddrw from the run
        // folder.
        run.Execute(task, run.Write("Frame.SLDPRT", part));

        return DocumentFile.Load(run.Folder.Combine("Frame.slddrw"));
    }

    /// <summary>
    /// Compares both coordinates to nine decimal places.
    /// </summary>
    private static void AssertAt(double x, double y, double actualX, double actualY)
    {
        Assert.Equal(x, actualX, 9);
        Assert.Equal(y, actualY, 9);
    }

    /// <summary>
    /// Balloons and the other notes of a view are told apart by the Balloon flag.
    /// </summary>
    private static string[] ViewNotes(DocumentFile drawing, ViewEntry view, bool balloons) =>
        drawing.Notes.Where(n => n.View == view.Name && n.Balloon == balloons).Select(n => n.Text).ToArray();

    [Fact]
    public void Create_drawing_from_bodies_gives_one_labelled_view_per_group_of_coincident_bodies_after_a_bom_sheet()
    {
        using var run = new StandInRun();
        // A pin along x has no planar faces but its ends, so the top plane (not parallel to them) turns its view.
        var pin = new BodyEntry { Name = "Pin", Box = [0.1, 0.04, 0.04], Faces = [new() { Area = 0.00126, Normal = [1, 0, 0] }, new() { Area = 0.00126, Normal = [-1, 0, 0] }, new() { Area = 0.0126 }] };
        // Plate<1> and Plate<2> are the same box, Rib is a different box, and Pin is the body with
        // only two planar faces.
        var part = new DocumentFile
        {
            Features = [Plane("Front Plane", [1, 0, 0], [0, 1, 0], [0, 0, 1]), Plane("Top Plane", [1, 0, 0], [0, 0, -1], [0, 1, 0]), Plane("Right Plane", [0, 0, -1], [0, 1, 0], [1, 0, 0])],
            Bodies = [Box("Plate<1>", 0.2, 0.1, 0.01), Box("Rib", 0.1, 0.05, 0.02), Box("Plate<2>", 0.2, 0.1, 0.01), pin],
        };

        var drawing = DrawingFromBodies(run, part);

        // A BOM sheet is placed before the sheet holding the views.
        Assert.Equal(["BOM", "Sheet1"], drawing.Sheets.Select(s => s.Name));
        var bom = Assert.Single(drawing.Tables);
        // The BOM lists the part Frame once.
        Assert.Equal(("BOM", "1 Frame 1"), (bom.Sheet, string.Join(" ", bom.Rows[1].Cells)));
        var views = drawing.Sheets[1].Views;
        // Plate<2> coincides with Plate<1> and shares its view, so the four bodies give three
        // views.
        Assert.Equal([["Plate<1>"], ["Rib"], ["Pin"]], views.Select(v => v.Bodies));
        // The plates and the rib look along −z at their largest faces. The pin looks along −x at
        // its ends.
        Assert.Equal([[0, 0, -1.0], [0, 0, -1.0], [-1.0, 0, 0]], views.Select(v => v.Front));
        Assert.Equal([[0, -1.0, 0], [0, -1.0, 0], [0, 1.0, 0]], views.Select(v => v.Left));
        // Coincident bodies are listed together with a quantity of 2, and a single body uses the
        // singular "Body Name".
        Assert.Equal([$"Body Names: Plate<1>, Plate<2>{Environment.NewLine}Quantity: 2"], ViewNotes(drawing, views[0], false));
        Assert.Equal([$"Body Name: Rib{Environment.NewLine}Quantity: 1"], ViewNotes(drawing, views[1], false));
        // Every view's balloon reads 1, the part's row in the BOM.
        Assert.All(views, v => Assert.Equal(["1"], ViewNotes(drawing, v, true)));
        // At 1:2 the views are 0.1 by 0.05 and 0.05 by 0.025, in a row from the top left margin,
        // each label under the middle of its view.
        AssertAt(0.01 + 0.05, 0.287 - 0.025, views[0].X, views[0].Y);
        // The plate view spans 0.01 to 0.11, so the 0.05 wide rib view starts at 0.12 and is
        // centred at 0.145. Its top at 0.287 puts its centre at 0.287 − 0.0125 = 0.2745.
        AssertAt(0.12 + 0.025, 0.287 - 0.0125, views[1].X, views[1].Y);
        var label = drawing.Notes.First(n => n.View == views[1].Name);
        // The label sits half the 0.025 view height below the centre: 0.2745 − 0.0125 = 0.262.
        AssertAt(views[1].X, views[1].Y - 0.0125, label.X, label.Y);
    }

    [Fact]
    public void Create_drawing_from_bodies_of_a_sheet_metal_part_labels_each_cut_list_item_and_adds_the_flat_pattern_view()
    {
        using var run = new StandInRun();
        PropertyEntry Property(string name, string value) => new() { Name = name, Value = value };
        // A 3 mm sheet-metal plate in Cut-List-Item1 with a flat size of 0.3 by 0.1.
        var plate = Box("Plate", 0.2, 0.1, 0.003);
        (plate.SheetMetal, plate.CutList, plate.FlatSize) = (true, "Cut-List-Item1", [0.3, 0.1]);
        // Two cut-list items sit beside the cut list folder and Flat-Pattern1, and both blocks
        // belong to Cut-List-Item2.
        var part = new DocumentFile
        {
            Features =
            [
                new FeatureEntry { Name = "Cut list", Type = "SolidBodyFolder", CutList = new() },
                new FeatureEntry { Name = "Cut-List-Item1", Type = "CutListFolder", CutList = new() { Properties = [Property("Description", "Plate"), Property("Material", "S235"), Property("Sheet Metal Thickness", "3")] } },
                new FeatureEntry { Name = "Cut-List-Item2", Type = "CutListFolder", CutList = new() { Properties = [Property("Description", "Block"), Property("Material", "Steel")] } },
                new FeatureEntry { Name = "Flat-Pattern1", Type = "FlatPattern" },
            ],
            Bodies = [plate, .. new[] { "Block<1>", "Block<2>" }.Select(n => Box(n, 0.05, 0.05, 0.05)).Select(b => { b.CutList = "Cut-List-Item2"; return b; })],
        };

        var drawing = DrawingFromBodies(run, part, flatPatternViews: true);

        var views = drawing.Sheets[1].Views;
        // The plate gets a model view followed by its flat pattern view. The two identical blocks
        // share one view, listed under Block<1>.
        Assert.Equal([(false, "Plate"), (true, "Plate"), (false, "Block<1>")], views.Select(v => (v.FlatPattern, Assert.Single(v.Bodies))));
        // Labels come from the cut-list properties: the description, then Material, then Thickness
        // only where Sheet Metal Thickness is set, then the quantity.
        var plateLabel = string.Join(Environment.NewLine, "Plate", "Material: S235", "Thickness: 3", "Quantity: 1");
        Assert.Equal([plateLabel], ViewNotes(drawing, views[0], false));
        // The flat pattern label is the plate's label with "Flat Pattern for " in front.
        Assert.Equal(["Flat Pattern for " + plateLabel], ViewNotes(drawing, views[1], false));
        Assert.Equal([string.Join(Environment.NewLine, "Block", "Material: Steel", "Quantity: 2")], ViewNotes(drawing, views[2], false));
        // The flat pattern view carries no balloon.
        Assert.Empty(ViewNotes(drawing, views[1], true));
        // The flat pattern, 0.3 by 0.1 at 1:2, follows the 0.1 wide plate view.
        AssertAt(0.12 + 0.075, 0.287 - 0.025, views[1].X, views[1].Y);
    }
}
