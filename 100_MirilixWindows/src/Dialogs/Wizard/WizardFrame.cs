using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Dialogs.Wizard
{
    /// <summary>
    /// A dialog that shows its pages one at a time in the order they were added, with Back, Next,
    /// Finish and Cancel buttons. Finish saves every page and closes with DialogResult.OK.
    /// </summary>
    public class WizardFrame : Form
    {
        private readonly List<IWizardPage> _pages = new List<IWizardPage>();
        private readonly Panel _pagePanel;
        private readonly Label _instructions;
        private readonly Button _back;
        private readonly Button _next;
        private readonly Button _finish;
        private readonly Button _cancel;
        private int _current = -1;

        public WizardFrame()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(560, 420);

            _instructions = new Label { Dock = DockStyle.Top, Height = 40, Padding = new Padding(8) };
            _pagePanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8) };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            _cancel = new Button { Text = CoreLoc.Translated.StrCancel, DialogResult = DialogResult.Cancel };
            _finish = new Button { Text = CoreLoc.Translated.StrFinish };
            _next = new Button { Text = CoreLoc.Translated.StrNext };
            _back = new Button { Text = CoreLoc.Translated.StrBack };
            _back.Click += (s, e) => ShowPage(_current - 1);
            _next.Click += (s, e) => { if (CurrentPage.ValidatePage()) ShowPage(_current + 1); };
            _finish.Click += Finish_Click;
            buttons.Controls.AddRange(new Control[] { _cancel, _finish, _next, _back });

            Controls.Add(_pagePanel);
            Controls.Add(_instructions);
            Controls.Add(buttons);
            CancelButton = _cancel;
        }

        /// <summary>
        /// The pages in the order they are shown.
        /// </summary>
        public IList<IWizardPage> Pages
        {
            get { return _pages; }
        }

        private IWizardPage CurrentPage
        {
            get { return _current >= 0 && _current < _pages.Count ? _pages[_current] : null; }
        }

        /// <summary>
        /// Appends a page; the page turns the Next and Finish buttons on or off through EnableNext.
        /// </summary>
        public void AddPage(IWizardPage pPage)
        {
            pPage.EnableNext = pEnabled =>
            {
                if (CurrentPage != pPage)
                    return;
                _next.Enabled = pEnabled && _current < _pages.Count - 1;
                _finish.Enabled = pEnabled;
            };
            _pages.Add(pPage);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_pages.Count > 0)
                ShowPage(0);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            foreach (IWizardPage page in _pages)
                page.OnPageClosed();
            base.OnFormClosed(e);
        }

        private void ShowPage(int pIndex)
        {
            if (pIndex < 0 || pIndex >= _pages.Count)
                return;
            _pagePanel.Controls.Clear();
            _current = pIndex;
            IWizardPage page = _pages[pIndex];
            Control control = page.PageControl;
            control.Dock = DockStyle.Fill;
            _pagePanel.Controls.Add(control);
            _instructions.Text = page.Instructions;
            _back.Enabled = pIndex > 0;
            _next.Enabled = pIndex < _pages.Count - 1;
            _finish.Enabled = true;
            page.OnPageShown();
        }

        private void Finish_Click(object sender, EventArgs e)
        {
            IWizardPage page = CurrentPage;
            if (page != null && !page.ValidatePage())
                return;
            foreach (IWizardPage p in _pages)
                p.OnPageSave();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
