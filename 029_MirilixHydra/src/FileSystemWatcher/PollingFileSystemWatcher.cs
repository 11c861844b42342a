using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Demeanor;

using Mirilix.Hydra.Collections;

namespace Mirilix.Hydra.FileSystemWatcher
{
    /// <summary>
    /// This class represents an Generalized directory watcher class. This class is an alternative implementation
    /// of the .net APIs FileSystemWatcher class because that one does not work across Terminal Sevices sessions.
    /// </summary>
    internal class PollingFileSystemWatcher : IFileSystemWatcher
    {
        /// <summary>
        /// daemon thread that wakes up every second and scans the Path
        /// </summary>
        static Thread watcherDaemon;

        /// <summary>
        /// list of all watchers being watched by daemon
        /// </summary>
        static List<PollingFileSystemWatcher> pfswList;

        /// <summary>
        /// Readonly and always false; recursion is controlled by CurrentConfiguration.Recursive
        /// instead, so this field has no effect on scanning.
        /// </summary>
        public readonly bool IncludeSubdirectories = false;

        /// <summary>
        /// anonymous tag
        /// </summary>
        private Object m_oTag;

        /// <summary>
        /// source of data for constructor calls
        /// </summary>
        private FileSystemWatcherConfiguration m_oCurrentConfiguration;

        /// <summary>
        /// subdir filter
        /// </summary>
        private Mirilix.Hydra.Collections.CIBMSearcher m_oCmp;

        /// <summary>
        /// handlers of the watcher events
        /// </summary>
        private FileSystemEventHandler changedEvent;
        private FileSystemEventHandler createdEvent;
        private FileSystemEventHandler deletedEvent;
        private FileSystemEventHandler renamedEvent;
        private ErrorEventHandler erroredEvent;
        private object m_oEnableRaisingEventsLock = new object();

        /// <summary>
        /// previously mirrored recursively flatten and sorted filenames in Path
        /// </summary>
        private System.Collections.Generic.List<FileInf> oldDirList;

        /// <summary>
        /// One remembered file: full path plus last write time as a FILETIME value, compared
        /// case-insensitively so the list can be sorted and merged against the sorted directory
        /// listing.
        /// </summary>
        private class FileInf : System.IComparable
        {
            public string filename;
            public long lastModifiedTime;
            public FileInf(string filename)
            {
                this.filename = filename;
                // Reads the write time at construction; a file removed in between yields the
                // file-system default time rather than the real one.
                this.lastModifiedTime = System.IO.File.GetLastWriteTime(filename).ToFileTime();
            }

            public int CompareTo(object o)
            {
                FileInf other = o as FileInf;
                // Throws on a non-FileInf argument because other would be null; the list only ever
                // holds FileInf.
                return string.Compare(filename, other.filename, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// static constructor of daemon
        /// </summary>
        static PollingFileSystemWatcher()
        {
            // One shared background thread serves every instance; IsBackground lets the process
            // exit without stopping it.
            watcherDaemon
                = new Thread(new ThreadStart(watcherDaemonFunctionStatic));
            PollingFileSystemWatcher.pfswList
                = new System.Collections.Generic.List<PollingFileSystemWatcher>();
            watcherDaemon.Name
                = StringEncryptor.Decrypt("ᒹᓘᓕᓕᓒᓗᓐᒯᓒᓕᓎᒼᓢᓜᓝᓎᓖᓀᓊᓝᓌᓑᓎᓛ");
            watcherDaemon.IsBackground = true;
            watcherDaemon.Start();
        }

        public bool IsOneOf(IFileSystemWatcher other)
        {
            // Reference equality only; two watchers on the same path are still different.
            return (other == null) ? false : (this == other);
        }

        #region ------------------------------ private scanning methods

        /// <summary>
        /// daemon thread static function
        /// iterate over the list of watchers
        /// </summary>
        static void watcherDaemonFunctionStatic()
        {
            while (true)
            {
                try
                {
                    // The one-second sleep is the finest resolution any interval can get, so
                    // shorter intervals still fire at most once per pass.
                    Thread.Sleep(1000);
                    // Holding the list lock for the whole pass keeps constructors and Dispose from
                    // changing the list mid-scan, but also blocks them while handlers run.
                    lock (PollingFileSystemWatcher.pfswList)
                    {
                        for (int i = 0; i < pfswList.Count; i++)
                        {
                            PollingFileSystemWatcher pfsw = pfswList[i];

                            DateTime now = DateTime.Now;
                            if (pfsw.CurrentConfiguration != null)
                            {
                                // A configuration with no intervals gets a one-second one added,
                                // so every watcher is scanned at least once per second.
                                if (pfsw.CurrentConfiguration.IntervalCount == 0)
                                {
                                    pfsw.CurrentConfiguration.AddInterval(new TimeSpan(0, 0, 0, 1));
                                }
                                for (int j = 0; j < pfsw.CurrentConfiguration.IntervalCount; j++)
                                {
                                    Pair<long, long> ival = pfsw.CurrentConfiguration.Interval(j);
                                    if (ival != null)
                                    {
                                        // A is the next due time in ticks and B the period; zero
                                        // means never scheduled. Example: B = 10,000,000 (one
                                        // second) and now = T gives A = T + 10,000,000.
                                        if (now.Ticks > ival.A)
                                        {
                                            if (ival.A == 0)
                                            {
                                                ival.A = ival.B + now.Ticks;
                                            }
                                            else
                                            {
                                                // Adding the period to the old due time keeps a
                                                // fixed schedule; after a long stall it fires once
                                                // per pass until A catches up with now.
                                                ival.A += ival.B;
                                            }

                                            watcherDaemonFunction(pfsw);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.SysLog.Error(StringEncryptor.Decrypt("ᒹᓘᓕᓕᓒᓗᓐᒯᓒᓕᓎᒼᓢᓜᓝᓎᓖᓀᓊᓝᓌᓑᓎᓛ"), StringEncryptor.Decrypt("ᓠᓊᓝᓌᓑᓎᓛᒭᓊᓎᓖᓘᓗᒯᓞᓗᓌᓝᓒᓘᓗᒼᓝᓊᓝᓒᓌ"), e);
                }
            }
        }

        /// <summary>
        /// prototype for recursive function
        /// </summary>
        /// <param name="pfsw"></param>
        static void watcherDaemonFunction(PollingFileSystemWatcher pfsw)
        {
            watcherDaemonFunction(pfsw, pfsw.CurrentConfiguration.Path);
        }

        /// <summary>
        /// recursive function that iterates from the enabled Path
        /// to all its subdirs.  synchronizes itself with the watcher changes
        /// create events are synchronized with the Dir.Files method
        /// </summary>
        /// <param name="pfsw"></param>
        /// <param name="pPath"></param>
        static void watcherDaemonFunction(PollingFileSystemWatcher pfsw, string pPath)
        {
            if (pPath == null)
            {
                return;
            }

            // Locks the watcher, not the list, so its own handlers and oldDirList stay consistent
            // during recursion.
            lock (pfsw)
            {
                List<string> newFile = new List<string>();
                string[] fileArry;
                // Ensures a trailing separator so subdirectory paths and the delete checks below
                // compare against a directory-form path.
                if (pPath[pPath.Length - 1] != '\\')
                {
                    pPath += StringEncryptor.Decrypt("ᓅ");
                }

                if (Directory.Exists(pPath))
                {
                    if (pfsw.CurrentConfiguration.Filter == null
                        || pfsw.CurrentConfiguration.Filter.Length == 0)
                    {
                        fileArry = Directory.GetFiles(pPath);
                    }
                    else
                    {
                        fileArry = Directory.GetFiles(pPath, pfsw.CurrentConfiguration.Filter);
                    }

                    switch (pfsw.CurrentConfiguration.CurrentState)
                    {
                        // In the interval states every present file is reported as created on each
                        // pass, with no comparison against the previous pass.
                        case StateEnum.Interval:
                        case StateEnum.EventInterval:
                            for (int i = 0; i < fileArry.Length; i++)
                            {
                                pfsw.OnCreated(pPath, fileArry[i]);
                            }
                            break;
                        case StateEnum.None:
                            // A sorted merge needs both sides in the same order; this matches
                            // FileInf.CompareTo and the Sort call at the end.
                            System.Array.Sort(fileArry, System.StringComparer.InvariantCultureIgnoreCase);
                            int fileIndex = 0, oldFileIndex = 0;
                            while (fileIndex < fileArry.Length && oldFileIndex < pfsw.oldDirList.Count)
                            {
                                int res
                                    = string.Compare(fileArry[fileIndex], pfsw.oldDirList[oldFileIndex].filename, StringComparison.InvariantCultureIgnoreCase);

                                if (0 == res)
                                {
                                    // Same name in both lists: only a changed write time raises
                                    // Changed, and the stored time is updated so the same change
                                    // is reported once.
                                    DateTime newTime = System.IO.File.GetLastWriteTime(pfsw.oldDirList[oldFileIndex].filename);                                       
                                    if (newTime.ToFileTime() != pfsw.oldDirList[oldFileIndex].lastModifiedTime)
                                    {
                                        FileInf tempInf = pfsw.oldDirList[oldFileIndex]; 
                                        tempInf.lastModifiedTime = System.IO.File.GetLastWriteTime(pfsw.oldDirList[oldFileIndex].filename).ToFileTime();
                                        pfsw.oldDirList[oldFileIndex] = tempInf;
                                        pfsw.OnChanged(pPath, pfsw.oldDirList[oldFileIndex].filename);
                                    }
                                    oldFileIndex++;
                                    fileIndex++;
                                }
                                else if (res < 0)
                                {
                                    // The new name sorts before the current old entry, so it was
                                    // absent last pass: reported created and remembered below.
                                    pfsw.OnCreated(pPath, fileArry[fileIndex]);
                                    newFile.Add(fileArry[fileIndex]);
                                    fileIndex++;
                                }
                                else if (res > 0)
                                {
                                    // res came from comparing Lower case directory
                                    // file name that is in the old directory list
                                    // to a Lower case name of a file in the new 
                                    // direcotry list. this subdir only appears to
                                    // have been deleted if the old file appears subsumed
                                    // by the path
                                    if (pPath.EndsWith(pfsw.oldDirList[oldFileIndex].filename, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        pfsw.OnDeleted(pPath, pfsw.oldDirList[oldFileIndex].filename);
                                        pfsw.oldDirList.RemoveAt(oldFileIndex);
                                    }
                                    else
                                    {
                                        oldFileIndex++;
                                    }
                                }
                            }
                            while (fileIndex < fileArry.Length)
                            {
                                pfsw.OnCreated(pPath, fileArry[fileIndex]);
                                newFile.Add(fileArry[fileIndex]);
                                fileIndex++;
                            }
                            // Remaining old entries are treated as deleted only if they sit in
                            // this directory; entries from other subdirectories share the list and
                            // must survive.
                            while (oldFileIndex < pfsw.oldDirList.Count)
                            {
                                if (string.Compare(System.IO.Path.GetDirectoryName(pfsw.oldDirList[oldFileIndex].filename),System.IO.Path.GetDirectoryName(pPath),StringComparison.InvariantCultureIgnoreCase) == 0)
                                {
                                    pfsw.OnDeleted(pPath, pfsw.oldDirList[oldFileIndex].filename);
                                    pfsw.oldDirList.RemoveAt(oldFileIndex);
                                }
                                else
                                {
                                    oldFileIndex++;
                                }
                            }
                            // New names are added after the merge so the indices used above stay
                            // valid, then the list is re-sorted for the next pass.
                            while (newFile.Count > 0)
                            {
                                pfsw.oldDirList.Add(new FileInf(newFile[0]));
                                newFile.RemoveAt(0);
                            }
                            pfsw.oldDirList.Sort();
                            break;
                    }

                    if (pfsw.CurrentConfiguration.Recursive)
                    {
                        string[] dirArry = Directory.GetDirectories(pPath);
                        foreach (string d in dirArry)
                        {
                            // Subdirectories whose path contains FilterRelativeDirectory are
                            // skipped along with everything below them.
                            if (pfsw.CurrentConfiguration.FilterRelativeDirectory != null
                                && pfsw.CurrentConfiguration.FilterRelativeDirectory.Length>0
                                && pfsw.m_oCmp.Search(d,0)!=-1)
                            {
                                continue;
                            }
                            watcherDaemonFunction(pfsw, d);
                        }
                    }
                }
            }
        }

        #endregion ------------------------------

        #region ------------------------------ constructors/teardown methods

        /// <summary>
        /// constructor initialize configuration and all member variables
        /// </summary>
        /// <param name="Path">
        /// directory to watch
        /// </param>
        /// <param name="Filter">
        /// filter string
        /// </param>
        internal PollingFileSystemWatcher(string Path, string Filter)
        {
            init();
            this.CurrentConfiguration.Path = Path;
            CurrentConfiguration.Filter = Filter;
        }

        /// <summary>
        /// default constructor
        /// </summary>
        internal PollingFileSystemWatcher()
        {
            init();
        }

        /// <summary>
        /// Removes the watcher from the scan list and then sets EnableRaisingEvents with a pulse,
        /// so a scan thread waiting in an On* method is released.
        /// </summary>
        public void Dispose()
        {
            lock (m_oEnableRaisingEventsLock)
            {
                lock (PollingFileSystemWatcher.pfswList)
                {
                    PollingFileSystemWatcher.pfswList.Remove(this);
                }
                oldDirList = null;
                EnableRaisingEvents = true;
                Monitor.PulseAll(m_oEnableRaisingEventsLock);
            }
        }

        /// <summary>
        /// common logic called by constructors
        /// </summary>
        private void init()
        {
            // Registering in the shared list makes the daemon scan this watcher from now on, even
            // before a configuration is set; a null configuration is skipped.
            oldDirList = new List<FileInf>(); // no need to be in a synchronize block
            lock (PollingFileSystemWatcher.pfswList)
            {
                PollingFileSystemWatcher.pfswList.Add(this);
            }
        }

        #endregion ------------------------------

        #region ------------------------------ properties

        /// <summary>
        /// gets or sets the EnableRaisingEvents of this PollingFileSystemWatcher
        ///
        /// The equvalent of .net's EnableRaisingEvents.
        /// </summary>
        public bool EnableRaisingEvents
        {
            get
            {
                return m_bEnableRaisingEvents;
            }
            set
            {
                lock (m_oEnableRaisingEventsLock)
                {
                    m_bEnableRaisingEvents = value;
                    // Pulse wakes scan threads blocked in waitForEnableRaisingEventsTrue when
                    // raising is turned on.
                    Monitor.PulseAll(m_oEnableRaisingEventsLock);
                }

            }
        }

        private bool m_bEnableRaisingEvents;

        /// <summary>
        /// gets or sets the m_oTag of this PollingFileSystemWatcher
        /// </summary>
        public Object Tag
        {
            get
            {
                return m_oTag;
            }
            set
            {
                m_oTag = value;
            }
        }

        /// <summary>
        /// gets or sets the m_oCurrentConfiguration of this
        /// PollingFileSystemWatcher
        /// </summary>
        public FileSystemWatcherConfiguration CurrentConfiguration
        {
            get
            {
                return m_oCurrentConfiguration;
            }
            // Moves the Changed subscription from the old configuration to the new one, then
            // resyncs at once so the filter and enable state match the new value.
            set
            {
                if (m_oCurrentConfiguration != null)
                {
                    m_oCurrentConfiguration.Changed
                        -= new EventHandler(ConfigChanged);
                }
                m_oCurrentConfiguration = value;
                if (m_oCurrentConfiguration != null)
                {
                    m_oCurrentConfiguration.Changed
                        += new EventHandler(ConfigChanged);
                }
                ConfigChanged(null, null);
            }
        }

        /// <summary>
        /// private method to sync the subfilter object with the user data
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void ConfigChanged(Object sender, EventArgs e)
        {
            if (m_oCurrentConfiguration == null)
            {
                m_oCmp = null;
                return;
            }
            if (m_oCurrentConfiguration.FilterRelativeDirectory == null)
            {
                m_oCmp = null;
            }
            else
            {
                // The searcher for FilterRelativeDirectory is rebuilt on each configuration
                // change, since the scan reads m_oCmp and never the string.
                m_oCmp = new CIBMSearcher(m_oCurrentConfiguration.FilterRelativeDirectory, false);
            }
            // The configuration's flag overrides whatever was set on the watcher directly.
            EnableRaisingEvents = m_oCurrentConfiguration.EnableRaisingEvents;
        }

        #endregion ------------------------------

        #region ------------------------------ event subscription methods

        public event FileSystemEventHandler Changed
        {
            // Synchronized accessors lock on the instance, the same object the scan locks.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { changedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { changedEvent -= value; }
        }

        public event FileSystemEventHandler Created
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { createdEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { createdEvent -= value; }
        }

        public event FileSystemEventHandler Deleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { deletedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { deletedEvent -= value; }
        }

        public event FileSystemEventHandler Renamed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { renamedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { renamedEvent -= value; }
        }

        public event ErrorEventHandler Errored
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { erroredEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { erroredEvent -= value; }
        }

        #endregion ------------------------------

        #region ------------------------------ event wait methods

        protected void OnChanged(string path, string filename)
        {
            // Blocks the scan thread until raising is enabled, so events are postponed rather than
            // lost; a disabled watcher stops the whole daemon pass.
            waitForEnableRaisingEventsTrue();
            if (changedEvent != null)
            {
                changedEvent(this, new FileSystemEventArgs(WatcherChangeTypes.Changed, path, System.IO.Path.GetFileName(filename)));
            }
        }
        protected void OnCreated(string path, string filename)
        {
            waitForEnableRaisingEventsTrue();
            if (createdEvent != null)
            {
                createdEvent(this, new FileSystemEventArgs(WatcherChangeTypes.Created, path, System.IO.Path.GetFileName(filename)));
            }
        }
        protected void OnDeleted(string path, string filename)
        {
            waitForEnableRaisingEventsTrue();
            if (deletedEvent != null)
            {
                deletedEvent(this, new FileSystemEventArgs(WatcherChangeTypes.Deleted, path, System.IO.Path.GetFileName(filename)));
            }
        }
        protected void OnRenamed(string path, string filename)
        {
            waitForEnableRaisingEventsTrue();
            if (renamedEvent != null)
            {
                renamedEvent(this, new FileSystemEventArgs(WatcherChangeTypes.Renamed, path, System.IO.Path.GetFileName(filename)));
            }
        }
        protected void OnError(Exception e)
        {
            waitForEnableRaisingEventsTrue();
            if (erroredEvent != null)
            {
                erroredEvent(this, new ErrorEventArgs(e));
            }
        }

        private void waitForEnableRaisingEventsTrue()
        {
            lock (m_oEnableRaisingEventsLock)
            {
                while (!m_bEnableRaisingEvents)
                {
                    // The one-second timeout rechecks the flag even if no pulse arrives.
                    Monitor.Wait(m_oEnableRaisingEventsLock, 1000);
                }
            }
        }

        #endregion ------------------------------
    }
}
