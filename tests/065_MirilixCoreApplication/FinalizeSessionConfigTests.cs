using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Application.StudioRemote.Reporting;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // What finishing a session was set to do (FinalizeSessionConfig): the folder to save into is there only when the
    // documents are saved to a chosen folder, and reading it makes the folder when it is missing.
    public class FinalizeSessionConfigTests
    {
        [Fact]
        public void The_chosen_folder_is_made_when_read_and_saving_over_the_originals_has_none()
        {
            string folder = Path.Combine(Path.GetTempPath(), "finalize-" + Guid.NewGuid().ToString("N"), "Session 123");
            var users = new HashSet<string> { "a@example.com" };
            var allUsers = new HashSet<string> { "a@example.com", "b@example.com" };
            try
            {
                var toFolder = new FinalizeSessionConfig(users, allUsers, SaveOption.SaveToSpecifiedFolder, folder, true, null);

                Assert.False(Directory.Exists(folder));
                Assert.Equal(folder, toFolder.SpecifiedFolder);
                Assert.True(Directory.Exists(folder));

                var overOriginals = new FinalizeSessionConfig(users, allUsers, SaveOption.SaveAndOverwrite, folder, false, null);
                Assert.Throws<InvalidOperationException>(() => overOriginals.SpecifiedFolder);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }
    }
}
