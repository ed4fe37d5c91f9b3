/*
 * Hosts a parameter list whose bindings go to a ParametersViewModel rather than to the control:
 * MainGrid uses that view model as its data context, and the Parameters and Enabled dependency
 * properties copy each new value into it. Theme following is switched on in Loaded and off in
 * Unloaded, so it runs only while the control is in a visual tree. The two list-box handlers keep
 * a multi-select list box in step with a SelectedItems list that is found by reflection on the
 * list box's data context, in both directions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PrivaLor.WpfHelper.MahApps;
using Syncfusion.Windows.Tools.Controls;

namespace SolidQueue.UI
{
    /// <summary>
    /// Interaction logic for ParametersView.xaml.
    /// </summary>
    public partial class ParametersView : UserControlThemed
    {
        #region Properties
        /// <summary>
        /// The default is null, and any later value, including a return to null, goes through
        /// ParametersPropertyChanged to ViewModel.Parameters.
        /// </summary>
        public static readonly DependencyProperty ParametersProperty =
              DependencyProperty.Register("Parameters", typeof(IEnumerable<ISolidQueueParameterRow>), typeof(ParametersView), new UIPropertyMetadata(default(IEnumerable<ISolidQueueParameterRow>), new PropertyChangedCallback(ParametersPropertyChanged)));
        public IEnumerable<ISolidQueueParameterRow> Parameters
        {
            get => GetValue(ParametersProperty) as IEnumerable<ISolidQueueParameterRow>;
            set => SetValue(ParametersProperty, value);
        }
        private static void ParametersPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var userControl = source as ParametersView;
            userControl.ViewModel.Parameters = e.NewValue as IEnumerable<ISolidQueueParameterRow>;
        }

        /// <summary>
        /// Defaults to true, and the callback fires only on a change of value, so the view model
        /// hears about Enabled only once a different value is set.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
             DependencyProperty.Register("Enabled", typeof(bool), typeof(ParametersView), new UIPropertyMetadata(true, new PropertyChangedCallback(EnabledPropertyChanged)));

        public bool Enabled
        {
            get => (bool)GetValue(EnabledProperty);
            set => SetValue(EnabledProperty, value);
        }
        private static void EnabledPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var userControl = source as ParametersView;
            userControl.ViewModel.Enabled = (bool)e.NewValue;
        }

        internal ParametersViewModel ViewModel { get; } = new ParametersViewModel();
        #endregion
        #region Constructors
        public ParametersView()
        {
            InitializeComponent();
            MainGrid.DataContext = ViewModel;
            Loaded += (s, e) => ViewModel.StartFollowingTheme();
            Unloaded += (s, e) => ViewModel.StopFollowingTheme();
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// A multi-select parameter keeps its choice in SelectedItems (a list of its source
        /// items); the list box shows that choice when it loads.
        /// </summary>
        private void MultiSelectListBox_Loaded(object sender, RoutedEventArgs e)
        {
            var listBox = (ListBox)sender;
            // The choice is looked up by reflection, so any data context with a readable
            // SelectedItems property holding an IList works; a data context without one leaves the
            // list box untouched.
            if (listBox.DataContext?.GetType().GetProperty("SelectedItems")?.GetValue(listBox.DataContext) is IList selectedItems)
            {
                // The handler is detached while the list box is filled; otherwise each Add would
                // raise SelectionChanged and add the item back into the same list this loop is
                // enumerating.
                listBox.SelectionChanged -= MultiSelectListBox_SelectionChanged;
                listBox.SelectedItems.Clear();
                foreach (var item in selectedItems)
                {
                    listBox.SelectedItems.Add(item);
                }
                listBox.SelectionChanged += MultiSelectListBox_SelectionChanged;
            }
        }

        /// <summary>
        /// Passes each selection change on to the parameter's SelectedItems, which sets its value.
        /// </summary>
        private void MultiSelectListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = (ListBox)sender;
            if (listBox.DataContext?.GetType().GetProperty("SelectedItems")?.GetValue(listBox.DataContext) is IList selectedItems)
            {
                // Only the change is applied: removed items are taken out and added ones appended,
                // so items chosen earlier keep their place in the list.
                foreach (var item in e.RemovedItems)
                {
                    selectedItems.Remove(item);
                }
                foreach (var item in e.AddedItems)
                {
                    selectedItems.Add(item);
                }
            }
        }
        #endregion
    }
}
