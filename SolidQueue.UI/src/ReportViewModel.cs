/*
 * Holds the report panel's state as bindable properties and exposes two commands that hand off to
 * the static helpers on ReportWindowViewModel. Each setter goes through SetProperty, which raises
 * the change notification for bindings. The help command passes its parameter through as a topic,
 * and the save command passes whatever Report currently holds.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PrivaLor.WpfHelper;
using Microsoft.Win32;
using WPFCustomMessageBox;
using SolidQueue;
using PrivaLor.WpfHelper.MahApps;

namespace SolidQueue.UI
{
    /// <summary>
    /// Report panel model. Save is disabled while the queue runs or while the report is empty.
    /// </summary>
    internal class ReportViewModel : ViewModelBase
    {
        #region Private Fields

        private ISolidQueueReport _report = null;
        private bool _isQueueRunning = false;
        private bool _autoScroll = false;
        /// <summary>
        /// Stored only for binding; nothing here links it to whether the save command can run.
        /// </summary>
        private bool _showSaveButton = false;
        private bool _allowReportTreeView = true;

        private ICommand _openHelpCommand = null;
        private ICommand _saveReportCommand = null;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Report starts as null, so saving is disabled until one is assigned.
        /// </summary>
        public ReportViewModel()
        {

        }

        #endregion Public Constructors

        #region Public Properties

        public ISolidQueueReport Report
        {
            get { return _report; }
            set { SetProperty(ref _report, value); }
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

        public bool AllowReportTreeView
        {
            get { return _allowReportTreeView; }
            // This setter raises a change notification, so bindings follow later changes
            // to the value.
            set { SetProperty(ref _allowReportTreeView, value); }
        }

        public bool ShowSaveButton
        {
            get { return _showSaveButton; }
            set { SetProperty(ref _showSaveButton, value); }
        }

        #endregion Public Properties
        #region Commands

        public ICommand OpenHelpCommand
        {
            get
            {
                // A null or blank topic opens the help file at its start page; otherwise the topic
                // is turned into a page name.
                return _openHelpCommand ?? (_openHelpCommand = new RelayCommand<string>(topic =>
                {
                    ReportWindowViewModel.OpenHelp(topic);
                }));
            }
        }

        public ICommand SaveReportCommand
        {
            get
            {
                // The can-execute check treats a null report or null item list as empty, so it
                // yields false instead of throwing.
                return _saveReportCommand ?? (_saveReportCommand = new RelayCommand(() =>
                {
                    ReportWindowViewModel.SaveReport(Report);
                },
                    () => !IsQueueRunning && (Report?.ReportItems?.Any() ?? false)));
            }
        }
        #endregion Commands
    }
}
