using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Client.Discovery.Models;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.ViewModel.Core.RevuSignIn;
using Mirilix.Studio.Client.SDK.ServerManagement;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The sign-in page lists the cloud regions as menu items (RegionConfigViewModel over MenuItemViewModel):
    // the default region is selected, marked with the checkmark and its sign-in page is loaded.
    public class SignInRegionJobs
    {
        private static IRegionConfig Region(string name, string token, string address, bool isDefault)
        {
            return new RegionConfig(new CloudRegion(address, null, null, name, token), null)
            {
                DefaultRegion = isDefault,
                GetSignInURL = () => Task.FromResult("https://" + address + "/signin")
            };
        }

        [Fact]
        public async Task The_default_region_is_selected_checked_and_its_sign_in_page_loaded()
        {
            if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
            var regions = new List<IRegionConfig>
            {
                Region("United States", "Production-US", "us.localhost", false),
                Region("United Kingdom", "Production-UK", "uk.localhost", true)
            };

            var signIn = new RevuSignInViewModel(regions, "https://ignored.localhost", e => false, e => Task.FromResult(false), "Revu/21", false);
            await Task.Delay(50);

            Assert.Equal(new[] { "United States", "United Kingdom" }, signIn.RegionConfigViewModels.Select(r => r.Text));
            var uk = signIn.RegionConfigViewModels[1];
            Assert.Same(uk, signIn.SelectedRegion);
            Assert.Equal(CoreLoc.Const.StrCheckmarkImage, uk.Icon);
            Assert.Null(signIn.RegionConfigViewModels[0].Icon);
            Assert.Equal(CoreLoc.Const.StrFlagUkImage, uk.Image);
            Assert.Equal("https://uk.localhost/signin", signIn.Url);
            Assert.True(signIn.LoadingPage);
        }
    }
}
