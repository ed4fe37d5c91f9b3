/*
 * Pairs a command ID with the text style of its button on a command tab box.
 * SolidWorksCommandTabBox.AddCommands splits a list of these into two parallel arrays, one of IDs
 * and one of styles.
 */
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class CommandBoxCommand
    {
        /// <summary>
        /// Gets the ID by passing the item's index within the group to GetCommandId, which calls
        /// get_CommandID on the underlying group.
        /// </summary>
        public CommandBoxCommand(SolidWorksCommandGroup commandGroup, int commandIndex, swCommandTabButtonTextDisplay_e textDisplay)
        {
            CommandId = commandGroup.GetCommandId(commandIndex);
            TextDisplayStyle = textDisplay;
        }

        public CommandBoxCommand(int commandId, swCommandTabButtonTextDisplay_e textDisplay)
        {
            CommandId = commandId;
            TextDisplayStyle = textDisplay;
        }

        public int CommandId { get; }
        public swCommandTabButtonTextDisplay_e TextDisplayStyle { get; }
    }
}
