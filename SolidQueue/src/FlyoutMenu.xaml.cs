/*
 * Exposes a bindable IsOpen flag that defaults to false; the code-behind registers no change
 * callback, so it runs no code of its own when the flag changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolidQueue
{
    public partial class FlyoutMenu : UserControl
    {
        public FlyoutMenu()
        {
            InitializeComponent();
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }


        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(nameof(IsOpen)
            , typeof(bool)
            , typeof(FlyoutMenu)
            , new UIPropertyMetadata(false));
    }
}
