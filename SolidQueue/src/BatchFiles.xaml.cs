using System.Windows.Controls;

namespace SolidQueue
{
    /// <summary>
    /// Interaction logic for BatchFiles.xaml
    /// </summary>
    internal partial class BatchFiles : UserControl
    {
        /// <summary>
        /// This code-behind only loads the XAML layout.
        /// </summary>
        public BatchFiles()
        {
            InitializeComponent();
        }
    }
}
