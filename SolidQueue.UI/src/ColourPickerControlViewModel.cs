/*
 * Bridges a parameter that holds a System.Drawing colour and a picker bound to a WPF colour.
 * Setting Parameter copies its Value into SelectedColour, and each later change to SelectedColour
 * writes the converted colour back to the parameter. The two static converters copy the alpha,
 * red, green and blue channels unchanged between the two colour types.
 */
using PrivaLor.WpfHelper;

namespace SolidQueue.UI
{
    internal class ColourPickerControlViewModel : ViewModelBase
    {
        #region Private Fields

        private SolidQueueColourPickerParameter _parameter = null;
        private System.Windows.Media.Color _selectedColour;

        #endregion Private Fields

        #region Public Properties

        public SolidQueueColourPickerParameter Parameter
        {
            get { return _parameter; }
            set 
            {
                SetProperty(ref _parameter, value);
                if(Parameter != null)
                {
                    // Assigning through the SelectedColour property rather than its field also
                    // runs that setter, which writes the converted colour straight back into
                    // Parameter.Value.
                    SelectedColour = FromDrawingColor(Parameter.Value);
                }
            }
        }

        public System.Windows.Media.Color SelectedColour
        {
            get { return _selectedColour; }
            set 
            { 
                SetProperty(ref _selectedColour, value);
                if (Parameter != null)
                {
                    Parameter.Value = FromMediaColor(SelectedColour);
                }
            }
        }

        #endregion Public Properties
        #region Public Methods

        public static System.Windows.Media.Color FromDrawingColor(System.Drawing.Color colour)
        {
            return System.Windows.Media.Color.FromArgb(colour.A, colour.R, colour.G, colour.B);
        }

        public static System.Drawing.Color FromMediaColor(System.Windows.Media.Color colour)
        {
            return System.Drawing.Color.FromArgb(colour.A, colour.R, colour.G, colour.B);
        }
        #endregion Public Methods
    }
}
