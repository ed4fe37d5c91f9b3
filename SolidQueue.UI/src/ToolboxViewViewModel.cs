/*
 * Builds the toolbox by instantiating each concrete task type found in the standard tasks assembly
 * and in plug-in DLLs. It keeps those allowed by the application tier or a license and by an
 * optional filter. Changing ApplicationData or TaskFilter rebuilds the list and a grouped, sorted
 * view over it, while SearchText narrows that view by name without reloading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using SolidQueue.Tasks;
using PrivaLor.WpfHelper;

namespace SolidQueue.UI
{
    internal class ToolboxViewViewModel : ViewModelBase
    {
        private IApplicationData _applicationData;
        private Func<IEnumerable<ISolidQueueTask>, IEnumerable<ISolidQueueTask>> _taskFilter;
        private List<ISolidQueueTask> _toolboxTasks;
        private CollectionView _view;
        private string _searchText;
        private bool _isDragSource;


        public IApplicationData ApplicationData
        {
            get => _applicationData;
            set
            {
                // SetProperty's result gates the rebuild, so assigning the same instance again
                // does not reload plug-ins.
                if (SetProperty(ref _applicationData, value))
                {
                    SetupToolboxTasks();
                }
            }
        }

        public Func<IEnumerable<ISolidQueueTask>, IEnumerable<ISolidQueueTask>> TaskFilter
        {
            get => _taskFilter;
            set
            {
                if (SetProperty(ref _taskFilter, value))
                {
                    SetupToolboxTasks();
                }
            }
        }

        public List<ISolidQueueTask> ToolboxTasks
        {
            get => _toolboxTasks;
            private set => SetProperty(ref _toolboxTasks, value);
        }

        private CollectionView View
        {
            get => _view;
            set => SetProperty(ref _view, value);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
                // Refresh re-runs the filter installed by SetupToolboxTasks; before the first
                // rebuild there is no view and nothing happens.
                View?.Refresh();
            }
        }

        public bool IsDragSource
        {
            get => _isDragSource;
            set => SetProperty(ref _isDragSource, value);
        }

        private void SetupToolboxTasks()
        {
            // A missing ApplicationData or a Tier of -1 counts as not initialized, which gives an
            // empty toolbox instead of loading tasks.
            var applicationDataIsInitialized = ApplicationData != null && (int)ApplicationData.Tier != -1;
            ToolboxTasks = applicationDataIsInitialized ? LoadToolboxItems() : new List<ISolidQueueTask>();

            // Each rebuild creates a new list, so the default view fetched here is fresh and gets
            // the sort and group descriptions once: sorted by Category then Name, grouped by
            // Category.
            View = (CollectionView)CollectionViewSource.GetDefaultView(ToolboxTasks);
            var groupBy = new PropertyGroupDescription("Category");
            View.SortDescriptions.Add(new SortDescription("Category", ListSortDirection.Ascending));
            View.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            View.GroupDescriptions.Add(groupBy);
            View.Filter = o =>
            {
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    return true;
                }

                // Matching is a case-insensitive substring test on the trimmed search text, so "
                // copy " matches a task named "CopyFile".
                return o is ISolidQueueTask task && task.Name.Contains(SearchText.Trim(), StringComparison.OrdinalIgnoreCase);
            };
        }

        private List<ISolidQueueTask> LoadToolboxItems()
        {
            var standardTasks = LoadStandardTasks();
            var customTasks = LoadCustomTasks();
            // Tasks that report no execution method are dropped from both sources.
            return standardTasks.Concat(customTasks).Where(task => task.GetTaskExecutionMethods() != SolidQueueExecutionMethodE.None).ToList();
        }

        private List<ISolidQueueTask> LoadStandardTasks()
        {
            var assemblies = new List<Assembly>
            {
                Assembly.GetAssembly(typeof(ReadParametersTask)),
            };

            var result = new List<ISolidQueueTask>();
            foreach (var assembly in assemblies)
            {
                result.AddRange(LoadTasks(assembly.GetTypes()));
            }

            return result;
        }

        private List<ISolidQueueTask> LoadCustomTasks()
        {
            var solidQueuePlugIns = PlugInLoader.GetPlugIns();

            var result = new List<ISolidQueueTask>();

            foreach (var plugIn in solidQueuePlugIns)
            {
                try
                {
                    // Only exported types are used. The deferred task creation in LoadTasks runs
                    // inside AddRange, so a failure while loading the DLL or constructing its
                    // tasks leaves out that plug-in and the loop moves on to the next.
                    var assembly = Assembly.LoadFile(plugIn.DllPath);
                    var types = assembly.ExportedTypes;
                    result.AddRange(LoadTasks(types));
                }
                catch (Exception ex)
                {
                }
            }

            return result;
        }

        private IEnumerable<ISolidQueueTask> LoadTasks(IEnumerable<Type> types)
        {
            var tasks = types
                .Where(t => typeof(ISolidQueueTask).IsAssignableFrom(t) && !t.Attributes.HasFlag(TypeAttributes.Abstract))
                .Select(t => t.GetConstructor(new Type[] { typeof(IApplicationData) }) != null ? (ISolidQueueTask)Activator.CreateInstance(t, ApplicationData) : (ISolidQueueTask)Activator.CreateInstance(t));

            tasks = tasks.Where(t => t.IsIncludedInTier(ApplicationData.Tier) || t.IsLicensed());

            // A null filter, or a filter returning null, leaves the tier-checked sequence
            // unchanged.
            return TaskFilter?.Invoke(tasks) ?? tasks;
        }
    }
}
