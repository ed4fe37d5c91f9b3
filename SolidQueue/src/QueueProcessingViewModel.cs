/*
 * Runs the queue-processing window. Settings are loaded from storage, and the supplied queue data
 * builds the processing queue from them. Commands then control that queue, open help, show
 * per-file reports and toggle window options. The pause and resume commands depend on the queue's
 * PauseRequested and IsRunning state, and each window toggle saves the settings straight away.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.Controls;
using SolidQueue.UI;
using PrivaLor.WpfHelper;

namespace SolidQueue;

internal class QueueProcessingViewModel : ViewModelBase
{
    /// <summary>
    /// Each command field starts null and is filled the first time its property is read, so later
    /// reads return the same command instance.
    /// </summary>
    private ICommand _pauseResumeCommand;
    private ICommand _openHelpCommand;
    private ICommand _generationReportCommand;
    private ICommand _toggleTopmostCommand;
    private ICommand _toggleAutoScrollLogCommand;

    /// <summary>
    /// Settings are reloaded from storage here, independent of any instance held by the queue data.
    /// </summary>
    public Settings Settings { get; } = Settings.LoadSettings();

    public QueueProcessingViewModel(SolidQueueFileProcessingQueueData queueData)
    {
        // The Settings initializer has already run by this point, so settings are loaded even when
        // a null argument throws here.
        if (queueData == null)
        {
            throw new ArgumentNullException(nameof(queueData));
        }

        // Processing starts as soon as the view model is built; there is no separate start
        // command.
        ProcessingQueue = queueData.GetFileProcessingQueue(Settings);
        // Start is called only after ProcessingQueue is assigned, so the command predicates that
        // read it never see a null queue.
        ProcessingQueue.Start();
    }

    public ISolidQueueFileProcessingQueue ProcessingQueue { get; }

    public ICommand PauseResumeCommand => _pauseResumeCommand ?? (_pauseResumeCommand = new RelayCommand(() =>
                                                                           {
                                                                               // PauseRequested toggles the command between pause
                                                                               // and resume; it is enabled only while the queue
                                                                               // runs.
                                                                               if (ProcessingQueue.PauseRequested)
                                                                               {
                                                                                   ProcessingQueue.Resume();
                                                                               }
                                                                               else
                                                                               {
                                                                                   ProcessingQueue.Pause();
                                                                               }
                                                                           }, () => ProcessingQueue.IsRunning));


    /// <summary>
    /// The command parameter is passed to HelpFileHelper.OpenHelp unchanged as the help topic.
    /// </summary>
    public ICommand OpenHelpCommand => _openHelpCommand ?? (_openHelpCommand = new RelayCommand<string>(topic =>
                                                                          {
                                                                              HelpFileHelper.OpenHelp(topic);
                                                                          }));


    /// <summary>
    /// The execute and can-execute parts each call GetFileReport with the active project's report.
    /// The command is enabled only when the file and the report are non-null and the file's report
    /// has at least one item.
    /// </summary>
    public ICommand GenerationReportCommand => _generationReportCommand ?? (_generationReportCommand = new RelayCommand<IBatchFileItem>(file =>
        {
            var reportWindow = new ReportWindow(file.GetFileReport(API.ActiveProject.Report));
            reportWindow.ShowDialog();
        },
        file => file != null && API.ActiveProject.Report != null && file.GetFileReport(API.ActiveProject.Report).ReportItems.Any()));

    /// <summary>
    /// The window is passed as the command parameter. Its Topmost value is flipped first, so the
    /// saved setting always matches the window's new state.
    /// </summary>
    public ICommand ToggleTopmostCommand => _toggleTopmostCommand ?? (_toggleTopmostCommand = new RelayCommand<MetroWindow>(window =>
                                                                                  {
                                                                                      window.Topmost = !window.Topmost;
                                                                                      // The toggled topmost state is persisted at once so
                                                                                      // later processing windows reopen in the same state.
                                                                                      Settings.ProcessingWindowOnTop = window.Topmost;

                                                                                      Settings.SaveSettings(out _);
                                                                                  }));

    /// <summary>
    /// Unlike the topmost toggle, this flips only the stored AutoScrollLog setting and leaves the
    /// window untouched; the result of the save is discarded.
    /// </summary>
    public ICommand ToggleAutoScrollLogCommand => _toggleAutoScrollLogCommand ?? (_toggleAutoScrollLogCommand = new RelayCommand<MetroWindow>(window =>
                                                                             {
                                                                                 Settings.AutoScrollLog = !Settings.AutoScrollLog;
                                                                                 Settings.SaveSettings(out _);
                                                                             }));
}
