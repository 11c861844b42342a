/*
 * Generic response wrapper that pairs typed Content with the status code, any HttpError body and
 * the raw HttpResponseMessage.
 */
namespace Mirilix.Licensing.Client.Responses
{
    public class ProviderResponseMessage<T>
    {
        public bool IsSuccessStatusCode
        {
            get
            {
                // Success means 200 through 299 inclusive, so 204 succeeds and 300 does not.
                return (int)this.StatusCode >= 200 && (int)this.StatusCode < 300;
            }
        }

        public ProviderStatusCode StatusCode { get; set; }


        public HttpError HttpError { get; set; }

        public T Content { get; set; }

        public System.Net.Http.HttpResponseMessage HttpResponseMessage { get; set; }
    }
}
