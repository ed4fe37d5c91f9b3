/*
 * Holds a plug-in's name, DLL path and directory, and lists the DLLs beneath that directory.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolidQueue;

public class SolidQueuePlugIn
{
    public SolidQueuePlugIn( string name, string path, string directory )
    {
        this.Name = name;
        this.DllPath = path;
        this.DllDirectory = directory;
    }

    public string Name { get; }
    public string DllPath { get; }
    public string DllDirectory { get; }

    public List<string> GetAllDllFilePaths()
    {
        // Searches all subdirectories recursively; a missing DllDirectory throws, and a directory
        // without DLLs yields an empty list.
        return 
            Directory.GetFiles( DllDirectory, "*.dll", SearchOption.AllDirectories )
            .ToList();
    }

}
