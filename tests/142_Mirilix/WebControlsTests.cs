using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using Mirilix.Studio.WebControls;
using Xunit;

namespace Mirilix.Tests.StudioWebControls
{
    public class WebControlsTests
    {
        static string Render(Control c)
        {
            var sw = new StringWriter();
            c.RenderControl(new HtmlTextWriter(sw));
            return sw.ToString();
        }

        [Fact]
        public void BarChartWritesTheTotalAndOneCellAValue()
        {
            var chart = new BarChartX { ID = "usage", ChartWidth = 0, Values = new List<double> { 2, 7, 1 } };
            string html = Render(chart);
            Assert.Contains("width=\"100%\"", html);
            Assert.Contains(">10<", html.Replace("\r", "").Replace("\n", "").Replace("\t", ""));
            Assert.Contains("id=\"usage\"", html);
        }

        [Fact]
        public void BarChartYWritesItsWidthsAsStylesWithAPointInAnyCulture()
        {
            var chart = new BarChartY { ChartWidth = 300, Values = new List<double> { 1, 2 } };
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            string html;
            try
            {
                html = Render(chart);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Contains("width:300px;", html);
            Assert.DoesNotContain("width=\"300px\"", html);
            Assert.Contains("width:26.66", html); // 80 * 1 / (2 + 1) percent
            Assert.DoesNotContain("26,66", html);
        }

        [Fact]
        public void TabbedPanelWritesStylesAndTabsForItsClientId()
        {
            var panel = new TabbedPanel { ID = "tp" };
            new Page().Controls.Add(panel);
            panel.AddTab("Files", "/files.aspx", "files");
            panel.AddTab("Users", "/users.aspx");
            string html = Render(panel);
            Assert.Contains("#tp .tptableOuter", html);
            Assert.Contains("Files", html);
            Assert.Contains("/users.aspx", html);
        }
    }
}
