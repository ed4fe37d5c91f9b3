using SolidQueue;

namespace PrivaLor.WpfHelper
{
  /// <summary>
  /// Property-change notification for view models: NotifyBase under the name the view models use.
  /// </summary>
  public abstract class ViewModelBase : NotifyBase
  {
  }

  /// <summary>
  /// IDataErrorInfo validation from the data annotations: ValidateNotifyBase under the name the view
  /// models use.
  /// </summary>
  public abstract class ValidationViewModelBase : ValidateNotifyBase
  {
  }
}
