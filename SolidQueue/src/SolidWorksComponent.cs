namespace SolidQueue
{
    /// <summary>
    /// One queued item shown in the processing order preview when no dependency order applies,
    /// beside the ordered items (OrderedFileDependency) that the other orders show.
    /// </summary>
    public class SolidWorksComponent<T>
    {
        public SolidWorksComponent(T item)
        {
            Item = item;
        }

        public T Item { get; }
    }
}
