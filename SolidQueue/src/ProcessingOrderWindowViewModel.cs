/*
 * Shows queued files in the order they would be processed, either grouped by dependency level or
 * as supplied. The constructor starts SOLIDWORKS, maps file dependencies once into
 * OrderedFileDependencies and builds the first view. If SOLIDWORKS fails to start, it keeps the
 * error message and leaves the view unset. Changing FileProcessingOrder rebuilds View by clearing
 * the old grouping and sorting and choosing a new source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using PrivaLor.SolidWorks;
using System.ComponentModel;
using System.Windows.Input;
using PrivaLor.WpfHelper;

namespace SolidQueue;

internal class ProcessingOrderWindowViewModel : ViewModelBase
{
    private readonly List<IBatchFileItem> _originalFiles;

    public ProcessingOrderWindowViewModel(ISolidWorksProcessingQueueSettings solidworksSettings, IEnumerable<IBatchFileItem> files)
    {
        // A copy is kept so None order can show the files exactly as supplied.
        _originalFiles = files.ToList();

        ApplicationManager = new SolidWorksApplicationManager(solidworksSettings);
        // On failure the constructor returns early, so OrderedFileDependencies stays null and no
        // view is built here.
        if (!ApplicationManager.StartApp(out var errorMessage))
        {
            SolidWorksErrorMessage = errorMessage;
            return;
        }

        var dependencyMapper = new FileDependencyMapper(ApplicationManager.Application);


        // Dependencies are mapped only here. Later order changes just regroup and resort this
        // result.
        OrderedFileDependencies = dependencyMapper.GetOrderedFiles(files, f => f.FilePath);
        OrderFiles();
    }

    public SolidWorksApplicationManager ApplicationManager { get; }
    public string SolidWorksErrorMessage { get; }
    public bool SolidWorksError => !string.IsNullOrEmpty(SolidWorksErrorMessage);
    public OrderedFileDependencies<IBatchFileItem> OrderedFileDependencies { get; }

    private ICollectionView _view;
    public ICollectionView View
    {
        get => _view;
        set => SetProperty(ref _view, value);
    }
    private FileProcessingOrderE _fileProcessingOrder;
    public FileProcessingOrderE FileProcessingOrder
    {
        get => _fileProcessingOrder;
        set
        {
            // The view is rebuilt only when SetProperty reports a change, so setting the same
            // order again costs nothing.
            if (SetProperty(ref _fileProcessingOrder, value))
            {
                OrderFiles();
            }
        }
    }

    private void OrderFiles()
    {
        // GetDefaultView returns the same view for the same collection. Switching from TopDown to
        // BottomUp therefore reuses the dependency view, and without these clears it would hold
        // two Level sort descriptions and two groupings.
        View?.GroupDescriptions.Clear();
        View?.SortDescriptions.Clear();

        if (FileProcessingOrder != FileProcessingOrderE.None)
        {
            // The processing order maps to the dependency order: BottomUp sorts levels
            // descending, TopDown ascending.
            var order = FileProcessingOrder switch
            {
                FileProcessingOrderE.BottomUp => FileDependencyOrderE.BottomUp,
                FileProcessingOrderE.TopDown => FileDependencyOrderE.TopDown,
                _ => throw new ArgumentOutOfRangeException(nameof(FileProcessingOrder))
            };

            View = CollectionViewSource.GetDefaultView(OrderedFileDependencies?.FileDependencies);
            View?.GroupDescriptions.Add(new PropertyGroupDescription("Level"));
            // Under TopDown the Level 0 group comes first. Under BottomUp the highest level comes
            // first.
            View?.SortDescriptions.Add(new SortDescription("Level", order == FileDependencyOrderE.TopDown ? ListSortDirection.Ascending : ListSortDirection.Descending));
        }
        else
        {
            // None wraps the original files without grouping, so they appear in queue order.
            View = CollectionViewSource.GetDefaultView(_originalFiles.Select(f => new SolidWorksComponent<IBatchFileItem>(f)));
        }
    }

    private bool _isExpanded = true;
    /// <summary>
    /// The setter raises no change notification, so the expand and collapse commands call
    /// View.Refresh to rebuild the groups, which then read the new value.
    /// </summary>
    public bool IsExpanded
    {
        get => _isExpanded;
        set => _isExpanded = value;
    }

    private ICommand _expandAllNodesCommand;

    public ICommand ExpandAllNodesCommand => _expandAllNodesCommand ?? (_expandAllNodesCommand = new RelayCommand(() =>
                                                                            {
                                                                                IsExpanded = true;
                                                                                View?.Refresh();
                                                                            }));

    private ICommand _collapseAllNodesCommand;

    public ICommand CollapseAllNodesCommand => _collapseAllNodesCommand ?? (_collapseAllNodesCommand = new RelayCommand(() =>
                                                                              {
                                                                                  IsExpanded = false;
                                                                                  View?.Refresh();
                                                                              }));
}
