using System;
using System.Collections.Generic;
using System.IO;

namespace SolidQueue;

/// <summary>
/// Finds the plug-ins installed beside the program: each is a folder under "PlugIns" holding a
/// library of the folder's name, e.g. PlugIns/MyTasks/MyTasks.dll, with its own dependencies in
/// the same folder or below.
/// </summary>
public static class PlugInLoader
{
    public const string PlugInsFolderName = "PlugIns";

    public static string PlugInsFolder => Path.Combine(AppContext.BaseDirectory, PlugInsFolderName);

    /// <summary>
    /// A folder without a library of its name is not a plug-in and is skipped. No plug-ins folder
    /// gives an empty list.
    /// </summary>
    public static List<SolidQueuePlugIn> GetPlugIns()
    {
        List<SolidQueuePlugIn> plugIns = new List<SolidQueuePlugIn>();

        if (!Directory.Exists(PlugInsFolder))
        {
            return plugIns;
        }

        foreach (string directory in Directory.GetDirectories(PlugInsFolder))
        {
            string name = Path.GetFileName(directory);
            string dllPath = Path.Combine(directory, name + ".dll");

            if (File.Exists(dllPath))
            {
                plugIns.Add(new SolidQueuePlugIn(name, dllPath, directory));
            }
        }

        return plugIns;
    }
}
