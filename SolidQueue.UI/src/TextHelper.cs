using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace SolidQueue.UI
{
    /// <summary>
    /// Measures text as an element would draw it, with the element's font settings.
    /// </summary>
    internal static class TextHelper
    {
        #region Public Methods

        /// <summary>
        /// The size of the text on one line (no wrapping) in the element's font family, style,
        /// weight, stretch and size, at the element's DPI.
        /// </summary>
        public static Size GetTextSize(FrameworkElement element, string text)
        {
            var typeface = new Typeface(TextElement.GetFontFamily(element), TextElement.GetFontStyle(element), TextElement.GetFontWeight(element), TextElement.GetFontStretch(element));
            var formattedText = new FormattedText(text ?? string.Empty,
                                                  CultureInfo.CurrentCulture,
                                                  element.FlowDirection,
                                                  typeface,
                                                  TextElement.GetFontSize(element),
                                                  Brushes.Black,
                                                  VisualTreeHelper.GetDpi(element).PixelsPerDip);

            return new Size(formattedText.Width, formattedText.Height);
        }

        #endregion Public Methods
    }
}
