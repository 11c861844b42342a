using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Xunit;

namespace Mirilix.Tests.StudioPortal
{
    /// <summary>The user page's tab selector (tabselector.ascx): choosing a tab marks its tab selected and shows
    /// only its panel; an index no tab has falls back to the profile tab.</summary>
    public class PortalTabSelectorTests
    {
        private class TabSelector : Controls_tabselector
        {
            public TabSelector()
            {
                divUserProfile = new HtmlGenericControl("div");
                divUserChangePassword = new HtmlGenericControl("div");
                divUserChangeEmail = new HtmlGenericControl("div");
                divUserMeetings = new HtmlGenericControl("div");
                panelUserProfile = new Panel();
                panelUserChangePassword = new Panel();
                panelUserChangeEmail = new Panel();
                panelUserMeetings = new Panel();
            }

            public void Select(int tab) { SelectTab(tab); }
            public HtmlGenericControl EmailTab { get { return divUserChangeEmail; } }
            public HtmlGenericControl ProfileTab { get { return divUserProfile; } }
            public Panel[] Panels { get { return new[] { panelUserProfile, panelUserChangePassword, panelUserChangeEmail, panelUserMeetings }; } }
        }

        [Fact]
        public void ChoosingTheChangeEmailTabShowsOnlyItsPanel()
        {
            var tabs = new TabSelector();
            tabs.Select(3);
            Assert.Equal("usertab_sel", tabs.EmailTab.Attributes["class"]);
            Assert.Equal("usertab_unsel", tabs.ProfileTab.Attributes["class"]);
            Assert.Equal(new[] { false, false, true, false }, System.Array.ConvertAll(tabs.Panels, p => p.Visible));
        }

        [Fact]
        public void AnUnknownTabFallsBackToTheProfile()
        {
            var tabs = new TabSelector();
            tabs.Select(3);
            tabs.Select(7);
            Assert.Equal("usertab_sel", tabs.ProfileTab.Attributes["class"]);
            Assert.Equal("usertab_unsel", tabs.EmailTab.Attributes["class"]);
            Assert.Equal(new[] { true, false, false, false }, System.Array.ConvertAll(tabs.Panels, p => p.Visible));
        }
    }
}
