namespace CalvoNia.Utils
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Security.Cryptography;

    /// <summary>
    /// Sends an export archive to the service as a multipart form upload.
    /// </summary>
    public static class FileUploadUtil
    {
        /// <summary>
        /// The MD5 hash of the file as lower-case hex, sent with the upload so the service can
        /// check the archive it received.
        /// </summary>
        public static string CalculateMD5(string filename)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(filename))
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
            }
        }

        /// <summary>
        /// Posts the file with the extra form fields, signed in with the access token. A 401
        /// becomes UnauthorizedAccessException; other failure statuses throw from
        /// EnsureSuccessStatusCode.
        /// </summary>
        public static void Upload(string url, Dictionary<string, string> additionalPayload, string fileParamName, string fileName, byte[] fileData, string accessToken)
        {
            HttpClient client = new HttpClient {
                DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("Bearer", accessToken) }
            };

            MultipartFormDataContent content = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> field in additionalPayload)
                content.Add(new StringContent(field.Value ?? ""), field.Key);
            content.Add(new ByteArrayContent(fileData), fileParamName, fileName);

            HttpResponseMessage response = client.PostAsync(url, content).Result;
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedAccessException("Unauthorized access to a server resource.");
            }
            else response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Posts the file alone to the orchestrator, which takes uploads without sign-in.
        /// </summary>
        public static void UploadToOrchestrator(string url, string fileParamName, string fileName, byte[] fileData)
        {
            HttpClient client = new HttpClient();

            MultipartFormDataContent content = new MultipartFormDataContent();
            content.Add(new ByteArrayContent(fileData), fileParamName, fileName);

            client.PostAsync(url, content).Result.EnsureSuccessStatusCode();
        }
    }
}
