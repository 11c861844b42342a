using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Mirilix.MilaVan;
using Xunit;
using Wire = mirilix.datacontract.types;

namespace Mirilix.Tests.MilaVan
{
    // The plug-in asks the AutoCAD side for hyperlinks over WCF (AcadServiceClient + AcadRemoteOperations).
    // The test plays the AutoCAD side: a loopback service that answers the IAcadService contract.
    public class AcadRemoteOperationsTests
    {
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        public class HostSide : IAcadService
        {
            public string AskedLayout;
            public int Processed;
            public void HelloWorld(string pText) { }
            public void ProcessHyperLinks() { Processed++; }
            public Wire.HyperLinkData[] HyperLinksIntersectWith(string pLayout) { AskedLayout = pLayout; return new[] { Link("http://a.example/" + pLayout, false) }; }
            public Wire.HyperLinkData[] HyperLinksGetAllData() { AskedLayout = "(all)"; return new[] { Link("http://a.example/1", true), Link("http://a.example/2", false) }; }
            public void ProcessSHXText() { }
            public Wire.TextData[] SHXTextIntersectWith(string pLayout) => new Wire.TextData[0];
            public Wire.TextData[] SHXTextGetAllData() => new Wire.TextData[0];
            private static Wire.HyperLinkData Link(string url, bool model) => new Wire.HyperLinkData { URL = url, IsOnModelSpace = model, LowerLeft = new System.Drawing.PointF(1, 2), UpperRight = new System.Drawing.PointF(3, 4) };
        }

        // Mono's WCF client leaves a completed TransactionScope ambient on the calling thread, which a later
        // test's transactions on that thread would meet: the calls run on a thread of their own.
        [Fact]
        public void Hyperlinks_ComeFromTheAcadSide_ByLayoutOrAll()
        {
            Exception failure = null;
            var thread = new System.Threading.Thread(() =>
            {
                try { AskTheAcadSide(); }
                catch (Exception e) { failure = e; }
            });
            thread.Start();
            thread.Join();
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        private static void AskTheAcadSide()
        {
            var address = new Uri($"http://127.0.0.1:{Loopback.FreePort()}/AcadService");
            var acad = new HostSide();
            var host = new ServiceHost(acad, address);
            host.AddServiceEndpoint(typeof(IAcadService), new BasicHttpBinding(), "");
            host.Open();
            try
            {
                var client = new AcadServiceClient(new BasicHttpBinding(), new EndpointAddress(address));
                var ops = (IAcadOperations)Activator.CreateInstance(typeof(IAcadOperations).Assembly.GetType("Mirilix.MilaVan.AcadRemoteOperations"), client);

                ops.ProcessHyperLinks();
                var inLayout = ops.HyperLinksIntersectWith("Layout1");
                Assert.Equal("Layout1", acad.AskedLayout);
                Assert.Equal("http://a.example/Layout1", inLayout.Single().URL);
                Assert.Equal(3, inLayout[0].UpperRight.X);

                var all = ops.HyperLinksIntersectWith("");               // no layout: every link of the drawing
                Assert.Equal("(all)", acad.AskedLayout);
                Assert.Equal(new[] { true, false }, all.Select(h => h.IsOnModelSpace));
                Assert.Equal(1, acad.Processed);
                client.Close();
            }
            finally { host.Close(); }
        }
    }
}
