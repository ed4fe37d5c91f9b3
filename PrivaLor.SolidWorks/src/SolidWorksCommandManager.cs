/*
 * Wraps the SolidWorks command manager. Groups, tabs and context menus come back as wrapper
 * objects, or as null whenever the interop call returns null. The fuller CreateCommandGroup
 * overload compares the user IDs of the requested commands with those stored in the registry to
 * decide whether the previous version is ignored. It then creates the group through the simpler
 * overload and adds each command in order. Array results are cast to System.Array and passed to
 * Helpers.GetArrayAsList together with the wrapper type.
 */
using System.Collections.Generic;
using System.Linq;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksCommandManager : SolidWorksObject<CommandManager>
    {
        public SolidWorksCommandManager(ICommandManager commandManager) : base((CommandManager)commandManager) { }
        public SolidWorksCommandManager(CommandManager commandManager) : base(commandManager) { }

        public int NumberOfGroups => ((ICommandManager)_baseObject).NumberOfGroups;
        public int NumberOfFlyoutGroups => ((ICommandManager)_baseObject).NumberOfFlyoutGroups;

        public SolidWorksCommandGroup AddContextMenu(int id, string title)
        {
            var g = ((ICommandManager)_baseObject).AddContextMenu(id, title);
            return g == null ? null : new SolidWorksCommandGroup(g);
        }
        public SolidWorksCommandTab AddCommandTab(swDocumentTypes_e documentType, string tabName)
        {
            var t = ((ICommandManager)_baseObject).AddCommandTab((int)documentType, tabName);
            return t == null ? null : new SolidWorksCommandTab(t);
        }

        /// <summary>
        /// The result is cast with "as System.Array", so a value that is not an array reaches
        /// Helpers.GetArrayAsList as null.
        /// </summary>
        public List<SolidWorksCommandTab> CommandTabs(swDocumentTypes_e documentType) => Helpers.GetArrayAsList<CommandTab, SolidWorksCommandTab>(((ICommandManager)_baseObject).CommandTabs((int)documentType) as System.Array);
        /// <summary>
        /// When the registry returns no ID data, commandIds becomes an empty list instead of null.
        /// The interop call's boolean result is returned unchanged in both cases.
        /// </summary>
        public bool GetGroupDataFromRegistry(int groupId, out List<int> commandIds)
        {
            var result = ((ICommandManager)_baseObject).GetGroupDataFromRegistry(groupId, out var commandIdsData);
            if (commandIdsData == null)
            {
                commandIds = new List<int>();
                return result;
            }

            commandIds = ((int[])commandIdsData).ToList();
            return result;
        }

        /// <summary>
        /// ignorePreviousVersion is true if overwritePreviousVersion is set, in which case the
        /// registry is not read. It is also true if the registry lookup returns true and the sorted
        /// user IDs differ from the stored ones. Example: user IDs 3,1,2 against stored 1,2,3 sort
        /// to equal sequences, giving false; stored 1,2 gives true. A null commands list compares
        /// as empty. Commands are added only when a group was created, and addedCommandIndices
        /// follows the order of commands. This overload always requests both a toolbar and a menu.
        /// </summary>
        public SolidWorksCommandGroup CreateCommandGroup(int id, string title, string tooltip, string hint, List<string> iconList, List<CommandGroupCommand> commands, out swCreateCommandGroupErrors errors, out List<int> addedCommandIndices, out bool ignorePreviousVersion, bool overwritePreviousVersion = false, int position = -1)
        {
            var commandIds = commands == null ? new List<int>() : commands.Select(c => c.UserId).ToList();
            ignorePreviousVersion = overwritePreviousVersion || (GetGroupDataFromRegistry(id, out var commandIdsData) && !commandIds.OrderBy(i => i).SequenceEqual(commandIdsData.OrderBy(i => i)));
            var commandGroup = CreateCommandGroup(id, title, tooltip, hint, iconList, ignorePreviousVersion, out errors, true, true, position);
            addedCommandIndices = new List<int>();
            if (commandGroup != null && commands != null)
            {
                foreach (var command in commands)
                {
                    addedCommandIndices.Add(commandGroup.AddCommandItem(command));
                }
            }

            return commandGroup;
        }
        /// <summary>
        /// errors is set from the ref value even when the group is null, so it explains a null
        /// return. A non-null iconList is assigned to both MainIconList and IconList, so the same
        /// paths are used for both.
        /// </summary>
        public SolidWorksCommandGroup CreateCommandGroup(int id, string title, string tooltip, string hint, List<string> iconList, bool ignorePreviousVersion, out swCreateCommandGroupErrors errors, bool hasToolbar = true, bool hasMenu = true, int position = -1)
        {
            var e = 0;
            var g = ((ICommandManager)_baseObject).CreateCommandGroup2(id, title, tooltip, hint, position, ignorePreviousVersion, ref e);
            errors = (swCreateCommandGroupErrors)e;
            if (g == null)
            {
                return null;
            }

            var commandGroup = new SolidWorksCommandGroup(g)
            {
                HasToolbar = hasToolbar,
                HasMenu = hasMenu
            };
            if (iconList != null)
            {
                commandGroup.MainIconList = iconList;
                commandGroup.IconList = iconList;
            }

            return commandGroup;
        }
        public SolidWorksCommandGroup GetCommandGroup(int id)
        {
            var g = ((ICommandManager)_baseObject).GetCommandGroup(id);
            return g == null ? null : new SolidWorksCommandGroup(g);
        }
        public int GetCommandIDsCount(int id) => ((ICommandManager)_baseObject).GetCommandIDsCount(id);
        public SolidWorksCommandTab GetCommandTab(swDocumentTypes_e documentType, string tabName)
        {
            var t = ((ICommandManager)_baseObject).GetCommandTab((int)documentType, tabName);
            return t == null ? null : new SolidWorksCommandTab(t);
        }
        public int GetCommandTabCount(swDocumentTypes_e documentType) => ((ICommandManager)_baseObject).GetCommandTabCount((int)documentType);
        public List<SolidWorksCommandGroup> GetGroups() => Helpers.GetArrayAsList<CommandGroup, SolidWorksCommandGroup>(((ICommandManager)_baseObject).GetGroups() as System.Array);
        /// <summary>
        /// A null tab throws ArgumentNullException. Otherwise the wrapper's underlying COM object
        /// is passed to the interop call.
        /// </summary>
        public bool RemoveCommandTab(SolidWorksCommandTab commandTab)
        {
            if (commandTab == null)
            {
                throw new System.ArgumentNullException(nameof(commandTab));
            }

            return ((ICommandManager)_baseObject).RemoveCommandTab(commandTab.COMObject);
        }
        /// <summary>
        /// Only a RemoveCommandGroup2 result of exactly 1 counts as success; any other value gives
        /// false.
        /// </summary>
        public bool RemoveCommandGroup(int id, bool runtimeOnly) => ((ICommandManager)_baseObject).RemoveCommandGroup2(id, runtimeOnly) == 1;
    }
}
