/*
 * Edits special variables in a rich text box whose document belongs to SpecialVariablesViewModel.
 * Caret moves made by the view model move the box's caret, caret moves made by the user are
 * written back to the view model, and each text change asks the view model to update its results.
 * The Parameter dependency property is forwarded to the same view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PrivaLor.WpfHelper.MahApps;

namespace SolidQueue.UI
{
    /// <summary>
    /// Interaction logic for SpecialVariablesControl.xaml
    /// </summary>
    public partial class SpecialVariablesControl : UserControlThemed
    {
        #region Properties
        public static readonly DependencyProperty ParameterProperty =
          DependencyProperty.Register("Parameter", typeof(SolidQueueSpecialVariableParameter), typeof(SpecialVariablesControl), new UIPropertyMetadata(default(SolidQueueSpecialVariableParameter), new PropertyChangedCallback(ParameterPropertyChanged)));
        public SolidQueueSpecialVariableParameter Parameter
        {
            get => GetValue(ParameterProperty) as SolidQueueSpecialVariableParameter;
            set => SetValue(ParameterProperty, value);
        }
        private static void ParameterPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var userControl = source as SpecialVariablesControl;
            userControl.ViewModel.Parameter = e.NewValue as SolidQueueSpecialVariableParameter;
        }

        internal SpecialVariablesViewModel ViewModel { get; } = new SpecialVariablesViewModel();
        #endregion
        #region Constructors
        public SpecialVariablesControl()
        {
            InitializeComponent();

            TopGrid.DataContext = ViewModel;
            Setup();
        }
        #endregion
        #region Methods
        public void Setup()
        {
            SpecialVariablesRichTextBox.Document = ViewModel.FlowDocument;
            // fireEvent suppresses exactly one SelectionChanged. It starts false, so the first
            // selection change after setup is ignored. It is reset to false whenever the view
            // model moves the caret, so the SelectionChanged raised by that move does not write
            // the same position back to the view model.
            bool fireEvent = false;
            ViewModel.CaretPositionChanged += (TextPointer caretPosition) =>
            {
                if (caretPosition != null)
                {
                    fireEvent = false;
                    SpecialVariablesRichTextBox.CaretPosition = caretPosition;

                }
            };
            SpecialVariablesRichTextBox.SelectionChanged += (sender, e) =>
            {
                if (!fireEvent)
                {
                    fireEvent = true;
                    return;
                }
                ViewModel.CaretPosition = SpecialVariablesRichTextBox.CaretPosition;
            };
            // The view model is given the initial caret position directly because the first
            // SelectionChanged is skipped.
            ViewModel.CaretPosition = SpecialVariablesRichTextBox.CaretPosition;
            SpecialVariablesRichTextBox.TextChanged += (sender, e) =>
            {
                ViewModel.UpdateResults();
            };
        }
        #endregion
    }
}
