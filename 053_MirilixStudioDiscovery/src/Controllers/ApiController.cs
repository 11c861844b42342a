/*
 * Serves the API catalogue over HTTP by passing each read to an injected IApiRepository. Both
 * actions first hand the current request to a helper that reads its User-Agent header, then return
 * what the repository gives.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using Mirilix.Studio.Discovery.Models;
using Mirilix.Studio.Discovery.Repository;

namespace Mirilix.Studio.Discovery.Controllers
{
    public class ApiController : System.Web.Http.ApiController
    {
        private readonly IApiRepository _apiRepository;

        /// <summary>
        /// The repository is required, so a null one fails construction at once rather than on the
        /// first request.
        /// </summary>
        public ApiController(IApiRepository repository)
        {
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }
            _apiRepository = repository;
        }

        public IEnumerable<Api> GetAll()
        {
            GetUserAgentFromRequest(Request);

            return _apiRepository.GetAll();
        }

        public Api Get(string id)
        {
            GetUserAgentFromRequest(Request);

            // For the in-memory store, an unknown id yields null.
            return _apiRepository.Get(id);
        }

        private string GetUserAgentFromRequest(HttpRequestMessage request)
        {
            // A null request yields an empty string instead of a NullReferenceException.
            if (request == null)
            {
                return string.Empty;
            }

            var ua = request.Headers.UserAgent.ToString();

            return ua;
        }
    }
}
