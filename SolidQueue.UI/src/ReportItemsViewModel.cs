/*
 * Drives a report display that shows the report's items either as a flat, filtered list or as a
 * tree grouped by file, then task, then condition. Assigning Report binds ReportCollectionView to
 * the items, with a filter on entry type and search text. RootReportItems is rebuilt whenever that
 * item collection changes. Tree levels below the root are built lazily by the LoadOnDemand
 * command, which sums up each group as a synthetic item carrying the worst entry type found in it.
 * The constructor subscribes to the shared Theme object, so Dispose must be called to release this
 * instance from it.
 */
using SolidQueue;
using PrivaLor.WpfHelper;
using PrivaLor.WpfHelper.MahApps;
using Syncfusion.UI.Xaml.TreeGrid;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace SolidQueue.UI
{
    internal class ReportItemsViewModel : ViewModelBase, IDisposable
    {
        #region Private Fields

        private bool _invertTextColour = false;
        /// <summary>
        /// This callback comes from the owning view. It runs whenever the root items, the
        /// entry-type filter or the search text change, so that the tree grid can apply its filter
        /// again. It may be null.
        /// </summary>
        public readonly Action _treeGridViewFilterAction = null;

        private ISolidQueueReport _report = null;
        private RangeObservableCollection<ISolidQueueReportItem> _rootReportItems = null;
        private bool _isQueueRunning = false;
        private bool _autoScroll = false;
        private ICollectionView _reportCollectionView = null;
        private string _styleName = "Windows11Light";
        public bool _flatReportView = false;
        /// <summary>
        /// Holds the flags of the entry types currently shown, and starts with all seven listed
        /// types enabled.
        /// </summary>
        private ReportEntryTypeE _filterTypes = ReportEntryTypeE.Error | ReportEntryTypeE.Warning | ReportEntryTypeE.Information | ReportEntryTypeE.Log | ReportEntryTypeE.PDM | ReportEntryTypeE.KeyInformation | ReportEntryTypeE.Progress;
        private string _searchText = null;
        private bool _allowReportTreeView = true;

        private ICommand _feedbackToggleCommand = null;
        private ICommand _toggleReportViewCommand = null;
        private ICommand _loadOnDemand = null;

        #endregion Private Fields

        #region Public Constructors

        public ReportItemsViewModel(Action treeGridViewFilterUpdateAction)
        {
            _treeGridViewFilterAction = treeGridViewFilterUpdateAction;
            Theme.Current.ThemeChanging += Current_ThemeChanging;
            // Applies the current theme now, so the style is correct before the first change event
            // arrives.
            SetupTheme(Theme.Current.CurrentTheme);
        }

        private void Current_ThemeChanging(ThemeE theme)
        {
            SetupTheme(theme);
        }

        private void SetupTheme(ThemeE theme)
        {
            // Only ThemeE.Dark inverts the text. Any other theme value gives the light style.
            InvertTextColour = theme == ThemeE.Dark;
            StyleName = theme == ThemeE.Dark ? "Windows11Dark" : "Windows11Light";
        }

        public bool InvertTextColour
        {
            get { return _invertTextColour; }
            set { SetProperty(ref _invertTextColour, value); }
        }

        public string StyleName
        {
            get { return _styleName; }
            set { SetProperty(ref _styleName, value); }
        }

        #endregion Public Constructors

        #region Public Properties

        public ISolidQueueReport Report
        {
            get { return _report; }
            set
            {
                if (SetProperty(ref _report, value))
                {
                    // A null report still gets a view over an empty collection. This way the
                    // ReportCollectionView setter, which sets a filter on the view, receives a
                    // view instead of null.
                    ReportCollectionView = CollectionViewSource.GetDefaultView(Report?.ReportItems ?? new System.Collections.ObjectModel.ObservableCollection<ISolidQueueReportItem>());
                    // Only a non-null report is subscribed. Handlers added for earlier reports
                    // are not removed.
                    if (Report != null)
                    {
                        Report.ReportItems.CollectionChanged += ReportItems_CollectionChanged;
                    }
                    ResetRootReportItems();
                }
            }
        }

        private void ReportItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ResetRootReportItems();
        }

        public RangeObservableCollection<ISolidQueueReportItem> RootReportItems
        {
            get { return _rootReportItems; }
            set
            {
                if(SetProperty(ref _rootReportItems, value))
                {
                    // The tree grid is told to refilter only when SetProperty reports a change.
                    // ResetRootReportItems always assigns a newly built collection.
                    _treeGridViewFilterAction?.Invoke();
                }
            }
        }

        public bool IsQueueRunning
        {
            get { return _isQueueRunning; }
            set { SetProperty(ref _isQueueRunning, value); }
        }

        public bool AutoScrollLog
        {
            get { return _autoScroll; }
            set { SetProperty(ref _autoScroll, value); }
        }

        public ICollectionView ReportCollectionView
        {
            get { return _reportCollectionView; }
            set
            {
                SetProperty(ref _reportCollectionView, value);
                // The filter reads FilterTypes and SearchText each time it runs, so their setters
                // only need to call Refresh for a change to take effect. Objects that are not
                // report items are hidden.
                _reportCollectionView.Filter = item =>
                {
                    if (item is not ISolidQueueReportItem reportItem)
                    {
                        return false;
                    }

                    // HasFlag is true when every bit of the item's type is set in FilterTypes. For
                    // example, with FilterTypes = Error | Warning, an Error item passes and a Log
                    // item is hidden.
                    if(!FilterTypes.HasFlag(reportItem.ReportEntry.ReportEntryType))
                    {
                        return false;
                    }

                    // Leading and trailing whitespace is trimmed from the search text before
                    // matching, and text that is only whitespace matches everything.
                    return string.IsNullOrWhiteSpace(SearchText) || reportItem.Contains(SearchText.Trim());
                };
            }
        }

        public ReportEntryTypeE FilterTypes
        {
            get { return _filterTypes; }
            set
            {
                if (SetProperty(ref _filterTypes, value))
                {
                    ReportCollectionView?.Refresh();
                    _treeGridViewFilterAction?.Invoke();
                }
            }
        }

        public bool AllowReportTreeView
        {
            get { return _allowReportTreeView; }
            set
            {
                if (SetProperty(ref _allowReportTreeView, value))
                {
                    // The getter of FlatReportView depends on this value, so bindings to
                    // FlatReportView are notified as well.
                    NotifyPropertyChanged(nameof(FlatReportView));
                }
            }
        }

        public bool FlatReportView
        {
            get
            {
                // When the tree is not allowed, the flat view is forced whatever _flatReportView
                // holds. The stored choice applies again once the tree is allowed.
                if(!AllowReportTreeView)
                {
                    return true;
                }

                return _flatReportView;
            }

            set {SetProperty(ref _flatReportView, value); }
        }

        public string SearchText
        {
            get { return _searchText; }
            set 
            {
                if (SetProperty(ref _searchText, value))
                {
                    ReportCollectionView?.Refresh();
                    _treeGridViewFilterAction?.Invoke();
                }
            }
        }

        /// <summary>
        /// Filters tree-grid nodes with the same type and search rules as the list view. Nodes that
        /// are not report items stay visible.
        /// </summary>
        public bool FilterNodes(object o)
        {
            if(o is not ISolidQueueReportItem reportItem)
            {
                return true;
            }

            return (FilterTypes.HasFlag(reportItem.ReportEntry.ReportEntryType) && (string.IsNullOrWhiteSpace(SearchText) || reportItem.Contains(SearchText)));
        }
        private void ResetRootReportItems()
        {
            // Keeps one representative per file plus every item that has no file. A file-less item
            // is keyed by itself, so such items are never merged. DistinctBy keeps the first item
            // for each key, so the roots follow the report's order.
            var items = (Report?.ReportItems ?? Enumerable.Empty<ISolidQueueReportItem>()).DistinctBy(i=>i.File ?? (object)i).ToList();
            var rootReportItems = new System.Collections.Generic.List<ISolidQueueReportItem>();
            foreach(var item in items)
            {
                if(item.File == null)
                {
                    rootReportItems.Add(item);
                    continue;
                }

                // Report is non-null here, because items is empty when Report is null. Each file
                // becomes a synthetic summary item with an empty message. For example, a file with
                // three entries yields one root whose type is GetWorstReportEntryLevel over those
                // three types.
                var maxType = Report.ReportItems.Where(i => item.File.Equals(i.File)).Select(i=>i.ReportEntry.ReportEntryType).GetWorstReportEntryLevel();
                rootReportItems.Add(new SolidQueueReportItem(new ReportEntry(maxType, string.Empty), item.File));
            }

            RootReportItems = new RangeObservableCollection<ISolidQueueReportItem>(rootReportItems);
        }

        #endregion Public Properties

        #region Public Methods

        public void Dispose()
        {
            Theme.Current.ThemeChanging -= Current_ThemeChanging;
        }

        #endregion Public Methods
        #region Commands

        public ICommand FeedbackToggleCommand
        {
            get
            {
                return _feedbackToggleCommand ?? (_feedbackToggleCommand = new RelayCommand<ReportEntryTypeE>(feedbackType =>
                {
                    // Toggles one entry type: a set flag is cleared and a clear flag is set. For
                    // example, Error|Warning toggled with Warning gives Error, and toggled with
                    // Log gives Error|Warning|Log. Each assignment goes through the FilterTypes
                    // setter, which refreshes both views.
                    if(FilterTypes.HasFlag(feedbackType))
                    {
                        FilterTypes &= ~feedbackType;
                    }
                    else
                    {
                        FilterTypes |= feedbackType;
                    }
                }));
            }
        }
        public ICommand ToggleReportViewCommand
        {
            get
            {
                return _toggleReportViewCommand ?? (_toggleReportViewCommand = new RelayCommand(() =>
                {
                    // While AllowReportTreeView is false, the getter returns true, so this line
                    // stores false and the display stays flat.
                    FlatReportView = !FlatReportView;
                }));
            }
        }

        public ICommand LoadOnDemand
        {
            get
            {
                return _loadOnDemand ?? (_loadOnDemand = new RelayCommand<object>(
                    parameter =>
                     {
                         // The parameter must be a tree-grid TreeNode, because any other type
                         // makes this cast throw.
                         var node = (TreeNode)parameter;
                         var parentItem = node.ParentNode?.Item as ISolidQueueReportItem;
                         if (node.Item is not ISolidQueueReportItem reportItem)
                         {
                             return;
                         }

                         // Levels are tested from the deepest up. A node with a Condition is a
                         // condition group; otherwise a node with a Task is a task group;
                         // otherwise a node with a File is a file group. A node is expanded only
                         // when its parent lacks that level's key. Leaf items placed under a
                         // summary node share its key with their parent, so they get no children.
                         if (reportItem.Condition != null)
                         {
                             if (parentItem != null && parentItem.Condition == null)
                             {
                                 // The children are the raw report items that share this node's
                                 // file, task and condition.
                                 node.PopulateChildNodes(Report.ReportItems.Where(i => (i.File?.Equals(reportItem.File) ?? false) && i.Task == reportItem.Task && i.Condition == reportItem.Condition));
                             }
                             return;
                         }

                         if (reportItem.Task != null)
                         {
                             if (parentItem != null && parentItem.Task == null)
                             {
                                 var items = Report.ReportItems.Where(i => (i.File?.Equals(reportItem.File) ?? false) && i.Task == reportItem.Task);
                                 // Items without a condition stay separate, because each is keyed
                                 // by itself. Items with a condition collapse to one entry per
                                 // condition, which is replaced below by a summary carrying the
                                 // worst type for that condition.
                                 var itemsList = items.DistinctBy(i => (object)i.Condition ?? i);
                                 var childReportItems = new System.Collections.Generic.List<ISolidQueueReportItem>();
                                 foreach (var item in itemsList)
                                 {
                                     if (item.Condition == null)
                                     {
                                         childReportItems.Add(item);
                                         continue;
                                     }

                                     // items is a deferred query, so this scans the report items
                                     // again for every condition.
                                     var maxType = items.Where(i => item.Condition == i.Condition).Select(i => i.ReportEntry.ReportEntryType).GetWorstReportEntryLevel();
                                     childReportItems.Add(new SolidQueueReportItem(new ReportEntry(maxType, string.Empty), item.File, item.Task, item.Condition));
                                 }

                                 node.PopulateChildNodes(childReportItems);
                             }

                             return;
                         }

                         if (reportItem.File != null)
                         {
                             // Only a top-level file node, whose parent has no file or which has
                             // no parent, is expanded.
                             if (parentItem?.File == null)
                             {
                                 var items = Report.ReportItems.Where(i => (i.File?.Equals(reportItem.File) ?? false));
                                 // Same grouping one level up: file-level items without a task
                                 // stay separate, and each task becomes one summary item carrying
                                 // the worst entry type for that task.
                                 var itemsList = items.DistinctBy(i => (object)i.Task ?? i);
                                 var targetReportItems = new System.Collections.Generic.List<ISolidQueueReportItem>();
                                 foreach (var item in itemsList)
                                 {
                                     if (item.Task == null)
                                     {
                                         targetReportItems.Add(item);
                                         continue;
                                     }

                                     var maxType = items.Where(i => item.Task == i.Task).Select(i => i.ReportEntry.ReportEntryType).GetWorstReportEntryLevel();
                                     targetReportItems.Add(new SolidQueueReportItem(new ReportEntry(maxType, string.Empty), item.File, item.Task));
                                 }
                                 node.PopulateChildNodes(targetReportItems);
                             }
                         }
                     },
                    parameter =>
                    {
                        // The can-execute check tests the levels in the same order as the action,
                        // and reports whether expanding the node would find any items. Nodes
                        // without a file are never expandable.
                        var node = (TreeNode)parameter;
                        var parentItem = node.ParentNode?.Item as ISolidQueueReportItem;
                        if (node.Item is not ISolidQueueReportItem reportItem)
                        {
                            return false;
                        }

                        if (reportItem.File == null)
                        {
                            return false;
                        }

                        if (reportItem.Condition != null && parentItem != null && parentItem.Condition == null)
                        {
                            return Report.ReportItems.Any(i => (i.File?.Equals(reportItem.File) ?? false) && i.Task == reportItem.Task && i.Condition == reportItem.Condition);
                        }

                        if (reportItem.Task != null && parentItem != null && parentItem.Task == null)
                        {
                            return Report.ReportItems.Any(i => (i.File?.Equals(reportItem.File) ?? false) && i.Task == reportItem.Task);
                        }

                        // A condition or task node that failed its own test ends up here. Because
                        // its parent holds a file, the result is false.
                        return parentItem?.File == null && Report.ReportItems.Any(i => (i.File?.Equals(reportItem.File) ?? false));
                    }));
            }
        }

        #endregion Commands
    }
}
