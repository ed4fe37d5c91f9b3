/*
 * Gives each test its own temporary folder with a small fixed product on disk, and a
 * SolidWorksApplication with nothing open. The constructor writes the plate, bolt, frame and
 * drawing whose contents the tests' expected values depend on, then creates the application. Write
 * and PathOf build paths inside the folder, Open fails the test with the load messages when a file
 * won't open, and Dispose clears file attributes before deleting the whole folder.
 */
using PrivaLor.SolidWorks;
using SolidWorks.StandIn;

namespace PrivaLor.SolidWorks.Tests;

/// <summary>
/// A temporary folder holding a small product in stand-in documents: two parts, an assembly using
/// them (the plate twice) and a drawing of the assembly, plus a SolidWorks application with no
/// documents open.
/// </summary>
public sealed class Workspace : IDisposable
{
    public Workspace()
    {
        // Each instance gets a new, uniquely named temporary folder.
        Folder = Directory.CreateTempSubdirectory("solidworks-standin-").FullName;
        // The plate has a file-level Thickness of 5 that Description links to, a Thick
        // configuration overriding it with 10, a Default configuration carrying Finish, and a
        // suppressed Fillet1.
        Plate = Write("plate.sldprt", new DocumentFile
        {
            ActiveConfiguration = "Default",
            Configurations =
            [
                new() { Name = "Default", Properties = [new() { Name = "Finish", Value = "Painted" }] },
                new() { Name = "Thick", Properties = [new() { Name = "Thickness", Type = "Number", Value = "10" }] },
            ],
            Properties =
            [
                new() { Name = "PartNo", Value = "P-100" },
                new() { Name = "Thickness", Type = "Number", Value = "5" },
                new() { Name = "Description", Value = "Plate $PRP:\"Thickness\" mm" },
            ],
            Material = "AISI 304",
            Features = [new() { Name = "Boss-Extrude1", Type = "Extrusion" }, new() { Name = "Fillet1", Type = "Fillet", Suppressed = true }],
        });
        Bolt = Write("bolt.sldprt", new DocumentFile { Properties = [new() { Name = "PartNo", Value = "B-8" }] });
        // Frame references are bare file names resolved in the same folder; the plate appears
        // twice with different configurations.
        Frame = Write("frame.sldasm", new DocumentFile
        {
            References = [new() { Path = "plate.sldprt", Configuration = "Default" }, new() { Path = "plate.sldprt", Configuration = "Thick" }, new() { Path = "bolt.sldprt" }],
        });
        Drawing = Write("frame.slddrw", new DocumentFile
        {
            Sheets =
            [
                new() { Name = "Sheet1", Views = [new() { Name = "Drawing View1", Model = "frame.sldasm" }, new() { Name = "Drawing View2", Model = "frame.sldasm" }] },
                new() { Name = "Parts list" },
            ],
            Notes = ["Break all edges"],
        });
        // The application is created after the files exist and has no documents open.
        Application = new SolidWorksApplication(SolidWorksStandIn.CreateSolidWorks());
    }

    public string Folder { get; }
    public string Plate { get; }
    public string Bolt { get; }
    public string Frame { get; }
    public string Drawing { get; }
    public SolidWorksApplication Application { get; }

    public string PathOf(string name) => Path.Combine(Folder, name);

    /// <summary>
    /// Missing subfolders are created, so names such as "other/plate.sldprt" work; the full path is
    /// returned.
    /// </summary>
    public string Write(string name, DocumentFile content)
    {
        var path = PathOf(name);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        content.Save(path);
        return path;
    }

    public Model Open(string path)
    {
        var model = Application.OpenModel(path, out var errors, out _);
        // When the open fails, the test fails with every load error message joined by "; ".
        Assert.True(model != null, string.Join("; ", ErrorChecking.GetFileLoadErrorMessages(errors)));
        return model;
    }

    public void Dispose()
    {
        // Tests leave files read-only through file attributes and vault check-ins, and
        // Directory.Delete would fail on those, so every file is reset to Normal first.
        foreach (var file in Directory.EnumerateFiles(Folder, "*", SearchOption.AllDirectories))
        {
            File.SetAttributes(file, FileAttributes.Normal);
        }
        Directory.Delete(Folder, true);
    }
}
