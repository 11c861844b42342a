using System.IO;
using System.Net;
using Mirilix.Studio.API.Model;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.SDK.StudioConnection
{
    /// <summary>
    /// Asks the server's REST API which account an access token belongs to, before any connection is made with it.
    /// </summary>
    public static class UserEmailClient
    {
        /// <summary>
        /// The e-mail address of the account that the token signs in; null when the server names none.
        /// </summary>
        public static string GetIdentity(Mirilix.Core.Utilities.Authenticators.IHostnameProvider hostnameProvider, string userAgent, string accessToken)
        {
            var request = (HttpWebRequest)WebRequest.Create(hostnameProvider.RestHostname.TrimEnd('/') + "/Account/Identity");
            request.Method = "GET";
            request.Accept = "application/json";
            request.UserAgent = userAgent;
            request.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return JsonConvert.DeserializeObject<IdentityDto>(reader.ReadToEnd())?.EmailAddress;
            }
        }
    }
}
