using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Autodesk.Navisworks.Api;
using NavisworksExportBIM;
using NavisworksExportBIM.Config;
using NavisworksExportBIM.Model;
using NavisworksExportBIM.Project;
using Xunit;
using Level = Brirario.DomainModels.Model.Level;

namespace Mirilix.Tests.NavisworksExportBim
{
    [Collection("Navisworks host")]
    public class NavisworksExportBimTests
    {
        // Plays the host: a node of the model tree with its "Item" properties and box.
        private static ModelItem Node(string name, double minZ, double maxZ, params string[] itemProps)
        {
            var item = new ModelItem { DisplayName = name, Box = new BoundingBox3D(new Point3D(0, 0, minZ), new Point3D(1, 1, maxZ)) };
            var cat = new PropertyCategory("LcOaNode", "Item");
            for (int i = 0; i < itemProps.Length; i += 2)
                cat.Properties.Add(new DataProperty(itemProps[i], itemProps[i], VariantData.FromDisplayString(itemProps[i + 1])));
            item.PropertyCategories.Add(cat);
            return item;
        }

        private static GridSystem Grid()
        {
            var grid = new GridSystem();
            grid.Levels.Add(new GridLevel("L1", 0));
            grid.Levels.Add(new GridLevel("L2", 10));
            return grid;
        }

        [Fact]
        public void IdleHook_QueuesTheExportOnceWhenARestartIsAsked()
        {
            // Plays the host: the add-in hooks the host's idle event, and the host raises it.
            var handler = Internals.New(typeof(PluginConfig).Assembly, "NavisworksExportBIM.ApplicationEventHandler");
            Internals.Call(handler, "Register");
            var queued = Autodesk.Navisworks.Api.Interop.LcRmFrameworkInterface.Queued;
            queued.Clear();
            try
            {
                Application.RaiseIdle();
                Assert.Empty(queued);                                     // nothing asked yet

                NavisworksExportBIM.Utils.PluginState.Instance.CurrentStatus = NavisworksExportBIM.Utils.PluginStatus.ToBeRestarted;
                Application.RaiseIdle();
                Application.RaiseIdle();
                Assert.Single(queued);                                    // the status is reset after one queueing
                Assert.Equal("NavisworksPlugin.Brirario.ID_EXPORT_BIM", queued[0].Key);
                Assert.Equal(Autodesk.Navisworks.Api.Interop.LcUCIPExecutionContext.lcucilcRunPluginOnIdle, queued[0].Value);
                Assert.Equal(NavisworksExportBIM.Utils.PluginStatus.Default, NavisworksExportBIM.Utils.PluginState.Instance.CurrentStatus);
            }
            finally { Internals.Call(handler, "UnRegister"); }

            NavisworksExportBIM.Utils.PluginState.Instance.CurrentStatus = NavisworksExportBIM.Utils.PluginStatus.ToBeRestarted;
            Application.RaiseIdle();
            Assert.Single(queued);                                        // unhooked: no more queueing
            NavisworksExportBIM.Utils.PluginState.Instance.CurrentStatus = NavisworksExportBIM.Utils.PluginStatus.Default;
        }

        [Fact]
        public void ModelProcessor_SortsBimNodesAndPutsEach3DDrawingOnItsLevel()
        {
            var root = new ModelItem();
            var rvt = Node("house.rvt", 0, 20, "Source File Name", "house.rvt");
            rvt.HasModel = true; rvt.ClassDisplayName = "File";
            var dwg3d = Node("ducts.dwg", 11, 15, "Source File Name", "ducts.dwg");
            dwg3d.HasModel = true; dwg3d.ClassDisplayName = "File";
            var dwgFlat = Node("plan.nwc", 2, 2, "Source File Name", "plan.dwg");
            dwgFlat.HasModel = true; dwgFlat.ClassDisplayName = "File";
            root.AddChild(rvt); root.AddChild(dwg3d); root.AddChild(dwgFlat);
            var models = new Autodesk.Navisworks.Api.DocumentParts.DocumentModels { new Autodesk.Navisworks.Api.Model(root) };

            var processor = new NavisworksModelProcessor(models, Grid());
            processor.Process();

            Assert.Equal(new[] { rvt }, processor.GetBimNodes());
            var dwgs = processor.GetDwgNodes();
            Assert.Equal(new[] { "L2" }, dwgs.Keys.ToArray());          // the flat drawing is not exported
            Assert.Equal(new[] { dwg3d }, dwgs["L2"]);
        }

        [Fact]
        public void PropertyProcessor_FindsEachLevelsElementsOfADiscipline()
        {
            var file = Node("house.rvt", 0, 20);
            var wall = Node("Wall 1", 0, 3, "Layer", "L1", "Type", "Basic Wall", "GUID", "g1");
            var duct = Node("Duct 1", 0, 3, "Layer", "L1", "Type", "Round Duct", "GUID", "g2");
            var noGuid = Node("Wall 2", 0, 3, "Layer", "L1", "Type", "Basic Wall");
            var upper = Node("Wall 3", 10, 13, "Layer", "L2", "Type", "basic wall", "GUID", "g3");
            foreach (var n in new[] { wall, duct, noGuid, upper }) file.AddChild(n);
            Application.ActiveDocument = new Document();
            var config = new PluginConfig
            {
                Disciplines = new List<Discipline>
                {
                    new Discipline { Name = "Architectural", ElementCategories = new List<string> { "Wall" } },
                    new Discipline { Name = "MEP", ElementCategories = new List<string> { "Duct" } }
                },
                BuildingOutlinesCategories = new List<string>()
            };
            var levels = new List<Level> { new Level("L1", 0), new Level("L2", 10) };

            var processor = new BimElementsProcessorFactory().GetProcessor(new List<ModelItem> { file }, levels, config);
            Assert.IsType<BimElementsGeometryProcessor>(processor);      // UseBimProperties is off
            config.UseBimProperties = true;
            processor = new BimElementsProcessorFactory().GetProcessor(new List<ModelItem> { file }, levels, config);
            processor.Process();

            Assert.Equal(new[] { wall }, processor.GetElementsByLevelAndDiscipline(levels[0], "Architectural"));
            Assert.Equal(new[] { duct }, processor.GetElementsByLevelAndDiscipline(levels[0], "MEP"));
            Assert.Equal(new[] { upper }, processor.GetElementsByLevelAndDiscipline(levels[1], "Architectural")); // case ignored
            Assert.Empty(processor.GetElementsByLevelAndDiscipline(new Level("L9", 90), "MEP"));
        }

        [Fact]
        public void LevelOfABimNode_FollowsGuidLayerAndBoxRules()
        {
            var grid = Grid();
            var levelNames = new List<string> { "L1", "L2" };
            Assert.Equal("Unknown Level", NavisworksModelNodeHelper.FindBimNodeLevelName(
                Node("x", 0, 1, "GUID", "82c9b38d-470f-4808-a8b4-6c96a9966e32"), grid, levelNames));

            var layer = Node("L2", 0, 0); layer.IsLayer = true;
            var inLayer = Node("beam", 0, 1, "GUID", "a");
            layer.AddChild(inLayer);
            Assert.Equal("L2", NavisworksModelNodeHelper.FindBimNodeLevelName(inLayer, grid, levelNames)); // layer wins over box

            Assert.Equal("L1", NavisworksModelNodeHelper.FindBimNodeLevelName(Node("slab", 2, 4, "GUID", "b"), grid, levelNames));
            // bottom on L1, centre on L2: the level one unit above the bottom decides
            Assert.Equal("L2", NavisworksModelNodeHelper.FindBimNodeLevelName(Node("column", 9.5, 30, "GUID", "c"), grid, levelNames));
            Assert.Equal("L1", NavisworksModelNodeHelper.FindBimNodeLevelName(Node("stair", 8, 30, "GUID", "d"), grid, levelNames));
        }

        private static string Jwt(string payload)
        {
            Func<string, string> b64 = s => Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            return b64("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + b64(payload) + ".";
        }

        [Fact]
        public void SignInSession_TakesUserFromTokenClaims()
        {
            var auth = new AuthenticationUtil(new PluginConfig());
            var longId = new string('u', 36);
            auth.CreateSession(Jwt("{\"sub\":\"ann\",\"uid\":\"" + longId + "\"}"));
            Assert.True(auth.IsUserAuthenticated());
            Assert.Equal("ann", auth.GetAuthInfo().UserName);
            Assert.Equal(longId, auth.GetAuthInfo().UserId);

            auth.CreateSession(Jwt("{\"sub\":\"bob\",\"uid\":\"short\",\"bbid\":\"B-7\"}"));
            Assert.Equal("B-7", auth.GetAuthInfo().UserId);                 // a short uid gives way to bbid
            Assert.Throws<InvalidOperationException>(() => auth.CreateSession(Jwt("{\"uid\":\"" + longId + "\"}")));

            auth.ClearSession();
            Assert.False(auth.IsUserAuthenticated());
        }

        [Fact]
        public void ProjectList_IsLoadedWithBearerTokenAndRefusedWhenUnauthorized()
        {
            var listener = new HttpListener();
            int port = Loopback.FreePort();
            string url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(url);
            listener.Start();
            try
            {
                var served = System.Threading.Tasks.Task.Run(() =>
                {
                    for (int i = 0; i < 2; i++)
                    {
                        var ctx = listener.GetContext();
                        bool ok = ctx.Request.Headers["Authorization"] == "Bearer good";
                        ctx.Response.StatusCode = ok ? 200 : 401;
                        var body = Encoding.UTF8.GetBytes(ok ? "[{\"id\":\"p1\",\"name\":\"Tower\",\"models\":[]}]" : "");
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                });
                var projects = ProjectsLoader.LoadProjects(url + "projects", "good");
                Assert.Equal(new[] { "-1", "p1" }, projects.Select(p => p.Id).ToArray());   // the "select" prompt comes first
                Assert.Throws<UnauthorizedAccessException>(() => ProjectsLoader.LoadProjects(url + "projects", "bad"));
                served.Wait(5000);
            }
            finally { listener.Stop(); }
        }
    }
}
