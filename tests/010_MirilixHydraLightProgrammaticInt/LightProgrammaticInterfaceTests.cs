using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters.Binary;
using Mirilix.Hydra.LightProgrammaticInterface;
using Xunit;

namespace Mirilix.Tests.HydraLightProgrammaticInterface
{
    /// <summary>The echo answers within a second on the thread pool, so these run when nothing else does.</summary>
    [CollectionDefinition("Remoting", DisableParallelization = true)]
    public class RemotingCollection { }

    [Collection("Remoting")]
    public class LightProgrammaticInterfaceTests
    {
        [Fact]
        public void NewTaskHasDefaultsAndOutputTypeRewritesTheExtension()
        {
            ITask task = TaskManager.CreateNewTask();
            Assert.Equal("pdf", task.OutputType);
            Assert.Equal(150, task.DPI);
            Assert.Equal(BlendModeEnum.Normal, task.BlendMode);
            Assert.Equal(0, task.InputFiles.Count);
            Assert.Equal(0, task.StampsOnAllPages.Count);
            Assert.NotNull(task.Layouts);

            // The output path is made absolute; setting the type afterwards swaps its extension.
            task.OutputFullPath = "out/drawing.pdf";
            Assert.Equal(Path.GetFullPath("out/drawing.pdf"), task.OutputFullPath);
            task.OutputType = "tif";
            Assert.Equal(Path.GetFullPath("out/drawing.tif"), task.OutputFullPath);

            // An empty path stays empty rather than becoming the current folder.
            task.OutputFullPath = "";
            Assert.Equal("", task.OutputFullPath);
            Assert.Equal("Success", task.RunResultToString(RunResultEnum.Success));
        }

        [Fact]
        public void InputFilesAreQueuedWithFullPathsAndTheirOwnStamps()
        {
            ITask task = TaskManager.CreateNewTask();
            IInputFile a = task.AddInputFile("a.dwg");
            IInputFile b = task.InputFiles.Add("sub/b.dwg");

            Assert.Equal(2, task.InputFiles.Count);
            Assert.Same(a, task.InputFiles[0]);
            Assert.Equal(Path.GetFullPath("a.dwg"), a.Path);
            Assert.Equal(Path.GetFullPath("sub/b.dwg"), b.Path);
            a.Stamps.Add(1, 2, "s.brx");
            Assert.Equal(1, a.Stamps.Count);
            Assert.Equal(0, b.Stamps.Count);
        }

        [Fact]
        public void StampListAddOverloadsFillEveryGivenField()
        {
            var stamps = new StampList();
            IStamp s = stamps.Add(144, 72, "stamps/approved.brx", 3, 75, 90, BlendModeEnum.Multiply,
                OriginEnum.BottomLeft, OriginEnum.BottomLeft);

            Assert.Equal(144, s.X);
            Assert.Equal(72, s.Y);
            Assert.Equal(Path.GetFullPath("stamps/approved.brx"), s.BRXFilename);
            Assert.Equal(3, s.Page);
            Assert.Equal(75, s.Opacity);
            Assert.Equal(90, s.Rotation);
            Assert.Equal(BlendModeEnum.Multiply, s.BlendMode);

            // The short form leaves rotation untouched and page/opacity at their zero defaults.
            IStamp t = stamps.Add(1, 1, "x.brx", 0, 50, BlendModeEnum.Darken);
            Assert.Equal(0, t.Rotation);
            Assert.Equal(2, stamps.Count);
            Assert.Equal(1, stamps.IndexOf(t));
        }

        [Fact]
        public void QueuedFilesAndStampsSurviveSerialisation()
        {
            // Input files, their stamps and the layout list travel to the server by value.
            ITask task = TaskManager.CreateNewTask();
            task.AddInputFile("plan.dwg").Stamps.Add(10, 20, "mark.brx", 2, 40, BlendModeEnum.Screen);
            task.Layouts.Add("Layout1");

            var f = new BinaryFormatter();
            var ms = new MemoryStream();
            f.Serialize(ms, new object[] { task.InputFiles, task.Layouts });
            ms.Position = 0;
            var back = (object[])f.Deserialize(ms);

            var files = (InputFileList)back[0];
            Assert.Equal(Path.GetFullPath("plan.dwg"), files[0].Path);
            IStamp s = files[0].Stamps[0];
            Assert.Equal(Path.GetFullPath("mark.brx"), s.BRXFilename);
            Assert.Equal(BlendModeEnum.Screen, s.BlendMode);
            Assert.Equal(40, s.Opacity);
            Assert.Equal("Layout1", ((StringList)back[1])[0]);
        }

        [Fact]
        public void ClientSignAnswersTheServersEchoOnlyWithAHandler()
        {
            ITask task = TaskManager.CreateNewTask();
            Assert.True(task.ClientSign.echo());
            Assert.False(new Sign(null).echo());

            // A second subscriber is answered as well.
            var sign = new Sign((s, e) => { });
            sign.echoEvent += (s, e) => { };
            Assert.True(sign.echo());
        }

        [Fact]
        public void ChannelSinkProviderOnlyServesMatchingUrls()
        {
            var inner = new RecordingProvider();
            var p = new BBClientChannelSinkProvider("^http://localhost", inner);

            Assert.Null(p.CreateSink(null, "http://elsewhere/x.soap", null));
            Assert.Equal(0, inner.Created);
            p.CreateSink(null, "http://localhost/Acrobat/Controller.soap", null);
            Assert.Equal(1, inner.Created);
        }

        [Fact]
        public void RunDrivesTheServersControllerToTheEnd()
        {
            int port = Loopback.FreePort();
            var serverChannel = new HttpChannel(new Hashtable { { "port", port }, { "name", "test-server-" + port } },
                new SoapClientFormatterSinkProvider(),
                new SoapServerFormatterSinkProvider { TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full });
            ChannelServices.RegisterChannel(serverChannel, false);
            var server = new FakeController(3);
            ObjRef objRef = RemotingServices.Marshal(server, "Acrobat/Controller.soap");
            try
            {
                ITask task = TaskManager.CreateNewTask();
                task.AddInputFile("plan.dwg");
                ITaskController c = task.GetController("localhost:" + port);
                Assert.NotNull(c);
                Assert.Equal(1, server.Connects);
                Assert.Equal(1, server.InputCount);

                Assert.Equal(RunResultEnum.Success, task.Run());
                Assert.Equal(3, server.Steps);
                // The task connects once only, however often the controller is asked for.
                Assert.Equal(1, server.Connects);
            }
            finally
            {
                RemotingServices.Disconnect(server);
                ChannelServices.UnregisterChannel(serverChannel);
            }
        }

        private class RecordingProvider : IClientChannelSinkProvider
        {
            public int Created;
            public IClientChannelSinkProvider Next { get; set; }
            public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
            {
                Created++;
                return null;
            }
        }

        public class FakeController : MarshalByRefObject, ITaskController
        {
            private int remaining;
            public int Connects, Steps, InputCount;
            public FakeController(int steps) { remaining = steps; }
            public bool Connect(ITask task) { Connects++; InputCount = task.InputFiles.Count; return true; }
            public bool MoveNext() { if (remaining == 0) return false; remaining--; Steps++; return true; }
            public string CurrentConverterName { get { return null; } }
            public ITaskConverter CurrentConverter { get { return null; } }
            public IBrxStamp GetNewBrxStamp(float pWidth, float pHeight) { return null; }
            public object GetCurrentConverterAPluginAdaptor() { return null; }
            public string CurrentConverterGet(string name) { return null; }
            public void CurrentConverterSet(string name, string value) { }
            public bool CurrentConverterConvert() { return true; }
            public string CurrentConverterType { get; set; }
        }
    }
}
