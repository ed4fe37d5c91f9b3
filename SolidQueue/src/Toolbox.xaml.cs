/*
 * Hosts a WPF control that creates its own view model, binds the top grid to it, and forwards
 * every change of the Tier dependency property into that view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolidQueue
{
    public partial class Toolbox : UserControl
    {
        public Toolbox()
        {
            InitializeComponent();
            // Must be assigned before the DataContext is set and before any Tier callback, which
            // dereferences it.
            ViewModel = new ToolboxViewModel();
            TopGrid.DataContext = ViewModel;
        }

        internal ToolboxViewModel ViewModel { get; }

        #region Properties

        public SolidQueueTierE Tier
        {
            get => (SolidQueueTierE)GetValue(TierProperty);
            set => SetValue(TierProperty, value);
        }

        /// <summary>
        /// The default NotLoaded matches the view model's starting tier, and WPF runs the callback
        /// only when the value changes, so nothing is pushed until a different tier is bound.
        /// </summary>
        public static readonly DependencyProperty TierProperty =
                DependencyProperty.Register(nameof(Tier), typeof(SolidQueueTierE), typeof(Toolbox),
                    new UIPropertyMetadata(SolidQueueTierE.NotLoaded, new PropertyChangedCallback(TierPropertyChanged)));

        private static void TierPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as Toolbox).ViewModel.Tier = (SolidQueueTierE)e.NewValue;
        }

        #endregion
    }
}
