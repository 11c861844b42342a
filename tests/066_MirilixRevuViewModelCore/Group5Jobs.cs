using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services.FilingCabinet;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The drawing log's Date Issued column: sheets issued on the same day are ordered by drawing number.
    public class Group5Jobs
    {
        [Fact]
        public void Sheets_issued_on_the_same_day_sort_by_drawing_number()
        {
            var comparer = (IComparer<IStudioItemViewModel>)Internals.New(typeof(DrawingItemViewModel).Assembly,
                "Mirilix.Revu.ViewModel.Core.Studio.Components.Comparers.DrawingItemDateIssuedComparer");
            var provider = Fake<IDrawingProvider>.Of();
            var later = new DrawingItemViewModel(new DrawingSheetVersionInfo(drawingNumber: "A-102", issued: "2026-03-04"), new DrawingDisciplineInfo(0), provider);
            var first = new DrawingItemViewModel(new DrawingSheetVersionInfo(drawingNumber: "A-101", issued: "2026-03-04"), new DrawingDisciplineInfo(0), provider);

            var sorted = new IStudioItemViewModel[] { later, first }.OrderBy(d => d, comparer).ToArray();

            Assert.Equal(new IStudioItemViewModel[] { first, later }, sorted);
        }

        private class Fake<T> : RealProxy
        {
            private Fake() : base(typeof(T)) { }

            public static T Of() => (T)new Fake<T>().GetTransparentProxy();

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
