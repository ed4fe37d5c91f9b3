using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Contains options for saving a model to 3D Experience. The dialog's options can be changed without user
    /// intervention.
    /// </summary>
    public class Save3DExperienceOptions : SolidWorksObject<SaveTo3DExperienceOptions>
    {
        /********************** constructors *************************/

        public Save3DExperienceOptions(ISaveTo3DExperienceOptions saveTo3DExperienceOptions) : base((SaveTo3DExperienceOptions)saveTo3DExperienceOptions)
        {
        }

        /// <summary>
        /// Both constructors wrap the same object; the interface overload only casts.
        /// </summary>
        public Save3DExperienceOptions(SaveTo3DExperienceOptions saveTo3DExperienceOptions) : base(saveTo3DExperienceOptions)
        {
        }


        /****************** public properties ***********************/

        /// <summary>
        /// Filename to save
        /// </summary>
        public string FileName
        {
            get => _baseObject.FileName;
            set => _baseObject.FileName = value;
        }


        /******************* public methods ************************/

        /// <summary>
        /// Sets the comments to be saved with the revision
        /// </summary>
        /// <param name="comments">The comments to be added with the revision</param>
        /// <returns>True if successfull, false otherwise</returns>
        public bool SetRevisionComments(string comments)
        {
            // Comments go on the live options object, so set them before the save uses these
            // options.
            return _baseObject.SetRevisionComments(comments);
        }
    }
}
