using System;
using System.Threading;
using System.Collections;

namespace Mirilix.Hydra.Collections
{
	/// <summary>
	/// An encapsulation class that calls any given method on its own thread.
	/// </summary>
	internal class InvokableThreadClass
	{
		/// <summary>
		/// A single worker thread runs every queued call. It is a background thread, so it does not
		/// keep the process alive.
		/// </summary>
		private Thread encapsulationThread;
		private string name;
		/// <summary>
		/// Pending jobs are queued here. The daemon always takes index 0, so calls run in the order
		/// they were submitted.
		/// </summary>
		private ArrayList invokeList = new ArrayList();
		/// <summary>
		/// Results and exceptions are stored under the job's random key, so each waiting caller
		/// collects only its own outcome.
		/// </summary>
		private Hashtable returnValues = new Hashtable();
		private Hashtable exceptionValues = new Hashtable();
		private Random randKeyGen = new Random((int)DateTime.Now.Ticks);

		public InvokableThreadClass(string name)
		{
			init(name);
		}

		private void init()
		{
			init(name);
		}

		/// <summary>
		/// Prepares this object to start calling methods on a different thread.
		/// </summary>
		private void init(string name)
		{
			this.name = name;

			encapsulationThread = new Thread(new ThreadStart(InvokeDaemon));
			encapsulationThread.Name = "InvokableThreadClass._" + name;
			encapsulationThread.IsBackground = true;
			encapsulationThread.Start();
		}

		/// <summary>
		/// Class to store information about the methods that will be called and their parameters.
		/// </summary>
		private class invokeJob
		{
			public InvokeDelegate function;
			public object[] parameters;
			public int key;

			public invokeJob(InvokeDelegate pFunc, object[] pParams, int pKey)
			{
				function = pFunc;
				parameters = pParams;
				key = pKey;
			}
		}

		private readonly Object objLock = new Object();

		/// <summary>
		/// Schedules a method to be called on the background thread.
		/// </summary>
		/// <param name="function">Function to be called.</param>
		/// <param name="parameters">Parameters to pass to the method. </param>
		internal object Invoke(InvokeDelegate function, params object[] parameters)
		{
			System.Exception exception; object returnValue;

			int key;
			invokeJob job;

			// Monitor.Wait releases objLock while waiting, which lets the daemon take the lock,
			// run the job and post the result.
			lock (this.objLock)
			{
				do
				{
					key = randKeyGen.Next();
				} while (returnValues[key] != null && exceptionValues[key] != null);

				// Add the job to the execute queue
				job = new invokeJob(function, parameters, key);
				invokeList.Add(job);

				// Notify the other thread there is a new job.
				Monitor.PulseAll(this.objLock);

				// Now wait on the other thread to finish the job
				do
				{
					// Wait until the job is done.
					try { Monitor.Wait(this.objLock); } 
					catch (ThreadAbortException) 
					{ 
						// If the waiting thread is aborted, its job is dropped and the worker is
						// replaced by a fresh thread with the same name.
						this.invokeList.Remove(job);
						this.encapsulationThread.Abort();

						this.init();
					}
				} while (!returnValues.ContainsKey(key) && !exceptionValues.ContainsKey(key));

				// A null result is still stored under its key, so ContainsKey rather than a null
				// check detects completion.
				if (returnValues.ContainsKey(key))
				{
					returnValue = returnValues[key];
					returnValues.Remove(key);
				}
				else { returnValue = null; }

				if (exceptionValues.ContainsKey(key))
				{
					exception = (System.Exception) exceptionValues[key];
					exceptionValues.Remove(key);
					// Throwing the stored exception object again replaces its stack trace with
					// this point.
					throw exception;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// The main invocation method.
		/// </summary>
		private void InvokeDaemon()
		{
			invokeJob job = null;
			object returnValue = null;
			System.Exception exception = null;

			while (true)
			{
				try
				{
					// Wait until the next job to execute.
					lock (this.objLock)
					{
						while (invokeList.Count == 0)
						{
							// Wait until a job is ready to be executed.
							Monitor.Wait(this.objLock);
						}

						// Dequeue the job.
						job = (invokeJob)invokeList[0];
						invokeList.RemoveAt(0);
					}

					// Process the job.
					try
					{
						// An exception from the call is captured and handed back to the caller
						// instead of ending the loop.
						returnValue = job.function(job.parameters);
					} catch(System.Exception e) { exception = e; }

					// Process the return values.
					lock (this.objLock)
					{
						if (exception != null)
						{ exceptionValues.Add(job.key, exception); }
						else
						{ returnValues.Add(job.key, returnValue); }

						// These are cleared so the next job cannot pick up an earlier result or
						// exception.
						returnValue = null;
						job = null;
						exception = null;

						// Tell the waiting threads the job is done.
						Monitor.PulseAll(this.objLock);
					}
				}
				catch (System.Exception systemException)
				{
					// Any other failure is logged and the loop continues, so the worker thread
					// keeps running.
					Logger.SysLog.Error("INVOKABLE_THREAD_CLASS", "BACKGROUND_THREAD_FAILED", systemException);
				}
			}
		}
	}
	
}
