/*
 * Wraps a command tab box and adds buttons to it from a list of CommandBoxCommand values.
 */
using System.Linq;
using System.Collections.Generic;

using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksCommandTabBox : SolidWorksObject<CommandTabBox>
    {
        public SolidWorksCommandTabBox(ICommandTabBox commandTabBox) : base((CommandTabBox)commandTabBox) { }
        public SolidWorksCommandTabBox(CommandTabBox commandTabBox) : base(commandTabBox) { }

        public bool AddCommands(List<CommandBoxCommand> commands)
        {
            if (commands == null)
            {
                throw new System.ArgumentNullException(nameof(commands));
            }

            // Both arrays are built from the same list in the same order, so element i of each
            // describes the same button. An empty list sends two empty arrays, and a null element
            // throws NullReferenceException.
            var commandIds = commands.Select(c => c.CommandId).ToArray();
            var textDisplayStyles = commands.Select(c => c.TextDisplayStyle).ToArray();
            return ((ICommandTabBox)_baseObject).AddCommands(commandIds, textDisplayStyles);
        }
    }
}
