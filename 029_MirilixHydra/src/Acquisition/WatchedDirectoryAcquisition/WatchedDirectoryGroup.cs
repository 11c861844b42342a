using System.Collections.Generic;
using Mirilix.Configuration;
using Mirilix.Converters;

namespace Mirilix.Hydra.Acquisition.WatchedDirectoryAcquisition
{
    /************************************************************************/
    /// <summary>
    /// The watched folders of one configuration: each outer watchedDirectory element gives its
    /// allow and deny filters and its baseDirectory to the watchedDirectory folders inside it. The
    /// folders are watched through WatchedDirectoryController from StartAcquiring until Dispose,
    /// and each folder's jobs are raised as the group's.
    /// </summary>
    internal class WatchedDirectoryGroup
    {
        private List<WatchedDirectoryConfiguration> configurations = new List<WatchedDirectoryConfiguration>();
        private bool acquiring = false;

        public event AcquisitionJobEventHandler NotifyOfJob;

        private void OnNotifyOfJob(IJob job)
        {
            if ( NotifyOfJob != null )
            {
                NotifyOfJob(job);
            }
        }

        /// <summary>
        /// A folder whose own settings fail is left out; true when at least one folder is set up.
        /// </summary>
        public bool Configure(IConfiguration config)
        {
            foreach ( IConfiguration outer in config.SubConfigurations("watchedDirectory") )
            {
                List<string> allowFilter = new List<string>();
                foreach ( IConfiguration ic in outer.SubConfigurations("allow") )
                {
                    allowFilter.Add(ic.DefaultString);
                }
                List<string> denyFilter = new List<string>();
                foreach ( IConfiguration ic in outer.SubConfigurations("deny") )
                {
                    denyFilter.Add(ic.DefaultString);
                }
                string baseDirectory = outer.GetString("baseDirectory");

                foreach ( IConfiguration dirConf in outer.SubConfigurations("watchedDirectory") )
                {
                    WatchedDirectoryConfiguration wdc = new WatchedDirectoryConfiguration();
                    if ( wdc.Configure(dirConf, allowFilter, denyFilter, baseDirectory) )
                    {
                        wdc.NotifyOfJob += new AcquisitionJobEventHandler(OnNotifyOfJob);
                        configurations.Add(wdc);
                    }
                }
            }
            return configurations.Count > 0;
        }

        public void StartAcquiring()
        {
            if ( !acquiring )
            {
                acquiring = true;
                WatchedDirectoryController.Instance.AddConfigurations(configurations);
            }
        }

        public void Dispose()
        {
            if ( acquiring )
            {
                acquiring = false;
                WatchedDirectoryController.Instance.RemoveConfigurations(configurations);
            }
        }
    }
}
