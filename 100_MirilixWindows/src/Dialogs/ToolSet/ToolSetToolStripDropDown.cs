/*
 * Shows a WPF ToolSetView, bound to a toolset model, inside a Windows Forms drop-down by nesting
 * it in an ElementHost that is wrapped in a ToolStripControlHost item. On opening, the host is
 * sized to the view's desired size. Once opened, the view's vertical scroll bar is resynced before
 * the view is told it has opened. The view's Closed hook runs only when a close actually goes
 * ahead, and clicks or focus changes elsewhere are refused while the view reports an active
 * context menu.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using Mirilix.Core.Utilities;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.UI.WPF;
using Point = System.Drawing.Point;
using Size = System.Windows.Size;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    public class ToolSetToolStripDropDown : ToolStripDropDown
    {
        /// <summary>
        /// The model becomes the view's DataContext, so the view's bindings read from it; the host
        /// chain is built first because the Items.Add below adds _toolstripHost.
        /// </summary>
        public ToolSetToolStripDropDown(AToolSetModel pToolsetModel)
        {
            _toolsetView = new ToolSetView();
            _toolsetView.DataContext = pToolsetModel;
            _host = new ElementHost();
            _host.Child = _toolsetView;
            _host.Dock = DockStyle.Fill;
            _host.AutoSize = true;
            _toolstripHost = new ToolStripControlHost(_host);
            _toolstripHost.Padding = Padding.Empty;
            _toolstripHost.AutoSize = true;
            InitializeComponent();



            // The hosted view is the drop-down's only item; zero padding and margin keep it flush
            // with the drop-down's edges.
            this.Items.Add(_toolstripHost);
            this.Padding = System.Windows.Forms.Padding.Empty;
            this.Margin = System.Windows.Forms.Padding.Empty;
            this.BackColor = Revu.Application.Theme.UIBackgroundColor;
            this.ForeColor = Revu.Application.Theme.UIBackgroundColor;
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            base.OnOpening(e);
            // The host is resized before the drop-down is shown; see ResizeControl for the case
            // where nothing is resized.
            ResizeControl();
        }

        protected override void OnOpened(EventArgs e)
        {
            // Order here: the scroll bar is resynced, then base raises Opened, and the view's own
            // Opened hook runs last.
            CheckScrollBar();
            base.OnOpened(e);
            _toolsetView.Opened();
        }

        protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
        {
            ToolStripDropDownCloseReason reason = e.CloseReason;
            switch (reason)
            {
                case ToolStripDropDownCloseReason.AppClicked:
                case ToolStripDropDownCloseReason.AppFocusChange:
                case ToolStripDropDownCloseReason.ItemClicked:
                    {
                        // A close caused by a click or focus change is cancelled while the view's
                        // context menu is open, so the drop-down stays up; base.OnClosing and the
                        // view's Closed are skipped in that case, so Closing handlers never see
                        // the cancelled close.
                        if (_toolsetView.IsContextMenuActive)
                        {
                            e.Cancel = true;
                            return;
                        }
                        base.OnClosing(e);
                        _toolsetView.Closed();
                    }
                    break;
                // Every other close reason, such as the keyboard or an explicit Close call, always
                // closes and notifies the view.
                default:
                    {
                        base.OnClosing(e);
                        _toolsetView.Closed();
                    }
                    break;
            }

        }

        private void ResizeControl()
        {
            // ActualHeight stays 0 until WPF has laid the view out, so an opening that comes
            // before the first layout leaves the host at its current size.
            if (_toolsetView != null && _toolsetView.ActualHeight > 0)
            {
                Size size = _toolsetView.DesiredSize;
                // Math.Round rounds halves to even, so a desired height of 120.5 becomes 120 and
                // 121.5 becomes 122.
                int height = (int)Math.Round(size.Height);
                int width = (int)Math.Round(size.Width);

                // Height and width change inside one suspended layout pass, and only when they
                // differ from the current values.
                this.SuspendLayout();

                if (_host.Height != height)
                {
                    _host.Height = height;
                }
                if (_host.Width != width)
                {
                    _host.Width = width;
                }
                this.ResumeLayout();
            }
        }

        //For some reason WPF doesn't do this automatically, have to bounce it
        private void CheckScrollBar()
        {
            if (_toolsetView != null && _toolsetView.ActualHeight > 0)
            {
                Size size = _toolsetView.DesiredSize;
                int height = (int)Math.Round(size.Height);
                int width = (int)Math.Round(size.Width);

                System.Windows.Controls.ScrollViewer sv = _toolsetView.FindChild<ScrollViewer>();
                //find child can return null
                if (sv != null)
                {
                    // Returns early when the bar already matches: desired height below MaxHeight
                    // with the bar hidden, or at or above MaxHeight with it shown. With MaxHeight
                    // 400, a height of 350 needs Hidden and 400 needs Visible; an unset MaxHeight
                    // is infinity, so the bar is then always hidden.
                    if (height < sv.MaxHeight && sv.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
                    {
                        return;
                    }
                    else if (height >= sv.MaxHeight && sv.VerticalScrollBarVisibility == ScrollBarVisibility.Visible)
                    {
                        return;
                    }

                    //changed visibility
                    this.SuspendLayout();

                    if (height < sv.MaxHeight)
                    {
                        sv.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    }
                    else
                    {
                        sv.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    }

                    this.ResumeLayout();
                }
            }
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Turns off the drop shadow and starts from zero size and padding; the real size comes
        /// later from ResizeControl.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.DropShadowEnabled = false;
            this.Padding = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(0, 0);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The view, host and item are created once in the constructor and reused on every open and
        /// close.
        /// </summary>
        private ToolSetView _toolsetView;
        private ElementHost _host;
        private ToolStripControlHost _toolstripHost;
        private System.ComponentModel.IContainer components;

    }
}
