using System;
using System.Collections.Generic;
using System.Threading;

namespace Mirilix.Utilities.Server
{
	/// <summary>
	/// The ThreadCommandProcessor enables you to dispatch commands to a single thread for processing.
	/// You can specify whether commands are executed on that thread or directly on the calling thread.
	/// </summary>
	/// <remarks>
	/// To Use:
	/// 1 Create one instance
	/// 2 Call Initialize with desired thread characteristices
	/// 3 Call RegisterCommand for each command the thread will handle
	/// 4 Source code calls Execute as needed to execute the commands on the thread
	/// 5 To shut down, call Close.  Recommend closing thread as part of application finalization.
	/// 6 Register the commands all at once rather than as you go
	/// </remarks>
	public class ThreadCommandProcessor
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ThreadCommandProcessor class.
		/// </summary>
		public ThreadCommandProcessor()
		{
			// The processor starts in the running state, but nothing is executed until Initialize
			// starts the worker thread.
			keepRunning = true;
			handlerMap = new Dictionary<string, TCPCommandHandler>();
			returnObject = null;
			resetEvent = new ManualResetEvent( false );
			runCompleteEvent = new ManualResetEvent( false );
			callDirectly = false;
		}

		#endregion


		#region Public Method Definitions

		/// <summary>
		/// Register a command by supplying the delegate used to handle the command. 
		/// </summary>
		/// <param name="pCommand"></param>
		/// <param name="pHandler"></param>
		public void RegisterCommand( string pCommand, TCPCommandHandler pHandler )
		{
			handlerMap[pCommand] = pHandler;
		}


		/// <summary>
		/// Remove all registered commands 
		/// </summary>
		/// <remarks>
		/// Use this if you are going to re-write the command map
		/// </remarks>
		public void CommandsClear()
		{
			handlerMap.Clear();
		}


		/// <summary>
		/// Have the calling thread execute the command directly
		/// </summary>
		/// <remarks>
		/// Turning this flag to true basically turns the "ThreadCommandProcessor" into a singleton thread-safe command processor
		/// </remarks>
		public bool CallDirectly
		{
			get { return callDirectly; }
			set { callDirectly = value; }
		}


		/// <summary>
		/// Execute the specified command, synchronously, on the command processing thread.
		/// </summary>
		/// <param name="pCommand">Name of command to execute</param>
		/// <param name="pParameters">parameters for the command executor</param>
		/// <returns>Returns the results of the chosen command... if all goes well</returns>
		/// <remarks>
		/// This call will not return until the command executor finishes
		/// </remarks>
		public object Execute( string pCommand, params object[] pParameters)
		{
			if ( !keepRunning )
			{
				throw new Exception( "Excute called on a ThreadCommandProcessor that has exited." );
			}

			// Per-call state is shared, so one Execute runs at a time.
			lock ( executeLock )
			{
			returnObject = null;		// reset things before kickoff
			handlerException = null;
			currentHandler = null;
			parameterList = null;

			try
			{
				TCPCommandHandler handlerD;

				if ( handlerMap.TryGetValue( pCommand, out handlerD ) )
				{
					// In direct mode the handler runs on the caller's thread and the worker thread
					// is never signalled.
					if ( callDirectly )
					{

						try
						{
							returnObject = handlerD( pParameters );
						}
						catch ( Exception e )
						{
							handlerException = e;
						}

					}	// end if calling thread has to figure out what to do.
					else
					{
						currentHandler = handlerD;
						parameterList = pParameters;

						// signal work availability
						runCompleteEvent.Reset();
						resetEvent.Set();

						// Block the source thread until the command executor thread has finished the job.
						// Note that the command executor also sets an event after the command executor
						// completes.
						runCompleteEvent.WaitOne();
					}
				}
				else
				{
					throw new Exception( String.Format( "ThreadCommandProcessor.Execute has no matching handler for specified command: {0}", pCommand ) );
				}

				if ( handlerException != null )
				{
					// A handler exception is rethrown on the calling thread; throw e resets its
					// stack trace to this point.
					throw handlerException;
				}

				return returnObject;
			}
			finally
			{
				currentHandler = null;
			}
			}
		}


		/// <summary>
		/// Execute the specified command on the command processing thread,
		/// but only if the command processing thread is currently idle.  If the thread is busy,
		/// the command is rejected and we return false.
		/// </summary>
		public bool ExecuteImmediately(string pCommand, out Object pReturn, params Object[] pParameters)
		{
			pReturn = null;

			if( !keepRunning )
			{
				throw new Exception("Excute called on a ThreadCommandProcessor that has exited.");
			}

			// only proceed if the thread is not currently busy
			if ( currentHandler == null && Monitor.TryEnter( executeLock ) )
			{
				try
				{
					pReturn = Execute( pCommand, pParameters );
				}
				finally
				{
					Monitor.Exit( executeLock );
				}

				return true;
			}

			return false;

		} // end ExecuteImmediately


		/// <summary>
		/// Starts the command processing thread
		/// </summary>
		/// <param name="pApartmentState">apartmentState to initialize worker thread to</param>
		public void Initialize(System.Threading.ApartmentState pApartmentState)
		{
			Thread t = new Thread( new ThreadStart( NetworkRoller ) );

			t.SetApartmentState( pApartmentState );

			t.Name = "ThreadCommandProcessor";
			// As a background thread it does not keep the process alive after the foreground
			// threads exit.
			t.IsBackground = true;
			t.Start();
		} // end Initialize

		/// <summary>
		/// Signals the command processing thread to exit.
		/// </summary>
		public void Close()
		{
			keepRunning = false;
			// Wakes the worker so it sees keepRunning false and leaves its loop; the worker
			// releases a caller whose command it has not yet picked up.
			resetEvent.Set();
		}

		/// <summary>
		/// A delegate that implements the TCP Command Handler
		/// </summary>
		/// <param name="pParameters">An array of command processor specific parameters</param>
		/// <returns>Returns the result of the command</returns>
		public delegate object TCPCommandHandler( Object[] pParameters );

		#endregion


		#region Private Method Definitions
		//--------------------------------------------------------------------------

		/// <summary>
		/// The core loop of the internal thread.
		/// </summary>
		private void NetworkRoller()
		{
			while ( keepRunning )
			{
				resetEvent.WaitOne();

				// if an early exit was scheduled, do it!
				if ( !keepRunning )
				{
					runCompleteEvent.Set();
					break;
				}

				// The pending handler runs even if CallDirectly was switched on between signal
				// and wake-up, so runCompleteEvent is always set for the waiting caller.
				if ( currentHandler != null )
				{
					try
					{
						try
						{
							returnObject = currentHandler( parameterList );
						}
						catch ( Exception e )
						{
							handlerException = e;
						}
					}
					finally
					{
						// reset the manual reset event, and tell the source thread we're done.
						resetEvent.Reset();
						runCompleteEvent.Set();
					}
				}
			}
		} // end NetworkRoller


		#endregion


		#region Private Variable Declarations

		/// <summary>
		/// Whether or not the core loop should run
		/// </summary>
		private bool keepRunning;

		/// <summary>
		/// Used by the thread to determine what command has been requested
		/// </summary>
		private Dictionary<String, TCPCommandHandler> handlerMap;

		/// <summary>
		/// The current command handler pending execution on the workthread.
		/// </summary>
		private TCPCommandHandler currentHandler;

		/// <summary>
		/// The parameters that will be passed to the current command handler
		/// </summary>
		private Object[] parameterList;

		/// <summary>
		/// Each command execution returns an object, it is stored here.
		///</summary>
		private Object returnObject;

		/// <summary>
		/// Syncronization object denoting that a command is ready to run.
		/// </summary>
		private ManualResetEvent resetEvent;

		/// <summary>
		/// The synchronization object denoting that an command has completed execution.
		/// </summary>
		private ManualResetEvent runCompleteEvent;

		/// <summary>
		/// The most recent execption generated by a command handler.
		/// </summary>
		private Exception handlerException;

		/// <summary>
		/// Do we call the command handler directly, or should we split off onto another thread for safety reasons?
		/// </summary>
		private bool callDirectly;

		/// <summary>
		/// Held while a command runs, so calls from several threads do not overwrite each other.
		/// </summary>
		private readonly Object executeLock = new Object();

		#endregion

	}
}
