// Stand-in for the account service's client (Mirilix.Acme.RevuClient.RevuAuthorizationClient): the account service is not
// rebuilt here, so every request is refused.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Acme.RevuClient.Models;

namespace Mirilix.Acme.RevuClient
{
    public class RevuAuthorizationClient
    {
        public RevuAuthorizationClient(string authority, string clientId, string clientSecret, string resourceId, HttpMessageHandler handler, Uri baseAddress)
        {
            BaseAddress = baseAddress;
        }

        public Uri BaseAddress { get; }

        public Task<ServiceResponse> GetOpenIdInformationAsync(string email)
        {
            var refused = new TaskCompletionSource<ServiceResponse>();
            refused.SetException(new HttpRequestException("The account service at " + BaseAddress + " is not available here."));
            return refused.Task;
        }
    }
}
