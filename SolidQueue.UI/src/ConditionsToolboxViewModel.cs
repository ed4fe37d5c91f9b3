using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PrivaLor.WpfHelper;

namespace SolidQueue.UI
{
    /// <summary>
    /// The catalogue of conditions a task can be given: one instance of every condition built into
    /// SolidQueue, found by reflection the way the task toolbox finds tasks, sorted by category
    /// and name. The list is a drag source for the condition list.
    /// </summary>
    internal class ConditionsToolboxViewModel : ViewModelBase
    {
        #region Private Fields

        private List<ISolidQueueCondition> _toolboxConditions;
        private bool _isDragSource;

        #endregion Private Fields

        #region Public Constructors

        public ConditionsToolboxViewModel()
        {
            ToolboxConditions = LoadConditions(GetLoadableTypes(typeof(DirectoryCondition).Assembly));
        }

        #endregion Public Constructors

        #region Public Properties

        public List<ISolidQueueCondition> ToolboxConditions
        {
            get => _toolboxConditions;
            private set => SetProperty(ref _toolboxConditions, value);
        }

        public bool IsDragSource
        {
            get => _isDragSource;
            set => SetProperty(ref _isDragSource, value);
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// The assembly's types; a type that cannot load (e.g. a window where the desktop runtime
        /// is missing) is left out, as it is no condition.
        /// </summary>
        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// Creates every condition type that is not abstract and carries SolidQueueConditionAttribute,
        /// through its public parameterless constructor.
        /// </summary>
        private static List<ISolidQueueCondition> LoadConditions(IEnumerable<Type> types)
        {
            return types
                .Where(t => typeof(ISolidQueueCondition).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<SolidQueueConditionAttribute>() != null)
                .Select(t => (ISolidQueueCondition)Activator.CreateInstance(t))
                .OrderBy(c => c.Category)
                .ThenBy(c => c.Name)
                .ToList();
        }

        #endregion Private Methods
    }
}
