/*
 * Backs a report window with two commands. One saves the report through a file dialog; the other
 * opens the compiled HTML help file that sits next to the running assembly. The save and help
 * routines are static, so other code can call them with any report or topic without creating this
 * view model. The constructor rejects a null report, and the save command's enabled check relies
 * on that.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PrivaLor.WpfHelper;
using Microsoft.Win32;
using WPFCustomMessageBox;
using System.IO;
using System.Reflection;
using SolidQueue;
using PrivaLor.WpfHelper.MahApps;

namespace SolidQueue.UI
{
    internal class ReportWindowViewModel : ViewModelBase
    {
        #region Private Fields

        private ICommand _openHelpCommand = null;
        private ICommand _saveReportCommand = null;

        #endregion Private Fields
        #region Public Constructors

        public ReportWindowViewModel(ISolidQueueReport report)
        {
            if (report == null)
            {
                throw new ArgumentNullException(nameof(report));
            }

            Report = report;
        }

        #endregion Public Constructors

        #region Public Properties

        public ISolidQueueReport Report { get; }

        #endregion Public Properties

        #region Commands

        public ICommand OpenHelpCommand
        {
            get
            {
                return _openHelpCommand ?? (_openHelpCommand = new RelayCommand(() =>
                {
                    OpenHelp();
                }));
            }
        }

        public ICommand SaveReportCommand
        {
            get
            {
                return _saveReportCommand ?? (_saveReportCommand = new RelayCommand(() =>
                {
                    SaveReport(Report);
                },
                    () => Report.ReportItems.Any()));
            }
        }

        #endregion Commands

        #region Public Methods

        public static void SaveReport(ISolidQueueReport report)
        {
            // The file name defaults to the report title. With AddExtension set, the dialog
            // appends the selected filter's extension when the user types none.
            var dialog = new SaveFileDialog
            {
                Filter = "SolidQueue Report (*.sldqreport)|*.sldqreport|Excel Spreadsheet (*.xlsx)|*.xlsx|Comma Separated Values File (*.csv)|*.csv|Tab Delimited File (*.tsv)|*.tsv|Text File (*.txt)|*.txt",
                AddExtension = true,
                OverwritePrompt = true,
                FileName = report.Title
            };

            // Cancelling the dialog returns false, and the method leaves without saving.
            if (dialog.ShowDialog() == false)
            {
                return;
            }

            // The report writes itself to the chosen path. A failure comes back as the out error
            // text rather than as an exception, and that text is shown to the user.
            if(!report.SaveReport(dialog.FileName, out var error))
            {
                CustomMessageBox.Show(error, "Export Report", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public static void OpenHelp(string topic = null)
        {
            // The help file is looked up in the directory of the executing assembly, not in the
            // working directory.
            var helpFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "SOLIDQ.chm");
            if (!File.Exists(helpFile))
            {
                CustomMessageBox.Show("Help file could not be found!", "Help File Not Found", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (string.IsNullOrWhiteSpace(topic))
            {
                System.Windows.Forms.Help.ShowHelp(null, helpFile);
            }
            else
            {
                // A topic becomes a page name by replacing spaces with hyphens and adding .html.
                // For example, "Report Window" opens "Report-Window.html" inside the help file.
                System.Windows.Forms.Help.ShowHelp(null, helpFile, System.Windows.Forms.HelpNavigator.Topic, topic.Replace(' ', '-') + ".html");
            }
        }

        #endregion Public Methods
    }
}
