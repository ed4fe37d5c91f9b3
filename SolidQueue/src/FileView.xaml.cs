/*
 * Wraps a file list view model behind three dependency properties, so a parent can bind a drop
 * handler, a file collection and a row-deletion flag onto the control. Each property's change
 * callback copies the new value straight into the view model, which is the data context of TopGrid
 * only. When the control is loaded, it gives the view model its containing window.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace SolidQueue
{
    /// <summary>
    /// Interaction logic for FileView.xaml
    /// </summary>
    public partial class FileView : UserControl
    {
        /// <summary>
        /// One view model per control, created with it; all three change callbacks write into this
        /// same instance.
        /// </summary>
        internal FilesViewModel ViewModel { get; } = new FilesViewModel();

        public FileView()
        {
            InitializeComponent();
            // The context is set on TopGrid rather than on the control. The control's own
            // DataContext therefore stays inherited, so bindings a parent places on these
            // properties still resolve against the parent's data.
            TopGrid.DataContext = ViewModel;

            this.Loaded += FileView_Loaded;
        }

        /// <summary>
        /// The window is looked up on Loaded because before that the control is not yet in a
        /// window's visual tree, and GetWindow would find none.
        /// </summary>
        private void FileView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.ParentWindow = Window.GetWindow(this);
        }

        public FileDropHandler FileDropHandler
        {
            get { return GetValue(FileDropHandlerProperty) as FileDropHandler; }
            set { SetValue(FileDropHandlerProperty, value); }
        }

        public static readonly DependencyProperty FileDropHandlerProperty =
            DependencyProperty.Register("FileDropHandler", typeof(FileDropHandler), typeof(FileView),
            new UIPropertyMetadata(default(FileDropHandler),
            new PropertyChangedCallback(FileDropHandlerPropertyChanged)));

        /// <summary>
        /// The "as" cast yields null for a cleared value, so the view model's handler becomes null
        /// too.
        /// </summary>
        private static void FileDropHandlerPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as FileView).ViewModel.FileDropHandler = e.NewValue as FileDropHandler;
        }

        public ObservableCollection<ISolidQueueProcessingFile> Files
        {
            get { return GetValue(FilesProperty) as ObservableCollection<ISolidQueueProcessingFile>; }
            set { SetValue(FilesProperty, value); }
        }

        public static readonly DependencyProperty FilesProperty =
            DependencyProperty.Register("Files", typeof(ObservableCollection<ISolidQueueProcessingFile>), typeof(FileView),
            new UIPropertyMetadata(default(ObservableCollection<ISolidQueueProcessingFile>), new PropertyChangedCallback(FilesPropertyChanged)));

        private static void FilesPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as FileView).ViewModel.Files = e.NewValue as ObservableCollection<ISolidQueueProcessingFile>;
        }

        public bool CanUserDeleteRows
        {
            get { return (bool)GetValue(CanUserDeleteRowsProperty); }
            set { SetValue(CanUserDeleteRowsProperty, value); }
        }

        public static readonly DependencyProperty CanUserDeleteRowsProperty =
            DependencyProperty.Register("CanUserDeleteRows", typeof(bool), typeof(FileView),
            new UIPropertyMetadata(false, new PropertyChangedCallback(CanUserDeleteRowsPropertyChanged)));

        /// <summary>
        /// The property is registered as bool with default false, so NewValue is always a boxed
        /// bool here.
        /// </summary>
        private static void CanUserDeleteRowsPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as FileView).ViewModel.CanUserDeleteRows = (bool)e.NewValue;
        }
    }
}
