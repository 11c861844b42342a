using System.Collections.Generic;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.Authentication;
using Xunit;

namespace Mirilix.Tests.StudioData
{
    /// <summary>The request rules of StudioUtilities that need no database.</summary>
    public class StudioUtilitiesTests
    {
        [Fact]
        public void PublicIdsPastedWithOtherTextAreCleansedToTheIdAlone()
        {
            // Joining a session or project looks the ID up in this form.
            Assert.Equal("123-456-789", StudioUtilities.CleansePublicID(" Session ID: 123-456-789\n"));
            Assert.Equal("123-456-789", StudioUtilities.CleansePublicID("123-456-789"));
            Assert.Equal("12-3456-789", StudioUtilities.CleansePublicID("12-3456-789"));
        }

        [Fact]
        public void EmailAddressesAreCheckedBeforeTheyAreStored()
        {
            Assert.True(StudioUtilities.IsEmailAddressValid("ann.lee@example.com"));
            Assert.False(StudioUtilities.IsEmailAddressValid("ann..lee@example.com"));
            Assert.False(StudioUtilities.IsEmailAddressValid("ann.lee"));
        }

        [Fact]
        public void EmailJobDataSurvivesItsProvisionXml()
        {
            var data = new Dictionary<string, string> { { "Name", "A & B <Ltd>" }, { "Url", "http://host/x?a=1&b=2" } };
            string xml = StudioUtilities.Data2XML(data);
            Assert.StartsWith("<Provision>", xml);
            Assert.Equal(data, StudioUtilities.XML2Data(xml));
            Assert.Equal(xml, StudioUtilities.ByteArray2String(StudioUtilities.String2ByteArray(xml)));
        }

        [Fact]
        public void WindowsSignInNamesGiveTheFormsTheDirectoryIsSearchedBy()
        {
            var nt = new AccountName();
            nt.Parse(@"CORP\jo");
            Assert.Equal("jo", nt.SAMAccountName);
            Assert.Equal("jo@CORP", nt.UserPrincipalName);
            var upn = new AccountName();
            upn.Parse("jo@corp.example.com");
            Assert.Equal(@"corp.example.com\jo", upn.NTAccountName);
            var plain = new AccountName();
            plain.Parse("jo");
            Assert.Null(plain.UserPrincipalName);
        }
    }
}
