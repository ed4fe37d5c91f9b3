/*
 * Runs a background job behind a progress window and mirrors its progress reports in bindable
 * properties. The constructor wraps the supplied work, progress and completion callbacks in
 * BackgroundWorkerActions and starts it at once. Plain user states replace the message.
 * AddComponentProgressBarUserState reports build a backslash-joined path whose depth follows their
 * Level, and only level 0 reports move the percentage. On completion the caller's action runs and
 * then the window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using PrivaLor.WpfHelper;

namespace SolidQueue;

/// <summary>
/// Level 0 is the only depth whose reports update the progress percentage.
/// </summary>
internal class AddComponentProgressBarUserState : ProgressBarUserState
{
    public AddComponentProgressBarUserState(string message, int level) : base(message)
    {
        Level = level;
    }

    public int Level { get; }
}
internal class ProgressBarUserState : IProgressBarUserState
{
    public ProgressBarUserState(string message)
    {
        Message = message;
    }
    public string Message { get; set; }
}

internal class ProgressBarWindowViewModel : ViewModelBase
{
    internal BackgroundWorkerActions Worker { get; }

    public bool CancellationPending => Worker.CancellationPending;
    public bool SupportsCancellation { get; }
    public string Title { get; }
    public string Information { get; }
    public bool IsIndeterminate { get; }

    private string _userStateMessage;

    public string UserStateMessage
    {
        get => _userStateMessage;
        set => SetProperty(ref _userStateMessage, value);
    }

    public double _progressPercentage;

    public double ProgressPercentage
    {
        get => _progressPercentage;
        set => SetProperty(ref _progressPercentage, value);
    }

    /// <summary>
    /// One slot per level for AddComponentProgressBarUserState reports, where index i holds the
    /// latest message at level i.
    /// </summary>
    private List<string> _userStateMessages = new();

    public ProgressBarWindowViewModel(Window window, string title, string information, DoWorkAction doWorkAction, Action<RunWorkerCompletedEventArgs> completedAction, bool supportCancellation, bool isIndeterminate)
    {
        Title = title;
        Information = information;
        IsIndeterminate = isIndeterminate;
        SupportsCancellation = supportCancellation;
        Worker = new BackgroundWorkerActions(doWorkAction,
                                             e =>
                                             {
                                                 var userState = e.UserState as IProgressBarUserState;
                                                 // Null and plain states always update the
                                                 // percentage. Levels above 0 leave it unchanged, so
                                                 // sub-steps do not move the bar.
                                                 if (userState is not AddComponentProgressBarUserState || ((AddComponentProgressBarUserState)userState).Level == 0)
                                                 {
                                                     ProgressPercentage = e.ProgressPercentage;
                                                 }

                                                 if (userState is AddComponentProgressBarUserState state)
                                                 {
                                                     // The list is trimmed or padded to exactly Level + 1
                                                     // entries. Example: with A, B, C stored, a Level 1
                                                     // report X gives A\X. With only A stored, a Level 3
                                                     // report Y pads to four entries and gives A\\\Y.
                                                     while (state.Level < _userStateMessages.Count - 1)
                                                     {
                                                         _userStateMessages.RemoveAt(_userStateMessages.Count - 1);
                                                     }

                                                     while (state.Level > _userStateMessages.Count - 1)
                                                     {
                                                         _userStateMessages.Add(string.Empty);
                                                     }

                                                     _userStateMessages[state.Level] = state.Message;

                                                     UserStateMessage = string.Join(@"\", _userStateMessages);
                                                 }
                                                 else if (userState != null)
                                                 {
                                                     // Plain states replace the whole message and leave
                                                     // the level list untouched, so a later nested report
                                                     // rebuilds its path from the stored levels.
                                                     UserStateMessage = userState.Message;
                                                 }
                                             }, e =>
                                             {
                                                 completedAction?.Invoke(e);
                                                 // The window closes after completedAction, which may
                                                 // be null.
                                                 window.Close();
                                             }, supportCancellation);
        // Work starts as soon as the view model is constructed, and nothing else starts it.
        Worker.Start();
    }

    private ICommand _cancelCommand;
    public ICommand CancelCommand => _cancelCommand ??= new RelayCommand(() =>
                                                                    {
                                                                        Worker.Cancel();
                                                                        // CancellationPending is read from the worker and
                                                                        // has no change event of its own, so it is notified
                                                                        // by hand after cancelling.
                                                                        NotifyPropertyChanged(nameof(CancellationPending));
                                                                    });
}
