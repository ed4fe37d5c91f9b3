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
        /// The view model, not this property, is what MainGrid binds to, so each new value is
        /// forwarded through the change callback.
        /// </summary>
        public static readonly DependencyProperty ParametersProperty =
              DependencyProperty.Register("Parameters", typeof(IEnumerable<ISolidQueueParameterRow>), typeof(ParametersView), new UIPropertyMetadata(default(IEnumerable<ISolidQueueParameterRow>), new PropertyChangedCallback(ParametersPropertyChanged)));
        public IEnumerable<ISolidQueueParameterRow> Parameters
        {
            get => GetValue(ParametersProperty) as IEnumerable<ISolidQueueParameterRow>;
            set => SetValue(ParametersProperty, value);
        }
        /// <summary>
        /// Runs for every change, including to null, which is passed to the view model unchanged.
        /// </summary>
        private static void ParametersPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var userControl = source as ParametersView;
            userControl.ViewModel.Parameters = e.NewValue as IEnumerable<ISolidQueueParameterRow>;
        }

        /// <summary>
        /// Defaults to true. The callback does not run for the default value, so the view model
        /// keeps its own initial Enabled until a binding changes it.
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
            // Only MainGrid gets the view model, so bindings set on the control itself still
            // resolve against the parent's DataContext.
            MainGrid.DataContext = ViewModel;
        }
        #endregion
    }
}
