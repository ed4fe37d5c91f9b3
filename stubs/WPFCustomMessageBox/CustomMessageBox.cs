// Stand-in for WPFCustomMessageBox (not served by NuGet here): the three forms SolidQueue calls,
// shown through WPF's own MessageBox with its standard button captions.
using System.Windows;

namespace WPFCustomMessageBox
{
  public static class CustomMessageBox
  {
    public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None)
      => MessageBox.Show(messageBoxText, caption, button, icon);

    public static MessageBoxResult ShowOK(string messageBoxText, string caption, string okButtonText, MessageBoxImage icon = MessageBoxImage.None)
      => MessageBox.Show(messageBoxText, caption, MessageBoxButton.OK, icon);

    public static MessageBoxResult ShowOKCancel(string messageBoxText, string caption, string okButtonText, string cancelButtonText, MessageBoxImage icon = MessageBoxImage.None)
      => MessageBox.Show(messageBoxText, caption, MessageBoxButton.OKCancel, icon);
  }
}
