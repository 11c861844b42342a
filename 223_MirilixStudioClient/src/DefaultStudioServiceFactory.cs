/*
 * Builds a new WCF client for the data service over HTTPS. CreateDataService configures a
 * WSHttpBinding and points it at the address that CreateUrlFromHostname derives from the host
 * name. It then attaches the behavior from CreateHttpHeaderEndpointBehavior, which stamps the user
 * agent and the current UI culture onto every request. The client is returned without being
 * opened, and the behavior is added while the endpoint is still open to changes.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;
using System.Threading;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Studio.Client
{
	public class DefaultStudioServiceFactory : IStudioServiceFactory
	{
		public IDataService CreateDataService(string pHostname, string pUserAgent)
		{
			WSHttpBinding wsSecurityHttpBinding = new WSHttpBinding(SecurityMode.Transport);
			wsSecurityHttpBinding.AllowCookies = false;
			wsSecurityHttpBinding.BypassProxyOnLocal = false;
			// Close, open, send and receive each time out after one hour, because TimeSpan(1, 0,
			// 0) means hours, minutes, seconds. A stalled call can therefore hold its caller that
			// long.
			wsSecurityHttpBinding.CloseTimeout = new System.TimeSpan(1, 0, 0);
			wsSecurityHttpBinding.OpenTimeout = new System.TimeSpan(1, 0, 0);
			wsSecurityHttpBinding.ReceiveTimeout = new System.TimeSpan(1, 0, 0);
			wsSecurityHttpBinding.SendTimeout = new System.TimeSpan(1, 0, 0);
			wsSecurityHttpBinding.TransactionFlow = false;
			wsSecurityHttpBinding.HostNameComparisonMode = System.ServiceModel.HostNameComparisonMode.StrongWildcard;
			// Message size and reader quotas are capped at 10485760 bytes, which is 10 × 1024 ×
			// 1024 or 10 MiB. A larger reply makes the call fail with a quota error instead of
			// being cut short.
			wsSecurityHttpBinding.MaxBufferPoolSize = 10485760;
			wsSecurityHttpBinding.MaxReceivedMessageSize = 10485760;
			// MTOM carries binary parts raw instead of as base64 text, so byte arrays are not
			// inflated against the size cap.
			wsSecurityHttpBinding.MessageEncoding = System.ServiceModel.WSMessageEncoding.Mtom;
			wsSecurityHttpBinding.TextEncoding = System.Text.Encoding.UTF8;
			wsSecurityHttpBinding.UseDefaultWebProxy = true;
			wsSecurityHttpBinding.ReaderQuotas.MaxDepth = 32;
			wsSecurityHttpBinding.ReaderQuotas.MaxBytesPerRead = 10485760;
			wsSecurityHttpBinding.ReaderQuotas.MaxStringContentLength = 10485760;
			wsSecurityHttpBinding.ReaderQuotas.MaxArrayLength = 10485760;
			wsSecurityHttpBinding.ReaderQuotas.MaxNameTableCharCount = 16384;
			wsSecurityHttpBinding.ReliableSession.Ordered = true;
			wsSecurityHttpBinding.ReliableSession.InactivityTimeout = new System.TimeSpan(0, 10, 0);
			wsSecurityHttpBinding.ReliableSession.Enabled = false;
			wsSecurityHttpBinding.Security.Mode = System.ServiceModel.SecurityMode.Transport;
			wsSecurityHttpBinding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None;
			wsSecurityHttpBinding.Security.Transport.ProxyCredentialType = System.ServiceModel.HttpProxyCredentialType.None;
			wsSecurityHttpBinding.Security.Transport.Realm = "";
			wsSecurityHttpBinding.Security.Message.ClientCredentialType = System.ServiceModel.MessageCredentialType.Windows;
			wsSecurityHttpBinding.Security.Message.NegotiateServiceCredential = true;
			wsSecurityHttpBinding.Security.Message.EstablishSecurityContext = true;

			string uri = CreateUrlFromHostname(pHostname);
			EndpointAddress remoteAddress = new EndpointAddress(uri);

			DataServiceClient dataServiceClient = new DataServiceClient(wsSecurityHttpBinding, remoteAddress);

			IEndpointBehavior httpHeaderEndpointBehavior = CreateHttpHeaderEndpointBehavior(pUserAgent);
			dataServiceClient.Endpoint.Behaviors.Add(httpHeaderEndpointBehavior);

			return dataServiceClient;
		}

		public IEndpointBehavior CreateHttpHeaderEndpointBehavior(string pUserAgent)
		{
			// The Accept-Language value is read from the calling thread's UI culture right here. A
			// later culture change does not reach a client that is already built.
			return new StudioHttpHeaderEndpointBehavior(pUserAgent, Thread.CurrentThread.CurrentUICulture.Name);
		}

		public string CreateUrlFromHostname(string pHostname)
		{
			// The host is placed verbatim into a fixed HTTPS service path, so it may include a
			// port such as host:8443 but not a scheme.
			return String.Format("https://{0}/RevuDataConnector/RevuDataConnector.DataService.svc", pHostname);
		}
	}
}
