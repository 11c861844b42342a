using System.IO;
using Mirilix.Studio.Client.Projects;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// The hold on a checked-out project file: its local copy lives as long as the token.
    /// </summary>
    public class ProjectFileTokenTests
    {
        [Fact]
        public void A_checkout_tokens_local_copy_is_made_when_first_read_and_deleted_with_the_token()
        {
            var token = new ProjectFileToken(null);

            var path = token.TempFilePath;

            Assert.True(File.Exists(path));
            Assert.Equal(path, token.TempFilePath);
            token.Dispose();
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void A_token_over_an_alternate_file_has_no_temp_copy_and_deletes_that_file_when_disposed()
        {
            var alternate = Path.Combine(Path.GetTempPath(), "mirilix-token-" + System.Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllText(alternate, "edited");
            var token = new ProjectFileToken(null, alternate, true);

            Assert.Equal(string.Empty, token.TempFilePath);
            Assert.Equal(alternate, token.AltTempFilePath);
            Assert.True(token.WasRogueEdit);
            token.Dispose();
            Assert.False(File.Exists(alternate));
        }
    }
}
