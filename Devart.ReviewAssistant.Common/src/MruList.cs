/*
 * Keeps a most-recently-used list in which the newest item sits at index 0. Adding an item that is
 * already present moves it to the front, and the oldest entries fall off once Count would exceed
 * Capacity. Each change to the contents raises Changed, and handlers are stored through lock-free
 * compare-and-swap accessors. Reads go straight to the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Devart.ReviewAssistant.Common
{
    public class MruList<TItem> : ICollection<TItem>
    {
        #region Private Fields

        private int _capacity;
        private List<TItem> _lastList;
        private EventHandler _onChanged;

        #endregion Private Fields

        #region Public Constructors

        public MruList(int capacity)
        {
            _lastList = new List<TItem>();
            Capacity = capacity;
        }

        #endregion Public Constructors

        #region Public Events

        public event EventHandler Changed
        {
            // Retries until CompareExchange confirms that no other thread replaced the handler
            // field between the read and the write, so concurrent subscriptions are not lost.
            add
            {
                EventHandler initialEvent;
                EventHandler changedEvent = this._onChanged;

                do
                {
                    initialEvent = changedEvent;
                    EventHandler newEvent = (EventHandler)Delegate.Combine(initialEvent, value);
                    changedEvent = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._onChanged, newEvent, initialEvent);
                } while (changedEvent != initialEvent);
            }
            remove
            {
                EventHandler initialEvent;
                EventHandler changedEvent = this._onChanged;

                do
                {
                    initialEvent = changedEvent;
                    EventHandler newEvent = (EventHandler)Delegate.Remove(initialEvent, value);
                    changedEvent = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._onChanged, newEvent, initialEvent);
                } while (changedEvent != initialEvent);
            }
        }

        #endregion Public Events

        #region Public Properties

        public int Capacity
        {
            get { return _capacity; }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value", Localization.Error_CapacityLowerZero);

                _capacity = value;
                // Shrinking below Count drops the oldest tail and raises Changed: capacity 1 on
                // [c, b, a] removes 2 items from index 1, leaving [c].
                if (_lastList.Count > 0 && value < _lastList.Count)
                {
                    _lastList.RemoveRange(value, _lastList.Count - value);
                    OnChanged();
                }
            }
        }

        public int Count
        {
            get { return _lastList.Count; }
        }

        bool ICollection<TItem>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Index 0 is the most recently added item.
        /// </summary>
        public TItem this[int index]
        {
            get { return _lastList[index]; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// An item already at the front is left alone and raises no Changed event; one further back
        /// is removed first so AddNewItem reinserts it at the front, e.g. adding a to [b, a] gives
        /// [a, b].
        /// </summary>
        public void Add(TItem item)
        {
            int index = _lastList.IndexOf(item);
            if (index > 0)
                _lastList.RemoveAt(index);
            else if (index == 0)
                return;

            AddNewItem(item);
        }

        /// <summary>
        /// Raises Changed even when the list was already empty.
        /// </summary>
        public void Clear()
        {
            _lastList.Clear();
            OnChanged();
        }

        public bool Contains(TItem item)
        {
            return _lastList.Contains(item);
        }

        public void CopyTo(TItem[] array, int arrayIndex)
        {
            _lastList.CopyTo(array, arrayIndex);
        }

        public IEnumerator<TItem> GetEnumerator()
        {
            return _lastList.GetEnumerator();
        }

        public bool Remove(TItem item)
        {
            bool result = _lastList.Remove(item);
            if (result)
                OnChanged();

            return result;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _lastList.GetEnumerator();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Because Add removes any existing copy first, an insertion overflows by at most one, so
        /// dropping the last entry restores the limit: with capacity 2, adding c to [b, a] gives
        /// [c, b].
        /// </summary>
        private void AddNewItem(TItem item)
        {
            _lastList.Insert(0, item);

            if (_lastList.Count > Capacity)
                _lastList.RemoveAt(Count - 1);

            OnChanged();
        }

        private void OnChanged()
        {
            if (_onChanged != null)
                _onChanged(this, EventArgs.Empty);
        }

        #endregion Private Methods
    }
}
