using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Repositories;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    public class CacheKeyPathTests
    {
        private sealed class Codes : IUserCodeProvider
        {
            public readonly List<string> Asked = new List<string>();
            public bool HasUserCodeFor(string pServerHostname, string pUserEmail) => true;
            public int GetUserCodeFor(string pServerHostname, string pUserEmail)
            {
                Asked.Add(pServerHostname + "|" + pUserEmail);
                return 97;
            }
        }

        [Fact]
        public void Project_and_account_keys_find_the_users_metadata_files_by_server_and_email()
        {
            string project = "T" + Guid.NewGuid().ToString("N");
            string userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mirilix", "97");
            bool userDirWasThere = Directory.Exists(userDir);
            string metadata = Path.Combine(userDir, ".Metadata");
            string emails = Path.Combine(Path.GetDirectoryName(userDir), ".Emails");
            bool emailsWasThere = Directory.Exists(emails);
            try
            {
                var codes = new Codes();
                var host = new StudioHost();

                string projectFile = new ProjectPathProvider(codes).GetPath(new ProjectKey(host, "u@x.com", project));
                Assert.Equal(Path.Combine(metadata, project, "Project.xml"), projectFile);
                Assert.True(Directory.Exists(Path.Combine(metadata, project)));

                string accountFile = new AccountInfoPathProvider(codes).GetPath(new AccountKey(host, "u@x.com"));
                Assert.Equal(Path.Combine(metadata, "AccountInfo.xml"), accountFile);

                // the user code is asked for the server's display hostname and the user's e-mail
                Assert.Equal(new[] { "studio.example|u@x.com", "studio.example|u@x.com" }, codes.Asked);

                // the Sid-to-e-mail mapping is found by Sid alone, without a user code
                string mapping = new EmailKeyPathProvider().GetPath(new EmailKey("S-1-5-21-97"));
                Assert.Equal(Path.Combine(emails, "S-1-5-21-97.xml"), mapping);
                Assert.Equal(2, codes.Asked.Count);
            }
            finally
            {
                string projectDir = Path.Combine(metadata, project);
                if (Directory.Exists(projectDir)) Directory.Delete(projectDir, true);
                if (!userDirWasThere && Directory.Exists(userDir)) Directory.Delete(userDir, true);
                if (!emailsWasThere && Directory.Exists(emails)) Directory.Delete(emails, true);
            }
        }
    }
}
