using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace Mirilix.Windows.Tabs.Studio.Models {
    /// <summary>
    /// Represents an http header message inspector that allows an http header to be added as
    /// a requirement.
    /// </summary>
    public class StudioHttpHeaderMessageInspector : IClientMessageInspector {
        private string _requiredHeaderKey;
        private string _requiredHeaderValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="StudioHttpHeaderMessageInspector"/> class.
        /// </summary>
        /// <param name="headerName">The http header name that will be used with every request.</param>
        /// <param name="headerValue">The http header value that will be used with every request.</param>
        public StudioHttpHeaderMessageInspector(string headerName, string headerValue) {
            this._requiredHeaderKey = headerName;
            this._requiredHeaderValue = headerValue;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState) {
        }

        /// <summary>
        /// Only adds the header when it is missing or empty, so a value already set by the caller
        /// wins. Returns null because AfterReceiveReply ignores the correlation state.
        /// </summary>
        public object BeforeSendRequest(ref Message request, IClientChannel channel) {
            // Initialize the Http headers
            HttpRequestMessageProperty httpRequestMessage;

            // Check to see if HttpRequestMessageProperty does not exist in outgoing request
            object requestMessageProperty;
            // An existing HttpRequestMessageProperty must be reused: adding a second one under the
            // same name would throw from Properties.Add.
            if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out requestMessageProperty)) {
                httpRequestMessage = requestMessageProperty as HttpRequestMessageProperty;

                // See if the header already exists, if not then add the required custom header
                if (string.IsNullOrEmpty(httpRequestMessage.Headers[this._requiredHeaderKey])) {
                    // The indexer sets the header whether or not the key exists, which also
                    // replaces an empty value.
                    httpRequestMessage.Headers[this._requiredHeaderKey] = this._requiredHeaderValue;
                }
            } else {
                // If HttpRequestMessageProperty doesn't exists, create it and add the custom header
                httpRequestMessage = new HttpRequestMessageProperty();
                // A new property starts with no headers, so Add cannot meet a duplicate key here.
                httpRequestMessage.Headers.Add(this._requiredHeaderKey, this._requiredHeaderValue);

                // Add the HttpRequestMessageProperty to the outgoing object (only works on the client side)
                request.Properties.Add(HttpRequestMessageProperty.Name, httpRequestMessage);
            }

            return null;
        }
    }
}
