using System;
using System.Threading;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// This class removes the thread safety requirements for the JavaScript Context's. This is 
    /// class is a singleton and must be called upon when any JS code is ran as well as initialzing
    /// the JavaScriptContext itself.
    /// </summary>
    class JavaScriptContextThreadMonitor
    {
        /// <summary>
        /// Singleton reference of this class.
        /// </summary>
        private static JavaScriptContextThreadMonitor JSContextThreadMonitor;
        /// <summary>
        /// Lock to protect the creation of the singleton
        /// </summary>
        private static object JSContextThreadMonitorLock = new object();
        /// <summary>
        /// Lock shared by the command loop and the calling thread
        /// </summary>
        private object _jsCommandLoopLock;
        /// <summary>
        /// Lock to protect the Command Execution Lock
        /// </summary>
        private object _jsCommandLock;
        /// <summary>
        /// Background thread that executes the queued JavaScript commands. It is created
        /// by whichever thread first creates the Singleton.
        /// </summary>
        private Thread _monitorThread;
        /// <summary>
        /// Monitor bool to indicate whether or not the command loop started or not.
        /// </summary>
        private bool _jsLoopStarted;
        /// <summary>
        /// Reference to the command being executed in the thread
        /// </summary>
        private Func<bool> _jsCommand;
        /// <summary>
        /// Return data for the execution
        /// </summary>
        private bool _jsCommandResult;

        #region Public Methods
        /// <summary>
        /// Callable public method that allows the calling thread to add a command to command
        /// queue represented by the _jsCommand member variable. Use this command to do
        /// JavaScriptContext functions that need to be done thread safely.
        /// </summary>
        /// <param name="pCommand">The command to be executed by the JavaScriptContextThreadMonitor</param>
        public static bool CommandExec(Func<bool> pCommand, int pTimeOut = -1)
        {
            // The lock only guards creation of the single instance. The timeout given on the first
            // call is the one the loop keeps.
            lock (JSContextThreadMonitorLock)
            {
                if (JSContextThreadMonitor == null)
                {
                    JSContextThreadMonitor = new JavaScriptContextThreadMonitor(pTimeOut);
                }
            }

            return JSContextThreadMonitor.CommandExecute(pCommand);
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// Default constructor. Run Thread creation.
        /// </summary>
        private JavaScriptContextThreadMonitor(int pTimeOut)
        {
            _jsCommandLock = new object();
            _jsCommandLoopLock = new object();
            _jsLoopStarted = false;
            InitializeThreadMonitor(pTimeOut);
        }
        /// <summary>
        /// Checks to see if the monitoring thread exists, if not creates it, 
        /// else use the thread thats defined to monitor the JavaScript code.
        /// </summary>
        private void InitializeThreadMonitor(int pTimeOut)
        {
            if (_monitorThread == null)
            {
                _monitorThread =
                    new Thread(() => { ExecutionLoop(pTimeOut); });
                _monitorThread.IsBackground = true;
                _monitorThread.Start();

                // Waits until the loop holds the loop lock. Otherwise a command's Pulse could be
                // sent before the loop is waiting and be lost.
                while (!_jsLoopStarted) { Thread.Sleep(25); }
            }
        }
        /// <summary>
        /// This command allows for there to be a command with return data. The wait and pulse
        /// calls allow for the worker thread and the command exec thread to wait on each other
        /// for the data since all methods are not thread safe.
        /// </summary>
        /// <param name="pCommand">Command to be executed in the thread safe way</param>
        /// <returns>Return data of the command</returns>
        private bool CommandExecute(Func<bool> pCommand)
        {
            // Only one caller at a time may hand over a command, because the command and its
            // result live in shared fields.
            lock (_jsCommandLock)
            {
                try
                {
                    //Lock the loop
                    Monitor.Enter(_jsCommandLoopLock);

                    _jsCommand = pCommand;

                    Monitor.Pulse(_jsCommandLoopLock); //Notify the loop that there is a command
                    // Wait releases the loop lock so the loop thread can run the command. That
                    // thread pulses back once the result is set.
                    Monitor.Wait(_jsCommandLoopLock);  //Wait till that command is done
                    return _jsCommandResult;
                }
                finally
                {
                    Monitor.Exit(_jsCommandLoopLock);
                }
            }
        }
        /// <summary>
        /// While no one is asking for anything it tells the thread to wait. While
        /// there is some command queued it executes the command or if something went
        /// wrong it reports the error to the logger. This function locks
        /// the monitor of the loop lock so that the CommandExecute can lock the while
        /// loop and wait until the command is complete to get the result.
        /// </summary>
        private void ExecutionLoop(int pTimeOut)
        {
            try
            {
                Monitor.Enter(_jsCommandLoopLock);

                _jsLoopStarted = true;

                // The command lock is never cleared, so this loop runs for the life of the process
                // on its background thread.
                while (_jsCommandLock != null)
                {
                    if (_jsCommand != null)
                    {
                        try
                        {
                            // The command runs on this thread while the caller waits, so all
                            // engine work happens on one thread.
                            _jsCommandResult = _jsCommand();
                        }
                        catch (Exception e)
                        {
                            _jsCommandResult = false;
                            Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker
                                .GetLogger()?.Log(e.Message);
                        }
                    }

                    _jsCommand = null; //Remove Command

                    Monitor.Pulse(_jsCommandLoopLock); //Notify the loop for sent the data back.
                    //Wait for the next command
                    Monitor.Wait(_jsCommandLoopLock, pTimeOut); 
                }
            }
            finally
            {
                Monitor.Exit(_jsCommandLoopLock);
            }
        }
        #endregion
    }
}
