using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace SolidQueue
{
    /// <summary>
    /// Extension of CollectionView to supporting multiple items at once
    /// <para /> Source: https://social.msdn.microsoft.com/Forums/en-US/2be2d38b-dd3a-49fb-ab2b-fecc260b8ae9/rangeobservablecollection-for-directa?forum=wpf
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Create new RangeObservableCollection
        /// </summary>
        public RangeObservableCollection()
        { }

        /// <summary>
        /// Create new RangeObservableCollection
        /// </summary>
        /// <param name="collection"></param>
        public RangeObservableCollection(IEnumerable<T> collection) : base(collection)
        { }

        /// <summary>
        /// Create new RangeObservableCollection
        /// </summary>
        /// <param name="list"></param>
        public RangeObservableCollection(List<T> list) : base(list)
        { }

        /// <summary>
        /// Set only for the duration of AddRange. While true, the per-item CollectionChanged events
        /// from Add are dropped. Count and indexer property-change notifications from the base
        /// class still fire for each item.
        /// </summary>
        private bool _suppressNotification = false;

        /// <summary>
        /// On collection changed, suppress the event if the CollectionView is busy
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Every change notification goes through this override, including the Reset raised by
            // AddRange after the flag is cleared.
            if (!_suppressNotification)
                base.OnCollectionChanged(e);
        }

        /// <summary>
        /// Add a range of items to the CollectionView
        /// </summary>
        /// <param name="collection"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public void AddRange(IEnumerable<T> collection)
        {
            // Rejected before the flag is set, so a null argument never leaves notifications
            // switched off.
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));

            // Without this, each Add would raise its own CollectionChanged, and a bound view would
            // refresh once per item. For example, 500 files would cause 500 refreshes instead of
            // one.
            _suppressNotification = true;

            // Items are added one by one through Add, so any insertion logic in the base
            // collection still runs for each item.
            foreach (var item in collection)
                Add(item);

            // The flag must be cleared before the Reset below, otherwise the override would drop
            // that Reset too.
            _suppressNotification = false;

            // A single Reset replaces the suppressed Add events, so listeners must re-read the
            // whole collection rather than expect the new items and their indexes. It is raised
            // even when the input was empty.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
