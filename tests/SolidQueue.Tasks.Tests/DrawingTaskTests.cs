using System.Drawing;
using System.Text.Json;
using PrivaLor;
using SolidWorks.StandIn;

namespace SolidQueue.Tasks.Tests;

/// <summary>
/// The drawing and export tasks run as the queue runs them on stand-in documents: the effect is
/// read back from the saved document or the written file.
/// </summary>
public class DrawingTaskTests
{
    private const double A3Width = 0.42, A3Height = 0.297;

    private static SheetEntry Sheet(string name, params ViewEntry[] views) =>
        new() { Name = name, PaperSize = 10, Width = A3Width, Height = A3Height, Views = [.. views] };

    private static DocumentFile Drawing(params SheetEntry[] sheets) => new() { Sheets = [.. sheets], ActiveSheet = sheets[0].Name };

    private static void Set(ISolidQueueTask task, string id, object value) => Assert.True(task.TaskParameters.GetSingleParameter(id).SetValue(value), id);

    /// <summary>Sets an enum parameter by member name; the tasks' enums are internal.</summary>
    private static void SetEnum(ISolidQueueTask task, string id, string member) =>
        Set(task, id, Enum.Parse(task.TaskParameters.GetSingleParameter(id).GetValue().GetType(), member));

    private static List<SpecialVariableItem> PathValue(string path) => [new SpecialVariableItem(SpecialVariableE.None, path)];

    /// <summary>What the queue does before a task runs: hands it the document store and the PDM checks (no vault).</summary>
    private static T Queued<T>(T task) where T : ISolidQueueTask
    {
        var pdm = new PdmHelper();
        ((ISolidQueueTaskInternal)task).InitialiseTask(new DocumentManager(), (path, logger) => pdm.CanFileBeOverwritten(null, path, logger),
            (path, logger) => pdm.CheckoutFile(null, path, logger, null), path => PdmHelper.ExistsInPdm(null, path));
        return task;
    }

    private static JsonElement ReadExport(string path) => JsonDocument.Parse(File.ReadAllText(path)).RootElement;

    private static string[] ExportedSheets(string path) =>
        ReadExport(path).GetProperty("sheets").EnumerateArray().Select(s => s.GetString()).ToArray();

    [Fact]
    public void Activate_sheet_by_number_activates_that_sheet()
    {
        using var run = new StandInRun();
        var task = new ActivateSheet();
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
        Set(task, "FindText", "sheet");
        Set(task, "ReplaceText", "Page");

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", Drawing(Sheet("Sheet1"), Sheet("Detail"), Sheet("Sheet3"))));

        Assert.Equal(["Page1", "Detail", "Page3"], saved.Sheets.Select(s => s.Name));
    }

    [Fact]
    public void Export_part_and_assembly_write_the_chosen_format_beside_the_document()
    {
        using var run = new StandInRun();
        var part = Queued(new ExportPartAs(new ApplicationData(SolidQueueTierE.Premium, () => null)));
        SetEnum(part, "FileType", "STEP_AP214");
        var assembly = Queued(new ExportAssemblyAs(new ApplicationData(SolidQueueTierE.Premium, () => null)));
        SetEnum(assembly, "FileType", "IGS");

        run.Execute(part, run.Write("Bracket.SLDPRT", new DocumentFile { ActiveConfiguration = "Default" }));
        run.Execute(assembly, run.Write("Frame.SLDASM", new DocumentFile { References = [new ReferenceEntry { Path = "Bracket.SLDPRT" }] }));

        var step = ReadExport(Assert.Single(Directory.GetFiles(run.Folder.Path, "*.step")));
        Assert.Equal(("STEP", run.Folder.Combine("Bracket.SLDPRT")), (step.GetProperty("format").GetString(), step.GetProperty("exportOf").GetString()));
        var iges = ReadExport(Assert.Single(Directory.GetFiles(run.Folder.Path, "*.igs")));
        Assert.Equal(("IGS", "Assembly"), (iges.GetProperty("format").GetString(), iges.GetProperty("documentType").GetString()));
    }

    [Fact]
    public void Add_note_places_it_from_the_chosen_corner_on_the_named_sheet()
    {
        using var run = new StandInRun();
        var task = new AddNote();
        Set(task, "NoteText", "CHECKED");
        Set(task, "TextColour", Color.FromArgb(200, 10, 0));
        Set(task, "FontSize", 14);
        SetEnum(task, "Origin", "TopRight");
        Set(task, "HorizontalOffset", 10.0);
        Set(task, "VerticalOffset", 20.0);
        SetEnum(task, "SheetsToProcess", "CustomSheets");
        Set(task, "SheetNames", "Sheet2");

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", Drawing(Sheet("Sheet1"), Sheet("Sheet2"))));

        var note = Assert.Single(saved.Notes);
        Assert.Equal(("CHECKED", "Sheet2", false), (note.Text, note.Sheet, note.Format));
        Assert.Equal(A3Width - 0.010, note.X, 9);
        Assert.Equal(A3Height - 0.020, note.Y, 9);
        Assert.Equal(14 * 0.0254 / 72, note.Height, 9);
        Assert.Equal((4, 3), (note.Justification, note.VerticalJustification));
        Assert.Equal(200 + 10 * 256, note.Color);
        Assert.Equal("Sheet1", saved.ActiveSheet);
    }

    [Fact]
    public void Delete_notes_removes_matching_sheet_and_view_notes_but_keeps_template_notes()
    {
        using var run = new StandInRun();
        var task = new DeleteNotes();
        Set(task, "NoteText", "break");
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

        Assert.Equal(["DetailItem3", "DetailItem4"], saved.Notes.Select(n => n.Name));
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
        drawing.Sheets[1].Width = 0.297;
        drawing.Sheets[1].Height = 0.21;
        drawing.Notes = [new NoteEntry { Name = "DetailItem1", Text = "OLD", Sheet = "Sheet1", Format = true, TagName = "Watermark" }];

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", drawing));

        Assert.Equal(2, saved.Notes.Count);
        foreach (var (note, sheet) in saved.Notes.Zip(saved.Sheets))
        {
            Assert.Equal(("DRAFT", sheet.Name, true, "Watermark"), (note.Text, note.Sheet, note.Format, note.TagName));
            Assert.Equal((sheet.Width / 2, sheet.Height / 2), (note.X, note.Y));
            Assert.Equal(Math.Atan2(sheet.Height, sheet.Width), note.Angle, 9);
            // Scaled so that the text runs half the sheet diagonal (five characters, each as wide as high).
            Assert.Equal(Math.Sqrt(sheet.Width * sheet.Width + sheet.Height * sheet.Height) / 2, note.Height * 5, 9);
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
        Assert.Equal([(2, false), (3, true), (5, false)], views.Select(v => (v.DisplayMode, v.DisplayEdges)));
    }

    [Fact]
    public void Delete_sheet_removes_the_named_sheet()
    {
        using var run = new StandInRun();
        var task = new DeleteDrawingSheet();
        Set(task, "SheetName", new List<SpecialVariableItem> { new(SpecialVariableE.None, "sheet2") });

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", Drawing(Sheet("Sheet1"), Sheet("Sheet2"), Sheet("Sheet3"))));

        Assert.Equal(["Sheet1", "Sheet3"], saved.Sheets.Select(s => s.Name));
    }

    [Fact]
    public void Delete_sheet_of_a_name_the_drawing_lacks_warns_and_changes_nothing()
    {
        using var run = new StandInRun();
        var task = new DeleteDrawingSheet();
        Set(task, "SheetName", new List<SpecialVariableItem> { new(SpecialVariableE.None, "Sheet9") });
        var path = run.Write("Frame.SLDDRW", Drawing(Sheet("Sheet1"), Sheet("Sheet2")));
        var before = File.ReadAllText(path);

        run.Execute(task, path);

        Assert.Equal(before, File.ReadAllText(path));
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
        Set(task, "SheetFormatFile.A3.Landscape", PathValue(a3));
        Set(task, "SheetFormatFile.A4.Portrait", PathValue(a4Portrait));
        var drawing = Drawing(Sheet("Sheet1"), new SheetEntry { Name = "Sheet2", Width = 0.21, Height = 0.297, ScaleDenominator = 2 },
            new SheetEntry { Name = "Sheet3", Width = 0.5, Height = 0.5 });

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", drawing));

        Assert.Equal([a3, a4Portrait, null], saved.Sheets.Select(s => s.Format));
        Assert.Equal([13, 13, 0], saved.Sheets.Select(s => s.Template));
        Assert.Equal((0.21, 0.297, 2.0), (saved.Sheets[1].Width, saved.Sheets[1].Height, saved.Sheets[1].ScaleDenominator));
    }

    [Fact]
    public void Layer_visibility_hides_then_shows_the_named_layers()
    {
        using var run = new StandInRun();
        var task = new LayerVisibility();
        Set(task, "LayersToHide", "Tables|Dims");
        Set(task, "LayersToShow", "FORMAT|Dims");
        var drawing = Drawing(Sheet("Sheet1"));
        drawing.Layers = [new LayerEntry { Name = "FORMAT", Visible = false }, new LayerEntry { Name = "Tables" }, new LayerEntry { Name = "Dims" }, new LayerEntry { Name = "Notes" }];

        var saved = run.Execute(task, run.Write("Frame.SLDDRW", drawing));

        Assert.Equal([true, false, true, true], saved.Layers.Select(l => l.Visible));
    }
}
