/*
 * Wraps a System.IO.FileSystemWatcher behind IFileSystemWatcher, applies a
 * FileSystemWatcherConfiguration to it and filters its events before raising them through its own
 * handler lists. Setting CurrentConfiguration subscribes to that configuration's Changed event,
 * and each change runs ConfigChanged. ConfigChanged rebuilds the path matcher, copies path, filter
 * and recursion onto the inner watcher, and turns events on only for the Event or EventInterval
 * state with EnableRaisingEvents set. If the configured path is missing or the inner watcher
 * raises Error, error() waits for the directory to exist, recreates the inner watcher and applies
 * the configuration again. The four event handlers drop events for directories and for paths that
 * the relative-directory filter matches.
 */
using System;
using System.IO;

namespace Mirilix.Hydra.FileSystemWatcher
{
    internal class EventFileSystemWatcher : IFileSystemWatcher
    {
        /// <summary>
        /// error() swaps in a new instance of this field, which is why the handlers are attached in
        /// Init and not in the constructor.
        /// </summary>
        private System.IO.FileSystemWatcher self;
        FileSystemWatcherConfiguration m_oCurrentConfiguration = null;
        /// <summary>
        /// Background thread running error() while the configured path is missing; ConfigChanged
        /// starts a new one only when no earlier one is running or sleeping.
        /// </summary>
        System.Threading.Thread dirWatchThread;
        object m_oTag;
        /// <summary>
        /// Built from FilterRelativeDirectory in ConfigChanged and null when that setting is null;
        /// the event handlers call it only when the setting is non-empty.
        /// </summary>
        Mirilix.Hydra.Collections.CIBMSearcher m_oCmp;

        /// <summary>
        /// The configuration starts null, and ConfigChanged and the event handlers read it
        /// directly, so CurrentConfiguration has to be set before the watcher is used.
        /// </summary>
        internal EventFileSystemWatcher()
        {
            Init();
        }

        /// <summary>
        /// Never read by this class; the directory controller keeps its configuration here so its
        /// handler can find it from the sender.
        /// </summary>
        public object Tag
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
        /// Attaches the handlers and notify filter to a new inner watcher but sets no path;
        /// ConfigChanged has to run afterwards to point it at a directory and enable events.
        /// </summary>
        private void Init()
        {
            self = new System.IO.FileSystemWatcher();
            self.Changed += new FileSystemEventHandler(OnChanged);
            self.Created += new FileSystemEventHandler(OnCreated);
            self.Deleted += new FileSystemEventHandler(OnDeleted);
            self.Renamed += new RenamedEventHandler(OnRenamed);
            self.Error += new ErrorEventHandler(self_Error);
            // Last-write changes raise Changed; the file-name flag makes Created, Deleted and
            // Renamed fire.
            self.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
        }

        /// <summary>
        /// Any error from the inner watcher, such as a buffer overflow or a lost directory, leads
        /// to the same wait-and-rebuild.
        /// </summary>
        void self_Error(object sender, ErrorEventArgs e)
        {
            error();
        }

        private void error()
        {
            // Polls once a second with no time limit, blocking whichever thread called it until
            // the path exists.
            while (!Directory.Exists(this.CurrentConfiguration.Path))
            {
                System.Threading.Thread.Sleep(1000);
            }
            // Init creates a fresh watcher with the handlers attached; the earlier instance is
            // disposed first.
            lock (this)
            {
                // Locking this makes the rebuild exclude ConfigChanged, whose Synchronized
                // attribute takes the same lock.
                if (self != null)
                {
                    self.Dispose();
                }
                Init();
                // Applies the stored configuration to the new instance; the null arguments are
                // fine because ConfigChanged reads only its fields.
                ConfigChanged(null,null);
            }
        }

        public bool EnableRaisingEvents
        {
            get { return self.EnableRaisingEvents; }
            set { self.EnableRaisingEvents = value; }
        }

        /// <summary>
        /// Plain reference equality with the other watcher.
        /// </summary>
        public bool IsOneOf(IFileSystemWatcher other)
        {
            return other != null && this == other;
        }

        /// <summary>
        /// Once self is null, any later member that reaches the inner watcher throws.
        /// </summary>
        public void Dispose()
        {
            self.Dispose();
            self = null;
        }

        public FileSystemWatcherConfiguration CurrentConfiguration
        {
            get
            {
                return m_oCurrentConfiguration;
            }
            // Moves the Changed subscription from the old configuration to the new one so only the
            // current one drives ConfigChanged, then applies the new one at once.
            set
            {
                if (m_oCurrentConfiguration != null)
                {
                    m_oCurrentConfiguration.Changed -= new EventHandler(ConfigChanged);
                }
                m_oCurrentConfiguration = value;
                if (m_oCurrentConfiguration != null)
                {
                    m_oCurrentConfiguration.Changed += new EventHandler(ConfigChanged);
                }
                ConfigChanged(null, null);
            }
        }

        /// <summary>
        /// Synchronized locks this instance, the same lock error() takes, so a configuration change
        /// and a rebuild never interleave.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void ConfigChanged(object sender, System.EventArgs e)
        {
            if (m_oCurrentConfiguration.FilterRelativeDirectory == null)
            {
                m_oCmp = null;
            }
            else
            {
                m_oCmp = new Mirilix.Hydra.Collections.CIBMSearcher(m_oCurrentConfiguration.FilterRelativeDirectory, false);
            }
            // A missing directory leaves the inner watcher as it is and passes the work to a
            // background thread running error(), which applies the configuration once the
            // directory appears.
            if (m_oCurrentConfiguration.Path != null && !Directory.Exists(m_oCurrentConfiguration.Path))
            {
                // A thread that is still Running, or in WaitSleepJoin inside the one-second poll,
                // is left alone, so repeated changes while the path is missing start only one
                // poller.
                if (dirWatchThread == null ||
                    ( dirWatchThread.ThreadState != System.Threading.ThreadState.Running &&
                      dirWatchThread.ThreadState != System.Threading.ThreadState.WaitSleepJoin))
                {
                    dirWatchThread = new System.Threading.Thread(error);
                    dirWatchThread.IsBackground = true;
                    dirWatchThread.Start();
                }
                return;
            }
            self.Path = this.m_oCurrentConfiguration.Path;
            self.Filter = this.m_oCurrentConfiguration.Filter;
            self.IncludeSubdirectories = this.m_oCurrentConfiguration.Recursive;
            // With state None, or any state other than Event and EventInterval, events stay off
            // whatever EnableRaisingEvents says.
            self.EnableRaisingEvents = (this.m_oCurrentConfiguration.CurrentState == StateEnum.Event ||
                                        this.m_oCurrentConfiguration.CurrentState == StateEnum.EventInterval) &&
                                        this.m_oCurrentConfiguration.EnableRaisingEvents;
        }

        /// <summary>
        /// Subscribers go into private delegates so the OnX methods can filter before invoking
        /// them; the add and remove accessors are synchronized on this instance.
        /// </summary>
        private FileSystemEventHandler changedHandlers;
        public event FileSystemEventHandler Changed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                changedHandlers += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                changedHandlers -= value;
            }
        }

        private FileSystemEventHandler createdHandlers;
        public event FileSystemEventHandler Created
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                createdHandlers += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                createdHandlers -= value;
            }
        }

        private FileSystemEventHandler deletedHandlers;
        public event FileSystemEventHandler Deleted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                deletedHandlers += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                deletedHandlers -= value;
            }
        }

        private FileSystemEventHandler renamedHandlers;
        public event FileSystemEventHandler Renamed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                renamedHandlers += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                renamedHandlers -= value;
            }
        }

        protected void OnChanged(object sender, FileSystemEventArgs e)
        {
            if (changedHandlers != null)
            {
                // A path that exists as a directory when the event is handled is dropped; a file
                // path, or a path already gone, passes through.
                if (Directory.Exists(e.FullPath))
                {
                    return;
                }
                if (this.CurrentConfiguration.FilterRelativeDirectory != null &&
                    this.CurrentConfiguration.FilterRelativeDirectory.Length > 0)
                {
                    // Any result from Search other than -1 drops the event.
                    if (m_oCmp.Search(e.FullPath, 0) != -1)
                        return;
                }
                // Subscribers get this wrapper as sender, not the inner watcher, so they can read
                // its Tag.
                changedHandlers(this, e);
            }
        }

        /// <summary>
        /// Same directory and relative-directory filtering as OnChanged, for creations.
        /// </summary>
        protected void OnCreated(object sender, FileSystemEventArgs e)
        {
            if (createdHandlers != null)
            {
                if (Directory.Exists(e.FullPath))
                {
                    return;
                }
                if (this.CurrentConfiguration.FilterRelativeDirectory != null &&
                    this.CurrentConfiguration.FilterRelativeDirectory.Length > 0)
                {
                    if (m_oCmp.Search(e.FullPath, 0) != -1)
                        return;
                }
                createdHandlers(this, e);
            }
        }

        /// <summary>
        /// Same filtering for deletions; a deleted path no longer exists, so the directory test
        /// never drops it.
        /// </summary>
        protected void OnDeleted(object sender, FileSystemEventArgs e)
        {
            if (deletedHandlers != null)
            {
                if (Directory.Exists(e.FullPath))
                {
                    return;
                }
                if (this.CurrentConfiguration.FilterRelativeDirectory != null &&
                    this.CurrentConfiguration.FilterRelativeDirectory.Length > 0)
                {
                    if (m_oCmp.Search(e.FullPath, 0) != -1)
                        return;
                }
                deletedHandlers(this, e);
            }
        }

        /// <summary>
        /// Rename arguments arrive typed as FileSystemEventArgs, so the filters test only the new
        /// FullPath.
        /// </summary>
        protected void OnRenamed(object sender, FileSystemEventArgs e)
        {
            if (renamedHandlers != null)
            {
                if (Directory.Exists(e.FullPath))
                {
                    return;
                }
                if (this.CurrentConfiguration.FilterRelativeDirectory != null &&
                    this.CurrentConfiguration.FilterRelativeDirectory.Length > 0)
                {
                    if (m_oCmp.Search(e.FullPath, 0) != -1)
                        return;
                }
                renamedHandlers(this, e);
            }
        }
    }
}
