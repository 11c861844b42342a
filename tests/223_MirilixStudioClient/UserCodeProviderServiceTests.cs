using System;
using System.IO;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Services;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    public class UserCodeProviderServiceTests
    {
        private sealed class MappingFile : IPathProvider
        {
            public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "usercodes-" + Guid.NewGuid().ToString("N") + ".xml");
            public string GetPath() => Path;
        }

        [Fact]
        public void Each_server_and_email_pair_keeps_one_code_in_the_mapping_file()
        {
            var file = new MappingFile();
            try
            {
                var service = new DefaultUserCodeProviderService(file);
                Assert.False(service.HasUserCodeFor("studio.example", "a@x.com"));
                Assert.Equal(0, service.GetUserCodeFor("studio.example", "a@x.com"));
                Assert.Equal(1, service.GetUserCodeFor("studio.example", "b@x.com"));
                Assert.Equal(0, service.GetUserCodeFor("STUDIO.example", "A@x.com"));
                Assert.True(File.Exists(file.Path));

                // another process reads the codes back from the file
                var other = new DefaultUserCodeProviderService(file);
                Assert.True(other.HasUserCodeFor("studio.example", "b@x.com"));
                Assert.Equal(2, other.GetUserCodeFor("other.example", "a@x.com"));

                // a read-only service gives each new pair its own code, though it keeps them in memory only
                var readOnly = new DefaultUserCodeProviderService(file) { ReadOnlyEnabled = true };
                Assert.Equal(3, readOnly.GetUserCodeFor("studio.example", "c@x.com"));
                Assert.Equal(4, readOnly.GetUserCodeFor("studio.example", "d@x.com"));
            }
            finally
            {
                if (File.Exists(file.Path)) File.Delete(file.Path);
            }
        }

        [Fact]
        public void A_read_only_service_writes_no_mapping_file()
        {
            var file = new MappingFile();
            var service = new DefaultUserCodeProviderService(file) { ReadOnlyEnabled = true };
            Assert.Equal(0, service.GetUserCodeFor("studio.example", "a@x.com"));
            Assert.Equal(0, service.GetUserCodeFor("studio.example", "a@x.com"));
            Assert.False(File.Exists(file.Path));
        }
    }
}
