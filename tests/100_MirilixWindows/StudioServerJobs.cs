extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DradeZa;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Tests.Framework;
using RevuProgram = revu100::Mirilix.Windows.Revu;
using revu100::Mirilix.Windows.Tabs.Studio.Models;
using Project = Mirilix.Studio.Data.ResponseObjects.Project;
using Session = Mirilix.Studio.Data.ResponseObjects.Session;
using ProjectType = Mirilix.Studio.Client.ProjectType;
using StorageLocationType = revu100::Mirilix.Windows.Tabs.Studio.StorageLocationType;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The collaboration panel's web service (the one its container builds: WCF over https, MTOM)
    /// against a loopback server that answers the data service's SOAP operations with the
    /// server's response objects serialised as the server does.
    /// </summary>
    [Collection("Redline.Core")]
    public class StudioServerJobs
    {
        [Fact]
        public void The_panel_lists_the_projects_and_a_projects_sessions_from_the_server()
        {
            var owned = new MirilixCollaborationResponse();
            owned.Projects.Add(new Project { PublicID = "111-222-333", Name = "Tower", OwnerEmail = "ann@example.com", ContentHost = "db" });
            var joined = new MirilixCollaborationResponse();
            joined.Projects.Add(new Project { PublicID = "111-222-333", Name = "Tower", OwnerEmail = "ann@example.com", ContentHost = "db" });
            joined.Projects.Add(new Project { PublicID = "444-555-666", Name = "Bridge", OwnerEmail = "bob@example.com", ContentHost = "s3" });
            var sessions = new MirilixCollaborationResponse();
            sessions.Sessions.Add(new Session { PublicID = "123-456-789", Name = "Review", OwnerEmail = "bob@example.com" });

            using (var server = new SoapServer(op =>
            {
                switch (op.Name)
                {
                    case "GetUserToken": return "<GetUserTokenResult>tok-1</GetUserTokenResult><errorCode>0</errorCode>";
                    case "GetProjectsOwned": return SoapServer.Result(op, Serialization.SerializeObjectToXML(owned));
                    case "GetProjectsJoined": return SoapServer.Result(op, Serialization.SerializeObjectToXML(joined));
                    case "GetProjectSessions": return SoapServer.Result(op, Serialization.SerializeObjectToXML(sessions));
                    case "GetErrorMessage": return SoapServer.Result(op, "The operation completed.");
                    default: return null;
                }
            }))
            using (new PanelServer(server.Host))
            {
                var client = StudioContainer.Instance.ResolveStudioClient();

                // the owned projects first; a joined project that is also owned is listed once
                var projects = client.GetProjects();
                Assert.Equal(new[] { "Tower", "Bridge" }, projects.Select(p => p.Name));
                Assert.Equal(new[] { ProjectType.Created, ProjectType.Joined }, projects.Select(p => p.Type).ToArray());
                Assert.Equal(new[] { StorageLocationType.StudioServerDB, StorageLocationType.AmazonS3Cloud }, projects.Select(p => p.StorageLocation).ToArray());

                var listed = client.GetSessionsForProject("111-222-333").Single();
                Assert.Equal("Review", listed.Name);
                Assert.Equal("123-456-789", listed.PublicID);

                // signed in once with the preferences' account; each call carries the token; code 0 is
                // outside the facade's list of known error codes, so each answer is followed by a
                // message lookup, whose text the facade drops
                Assert.Equal(new[] { "GetUserToken", "GetProjectsOwned", "GetErrorMessage", "GetProjectsJoined", "GetErrorMessage", "GetProjectSessions", "GetErrorMessage" },
                    server.Seen.Select(o => o.Name));
                Assert.Contains("ann@example.com", server.Seen[0].Body);
                Assert.Contains(">tok-1<", server.Seen[1].Body);
                Assert.Contains(">111-222-333<", server.Seen[5].Body);
            }
        }

        [Fact]
        public void A_joined_projects_document_comes_down_from_the_server_to_its_working_path()
        {
            byte[] document = Encoding.ASCII.GetBytes("%PDF-1.4\n%plan of the tower\n%%EOF\n");
            var projects = new MirilixCollaborationResponse();
            projects.Projects.Add(new Project { PublicID = "111-222-333", Name = "Tower", OwnerEmail = "bob@example.com", ContentHost = "db" });

            using (var server = new SoapServer(op =>
            {
                switch (op.Name)
                {
                    case "GetUserToken": return "<GetUserTokenResult>tok-1</GetUserTokenResult><errorCode>0</errorCode>";
                    case "GetProjectsJoined": return SoapServer.Result(op, Serialization.SerializeObjectToXML(projects));
                    case "DownloadProjectFile": return "<DownloadProjectFileResult>" + Convert.ToBase64String(document) + "</DownloadProjectFileResult><errorCode>0</errorCode>";
                    case "GetErrorMessage": return SoapServer.Result(op, "The operation completed.");
                    default: return null;
                }
            }))
            using (new PanelServer(server.Host))
            {
                var webService = (StudioWebService)StudioContainer.Instance.ResolveWebServiceReference();
                var project = new revu100::Mirilix.Windows.Tabs.Studio.Models.Project(webService.GetProjectsJoined().Projects.Single(), ProjectType.Joined);
                var file = (revu100::Mirilix.Windows.Tabs.Studio.Models.ProjectFile)project.CreateFile(0, "plan.pdf");
                file.ID = 42;
                file.Size = document.Length;
                var context = new ProjectContext(StudioContainer.Instance.ResolveCredentialsProvider(), project, webService);

                string path = Path.Combine(Path.GetTempPath(), "g13-" + Guid.NewGuid().ToString("N") + ".pdf");
                try
                {
                    context.DownloadProjectFileTo(path, file);
                    Assert.Equal(document, File.ReadAllBytes(path));
                }
                finally
                {
                    File.Delete(path);
                }
                // a file below one chunk comes in one call, named by its project and item
                var download = server.Seen.Single(o => o.Name == "DownloadProjectFile");
                Assert.Contains(">111-222-333<", download.Body);
                Assert.Contains(">42<", download.Body);
            }
        }

        [Fact]
        public void Forgetting_a_session_that_the_server_refuses_fails_with_the_servers_code()
        {
            using (var server = new SoapServer(op =>
            {
                switch (op.Name)
                {
                    case "GetUserToken": return "<GetUserTokenResult>tok-1</GetUserTokenResult><errorCode>0</errorCode>";
                    case "ForgetSession": return "<errorCode>11009</errorCode>";
                    case "GetErrorMessage": return SoapServer.Result(op, "The session no longer exists.");
                    default: return null;
                }
            }))
            using (new PanelServer(server.Host))
            {
                var client = StudioContainer.Instance.ResolveStudioClient();

                var e = Assert.Throws<Mirilix.Utilities.Collaboration.StudioException>(() => client.ForgetSession("123-456-789"));
                Assert.Equal(11009, e.ErrorCode);
            }
        }

        /// <summary>
        /// The program's studio host, account and user code for the time of a test; the
        /// container's web service is built again on the next resolve.
        /// </summary>
        internal sealed class PanelServer : IDisposable
        {
            private readonly string m_url, m_email, m_password;

            public PanelServer(string pHost)
            {
                Assert.NotNull(RedlineContainer.Host);
                m_url = APreferences.Keg.StudioURL;
                m_email = APreferences.Keg.SessionUserEmail;
                m_password = APreferences.Keg.SessionUserPassword;
                APreferences.Keg.StudioURL = pHost;
                APreferences.Keg.SessionUserEmail = "ann@example.com";
                APreferences.Keg.SessionUserPassword = "secret";
                Release();
                // the running program, as far as the panel's user agent and user code read it (its edition)
                var program = (RevuProgram)FormatterServices.GetUninitializedObject(typeof(RevuProgram));
                GC.SuppressFinalize(program);
                RevuProgram.Application = program;
            }

            private static void Release()
            {
                StudioContainer.Instance.ReleaseStudioClient();
                StudioContainer.Instance.ReleaseWebServiceReference();
                StudioContainer.Instance.ReleaseStudioCacheService();
                StudioContainer.Instance.ReleaseCredentialsProvider();
                StudioContainer.Instance.ReleaseUserCodeProvider();
            }

            public void Dispose()
            {
                APreferences.Keg.StudioURL = m_url;
                APreferences.Keg.SessionUserEmail = m_email;
                APreferences.Keg.SessionUserPassword = m_password;
                Release();
                RevuProgram.Application = null;
            }
        }
    }

    /// <summary>
    /// A loopback https listener that reads the data service's SOAP 1.2 requests (MTOM) and answers
    /// each operation with the body the test gives, in the same MTOM form.
    /// </summary>
    internal sealed class SoapServer : IDisposable
    {
        internal sealed class Operation
        {
            public string Name, Body;
        }

        // a self-signed certificate for CN=localhost, made for this loopback listener only
        private const string Certificate =
            "MIIJQQIBAzCCCQcGCSqGSIb3DQEHAaCCCPgEggj0MIII8DCCA68GCSqGSIb3DQEHBqCCA6AwggOcAgEAMIIDlQYJKoZIhvcN" +
            "AQcBMBwGCiqGSIb3DQEMAQMwDgQI1Bkp8VILLisCAggAgIIDaI1aGiKjJ61Sb89o8KUO7lZZWa0jue44fB4PhgAZNLcoPVJm" +
            "PYHmVsP0ukA3DUXvlaxVyK1Wyphbf9DUvDFLrw5Z+Xh7UGAaaaTKa353KimFUkoRfUTUlQ6jkQLCk9XS4So1Emr/Jehr6FON" +
            "0nrg6TzJRzITabF9vpme4Qjm85t9sEvHh8YO7R+vzDDb9ucaoz20rkfhqEJjonqaSX1MEQcNB9xXvOsqOghcyTEqHPQJF/um" +
            "lFETTJXBB2th/2naOiCVHgTaIDnA1BIiaL60lcSYfnaUnLFJ4sKgzLjTALUMoBbyDZtbrLrnblG18J2EHK5DQnK1xoA3Qumv" +
            "55Wk809Dq75i56/oOil2ZXediVbaXfNYlwlJt/yo6qBRfgyvlIlRhjG/Sn/eG+yx/pnUWyPPSVkXO48uCzRvueiS/D9HN/yw" +
            "e/neJepRIJAOPXoNWclbjG59xBxjuy+0S/H3+rNpHe2GASHReZPTqiJM7+wEEd54MyK14fdGMwGwZlNF50z0wuHqx29rYBC3" +
            "JTespxnV2wHwDcrEB9865DjlkmELS7f93BODR1sFatM1nRfeSWyMleTCOkUeNBQKWEO1Dnhc9xja/Q9j01fZiBlyxZcpoTuc" +
            "3EBb/r6kTF4F305JYOHKoxbRDW/c8DASaHQpJ9b0p6CoX8eeukZNqamfPJ5jhNECExtr8ReC2NHtYhQMV2VgMtZPDt6trzQH" +
            "z1AJok1S0DDv2UUuDkfZWo11TBnaD82yRwnsRnrXh3JLzQhyPYzRAEPhtWL4FEhHMyxrIdKHVICcv6QdLgajrYOBHbuvD/vX" +
            "3T5hqJ9ji5XdxoYp3Hx0NMn2EIDihlHHDG9dM2LitwDZOAy60Y62raUKUOmTJdR0YDxEK9SvskdiAnDX7yTPNmkD1vyiKTy7" +
            "qHH2GQHqSNWqEeY94GJtGMg7Dw6Rx65J41tYo667fo3BDrsN01d1jFQS/UO5GN9BiGhiJvQq6jD9aApNJ/NO5TKkP5282Jgu" +
            "jxLAppdX1y1qJPDE01VZ6sH3Q3IWu2+5NGj6Vmmqr3ObBr86XM7x7i6ldsx0l2JsvcfyVAKfXU9QOA7at/TtWJbAKnTyfIxt" +
            "Wct+wvqardZHnVmeOonobYtXddRWH5pRIlW19ByvpBIICvpRhu74gHC8YGJgMIIFOQYJKoZIhvcNAQcBoIIFKgSCBSYwggUi" +
            "MIIFHgYLKoZIhvcNAQwKAQKgggTmMIIE4jAcBgoqhkiG9w0BDAEDMA4ECI2AeDwZKcMMAgIIAASCBMAHwvzStO7sffQFsa/K" +
            "o1bPi9isdclmfG8T9Ms+7LF+kx/BnOUqaYnQuwHFpaktqvwGUIGKJO4i9euIIi2HFtlYaYyZUD7m2oaLk9zYxeSiwsuPcIJV" +
            "3qxeSuWP9Q3X29s/NS8WRxkVVWZ26tLLfeSyLm9CWaFVvnBjyiNTp16QJXGs+L3GbBnQXBGetWgPWp2sgZQvJGfloLcJG01C" +
            "JwYpE7s67ijbH8kqskP757dEeECuIpOfGvpcaK5gjjW9R0Apts/jS/pKx2JWUGas+0vXsQj6zQBmNdd51WYw5UkGfm3AWXtx" +
            "E4zcqNYmjebaPczk/79132ORztwLzqPhMSUaKezdzYvxrQ9mn7N4qVAkDQmBSzsGFbro+y2Io8Exp5nCToTBZ8GPTSgJwdio" +
            "N/XJ9N/jmJccKa5v1MgacqmGWpVAaBEEE4J3742Zw4yL33svag3datZeUJSrWqM9YTOmey/BnINXKhVi1aptz6LPXkJEQ5UY" +
            "WQtNsG8vYsqKkAcDVkezWr6uMdkwg72gvv+uq9QrjT7uuHLLsewFcS96/ypp39y8FYIDqcQE03GMSN+BDF+0x+KDhBYt8SyY" +
            "fNOvLsZuDzjJMXtLUbrN/BcAzekazS+nMcsZ8l2uR5BtEUujwyqmmyZCDQVIrAAnDgECVJdFBqPQZb6P6Sp6LPLKs1VnGZaB" +
            "HZhoRWivuiRorPGqMT3FGYonY5TrfmQ06hZKSe1EI6uhafVNx7oyqFI6KOOzbgU1Fyy0UOYZW7K+WSFHhlEo9TkjMYXRiSTJ" +
            "Gka+H1bPemDB1AESl9QZfsh7kj0f68m3PTnvqBhE12do16npVAzqGLRM/gFN8a++nQ5vsdkVQzRLSePYG2SDeqmoNMULdXOF" +
            "ix3sHZSJ5Zu93fE+NnALtobVveI4VydLgZmwiwR8GtgxRuI4IeDJNdYAQi/yBVOUrTqFhZyrcMljU4IzN53SjEY1R5NhUDMy" +
            "Db4Rv0xQBerrzt4mnxxvZaRH5ZYvgrMX0rfAmrCPKqMZRVteNAEWgm+efGBvUMKq2fwrSjC10URJV51Pd1G1GfbeMIVHJ3Xt" +
            "4PXpbHTbdv2LZ1hyL81PBN7eKRM7Lvyvw9S+eokyp3i18ZNMafe6uK95he8KQnyMhQndwoJJcmqfyDPRjJImjx8LUZw32k2n" +
            "3zcvIMd224AEPa2/EJiXMNkV4Q3V/dInflC4ICtr8wZ0qzEDKCdF7MnI0DmJ6zB6ympvwtXPGxSb0EOnCh/mLJu+uWbyqcnu" +
            "0z/5N/MT6J/FCSdKIg1jqtHS1NprWc8LOg9iAmV/NX1V4i9XZ6+7RReLujloTUVBfiWXN2TY+hWMO4AdvP95ocuL6tXbw/98" +
            "3VUjVXLBWoIIxdma7uXvc5Q9fjEnv8O+CNH0D3Jorp0XcNw7OqFZYqMWr/pfNrGMxA34k49XE19hRH5z1vUsNjKwi1x96I3j" +
            "xkydzRFfEeNbq18MxD+2qXxEZu2QuErY38nT/7rddJ5zLX6YwXumlc4Ukm7RqJuHOy+4NgCnUA79zsZqzUvEzyRQZ5SnG/Cx" +
            "flhH6+RAL33xNyPGzIFm/szoOKYHjIhFy4h/gHH1W0nlRKy7uzSim/gBO+RHHL7k5GdrMSUwIwYJKoZIhvcNAQkVMRYEFCYu" +
            "1TlFfZ4PrL/nL70yPvIT4W4NMDEwITAJBgUrDgMCGgUABBRlvSeGB2MSUVOLmoh6xINlq4j1GgQIZWTI7QCqyvwCAggA";

        private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Func<Operation, string> m_answer;
        private readonly X509Certificate2 m_certificate = new X509Certificate2(Convert.FromBase64String(Certificate), "x");
        private readonly RemoteCertificateValidationCallback m_validation;
        public readonly List<Operation> Seen = new List<Operation>();

        public SoapServer(Func<Operation, string> pAnswer)
        {
            m_answer = pAnswer;
            m_validation = ServicePointManager.ServerCertificateValidationCallback;
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Host => "127.0.0.1:" + ((IPEndPoint)m_listener.LocalEndpoint).Port;

        /// <summary>The result element of an operation answering a string, with error code 0.</summary>
        public static string Result(Operation pOperation, string pValue)
        {
            return "<" + pOperation.Name + "Result>" + WebUtility.HtmlEncode(pValue) + "</" + pOperation.Name + "Result><errorCode>0</errorCode>";
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = m_listener.AcceptTcpClient())
                    using (var ssl = new SslStream(client.GetStream()))
                    {
                        ssl.AuthenticateAsServer(m_certificate);
                        while (Answer(ssl)) { }
                    }
                }
            }
            catch (Exception) { }
        }

        private bool Answer(Stream pStream)
        {
            if (ReadLine(pStream) == "")
                return false;
            int length = 0;
            string header;
            while ((header = ReadLine(pStream)) != "")
            {
                if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(header.Substring(15).Trim());
                else if (header.StartsWith("Expect:", StringComparison.OrdinalIgnoreCase))
                    Write(pStream, "HTTP/1.1 100 Continue\r\n\r\n");
            }
            var body = new byte[length];
            for (int read = 0; read < length; )
                read += pStream.Read(body, read, length - read);
            string request = Encoding.UTF8.GetString(body);
            string action = Regex.Match(request, "Action[^>]*>([^<]+)<").Groups[1].Value;
            var operation = new Operation { Name = action.Substring(action.LastIndexOf('/') + 1), Body = request };
            lock (Seen)
                Seen.Add(operation);

            string result = m_answer(operation);
            string envelope = "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:a=\"http://www.w3.org/2005/08/addressing\"><s:Header>" +
                "<a:Action s:mustUnderstand=\"1\">" + action + "Response</a:Action><a:RelatesTo>" + Regex.Match(request, "MessageID>([^<]+)<").Groups[1].Value + "</a:RelatesTo>" +
                "</s:Header><s:Body><" + operation.Name + "Response xmlns=\"https://studio.mirilix.com\">" + result + "</" + operation.Name + "Response></s:Body></s:Envelope>";
            string boundary = "uuid:" + Guid.NewGuid();
            byte[] mime = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-ID: <root>\r\nContent-Transfer-Encoding: 8bit\r\n" +
                "Content-Type: application/xop+xml;charset=utf-8;type=\"application/soap+xml\"\r\n\r\n" + envelope + "\r\n--" + boundary + "--\r\n");
            Write(pStream, "HTTP/1.1 200 OK\r\nContent-Type: multipart/related; type=\"application/xop+xml\"; start=\"<root>\"; boundary=\"" + boundary +
                "\"; start-info=\"application/soap+xml\"\r\nContent-Length: " + mime.Length + "\r\n\r\n");
            pStream.Write(mime, 0, mime.Length);
            pStream.Flush();
            return true;
        }

        private static void Write(Stream pStream, string pText)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(pText);
            pStream.Write(bytes, 0, bytes.Length);
        }

        private static string ReadLine(Stream pStream)
        {
            var line = new StringBuilder();
            for (int b = pStream.ReadByte(); b >= 0 && b != '\n'; b = pStream.ReadByte())
                if (b != '\r')
                    line.Append((char)b);
            return line.ToString();
        }

        public void Dispose()
        {
            m_listener.Stop();
            ServicePointManager.ServerCertificateValidationCallback = m_validation;
        }
    }
}
