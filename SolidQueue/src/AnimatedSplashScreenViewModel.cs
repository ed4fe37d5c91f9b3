using PrivaLor.WpfHelper;
using System.Reflection;

namespace SolidQueue
{
    /// <summary>
    /// What the splash screen shows while the program starts. LoadingText is set from the starting
    /// thread while the splash runs on its own; WPF bindings carry the change across.
    /// </summary>
    public class AnimatedSplashScreenViewModel : ViewModelBase
    {
        public AnimatedSplashScreenViewModel(bool showVersion)
        {
            ShowVersion = showVersion;
        }

        public bool ShowVersion { get; }

        public string Version { get; } = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        private string _loadingText = "Loading";
        public string LoadingText
        {
            get => _loadingText;
            set => SetProperty(ref _loadingText, value);
        }
    }
}
