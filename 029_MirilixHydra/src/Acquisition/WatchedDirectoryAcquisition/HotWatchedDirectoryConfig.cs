using System.Runtime.CompilerServices;
using Mirilix.Converters;
using System.IO;
using Mirilix.Configuration;
using Mirilix.Hydra.FileSystemWatcher;

namespace Mirilix.Hydra.Acquisition.WatchedDirectoryAcquisition
{
    /************************************************************************/

    internal class HotWatchedDirectoryConfig
    {
        //This class is the heart and soul of the HWD.  It just watches a RevisionX configuration file
        //for changes.  If this file appears, does the changes or is deleted, then the RevisionX approach
        //of configuring Hydra dynamically has taken place.

        private IFileSystemWatcher fsw;
        /// <summary>
        /// Rebuilt on every create or change event, and null when the last load failed to
        /// configure; nothing is watched until the next successful reload.
        /// </summary>
        private WatchedDirectoryGroup wdg;
        /// <summary>
        /// Stays true once set, so groups built by later reloads start immediately instead of
        /// waiting for another StartAcquiring call.
        /// </summary>
        private bool acquiringEnabled = false;

        /*******************************/

        //Indicates it wants notification of a new job (a RevisionX has found a file we're watching in the HWD)
        private event AcquisitionJobEventHandler NotifyOfJobEvent;
        public event AcquisitionJobEventHandler NotifyOfJob
        {
            add { NotifyOfJobEvent += value; }
            remove { NotifyOfJobEvent -= value; }
        }

        private void OnNotifyOfJob(IJob job)
        {
            //This code assumes the object isn't changing during the event
            if ( NotifyOfJobEvent != null )
            {
                NotifyOfJobEvent(job);
            }
        }

        /*******************************/

        public HotWatchedDirectoryConfig(string configFilename)
        {
            // Only the settings file's directory and name are watched; a deletion is not
            // subscribed to, so the current group keeps running after the file is removed.
            fsw = FileSystemWatcherFactory.CreateIFileSystemWatcher(Path.GetDirectoryName(configFilename), Path.GetFileName(configFilename));
            fsw.Created += new FileSystemEventHandler(fsw_Update); //When the file comes into existance
            fsw.Changed += new FileSystemEventHandler(fsw_Update); //When the files contents change

            // Events are enabled before the manual load below, so an edit made during startup may
            // trigger a second, overlapping reload.
            fsw.CurrentConfiguration.EnableRaisingEvents = true; //Start watching for changes

            //Force a full start up - as we missed the actual start up!
            fsw_Update(null, new FileSystemEventArgs(WatcherChangeTypes.Created, Path.GetDirectoryName(configFilename), Path.GetFileName(configFilename)));
        }

        /// <summary>
        /// The old group is disposed before the new one is configured, so a bad edit leaves no
        /// group running rather than keeping the previous one.
        /// </summary>
        private void fsw_Update(object sender, FileSystemEventArgs e)
        {
            //Load the configuration data
            IConfiguration iJdfConfig = XmlConfiguration.CreateFromFile(e.FullPath);
            
            //Get the Watch directory configuration node
            IConfiguration iHotConfig = iJdfConfig.SubConfiguration("WatchedDirectories");

            //If we were watching before
            if ( wdg != null )
            {
                //Kill off the current watch
                wdg.Dispose();
            }

            //Create a new watched directory group object
            wdg = new WatchedDirectoryGroup();
            //Configure it
            if ( !wdg.Configure(iHotConfig) )
            {
                //If it fails
                wdg.Dispose();
                wdg = null;
                return;
            }

            //subscribe to its notify messages
            wdg.NotifyOfJob += new AcquisitionJobEventHandler(OnNotifyOfJob);

            // A group built before StartAcquiring is left idle; StartAcquiring starts it later.
            if ( acquiringEnabled )
            {
                wdg.StartAcquiring();
            }
        }

        public void StartAcquiring()
        {
            acquiringEnabled = true;
            if ( wdg != null )
            {
                wdg.StartAcquiring();
            }
        }

        public void Dispose()
        {
            if ( wdg != null )
            {
                wdg.Dispose();
                wdg = null;
            }

            if ( fsw != null )
            {
                fsw.Dispose();
                fsw = null;
            }
        }
    }
}
