using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.DataStructures
{
    /// <summary>
    /// The render services' task queue: the value with the lowest priority key comes out first, values
    /// of equal priority in the order they were queued. Peek on an empty queue gives default(TValue), as
    /// RenderService relies on.
    /// </summary>
    public class PriorityQueue<TPriority, TValue>
    {
        private readonly SortedDictionary<TPriority, Queue<TValue>> _queues = new SortedDictionary<TPriority, Queue<TValue>>();
        private int _count;

        public bool IsEmpty => _count == 0;

        public int Count => _count;

        public void Enqueue(TPriority priority, TValue value)
        {
            if (!_queues.TryGetValue(priority, out Queue<TValue> queue))
            {
                queue = new Queue<TValue>();
                _queues.Add(priority, queue);
            }
            queue.Enqueue(value);
            _count++;
        }

        public TValue Peek()
        {
            foreach (Queue<TValue> queue in _queues.Values)
            {
                return queue.Peek();
            }
            return default(TValue);
        }

        public TValue Dequeue()
        {
            foreach (KeyValuePair<TPriority, Queue<TValue>> entry in _queues)
            {
                TValue value = entry.Value.Dequeue();
                if (entry.Value.Count == 0)
                {
                    _queues.Remove(entry.Key);
                }
                _count--;
                return value;
            }
            throw new InvalidOperationException("The queue is empty.");
        }
    }
}
