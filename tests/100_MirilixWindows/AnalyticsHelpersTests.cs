extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DradeZa;
using DradeZa.Dependencies;
using AnalyticsFactory = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory;
using IUtilitiesFactory = Mirilix.Core.Utilities.Dependencies.IUtilitiesFactory;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Helpers;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class AnalyticsHelpersTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-analytics-" + Guid.NewGuid().ToString("N"));
        private readonly IUtilitiesFactory m_oWorker;
        private readonly List<IReadOnlyList<KeyValuePair<string, string>>> m_oTracked = new List<IReadOnlyList<KeyValuePair<string, string>>>();

        public AnalyticsHelpersTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Factory.Create(new WinFactoryBase());
            Directory.CreateDirectory(m_sDir);
            m_oWorker = AnalyticsFactory.Worker;
            var analytics = Forward<IAnalytics>.Make(null, new Dictionary<string, Func<object[], object>>
            {
                { "EventTrack", args => { if (args.Length == 2 && args[1] is IReadOnlyList<KeyValuePair<string, string>> fields) m_oTracked.Add(fields); return null; } }
            });
            AnalyticsFactory.Worker = Forward<IUtilitiesFactory>.Make(m_oWorker, new Dictionary<string, Func<object[], object>> { { "GetAnalytics", args => analytics } });
        }

        public void Dispose()
        {
            AnalyticsFactory.Worker = m_oWorker;
            Directory.Delete(m_sDir, true);
        }

        private string Field(int pIndex, string pKey) => m_oTracked[pIndex].First(f => f.Key == pKey).Value;

        /// <summary>
        /// A document opened and closed is tracked twice under one ID, with its page count.
        /// </summary>
        [Fact]
        public void OpeningAndClosingADocumentTracksBothUnderOneId()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "two.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 100 300] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

            DocumentAnalyticsHelper.EventTrackOpened(doc);
            DocumentAnalyticsHelper.EventTrackClosed(doc);

            Assert.Equal(2, m_oTracked.Count);
            Assert.Equal("DocumentOpened", Field(0, "Event"));
            Assert.Equal("DocumentClosed", Field(1, "Event"));
            Assert.Equal(Field(0, "DocumentId"), Field(1, "DocumentId"));
            Assert.Equal("2", Field(1, "PageCount"));
        }

        /// <summary>
        /// The page times gathered are tracked once, as counts, averages and maxima; a second call has nothing to track.
        /// </summary>
        [Fact]
        public void ExperienceTracksTheGatheredPageTimesOnce()
        {
            PageAnalyticsHelper.EventTrackExperience();
            m_oTracked.Clear();

            PageAnalyticsHelper.TrackExperiencedPageLoadTime(null, 100);
            PageAnalyticsHelper.TrackExperiencedPageLoadTime(null, 300);
            PageAnalyticsHelper.TrackExperiencedPageDrawTime(null, 40);
            PageAnalyticsHelper.EventTrackExperience();
            PageAnalyticsHelper.EventTrackExperience();

            Assert.Single(m_oTracked);
            Assert.Equal("2", Field(0, "PagesLoaded"));
            Assert.Equal("200", Field(0, "AverageLoadTime"));
            Assert.Equal("300", Field(0, "MaxLoadTime"));
            Assert.Equal("40", Field(0, "MaxDrawTime"));
        }

        // An interface answered by name: the given members answer, every other call goes to the wrapped object (or returns null).
        private class Forward<T> : RealProxy
        {
            private readonly T m_oInner;
            private readonly Dictionary<string, Func<object[], object>> m_oAnswers;

            private Forward(T pInner, Dictionary<string, Func<object[], object>> pAnswers) : base(typeof(T))
            {
                m_oInner = pInner;
                m_oAnswers = pAnswers;
            }

            public static T Make(T pInner, Dictionary<string, Func<object[], object>> pAnswers)
            {
                return (T)new Forward<T>(pInner, pAnswers).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                object value = m_oAnswers.TryGetValue(call.MethodName, out var answer) ? answer(call.Args)
                    : m_oInner == null ? null : call.MethodBase.Invoke(m_oInner, call.Args);
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
