using Mirilix.Framework.DMS;
using Mirilix.Windows.DMS;
using Xunit;

namespace Mirilix.Tests.Framework
{
    /// <summary>The framework's document-store manager as the main program reads it (IWinDMSManager).</summary>
    public class DMSManagerContractTests
    {
        [Fact]
        public void A_GUID_base_name_gives_its_GUID_in_either_encoding()
        {
            IWinDMSManager manager = DMSManager.Get();

            Assert.True(manager.IsGUIDBaseFileName(@"C:\Studio\P{01D30D35-F458-49B9-8098-973231DE32E9}\D{15B93226-E3CD-4908-A752-DCBB2D4F752E}", out string plain));
            Assert.Equal("15B93226-E3CD-4908-A752-DCBB2D4F752E", plain);

            Assert.True(manager.IsGUIDBaseFileName("D%7b5098D958-6BFB-4454-A76D-82E5BCBBD50F%7d", out string encoded));
            Assert.Equal("5098D958-6BFB-4454-A76D-82E5BCBBD50F", encoded);
        }

        [Fact]
        public void A_plain_file_name_is_no_GUID_base_name()
        {
            IWinDMSManager manager = DMSManager.Get();

            Assert.False(manager.IsGUIDBaseFileName(@"C:\Drawings\01-01.pdf", out string guid));
            Assert.Null(guid);
        }
    }
}
