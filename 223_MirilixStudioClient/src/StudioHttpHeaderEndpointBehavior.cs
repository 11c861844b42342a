/*
 * Adds HTTP headers to outgoing WCF client calls. The endpoint behavior registers two message
 * inspectors, one for user-agent and one for accept-language, and each writes its header into the
 * request's HTTP property before the request is sent. Only the client side does any work, because
 * the other IEndpointBehavior members are empty.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;

namespace Mirilix.Studio.Client
{
	public class StudioHttpHeaderMessageInspector : IClientMessageInspector
	{
		private string m_sHeaderName;
		private string m_sHeaderValue;

		public StudioHttpHeaderMessageInspector(string headerName, string headerValue)
		{
			m_sHeaderName = headerName;
			m_sHeaderValue = headerValue;
		}

		public void AfterReceiveReply(ref Message reply, object correlationState)
		{

		}

		public object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
		{
			HttpRequestMessageProperty requestMessageProperty;
			object requestMessageObject;
			// If the message already has an HTTP property, a non-empty header of this name is left
			// in place, so a value set earlier wins. Otherwise a new property holding just this
			// header is created and attached.
			if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out requestMessageObject))
			{
				requestMessageProperty = (requestMessageObject as HttpRequestMessageProperty);
				if (string.IsNullOrEmpty(requestMessageProperty.Headers[m_sHeaderName]))
					requestMessageProperty.Headers[m_sHeaderName] = m_sHeaderValue;
			}
			else
			{
				requestMessageProperty = new HttpRequestMessageProperty();
				requestMessageProperty.Headers.Add(m_sHeaderName, m_sHeaderValue);
				request.Properties.Add(HttpRequestMessageProperty.Name, requestMessageProperty);
			}

			return null;
		}
	}

	public class StudioHttpHeaderEndpointBehavior : IEndpointBehavior
	{
		private string m_sUserAgent;
		private string m_sAcceptLanguage;

		public StudioHttpHeaderEndpointBehavior(string userAgent, string acceptLanguage)
		{
			m_sUserAgent = userAgent;
			m_sAcceptLanguage = acceptLanguage;
		}

		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{

		}

		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{

		}

		public void Validate(ServiceEndpoint endpoint)
		{

		}

		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
			// Inspectors run in list order, so user-agent is handled first, and the
			// accept-language inspector finds the property the first one created.
			clientRuntime.MessageInspectors.Add(new StudioHttpHeaderMessageInspector("user-agent", m_sUserAgent));
			clientRuntime.MessageInspectors.Add(new StudioHttpHeaderMessageInspector("accept-language", m_sAcceptLanguage));
		}
	}
}
