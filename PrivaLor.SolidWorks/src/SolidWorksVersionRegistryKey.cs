/*
 * Finds SOLIDWORKS installations in the 64-bit registry and, for one installation, resolves its
 * program path and the folders that hold material databases and scenes.
 * GetInstalledSolidWorksVersions scans class names that end in a numeric version and pairs each
 * with its CLSID. GetDefaultVersion matches the CLSID of the unversioned class against that list.
 * GetExePath reads the CLSID's LocalServer32 command. GetMaterialDatabases and GetSceneDirectories
 * start from that exe's folder, then add folders listed under the per-user ExtReferences key for
 * the matching year. Equality and serialization both rest on the key name, CLSID and major
 * version.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Instances come from the private constructor, called by GetInstalledSolidWorksVersions, or
    /// from deserialization; no shown code changes the three fields afterwards.
    /// </summary>
    [DataContract]
    public class SolidWorksVersionRegistryKey : IEquatable<SolidWorksVersionRegistryKey>
    {
        /// <summary>
        /// Fields are serialized under the public property names, so stored data reads as KeyName,
        /// Clsid and MajorVersion.
        /// </summary>
        [DataMember(Name = nameof(KeyName))]
        private readonly string _keyName;

        [DataMember(Name = nameof(Clsid))]
        private readonly string _clsid;

        [DataMember(Name = nameof(MajorVersion))]
        private readonly int _majorVersion;

        private SolidWorksVersionRegistryKey() { }

        private SolidWorksVersionRegistryKey(string keyName, string clsid)
        {
            // The major version is the text after the last '.', so "SldWorks.Application.32" gives
            // 32. A name with no '.' is parsed whole, and a non-numeric suffix throws.
            if (!int.TryParse(keyName.Split('.').Last(), out var majorVersion))
            {
                throw new ArgumentException("Must contain a numeric suffix, after a '.'", nameof(keyName));
            }

            _keyName = keyName;
            _majorVersion = majorVersion;
            _clsid = clsid;
        }

        public string KeyName { get => _keyName; }
        public string Clsid { get => _clsid; }
        public int MajorVersion { get => _majorVersion; }
        /// <summary>
        /// Example: major version 32 gives 32 - 8 + 2000 = 2024. This year also builds the per-user
        /// registry path used by the folder lookups below.
        /// </summary>
        public int Year { get => MajorVersion - 8 + 2000; } // 2007 is major version 15

        public string GetExePath()
        {
            RegistryKey classesRoot = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
            RegistryKey clsidKey = classesRoot.OpenSubKey($@"CLSID\{Clsid}\LocalServer32");
            // The default value of LocalServer32 holds the program path, possibly quoted or
            // followed by switches; only the path is returned. If the key or the value is
            // missing, the result is an empty string.
            string command = clsidKey?.GetValue(null)?.ToString() ?? String.Empty;
            // Everything after ".exe" (any case) is cut off, then spaces and quotes are trimmed,
            // so a quoted path followed by a switch yields the bare path. With no ".exe", the
            // whole command is only trimmed.
            int exeEnd = command.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            return (exeEnd < 0 ? command : command.Substring(0, exeEnd + 4)).Trim().Trim('"');
        }

        public List<MaterialDatabase> GetMaterialDatabases()
        {
            string exeFolderPath = Path.GetDirectoryName(GetExePath());
            // With no program folder there is nothing to search from, so an empty list is returned
            // instead of searching relative paths.
            if (string.IsNullOrEmpty(exeFolderPath))
            {
                return new List<MaterialDatabase>();
            }

            string defaultMaterialFolderPath = Path.Combine(exeFolderPath, "lang", "english", "sldmaterials");

            // The built-in English materials folder is always searched first, ahead of any user
            // folders.
            var materialDatabaseFolderPaths = new List<string> { defaultMaterialFolderPath };
            try
            {
                RegistryKey currentUserRoot = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                RegistryKey externalReferencesKey = currentUserRoot.OpenSubKey($@"Software\Solidworks\SOLIDWORKS {Year}\ExtReferences");
                if (externalReferencesKey != null)
                {
                    // GetValue yields null when the value is absent, so ToString then throws and
                    // the catch below logs it, leaving just the default folder.
                    string customMaterialDatabaseFolderPaths = externalReferencesKey.GetValue("Material Database Folders").ToString();
                    if (!string.IsNullOrWhiteSpace(customMaterialDatabaseFolderPaths))
                    {
                        // Entries are added exactly as split, including empty ones from doubled or
                        // trailing ';'. Those fail the Directory.Exists check below and are
                        // skipped.
                        materialDatabaseFolderPaths.AddRange(customMaterialDatabaseFolderPaths.Split(';').ToList());
                    }
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Log(ex.Message);
            }

            var materialDatabases = new List<MaterialDatabase>();
            foreach (var folderPath in materialDatabaseFolderPaths)
            {
                if (!Directory.Exists(folderPath))
                {
                    continue;
                }

                // Each folder has its own try, so one unreadable folder is logged and the
                // remaining folders are still scanned. Only top-level .sldmat files are taken.
                try
                {
                    foreach (var filePath in Directory.GetFiles(folderPath, "*.sldmat", SearchOption.TopDirectoryOnly))
                    {
                        materialDatabases.Add(new MaterialDatabase(filePath));
                    }
                }
                catch (Exception ex)
                {
                    Diagnostics.Log(ex.Message);
                }

            }

            return materialDatabases;
        }

        public List<SceneDirectory> GetSceneDirectories(bool includeCustom = true)
        {
            string exeFolderPath = Path.GetDirectoryName(GetExePath());
            if (string.IsNullOrEmpty(exeFolderPath))
            {
                return new List<SceneDirectory>();
            }

            string defaultScenesFolderPath = Path.Combine(exeFolderPath, @"data\graphics\Scenes");

            List<string> sceneDirectoryPaths = new List<string> { defaultScenesFolderPath };
            // With includeCustom false only the default scenes folder is returned, and the
            // per-user registry is not read.
            if (includeCustom)
            {
                try
                {
                    RegistryKey currentUserRoot = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                    RegistryKey externalReferencesKey = currentUserRoot.OpenSubKey($@"Software\Solidworks\SOLIDWORKS {Year}\ExtReferences");
                    if (externalReferencesKey != null)
                    {
                        string customSceneDirectoryPaths = externalReferencesKey.GetValue("Custom Scene Folders").ToString();
                        if (!string.IsNullOrWhiteSpace(customSceneDirectoryPaths))
                        {
                            foreach (var customSceneDirectoryPath in customSceneDirectoryPaths.Split(';'))
                            {
                                // Blank entries are dropped here because every listed path becomes
                                // a SceneDirectory; no existence check follows, unlike with the
                                // material folders.
                                if (!string.IsNullOrWhiteSpace(customSceneDirectoryPath))
                                {
                                    sceneDirectoryPaths.Add(customSceneDirectoryPath);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Diagnostics.Log(ex.Message);
                }
            }

            return sceneDirectoryPaths
                .Select(path => new SceneDirectory(path, SceneFile.GetSceneFiles(path)))
                .ToList();
        }

        public override string ToString()
        {
            return $"SolidWorks {Year}, Key Name: {KeyName}, CLSID: {Clsid}";
        }

        public static List<SolidWorksVersionRegistryKey> GetInstalledSolidWorksVersions()
        {
            RegistryKey classesRoot = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);

            // Names whose suffix is not numeric are skipped at the TryParse below, which also
            // keeps the constructor from throwing.
            var versions = classesRoot.GetSubKeyNames()
                .Where((name) => name.StartsWith("SldWorks.Application.")).ToList();

            var parsedVersions = new List<SolidWorksVersionRegistryKey>();
            foreach (var keyName in versions)
            {
                if (int.TryParse(keyName.Split('.').Last(), out int majorVersion))
                {
                    using (var version = classesRoot.OpenSubKey(keyName))
                    {
                        RegistryKey clsidSubKey = version.OpenSubKey("CLSID");
                        // A versioned key without a CLSID subkey gives no CLSID to store, so it is
                        // left out of the result.
                        if (clsidSubKey == null)
                        {
                            continue;
                        }

                        string clsid = clsidSubKey.GetValue(null).ToString();
                        parsedVersions.Add(new SolidWorksVersionRegistryKey(keyName, clsid));
                    }
                }
            }
            return parsedVersions;
        }

        public static SolidWorksVersionRegistryKey GetDefaultVersion(out List<SolidWorksVersionRegistryKey> installedSolidWorksVersions)
        {
            RegistryKey classesRoot = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
            RegistryKey defaultVersionKey = classesRoot.OpenSubKey("SldWorks.Application");          
            
            // The out list is filled before the null check, so callers get the installed versions
            // even when no default is registered.
            installedSolidWorksVersions = GetInstalledSolidWorksVersions();
            if (defaultVersionKey == null)
            {
                return null;
            }
            string clsid = defaultVersionKey.OpenSubKey("CLSID").GetValue(null).ToString();
            // Matching ignores case. Null is returned when no installed version shares the default
            // CLSID, and SingleOrDefault throws if more than one does.
            return installedSolidWorksVersions.SingleOrDefault(v => v.Clsid.Equals(clsid, StringComparison.OrdinalIgnoreCase));
        }

        public bool Equals(SolidWorksVersionRegistryKey other)
        {
            if (other is null)
                return false;

            // All three fields must match. The strings are compared ordinally and
            // case-sensitively, unlike the CLSID match in GetDefaultVersion.
            return KeyName == other.KeyName && Clsid == other.Clsid && MajorVersion == other.MajorVersion;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SolidWorksVersionRegistryKey);
        }

        public static bool operator ==(SolidWorksVersionRegistryKey first, SolidWorksVersionRegistryKey second)
        {
            // The null checks come first, so two null references compare equal and a null on one
            // side never reaches Equals.
            if (first is null && second is null)
                return true;

            if (first is null || second is null)
                return false;

            return first.Equals(second);
        }

        public static bool operator !=(SolidWorksVersionRegistryKey first, SolidWorksVersionRegistryKey second)
        {
            return !(first == second);
        }
    }
}
