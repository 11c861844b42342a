using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework;
using Mirilix.Framework.View.PackageView;

namespace Mirilix.Windows.View.DocumentTab.PackageTab
{
    /// <summary>
    /// The workspace tab of a PDF package (portfolio) document, with the package's load/save/draw progress.
    /// </summary>
    public class PDFPackageTabHeaderControl : AWorkspaceTabHeaderControl
    {
        private const int MAX_PROGRESS = 100;

        private readonly Document _document;
        private ProgressModeEnu _progressMode;
        private int _progress;
        private PDFPackagePanel _pdfPackagePanel;

        public PDFPackageTabHeaderControl(Document pDocument)
        {
            _document = pDocument;
            Text = System.IO.Path.GetFileName(pDocument.FileName);
        }

        public Document Document
        {
            get { return _document; }
        }

        /// <summary>
        /// The panel that lists the package's files and folders, made on first use from the tab's document.
        /// </summary>
        internal PDFPackagePanel PdfPanel
        {
            get
            {
                if (_pdfPackagePanel == null)
                {
                    _pdfPackagePanel = new PDFPackagePanel(_document, true);
                }
                return _pdfPackagePanel;
            }
        }

        /// <summary>
        /// The rows (files and folders) selected in the package's panel.
        /// </summary>
        internal List<FARow> SelectedItems
        {
            get { return PdfPanel.SelectedItems; }
        }

        public ProgressModeEnu ProgressMode
        {
            get { return _progressMode; }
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
            if (IsHandleCreated)
                BeginInvoke(new Action(Refresh));
        }

        public void ResetProgress()
        {
            _progress = 0;
            if (IsHandleCreated)
                BeginInvoke(new Action(Refresh));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (_progress <= 0 || _progress >= MAX_PROGRESS)
                return;

            using (var brush = new SolidBrush(SystemColors.Highlight))
            {
                e.Graphics.FillRectangle(brush, 0, ClientSize.Height - 3, ClientSize.Width * _progress / MAX_PROGRESS, 3);
            }
        }
    }
}
