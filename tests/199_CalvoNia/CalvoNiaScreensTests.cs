using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Authentication;
using Autodesk.Revit.DB;
using CalvoNia;
using CalvoNia.Config;
using CalvoNia.Controls;
using CalvoNia.Events;
using CalvoNia.Project;
using CalvoNia.Utils;
using Sheet = CalvoNia.Sheet.Sheet;
using Project = CalvoNia.Project.Project;
using Xunit;

namespace Mirilix.Tests.CalvoNia
{
    public class CalvoNiaScreensTests
    {
        [Fact]
        public void SignInDialogClosesAndLeavesTheUserNotSignedIn()
        {
            var config = new PluginConfig();
            var auth = new AuthenticationUtil(config);
            auth.ClearSession();

            using (var login = new global::CalvoNia.Controls.Login(config))
                Assert.Equal(DialogResult.Cancel, login.ShowDialog());

            Assert.False(auth.IsUserAuthenticated());
        }

        [Fact]
        public void PublishHandsOnTheChosenProjectTheExistingModelAndTheTickedSheets()
        {
            Document doc = new Document { PathName = "/models/Tower.rvt" };
            WelvoDorSystem.Instance.SetDocument(ref doc);
            var project = new Project("p1", "Campus", new List<Model> { new Model("m7", "Tower", "Tower.rvt", new List<string>()) });
            var plan = new Sheet(new ElementId(11), "Plan", "A101", Brirario.DomainModels.Model.SheetType.FloorPlan, false);
            var roof = new Sheet(new ElementId(12), "Roof", "A102", Brirario.DomainModels.Model.SheetType.Other, false);
            var config = new PluginConfig { Disciplines = new List<Discipline> { new Discipline { Name = "Architecture" } } };

            PublishModelEventArgs published = null;
            using (var form = new PublishModelForm(config, new List<Project> { project }, new List<Sheet> { plan, roof }))
            {
                form.PublishModel += (s, e) => published = e;
                form.Show();
                form.Controls.OfType<CheckedListBox>().Single().SetItemChecked(1, true);
                form.Controls.OfType<Button>().Single(b => b.Text == "Publish").PerformClick();
            }

            Assert.Equal("p1", published.SelectedProjectId);
            Assert.Equal("m7", published.ModelId);
            Assert.Equal("Tower", published.ModelName);
            Assert.Equal(DbAccessMode.OVERWRITE, published.DbAccessMode);
            Assert.Equal(new List<Sheet> { roof }, published.Sheets);
            Assert.Equal(new List<string> { "Architecture" }, published.Disciplines);
            Assert.Equal(UploadType.Standard, published.UploadType);
        }
    }
}
