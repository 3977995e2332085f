using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Extensions
{
    /// <summary>
    /// Stack that holds at most the given number of items; pushing onto a full stack drops the
    /// oldest item.
    /// </summary>
    public class LimitedStack<T>
    {
        private readonly int _limit;
        private readonly LinkedList<T> _items = new LinkedList<T>();

        public LimitedStack(int limit)
        {
            _limit = limit;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public void Push(T item)
        {
            _items.AddFirst(item);

            if (_items.Count > _limit)
            {
                _items.RemoveLast();
            }
        }

        /// <summary>
        /// Takes the newest item off; an empty stack throws InvalidOperationException, as Stack does.
        /// </summary>
        public T Pop()
        {
            if (_items.Count == 0)
            {
                throw new System.InvalidOperationException("Stack empty.");
            }

            T item = _items.First.Value;
            _items.RemoveFirst();
            return item;
        }

        /// <summary>
        /// True when the newest item equals the given one; false for an empty stack.
        /// </summary>
        public bool IsTop(T item)
        {
            return _items.Count > 0 && Equals(_items.First.Value, item);
        }

        public void Clear()
        {
            _items.Clear();
        }
    }
}
