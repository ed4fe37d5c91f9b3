/*
 * Drives SolidWorksApplication through the jobs it offers on a Workspace's documents: opening,
 * inspecting models, custom properties, configurations, activation, saving, exporting and
 * dependency ordering. Every expected value comes from the content Workspace writes: a plate with
 * Default and Thick configurations, a bolt, a frame using the plate twice and the bolt once, and a
 * drawing of the frame. Each test gets a fresh Workspace, so nothing is open at the start.
 */
using System.Text.Json;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks.Tests;

/// <summary>
/// One test per job SolidQueue hands to PrivaLor.SolidWorks, run on the SolidWorks stand-in.
/// </summary>
public sealed class SolidWorksJobTests : IDisposable
{
    private readonly Workspace _work = new();

    public void Dispose() => _work.Dispose();

    [Theory]
    [InlineData("plate.sldprt", swDocumentTypes_e.swDocPART, "Default,Thick")]
    [InlineData("frame.sldasm", swDocumentTypes_e.swDocASSEMBLY, "Default")]
    [InlineData("frame.slddrw", swDocumentTypes_e.swDocDRAWING, "Default")]
    public void Opening_a_document_gives_its_type_title_path_and_configurations(string name, swDocumentTypes_e type, string configurations)
    {
        var model = _work.Application.OpenModel(_work.PathOf(name), out var errors, out var warnings);

        // Zero load errors and warnings mean a clean open.
        Assert.Equal((swFileLoadError_e)0, errors);
        Assert.Equal((swFileLoadWarning_e)0, warnings);
        Assert.Equal(type, model.ModelType);
        Assert.Equal(name, model.GetTitle());
        Assert.Equal(_work.PathOf(name), model.FilePath);
        Assert.Equal(configurations, string.Join(",", model.GetConfigurationNames()));
        Assert.Equal("Default", model.ConfigurationManager.ActiveConfiguration.Name);
        Assert.Equal(model, _work.Application.GetActiveModel());
        // The new model is the only document open, because a Workspace starts with none.
        Assert.Equal([model.FilePath], _work.Application.GetDocuments().Select(d => d.FilePath));
    }

    [Fact]
    public void Opened_documents_show_material_features_components_sheets_views_and_notes()
    {
        var part = _work.Open(_work.Plate);
        var assembly = _work.Open(_work.Frame).AsAssembly();
        var drawing = _work.Open(_work.Drawing).AsDrawing();

        Assert.Equal("AISI 304", part.AsPart().GetMaterialPropertyName("", out _));
        Assert.Equal("Fillet", part.FeatureByName("Fillet1").GetFeatureTypeName());
        // Features come in the order written, Boss-Extrude1 then Fillet1; IsSuppressed returns one
        // flag per named configuration, and only Fillet1 is suppressed in Default.
        Assert.Equal([false, true], new[] { part.FirstFeature(), part.FirstFeature().GetNextFeature() }
            .Select(f => f.IsSuppressed(swInConfigurationOpts_e.swSpecifyConfiguration, ["Default"]).Single()));
        // Components follow the frame's references with the configuration each one uses; bolt
        // names none, so nothing follows its slash.
        Assert.Equal(["plate-1/Default", "plate-2/Thick", "bolt-1/"],
            assembly.GetComponents(true).Select(c => $"{c.Name}/{c.ReferencedConfiguration}"));
        Assert.Equal(["Sheet1", "Parts list"], drawing.GetSheetNames());
        Assert.Equal(["Drawing View1", "Drawing View2"], drawing.GetDrawingViews().Select(v => v.Name));
        // A view reports the full path of the model it shows.
        Assert.Equal(_work.Frame, drawing.GetDrawingViews()[0].GetReferencedModelName());
        Assert.Equal("Break all edges", drawing.GetSheetsAndViews()[0].SheetView.GetNotes().Single().GetText());
    }

    [Fact]
    public void Loading_a_missing_file_reports_the_load_error_message()
    {
        // Loading a path that doesn't exist returns null, and its error code decodes to a single
        // message.
        var model = _work.Application.LoadFile(_work.PathOf("missing.sldprt"), null, out var errors);

        Assert.Null(model);
        Assert.Equal(["Unable to locate the file; the file is not loaded or the referenced file (that is, component) is suppressed"],
            ErrorChecking.GetFileLoadErrorMessages(errors));
    }

    [Fact]
    public void Custom_properties_are_read_added_set_deleted_and_evaluated()
    {
        var model = _work.Open(_work.Plate);
        var file = model.Extension.CustomPropertyManager();
        var thick = model.GetConfigurationByName("Thick").CustomPropertyManager;

        // Text keeps the expression, while Value substitutes the file-level Thickness of 5.
        Assert.Equal("Plate $PRP:\"Thickness\" mm", file.Get("Description").Text);
        Assert.Equal("Plate 5 mm", file.Get("Description").Value);
        Assert.True(file.Add("Revision", "A", out _));
        Assert.True(file.Set("PartNo", "P-101", out _));
        Assert.True(file.Delete("Description", out _));
        Assert.True(thick.Add("Coating", "Zinc", out _));
        Assert.True(thick.Set("Thickness", "12", out _));
        // Deleting Description removes it from the middle, and the new Revision is appended after
        // the existing names.
        Assert.Equal(["PartNo", "Thickness", "Revision"], file.GetAll().Select(p => p.Name));
        Assert.Equal(["Thickness", "Coating"], thick.GetNames());
        // Without a configuration, Finish comes from Default, the active configuration, and
        // Thickness 5 from the file level; with Thick, its own Thickness of 12 and Coating of Zinc
        // win.
        Assert.Equal("P-101 5 Painted", model.EvaluateSyntax("$PRP:\"PartNo\" $PRP:\"Thickness\" $PRP:\"Finish\""));
        Assert.Equal("P-101 12 Zinc", model.EvaluateSyntax("$PRP:\"PartNo\" $PRP:\"Thickness\" $PRP:\"Coating\"", model.GetConfigurationByName("Thick")));
    }

    [Fact]
    public void Activating_a_configuration_and_a_document()
    {
        var plate = _work.Open(_work.Plate);
        var bolt = _work.Open(_work.Bolt);

        Assert.True(plate.ShowConfiguration("Thick"));
        Assert.Equal("Thick", plate.ConfigurationManager.ActiveConfiguration.Name);
        // Once Thick is active, the priority lookup returns its Thickness of 10 rather than the
        // file-level 5.
        Assert.Equal("10", plate.GetCustomPropertyValueInPriorityOrder("Thickness"));
        // The most recently opened document, bolt, is active until plate is activated.
        Assert.Equal(bolt, _work.Application.GetActiveModel());
        Assert.True(_work.Application.ActivateModel(plate, out var errors));
        Assert.Empty(ErrorChecking.GetActivationErrorMessages(errors));
        Assert.Equal(plate, _work.Application.GetActiveModel());
        _work.Application.CloseDoc(plate);
        Assert.Equal([bolt.FilePath], _work.Application.GetDocuments().Select(d => d.FilePath));
    }

    [Fact]
    public void Saving_writes_the_document()
    {
        var model = _work.Open(_work.Plate);
        model.Extension.CustomPropertyManager().Set("PartNo", "P-200", out _);
        // The save flag is raised by the edit and cleared by a successful save.
        Assert.True(model.GetSaveFlag());

        Assert.True(model.Save(out var errors, out _));
        Assert.Equal((swFileSaveError_e)0, errors);
        Assert.False(model.GetSaveFlag());
        // Closing first makes the next Open read from disk instead of returning the model still in
        // memory.
        _work.Application.CloseDoc(model);
        Assert.Equal("P-200", _work.Open(_work.Plate).Extension.CustomPropertyManager().Get("PartNo").Value);
    }

    [Fact]
    public void Saving_as_another_document_moves_the_document_to_it()
    {
        var model = _work.Open(_work.Frame);
        var copy = _work.PathOf("copies/frame copy.sldasm");
        Directory.CreateDirectory(Path.GetDirectoryName(copy)!);

        // A native save-as moves the model to the new path, and the copy in its subfolder still
        // depends on the original plate and bolt.
        Assert.True(model.Extension.SaveAs(copy, out _, out _));
        Assert.Equal(copy, model.FilePath);
        Assert.Equal([_work.Plate, _work.Bolt],
            _work.Application.GetDocumentDependencies(copy, true, true, out _).Select(d => d.FilePath));
    }

    [Theory]
    [InlineData("frame.slddrw", ".pdf")]
    [InlineData("frame.slddrw", ".dxf")]
    [InlineData("frame.slddrw", ".dwg")]
    [InlineData("frame.slddrw", ".edrw")]
    [InlineData("plate.sldprt", ".step")]
    [InlineData("plate.sldprt", ".igs")]
    [InlineData("frame.sldasm", ".stl")]
    [InlineData("frame.sldasm", ".jpg")]
    public void Saving_as_an_export_writes_a_file_recording_the_export(string name, string extension)
    {
        var model = _work.Open(_work.PathOf(name));
        var export = _work.PathOf("export" + extension);

        // An export leaves the model at its own path and writes a JSON file whose format is the
        // extension in upper case, for example ".step" gives STEP.
        Assert.True(model.Extension.SaveAs(export, out var errors, out _));
        Assert.Equal((swFileSaveError_e)0, errors);
        Assert.Equal(_work.PathOf(name), model.FilePath);
        using var record = JsonDocument.Parse(File.ReadAllText(export));
        Assert.Equal(_work.PathOf(name), record.RootElement.GetProperty("exportOf").GetString());
        Assert.Equal(extension.TrimStart('.').ToUpperInvariant(), record.RootElement.GetProperty("format").GetString());
    }

    [Fact]
    public void Dependencies_are_listed_and_ordered_for_processing()
    {
        // For the drawing this lists the whole tree below it: the frame, then the plate and bolt
        // it uses.
        var all = _work.Application.GetDocumentDependencies(_work.Drawing, false, true, out var error);
        var ordered = _work.Application.GetOrderedDocumentDependencies([_work.Drawing], out _);
        var files = new FileDependencyMapper(_work.Application).GetOrderedFiles([_work.Plate, _work.Drawing, _work.Bolt, _work.Frame]);

        Assert.Equal(string.Empty, error);
        Assert.Equal([_work.Frame, _work.Plate, _work.Bolt], all.Select(d => d.FilePath));
        Assert.Equal([0, 1, 2, 2], new[] { _work.Drawing, _work.Frame, _work.Plate, _work.Bolt }.Select(f => ordered[f]));
        // The input order is plate, drawing, bolt, frame; BottomUp puts the deepest files first,
        // and TopDown starts from the drawing.
        Assert.Equal([_work.Plate, _work.Bolt, _work.Frame, _work.Drawing], files.GetOrderedFiles(FileDependencyOrderE.BottomUp));
        Assert.Equal([_work.Drawing, _work.Frame, _work.Plate, _work.Bolt], files.GetOrderedFiles(FileDependencyOrderE.TopDown));
        // Frame's dependencies are given as file names, with the plate listed once.
        Assert.Equal(["plate.sldprt", "bolt.sldprt"],
            _work.Open(_work.Frame).Extension.GetDependencies(true, true, out _).Select(d => d.Name));
    }
}
