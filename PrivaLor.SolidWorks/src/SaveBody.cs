namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Used for saving specific bodies to external files in external features and weldments
    /// </summary>
    public class SaveBody
    {
        /// <summary>
        /// Neither argument is checked here. A null body only fails later, when
        /// CreateSaveBodyFeature reads Body.
        /// </summary>
        public SaveBody(string saveFilePath, PartBody body)
        {
            SaveFilePath = saveFilePath;
            Body = body;
        }

        /// <summary>
        /// The body to save
        /// </summary>
        public PartBody Body { get; }
        /// <summary>
        /// The file path of external file matching the Body
        /// </summary>
        public string SaveFilePath { get; }
    }
}
