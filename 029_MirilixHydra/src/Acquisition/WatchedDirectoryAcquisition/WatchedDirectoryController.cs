/*
 * Keeps one file-system watcher per watched-directory configuration and sends each file event from
 * those watchers back to the configuration that owns it. AddConfigurations builds a watcher from a
 * configuration's input directory. It copies the output directory, state, recursion and intervals
 * onto the watcher's configuration, hooks Created and Changed to fsw_Update and stores the
 * configuration in Tag. fsw_Update reads Tag and passes the file's full path to OnNotifyOfJob.
 * RemoveConfigurations undoes this: it drops the map entry, turns events off, clears Tag and
 * disposes the watcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Hydra.FileSystemWatcher;

namespace Mirilix.Hydra.Acquisition.WatchedDirectoryAcquisition
{
    internal class WatchedDirectoryController
    {
        /// <summary>
        /// Keyed by configuration, so the configuration's own equality decides whether an add
        /// counts as a duplicate or a remove finds its entry.
        /// </summary>
        private Dictionary<WatchedDirectoryConfiguration, IFileSystemWatcher> m_oWatchers = new Dictionary<WatchedDirectoryConfiguration, IFileSystemWatcher>();
        public static WatchedDirectoryController Instance = new WatchedDirectoryController();
        
        /// <summary>
        /// The constructor is private, so the static Instance is the only controller and the only
        /// owner of the map.
        /// </summary>
        WatchedDirectoryController()
        {
            
        }

        public void RemoveConfigurations(List<WatchedDirectoryConfiguration> configs)
        {
            IFileSystemWatcher ifsw;
            foreach (WatchedDirectoryConfiguration wdc in configs)
            {
                if (m_oWatchers.ContainsKey(wdc))
                {
                    // Events are switched off and Tag cleared before Dispose, so any late event
                    // that still reaches fsw_Update finds no configuration and returns.
                    ifsw = m_oWatchers[wdc];
                    m_oWatchers.Remove(wdc);
                    ifsw.CurrentConfiguration.EnableRaisingEvents = false;
                    ifsw.Tag = null;
                    ifsw.Dispose();
                }
                
            }
        }

        public void AddConfigurations(List<WatchedDirectoryConfiguration> configs)
        {
            // The loop runs over an array copy of the list rather than the list itself.
            WatchedDirectoryConfiguration[] wdcs = configs.ToArray();
            IFileSystemWatcher ifsw;
            foreach (WatchedDirectoryConfiguration wdc in wdcs)
            {
                // A configuration already present keeps its first watcher; no second watcher is
                // created for it.
                if (m_oWatchers.ContainsKey(wdc))
                    continue;
                // The input directory is split into its parent and its last segment: C:\in\jobs
                // gives C:\in and jobs, passed to the factory in that order.
                ifsw = FileSystemWatcherFactory.CreateIFileSystemWatcher(Path.GetDirectoryName(wdc.Inputdirectory), Path.GetFileName(wdc.Inputdirectory
                    ));                
                // Only a non-empty relative output directory becomes the filter; a rooted one such
                // as D:\out is not applied here.
                if (wdc.OutputDir != null && wdc.OutputDir.Length > 0 && ! Path.IsPathRooted(wdc.OutputDir))
                    ifsw.CurrentConfiguration.FilterRelativeDirectory = wdc.OutputDir;
                try
                {
                    // A null or empty state gives None; a name that Enum.Parse cannot match
                    // throws, and the catch also falls back to None.
                    if (wdc.State == null || wdc.State.Length == 0)
                        ifsw.CurrentConfiguration.CurrentState = StateEnum.None;
                    else
                        ifsw.CurrentConfiguration.CurrentState = (StateEnum)Enum.Parse(typeof(StateEnum), wdc.State);
                }
                catch
                {
                    ifsw.CurrentConfiguration.CurrentState = StateEnum.None;
                }
                ifsw.CurrentConfiguration.Recursive = wdc.Recursive;
                ifsw.Created += new System.IO.FileSystemEventHandler(fsw_Update);
                ifsw.Changed += new System.IO.FileSystemEventHandler(fsw_Update);
                ifsw.CurrentConfiguration.AddIntervals(wdc.Intervals);
                // Events are enabled only after the handlers and intervals are in place.
                ifsw.CurrentConfiguration.EnableRaisingEvents = true;
                ifsw.Tag = wdc;

                m_oWatchers.Add(wdc, ifsw);
            }
        }

        /// <summary>
        /// Handles both Created and Changed; any exception from OnNotifyOfJob is logged here
        /// instead of going back to the watcher.
        /// </summary>
        void fsw_Update(object sender, System.IO.FileSystemEventArgs e)
        {
            try
            {
                IFileSystemWatcher ifsw = sender as IFileSystemWatcher;
                if (ifsw == null)
                    return;
                WatchedDirectoryConfiguration wdc = ifsw.Tag as WatchedDirectoryConfiguration;
                if (wdc == null)
                    return;
                wdc.OnNotifyOfJob(e.FullPath);
            }
            catch (Exception q)
            {
                Logger.SysLog.Error("Core", "Job transaction failed", q);
            }
        }
        
    }
}
