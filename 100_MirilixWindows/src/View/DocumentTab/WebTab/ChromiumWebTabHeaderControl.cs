using System;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Enums;

namespace Mirilix.Windows.View.DocumentTab.WebTab
{
    /// <summary>
    /// The workspace tab of a web page with its navigation bar: the flags choose the bar's buttons (back and
    /// forward, refresh, home, the address box, find on page), whether the tab is locked and whether the page
    /// may call the program's events. A title set by the program replaces the page's own on the tab.
    /// </summary>
    public class ChromiumWebTabHeaderControl : WebTabHeaderControl
    {
        private readonly WebTabControlFlagsEnum _flags;
        private readonly ToolStrip _navBar;
        private readonly ToolStripTextBox _addressBox;
        private readonly ToolStripTextBox _findBox;
        private string _webDocTitle;

        public ChromiumWebTabHeaderControl(string pUrl, WebTabControlFlagsEnum pFlags, bool pEnableRevuEvents)
            : base(pUrl)
        {
            _flags = pFlags;
            EnableRevuEvents = pEnableRevuEvents;

            _navBar = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
            _addressBox = new ToolStripTextBox { AutoSize = false, Width = 400, Text = pUrl };
            _findBox = new ToolStripTextBox { Alignment = ToolStripItemAlignment.Right, Visible = false };

            if (HasButton(WebTabControlFlagsEnum.NavButtons))
            {
                _navBar.Items.Add(new ToolStripButton(CoreLoc.Translated.StrBack, null, (s, e) => Browser.GoBack()));
                _navBar.Items.Add(new ToolStripButton(CoreLoc.Translated.StrForward, null, (s, e) => Browser.GoForward()));
            }

            if (HasButton(WebTabControlFlagsEnum.RefreshButton))
                _navBar.Items.Add(new ToolStripButton(CoreLoc.Translated.StrRefresh, null, (s, e) => Browser.ReloadPage()));

            if (HasButton(WebTabControlFlagsEnum.HomeButton))
                _navBar.Items.Add(new ToolStripButton(CoreLoc.Translated.StrHome, null, (s, e) => GoHome()));

            if (HasButton(WebTabControlFlagsEnum.AddressBar))
            {
                _addressBox.KeyDown += OnAddressBoxKeyDown;
                _navBar.Items.Add(_addressBox);
            }

            if (HasButton(WebTabControlFlagsEnum.FindOnPageButton))
                _navBar.Items.Add(new ToolStripButton(CoreLoc.Translated.StrFind, null, (s, e) => DoSearchOnPage()) { Alignment = ToolStripItemAlignment.Right });

            _findBox.KeyDown += OnFindBoxKeyDown;
            _navBar.Items.Add(_findBox);
            _navBar.Visible = _navBar.Items.Count > 1;
            ContentControl.Controls.Add(_navBar);

            Browser.URLChanged += OnURLChanged;
        }

        public WebTabControlFlagsEnum Flags
        {
            get { return _flags; }
        }

        /// <summary>
        /// A locked tab keeps its page: the address box and the home button are not offered.
        /// </summary>
        public bool IsLocked
        {
            get { return (_flags & WebTabControlFlagsEnum.Locked) != 0; }
        }

        /// <summary>
        /// True when the tab may be moved out of its workspace into a window of its own.
        /// </summary>
        public bool IsUndockable
        {
            get { return (_flags & WebTabControlFlagsEnum.Undockable) != 0; }
        }

        /// <summary>
        /// True when the page may call the events registered with RegisterEvent.
        /// </summary>
        public bool EnableRevuEvents { get; }

        /// <summary>
        /// The page the home button goes to (empty for the address the tab was opened with).
        /// </summary>
        public string CustomHome { get; private set; }

        /// <summary>
        /// The title the tab shows instead of the page's own (empty for the page's title).
        /// </summary>
        public string WebDocTitle
        {
            get { return _webDocTitle; }
            set
            {
                _webDocTitle = value;
                if (!string.IsNullOrEmpty(value))
                    Text = value;
                else
                    UpdateTabTitle();
            }
        }

        public void SetCustomHome(string pUrl)
        {
            CustomHome = pUrl;
        }

        public void GoHome()
        {
            GoTo(string.IsNullOrEmpty(CustomHome) ? StartUrl : CustomHome);
        }

        public void ShowPrintDialog()
        {
            Browser.ShowPrintDialog();
        }

        /// <summary>
        /// Shows the find box in the navigation bar and puts the keyboard there; Enter finds the next match,
        /// Shift+Enter the previous one, Escape closes the box.
        /// </summary>
        public void DoSearchOnPage()
        {
            _navBar.Visible = true;
            _findBox.Visible = true;
            _findBox.Focus();
            _findBox.SelectAll();
        }

        /// <summary>
        /// Lets the page call the program by the key (with no argument).
        /// </summary>
        public void RegisterEvent(string pKey, Action pCallback)
        {
            if (EnableRevuEvents)
                Browser.RegisterRevuEvent(pKey, pCallback);
        }

        /// <summary>
        /// Lets the page call the program by the key, with a text argument.
        /// </summary>
        public void RegisterEvent(string pKey, Action<string> pCallback)
        {
            if (EnableRevuEvents)
                Browser.RegisterRevuEvent(pKey, pCallback);
        }

        public override void Cleanup()
        {
            Browser.URLChanged -= OnURLChanged;
            base.Cleanup();
        }

        protected override string GetTabTitle(string pPageTitle)
        {
            return string.IsNullOrEmpty(_webDocTitle) ? pPageTitle : _webDocTitle;
        }

        private bool HasButton(WebTabControlFlagsEnum pButton)
        {
            if (IsLocked && (pButton == WebTabControlFlagsEnum.AddressBar || pButton == WebTabControlFlagsEnum.HomeButton))
                return false;

            // Default asks for every button unless NoDefaults takes the default set away.
            if ((_flags & WebTabControlFlagsEnum.Default) != 0 && (_flags & WebTabControlFlagsEnum.NoDefaults) == 0)
                return true;

            return (_flags & pButton) != 0;
        }

        private void OnAddressBoxKeyDown(object pSender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;

            e.SuppressKeyPress = true;
            GoTo(_addressBox.Text);
        }

        private void OnFindBoxKeyDown(object pSender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                Browser.StopFindingOnPage();
                _findBox.Visible = false;
                _navBar.Visible = _navBar.Items.Count > 1;
                BrowserFocus();
            }
            else if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                if (e.Shift)
                    Browser.FindOnPagePrev(_findBox.Text, false);
                else
                    Browser.FindOnPageNext(_findBox.Text, false);
            }
        }

        private void OnURLChanged(object pSender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new Action(() => _addressBox.Text = Browser.Address));
            else
                _addressBox.Text = Browser.Address;
        }
    }
}
