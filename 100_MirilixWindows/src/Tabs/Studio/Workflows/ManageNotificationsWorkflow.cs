/*
 * Opens the web notifications page in a web tab, for a session, a project, or in general, but only
 * when the studio client is hosted and signed in. Before Execute, callers may set a session or
 * project ID and substitute providers. Providers that are never set are resolved lazily from the
 * studio container or created by default. Execute picks a hostname based on which ID is set, adds
 * a login token to its query when one can be obtained, and posts the ID as UTF-8 content through
 * the integration service.
 */
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using System;
using System.Text;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using StudioClientMode = Mirilix.Studio.Client.StudioClientMode;

    internal class ManageNotificationsWorkflow : IWorkflow
    {
        private readonly IStudioClient StudioClient;

        /// <summary>
        /// The session and project IDs follow the same rule: assigned at most once, never null, and
        /// otherwise left unset.
        /// </summary>
        private string sSessionPublicID;
        private string sProjectPublicID;

        private IHostnameProvider sHostname;
        private ICredentialsProvider sCredentials;

        private IRevuIntegrationService sRevuIntegration;


        public ManageNotificationsWorkflow(IStudioClient pStudioClient)
        {
            if (pStudioClient == null)
            {
                throw new ArgumentNullException("pStudioClient");
            }

            StudioClient = pStudioClient;
        }


        /// <summary>
        /// Assigning null throws ArgumentNullException. A second assignment throws
        /// InvalidOperationException, even with the same value.
        /// </summary>
        public string SessionPublicID
        {
            get { return sSessionPublicID; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (sSessionPublicID != null)
                {
                    throw new InvalidOperationException();
                }

                sSessionPublicID = value;
            }
        }

        public string ProjectPublicID
        {
            get { return sProjectPublicID; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (sProjectPublicID != null)
                {
                    throw new InvalidOperationException();
                }

                sProjectPublicID = value;
            }
        }

        /// <summary>
        /// The getter resolves and caches a provider from the container on first use, after which
        /// the setter throws. Overrides must therefore be assigned before Execute or any read.
        /// </summary>
        public IHostnameProvider Hostname
        {
            get
            {
                if (sHostname == null)
                {
                    sHostname = StudioContainer.Instance.ResolveHostnameProvider();
                }

                return sHostname;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (sHostname != null)
                {
                    throw new InvalidOperationException();
                }

                sHostname = value;
            }
        }

        public ICredentialsProvider Credentials
        {
            get
            {
                if (sCredentials == null)
                {
                    sCredentials = StudioContainer.Instance.ResolveCredentialsProvider();
                }

                return sCredentials;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (sCredentials != null)
                {
                    throw new InvalidOperationException();
                }

                sCredentials = value;
            }
        }

        /// <summary>
        /// Defaults to a new RevuIntegrationService on first read, under the same set-once rule as
        /// the providers.
        /// </summary>
        public IRevuIntegrationService RevuIntegration
        {
            get
            {
                if (sRevuIntegration == null)
                {
                    sRevuIntegration = new RevuIntegrationService();
                }

                return sRevuIntegration;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (sRevuIntegration != null)
                {
                    throw new InvalidOperationException();
                }

                sRevuIntegration = value;
            }
        }


        public void Execute()
        {
            // In any other mode, or when signed out, Execute does nothing.
            if (StudioClient.Mode == StudioClientMode.Hosted &&
                StudioClient.SignedIn)
            {
                string hostname = Hostname.WebtabHostname;

                string content = string.Empty;

                // The session ID takes precedence. With both "S1" and "P1" set, content becomes
                // "&sessionpublicid=S1" and the session notifications host is used. With neither
                // set, content stays empty and the general webtab host is kept.
                if (!string.IsNullOrEmpty(SessionPublicID))
                {
                    content += "&sessionpublicid=" + SessionPublicID;

                    hostname = Hostname.WebtabSessionNotificationsHostname;
                }
                else if (!String.IsNullOrEmpty(ProjectPublicID))
                {
                    content += "&projectpublicid=" + ProjectPublicID;

                    hostname = Hostname.WebtabProjectNotificationsHostname;
                }

                string studioUserToken = null;

                try
                {
                    // A StudioException while fetching the token is not rethrown. The page is then
                    // opened without a token.
                    studioUserToken = StudioClient.StudioWebService.GetStudioUserTokenForWebtabLogin();
                }
                catch (Core.Utilities.Collaboration.StudioException)
                {
                    studioUserToken = null;
                }

                if (!string.IsNullOrEmpty(studioUserToken))
                {
                    // Setting Query replaces any query already on the hostname with only the
                    // usertoken parameter.
                    var uriBuilder = new UriBuilder(hostname)
                    {
                        Query = string.Format("usertoken={0}", studioUserToken)
                    };

                    hostname = uriBuilder.ToString();
                }

                // With no ID the body is an empty byte array, not null as in
                // ManageSharedLinksWorkflow.
                byte[] postData = Encoding.UTF8.GetBytes(content);

                RevuIntegration.AddWebTabPost(hostname, postData);
            }
        }
    }
}
