/*
 * Wraps a SolidWorks command tab. It exposes the tab's name, visibility and active state, and
 * creates, lists and removes the boxes that hold its buttons. New boxes and separators come back
 * as SolidWorksCommandTabBox, or as null when the interop returns null. Buttons are then placed in
 * a box through that box's AddCommands.
 */
using System.Collections.Generic;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksCommandTab : SolidWorksObject<CommandTab>
    {
        public SolidWorksCommandTab(ICommandTab commandTab) : base((CommandTab)commandTab) { }
        public SolidWorksCommandTab(CommandTab commandTab) : base(commandTab) { }

        public bool Active { get => ((ICommandTab)_baseObject).Active; set => ((ICommandTab)_baseObject).Active = value; }
        public string Name { get => ((ICommandTab)_baseObject).Name; set => ((ICommandTab)_baseObject).Name = value; }
        public bool Visible { get => ((ICommandTab)_baseObject).Visible; set => ((ICommandTab)_baseObject).Visible = value; }

        public SolidWorksCommandTabBox AddCommandTabBox()
        {
            var t = ((ICommandTab)_baseObject).AddCommandTabBox();
            return t == null ? null : new SolidWorksCommandTabBox(t);
        }
        /// <summary>
        /// A null box throws ArgumentNullException before the interop call. Otherwise the wrapper's
        /// COM object is passed on.
        /// </summary>
        public void RemoveCommandTabBox(SolidWorksCommandTabBox commandTabBox)
        {
            if (commandTabBox == null)
            {
                throw new System.ArgumentNullException(nameof(commandTabBox));
            }

            ((ICommandTab)_baseObject).RemoveCommandTabBox(commandTabBox.COMObject);
        }
        /// <summary>
        /// A null box throws ArgumentNullException before any interop call. Otherwise the box's COM
        /// object and commandId are passed to AddSeparator, and the CommandTabBox it returns is
        /// wrapped.
        /// </summary>
        public SolidWorksCommandTabBox AddSeparator(SolidWorksCommandTabBox commandTabBox, int commandId)
        {
            if (commandTabBox == null)
            {
                throw new System.ArgumentNullException(nameof(commandTabBox));
            }

            var c = ((ICommandTab)_baseObject).AddSeparator(commandTabBox.COMObject, commandId);
            return c == null ? null : new SolidWorksCommandTabBox(c);
        }

        /// <summary>
        /// The result is cast with "as System.Array", so a value that is not an array reaches
        /// Helpers.GetArrayAsList as null.
        /// </summary>
        public List<SolidWorksCommandTabBox> CommandTabBoxes() => Helpers.GetArrayAsList<CommandTabBox, SolidWorksCommandTabBox>(((ICommandTab)_baseObject).CommandTabBoxes() as System.Array);
        public int GetCommandTabBoxCount() => ((ICommandTab)_baseObject).GetCommandTabBoxCount();
    }
}
