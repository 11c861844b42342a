/*
 * Fetches the project list over HTTP with a bearer token and deserializes it, blocking on the
 * async calls through Result. A placeholder project with id -1 comes first, followed by the
 * server's projects in response order.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

using NLog;
using System;

namespace NavisworksExportBIM.Project
{
    public class ProjectsLoader
    {

        static Logger logger = LogManager.GetCurrentClassLogger();

        public static List<Project> LoadProjects(string projectListURL, string accessToken)
        {

            List<Project> projectList = new List<Project>();
            
            string data;
            using (HttpClient hc = new HttpClient())
            {
                hc.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                using (HttpResponseMessage response = hc.GetAsync(projectListURL).Result)
                {
                    // A 401 response becomes UnauthorizedAccessException; any other non-success
                    // status throws HttpRequestException from EnsureSuccessStatusCode.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        throw new UnauthorizedAccessException("Unauthorized access to a server resource.");
                    }
                    response.EnsureSuccessStatusCode();
                    data = response.Content.ReadAsStringAsync().Result;
                }
            }

            // Inserted before the deserialized list, so index 0 of the returned list is the
            // placeholder.
            projectList.Add(new Project("-1", "Please, select a project", new List<Model>()));
            projectList.AddRange(JsonConvert.DeserializeObject<List<Project>>(data));

            return projectList;
        }
    }
}
