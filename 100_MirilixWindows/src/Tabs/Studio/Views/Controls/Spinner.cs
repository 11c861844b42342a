using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.Support;

namespace Mirilix.Windows.Tabs.Studio.Views.Controls
{
    /// <summary>
    /// The busy indicator a panel shows while its content is not ready: a ProgressSpinner drawn in
    /// the middle of the control, turning one step per timer tick for as long as the control is
    /// visible. Hidden, it stops and starts over from its first step when shown again.
    /// </summary>
    public class Spinner : UserControl
    {
        private const int TICK_INTERVAL = 100;

        private readonly ProgressSpinner m_oSpinner;
        private readonly Timer m_oTimer;

        public Spinner()
        {
            m_oSpinner = new ProgressSpinner();
            m_oTimer = new Timer();
            m_oTimer.Interval = TICK_INTERVAL;
            m_oTimer.Tick += new EventHandler(Timer_Tick);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public Spinner(IContainer container)
            : this()
        {
            container.Add(this);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            m_oSpinner.Tick();
            Invalidate();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible)
                m_oSpinner.Reset();
            m_oTimer.Enabled = Visible;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int size = Math.Min(ClientSize.Width, ClientSize.Height);
            if (size <= 0)
                return;
            m_oSpinner.Draw(e.Graphics, BackColor, size, new Point(ClientSize.Width / 2, ClientSize.Height / 2));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_oTimer.Stop();
                m_oTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
