/*
 * Writes log messages to the console and, once OpenFile has created a disk logger, to that ILogger
 * as well. A lazily built static SysLog instance logs to ApplicationLogName, and every Logger
 * registers itself in a static list until Dispose removes it. Each instance also owns a table of
 * StringLogger sub-logs reached by random integer handles from StartLog. EndLog copies a sub-log
 * into the main log when it recorded an error or left a Begin unmatched.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Dependencies;
using System.IO;

using Mirilix.Core.Logger;

namespace Mirilix.Converters
{
     public class Logger
     {
          private static Logger m_oSysLog;
          /// <summary>
          /// Created on first access with double-checked locking on sync, so ApplicationLogName and
          /// ApplicationName must be set before that first access to take effect.
          /// </summary>
          public static Logger SysLog
          {
               get
               {
                    if (m_oSysLog == null)
                    {
                         lock (sync)
                         {
                              if(m_oSysLog == null)
                                   m_oSysLog = new Logger(ApplicationLogName, ApplicationName);
                         }
                    }
                    return m_oSysLog;
               }
          }

	     /// <summary>
	     /// Routes the message through "{0}" so that braces inside it are not read as format items.
	     /// </summary>
	     public void WriteLine(string message) { WriteLine("{0}", message); }
	     public void WriteLine(string format, params object[] args)
	     {
		     string message = String.Format(format, args);
		     Console.WriteLine(message);
		     if (_log != null)
			     _log.Log(message);
	     }

          private static List<Logger> loggerList = new List<Logger>();
          private static object sync = new object();

          public static string ApplicationLogName = "Server.log";
          public static string ApplicationName = "Mirilix Q";
          public static string SerialNumber = "";

          private void _Log(string location, string message)
          {
               Console.WriteLine(String.Format("{0}:{1}", location, message));

               if (_log != null)
                    _log.Log(location, message);
          }
          private void _Debug(string location, string message)
          {
               Console.WriteLine(String.Format("{0}:{1}", location, message));

               if (_log != null)
                    _log.Debug(location, message);
          }
          /// <summary>
          /// This exception overload of _Debug records through Err on the disk log, the same as
          /// _Err.
          /// </summary>
          private void _Debug(string location, string message, Exception e)
          {
               Console.WriteLine(String.Format("{0}:{1}\r\n{2}", location, message, e));

               if (_log != null)
                    _log.Err(location, message, e);
          }
          private void _Err(string location, string message, Exception e)
          {
               Console.WriteLine(String.Format("{0}:{1}\r\n{2}", location, message, e));

               if (_log != null)
                    _log.Err(location, message, e);
          }
          Dictionary<Int32,StringLogger> loggerQueues;
          Random rnd;

          /// <summary>
          /// Every instance is added to the static loggerList until it is disposed.
          /// </summary>
          public Logger()
          {
               loggerQueues = new Dictionary<Int32,StringLogger>();

               // Seeded from the tick count truncated to int; it only supplies sub-log handles.
               rnd = new Random((int)DateTime.Now.Ticks);
          
               lock (loggerList)
               {
                    loggerList.Add(this);
               }
          }

          /// <summary>
          /// Opens the application log from the shared log folder in an external process if the
          /// file exists. Disposing the Process object at the end of the block does not stop the
          /// started program.
          /// </summary>
          public void Show()
          {
               String filePath = System.IO.Path.Combine(UtilitiesFactory.Worker.LogFolder, ApplicationLogName);

               if (System.IO.File.Exists(filePath))
               {
                    using System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.FileName = "notepad.exe";
                    p.StartInfo.Arguments = filePath;
                    p.Start();
               }
          }

          /// <summary>
          /// The keys are copied first because EndLog removes entries from the dictionary. EndLog
          /// takes the same lock again, which is allowed on the owning thread.
          /// </summary>
          public void Dispose()
          {
               lock (loggerQueues)
               {
                    List<Int32> keys = new List<Int32>(loggerQueues.Keys);

                    for (int i = 0; i < keys.Count; i++)
                    {
                         EndLog(keys[i]);
                    }
                    loggerQueues.Clear();

                    if (_log != null)
                    {
                         _log.Close();
                         _log = null;
                    }
               }
               lock (loggerList)
               {
                    loggerList.Remove(this);
               }
          }
          
          /// <summary>
          /// Chains to the parameterless constructor for registration, then opens the disk log.
          /// </summary>
          public Logger(string fileName, string applicationName) : this()
          {
               OpenFile(fileName, applicationName);
     }
          
          /// <summary>
          /// Returns a random non-negative handle not yet in use. Random.Next never returns a
          /// negative number, so the -1 from the guard cannot clash with a real handle.
          /// </summary>
          public int StartLog(string name)
          {
		     Int32 keyCode;

                    lock (loggerQueues)
                    {
				//Preventing this from falling into an endless loop of generating and checking existance of hashcodes will crashing.
				if (loggerQueues.Count >= int.MaxValue)
				{
					SysLog.Error("Logger", "StartLog", "Ran out of integers to give as handles");
					return -1;
				}

				do
				{
					keyCode = rnd.Next();
				} while (loggerQueues.ContainsKey(keyCode));

				StringLogger subLogger = new StringLogger(name);

				loggerQueues.Add( keyCode, subLogger );
			}
			return keyCode;
		}

          ILogger _log;

          /// <summary>
          /// Creates a new DiskLogger and hands it to the shared OpenLog with the file and
          /// application names, replacing the previous _log.
          /// </summary>
          public void OpenFile(String filename, String applicationName)
          {
               _log = new DiskLogger();

               UtilitiesFactory.Worker.OpenLog(_log, filename, applicationName, false);
          }

          public ILogger Log
          {
               get { return _log; }
          }

          /// <summary>
          /// An unknown handle is ignored. The sub-log's full text is copied to the main log only
          /// when it recorded an error or has unmatched Begin calls; the ending line is written
          /// either way.
          /// </summary>
          public void EndLog(Int32 handle)
          {
               lock (loggerQueues)
               {
                    if (!loggerQueues.ContainsKey(handle))
                         return;

                    StringLogger sl = loggerQueues[handle];
                    if (sl.Errored || !sl.Finished)
                         _Log("Logger.EndLog", sl.ToString());

                    _Log("endlog", "endingSubLog " + sl.Name);
                    loggerQueues.Remove(handle);
               }
          }

          public void Error(String className, String functionName, String message)
          {
               _Log(className + "." + functionName, message);
          }

          /// <summary>
          /// Logs the exception with an empty message under ClassName.FunctionName.
          /// </summary>
          public void Error(String className, String functionName, Exception thrownException)
          {
               _Err(className + "." + functionName, "", thrownException);
          }

          public void Debug(String className, String functionName, String message)
          {
               _Debug(className + "." + functionName, message);
          }

          public void Debug(String className, String functionName, Exception thrownException)
          {
               _Debug(className + "." + functionName, "", thrownException);
          }

          /// <summary>
          /// Info and the message overload of Error both go through _Log, so they produce the same
          /// output.
          /// </summary>
          public void Info(String className, String functionName, String message)
          {
               _Log(className + "." + functionName, message);
          }

          /// <summary>
          /// The handle must be a boxed Int32 from StartLog: another type throws
          /// InvalidCastException, and an unknown handle throws KeyNotFoundException.
          /// </summary>
          public StringLogger GetLog(Object handle)
          {
               lock (loggerQueues)
               {
                    return loggerQueues[(Int32)handle];
               }
          }

          public StringLogger this[Object index]
          {
               get
               {
                    return GetLog(index);
               }
          }
     }
}
