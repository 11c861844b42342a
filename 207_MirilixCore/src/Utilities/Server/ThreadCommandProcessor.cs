/*
 * Runs named command handlers either on the calling thread or on one dedicated worker thread whose
 * COM apartment state the caller chooses. Execute serializes callers with m_oExecuteLock and
 * passes the handler, its arguments, its result and any exception through shared fields. It
 * signals the worker with m_oExecuteTrigger and waits on m_oFinishTrigger, then rethrows a
 * captured exception or returns the result. Unless CallDirectly is true, Initialize must run
 * before Execute, because only the worker sets m_oFinishTrigger. Close clears m_bActive and wakes
 * the worker so that it exits.
 */
using Mirilix.Core.Utilities.Interop;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Mirilix.Core.Utilities.Server
{
    /// <summary>
    /// Provides the ability to execute commands on the correct threads
    /// </summary>
    public class ThreadCommandProcessor
    {
        private Boolean m_bActive = true;

        /// <summary>
        /// Handler table keyed by command name with the default case-sensitive string comparison.
        /// </summary>
        private Dictionary<String, TCPCommandHandler> m_oCommands = new Dictionary<String, TCPCommandHandler>();
        /// <summary>
        /// Non-null only while a command is handed to the worker or running directly.
        /// ExecuteImmediately reads it to detect a command in progress.
        /// </summary>
        private TCPCommandHandler m_oCurrentCommand;
        private Object[] m_oCurrentParameters;
        private Object m_oCurrentRetVal = null;
        private Exception m_oCurrentException;
        private ManualResetEvent m_oExecuteTrigger = new ManualResetEvent(false);
        private ManualResetEvent m_oFinishTrigger = new ManualResetEvent(false);

        private Boolean m_bCallDirectly = false;
        private readonly Object m_oExecuteLock = new Object();

        public delegate Object TCPCommandHandler(
            Object[] pParameters);

        public void RegisterCommand(
            String pCommand,
            TCPCommandHandler pHandler)
        {
            // The indexer replaces any handler already registered under the same name instead of
            // throwing.
            m_oCommands[pCommand] = pHandler;
        }

        public void CommandsClear()
        {
            m_oCommands.Clear();
        }

        /// <summary>
        /// When true, Execute runs the handler on the calling thread while holding the lock, and
        /// the worker thread is bypassed.
        /// </summary>
        public Boolean CallDirectly
        {
            get
            {
                return m_bCallDirectly;
            }
            set
            {
                m_bCallDirectly = value;
            }
        }

        public Object Execute(
            String pCommand,
            params Object[] pParameters)
        {
            // Checked before taking the lock, so a caller already waiting on the lock when Close
            // runs still gets through this check.
            if (m_bActive == false)
            {
                throw new Exception("Cannot run commands on a closed Command Processor");
            }

            lock (m_oExecuteLock)
            {
            // All shared slots are cleared so that a previous call's result or exception cannot
            // leak into this one.
            m_oCurrentRetVal = null;
            m_oCurrentException = null;
            m_oCurrentCommand = null;
            m_oCurrentParameters = null;

            try
            {
                TCPCommandHandler oCommand;
                if (m_oCommands.TryGetValue(
                    pCommand,
                    out oCommand))
                {
                    // Should we run the command directly vs on a separate thread?
                    if (m_bCallDirectly)
                    {
                        try
                        {
                            m_oCurrentRetVal = oCommand(
                                pParameters);
                        }
                        catch (Exception oException)
                        {
                            m_oCurrentException = oException;
                        }
                    }
                    else
                    {
                        m_oCurrentCommand = oCommand;
                        m_oCurrentParameters = pParameters;
                        // The finish event is reset before the execute event is set, so a signal
                        // left over from an earlier command cannot release this wait early.
                        m_oFinishTrigger.Reset();
                        m_oExecuteTrigger.Set();
                        m_oFinishTrigger.WaitOne();
                    }
                }
                else
                {
                    // The finally block below still clears m_oCurrentCommand when this throws.
                    throw new Exception(String.Format(
                        "'{0}' is not a registered command",
                        pCommand));
                }

                // Both paths land here, so a handler exception surfaces on the calling thread in
                // either mode.
                if (m_oCurrentException != null)
                {
                    throw m_oCurrentException;
                }

                return m_oCurrentRetVal;
            }
            finally
            {
                m_oCurrentCommand = null;
            }
            }
        }

        /// <summary>
        /// Returns false without running anything when a command is in progress or another thread
        /// holds the lock. Otherwise it runs Execute while already holding the lock; Monitor locks
        /// are reentrant, so the nested lock inside Execute succeeds. If Execute throws, the lock
        /// is released, the exception propagates and pReturn stays null.
        /// </summary>
        public Boolean ExecuteImmediately(
            String pCommand,
            out Object pReturn,
            params Object[] pParameters)
        {
            pReturn = null;

            if (m_bActive == false)
            {
                throw new Exception("Cannot run commands on a closed Command Processor");
            }

            if (m_oCurrentCommand != null || !Monitor.TryEnter(m_oExecuteLock))
            {
                return false;
            }

            try
            {
                pReturn = Execute(
                    pCommand,
                    pParameters);
            }
            finally
            {
                Monitor.Exit(m_oExecuteLock);
            }
            return true;
        }

        public void Initialize(
            ApartmentState pApartmentState)
        {
            // Passes the private method named Thread as the thread start.
            Thread oThread = new Thread(Thread);
            // The apartment state has to be set before Start; afterwards it can no longer be
            // changed.
            oThread.SetApartmentState(pApartmentState);
            oThread.Name = "Command Processor Thread";
            oThread.IsBackground = true; // Don't let this thread keep us running
            oThread.Start();
        }

        public void Close()
        {
            m_bActive = false;
            // Wakes the worker so it sees the inactive flag and leaves its loop; the worker
            // releases a caller whose command it has not yet picked up.
            m_oExecuteTrigger.Set();
        }

        /// <summary>
        /// Worker loop. It blocks until Execute or Close sets the execute event. After Close, it
        /// sets the finish event so that a caller waiting in Execute is released, and then leaves.
        /// </summary>
        private void Thread()
        {
            while (m_bActive == true)
            {
                m_oExecuteTrigger.WaitOne();
                if(m_bActive == false)
                {
                    m_oFinishTrigger.Set();
                    break;
                }

                // A pending command runs even if CallDirectly was switched on after it was signalled
                if (m_oCurrentCommand != null)
                {
                    try
                    {
                        m_oCurrentRetVal = m_oCurrentCommand(
                            m_oCurrentParameters);
                    }
                    catch (Exception oException)
                    {
                        m_oCurrentException = oException;
                    }
                    finally
                    {
                        // Resetting the execute event before signalling finish makes the next
                        // WaitOne block until the next command is handed over.
                        m_oExecuteTrigger.Reset();
                        m_oFinishTrigger.Set();
                    }
                }
            }
        }
    }
}
