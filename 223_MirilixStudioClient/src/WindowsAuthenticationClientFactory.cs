/*
 * Builds and opens data service clients that authenticate with the caller's Windows credentials.
 * The public CreateClient first tries an endpoint that carries a fixed SPN identity. If building
 * or opening that client throws, it retries once with a plain address. Each attempt makes a fresh
 * binding and a client with the user-agent and accept-language behavior, and a client that fails
 * to open is aborted before the exception propagates.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;

using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Studio.Client
{
	public class WindowsAuthenticationClientFactory
	{
		private readonly string uri;

		/// <summary>
		/// The address is taken from the provider's WinAuthWcfHostname once, at construction, so a
		/// later change on the provider is not seen.
		/// </summary>
		public WindowsAuthenticationClientFactory(IHostnameProvider hostnameProvider)
			: this(hostnameProvider.WinAuthWcfHostname)
		{ }

		public WindowsAuthenticationClientFactory(string uri)
		{
			this.uri = uri;
		}

		public IDataService CreateClient(string pUserAgent)
		{
			try
			{
				// Any exception from the SPN attempt, including a failed Open, falls through to
				// the plain-address retry. If the retry also throws, that second exception reaches
				// the caller.
				return CreateClient(pUserAgent, EndpointIdentity.CreateSpnIdentity("MIRILIX/studio"));
			}
			catch
			{
				return CreateClient(pUserAgent, null);
			}
		}

		private IDataService CreateClient(string pUserAgent, EndpointIdentity pEndpointIdentity)
		{
			Binding binding = CreateBinding();
			EndpointAddress endpointAddress = CreateEndpoint(pEndpointIdentity);

			DataServiceClient dataServiceClient = new DataServiceClient(binding, endpointAddress);
			dataServiceClient.Endpoint.Behaviors.Add(new StudioHttpHeaderEndpointBehavior(pUserAgent, Thread.CurrentThread.CurrentUICulture.Name));
			try
			{
				dataServiceClient.Open();
			}
			catch
			{
				dataServiceClient.Abort();
				throw;
			}
			return dataServiceClient;
		}

		private EndpointAddress CreateEndpoint(EndpointIdentity pEndpointIdentity)
		{
			// With an identity, uri is parsed by new Uri first, so a malformed address throws here
			// and sends the public method to its retry.
			if (pEndpointIdentity != null)
				return new EndpointAddress(new Uri(uri), pEndpointIdentity);
			else
				return new EndpointAddress(uri);
		}

		private Binding CreateBinding()
		{
			WSHttpBinding wsSecurityHttpBinding = new WSHttpBinding(SecurityMode.Transport);
			wsSecurityHttpBinding.AllowCookies = false;
			wsSecurityHttpBinding.BypassProxyOnLocal = false;
			wsSecurityHttpBinding.CloseTimeout = new System.TimeSpan(1, 0, 0);
			wsSecurityHttpBinding.OpenTimeout = new System.TimeSpan(1, 0, 0);
			wsSecurityHttpBinding.ReceiveTimeout = new System.TimeSpan(1, 0, 0);
			wsSecurityHttpBinding.SendTimeout = new System.TimeSpan(1, 0, 0);
			wsSecurityHttpBinding.TransactionFlow = false;
			wsSecurityHttpBinding.HostNameComparisonMode = System.ServiceModel.HostNameComparisonMode.StrongWildcard;
			// Message and reader limits are 104857600 bytes, which is 100 × 1024 × 1024 or 100
			// MiB, ten times the cap in DefaultStudioServiceFactory.
			wsSecurityHttpBinding.MaxBufferPoolSize = 104857600;
			wsSecurityHttpBinding.MaxReceivedMessageSize = 104857600;
			wsSecurityHttpBinding.MessageEncoding = System.ServiceModel.WSMessageEncoding.Mtom;
			wsSecurityHttpBinding.TextEncoding = System.Text.Encoding.UTF8;
			wsSecurityHttpBinding.UseDefaultWebProxy = true;
			wsSecurityHttpBinding.ReaderQuotas.MaxDepth = 32;
			wsSecurityHttpBinding.ReaderQuotas.MaxBytesPerRead = 104857600;
			wsSecurityHttpBinding.ReaderQuotas.MaxStringContentLength = 104857600;
			wsSecurityHttpBinding.ReaderQuotas.MaxArrayLength = 104857600;
			wsSecurityHttpBinding.ReaderQuotas.MaxNameTableCharCount = 16384;
			wsSecurityHttpBinding.ReliableSession.Ordered = true;
			wsSecurityHttpBinding.ReliableSession.InactivityTimeout = new System.TimeSpan(0, 10, 0);
			wsSecurityHttpBinding.ReliableSession.Enabled = false;
			wsSecurityHttpBinding.Security.Transport.Realm = "";
			wsSecurityHttpBinding.Security.Message.NegotiateServiceCredential = true;
			wsSecurityHttpBinding.Security.Message.EstablishSecurityContext = true;
			wsSecurityHttpBinding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Windows;
			wsSecurityHttpBinding.Security.Transport.ProxyCredentialType = System.ServiceModel.HttpProxyCredentialType.Windows;
			wsSecurityHttpBinding.Security.Message.ClientCredentialType = System.ServiceModel.MessageCredentialType.Windows;
			// Mode is set last, replacing the Transport mode given to the constructor. The result
			// is HTTPS transport security with Windows credentials carried at the message level.
			wsSecurityHttpBinding.Security.Mode = System.ServiceModel.SecurityMode.TransportWithMessageCredential;
			return wsSecurityHttpBinding;
		}
	}
}
