using System;
using System.Windows.Input;

namespace PrivaLor.WpfHelper
{
  /// <summary>
  /// Command that runs an action; WPF asks again whether it can execute whenever the command
  /// manager suggests it (focus, input), so the predicate may read any state.
  /// </summary>
  public class RelayCommand : ICommand
  {
    private readonly Action _execute;
    private readonly Func<bool> _canExecute;

    public RelayCommand(Action execute, Func<bool> canExecute = null)
    {
      _execute = execute ?? throw new ArgumentNullException(nameof(execute));
      _canExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged
    {
      add => CommandManager.RequerySuggested += value;
      remove => CommandManager.RequerySuggested -= value;
    }

    public bool CanExecute(object parameter) => _canExecute?.Invoke() ?? true;

    public void Execute(object parameter) => _execute();
  }

  /// <summary>
  /// Command that runs an action on its parameter, cast to T.
  /// </summary>
  public class RelayCommand<T> : ICommand
  {
    private readonly Action<T> _execute;
    private readonly Func<T, bool> _canExecute;

    public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
    {
      _execute = execute ?? throw new ArgumentNullException(nameof(execute));
      _canExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged
    {
      add => CommandManager.RequerySuggested += value;
      remove => CommandManager.RequerySuggested -= value;
    }

    public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter is T value ? value : default) ?? true;

    public void Execute(object parameter) => _execute(parameter is T value ? value : default);
  }
}
