using System.Drawing;
using System.Reflection;
using System.Text.Json;
using Geo.NET.Geometry;
using PrivaLor;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using SolidWorks.StandIn;

namespace SolidQueue.Tasks.Tests;

/// <summary>
/// The Visual and Part tasks, the cut-list tasks with a licence of their own (constructed and run
/// directly, behind the check) and the body conditions, each on a stand-in part the test writes.
/// </summary>
public class VisualPartTaskTests
{
    /// <summary>
    /// The features are copied into a new DocumentFile in the order given. Bodies, annotations,
    /// named views and appearances are added by the tests that need them.
    /// </summary>
    private static DocumentFile Part(params FeatureEntry[] features) => new() { Features = [.. features] };

    /// <summary>
    /// Builds a bare feature entry with only a name and a SolidWorks feature type name, such as
    /// "RefPlane" or "CutListFolder".
    /// </summary>
    private static FeatureEntry Feature(string name, string type) => new() { Name = name, Type = type };

    /// <summary>
    /// If SetValue returns false, the assertion fails with the parameter id as its message, so a
    /// value the parameter refuses stops the test before Execute runs.
    /// </summary>
    private static void Set<T>(ISolidQueueTask task, string id, T value) =>
        Assert.True(task.TaskParameters.GetSingleParameter(id).SetValue(value), id);

    /// <summary>Sets a parameter whose enum type is private to the task, by the value's name.</summary>
    private static void SetPrivateEnum(ISolidQueueTask task, string id, string enumName, string value) =>
        Set<object>(task, id, Enum.Parse(task.GetType().GetNestedType(enumName, BindingFlags.NonPublic)!, value));

    /// <summary>
    /// Path and name parameters take a list of special-variable items; a single item of type None
    /// carries the text as it is.
    /// </summary>
    private static List<SpecialVariableItem> Text(string text) => [new(SpecialVariableE.None, text)];

    /// <summary>What the queue does before a task that exports runs: it gets the document manager that registers exports.</summary>
    private static T Initialised<T>(T task, DocumentManager documents) where T : ISolidQueueTask
    {
        // Each of the three delegates forwards to PdmHelper with null as its first argument, so
        // the task sees only path-based callbacks.
        var pdmHelper = new PdmHelper();
        ((ISolidQueueTaskInternal)task).InitialiseTask(documents, (path, logger) => pdmHelper.CanFileBeOverwritten(null, path, logger),
            (path, logger) => pdmHelper.CheckoutFile(null, path, logger, null), path => PdmHelper.ExistsInPdm(null, path));
        // The same task instance is returned, so a test can construct and initialise it in one
        // expression.
        return task;
    }

    /// <summary>A sheet metal part: folder, base flange, a sheet metal feature that overrides the folder, two flat patterns.</summary>
    private static DocumentFile SheetMetalPart() => Part(
        new FeatureEntry { Name = "Sheet-Metal", Type = "TemplateSheetMetal", SheetMetal = new() { Thickness = 0.002, BendRadius = 0.001, BendAllowanceType = (int)swBendAllowanceTypes_e.swBendAllowanceKFactor, KFactor = 0.5 } },
        new FeatureEntry { Name = "Base-Flange1", Type = "SMBaseFlange", SheetMetal = new() { Thickness = 0.002, OverrideThickness = true } },
        new FeatureEntry { Name = "Sheet-Metal1", Type = "SheetMetal", SheetMetal = new() { Thickness = 0.003, BendRadius = 0.002, OverrideThickness = true } },
        new FeatureEntry { Name = "Sheet-Metal2", Type = "SheetMetal", SheetMetal = new() { Thickness = 0.002, BendRadius = 0.001 } },
        new FeatureEntry { Name = "Flat-Pattern1", Type = "FlatPattern" },
        new FeatureEntry { Name = "Flat-Pattern2", Type = "FlatPattern" });

    /// <summary>A part with a sheet metal cut-list item, a weldment item of two members and a solid item.</summary>
    private static DocumentFile CutListPart()
    {
        // Cut-List-Item1 carries a CutlistID of "SM-01", which the STEP export expects as the file
        // name. Item2 holds the two tubes of the structural member, and Item3 is set to update
        // automatically.
        var part = Part(
            Feature("Weldment", "WeldmentFeature"),
            new FeatureEntry { Name = "Structural Member1", Type = "WeldMemberFeat", WeldmentProfilePath = "/profiles/square tube 40x40.sldlfp" },
            new FeatureEntry { Name = "Cut-List-Item1", Type = "CutListFolder", CutList = new() { NeedsUpdate = true, Properties = [new() { Name = "CutlistID", Value = "SM-01" }] } },
            new FeatureEntry { Name = "Cut-List-Item2", Type = "CutListFolder", CutList = new() { NeedsUpdate = true } },
            new FeatureEntry { Name = "Cut-List-Item3", Type = "CutListFolder", CutList = new() { AutomaticUpdate = true } });
        // Bodies join their cut-list folder through the CutList name, and the tubes join the
        // structural member through Features. That is how the weldment export finds the member's
        // profile path.
        part.Bodies =
        [
            new() { Name = "Plate", SheetMetal = true, CutList = "Cut-List-Item1" },
            new() { Name = "Tube<1>", WeldmentMember = true, Features = ["Structural Member1"], CutList = "Cut-List-Item2" },
            new() { Name = "Tube<2>", WeldmentMember = true, Features = ["Structural Member1"], CutList = "Cut-List-Item2" },
            new() { Name = "Block", CutList = "Cut-List-Item3" },
        ];
        // Only the weldment condition and the structural member condition depend on the two
        // features added above.
        return part;
    }

    [Fact]
    public void Display_style_sets_the_active_view_display_mode()
    {
        using var run = new StandInRun();
        var task = new DisplayStyle();
        Set(task, "DisplayStyle", swViewDisplayMode_e.swDisplayModeWireframe);

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        // The saved view stores the display mode as an int, so the expected enum value is cast
        // before comparing.
        Assert.Equal((int)swViewDisplayMode_e.swDisplayModeWireframe, saved.View.DisplayMode);
    }

    [Fact]
    public void Image_quality_sets_the_tessellation_and_wireframe_quality()
    {
        using var run = new StandInRun();
        var task = new ImageQuality();
        Set(task, "ImageQuality", 65);
        // The Included switch is set together with the resolution value; the test expects 40 in
        // the swHLRQualityResolution slot of the saved integer preferences.
        Set(task, "WireframeAndHighQualityResolution.Included", true);
        Set(task, "WireframeAndHighQualityResolution", 40);
        Set(task, "OptimiseEdgeLength", true);

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        Assert.Equal(65, saved.TessellationQuality);
        // Integers and Toggles are indexed by the numeric value of the SolidWorks user-preference
        // enums.
        Assert.Equal(40, saved.Integers[(int)swUserPreferenceIntegerValue_e.swHLRQualityResolution]);
        Assert.True(saved.Toggles[(int)swUserPreferenceToggle_e.swConvOptimizeEdgeLength]);
    }

    [Fact]
    public void Insert_scene_applies_the_custom_scene_file_to_the_active_configuration()
    {
        using var run = new StandInRun();
        var scene = run.Folder.Combine("studio.p2s");
        File.WriteAllText(scene, "scene");
        // InsertScene takes application data in its constructor; here it gets the Premium tier and
        // a delegate that returns null.
        var task = new InsertScene(new ApplicationData(SolidQueueTierE.Premium, () => null));
        Set(task, "Scene.Custom.User", true);
        Set(task, "Scene.Custom.FilePath", Text(scene));

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        // The scene is expected on the "Default" configuration, stored under the same path the
        // parameter was given.
        Assert.Equal(scene, saved.Configuration("Default").Scene.File);
    }

    [Fact]
    public void Orientation_turns_the_view_z_up_and_makes_it_the_front_view()
    {
        using var run = new StandInRun();
        var task = new Orientation();
        SetPrivateEnum(task, "ViewApply", "OrientationOptionE", "ApplyZUpViews");

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        // The expected transform is built with the same geometry library and turned into
        // SolidWorks' math-transform array. The view and the "*Front" named view must both match
        // it exactly.
        var zUp = CoordinateSystem3D.CreateFromXZ(Point3D.Origin, Vector3D.ZAxis, Vector3D.YAxis).GetSolidWorksMathTransformData();
        Assert.Equal(zUp, saved.View.Orientation);
        Assert.Equal(zUp, Assert.Single(saved.NamedViews, v => v.Name == "*Front").Orientation);
    }

    [Fact]
    public void Remove_display_states_links_them_and_leaves_one_default_state()
    {
        using var run = new StandInRun();
        var part = Part();
        // The part starts with two display states and one appearance. The task is expected to
        // leave only "Default-Default" and no appearances.
        part.Configurations[0].DisplayStates = ["Display State 1", "Painted"];
        part.Appearances = ["red low gloss plastic"];
        var task = new RemoveDisplayStates();
        SetPrivateEnum(task, "LinkDisplayState.Value", "LinkedDisplayStateOptionE", "LinkToDisplayState");

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", part));

        Assert.True(saved.LinkedDisplayState);
        Assert.Equal(["Default-Default"], saved.Configuration("Default").DisplayStates);
        Assert.Empty(saved.Appearances);
    }

    [Fact]
    public void Render_with_photoview_writes_the_image_file_of_the_model()
    {
        using var run = new StandInRun();
        var documents = new DocumentManager();
        var task = Initialised(new RenderModelPhotoView360(), documents);
        Set(task, "SaveFolder", Text(run.Folder.Combine("renders")));
        Set(task, "FileName", Text("Bracket render"));
        Set(task, "ImageWidth", 640);
        Set(task, "ImageHeight", 480);
        var path = run.Write("Bracket.SLDPRT", Part());

        run.Execute(task, path);

        var render = JsonDocument.Parse(File.ReadAllText(Assert.Single(documents.ExportFiles).FilePath)).RootElement;
        // The export path is SaveFolder combined with FileName plus ".png": "renders/Bracket
        // render.png".
        Assert.Equal(run.Folder.Combine("renders", "Bracket render.png"), documents.ExportFiles.Single().FilePath);
        Assert.Equal(path, render.GetProperty("renderOf").GetString());
        Assert.Equal((640, 480), (render.GetProperty("imageWidth").GetInt32(), render.GetProperty("imageHeight").GetInt32()));
    }

    [Fact]
    public void Set_light_properties_changes_the_named_light_and_reports_a_missing_one()
    {
        using var run = new StandInRun();
        var part = Part(new FeatureEntry { Name = "Directional1", Type = "DirectionLight", Light = new() { Diffuse = 0.1, Z = 1 } });
        var path = run.Write("Bracket.SLDPRT", part);
        var task = new SetLightProperties();
        Set(task, "Light.Diffuse", 0.7);
        // Red is given as RGB (255, 0, 0), but the light stores it as 0x0000FF, with red in the
        // low byte. The same layout appears in the scene test, where blue becomes 0xFF0000.
        Set(task, "Light.Colour", Color.FromArgb(255, 0, 0));
        Set(task, "Light.Enabled", false);

        // Both runs use the same file. The first names a light that does not exist, and the
        // second, on the document the first saved, names the real one.
        Set(task, "Light.Name", "Spot9");
        var unchanged = run.Execute(task, path);
        Set(task, "Light.Name", "Directional1");
        var light = run.Execute(task, path).Features[0].Light;

        // Serialising both feature lists compares them by value. A missing light must leave every
        // feature as it was written and log a warning that quotes the name.
        Assert.Equal(JsonSerializer.Serialize(part.Features), JsonSerializer.Serialize(unchanged.Features));
        Assert.Contains(run.Log, e => e.ReportEntryType == ReportEntryTypeE.Warning && e.Message.Contains("'Spot9'"));
        // Z was never set by the task, so the expected 1.0 confirms that untouched light values
        // are kept.
        Assert.Equal((0.7, 0x0000FF, false, 1.0), (light.Diffuse, light.Colour, light.Enabled, light.Z));
    }

    [Fact]
    public void Set_perspective_adds_perspective_at_the_given_distance()
    {
        using var run = new StandInRun();
        var task = new SetPerspective();
        Set(task, "Perspective", true);
        Set(task, "PerspectiveValue", 2.5);

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", Part()));

        Assert.Equal((true, 2.5), (saved.View.Perspective, saved.View.ObjectSizesAway));
    }

    [Fact]
    public void Set_scene_writes_the_background_and_floor_to_the_active_configuration()
    {
        using var run = new StandInRun();
        var task = new SetScene();
        Set(task, "Background.Type", swSceneBackgroundType_e.swBackgroundGradient);
        Set(task, "Background.TopColour", Color.FromArgb(0, 0, 255));
        Set(task, "Background.BottomColour", Color.FromArgb(255, 255, 255));
        Set(task, "Floor.Shadows", true);

        var scene = run.Execute(task, run.Write("Bracket.SLDPRT", Part())).Configuration("Default").Scene;

        Assert.Equal((int)swSceneBackgroundType_e.swBackgroundGradient, scene.BackgroundType);
        // Blue (0, 0, 255) becomes 0xFF0000 and white becomes 0xFFFFFF in the stored colour
        // layout.
        Assert.Equal((0xFF0000, 0xFFFFFF), (scene.BackgroundTopGradientColor, scene.BackgroundBottomGradientColor));
        Assert.True(scene.FloorShadows);
    }

    [Fact]
    public void Show_hide_features_by_type_hides_planes_bodies_and_annotations()
    {
        using var run = new StandInRun();
        var part = Part(Feature("Front Plane", "RefPlane"), Feature("Sketch1", "ProfileFeature"));
        part.Bodies = [new() { Name = "Boss" }, new() { Name = "Skin", Type = "Sheet" }];
        part.Annotations = [new() { Name = "Note1" }];
        var task = new ShowHideFeatures();
        Set(task, "FilterByName", false);
        Set(task, "FeatureType.Filter", true);
        // The options enum is private to ShowHideFeatures. The array is created with that element
        // type, not as object[], so the parameter gets a typed enum array.
        var types = typeof(ShowHideFeatures).GetNestedType("ShowHideFeatureOptionsE", BindingFlags.NonPublic)!;
        var chosen = Array.CreateInstance(types, 3);
        foreach (var (name, i) in new[] { "ReferencePlane", "SurfaceBodies", "Annotations" }.Select((n, i) => (n, i)))
        {
            chosen.SetValue(Enum.Parse(types, name), i);
        }
        Set<object>(task, "FeatureType.Types", chosen);

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", part));

        // Only "Front Plane" is a reference plane, so it is hidden and "Sketch1" stays visible.
        Assert.Equal([true, false], saved.Features.Select(f => f.Hidden));
        // Only the body of type "Sheet" counts as a surface body; the solid "Boss" stays visible.
        Assert.Equal([false, true], saved.Bodies.Select(b => b.Hidden));
        Assert.True(saved.Annotations[0].Hidden);
    }

    [Fact]
    public void Show_named_view_shows_a_custom_view_zoomed_to_fit()
    {
        using var run = new StandInRun();
        var part = Part();
        // A 16-value orientation array; the saved view must take exactly these values when the
        // named view is shown.
        part.NamedViews = [new() { Name = "Shop", Orientation = [0, 0, 1, 0, 1, 0, -1, 0, 0, 0, 0, 0, 1, 0, 0, 0] }];
        var task = new ShowNamedView();
        SetPrivateEnum(task, "StandardView", "StandardViewsE", "CustomView");
        Set(task, "CustomView", "Shop");

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", part));

        Assert.Equal(("Shop", true), (saved.View.NamedView, saved.View.ZoomedToFit));
        Assert.Equal(part.NamedViews[0].Orientation, saved.View.Orientation);
    }

    [Fact]
    public void Zoom_to_fit_zooms_the_active_view()
    {
        using var run = new StandInRun();

        var saved = run.Execute(new ZoomToFit(), run.Write("Bracket.SLDPRT", Part()));

        Assert.True(saved.View.ZoomedToFit);
    }

    [Fact]
    public void Modify_sheet_metal_feature_changes_the_folder_and_the_overriding_feature()
    {
        using var run = new StandInRun();
        var task = new ModifySheetMetalFeature();
        Set(task, "ModifySheetMetalFolder", true);
        Set(task, "ModifyOverridenSheetMetalFeatures", true);
        Set(task, "Thickness.Modify", true);
        // The thickness is given as 1.5 and expected as 0.0015 in the saved document; in the same
        // way the bend radius 3.0 is expected as 0.003.
        Set(task, "Thickness.Value", 1.5);
        Set(task, "BendAllowanceType.Modify", true);
        Set(task, "BendAllowanceType.Value", swBendAllowanceTypes_e.swBendAllowanceKFactor);
        Set(task, "KFactor.Value", 0.42);
        Set(task, "BendRadius.Modify", true);
        Set(task, "BendRadius.Value", 3.0);
        var part = SheetMetalPart();
        // Sheet-Metal2 overrides only its radius. It keeps its 0.002 thickness and takes the new
        // 0.003 radius, while Sheet-Metal1, which overrides thickness, takes 0.0015.
        part.Features.Single(f => f.Name == "Sheet-Metal2").SheetMetal.OverrideRadius = true;

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", part));

        var sheetMetal = saved.Features.Where(f => f.SheetMetal != null).ToDictionary(f => f.Name, f => f.SheetMetal);
        Assert.Equal((0.0015, 0.42), (sheetMetal["Sheet-Metal"].Thickness, sheetMetal["Sheet-Metal"].KFactor));
        Assert.Equal(0.0015, sheetMetal["Sheet-Metal1"].Thickness);
        Assert.Equal((0.002, 0.003), (sheetMetal["Sheet-Metal2"].Thickness, sheetMetal["Sheet-Metal2"].BendRadius));
    }

    [Fact]
    public void Move_copy_translates_a_copy_of_every_body()
    {
        using var run = new StandInRun();
        var part = Part();
        part.Bodies = [new() { Name = "Boss" }, new() { Name = "Skin", Type = "Sheet" }];
        var task = new MoveCopy(new ApplicationData(SolidQueueTierE.Premium, () => null));
        Set(task, "MoveCopyOptions", MoveCopy.MoveCopyOptions.Translate);
        // The translations 100 and -20 are expected as 0.1 and -0.02 in the saved feature, with Y
        // left at 0.
        Set(task, "XTranslate", 100.0);
        Set(task, "ZTranslate", -20.0);
        Set(task, "CopyChecked", true);

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", part));

        var feature = Assert.Single(saved.Features, f => f.Type == "MoveCopyBody");
        Assert.Equal(["Boss", "Skin"], feature.Bodies.Order());
        Assert.Equal([0.1, 0, -0.02], feature.MoveCopy.Translation);
        // The original bodies keep their names. The two copies have names that start with the
        // move/copy feature's name followed by "[", in the order Sheet, then Solid.
        Assert.Equal([(false, "Solid"), (false, "Sheet"), (true, "Sheet"), (true, "Solid")],
            saved.Bodies.Select(b => (b.Name.StartsWith(feature.Name + "["), b.Type)));
    }

    [Fact]
    public void Sheet_metal_gauge_table_sets_the_table_and_the_matching_gauge()
    {
        using var run = new StandInRun();
        var gauges = run.Folder.Combine("gauges.csv");
        // A gauge table of two rows. The base flange's 0.002 thickness matches "Gauge 12" (2), so
        // that gauge is chosen and the flange's thickness override is cleared.
        File.WriteAllLines(gauges, ["Gauge,Thickness (mm)", "Gauge 14,1.9", "Gauge 12,2"]);
        var task = new SheetMetalGaugeTable();
        Set(task, "GuageTableFilePath", Text(gauges));

        var saved = run.Execute(task, run.Write("Bracket.SLDPRT", SheetMetalPart()));

        Assert.Equal(gauges, saved.Features[0].SheetMetal.GaugeTable);
        var flange = saved.Features[1].SheetMetal;
        Assert.Equal(("Gauge 12", 0.002, false), (flange.ThicknessTableName, flange.Thickness, flange.OverrideThickness));
    }

    [Fact]
    public void Export_flat_pattern_writes_one_file_per_flat_pattern()
    {
        using var run = new StandInRun();
        var part = SheetMetalPart();
        part.Bodies = [new() { Name = "Plate", SheetMetal = true }, new() { Name = "Lid", SheetMetal = true }];
        var task = Initialised(new ExportFlatPattern(), new DocumentManager());
        Set(task, "SaveFolder", Text(run.Folder.Combine("dxf")));
        Set(task, "SaveFileName", Text("Bracket"));
        var path = run.Write("Bracket.SLDPRT", part);

        run.Execute(task, path);

        foreach (var flatPattern in new[] { "Flat-Pattern1", "Flat-Pattern2" })
        {
            // One file per flat pattern, named "<flat pattern> - <SaveFileName>.dxf", holding JSON
            // that names the source part and the flat pattern.
            var export = JsonDocument.Parse(File.ReadAllText(run.Folder.Combine("dxf", $"{flatPattern} - Bracket.dxf"))).RootElement;
            Assert.Equal((path, flatPattern), (export.GetProperty("exportOf").GetString(), export.GetProperty("flatPattern").GetString()));
        }
    }

    [Fact]
    public void Cut_list_tasks_set_the_update_options_and_the_exclusion_of_every_item()
    {
        using var run = new StandInRun();
        var path = run.Write("Frame.SLDPRT", CutListPart());
        var automatic = new SetAutomaticCutListUpdate();
        Set(automatic, "EnableAutomaticUpdates", true);
        var exclude = new IncludeExcludeCutListItems();
        Set(exclude, "IncludeInCutList", false);

        // The three tasks run in turn on the same file, so each one starts from the document the
        // previous run saved.
        var updated = run.Execute(new UpdateCutList(), path).Features.Where(f => f.CutList != null).ToList();
        var enabled = run.Execute(automatic, path).Features.Where(f => f.CutList != null).ToList();
        var excluded = run.Execute(exclude, path).Features.Where(f => f.CutList != null).ToList();

        Assert.All(updated, f => Assert.False(f.CutList.NeedsUpdate));
        Assert.All(enabled, f => Assert.True(f.CutList.AutomaticUpdate));
        Assert.All(excluded, f => Assert.True(f.CutList.ExcludeFromCutList));
    }

    [Fact]
    public void Update_cut_list_updates_a_cut_list_folder_that_has_no_data_yet()
    {
        using var run = new StandInRun();

        // The folder has no cut-list data when written; after the update the saved folder reports
        // NeedsUpdate as false.
        var saved = run.Execute(new UpdateCutList(), run.Write("Block.SLDPRT", Part(Feature("Cut-List-Item1", "CutListFolder"))));

        // Exactly one log entry is expected: the success message.
        Assert.Equal("All cut list folders updated successfully", Assert.Single(run.Log).Message);
        Assert.False(saved.Features.Single().CutList.NeedsUpdate);
    }

    [Fact]
    public void Quality_check_without_analysis_counts_rebuild_errors_gaps_and_invalid_faces_against_the_allowances()
    {
        using var run = new StandInRun();
        var documents = new DocumentManager();
        var task = Initialised(new QualityCheck(), documents);
        var report = run.Folder.Combine("Quality.xlsx");
        Set(task, "ExportFilePath", Text(report));
        // Seven checks are switched off. Only rebuild errors, gaps and invalid faces are measured,
        // each against an allowance of 1 where one is set.
        foreach (var check in new[] { "ShortEdges", "SmallFaces", "SliverFaces", "KnifeEdges", "KnifeVertices", "DiscontinuousEdges", "DiscontinuousFaces" })
        {
            Set(task, check, false);
        }
        Set(task, "RebuildErrors.Count", 1);
        Set(task, "InvalidFaces.Count", 1);
        var part = Part(Feature("Boss1", "Extrusion"), new FeatureEntry { Name = "Cut1", Type = "Cut", RebuildError = 1 });
        // One body with one gap and two faces, of which the second has a fault entry of 2. Cut1
        // has one rebuild error.
        part.Bodies = [new BodyEntry { Name = "Boss1", Gaps = 1, Faces = [new FaceEntry { Area = 0.01 }, new FaceEntry { Area = 0.02, Faults = [2] }] }];

        run.Execute(task, run.Write("Bracket.SLDPRT", part));
        // The workbook is written only when the document manager saves and closes its documents,
        // so it is read after this call.
        documents.SaveAndCloseAllDocuments(new ReportLogger(run.Log.Add));

        using var excel = new OfficeOpenXml.ExcelPackage(new FileInfo(report));
        var cells = excel.Workbook.Worksheets.Single().Cells;
        // Row 2, columns 1 and 3 to 8, is expected to read "Fail", then "1 [Pass]" for the single
        // rebuild error within its allowance, and the rest as listed, with "Not Run" last.
        Assert.Equal(["Fail", "1 [Pass]", "0 [Pass]", "1 [Fail]", "1 [Fail]", "1 [Pass]", "Not Run"],
            new[] { 1, 3, 4, 5, 6, 7, 8 }.Select(column => cells[2, column].Text));
    }

    [Fact]
    public void Export_unique_cut_list_bodies_writes_the_first_body_of_each_item()
    {
        using var run = new StandInRun();
        var path = run.Write("Frame.SLDPRT", CutListPart());
        var task = Initialised(new ExportUniqueCutListBodiesToStep(), new DocumentManager());
        Set(task, "SaveFolder", Text(run.Folder.Combine("step")));
        Set(task, "WeldmentBodies", true);
        Set(task, "GroupWeldmentBodies", true);

        var saved = run.Execute(task, path);

        // Reads the "bodies" array of a STEP export, written as JSON, at a path under the "step"
        // folder.
        string[] Bodies(params string[] file) =>
            JsonDocument.Parse(File.ReadAllText(run.Folder.Combine(["step", .. file]))).RootElement.GetProperty("bodies").EnumerateArray().Select(e => e.GetString()).ToArray();
        // The sheet metal item's file takes its CutlistID, "SM-01", as its name.
        Assert.Equal(["Plate"], Bodies("SM-01.step"));
        // With grouping on, weldment items go into a folder named after the profile file without
        // its extension. Only the first tube of the item is exported.
        Assert.Equal(["Tube<1>"], Bodies("square tube 40x40", "Cut-List-Item2.step"));
        Assert.Equal(["Block"], Bodies("Cut-List-Item3.step"));
        // Exporting must leave the part's feature list unchanged; it is compared by name with a
        // freshly built cut-list part.
        Assert.Equal(CutListPart().Features.Select(f => f.Name), saved.Features.Select(f => f.Name));
    }

    /// <summary>
    /// Each row pairs a condition with an action that removes its kind of body or feature from the
    /// cut-list part, giving the part that must not match.
    /// </summary>
    public static TheoryData<ISolidQueueCondition, Action<DocumentFile>> BodyConditions => new()
    {
        { new SheetMetalCondition(), part => part.Bodies[0].SheetMetal = false },
        { new StructuralMemberCondition(), part => part.Features.RemoveAll(f => f.Type == "WeldMemberFeat") },
        { new WeldmentCondition(), part => part.Features.RemoveAll(f => f.Type == "WeldmentFeature") },
    };

    [Theory]
    [MemberData(nameof(BodyConditions))]
    public void Body_conditions_match_a_part_with_that_kind_of_body_only(ISolidQueueCondition condition, Action<DocumentFile> removeKind)
    {
        using var run = new StandInRun();
        var without = CutListPart();
        removeKind(without);
        var task = new ZoomToFit();
        task.ConditionManager.Conditions.Add(condition);

        // Opens the written part and evaluates the task's condition manager directly for the
        // "Default" configuration, with a logger that discards entries.
        bool IsMatch(string name, DocumentFile part)
        {
            var path = run.Write(name, part);
            var model = run.Application.OpenModel(path, out _, out _);
            return task.ConditionManager.IsMatch(new BatchFileItem(path), run.Application.COMObject, model.COMObject,
                new SpecialVariables(new FileNameVariable(path), "Default", null, null), new SolidQueueReportItemLogger(_ => { }));
        }

        // The full cut-list part has sheet metal, a structural member and a weldment, so every
        // condition must match it.
        Assert.True(IsMatch("Frame.SLDPRT", CutListPart()));
        Assert.False(IsMatch("Plain.SLDPRT", without));
    }
}
