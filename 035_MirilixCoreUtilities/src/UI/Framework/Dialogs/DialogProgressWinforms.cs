// A progress window that runs the caller's work on a thread of its own and closes when the work ends
// (248's converter program, Program.cs, shows it).
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Framework
{
    public class DialogProgressWinforms : DialogWinForms
    {
        public delegate void ProgressProcess(DialogProgressWinforms pDialogProgress);

        /// <summary>The work: raised on a worker thread once the window is shown; the window closes when it returns.</summary>
        public event ProgressProcess OnProgressProcess;
        /// <summary>Raised when the user presses Cancel (on the window's thread).</summary>
        public event ProgressProcess OnProgressCancel;
        /// <summary>Raised when the window has closed.</summary>
        public event ProgressProcess OnProgressClose;

        private readonly Label m_oLabel;
        private readonly ProgressBar m_oBar;

        public DialogProgressWinforms()
        {
            ApartmentState = ApartmentState.MTA;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 100);
            m_oLabel = new Label { Location = new Point(12, 10), Size = new Size(336, 20) };
            m_oBar = new ProgressBar { Location = new Point(12, 36), Size = new Size(336, 20), Minimum = 0, Maximum = 100 };
            buttonOK.Visible = false;
            buttonCancel.Location = new Point(273, 66);
            buttonCancel.Click += (s, e) => OnProgressCancel?.Invoke(this);
            Controls.AddRange(new Control[] { m_oLabel, m_oBar });
        }

        /// <summary>Whether the Cancel button can be pressed.</summary>
        public bool Abortable
        {
            get { return buttonCancel.Enabled; }
            set { buttonCancel.Enabled = value; }
        }

        /// <summary>The apartment of the worker thread that runs OnProgressProcess.</summary>
        public ApartmentState ApartmentState { get; set; }

        public string Message
        {
            get { return m_oLabel.Text; }
            set { OnUi(() => m_oLabel.Text = value); }
        }

        /// <summary>Percent done, 0 to 100.</summary>
        public float Progress
        {
            get { return m_oBar.Value; }
            set { int v = (int)Math.Max(0, Math.Min(100, float.IsNaN(value) ? 0 : value)); OnUi(() => m_oBar.Value = v); }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Thread oWorker = new Thread(() =>
            {
                try { OnProgressProcess?.Invoke(this); }
                finally { OnUi(Close); }
            });
            oWorker.SetApartmentState(ApartmentState);
            oWorker.IsBackground = true;
            oWorker.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            OnProgressClose?.Invoke(this);
        }

        private void OnUi(Action pAction)
        {
            if (IsDisposed) return;
            if (InvokeRequired) BeginInvoke(pAction); else pAction();
        }
    }
}
