using System;
using Microsoft.Web.Administration;

namespace Mirilix.Studio.Administration.Models.Commands
{
    /// <summary>
    /// Start a website by name
    /// </summary>
    public class WebsiteStartCommand : ICommand
    {
        /// <summary>
        /// String name of site
        /// </summary>
        private string _siteName;
        /// <summary>
        /// Must name an existing site; Start and Stop are called without checking the lookup
        /// result.
        /// </summary>
        public string SiteName
        {
            get { return _siteName; }
            set { _siteName = value; }
        }

        /// <summary>
        /// Start the website
        /// </summary>
        public string ExecuteDescription
        {
            // Reported after Execute; Start is called without first checking the current site
            // state.
            get 
            {
                return string.Format("Website {0} started.", SiteName);
            }
        }

        /// <summary>
        /// Stop the website
        /// </summary>
        public string UnExecuteDescription
        {
            // Reported after UnExecute, which stops the site whatever state it was in.
            get 
            {
                return string.Format("Website {0} stopped.", SiteName);
            }
        }
        /// <summary>
        /// Start the website
        /// </summary>
        public void Execute()
        {
            // Check running servers
            using (var iisManager = new ServerManager())
            {
                // Start
                var site = iisManager.Sites[SiteName];
                // Unlike the pool command, no state check precedes this call, so starting a site
                // in an unsuitable state can throw.
                site.Start();
                // Commits after the state change so the same ServerManager instance persists any
                // pending configuration.
                iisManager.CommitChanges();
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
                // Stop
                var site = iisManager.Sites[SiteName];
                site.Stop();
                iisManager.CommitChanges();
            }
        }
    }
}
