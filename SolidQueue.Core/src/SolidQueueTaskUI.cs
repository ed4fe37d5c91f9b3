
namespace SolidQueue
{
    /// <summary>
    /// SolidQueueTask capable of displaying an inner/custom user control
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [System.Runtime.Serialization.DataContract]
    public abstract class SolidQueueTaskUI<T> : SolidQueueTask, ISolidQueueTaskUI where T : class, new()
    {
        #region Constructor

        /// <summary>
        /// Passes no application data, so the deserialization hook builds fresh instances of these
        /// tasks through the same path as any task with a single-argument constructor.
        /// </summary>
        public SolidQueueTaskUI(
            System.Type customViewType, T customViewModel = null) : base(null)
        {
            CustomViewType = customViewType;
            CustomViewModel = customViewModel;
        }

        #endregion

        #region General

        /// <summary>
        /// The view type of the view being used
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Type CustomViewType { get; }

        /// <summary>
        /// The viewmodel of the view being used
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public T CustomViewModel { get; }

        #endregion
        #region Private implementation

        /// <summary>
        /// Derives the flag from the view type given at construction instead of a fixed false, so a
        /// null view type turns the custom view off.
        /// </summary>
        public sealed override bool HasCustomView => CustomViewType != null;

        object ISolidQueueTaskUI.CustomViewModel => CustomViewModel;

        #endregion
    }
}
