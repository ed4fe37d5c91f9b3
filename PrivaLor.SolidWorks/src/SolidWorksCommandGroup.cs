/*
 * Wraps a SolidWorks command group. Each access casts the held base object to ICommandGroup and
 * converts the interop's int and object values into enums and lists. Commands are added one at a
 * time through AddCommandItem, which maps to AddCommandItem2 and returns its index. GetCommandId
 * turns that index into a command ID, as CommandBoxCommand does. SolidWorksCommandManager creates
 * instances, sets the toolbar and menu flags and the icon lists, and then adds the commands.
 */
using System.Collections.Generic;
using System.Linq;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksCommandGroup : SolidWorksObject<CommandGroup>
    {
        /// <summary>
        /// Casts to the CommandGroup class. An ICommandGroup that is not a CommandGroup throws
        /// InvalidCastException here.
        /// </summary>
        public SolidWorksCommandGroup(ICommandGroup commandGroup) : base((CommandGroup)commandGroup) { }
        public SolidWorksCommandGroup(CommandGroup commandGroup) : base(commandGroup) { }

        public string CustomNames { get => ((ICommandGroup)_baseObject).CustomNames; set => ((ICommandGroup)_baseObject).CustomNames = value; }
        public swSelectType_e SelectType { get => (swSelectType_e)((ICommandGroup)_baseObject).SelectType; set => ((ICommandGroup)_baseObject).SelectType = (int)value; }
        public swToolbarDockStatePosition_e DockingState { get => (swToolbarDockStatePosition_e)((ICommandGroup)_baseObject).DockingState; set => ((ICommandGroup)_baseObject).DockingState = (int)value; }
        public bool HasEnabledButton => ((ICommandGroup)_baseObject).HasEnabledButton;
        public bool HasMenu { get => ((ICommandGroup)_baseObject).HasMenu; set => ((ICommandGroup)_baseObject).HasMenu = value; }
        public bool HasToolbar { get => ((ICommandGroup)_baseObject).HasToolbar; set => ((ICommandGroup)_baseObject).HasToolbar = value; }
        public string Name => ((ICommandGroup)_baseObject).Name;
        public swDocTemplateTypes_e ShowInDocumentType { get => (swDocTemplateTypes_e)((ICommandGroup)_baseObject).ShowInDocumentType; set => ((ICommandGroup)_baseObject).ShowInDocumentType = (int)value; }
        public int ToolbarId => ((ICommandGroup)_baseObject).ToolbarId;
        public int NumberOfGroupItems => ((ICommandGroup)_baseObject).NumberOfGroupItems;
        /// <summary>
        /// The getter casts the interop value to string[] and copies it into a new list. Edits to
        /// that list reach the group only when the list is assigned back. A null array when
        /// reading, or null when setting, throws ArgumentNullException from the LINQ call.
        /// </summary>
        public List<string> IconList { get => ((string[])((ICommandGroup)_baseObject).IconList).ToList(); set => ((ICommandGroup)_baseObject).IconList = value.ToArray(); }
        /// <summary>
        /// Reads and writes the separate MainIconList property of the command group.
        /// </summary>
        public List<string> MainIconList { get => ((string[])((ICommandGroup)_baseObject).MainIconList).ToList(); set => ((ICommandGroup)_baseObject).MainIconList = value.ToArray(); }

        public bool Activate() => ((ICommandGroup)_baseObject).Activate();

        /// <summary>
        /// The argument order differs from AddCommandItem2: position goes second, hint comes before
        /// display name, and menuToolbarOption is passed as an int at the end. The index returned
        /// by AddCommandItem2 is passed back unchanged.
        /// </summary>
        public int AddCommandItem(string name, string displayName, string hintString, int imageListIndex, string callbackFunction, string enableMethod, swCommandItemType_e menuToolbarOption, int userId = 0, int position = -1) =>
            ((ICommandGroup)_baseObject).AddCommandItem2(name, position, hintString, displayName, imageListIndex, callbackFunction, enableMethod, userId, (int)menuToolbarOption);
        /// <summary>
        /// A null command throws ArgumentNullException; otherwise every field is forwarded,
        /// including UserId and Position.
        /// </summary>
        public int AddCommandItem(CommandGroupCommand command) => command == null
                ? throw new System.ArgumentNullException(nameof(command))
                : AddCommandItem(command.Name, command.DisplayName, command.HintString, command.ImageListIndex, command.CallbackFunction, command.EnableMethod, command.MenuToolbarOption, command.UserId, command.Position);

        /// <summary>
        /// The spacer's location uses the same position argument as command items, and the enum is
        /// passed as an int.
        /// </summary>
        public int AddSpacer(int position, swCommandItemType_e menuToolbarOption) => ((ICommandGroup)_baseObject).AddSpacer2(position, (int)menuToolbarOption);
        /// <summary>
        /// Maps an item index, as returned by AddCommandItem, to the command ID used by command tab
        /// boxes.
        /// </summary>
        public int GetCommandId(int commandIndex) => ((ICommandGroup)_baseObject).get_CommandID(commandIndex);
        /// <summary>
        /// Menu positions are stored separately for each document template type, so reads and
        /// writes must use the same type.
        /// </summary>
        public int GetMenuPosition(swDocTemplateTypes_e templateType) => ((ICommandGroup)_baseObject).get_MenuPosition((int)templateType);
        public void SetMenuPosition(swDocTemplateTypes_e templateType, int position) => ((ICommandGroup)_baseObject).set_MenuPosition((int)templateType, position);
    }
}
