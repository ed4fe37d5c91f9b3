/*
 * Code-behind for a user control that exposes a list of queue conditions and the selected
 * condition as two-way dependency properties. It also offers commands to clear the list and to
 * open a help topic, and its inner grid binds to the control itself.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PrivaLor.WpfHelper;
using PrivaLor.WpfHelper.MahApps;

namespace SolidQueue.UI
{
    public partial class ConditionList : UserControlThemed
    {
        public ConditionList()
        {
            InitializeComponent();

            // Only the inner grid takes the control as DataContext, so its bindings reach these
            // properties while the control keeps the DataContext it inherits from its parent.
            TopGrid.DataContext = this;
        }

        public bool ConditionSelected => SelectedCondition != null;

        public static readonly DependencyProperty SelectedConditionProperty = DependencyProperty.Register(
            nameof(SelectedCondition),
            typeof(ISolidQueueCondition),
            typeof(ConditionList),
            new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });
        public ISolidQueueCondition SelectedCondition
        {
            get => GetValue(SelectedConditionProperty) as ISolidQueueCondition;
            set => SetValue(SelectedConditionProperty, value);
        }

        public static readonly DependencyProperty ConditionsProperty = DependencyProperty.Register(
            nameof(Conditions),
            typeof(ObservableCollection<ISolidQueueCondition>),
            typeof(ConditionList),
            new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });
        public ObservableCollection<ISolidQueueCondition> Conditions
        {
            get => GetValue(ConditionsProperty) as ObservableCollection<ISolidQueueCondition>;
            set => SetValue(ConditionsProperty, value);
        }

        private ICommand _clearAllCommand;
        /// <summary>
        /// Clearing assigns a new empty collection rather than emptying the existing one, and
        /// two-way binding pushes the new instance back to the bound source. The command can run
        /// only while the list has at least one entry.
        /// </summary>
        public ICommand ClearAllCommand => _clearAllCommand ?? (_clearAllCommand = new RelayCommand(() => { Conditions = new ObservableCollection<ISolidQueueCondition>(); }, () => Conditions != null && Conditions.Any()));

        private ICommand _openHelp;
        public ICommand OpenHelp => _openHelp ?? (_openHelp = new RelayCommand<string>(topic => { HelpFileHelper.OpenHelp(topic); }));
    }
}
