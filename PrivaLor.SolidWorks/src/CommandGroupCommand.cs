/*
 * Holds every argument needed to add one command item, so that
 * SolidWorksCommandGroup.AddCommandItem can add it in a single call.
 * SolidWorksCommandManager.CreateCommandGroup also compares the UserId values of these objects
 * with the IDs stored in the registry. All values are fixed when the object is constructed.
 */
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class CommandGroupCommand
    {
        /// <summary>
        /// userId defaults to 0 and position to -1, and both reach AddCommandItem2 unchanged.
        /// Because UserId is what CreateCommandGroup compares with the registry, these values
        /// decide whether a previous version of the group is ignored.
        /// </summary>
        public CommandGroupCommand(string name, string displayName, string hintString, int imageListIndex, string callbackFunction, string enableMethod, swCommandItemType_e menuToolbarOption, int userId = 0, int position = -1)
        {
            Name = name;
            HintString = hintString;
            DisplayName = displayName;
            ImageListIndex = imageListIndex;
            CallbackFunction = callbackFunction;
            EnableMethod = enableMethod;
            MenuToolbarOption = menuToolbarOption;
            UserId = userId;
            Position = position;
        }

        public string Name { get; }
        public string HintString { get; }
        public string DisplayName { get; }
        public int ImageListIndex { get; }
        public string CallbackFunction { get; }
        public string EnableMethod { get; }
        public swCommandItemType_e MenuToolbarOption { get; }
        public int UserId { get; }
        public int Position { get; }
    }
}
