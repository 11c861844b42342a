using System;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework.Support.Frame;
using Xunit;

namespace Mirilix.Tests.FrameworkHB
{
    // Jobs of Mirilix.Framework (136) brought in by task HB: the non-client hook's hit-test passthrough and the
    // markup-name read that the RebuildMarkup script command rests on.
    public class HBFrameworkTests
    {
        public HBFrameworkTests() { Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true); }

        private sealed class Frame : ICustomFrame { public bool CustomFrame { get; set; } }

        private sealed class Hook : NonClientControlHook
        {
            public Hook(ICustomFrame f, Control c, NonClientPassthroughMode m) : base(f, c, m) { }
            public IntPtr HitTest(int x, int y)
            {
                var m = Message.Create(Handle, 132, IntPtr.Zero, new IntPtr((y << 16) | (x & 0xFFFF)));
                WndProc(ref m);
                return m.Result;
            }
        }

        [Fact]
        public void NonClientHook_PassesHitTestsToTheFormOnlyWhileTheFrameIsCustom()
        {
            using (var panel = new Panel { Bounds = new System.Drawing.Rectangle(0, 0, 100, 50) })
            {
                var frame = new Frame { CustomFrame = true };
                var all = new Hook(frame, panel, NonClientControlHook.NonClientPassthroughMode.All);
                Assert.Equal(new IntPtr(-1), all.HitTest(10, 10));   // a plain control is transparent everywhere
                frame.CustomFrame = false;
                Assert.NotEqual(new IntPtr(-1), all.HitTest(10, 10));
                all.ReleaseHandle();

                frame.CustomFrame = true;
                var grip = new Hook(frame, panel, NonClientControlHook.NonClientPassthroughMode.Grip);
                System.Drawing.Rectangle r = panel.RectangleToScreen(panel.Bounds);
                Assert.Equal(new IntPtr(-1), grip.HitTest(r.Right - 2, r.Bottom - 2)); // inside the 16px grip
                Assert.NotEqual(new IntPtr(-1), grip.HitTest(r.Right - 40, r.Bottom - 2));
                grip.ReleaseHandle();
            }
        }

        [Fact]
        public void RebuildMarkup_ReadsTheMarkupNameFromTheBlob()
        {
            Assert.Equal("Square-12", StudioRendererAPI.GetMarkupName("<</Subtype/Square/NM(Square-12)/Rect[0 0 10 10]>>"));
            Assert.Null(StudioRendererAPI.GetMarkupName("<</Subtype/Square>>"));
            Assert.Null(StudioRendererAPI.GetMarkupName("[1 2]"));
        }
    }
}
