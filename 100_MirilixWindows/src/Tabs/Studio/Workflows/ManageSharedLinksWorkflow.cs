/*
 * Opens the shared-links web page in a web tab when the studio client is hosted and signed in.
 * Before Execute, callers may set a project ID and substitute providers. Providers that are never
 * set are resolved lazily from the studio container or created by default. Execute takes the
 * shared-links hostname, adds a login token to its query when one can be obtained, and asks the
 * integration service to open it with no post body.
 */
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using System;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using StudioClientMode = Mirilix.Studio.Client.StudioClientMode;

    internal class ManageSharedLinksWorkflow : IWorkflow
    {
        private readonly IStudioClient StudioClient;

        private string sProjectPublicID;

        private IHostnameProvider sHostname;
        private ICredentialsProvider sCredentials;

        private IRevuIntegrationService sRevuIntegration;


        /// <summary>
        /// A null client is rejected here because Execute reads its mode, sign-in state and web
        /// service.
        /// </summary>
        public ManageSharedLinksWorkflow(IStudioClient pStudioClient)
        {
            if (pStudioClient == null)
            {
                throw new ArgumentNullException("pStudioClient");
            }

            StudioClient = pStudioClient;
        }


        /// <summary>
        /// Null throws ArgumentNullException, and a second assignment throws
        /// InvalidOperationException.
        /// </summary>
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
        /// Resolved from the container and cached on first read. Once read, it can no longer be
        /// set, so a substitute must be assigned before Execute.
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

        /// <summary>
        /// Follows the same lazy, set-once rule as Hostname.
        /// </summary>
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
        /// Defaults to a new RevuIntegrationService on first read. Assign a replacement before
        /// Execute.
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
            // When the client is not hosted or not signed in, nothing is opened.
            if (StudioClient.Mode == StudioClientMode.Hosted &&
                StudioClient.SignedIn)
            {
                string hostname = Hostname.WebtabSharedLinksHostname;

                string studioUserToken = null;

                try
                {
                    // If this throws a StudioException, the token stays null and the link opens
                    // without a usertoken query.
                    studioUserToken = StudioClient.StudioWebService.GetStudioUserTokenForWebtabLogin();
                }
                catch (Core.Utilities.Collaboration.StudioException)
                {
                    studioUserToken = null;
                }

                if (!string.IsNullOrEmpty(studioUserToken))
                {
                    // Any query already present on the shared-links hostname is replaced by the
                    // usertoken parameter alone.
                    var uriBuilder = new UriBuilder(hostname)
                    {
                        Query = string.Format("usertoken={0}", studioUserToken)
                    };

                    hostname = uriBuilder.ToString();
                }

                // No content is posted. The only data passed is the URL, including the token if
                // one was obtained.
                RevuIntegration.AddWebTabPost(hostname, null);
            }
        }
    }
}
