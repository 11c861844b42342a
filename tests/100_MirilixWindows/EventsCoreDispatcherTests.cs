using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using Xunit;
using EventsCore;
using Dispatcher = EventsCore.Dispatcher;

namespace Mirilix.Tests.Part100
{
    [Collection("Redline.Core")]
    public class EventsCoreDispatcherTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-eventscore-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public EventsCoreDispatcherTests()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// A context switch raised on the hub reaches the switch listeners with the context, and no other event's
        /// listeners; the before-switch event hands the old and the new context in that order.
        /// </summary>
        [Fact]
        public void RaisedContextEventsReachOnlyTheirListeners()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "one.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }));
            var seen = new List<string>();
            HandlerDocumentContextCore onSwitch = c => seen.Add(c == ctx ? "switch" : "other");
            HandlerDocumentContextCore onClosed = c => seen.Add("closed");
            HandlerDocumentContextCore2 onBefore = (o, n) => seen.Add((o == null ? "null" : "old") + ">" + (n == ctx ? "new" : "other"));
            Dispatcher.OnDocumentContextSwitch += onSwitch;
            Dispatcher.OnDocumentContextClosed += onClosed;
            Dispatcher.OnBeforeDocumentContextSwitch += onBefore;
            try
            {
                Dispatcher.RaiseBeforeDocumentContextSwitch(null, ctx);
                Dispatcher.RaiseDocumentContextSwitch(ctx);
            }
            finally
            {
                Dispatcher.OnDocumentContextSwitch -= onSwitch;
                Dispatcher.OnDocumentContextClosed -= onClosed;
                Dispatcher.OnBeforeDocumentContextSwitch -= onBefore;
            }

            Assert.Equal(new[] { "null>new", "switch" }, seen);
        }
    }
}
