/*
 * Builds WCF data service clients whose binding and endpoint address both follow the credentials
 * provider's requested authentication mode. CreateClient reads the WcfBinding getter, then
 * CreateEndpointAddress, and passes both to a DataServiceClient. It then adds a header behavior
 * carrying the caller's user agent and the UI culture name. The endpoint hostname comes from
 * StudioManager.HostnameProvider.
 */
using System;
using System.Threading;
using DradeZa;
using DradeZa.Studio;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Microsoft.Win32;
using IDataService = Mirilix.Studio.Client.StudioServiceReference.IDataService;

namespace Mirilix.Windows.Tabs.Studio
{
	// Token: 0x02000173 RID: 371
	public class ClientFactory
	{
		// Token: 0x17000CAF RID: 3247
		// (get) Token: 0x06002F24 RID: 12068 RVA: 0x001BC65C File Offset: 0x001BA85C
		private System.ServiceModel.Channels.Binding WcfBinding
		{
			// A new binding is built on every read. It uses hour-long timeouts, 104857600-byte
			// (100 × 1024 × 1024) message and buffer-pool limits, and MTOM encoding.
			get
			{
				var binding = new System.ServiceModel.WSHttpBinding(System.ServiceModel.SecurityMode.Transport)
				{
					AllowCookies = false,
					BypassProxyOnLocal = false,
					CloseTimeout = new TimeSpan(1, 0, 0),
					OpenTimeout = new TimeSpan(1, 0, 0),
					ReceiveTimeout = new TimeSpan(1, 0, 0),
					SendTimeout = new TimeSpan(1, 0, 0),
					TransactionFlow = false,
					HostNameComparisonMode = System.ServiceModel.HostNameComparisonMode.StrongWildcard,
					MaxBufferPoolSize = 104857600L,
					MaxReceivedMessageSize = 104857600L,
					MessageEncoding = System.ServiceModel.WSMessageEncoding.Mtom,
					TextEncoding = System.Text.Encoding.UTF8,
					UseDefaultWebProxy = true
				};
				// The byte, string and array quotas are raised to the same 100 MB as the message
				// limit so large payloads fit. MaxDepth 32 and MaxNameTableCharCount 16384 stay at
				// the WCF defaults.
				binding.ReaderQuotas.MaxDepth = 32;
				binding.ReaderQuotas.MaxBytesPerRead = 104857600;
				binding.ReaderQuotas.MaxStringContentLength = 104857600;
				binding.ReaderQuotas.MaxArrayLength = 104857600;
				binding.ReaderQuotas.MaxNameTableCharCount = 16384;
				binding.ReliableSession.Ordered = true;
				binding.ReliableSession.InactivityTimeout = new TimeSpan(0, 10, 0);
				// Reliable sessions are off, so the Ordered and InactivityTimeout values set above
				// have no effect.
				binding.ReliableSession.Enabled = false;
				binding.Security.Transport.Realm = "";
				binding.Security.Message.NegotiateServiceCredential = true;
				binding.Security.Message.EstablishSecurityContext = true;
				// Anonymous or username/password mode uses plain transport security with no HTTP
				// client credential. Windows mode switches to TransportWithMessageCredential with
				// Windows credentials for the client and proxy. Any other mode keeps the
				// constructor's Transport mode and default credential types.
				switch (_credentialsProvider.RequestedAuthMode)
				{
					case Mirilix.Studio.Client.RequestedAuthenticationMode.AnonymousOrUsernamePassword:
						binding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None;
						binding.Security.Transport.ProxyCredentialType = System.ServiceModel.HttpProxyCredentialType.None;
						binding.Security.Message.ClientCredentialType = System.ServiceModel.MessageCredentialType.Windows;
						binding.Security.Mode = System.ServiceModel.SecurityMode.Transport;
						break;
					case Mirilix.Studio.Client.RequestedAuthenticationMode.WindowsAuthentication:
						binding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Windows;
						binding.Security.Transport.ProxyCredentialType = System.ServiceModel.HttpProxyCredentialType.Windows;
						binding.Security.Message.ClientCredentialType = System.ServiceModel.MessageCredentialType.Windows;
						binding.Security.Mode = System.ServiceModel.SecurityMode.TransportWithMessageCredential;
						break;
				}
				return binding;
			}
		}

		// Token: 0x06002F25 RID: 12069 RVA: 0x001BC8B0 File Offset: 0x001BAAB0
		public ClientFactory(ICredentialsProvider credentialsProvider, Mirilix.Studio.Client.Cache.IHostnameProvider hostnameProvider)
		{
			_credentialsProvider = credentialsProvider;
			_hostnameProvider = hostnameProvider;
		}

		// Token: 0x06002F27 RID: 12071 RVA: 0x001BC8F8 File Offset: 0x001BAAF8
		private System.ServiceModel.EndpointAddress CreateEndpointAddress()
		{
			string addr = null;
			// Only these two modes set an address; any other mode passes a null string to
			// EndpointAddress.
			switch (_credentialsProvider.RequestedAuthMode)
			{
				case Mirilix.Studio.Client.RequestedAuthenticationMode.AnonymousOrUsernamePassword:
					addr = StudioManager.HostnameProvider.WcfHostname;
					break;
				case Mirilix.Studio.Client.RequestedAuthenticationMode.WindowsAuthentication:
					addr = StudioManager.HostnameProvider.WinAuthWcfHostname;
					break;
			}
			return new System.ServiceModel.EndpointAddress(addr);
		}

		// Token: 0x06002F28 RID: 12072 RVA: 0x001BC940 File Offset: 0x001BAB40
        public IDataService CreateClient(string pUserAgent)
		{
            // The binding and the address each read RequestedAuthMode separately. They match only
            // if the mode does not change between the two reads.
            System.ServiceModel.Channels.Binding binding = this.WcfBinding;
            System.ServiceModel.EndpointAddress endpointAddress = this.CreateEndpointAddress();
            var dataService = new DataServiceClient(binding,endpointAddress);
			// The culture name is taken from the thread calling CreateClient, at creation time,
			// and is fixed for the client's lifetime.
			dataService.Endpoint.Behaviors.Add(new StudioHttpHeaderEndpointBehavior(pUserAgent,Thread.CurrentThread.CurrentUICulture.Name));
            return dataService;
		}

		private readonly ICredentialsProvider _credentialsProvider;

		private readonly Mirilix.Studio.Client.Cache.IHostnameProvider _hostnameProvider;
	}
}
