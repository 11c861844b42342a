using System;
using System.Threading;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities.RDF;
using Xunit;

namespace Mirilix.Tests.CoreUtilities
{
    // Classes of the core that came back into the build: the collaboration error texts, the RDF
    // reader's parse errors, the cross-process mutex and the brand names.
    public class BroughtBackTests
    {
        [Fact]
        public void StudioException_TakesTheServerCodesText()
        {
            var ex = new StudioException(CErrorCodes.ERROR_C_NOSESSION);
            Assert.Equal(CErrorCodes.ERROR_C_NOSESSION, ex.ErrorCode);
            Assert.Equal(CErrorCodes.MESSAGE_C_NOSESSION, ex.Message);

            // 3002 (join pending, host offline) shares the pending-access text; an unknown code
            // gets the unmapped text, never null.
            Assert.Equal(CErrorCodes.Lookup(CErrorCodes.ERROR_C_SESSION_USER_PENDING), CErrorCodes.Lookup(CErrorCodes.ERROR_JOIN_PENDING_HOST_OFFLINE));
            Assert.False(string.IsNullOrEmpty(CErrorCodes.Lookup(12345678)));
            Assert.NotEqual(CErrorCodes.Lookup(CErrorCodes.ERROR_C_SQL), CErrorCodes.Lookup(12345678));
        }

        [Fact]
        public void RDFReader_ParsesATreeAndNamesMismatchedTags()
        {
            var doc = new RDFReader("<x:xmpmeta><rdf:RDF><dc:title>Plan</dc:title></rdf:RDF></x:xmpmeta>").ParseDom();
            Assert.Equal("x:xmpmeta", doc.RDFMain.Name);

            var err = Assert.ThrowsAny<Exception>(() => new RDFReader("<x:xmpmeta><rdf:RDF></rdf:Other></x:xmpmeta>").ParseDom());
            Assert.Contains("rdf:Other", err.Message);
        }

        // Text as other programs write it: every entity is decoded, and text before a child element is read.
        [Fact]
        public void RDFReader_DecodesEntitiesAndReadsTextBeforeAChild()
        {
            Assert.Equal("it's A", new RDFReader("<dc:title>it&apos;s &#65;</dc:title>").ParseDom().RDFMain.Text);

            var mixed = new RDFReader("<a>text<b>x</b></a>").ParseDom().RDFMain;
            Assert.Equal("text", mixed.Text);
            Assert.Single(mixed.Children);
        }

        [Fact]
        public void BBMutex_WaitOneTimed_ReportsLockedOrTimedOut()
        {
            BBMutex.TurnOnMutexes();
            string key = "MirilixTests_" + Guid.NewGuid().ToString("N");
            var held = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var holder = new Thread(() =>
            {
                var m = new BBMutex(key, false);
                m.WaitOne();
                held.Set();
                release.Wait();
                m.ReleaseMutex();
            });
            holder.Start();
            Assert.True(held.Wait(5000));

            var mine = new BBMutex(key, false);
            Assert.Equal(MutexState.Timedout, mine.WaitOneTimed(50));

            release.Set();
            holder.Join();
            Assert.Equal(MutexState.Locked, mine.WaitOneTimed(5000));
            mine.ReleaseMutex();
        }

        [Fact]
        public void Brand_FullProductName_CarriesEditionAndArchitecture()
        {
            string name = Brand.RevuWin.GetProductNameFull("eXtreme");
            Assert.Contains("eXtreme", name);
            Assert.Contains(Environment.Is64BitProcess ? "x64" : "x86", name);
        }
    }
}
