using System;
using System.IO;
using System.Collections.Generic;
using Mirilix.Utilities;

namespace Mirilix.Hydra
{
	/// <summary>
	/// The Logger class is a simple wrapper around the Mirilix.Utilities.Lager logging utility
	/// with a few extra features, such as static strings for log levels, to help with typing
	/// and a few ease of life functions.
	/// </summary>
	public class Logger
	{
		/// <summary>
		/// Every Logger constructed registers here, under a lock on this list, so instances stay
		/// reachable through the static list until they are disposed.
		/// </summary>
		private static List<Logger> loggerList = new List<Logger>();
		private static Object sync = new Object();
		private static Logger m_oSysLog;

		#region Singleton Stuff

		public static Logger SysLog
		{
			get
			{
				// This is double-checked locking. The outer test skips the lock once the system
				// log exists, and the inner test stops two racing threads from each creating one.
				if (m_oSysLog == null)
				{
					lock (sync)
					{
						if (m_oSysLog == null)
							m_oSysLog = new Logger("syslog.log");
					}
				}
				return m_oSysLog;
			}
		}
		/// <summary>
		/// Every public write goes to the console and to the file, so console output mirrors the
		/// file line for line.
		/// </summary>
		private void _Log(string location, string message)
		{
			System.Console.WriteLine(location + "|" + message);
			m_oLager.Log(location, message);
		}
		private void _Debug(string location, string message)
		{
			System.Console.WriteLine(location + "|" + message);
			m_oLager.Debug(location, message);
		}
		/// <summary>
		/// The exception overload of Debug writes through Err, not Debug, so exceptions logged as
		/// debug land in the file at error level.
		/// </summary>
		private void _Debug(string location, string message, Exception e)
		{
			System.Console.WriteLine(location + "|" + message + "||" + e);
			m_oLager.Err(location, message, e);
		}
		private void _Err(string location, string message, Exception e)
		{
			System.Console.WriteLine(location + "|" + message + "||" + e);
			m_oLager.Err(location, message, e);
		}
		#endregion
		#region Instance Stuff
		/// <summary>
		/// This is where we keep track of all the logging threads.
		/// </summary>
        private Dictionary<int, StringLogger> loggerQueues = new Dictionary<int, StringLogger>();

        /// <summary>
        /// The seed comes from the clock, so handles differ between runs. Only the uniqueness check
        /// in StartLog keeps them distinct, and the Random instance is only used while loggerQueues
        /// is locked.
        /// </summary>
        private Random rnd = new Random((int)DateTime.Now.Ticks);

		/// <summary>
		/// Creates a new instance of Logger
		/// </summary>
		public Logger()
		{
			// The shared list is not thread-safe, so adding to it takes this lock.
			lock (loggerList)
				loggerList.Add(this);
		}

		public void View()
		{
		}


		public void Show(string file)
		{
			m_oLager.Show(file);
		}
		
		public void Dispose()
		{
			// close all open loggers:
			lock (loggerQueues)
			{
				// EndLog removes entries from loggerQueues, so the keys are copied first so that
				// the dictionary is not changed while it is enumerated. EndLog takes the same lock
				// again, which is allowed because Monitor locks are re-entrant on the same thread.
				List<int> keys = new List<int>(loggerQueues.Keys);
				for (int i = 0; i < keys.Count; ++i)
					EndLog(keys[i]);
                keys.Clear();
			}
			lock (loggerList)
				loggerList.Remove(this);
			if (m_oLager != null)
				m_oLager.Close();
		}

		#endregion

		#region File Interface
		/// <summary>
		/// Creates a new instance of Logger.
		/// </summary>
		/// <param name="fileName">The log file name. The log will talk to {fileName}</param>
		public Logger(string fileName) : this()
		{
			OpenFile(fileName);
		}

		/// <summary>
		/// This tells the log to start a secondary logging line. This is valuable in cases where you
		/// want to perform multiple potentially mutually-exclusive handling functions that
		/// you want to log but don't want to slow down the application by writing to disk for
		/// each person handled, it will also be impossible to read; however, by using
		/// secondary logs you can put in hundreds of thousands of logging lines, by just logging to a secondary 
		/// queue, and only if the chain fails you write to log. 
		/// </summary>
		/// <param name="name">The high level name of the action you're about to perform.</param>
		/// <returns>The queue handle to use to access logging for that secondary queue.</returns>
		public int StartLog(string name)
		{
            int handle;

			lock (loggerQueues)
			{
                // someone broke us!
                if (loggerQueues.Count >= int.MaxValue)
                {
                    // A return value of -1 marks failure. Other handles come from Random.Next,
                    // which never returns a negative value.
                    SysLog.Error("Logger", "StartLog", "There are more than int.MaxValue loggers???");
                    return -1;
                }

                // Draw until the handle is unused, so two open secondary logs can never share a
                // handle. Handle 0 is a valid result.
                do
                {
                    handle = rnd.Next();
                }while(loggerQueues.ContainsKey(handle));

                StringLogger sWriter = new StringLogger(name);
                loggerQueues.Add(handle, sWriter);

	            // Only the start of the log is written at once. Its buffered lines wait until
	            // EndLog.
	            _Log("StartLog", "Starting secondary log: " + name);
			}
			return handle;
		}

		/// <summary>
		/// This function creates a Mirilix Utility Lager object ot handle to output raw logging directly in serial.
		/// </summary>
		/// <param name="filename">The name of the file to open</param>
		/// <returns>Returns true if the file could be opened with read/write access.</returns>
		public bool OpenFile(string filename)
		{
			// The file is opened in "overwrite" mode, and any Lager from an earlier OpenFile call
			// on this instance is replaced.
			m_oLager = new Mirilix.Utilities.Lager();
			m_oLager.Open(filename, "overwrite", "");
			return true;
		}

		/// <summary>
		/// This accesses the open Lager object with our encapsulated logging strings.
		/// </summary>
		public object Lager
		{
			get
			{
				return m_oLager;
			}
		}

		/// <summary>
		/// This function ends the secondary logging line and prints out the results all at once to the log. 
		/// The string is printed in full, so if there is a major issue in the middle of the process it will be encapsulated.
		/// </summary>
		/// <param name="handle">The handle to use for accessing the secondary logging queues.</param>
		public void EndLog(int handle)
		{
			lock (loggerQueues)
			{
				// An unknown or already ended handle is ignored, so calling EndLog twice, or after
				// Dispose, does nothing.
				if (!loggerQueues.ContainsKey(handle))
					return;

				StringLogger sWriter = loggerQueues[handle];
				// The buffered text reaches the file only when an error was recorded or a Begin
				// was left without its End. Logs that finish cleanly write only the closing line
				// below.
				if (sWriter.Errored || !sWriter.Finished)
				{
					_Log("EndLog", sWriter.ToString());
				}
				_Log("EndLog", "Ending log: " + sWriter.Name);

				// The entry is removed after its text is flushed, so the handle becomes invalid
				// for GetLog.
				loggerQueues.Remove(handle);
			}
		}
        #endregion
		#region Logging Functions
		/// <summary>
		/// Logs an error to the serial log.
		/// </summary>
		/// <param name="className">The calling class. May be blank.</param>
		/// <param name="functionName">The function name. May be blank.</param>
		/// <param name="message">The error message.</param>
		public void Error(string className, string functionName, string message)
		{
			_Log(className + ":" + functionName, message);
		}

		/// <summary>
		/// Logs an error to the serial log.
		/// </summary>
		/// <param name="className">The calling class. May be blank.</param>
		/// <param name="functionName">The function name. May be blank.</param>
		/// <param name="thrownException">The exception that was thrown.</param>
		public void Error(string className, string functionName, Exception thrownException)
		{
			_Err(className + ":" + functionName, "", thrownException);
		}

		/// <summary>
		/// Logs a debug string to the serial log.
		/// </summary>
		/// <param name="className">The calling class. May be blank.</param>
		/// <param name="functionName">The function name. May be blank.</param>
		/// <param name="message">The debug message.</param>
		public void Debug(string className, string functionName, string message)
		{
			_Debug(className + ":" + functionName, message);
		}

		/// <summary>
		/// Logs an exception to the serial log.
		/// </summary>
		/// <param name="className">The calling class. May be blank.</param>
		/// <param name="functionName">The function name. May be blank.</param>
		/// <param name="thrownException">The exception that was thrown.</param>
		public void Debug(string className, string functionName, Exception thrownException)
		{
			_Debug(className + ":" + functionName, "", thrownException);
		}

		/// <summary>
		/// Logs a high level log message to the serial log.
		/// </summary>
		/// <param name="className">The calling class. May be blank.</param>
		/// <param name="functionName">The function name. May be blank.</param>
		/// <param name="message">The message to log.</param>
		public void Log(string className, string functionName, string message)
		{
			_Log(className + ":" + functionName, message);
		}

		/// <summary>
		/// Gets a StringLogger from the my instance 
		/// </summary>
		/// <param name="handle">The handle to retrieve.</param>
		/// <returns>The StringLogger assocatiated with the handle.</returns>
		public StringLogger GetLog(object handle)
		{
            StringLogger sWriter;

			lock (loggerQueues)
			{
				// An unknown handle throws KeyNotFoundException, and a handle that is not a boxed
				// int throws InvalidCastException.
				sWriter = loggerQueues[(int)handle];
			}
			return sWriter;
		}

		/// <summary>
		/// Gets a StringLogger from the my instance 
		/// </summary>
		/// <param name="index">The handle to retreive as an object type, for use with the C# indexing "[object]" interface</param>
		/// <returns>The StringLogger assocatiated with the handle.</returns>
		public StringLogger this[object index]
		{
			get
			{
                return GetLog(index);
			}
		}
		#endregion

		#region Member Variables
		/// <summary>
		/// The underlying utility logger.
		/// </summary>
		private Mirilix.Utilities.Lager m_oLager;
		#endregion


	}
}
