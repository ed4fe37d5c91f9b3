using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// A scene file found below a scene root directory, with its display name and relative path.
    /// This class has a private empty constructor for serialization/deserialization of a list of these objects.
    /// </summary>
    [DataContract]
    public record SceneFile
    {
        #region Constants

        /// <summary>
        /// This is the file extension that we are using for p2s files which are used for SolidWorks to D3.
        /// This is defined for the application in one place and will be used to query for the files.
        /// </summary>
        public const string FILE_EXTENSION = ".p2s";

        #endregion

        #region DataMember

        /// <summary>
        /// The names in DataMember fix the serialized names, so renaming a field does not change
        /// the stored format. The properties are read-only, so the serializer writes these fields
        /// directly.
        /// </summary>
        [DataMember(Name = "FilePath")]
        private readonly string _filePath;

        [DataMember(Name = "DisplayName")]
        private readonly string _displayName;

        [DataMember(Name = "RelativePath")]
        private readonly string _relativePath;

        #endregion

        #region Constructor

        /// <summary>
        /// This is an empty private constructor.  Json serialization/deserialization requires an empty constructor.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        private SceneFile()
        { }

        /// <summary>
        /// Constructs a scene file.
        /// </summary>
        internal SceneFile(string filePath, string relativePath)
        {
            this._filePath = filePath;
            this._displayName = SceneDirectory.GetSceneDisplayName(Path.GetFileNameWithoutExtension(FilePath));
            this._relativePath = relativePath;
        }

        #endregion

        #region Properties

        /// <summary>
        /// This is the full file path to the scene.
        /// </summary>
        public string FilePath => _filePath;

        /// <summary>
        /// This is the display name of the scene.
        /// </summary>
        public string DisplayName => _displayName;

        /// <summary>
        /// This is the relative path of the scene file.  The root directory has a relative path of ''.  Subdirectories will appear as '\Folder'.
        /// </summary>
        public string RelativePath => _relativePath;

        #endregion

        #region Methods

        /// <summary>
        /// This gets the list of display names for the scene directories displayed as a TreeView or TileView
        /// </summary>
        public List<string> GetRelativePathDisplayName()
        {
            string[] segments = this.RelativePath.Split(new char[] { '\\' });
            List<string> returnValue = new List<string>();
            foreach (string segment in segments)
            {
                // The path starts with a backslash, so the first segment is empty and is skipped.
                // For example, "\A\B" gives the display names for "A" and "B", and the root path
                // "" gives an empty list.
                if (segment.Length > 0) 
                {
                    returnValue.Add(SceneDirectory.GetSceneDisplayName(segment));
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Overridden to support debugging.
        /// </summary>
        public override string ToString() => $"{DisplayName} [{RelativePath}]";

        #endregion

        #region Internals

        /// <summary>
        /// Used internally to gets all the scene files below this root folder.
        /// </summary>
        internal static List<SceneFile> GetSceneFiles(string rootDirectoryPath)
        {
            // AllDirectories includes files in nested folders, and the pattern matches any name
            // that ends in the scene extension.
            string[] filePaths = Directory.GetFiles(rootDirectoryPath, $"*{FILE_EXTENSION}", System.IO.SearchOption.AllDirectories);
            List<SceneFile> sceneFiles = new();
            foreach (string filePath in filePaths)
            {
                // Removing the root length leaves the folder below the root. For example, root
                // "C:\Scenes" and file "C:\Scenes\A\B\x.p2s" give "\A\B", and a file directly in
                // the root gives "".
                string relativePath = Path.GetDirectoryName(filePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Remove(0, rootDirectoryPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length);
                sceneFiles.Add(new SceneFile(filePath, relativePath));
            }
            return sceneFiles;
        }

        #endregion
    }
}
