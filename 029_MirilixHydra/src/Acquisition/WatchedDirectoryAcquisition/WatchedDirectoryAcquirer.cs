using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Mirilix.Configuration;
using Mirilix.Converters;
using Mirilix.Hydra.FileSystemWatcher;

namespace Mirilix.Hydra.Acquisition.WatchedDirectoryAcquisition
{
    /************************************************************************/
    /// <summary>
    ///  Acquires jobs from a watched directory
    /// </summary>
    internal class WatchedDirectoryAcquirer : IAcquirer
    {
        /// <summary>
        /// Always non-null until Dispose, which sets it to null; StartAcquiring checks for null so
        /// a call after Dispose does nothing for this group.
        /// </summary>
        private WatchedDirectoryGroup wdg = new WatchedDirectoryGroup();
        private List<HotWatchedDirectoryConfig> hotWatchedDirectories = new List<HotWatchedDirectoryConfig>();

        /// <summary>
        /// Disposes the static group first, then every hot directory, and empties the list so a
        /// second Dispose call finds nothing left to dispose.
        /// </summary>
        public void Dispose()
        {
            if ( wdg != null )
            {
                wdg.Dispose();
                wdg = null;
            }

            foreach ( HotWatchedDirectoryConfig hwd in hotWatchedDirectories )
            {
                hwd.Dispose();
            }
            hotWatchedDirectories.Clear();
        }


        public void StartAcquiring()
        {
            //Start watching for files
            if ( wdg != null )
            {
                wdg.StartAcquiring();
            }

            // Each hot directory remembers that acquiring was enabled, so a group it builds later
            // on a settings reload also starts.
            foreach ( HotWatchedDirectoryConfig hwd in hotWatchedDirectories )
            {
                hwd.StartAcquiring();        
            }
        }

        private event AcquisitionJobEventHandler NotifyOfJobEvent;
        public event AcquisitionJobEventHandler NotifyOfJob
        {
            add { NotifyOfJobEvent += value; }
            remove { NotifyOfJobEvent -= value; }
        }

        /// <summary>
        /// Forwards jobs from every hot directory; with no subscribers the job is dropped.
        /// </summary>
        protected void OnNotifyOfJob(IJob job)
        {
            //This code assumes the object isn't changing during the event
            if ( NotifyOfJobEvent != null )
            {
                NotifyOfJobEvent(job);
            }
        }

        /// <summary>
        /// Hot directories are built before the static group is configured, and each starts
        /// watching its settings file during construction.
        /// </summary>
        public bool Configure(IConfiguration config)
        {
            // The returned value is discarded; only the "ConfigFile" entries inside
            // "HotWatchedDirectories" are used.
            config.GetString("ConfigFile");

            //Initialise watched directories

            //Is there a hot watched directory (HWD) container?
            foreach ( IConfiguration confCont in config.SubConfigurations("HotWatchedDirectories") )
            {
                //What's the path to the filename of the config
                string configFilename = confCont.GetString("ConfigFile");

                //If it is not a rooted path
                if ( !Path.IsPathRooted(configFilename) )
                {
                    //If what we have exists
                    if ( File.Exists(configFilename) )
                    {
                        //keep as is
                        configFilename = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + configFilename;
                    }
                    else
                    {
                        //Is it relative to us?
                        configFilename = Path.GetDirectoryName(Assembly.GetEntryAssembly().GetFiles()[0].Name) + Path.DirectorySeparatorChar + configFilename;
                    }
                }

                //make the HWD, which watches a file
                HotWatchedDirectoryConfig hwd = new HotWatchedDirectoryConfig(configFilename);

                //fire any notify messages we get
                hwd.NotifyOfJob += new AcquisitionJobEventHandler(OnNotifyOfJob);

                //add the HWD to list of HWDs so we know about it and can control it
                hotWatchedDirectories.Add(hwd);
            }

            // Succeeds if the static group configures or at least one hot directory exists, even
            // when that hot directory's settings file failed to load.
            if ( wdg.Configure(config) )
            {
                return true;
            }
            else
            {
                // A hot directory whose group failed to configure still counts here, because its
                // watcher can load a corrected file later.
                return ( hotWatchedDirectories.Count > 0 );
            }
        }

        public string LastError
        {
            get
            {
                return null;
            }
        }
    }
}
