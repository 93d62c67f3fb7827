/*
 * A List<T> that raises collection-change events, posted to the main thread, from its own mutating
 * methods. Those methods hide rather than override the base ones. Calls made through a List<T> or
 * interface reference, and writes through the indexer, therefore change the list without any
 * event. No method here calls OnPropertyChanged, so PropertyChanged fires only when outside code
 * calls it.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace MILATOR.Wordvote.Toolbox
{
    public class ObservableList<T> : List<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        #region Events

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region API

        public void Add(T newItem)
        {
            base.Add(newItem);
            // Add and Insert both report an Add without an index, so the event does not say where
            // Insert placed the item.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItem));
        }

        public void AddRange(IEnumerable<T> newItems)
        {
            base.AddRange(newItems);
            // Bulk changes, Swap and a non-empty Clear report Reset rather than listing the
            // affected items.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Replace(T newItem, T oldItem)
        {
            // The old item is removed and the new one appended at the end, not put in its place.
            // If oldItem is absent, newItem is still added and Replace is still raised.
            base.Remove(oldItem);
            base.Add(newItem);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItem, oldItem));
        }

        public void Clear()
        {
            // Count is read before clearing so that an already empty list raises nothing.
            bool mustNotify = this.Count > 0;
            base.Clear();
            if (mustNotify)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public void Insert(int index, T newItem)
        {
            base.Insert(index, newItem);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItem));
        }

        public void RemoveAt(int index)
        {
            // The item is read first because it is gone after base.RemoveAt.
            T removedItem = this[index];

            base.RemoveAt(index);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItem));
        }

        public void Remove(T removedItem)
        {
            if (base.Remove(removedItem))
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItem));
            }
        }

        public void Swap(int a, int b)
        {
            //A little clumsy (due to notification stuff) - but it works...
            T tempA = this[a];
            T tempB = this[b];

            this[b] = tempA;
            this[a] = tempB;

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Handlers always run on the main thread, dispatched after the change, so the list may
        /// have changed again by the time they run, and the handlers are those attached by then.
        /// </summary>
        public void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                ThreadManager.DispatchToMain(delegate { this.CollectionChanged?.Invoke(this, e); });
            }
        }

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                ThreadManager.DispatchToMain(delegate { this.PropertyChanged?.Invoke(this, e); });
            }
        }
        #endregion
    }
}
