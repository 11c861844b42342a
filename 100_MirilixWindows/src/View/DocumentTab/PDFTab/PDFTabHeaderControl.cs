using System;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework;

namespace Mirilix.Windows.View.DocumentTab.PDFTab
{
    /// <summary>
    /// The workspace tab of one view of a PDF document: it holds the document context that the workspace's
    /// canvas shows while the tab is active, and the document's load/save/draw progress.
    /// </summary>
    public class PDFTabHeaderControl : AWorkspaceTabHeaderControl
    {
        private const int MAX_PROGRESS = 100;

        private readonly DocumentContext _documentContext;
        private ProgressModeEnu _progressMode;
        private int _progress;

        public PDFTabHeaderControl(DocumentContext pDocumentContext)
        {
            _documentContext = pDocumentContext;
            _documentContext.Tag = this;
            ProcessOnDocDirty(Document.IsDirty, true);

            Document.OnDocDirty += OnDocDirty;
            Document.OnDocSaved += OnDocSaved;
        }

        /// <summary>
        /// True once the tab was closed (taken out of its workspace and released).
        /// </summary>
        public bool IsClosed { get; private set; }

        public DocumentContext DocumentContext
        {
            get { return _documentContext; }
        }

        public Document Document
        {
            get { return _documentContext.Document; }
        }

        public override bool CanSplit
        {
            get { return true; }
        }

        public ProgressModeEnu ProgressMode
        {
            get { return _progressMode; }
        }

        /// <summary>
        /// The progress of the current mode, 0 to 100; 0 when no job runs.
        /// </summary>
        public int Progress
        {
            get { return _progress; }
        }

        /// <summary>
        /// Shows the document's name with a trailing star while it has unsaved changes. Without pUpdateToolTip a
        /// title that already shows the state is left as it is.
        /// </summary>
        public void ProcessOnDocDirty(bool pDirty, bool pUpdateToolTip)
        {
            if (!pUpdateToolTip && Text.EndsWith("*") == pDirty)
                return;

            var name = System.IO.Path.GetFileName(Document.FileName);
            Text = pDirty ? name + "*" : name;
        }

        /// <summary>
        /// Releases the tab when its workspace closes it: it no longer follows the document's dirty state.
        /// </summary>
        internal void Close()
        {
            Document.OnDocDirty -= OnDocDirty;
            Document.OnDocSaved -= OnDocSaved;
            IsClosed = true;
        }

        private void OnDocDirty(Document pDocument)
        {
            if (InvokeRequired)
                BeginInvoke(new Action(() => ProcessOnDocDirty(true, false)));
            else
                ProcessOnDocDirty(true, false);
        }

        private void OnDocSaved(Document pDocument)
        {
            if (InvokeRequired)
                BeginInvoke(new Action(() => ProcessOnDocDirty(false, true)));
            else
                ProcessOnDocDirty(false, true);
        }

        /// <summary>
        /// Can be called from any thread; a value outside 0 to 100 leaves the progress as it is but still sets
        /// the mode. The tab repaints on the UI thread.
        /// </summary>
        public void SetProgress(ProgressModeEnu pProgressMode, int pProgress)
        {
            _progressMode = pProgressMode;
            if (pProgress < 0 || pProgress > MAX_PROGRESS || pProgress == _progress)
                return;

            _progress = pProgress;
            RefreshFromAnyThread();
        }

        public void ResetProgress()
        {
            _progress = 0;
            RefreshFromAnyThread();
        }

        private void RefreshFromAnyThread()
        {
            if (IsHandleCreated)
                BeginInvoke(new Action(Refresh));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (_progress <= 0 || _progress >= MAX_PROGRESS)
                return;

            var width = ClientSize.Width * _progress / MAX_PROGRESS;
            using (var brush = new SolidBrush(SystemColors.Highlight))
            {
                e.Graphics.FillRectangle(brush, 0, ClientSize.Height - 3, width, 3);
            }
        }
    }
}
