using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Web.Administration;

namespace Mirilix.Studio.Administration.Models.Commands
{
    /// <summary>
    /// Start an application pool by name
    /// </summary>
    public class ApplicationPoolStartCommand : ICommand
    {
        /// <summary>
        /// String name of application pool
        /// </summary>
        private string _appPoolName;
        /// <summary>
        /// Must name an existing pool before Execute or UnExecute; the pool lookup is not checked
        /// for a missing entry before State is read.
        /// </summary>
        public string ApplicationPoolName
        {
            get { return _appPoolName; }
            set { _appPoolName = value; }
        }

        /// <summary>
        /// Application started
        /// </summary>
        public string ExecuteDescription
        {
            // Reported once Execute has run, even when the pool was already started and nothing
            // was done.
            get 
            {return string.Format("Application pool {0} initialized.", ApplicationPoolName);}

        }

        /// <summary>
        /// Application stopped
        /// </summary>
        public string UnExecuteDescription
        {
            // Reported after UnExecute, even when the pool was already stopped and Stop was
            // skipped.
            get 
            {
                return string.Format("Application pool {0} stopped.", ApplicationPoolName);
            }
        }
        /// <summary>
        /// Start the application pool
        /// </summary>
        public void Execute()
        {
            // Check running servers
            using (var iisManager = new ServerManager())
            {
                // Get application pool
                var appPool = iisManager.ApplicationPools[ApplicationPoolName];

                // States that can be started
                var statesThatCanStart = new HashSet<ObjectState>()
                {
                    ObjectState.Unknown,
                    ObjectState.Stopping,
                    ObjectState.Stopped
                };

                // Check states to start
                if (statesThatCanStart.Contains(appPool.State))
                    appPool.Start();
            }
        }

        /// <summary>
        /// Undo the operation
        /// </summary>
        public void UnExecute()
        {
            // Check running servers
            using (var iisManager = new ServerManager())
            {
                // Get application pool
                var appPool = iisManager.ApplicationPools[ApplicationPoolName];

                // States that can be stopped
                var statesThatCanStop = new HashSet<ObjectState>()
                {
                    ObjectState.Unknown,
                    ObjectState.Started,
                    ObjectState.Starting
                };

                // Check running states to stop
                if (statesThatCanStop.Contains(appPool.State))
                    appPool.Stop();
            }
        }
    }
}
