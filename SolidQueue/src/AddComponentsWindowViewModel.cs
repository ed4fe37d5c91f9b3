/*
 * View model for a dialog where the user picks which component files, shown as a tree under one
 * file, get added to the active project. Assigning the component tree flattens it, including
 * nested children, into a private list and subscribes to every item's PropertyChanged. A tri-state
 * header checkbox and the items' ToAdd flags are kept in step both ways: writing the header sets
 * every item, and changing an item recomputes the header. Two boolean flags stop each direction
 * from triggering the other. The add command walks the tree again for checked items and inserts
 * their paths into the active project right after the entry for File.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using ControlzEx.Theming;
using PrivaLor.WpfHelper;
using PrivaLor.SolidWorks.PDM;

namespace SolidQueue {
    class AddComponentsWindowViewModel : ViewModelBase {

        #region Private Fields

        public string _warningMessage;
        /// <summary>
        /// True while the header setter writes ToAdd on every item, so the resulting item
        /// PropertyChanged events do not recompute the header halfway through the loop.
        /// </summary>
        private bool _preventCheckboxHeaderUpdate;
        /// <summary>
        /// True while RefreshCheckboxHeaderState writes the header, so the setter keeps
        /// Indeterminate as given and does not push the value back onto the items.
        /// </summary>
        private bool _changeCheckboxHeaderStateIndirectly;
        private ICommand _addFilesCommand;
        private ICommand _cancelCommand;

        #endregion

        #region Constructors

        public AddComponentsWindowViewModel(IFile file, IEnumerable<ComponentFileToAddViewModel> components, string warningMessage = null) {
            this.File = file;
            this.UniqueComponentFiles = components;
            // A warning made only of whitespace is stored as null, the same as no warning.
            this.WarningMessage = string.IsNullOrWhiteSpace(warningMessage) ? null : warningMessage;

            ThemeManager.Current.ThemeChanged += Current_ThemeChanged;
            // Any detected theme whose name starts with "Dark" maps to the dark style, and every
            // other theme maps to the light one; the ThemeChanged handler applies the same rule
            // later.
            var theme = ThemeManager.Current.DetectTheme();
            StyleName = theme.Name.StartsWith("Dark") ? "Windows11Dark" : "Windows11Light";
        }

        #endregion

        private void Current_ThemeChanged(object sender, ThemeChangedEventArgs e) {
            StyleName = e.NewTheme.Name.StartsWith("Dark") ? "Windows11Dark" : "Windows11Light";
        }

        #region ViewModelProperties

        private string _styleName = "Windows11Light";

        public string StyleName {

            get {
                return _styleName;
            }

            set {
                SetProperty(ref _styleName, value, "StyleName");
            }
        }

        public string ErrorMessage { get; }

        public string WarningMessage {
            get { return _warningMessage; }
            private set { _warningMessage = value; }
        }

        public IFile File { get; }

        /// <summary>
        /// Holds top-level items and all their descendants; used for event subscription, header
        /// syncing and the add command's can-execute check.
        /// </summary>
        private List<ComponentFileToAddViewModel> _uniqueComponentFilesFlatList = new List<ComponentFileToAddViewModel>();

        private List<ComponentFileToAddViewModel> _uniqueComponentFiles = new List<ComponentFileToAddViewModel>();

        public IEnumerable<ComponentFileToAddViewModel> UniqueComponentFiles {
            get {
                foreach (var component in _uniqueComponentFiles) {
                    yield return component;
                }
            }
            set {
                // Handlers are removed from the old items first, so items that were replaced no
                // longer drive the header.
                if (_uniqueComponentFilesFlatList != null) {
                    foreach (var componentFile in _uniqueComponentFilesFlatList) {
                        componentFile.PropertyChanged -= Component_PropertyChanged;
                    }
                }

                // ReSharper disable PossibleMultipleEnumeration
                if (SetProperty(ref _uniqueComponentFiles, value?.ToList() ?? new List<ComponentFileToAddViewModel>(), nameof(UniqueComponentFiles))) {

                    if (_uniqueComponentFiles != null) {
                        _uniqueComponentFilesFlatList = GetComponentFileViewModelsRecursive(UniqueComponentFiles).ToList();
                        foreach (var componentFile in _uniqueComponentFilesFlatList) {
                            componentFile.PropertyChanged += Component_PropertyChanged;
                        }
                    }

                    NotifyPropertyChanged(nameof(UniqueComponentFiles));
                }
                // ReSharper restore PossibleMultipleEnumeration
            }
        }

        public int UniqueComponentFilesCount {
            // Counts only top-level items, not nested children.
            get { return _uniqueComponentFiles.Count; }
        }

        private CheckState _toAddCheckboxHeaderState = CheckState.Checked;

        public CheckState ToAddCheckboxHeaderState {
            get { return _toAddCheckboxHeaderState; }
            set {
                // Writes are ignored while the header itself is pushing values onto the items.
                if (_preventCheckboxHeaderUpdate) {
                    return;
                }

                if (!_changeCheckboxHeaderStateIndirectly) {
                    // A direct write of Indeterminate is stored as Unchecked, so only
                    // RefreshCheckboxHeaderState can leave the header Indeterminate.
                    value = value == CheckState.Indeterminate ? CheckState.Unchecked : value;
                }

                SetProperty(ref _toAddCheckboxHeaderState, value, nameof(ToAddCheckboxHeaderState));

                // Indirect writes only mirror the items' state and must not change them.
                if (_changeCheckboxHeaderStateIndirectly) {
                    return;
                }

                _preventCheckboxHeaderUpdate = true;

                if (_uniqueComponentFilesFlatList != null) {
                    // Indeterminate cannot reach this point, so each item, including nested ones,
                    // gets true for Checked and false for Unchecked.
                    foreach (var componentFile in _uniqueComponentFilesFlatList) {
                        componentFile.ToAdd = ToAddCheckboxHeaderState == CheckState.Checked;
                    }
                }

                _preventCheckboxHeaderUpdate = false;
            }
        }

        #endregion

        #region Methods

        private void Component_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (_preventCheckboxHeaderUpdate) {
                return;
            }

            if (e.PropertyName == nameof(ComponentFileToAddViewModel.ToAdd)) {
                RefreshCheckboxHeaderState();
            }
        }

        /// <summary>
        /// Example: three items with two checked give Indeterminate. An empty flat list passes the
        /// first All check and gives Checked. The finally block clears the flag even if a write
        /// throws.
        /// </summary>
        private void RefreshCheckboxHeaderState() {
            _changeCheckboxHeaderStateIndirectly = true;

            try {
                if (_uniqueComponentFilesFlatList.All(c => c.ToAdd)) {
                    ToAddCheckboxHeaderState = CheckState.Checked;

                    return;
                }

                if (_uniqueComponentFilesFlatList.All(c => !c.ToAdd)) {
                    ToAddCheckboxHeaderState = CheckState.Unchecked;

                    return;
                }

                ToAddCheckboxHeaderState = CheckState.Indeterminate;
            } finally {
                _changeCheckboxHeaderStateIndirectly = false;
            }
        }

        /// <summary>
        /// Depth-first pre-order, so a parent comes before its children. The children of an item
        /// rejected by the selector are still visited: with A unchecked and its child C checked,
        /// the ToAdd selector returns [C].
        /// </summary>
        private IEnumerable<ComponentFileToAddViewModel> GetComponentFileViewModelsRecursive(
            IEnumerable<ComponentFileToAddViewModel> components,
            Func<ComponentFileToAddViewModel, bool> selector = null) {

            var componentFiles = new List<ComponentFileToAddViewModel>();

            foreach (var component in components) {
                if (selector == null || selector(component)) {
                    componentFiles.Add(component);
                }

                if (component.Children?.Any() == true) {
                    componentFiles.AddRange(GetComponentFileViewModelsRecursive(component.Children, selector));
                }
            }

            return componentFiles;
        }

        #endregion

        #region Commands

        public ICommand AddFilesCommand {
            get {
                return _addFilesCommand ?? (_addFilesCommand = new RelayCommand<Window>(
                           window => {
                               // The insert index is one past the project entry whose File matches
                               // this File, so the added paths follow that file; the paths come in
                               // tree order and include checked nested children.
                               API.AddFiles(API.ActiveProject.Files.IndexOf(API.ActiveProject.Files.FirstOrDefault(f => f.File == File)) + 1,
                                   GetComponentFileViewModelsRecursive(UniqueComponentFiles, c => c.ToAdd).Select(f => f.ComponentFile.FilePath).ToArray());
                               window.Close();
                           },
                           window => _uniqueComponentFilesFlatList?.Any(c => c.ToAdd) == true));
            }
        }

        public ICommand CancelCommand {
            get {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand<Window>(
                           window => {
                               window.Close();
                           }));
            }
        }

        #endregion
    }
}
