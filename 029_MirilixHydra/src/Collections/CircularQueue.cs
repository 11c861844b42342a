using System;
using System.Threading;

namespace Mirilix.Hydra.Collections
{
	/// <summary>
	/// This class implements a circular queue.  Circular queues are common in
	/// networking implementations to exchange data between threads.
	/// </summary>
	public class CircularQueue
	{
        /// <summary>
        /// Marks the current head of the queue.
        /// </summary>
        private int head;
        /// <summary>
        /// Marks the current tail of the queue.
        /// </summary>
        private int tail;
        /// <summary>
        /// The current size of the queue.  For debugging purposes.
        /// </summary>
        private int currentSize;
        /// <summary>
        /// The underlying data structure that backs the queue.
        /// </summary>
        private object[] data;
        /// <summary>
        /// An object for synchronization.
        /// </summary>
        private readonly object syncLock;

        /// <summary>
        /// Constructs a circular queue.
        /// </summary>
        /// <param name="maxSize">The maximum size of the queue at any given 
        /// time.</param>
        public CircularQueue( int maxSize )
        {
            // This has to be a positive number.
            Exceptions.ThrowIfOutOfRange(maxSize, "maxSize", 1, int.MaxValue);

            // Allocate some space.
            data = new Object[maxSize];

            // Initialize 
            currentSize = head = tail = 0;
            // The lock object is created once and never replaced, so every Push, Pop and wait in
            // this instance uses the same monitor.
            syncLock = new Object();
        }

        /// <summary>
        /// Stacks an object onto the queue.  Blocks in the case that the queue
        /// is full.
        /// </summary>
        /// <param name="o">The object to place in the queue.</param>
        /// <param name="ms">trying to put it into the queue in ms milliseconds, if curent queue is full</param>
        /// <returns>ture, if there's space available in ms milliseconds; otherwise, false</returns>
        public bool PushWait(object o, int ms)
        {
            // The deadline is fixed before the lock is taken, so any time spent waiting for the
            // lock counts against the caller's ms budget.
            DateTime waitingTimeOut = DateTime.Now.AddMilliseconds(ms);
            // We obviously don't want to put a null on the queue because
            // we won't be able to differentiate between it and the null used
            // in the case that the queue is empty.
            Exceptions.ThrowIfNull(o);

            lock (syncLock)
            {

                // If we're already at our limit, wait for someone to Pop()
                while (this.Count >= this.Capacity)
                {
                    // Each wait uses only the time left until the deadline, clamped at zero. For
                    // example, with 300 ms left it waits at most 300 ms.
                    Monitor.Wait(syncLock, Math.Max(0, (int)waitingTimeOut.Subtract(DateTime.Now).TotalMilliseconds));
                    // The deadline is checked after every wakeup, so when time runs out the call
                    // returns without adding the item.
                    if (DateTime.Now >= waitingTimeOut)
                    {
                        return false;
                    }
                }


                // We're incrementing the size here since in the case we block and wait,
                // the size could have fluctuated greatly.  In essance, we want to describe the 
                // size after our operation has completed.
                ++currentSize;

                // Push the data.
                data[head++] = o;

                // Wrap the head around.
                head %= Capacity;

                // Signal because we've put data on the queue.
                Monitor.Pulse(syncLock);

            }
            // Reached only after the item was stored and a waiting thread was pulsed.
            return true;
        }

		/// <summary>
		/// Stacks an object data structure.  Blocks in the case that the stack
		/// is full.
		/// </summary>
		/// <param name="o">The object to place on the stack.</param>
		public void Push( object o )
		{
			// We obviously don't want to put a null on the queue because
			// we won't be able to differentiate between it and the null used
			// in the case that the queue is empty.
			Exceptions.ThrowIfNull( o );

			// Count is read and changed only under this lock, so the full-check and the insert
			// happen as one step.
			lock( syncLock )
			{

				// If we're already at our limit, wait for someone to Pop()
				while( this.Count >= this.Capacity )
				{
					// A loop rather than an if, because a pulse may wake this thread while the
					// queue is still full.
					Monitor.Wait( syncLock );
				}

				
				// We're incrementing the size here since in the case we block and wait,
				// the size could have fluctuated greatly.  In essance, we want to describe the 
				// size after our operation has completed.
				++currentSize;

				// Push the data.
				data[head++] = o;

				// Wrap the head around.
				head %= Capacity;

				// Signal because we've put data on the queue.
				Monitor.Pulse( syncLock );

			}
		}

		/// <summary>
		/// Pops an object from the queue.  This call blocks in the case
		/// that the queue is empty.
		/// </summary>
		/// <returns>The object at the top of the queue.</returns>
		public object Pop()
		{
			object o;
			// Pop holds the same lock as Push, so a pulse from either side can wake a thread
			// blocked in the other.
			lock( syncLock )
			{
				
				// Wait until something shows up.
				while( this.Count <= 0 )
				{
					// Blocks with no timeout until some Push adds an item.
					Monitor.Wait( syncLock );
				}

				
				// Decrement the size.
				--currentSize;
                
				// Pop the tail.
				o = data[tail];
				// The slot is cleared so the queue holds no reference to an item it has already
				// handed out.
				data[tail++] = null;

				// Wrap the tail around.
				tail %= Capacity;

				// Signal that we've just removed something from the queue.
				Monitor.Pulse( syncLock );

			}
			return o;
		}

		/// <summary>
		/// Clears the queue of all pending data.
		/// </summary>
		public void Clear()
		{
            // Each Pop takes the lock on its own, and Pop blocks when the queue is empty.
            while( Count > 0 )
			{
				Pop();
			}
		}

		/// <summary>
		/// Wait until the queue is empty.
		/// </summary>
		public void WaitForEmpty()
		{
			lock( syncLock )
			{
				// Only Pop makes Count smaller, and Pop pulses after each removal, so this loop
				// rechecks after every one.
				while( Count != 0 )
				{
					Monitor.Wait( syncLock );
				}
			}
		}

		/// <summary>
		/// The current number of elements in the queue.
		/// </summary>
		public int Count
		{
			// Counts items currently stored, from 0 up to Capacity.
			get { return currentSize; }
		}

		/// <summary>
		/// The maximum number of elements this queue can hold.
		/// </summary>
		public int Capacity
		{
            // Fixed at the maxSize passed to the constructor. Head and tail wrap modulo this
            // value, so with 4 slots index 3 is followed by 0.
            get { return data.Length; }
		}
	}
}
