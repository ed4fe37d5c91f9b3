using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using SolidQueue.Tasks;

namespace SolidQueue.UI.Tests;

/// <summary>
/// The condition manager's jobs (pick conditions from the toolbox, order them on a task, edit the
/// selected one) and task selection, through the view models the screens bind to. The views and
/// the toolbox of tasks (a WPF CollectionView) are followed through the code only.
/// </summary>
public class ViewModelTests
{
    [Fact]
    public void ConditionsToolbox_lists_one_of_each_condition_by_category_then_name()
    {
        var toolbox = new ConditionsToolboxViewModel();

        // On Linux the assembly's WPF/WinForms types (the eDrawings window) cannot load; they are no conditions.
        Type[] types;
        try
        {
            types = typeof(DirectoryCondition).Assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e) when (!OperatingSystem.IsWindows())
        {
            types = e.Types.Where(t => t != null).ToArray();
        }
        var expected = types
            .Where(t => !t.IsAbstract && t.GetCustomAttribute<SolidQueueConditionAttribute>() != null)
            .ToList();
        Assert.Contains(typeof(DirectoryCondition), expected);
        Assert.Equal(expected.OrderBy(t => t.FullName), toolbox.ToolboxConditions.Select(c => c.GetType()).OrderBy(t => t.FullName));
        Assert.Equal(toolbox.ToolboxConditions.OrderBy(c => c.Category).ThenBy(c => c.Name), toolbox.ToolboxConditions);
        Assert.All(toolbox.ToolboxConditions, c => Assert.False(string.IsNullOrEmpty(c.Name)));
    }

    [Fact]
    public void ConditionManager_edits_the_tasks_own_conditions()
    {
        var task = new ReadParametersTask();
        var manager = new ConditionManagerWindowViewModel(task);
        var list = new ConditionListViewViewModel { Conditions = manager.Conditions };
        var fromToolbox = new ConditionsToolboxViewModel().ToolboxConditions.OfType<DirectoryCondition>().Single();

        // Dropped from the toolbox: a copy goes onto the task, the toolbox keeps its own.
        list.InsertConditions(0, fromToolbox);
        var added = Assert.Single(task.ConditionManager.Conditions);
        Assert.IsType<DirectoryCondition>(added);
        Assert.NotSame(fromToolbox, added);

        // Duplicated just below, then the copy is dragged to the top: a move, not another copy.
        list.DuplicateConditionCommand.Execute(added);
        var copy = task.ConditionManager.Conditions[1];
        Assert.NotSame(added, copy);
        list.InsertConditions(0, copy);
        Assert.Equal([copy, added], task.ConditionManager.Conditions);

        list.RemoveConditionCommand.Execute(copy);
        Assert.Equal([added], task.ConditionManager.Conditions);

        // "Clear all" hands the manager a new empty collection: the task's own is emptied instead.
        var changed = new List<string>();
        manager.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
        manager.Conditions = new ObservableCollection<ISolidQueueCondition>();
        Assert.Empty(task.ConditionManager.Conditions);
        Assert.Same(task.ConditionManager.Conditions, manager.Conditions);
        Assert.Equal([nameof(ConditionManagerWindowViewModel.Conditions)], changed);
    }

    [Fact]
    public void ConditionParameters_show_the_selected_conditions_parameters()
    {
        var parameters = new ConditionParametersViewModel();
        var condition = new DirectoryCondition();

        parameters.Condition = condition;
        Assert.True(parameters.ConditionSelected);
        Assert.Contains(parameters.Parameters, p => p.Id == "DirectoryPath");
        Assert.Contains(parameters.Parameters, p => p.Id == "MatchSubDirectories");

        // Editing through the shown row changes the condition itself.
        parameters.Parameters.OfType<SolidQueueFolderBrowserParameter>().Single().Value = [new SpecialVariableItem(SpecialVariableE.None, "C:\\Parts")];
        Assert.Equal("C:\\Parts", condition.ConditionParameters.GetParameter<SolidQueueFolderBrowserParameter>("DirectoryPath").Value.Single().Text);

        parameters.Condition = null;
        Assert.False(parameters.ConditionSelected);
        Assert.Null(parameters.Parameters);
    }

    [Fact]
    public void TaskParameters_follow_the_selected_task()
    {
        var view = new TaskParametersViewViewModel();
        var changed = new List<string>();
        view.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        view.Task = new ReadParametersTask();
        Assert.True(view.TaskSelected);
        view.Task = null;
        Assert.False(view.TaskSelected);
        Assert.Equal(["Task", "TaskSelected", "Task", "TaskSelected"], changed);
    }
}
