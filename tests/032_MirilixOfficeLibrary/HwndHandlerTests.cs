using System;
using System.Collections.Generic;
using Mirilix.Office.Library;
using Xunit;

namespace Mirilix.Tests.OfficeLibrary
{
    /// <summary>
    /// Finding an Office window: the handler marks the application's caption with a fresh marker, then looks for that
    /// caption among the windows (user32 EnumWindows/FindWindow, Windows only: here the search ends at that call).
    /// </summary>
    public class HwndHandlerTests
    {
        /// <summary>Plays the Office application object: the handler reaches Caption by late binding.</summary>
        public class FakeOfficeApp
        {
            public readonly List<string> Set = new List<string>();
            private string _caption = "Book1 - Excel";
            public string Caption { get { return _caption; } set { _caption = value; Set.Add(value); } }
        }

        [Fact]
        public void MarksEachSearchWithItsOwnCaptionBeforeTheWindowSearch()
        {
            var app = new FakeOfficeApp();
            var first = Record.Exception(() => HwndHandler.GetHwndExcel(app));
            var second = Record.Exception(() => HwndHandler.GetHwndWord(app));

            // both searches set a marker caption on the application, a different one each time
            Assert.Equal(2, app.Set.Count);
            Assert.StartsWith("Mirilix Office Plugin ", app.Set[0]);
            Assert.StartsWith("Mirilix Office Plugin ", app.Set[1]);
            Assert.NotEqual(app.Set[0], app.Set[1]);
            // the window search itself is user32's, which this machine does not have
            Assert.True(first is DllNotFoundException || first is EntryPointNotFoundException, "" + first);
            Assert.True(second is DllNotFoundException || second is EntryPointNotFoundException, "" + second);
        }
    }
}
