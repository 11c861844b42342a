using System;
using System.Collections.Generic;
using System.Threading;

namespace Mirilix.Windows.Utilities.Server
{
    /*
     * Object to create and manage a thread that can execute commands just like an UI thread used to
     * with commands (actions) and triggers
     * Allows placing logic in another thread to avoid blocking the main UI during Processing
     */
    public class ThreadCommandProcessor
    {
        /// <summary>
        /// Handlers get the parameter array exactly as passed to Execute, and their return value is
        /// handed back to the caller of Execute.
        /// </summary>
        public delegate object TCPCommandHandler(object[] pParameters);

        private bool                                m_bActive;
        private Dictionary<string, TCPCommandHandler>   m_oCommands;
        private TCPCommandHandler                   m_oCurrentCommand;
        private object[]                            m_oCurrentParameters;
        private object                              m_oCurrentRetVal;
        private Exception                           m_oCurrentException;
        /// <summary>
        /// Set by the caller to wake the worker; the worker resets it after each run so the loop
        /// blocks again.
        /// </summary>
        private ManualResetEvent                    m_oExecuteTrigger;
        /// <summary>
        /// Reset by the caller before each run and set by the worker once the return value or
        /// exception is stored.
        /// </summary>
        private ManualResetEvent                    m_oFinishTrigger;
        private bool                                m_bCallDirectly;
        private readonly object                     m_oExecuteLock = new object();

        public ThreadCommandProcessor()
        {
            m_bActive           = true;
            m_oCommands         = new Dictionary<string, TCPCommandHandler>();
            m_oCurrentRetVal    = null;
            m_oExecuteTrigger   = new ManualResetEvent(false);
            m_oFinishTrigger    = new ManualResetEvent(false);
            m_bCallDirectly     = false;
        }

        public void RegisterCommand(string pCommand, TCPCommandHandler pHandler)
        {
            // Registering a name again replaces its handler; names match case-sensitively.
            m_oCommands[pCommand] = pHandler;
        }

        public void CommandsClear()
        {
            m_oCommands.Clear();
        }

        public bool CallDirectly
        {
            get { return m_bCallDirectly; }
            set { m_bCallDirectly = value; }
        }

        /*
         * Runs a command and waits until it completes
         */
        public object Execute(string pCommand, params object[] pParameters)
        {
            if(!m_bActive)
            {
                throw new Exception("Cannot run commands on a closed Command Processor");
            }

            lock(m_oExecuteLock)
            {
            // Clear the previous result so a stale value or exception is never returned.
            m_oCurrentRetVal    = null;
            m_oCurrentException = null;
            m_oCurrentCommand   = null;
            m_oCurrentParameters= null;

            try
            {
                TCPCommandHandler handler;
                if(m_oCommands.TryGetValue(pCommand, out handler) == true)
                {
                    // In direct mode the handler runs on the calling thread and the worker thread
                    // is not signalled.
                    if(m_bCallDirectly == true)
                    {
                        try { m_oCurrentRetVal = handler.Invoke(pParameters); }
                        catch (Exception ex) { m_oCurrentException = ex; }
                    }
                    else
                    {
                        // These must be stored before the execute trigger is set, because the
                        // worker reads them as soon as it wakes.
                        m_oCurrentCommand       = handler;
                        m_oCurrentParameters    = pParameters;

                        // reset the event before triggering
                        m_oFinishTrigger.Reset();

                        // execute the command
                        m_oExecuteTrigger.Set();

                        // wait for it to finish
                        m_oFinishTrigger.WaitOne();
                    }
                }
                else
                {
                    // An unknown name throws here; the finally block still clears the current
                    // command.
                    throw new Exception(String.Format("'{0}' is not a registered command", pCommand));
                }	

                // A handler exception from either path is rethrown on the calling thread.
                if(m_oCurrentException != null)
                {
                    // got back an exception, throw it
                    throw m_oCurrentException;
                }

                return m_oCurrentRetVal;
            }
            finally
            {
                // A null current command marks the processor as idle for ExecuteImmediately.
                m_oCurrentCommand = null;
            }
            }
        }

        /*
         * Attempts to run a command immediately, otherwise returns false
         */
        public bool ExecuteImmediately(string pCommand, out object pReturn, params object[] pParameters)
        {
            pReturn = null;
            if(!m_bActive)
            {
                throw new Exception("Cannot run commands on a closed Command Processor");
            }

            // Returns false while a worker run is in progress or another thread is executing a
            // command.
            if(m_oCurrentCommand != null || !Monitor.TryEnter(m_oExecuteLock))
            {
                // server is busy busy
                return false;
            }

            try { pReturn = Execute(pCommand, pParameters); }
            finally { Monitor.Exit(m_oExecuteLock); }

            return true;
        }

        /*
         * Initializes and starts the thread to run the command processor
         */
        public void Initialize(ApartmentState pApartmentState)
        {
            // create a thread to run the processor on
            Thread oThread = new Thread(new ThreadStart(Thread));
            // The apartment state must be set before Start.
            oThread.SetApartmentState(pApartmentState);
            oThread.Name         = "Command Processor Thread";
            // A background thread does not keep the process alive on exit.
            oThread.IsBackground = true;
            oThread.Start();
        }

        /*
         * Attempts to close and kill the thread
         */
        public void Close()
        {
            // Clear the flag first, then wake the worker so it can see the flag and leave its
            // loop; the worker releases a caller whose command it has not yet picked up.
            m_bActive = false;
            m_oExecuteTrigger.Set();
        }

        /*
         * Thread that blocks while waiting for commands to run. When commands get executed
         * it runs and returns the result to the calling thread
         */
        private void Thread()
        {
            while(m_bActive)
            {
                // wait for command to exec
                m_oExecuteTrigger.WaitOne();
                // Close also sets the execute trigger, so check again after waking.
                if(m_bActive == false)
                {
                    m_oFinishTrigger.Set();
                    break;
                }

                // A pending command runs even if CallDirectly was switched on after it was signalled.
                if(m_oCurrentCommand != null)
                {
                    try { m_oCurrentRetVal = m_oCurrentCommand.Invoke(m_oCurrentParameters); }
                    catch(Exception ex) { m_oCurrentException = ex; }
                    finally
                    {
                        // Reset before releasing the caller so the loop waits for the next command
                        // instead of running this one again.
                        m_oExecuteTrigger.Reset();
                        m_oFinishTrigger.Set();
                    }
                }
            }
        }
    }
}
