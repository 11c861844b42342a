using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Application;
using Mirilix.Studio.API.Model;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // One folder's row in the project folder permissions dialog (ProjectFolderPermissionModel as IPermissionModel):
    // a new level is kept and sent through the folder's update; the dialog's detached copy keeps the folder and
    // level but sends nothing.
    public class FolderPermissionModelTests
    {
        [Fact]
        public async Task A_folders_new_permission_is_kept_and_sent_and_its_detached_copy_sends_nothing()
        {
            var sent = new List<RESTProjectFolderPermissionLevel>();
            IPermissionModel folder = new ProjectFolderPermissionModel("Plans", 12, RESTProjectFolderPermissionLevel.Read,
                level => { sent.Add(level); return Task.CompletedTask; });

            await folder.Update(RESTProjectFolderPermissionLevel.ReadWrite);

            Assert.Equal(12, folder.Type);
            Assert.Equal(RESTProjectFolderPermissionLevel.ReadWrite, folder.Allow);
            Assert.Equal(RESTProjectFolderPermissionLevel.ReadWrite, Assert.Single(sent));

            var copy = folder.CreateEmptyUpdatePermission();
            await copy.Update(RESTProjectFolderPermissionLevel.Hidden);

            Assert.Equal(12, copy.Type);
            Assert.Equal(RESTProjectFolderPermissionLevel.Hidden, copy.Allow);
            Assert.Equal(RESTProjectFolderPermissionLevel.ReadWrite, folder.Allow);
            Assert.Single(sent);
        }
    }
}
