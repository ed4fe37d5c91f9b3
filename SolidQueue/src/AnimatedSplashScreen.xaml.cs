using System.Windows;

namespace SolidQueue
{
    /// <summary>
    /// Shown on its own thread from the start of Program.Main until the main window opens.
    /// </summary>
    public partial class AnimatedSplashScreen : Window
    {
        public AnimatedSplashScreenViewModel ViewModel { get; }

        public AnimatedSplashScreen(bool showVersion)
        {
            InitializeComponent();
            ViewModel = new AnimatedSplashScreenViewModel(showVersion);
            DataContext = ViewModel;
        }
    }
}
