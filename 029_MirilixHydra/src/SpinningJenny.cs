using System;
using System.Collections;
using System.Threading;
using System.Timers;

namespace Mirilix.Hydra
{
	//////////////////////////////////////////////////////////////////
	//class SpinningJenny :  A thread-managing class for doing tasks
	// asynchronously. If the passed parameter for NumberOfThreads is
	//greater than one, then it is expected that the SpinningJennyTask
	//delegate be thread-safe (i.e do not access any non-thread-safe
	//objects. Use of the Monitor object is a good way to provide thread-safe access
	//////////////////////////////////////////////////////////////////

	/// <summary>
	/// Works like SpinningJenny API. Let's you perform tasks asynchronously.
	/// Contains a thread pool. If number of threads passed to constructor is more than one,
	/// It is expected that the task delegate be thread-safe.
	/// </summary>
	internal class SpinningJenny
	{
        /// <summary>
        /// Worker thread timeout, in milliseconds.
        /// </summary>
        public static int TimeOut;	

        #region Private Fields

        internal ArrayList threads ;
        private Queue jobQueue ;

        bool blockThreads;

        /// <summary>
        /// A queued unit of work: the delegate and the single argument it is given.
        /// </summary>
        private struct JobDescriptor
        {
            public SpinningJennyTask task ;
            public object parameter ;

            public JobDescriptor(SpinningJennyTask task, object parameter)
            {
                this.task = task;
                this.parameter = parameter;
            }
        }
        #endregion


       
		
        #region Constructors
        
		/// <summary>
		///Constructor. Defaults to 5 worker threads
		/// </summary>
		public SpinningJenny() : this(5)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="threadCount">Number of threads in the job thread pool.
		/// If greater than 1, the task being processed should be thread-safe</param>
		public SpinningJenny(int threadCount)
		{
			// validate thread count value
			Exceptions.ThrowIfOutOfRange(threadCount, "NumberOfThreads", 1, int.MaxValue);

			// initialize local variables
			threads = ArrayList.Synchronized(new ArrayList(threadCount));
			// The queue's SyncRoot also serves as the monitor that idle workers wait on and
			// AddTask pulses.
			jobQueue = Queue.Synchronized( new Queue() );

			// start up the threads
			for ( int i = 0 ; i < threadCount ; i++ )
			{
				threads.Add( new System.Threading.Thread(new System.Threading.ThreadStart(WorkerDaemon)));
				((System.Threading.Thread)threads[i]).Name = "SpinningJenny" + (i + 1) 
					+ " of " + threadCount ;
				((System.Threading.Thread)threads[i]).IsBackground = true ;
				((System.Threading.Thread)threads[i]).Start() ;
			}
		}

		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// Returns the number of jobs remaining in the queue
		/// </summary>
		public int QueuedJobCount
		{
			get
			{
				return jobQueue.Count ;
			}
		}
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Adds a new job to the job queue, waking job threads
		/// if necessary
		/// </summary>
		/// <param name="task">Delegate to call for task</param>
		/// <param name="parameter">Optional parameter to pass to task delegate</param>
		public void AddTask( SpinningJennyTask task, object parameter )
		{
			lock ( jobQueue.SyncRoot )
			{
				jobQueue.Enqueue( new JobDescriptor( task, parameter ) );
				// PulseAll wakes every waiting worker; those that find the queue already emptied
				// go back to waiting in their while loop.
				Monitor.PulseAll( jobQueue.SyncRoot );
			}
		}

		/// <summary>
		/// Flushes the job queue
		/// </summary>
		public void Flush()
		{
			// This is not done under the SyncRoot lock, and jobs already taken by a worker still
			// run to completion.
			jobQueue.Clear();
		}

		/// <summary>
		/// Waits for all jobs to complete
		/// </summary>
		public void WaitForJobCompletion()
		{
			// This polls until the queue is empty and every worker is in the
			// WaitSleepJoin|Background state. A worker sleeping in the blockThreads loop also
			// matches that state, and this method never returns while any worker is busy.
			bool jobsCompleted = false ;
			while ( !jobsCompleted )
			{
				jobsCompleted = true ;
				for ( int i = 0 ; i < threads.Count ; i++ )
				{
					// if any thread is not in waitsleepjoin state, then this 
					// iteration fails, including the sleep at the end of the loop
					if ( jobQueue.Count > 0 || ((System.Threading.Thread)threads[i]).ThreadState != 
						(System.Threading.ThreadState.WaitSleepJoin | System.Threading.ThreadState.Background) )
					{
						jobsCompleted = false ;
						break ;
					}
				}

				// if no threads have ready jobs, sleep then try again
				if ( !jobsCompleted )
					Thread.Sleep( 10 ) ;
			}
		}

		#endregion
        public bool BlockingThreads
        {
            set
            {
                blockThreads = value;
            }
            get
            {
                return blockThreads;
            }
        }
        
		#region Job Management Methods and Properties
        
		/// <summary>
		/// Main thread handler
		/// </summary>
		private void WorkerDaemon()
		{
            // Each worker owns a one-shot timer for the job it is running. If a job runs longer
            // than TimeOut, t_Elapsed aborts this thread and starts a replacement.
            System.Timers.Timer t = new System.Timers.Timer();
            t.AutoReset = false;
            t.Interval = TimeOut;
            t.Elapsed += new System.Timers.ElapsedEventHandler(this.t_Elapsed);
            // The timer is mapped to its thread so t_Elapsed can find the thread that owns the
            // job. TimeOut must be set before the pool is built, since each timer reads it only
            // once here.
            timer2Thread.Add(t, System.Threading.Thread.CurrentThread);

            while ( true )
            {
                try
                {
                    // While BlockingThreads is true, workers take no new jobs; jobs already
                    // running are not affected.
                    while (blockThreads)
                        Thread.Sleep(50);

                    // wait for queue to have at least one entry in it
                    JobDescriptor jd;
                    lock ( jobQueue.SyncRoot )
                    {
                        while (jobQueue.Count < 1)
                            System.Threading.Monitor.Wait( jobQueue.SyncRoot );

                        // get the next job from the queue 
                        jd = ( JobDescriptor ) jobQueue.Dequeue();
                    }

                    // do the job task
                    t.Start();
                    // A task that throws is logged and the worker goes on; the timer is then
                    // stopped in the catch block.
                    jd.task( jd.parameter );
                    t.Stop();
                    
                }
                catch(Exception e)
                {
                    t.Stop();
                    Logger.SysLog.Error( "SpinningJenny", "WorkerDaemon", e );
                }
            }
		}
		
        /// <summary>
        /// SpinningJennyTask : A delegate for performing task-specific activities
        /// when executing asynchronous job requests via the External API
        /// </summary>
        /// <param name="o">An object to pass. This should really only be used for state specific
        /// information as it only allows for one parameter in the delegate</param>
        public delegate void SpinningJennyTask( object o ) ;

		#endregion
        
        private Hashtable timer2Thread = Hashtable.Synchronized(new Hashtable());


        /// <summary>
        /// The worker is matched by thread name, which the replacement inherits. The replacement's
        /// new timer is added to timer2Thread, and the old entry is removed and its timer disposed.
        /// </summary>
        private void t_Elapsed( object sender , System.Timers.ElapsedEventArgs e )
        {
            System.Timers.Timer timer = (System.Timers.Timer)sender;
            timer.Stop();

            System.Threading.Thread thread = (System.Threading.Thread)timer2Thread[ sender ];
            for ( int tidx = 0 ; tidx < threads.Count ; tidx++ )
            {
                System.Threading.Thread t = (System.Threading.Thread)threads[ tidx ];
                if ( thread.Name == t.Name )
                {
                    Logger.SysLog.Error( "SpinningJenny", "Timer", "Job timed-out. Killing SpinningJenny thread." ) ;
                    t = new System.Threading.Thread( new System.Threading.ThreadStart( WorkerDaemon ) ) ;
                    t.IsBackground = thread.IsBackground ;
                    t.Name = thread.Name ;
                    // The replacement is created before the old thread is aborted, so the pool
                    // keeps its size. Abort raises ThreadAbortException inside the running task.
                    thread.Abort() ;
                    timer2Thread.Remove( sender );
                    timer.Dispose();
                    t.Start();
                    threads[ tidx ] = t;
                    return ;
                }
            }
        }
	}
}
