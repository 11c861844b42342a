/*
 * Starts external programs and runs a background thread that asks long-running ones to close and
 * then kills them. StartHelper waits up to three seconds for the shared list to empty, starts the
 * process and adds it to the list under its lock. About every 50 ms the daemon walks the list. An
 * adult past a minute is asked to close and becomes elderly, an elderly one past half a minute is
 * killed and marked dying, a dying one becomes dead once exited, and dead ones are removed.
 * Dispose aborts the daemon, which then kills every process still listed.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Threading;
using Mirilix.Configuration;

namespace Mirilix.Hydra.Conversion.MimeConversion
{
    class ProcessHandler
    {
        /// <summary>
        /// Created and started in the constructor; Dispose is the only member that stops it.
        /// </summary>
        private Thread m_oProcessKiller;

        /// <summary>
        /// Shared by callers of StartHelper and the daemon thread, and both lock on this object
        /// around adds, removals and Monitor calls.
        /// </summary>
        BBProcessList processList;
        public int Count { get { return processList.Count; } }

        public void Dispose()
        {
            // Abort raises ThreadAbortException inside processKillerDaemon, and its catch block
            // kills every listed process before leaving the loop.
            m_oProcessKiller.Abort();
        }

        private void processKillerDaemon()
        {

            BBProcess temp;
            string errMsg = "";
            int sleepms = 50;
            for (;;)
            {
                try
                {
                    Thread.Sleep(sleepms);
                    lock (processList)
                    {
                        while (processList.Count < 0)
                        {
                            Monitor.Wait(processList);
                        }
                        // The time limits are read from elapsedTime, which restarts at every
                        // status change, so each limit counts from entry into that state. Example:
                        // a process started at 0:00 turns adult at once. It is asked to close
                        // shortly after 1:00 and turns elderly, and if it is still running it is
                        // killed shortly after 1:30.
                        for (int i = 0; i < processList.Count; i++)
                        {
                            temp = processList.ElementAt(i);
                            switch (temp.BBPStatus)
                            {
                                case BBProcess.BBPStatusEnum.newborn:
                                    // just issued, don't worry until running
                                    break;

                                case BBProcess.BBPStatusEnum.adult:
                                    // If one minute is elapsed, time to be asking nicely
                                    if (temp.elapsedTime.TotalMinutes > 1)
                                    {
                                        // The override sends the close request only to an adult
                                        // and then sets elderly whether or not the request
                                        // succeeded, which restarts the timer.
                                        temp.CloseMainWindow();
                                    }
                                    break;

                                case BBProcess.BBPStatusEnum.elderly:
                                    // If this is our second minute, 
                                    // let process know we are really really serious.
                                    if (temp.elapsedTime.TotalMinutes > 0.5)
                                    {
                                        // The override first sets dying and calls Process.Kill
                                        // only if the process has not exited yet.
                                        temp.Kill();
                                    }
                                    break;

                                case BBProcess.BBPStatusEnum.dying:
                                    // Is BB process dead?
                                    if (temp.HasExited)
                                    {
                                        // The dead status goes through the setter, which accepts
                                        // it only when HasExited is true.
                                        temp.BBPStatus = BBProcess.BBPStatusEnum.dead;
                                    }
                                    break;

                                case BBProcess.BBPStatusEnum.dead:
                                    // The post-decrement leaves i on the slot that the next
                                    // element shifts into, so the loop's increment visits that
                                    // element and none is skipped.
                                    processList.RemoveAt(i--);
                                    break;
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    lock (processList)
                    {
                        for (int i = 0; i < processList.Count; i++)
                        {
                            temp = processList.ElementAt(i);
                            // Kill swallows its own exceptions, so one failing process does not
                            // stop the others from being killed.
                            temp.Kill();
                        }
                    }
                    break;
                }
                catch (Exception e)
                {
                    // Other exceptions are swallowed so the daemon keeps running, and the next
                    // pass starts after the usual sleep.
                    if (e.Message != errMsg)
                    {
                        errMsg = e.Message;
                    }
                }
            }
        }

        public ProcessHandler()
        {
            this.processList = new BBProcessList();
            m_oProcessKiller = new Thread(processKillerDaemon);
            m_oProcessKiller.Name = "Ghostbuster";
            // As a background thread it does not keep the application alive once all foreground
            // threads have ended.
            m_oProcessKiller.IsBackground = true;
            m_oProcessKiller.Start();
        }



        /// <summary>
        /// Returns the BBProcess even if it never started, because StartHelper's result is
        /// discarded. Null comes back only if constructing it throws.
        /// </summary>
        public Process StartProgram(string exeName, string arguments, bool wait)
        {
            BBProcess me = null;
            try
            {
                me = new BBProcess();
                me.StartInfo.FileName = exeName;
                me.StartInfo.Arguments = arguments;
                StartHelper(me, wait);
            }
            catch (Exception)
            {
            }
            return me;
        }

        /// <summary>
        /// Launches a file through a shell verb such as "open" or "print" instead of an executable
        /// with arguments; otherwise it behaves like StartProgram.
        /// </summary>
        public Process StartVerb(string filename, string verb, bool wait)
        {
            BBProcess me = null;
            try
            {
                me = new BBProcess();
                me.StartInfo.FileName = filename;
                me.StartInfo.Verb = verb;
                StartHelper(me, wait);
            }
            catch (Exception)
            {
            }
            return me;
        }

        /// <summary>
        /// Returns the new process id, or -1 when the process did not start or an exception was
        /// swallowed.
        /// </summary>
        private int StartHelper(BBProcess bbp, bool wait)
        {
            int retVal = -1;
            int i = 0;
            try
            {
                DateTime startTime = DateTime.Now;
                int secs = 3;
                int sleepms = 50;
                DateTime timeOut = startTime.AddSeconds(secs);
                // Throttles launches: while any earlier process is still tracked, it sleeps in 50
                // ms steps for no more than three seconds and then starts anyway. With one process
                // that never ends, this is about 60 sleeps (3000 / 50), counted in i.
                while ((processList.Count > 0) && (DateTime.Now <= timeOut))
                {
                    i++;
                    Thread.Sleep(sleepms);
                }
                // Don't worry if millisecond hit right; just call it new and move on.

                if (bbp.Start())
                {
                    retVal = bbp.Id;
                    // Monitor.Pulse throws SynchronizationLockException unless the caller holds
                    // the lock, so the Add and the Pulse stay inside it.
                    lock (processList)
                    {
                        processList.Add(bbp);
                        Monitor.Pulse(processList);
                    }
                    // This is the hiding WaitForExit, which waits at most two seconds; the status
                    // turns dead only if the process has exited by then.
                    if (wait && !bbp.HasExited)
                    {
                        bbp.WaitForExit();
                    }
                }
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        #region new IComparables and BBProcessList

        /// <summary>
        /// A typed wrapper over ArrayList with no locking of its own, so callers lock the list
        /// object.
        /// </summary>
        private class BBProcessList : IEnumerable
        {
            private ArrayList m_oList;
            public int Count
            {
                get
                {
                    return m_oList.Count;
                }
            }

            public BBProcessList()
            {
                m_oList = new ArrayList();
            }

            public void RemoveAt(int i)
            {
                m_oList.RemoveAt(i);
            }

            public int Add(BBProcess s)
            {
                return m_oList.Add(s);
            }

            public BBProcess ElementAt(int i)
            {
                return (BBProcess)m_oList[i];
            }
            #region Implementation of IEnumerable

            public IEnumerator GetEnumerator()
            {
                return new BBProcessListEnumerator(this);
            }


            /// <summary>
            /// location runs one ahead of the element index: MoveNext increments it while it is
            /// below Count, and Current returns element location - 1.
            /// </summary>
            private class BBProcessListEnumerator : IEnumerator
            {
                int location;
                BBProcessList bbpl;
                public BBProcessListEnumerator(BBProcessList pBBPL)
                {
                    this.bbpl = pBBPL;
                }

                #region Implementation of IEnumerator

                public void Reset()
                {
                    location = 0;
                }

                public object Current
                {
                    get
                    {
                        return bbpl.ElementAt(location - 1);
                    }
                }

                public bool MoveNext()
                {
                    if (location < bbpl.Count)
                    {
                        location++;
                        return (true);
                    }

                    return (false);
                }

                #endregion
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Tracks a lifecycle status and the time the current status began. Start, Kill, Close,
        /// CloseMainWindow and WaitForExit hide the Process members with new. The status therefore
        /// changes only when they are called through a BBProcess reference; a call through a
        /// Process variable, such as the value StartProgram returns, reaches the base members.
        /// </summary>
        internal class BBProcess : Process
        {
            private BBPStatusEnum m_oBBPStatus;
            private DateTime m_oStateStartTime;

            public BBProcess()
                : base()
            {
                m_oBBPStatus = BBPStatusEnum.newborn;
                // With EnableRaisingEvents set, Process raises Exited when the child ends, and the
                // handler then records the dead status.
                Exited += new EventHandler(BBProcess_Exited);
                EnableRaisingEvents = true;
            }

            public BBPStatusEnum BBPStatus
            {
                get
                {
                    return m_oBBPStatus;
                }
                set
                {
                    // Allowed moves are: newborn only from newborn, adult from newborn or adult,
                    // elderly from anything but dying or dead, dying from anything but dead, and
                    // dead only once the process has exited. A refused move throws
                    // ArgumentException before the status or timer changes, and every accepted
                    // move, even to the same status, restarts the timer.
                    switch (value)
                    {
                        case BBPStatusEnum.newborn:
                            {
                                if (this.BBPStatus != BBPStatusEnum.newborn)
                                {
                                    throw new System.ArgumentException("Cannot set process newborn unless dead.");
                                }
                                break;
                            }
                        case BBPStatusEnum.adult:
                            {
                                if (this.BBPStatus != BBPStatusEnum.adult &&
                                    this.BBPStatus != BBPStatusEnum.newborn)
                                {
                                    throw new System.ArgumentException("Cannot set process adult unless newborn or already adult.");
                                }
                                break;
                            }
                        case BBPStatusEnum.elderly:
                            {
                                if (this.BBPStatus == BBPStatusEnum.dying ||
                                    this.BBPStatus == BBPStatusEnum.dead)
                                {
                                    throw new System.ArgumentException("Cannot set process elderly if not adult or elderly.");
                                }
                                break;
                            }
                        case BBPStatusEnum.dying:
                            {
                                if (this.BBPStatus == BBPStatusEnum.dead)
                                {
                                    throw new System.ArgumentException("Cannot set process dying if dead.");
                                }
                                break;
                            }
                        case BBPStatusEnum.dead:
                            {
                                if (!this.HasExited)
                                {
                                    throw new System.ArgumentException("Process must notify before issuing its death.");
                                }
                                break;
                            }
                    }
                    m_oStateStartTime = DateTime.Now;
                    m_oBBPStatus = value;
                }
            }

            public TimeSpan elapsedTime
            {
                get
                {
                    return DateTime.Now.Subtract(m_oStateStartTime);
                }
            }
            // Move the process through the states

            public new bool Start()
            {
                bool rv = false;
                try
                {
                    // Returns false without launching when the status is no longer newborn, so a
                    // second Start is refused, or when no file name is set.
                    if (this.BBPStatus != BBPStatusEnum.newborn || this.StartInfo.FileName == null ||
                        this.StartInfo.FileName.Length < 0)
                    {
                        return false;
                    }
                    // The status turns adult before base.Start, so the one-minute limit counts
                    // from here. If base.Start throws, the exception is swallowed and false is
                    // returned.
                    this.BBPStatus = BBPStatusEnum.adult;
                    rv = base.Start();
                }
                catch (Exception)
                {
                }
                return rv;
            }

            public new void Kill()
            {
                try
                {
                    // Errors are swallowed here, such as HasExited throwing when no process was
                    // ever started.
                    this.BBPStatus = BBPStatusEnum.dying;
                    if (!this.HasExited)
                    {
                        base.Kill();
                    }
                }
                catch (Exception)
                {
                }
            }

            public new void Close()
            {
                try
                {
                    this.BBPStatus = BBPStatusEnum.elderly;
                    if (!this.HasExited)
                    {
                        // Process.Close releases the component's resources rather than ending the
                        // child process.
                        base.Close();
                    }
                }
                catch (Exception)
                {
                }
            }

            public new bool CloseMainWindow()
            {
                // Any status other than adult returns false with no change, so the daemon sends
                // the close request only once.
                if (this.BBPStatus != BBPStatusEnum.adult)
                {
                    return false;
                }
                bool rv = false;
                try
                {
                    rv = base.CloseMainWindow();
                }
                catch (InvalidOperationException)
                {
                }
                // Elderly is set even when the request failed or the process has no main window,
                // so the kill timer starts either way.
                this.BBPStatus = BBPStatusEnum.elderly;
                return rv;
            }

            /// Use WaitForExit to prevent a process from completing little hard-to-kill
            /// zombies that MMV likes to create.  

            public new void WaitForExit()
            {
                try
                {
                    // The wait is capped at 2000 ms. If the process is still running, the setter's
                    // ArgumentException is swallowed and the status stays as it was.
                    base.WaitForExit(2000);
                    this.BBPStatus = BBPStatusEnum.dead;
                }
                catch (Exception)
                {
                }
           }

            public new bool WaitForExit(int ms)
            {
                bool retVal = false;
                try
                {
                    retVal = base.WaitForExit(ms);
                    if (retVal)
                    {
                        this.BBPStatus = BBPStatusEnum.dead;
                    }
                }
                catch (Exception)
                {
                }
                return retVal;
            }

            private string m_sFileName;
            /// <summary>
            /// Finds the executable behind StartInfo.FileName and caches it in m_sFileName. An .exe
            /// or .com name is used as it stands. For other extensions, it reads the extension's
            /// default value under ClassesRoot to get a ProgID, then reads that ProgID's
            /// shell\open\command default value. From that command it keeps the first quoted token
            /// or the text before the first space, so "\"app.exe\" \"%1\"" yields app.exe. Any
            /// exception gives null.
            /// </summary>
            private string exename
            {
                get
                {
                    try
                    {
                        if (m_sFileName != null)
                            return m_sFileName;

                        if (this.StartInfo.FileName == null)
                            return null;
                        //couldn't get the name the simple way, look in registry
                        string ext = System.IO.Path.GetExtension(this.StartInfo.FileName);
                        if (ext.Length == 0)
                        {
                            return null;
                        }
                        if (ext == ".exe" || ext == ".com")
                        {
                            //couldn't get the name because the call-through exe was
                            //launched... oh well.
                            m_sFileName = this.StartInfo.FileName;
                            return m_sFileName;
                        }
                        // Create makes the extension key if it is missing rather than reporting
                        // it; a new key has no default value, so progId is null and the result is
                        // null.
                        IConfiguration classesroot = RegistryConfiguration.Create(ext, RegistryConfiguration.RegistryHive.ClassesRoot);
                        string progId = classesroot.DefaultString;
                        if (progId == null)
                            return null;
                        //open the associated progId
                        classesroot = RegistryConfiguration.Create(progId, RegistryConfiguration.RegistryHive.ClassesRoot);
                        //get to the shell information inside
                        classesroot = classesroot.SubConfiguration("shell\\open\\command");
                        if (classesroot != null)
                            m_sFileName = classesroot.DefaultString;
                        if (m_sFileName == null)
                            return null;

                        //Because the value is quoted, we need to strip out the string
                        if (m_sFileName.Length < 2)
                            return (m_sFileName);

                        //we may have a quoted command line ""...."" <more stuff>
                        //find the quoted command line.
                        if (m_sFileName[0] == '\"')
                        {
                            // The search for the closing quote starts at index 1. With no closing
                            // quote, end is -1 and the cache becomes the empty string.
                            int end = m_sFileName.IndexOf('\"', 1);
                            if ((end < 1) || (end > m_sFileName.Length))
                                return (m_sFileName = "");
                            m_sFileName = m_sFileName.Substring(1, end - 1);
                            return (m_sFileName);
                        }
                        else //or we have name.exe <stuff>
                        {
                            // An unquoted command ends at its first space, and a command with no
                            // space is kept whole.
                            int spaceAt = m_sFileName.IndexOf(' ', 0);
                            if (spaceAt < 0)
                                return (m_sFileName);

                            if (spaceAt > m_sFileName.Length)
                                return (m_sFileName = "");
                            m_sFileName = m_sFileName.Substring(0, spaceAt);
                            return (m_sFileName);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    return null;
                }
            }

            // Used to give BBProcess notification it has left the building
            void BBProcess_Exited(object sender, EventArgs e)
            {
                if (this.m_sFileName == null)
                {
                    // Reading exename fills the m_sFileName cache.
                    string name = this.exename;
                }
                // Writes the field directly, skipping the setter's checks and leaving the status
                // timer unchanged; the daemon then removes the entry on its next pass.
                m_oBBPStatus = BBPStatusEnum.dead;
            }

            public enum BBPStatusEnum
            {
                newborn,
                adult,
                elderly,
                dying,
                dead
            }
        }
    }
}
