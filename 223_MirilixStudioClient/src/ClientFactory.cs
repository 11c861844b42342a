/*
 * Builds and opens a WCF DataServiceClient whose endpoint and binding security depend on the
 * credentials provider's RequestedAuthMode. The public CreateClient first tries an endpoint that
 * carries a fixed SPN identity. If anything in that attempt throws, it repeats the whole setup
 * with no identity. Each attempt builds a WSHttpBinding with one-hour timeouts and 100 MB limits,
 * picks a hostname, adds a behavior that carries the user agent and the UI culture name, and opens
 * the channel before returning it.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;
using System.Threading;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.StudioServiceReference;


namespace Mirilix.Studio.Client
{
    public class ClientFactory
    {
        /// <summary>
        /// RequestedAuthMode is read separately by CreateEndpoint and CreateBinding, so the address
        /// and the security settings match only if the value stays the same between those two
        /// reads.
        /// </summary>
        private readonly ICredentialsProvider credentialsProvider;
        /// <summary>
        /// Supplies WinAuthWcfHostname in LegacyUnifiedCredentials mode and WcfHostname in every
        /// other mode.
        /// </summary>
        private readonly IHostnameProvider hostnameProvider;

        public ClientFactory(ICredentialsProvider credentialsProvider,IHostnameProvider hostnameProvider)
        {
            this.credentialsProvider = credentialsProvider;
            this.hostnameProvider = hostnameProvider;
        }

        /// <summary>
        /// Returns an opened client. The bare catch covers a failure anywhere in the SPN attempt,
        /// including creating the identity, parsing the URI and opening. Any exception from the
        /// second attempt reaches the caller.
        /// </summary>
        public IDataService CreateClient(string pUserAgent)
        {
            try
            {
                return this.CreateClient(pUserAgent, EndpointIdentity.CreateSpnIdentity(@"MIRILIX/studio"));
            }
            catch 
            {
                // In Default mode the identity is ignored, so this retry builds the same endpoint
                // and binding as the first attempt.
                return this.CreateClient(pUserAgent, null);
            }
        }

        private IDataService CreateClient(string pUserAgent, EndpointIdentity pEndpointIdentity)
        {
            Binding binding = this.CreateBinding();
            EndpointAddress endpoint = this.CreateEndpoint(pEndpointIdentity);
            DataServiceClient client = new DataServiceClient(binding, endpoint);
            // The culture name is read from the calling thread at the moment the client is built.
            IEndpointBehavior behavior = new StudioHttpHeaderEndpointBehavior(pUserAgent, Thread.CurrentThread.CurrentUICulture.Name);
            // The behavior must be added before Open, because WCF doesn't allow changes to a
            // channel factory's behaviors once it has opened.
            client.Endpoint.Behaviors.Add(behavior);
            try
            {
                client.Open();
            }
            catch
            {
                // Abort is used because a channel that failed to open is faulted and Close on it
                // would throw. The rethrow keeps the original exception for the outer retry.
                client.Abort();
                throw;
            }

            return client;
        }

        private EndpointAddress CreateEndpoint(EndpointIdentity pEndpointIdentity)
        {
            EndpointAddress endpointAddress;

            // Only LegacyUnifiedCredentials uses the Windows-auth host and the optional identity.
            // Default and any other value use WcfHostname with no identity.
            switch (this.credentialsProvider.RequestedAuthMode)
            {
                case StudioCredentialType.LegacyUnifiedCredentials:
                {
                    endpointAddress = pEndpointIdentity == null ?
                        new EndpointAddress(this.hostnameProvider.WinAuthWcfHostname) :
                        new EndpointAddress(new Uri(this.hostnameProvider.WinAuthWcfHostname), pEndpointIdentity);
                    break;
                }
                case StudioCredentialType.Default:
                default:
                {
                    endpointAddress = new EndpointAddress(this.hostnameProvider.WcfHostname);
                    break;
                }
            }

            return endpointAddress;
        }

        private Binding CreateBinding()
        {
            // Transport is only the starting mode; the switch below sets the final mode for the
            // two known auth types.
            var binding = new WSHttpBinding(SecurityMode.Transport);
            
            binding.AllowCookies = false;
            binding.BypassProxyOnLocal = false;
            // All four timeouts are one hour (1 h, 0 min, 0 s).
            binding.CloseTimeout = new TimeSpan(1, 0, 0);
            binding.OpenTimeout = new TimeSpan(1, 0, 0);
            binding.ReceiveTimeout = new TimeSpan(1, 0, 0);
            binding.SendTimeout = new TimeSpan(1, 0, 0);
            binding.TransactionFlow = false;
            binding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
            // 104857600 bytes is 100 MB (100 × 1024 × 1024). The buffer pool, the message size and
            // three of the reader quotas share this limit.
            binding.MaxBufferPoolSize = 104857600;
            binding.MaxReceivedMessageSize = 104857600;
            binding.MessageEncoding = WSMessageEncoding.Mtom;
            binding.TextEncoding = Encoding.UTF8;
            binding.UseDefaultWebProxy = true;

            binding.ReaderQuotas.MaxDepth = 32;
            binding.ReaderQuotas.MaxBytesPerRead = 104857600;
            binding.ReaderQuotas.MaxStringContentLength = 104857600;
            binding.ReaderQuotas.MaxArrayLength = 104857600;
            binding.ReaderQuotas.MaxNameTableCharCount = 16384;

            binding.ReliableSession.Ordered = true;
            binding.ReliableSession.InactivityTimeout = new TimeSpan(0, 10, 0);
            // Ordered and InactivityTimeout take no effect while the reliable session stays
            // disabled.
            binding.ReliableSession.Enabled = false;

            binding.Security.Transport.Realm = "";
            binding.Security.Message.NegotiateServiceCredential = true;
            binding.Security.Message.EstablishSecurityContext = true;

            // Values other than Default and LegacyUnifiedCredentials match no case. They keep
            // Transport mode and the binding's default credential types.
            switch (this.credentialsProvider.RequestedAuthMode)
            {
                case StudioCredentialType.Default:
                {
                    binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                    binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;
                    binding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
                    binding.Security.Mode = SecurityMode.Transport;
                    break;
                }
                case StudioCredentialType.LegacyUnifiedCredentials:
                {
                    binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                    binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Windows;
                    binding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
                    // Windows authentication runs at the HTTP transport level, with Windows
                    // message credentials added over the secured transport.
                    binding.Security.Mode = SecurityMode.TransportWithMessageCredential;
                    break;
                }
            }
            
            return binding;
        }
    }
}
