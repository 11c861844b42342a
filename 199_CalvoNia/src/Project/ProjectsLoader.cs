/*
 * Fetches the project list from a URL with a bearer token and returns it as Project objects,
 * preceded by a placeholder entry that acts as a selection prompt.
 */
namespace CalvoNia.Project
{
    using Newtonsoft.Json;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System;

    public class ProjectsLoader
    {
        public static List<Project> LoadProjects(string projectListURL, string accessToken)
        {
            List<Project> projects = new List<Project>();

            string result;
            using (HttpClient client = new HttpClient {
                DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("Bearer", accessToken) }
            })
            {
                // Result blocks the calling thread until the request completes, and a transport
                // failure surfaces as an AggregateException.
                Task<HttpResponseMessage> task = client.GetAsync(projectListURL);

                using (HttpResponseMessage response = task.Result)
                {
                    // A 401 is reported as UnauthorizedAccessException. Any other non-success
                    // status makes EnsureSuccessStatusCode throw HttpRequestException.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        throw new UnauthorizedAccessException("Unauthorized access to a server resource.");
                    }
                    else response.EnsureSuccessStatusCode();

                    result = response.Content.ReadAsStringAsync().Result;
                }
            }
            // The placeholder with id "-1" is added before the server's projects, so index 0 of
            // the result is always this prompt entry.
            projects.Add(new Project("-1", "Please, select a project", new List<Model>()));
            projects.AddRange(JsonConvert.DeserializeObject<List<Project>>(result));

            return projects;
        }
    }
}
