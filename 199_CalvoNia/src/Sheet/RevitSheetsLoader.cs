/*
 * Fetches a project's sheet list from a web service using a bearer token and turns the JSON reply
 * into RevitSheet objects. It blocks the calling thread until the reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace CalvoNia.Sheet
{
    public class RevitSheetsLoader
    {
        public static List<RevitSheet> LoadRevitSheets(string projectId, string revitSheetsListURL, string accessToken)
        {
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                // The project id is appended as is, as the only query parameter, so the base URL
                // must not already carry a query string.
                var uriStr = revitSheetsListURL + "?projectId=" + projectId;

                using (var response = httpClient.GetAsync(uriStr).Result)
                {
                    // A 401 reply becomes UnauthorizedAccessException so callers can treat a bad
                    // token on its own; any other failure status throws HttpRequestException from
                    // EnsureSuccessStatusCode.
                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        throw new UnauthorizedAccessException("Unauthorized access to a server resource.");
                    }
                    response.EnsureSuccessStatusCode();
                    var jsonString = response.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<List<RevitSheet>>(jsonString);
                }
            }
        }
    }
}
