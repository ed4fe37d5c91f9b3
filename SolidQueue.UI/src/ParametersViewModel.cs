/*
 * Presents a set of parameter rows to a view as a grouped, sorted collection view, and chooses a
 * light or dark style name from the app-wide theme. Assigning Parameters rebuilds View, grouping
 * the rows by their Category property and sorting them by SortOrder in ascending order. The
 * constructor starts following the theme. StopFollowingTheme detaches the handler from the
 * ThemeManager singleton, whose event otherwise keeps a reference to this instance.
 */
using ControlzEx.Theming;
using SolidQueue;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace SolidQueue.UI
{
    class ParametersViewModel : PrivaLor.WpfHelper.ViewModelBase
    {
        #region Private Fields

        private IEnumerable<ISolidQueueParameterRow> _parameters = null;
        private CollectionView _view = null;
        private string _styleName = "Windows11Light";
        private bool _enabled = true;

        #endregion Private Fields

        #region Constructors

        public ParametersViewModel()
        {
            StartFollowingTheme();
        }

        /// <summary>
        /// Follows the global ThemeManager while the view is loaded; StopFollowingTheme releases
        /// the instance from it.
        /// </summary>
        internal void StartFollowingTheme()
        {
            // Removing the handler before adding it keeps it attached once when
            // StartFollowingTheme is called again after the constructor. Removing a handler that
            // is not attached does nothing.
            ThemeManager.Current.ThemeChanged -= Current_ThemeChanged;
            ThemeManager.Current.ThemeChanged += Current_ThemeChanged;
            Theme currentTheme = ThemeManager.Current.DetectTheme();
            // Any theme whose name begins with "Dark" maps to the dark style, and every other name
            // falls back to the light style.
            StyleName = currentTheme.Name.StartsWith("Dark") ? "Windows11Dark" : "Windows11Light";
        }

        internal void StopFollowingTheme() => ThemeManager.Current.ThemeChanged -= Current_ThemeChanged;

        private void Current_ThemeChanged(object sender, ThemeChangedEventArgs e)
        {
            StyleName = e.NewTheme.Name.StartsWith("Dark") ? "Windows11Dark" : "Windows11Light";
        }

        #endregion Constructors

        #region Public Properties

        public string StyleName
        {
            get { return _styleName; }
            set { base.SetProperty(ref _styleName, value); }
        }

        public IEnumerable<ISolidQueueParameterRow> Parameters
        {
            get { return _parameters; }
            set
            {
                SetProperty(ref _parameters, value);
                // The view is rebuilt on every assignment, whether or not SetProperty saw a
                // change.
                SetupParameterView();
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { base.SetProperty(ref _enabled, value); }
        }

        private void SetupParameterView()
        {
            if (Parameters == null)
            {
                // A null collection leaves View null rather than an empty view.
                View = null;
                return;
            }

            // The default view is shared per collection, so existing group and sort descriptions
            // are cleared before adding them again.
            View = (CollectionView)CollectionViewSource.GetDefaultView(Parameters);
            View.GroupDescriptions.Clear();
            View.SortDescriptions.Clear();
            // The group and sort keys are property names looked up on each row object, so they
            // must match the row types' property names.
            View.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
            View.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
        }

        public CollectionView View
        {
            get { return _view; }
            set { SetProperty(ref _view, value); }
        }

        #endregion Public Properties
    }
}
