using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    ///     Represents a SolidWorks Visualise scenes directory.
    ///     <br />
    ///     Provides safer ways to interact with the wrapped data.
    /// </summary>
    [DataContract]
    public record SceneDirectory
    {
        /// <summary>
        /// These DataMember names are the serialised keys; DisplayName is stored rather than
        /// recomputed after deserialisation.
        /// </summary>
        [DataMember(Name = "DirectoryPath")] private readonly string _directoryPath;
        [DataMember(Name = "DisplayName")] private readonly string _displayName;
        [DataMember(Name = "Files")] private List<SceneFile> _files;

        /// <summary>
        ///     New instance
        /// </summary>
        /// <param name="directoryPath">The full path to the scene directory.</param>
        /// <param name="files">The files in the scene directory.</param>
        internal SceneDirectory(string directoryPath, List<SceneFile> files)
        {
            _directoryPath = directoryPath;
            // Computed once from the last path segment, so changing the naming rules does not
            // update already serialised instances.
            _displayName = GetSceneDisplayName(Path.GetFileName(directoryPath));
            _files = files;
        }

        [JsonConstructor]
        private SceneDirectory()
        {
        }

        /// <summary>
        ///     Full path to the directory.
        /// </summary>
        public string DirectoryPath => _directoryPath;

        /// <summary>
        ///     The name of the scene to display.
        /// </summary>
        /// <remarks>
        ///     This name is a nicer form of the .sldscn file name, stripping any number prefixes,
        ///     replacing any underscores with spaces, and the first character of every word is
        ///     capitalized.
        /// </remarks>
        public string DisplayName => _displayName;

        /// <summary>
        ///     The list of files that are within this directory.
        /// </summary>
        public IEnumerable<SceneFile> Files => _files;

        /// <summary>
        ///     The friendly display name followed by the directory path surrounded by square brackets.
        /// </summary>
        public override string ToString()
        {
            return DisplayName + " [" + DirectoryPath + "]";
        }

        /// <summary>
        ///     Gets the scene display name (<see cref="DisplayName" />) from the simple file name.
        /// </summary>
        /// <param name="name">The simple file name.</param>
        /// <returns>The display name.</returns>
        internal static string GetSceneDisplayName(string name)
        {
            // Order matters: leading digits and underscores are handled before numbers are
            // normalised, and title casing uses the current culture, so results can differ between
            // machines.
            return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(
                NormalizeNumbers(name.TrimStartDigits().Replace('_', ' ')));
        }

        /// <summary>
        ///     Removes the leading zeros of every number in the input and introduces a space
        ///     between a letter and a number that follows it.
        ///     The input is returned if null or empty.
        /// </summary>
        private static string NormalizeNumbers(string input)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            var newName = new System.Text.StringBuilder();
            var currentNumber = new System.Text.StringBuilder();
            var lastCharWasLetter = false;

            foreach (char c in input)
            {
                // Digits are buffered until a non-digit or the end of input closes the run.
                if (char.IsDigit(c))
                {
                    currentNumber.Append(c);
                }
                else
                {
                    if (currentNumber.Length > 0)
                    {
                        // Parsing drops leading zeros, e.g. "007" becomes "7" and "000" becomes
                        // "0"; a run above long.MaxValue throws OverflowException.
                        string withoutPrefix = long.Parse(currentNumber.ToString()).ToString();

                        // A space is inserted only when the run directly follows a letter, e.g.
                        // "room007b" becomes "room 7b", while "room 007" keeps its single space.
                        if (lastCharWasLetter)
                        {
                            newName.Append(' ');
                        }

                        newName.Append(withoutPrefix);
                        currentNumber.Clear();
                    }

                    newName.Append(c);
                    // Any non-letter, such as a space or hyphen, stops the next number from
                    // getting a separating space.
                    lastCharWasLetter = char.IsLetter(c);
                }
            }

            // Flushes a run at the end of input with the same rules as inside the loop, e.g.
            // "take02" becomes "take 2".
            if (currentNumber.Length > 0)
            {
                string withoutPrefix = long.Parse(currentNumber.ToString()).ToString();

                if (lastCharWasLetter)
                {
                    newName.Append(' ');
                }

                newName.Append(withoutPrefix);
            }

            return newName.ToString();
        }
    }
}
