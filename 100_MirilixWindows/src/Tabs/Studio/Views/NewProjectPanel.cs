/*
 * Draws a panel of up to three stacked, full-width buttons, each with an icon and a
 * resource-string label, and turns mouse input over them into events for other code to handle.
 * OnPaint works out the button rectangles from the client size, stores them and draws the buttons.
 * The mouse handlers hit-test against those stored rectangles, so the layout from the last paint
 * decides what a click hits. Six private flags hold hover and press state: their setters repaint
 * the control and raise a Highlight or MouseDown event when a flag turns on, while OnMouseUp
 * raises the MouseUp events. When Revu.Application.Reader is true, only the add-folder button is
 * laid out, drawn and hit-tested.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Tabs.Studio.Views.Services;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    public class NewProjectPanel : UserControl
    {
        /// <summary>
        /// Height of each button row in unscaled units; OnPaint passes it through
        /// FormsUtil.ScaleUIHiRes on every paint.
        /// </summary>
        readonly int PADDING_ROW = 35;

        /// <summary>
        /// Unscaled gap, scaled on every paint, used both as the inset from the control's edges and
        /// as the vertical space between rows, so the button rectangles never touch.
        /// </summary>
        readonly int MARGIN = 15;

        /// <summary>
        /// The Highlight events fire only when the hover flag turns on, never when it turns off,
        /// and carry EventArgs.Empty with this panel as sender.
        /// </summary>
        public event EventHandler<EventArgs> HighlightAddFolderButtonEvent;

        public event EventHandler<EventArgs> HighlightAddFileButtonEvent;

        public event EventHandler<EventArgs> HighlightImportButtonEvent;

        /// <summary>
        /// The MouseDown events fire when a press flag turns on, which happens in OnMouseDown when
        /// the pointer is inside that button.
        /// </summary>
        public event EventHandler<EventArgs> MouseDownAddFolderButtonEvent;

        public event EventHandler<EventArgs> MouseDownAddFileButtonEvent;

        public event EventHandler<EventArgs> MouseDownImportButtonEvent;

        /// <summary>
        /// The MouseUp events fire from OnMouseUp whenever the release point lies inside a button,
        /// whether or not the press began on that same button.
        /// </summary>
        public event EventHandler<EventArgs> MouseUpAddFolderButtonEvent;

        public event EventHandler<EventArgs> MouseUpAddFileButtonEvent;

        public event EventHandler<EventArgs> MouseUpImportButtonEvent;

        public Font TextFont { get; set; }

        /// <summary>
        /// Set only in OnPaint; until the first paint it is Rectangle.Empty, so no mouse position
        /// hits it. The add-file and import rectangles are not updated while
        /// Revu.Application.Reader is true.
        /// </summary>
        public Rectangle AddFolderButtonRectangle { get; private set; }

        public Rectangle AddFileButtonRectangle { get; private set; }

        public Rectangle ImportButtonRectangle { get; private set; }

        /// <summary>
        /// The setter compares before assigning, so the repaint and the event happen only on a real
        /// change. Moving the pointer within the button keeps the value true and raises nothing.
        /// </summary>
        public bool HighlightingAddFolderButton
        {
            get
            {
                return highlightingAddFolderButton;
            }
            private set
            {
                if (highlightingAddFolderButton != value)
                {
                    highlightingAddFolderButton = value;
                    if (highlightingAddFolderButton)
                        RaiseHighlightAddFolderButtonEvent();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Follows the same change-only rule as HighlightingAddFolderButton, for the add-file
        /// button.
        /// </summary>
        public bool HighlightingAddFileButton
        {
            get
            {
                return highlightingAddFileButton;
            }
            private set
            {
                if (highlightingAddFileButton != value)
                {
                    highlightingAddFileButton = value;
                    if (highlightingAddFileButton)
                        RaiseHighlightAddFileButtonEvent();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Follows the same change-only rule, for the import button.
        /// </summary>
        public bool HighlightingImportButton
        {
            get
            {
                return highlightingImportButton;
            }
            private set
            {
                if (highlightingImportButton != value)
                {
                    highlightingImportButton = value;
                    if (highlightingImportButton)
                        RaiseHighlightImportButtonEvent();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Picks the pressed gradient in DrawAddFolderButton. The MouseDown event fires only on the
        /// false-to-true change, so a second press without a release in between raises nothing.
        /// </summary>
        public bool PressingAddFolderButton
        {
            get
            {
                return pressingAddFolderButton;
            }
            private set
            {
                if (pressingAddFolderButton != value)
                {
                    pressingAddFolderButton = value;
                    if (pressingAddFolderButton)
                        RaiseMouseDownAddFolderButtonEvent();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Follows the same change-only rule as PressingAddFolderButton, for the add-file button.
        /// </summary>
        public bool PressingAddFileButton
        {
            get
            {
                return pressingAddFileButton;
            }
            private set
            {
                if (pressingAddFileButton != value)
                {
                    pressingAddFileButton = value;
                    if (pressingAddFileButton)
                        RaiseMouseDownAddFileButtonEvent();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Follows the same change-only rule, for the import button.
        /// </summary>
        public bool PressingImportButton
        {
            get
            {
                return pressingImportButton;
            }
            private set
            {
                if (pressingImportButton != value)
                {
                    pressingImportButton = value;
                    if (pressingImportButton)
                        RaiseMouseDownImportButtonEvent();
                    Invalidate();
                }
            }
        }

        public NewProjectPanel(Font pTextFont)
        {
            InitializeComponent();
            // Combined with the empty OnPaintBackground, all drawing happens in OnPaint into one
            // buffer, which keeps the background fill and the buttons from being shown as separate
            // steps.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // The font is kept as given and used by every DrawString call, so the caller must keep
            // it valid while the panel paints.
            TextFont = pTextFont;
        }

        #region Event Handling
        /// <summary>
        /// Hover state is worked out in OnMouseMove from the pointer position, so entering the
        /// control needs no action here.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
        }

        /// <summary>
        /// Clears hover and press so no button stays lit or pressed after the pointer leaves. The
        /// add-file and import flags are only reset when those buttons are active.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            HighlightingAddFolderButton = false;
            if (!Revu.Application.Reader)
            {
                HighlightingAddFileButton = false;
                HighlightingImportButton = false;
            }
            PressingAddFolderButton = false;
            if (!Revu.Application.Reader)
            {
                PressingAddFileButton = false;
                PressingImportButton = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Each flag gets the result of its own hit test, so moving from one button to another
            // turns the old flag off and the new one on in a single move.
            HighlightingAddFolderButton = AddFolderButtonRectangle.Contains(e.Location);
            if (!Revu.Application.Reader)
            {
                HighlightingAddFileButton = AddFileButtonRectangle.Contains(e.Location);
                HighlightingImportButton = ImportButtonRectangle.Contains(e.Location);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The rows are separated by a margin and never overlap, so at most one press flag can
            // become true for a given click.
            PressingAddFolderButton = AddFolderButtonRectangle.Contains(e.Location);
            if (!Revu.Application.Reader)
            {
                PressingAddFileButton = AddFileButtonRectangle.Contains(e.Location);
                PressingImportButton = ImportButtonRectangle.Contains(e.Location);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Focus is taken on release, before any MouseUp event is raised.
            Focus();
            // All three press flags are cleared here, including those of buttons that are not
            // active in Reader mode.
            PressingAddFolderButton = false;
            PressingAddFileButton = false;
            PressingImportButton = false;
            // The checks are in order, so at most one MouseUp event fires. For example, pressing
            // the add-folder button, dragging onto the add-file button and releasing there raises
            // only the add-file MouseUp event.
            if (AddFolderButtonRectangle.Contains(e.Location))
            {
                RaiseMouseUpAddFolderButtonEvent();
            }
            else if(!Revu.Application.Reader)
            {
                if (AddFileButtonRectangle.Contains(e.Location))
                {
                    RaiseMouseUpAddFileButtonEvent();
                }
                else if (ImportButtonRectangle.Contains(e.Location))
                {
                    RaiseMouseUpImportButtonEvent();
                }
            }
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            // The whole client area is filled first because OnPaintBackground does not erase it.
            DrawColoredBackGround(e);

            int margin = FormsUtil.ScaleUIHiRes(this.MARGIN);
            int padRow = FormsUtil.ScaleUIHiRes(this.PADDING_ROW);

            // Worked example at a scale of 1 with a 300×200 client area: inflating by -15 gives
            // (15,15,270,170). The folder row is at y 15, the file row at 15+35+15=65, and the
            // import row at 65+35+15=115, each 270×35.
            Rectangle inflated = ClientRectangle;
            inflated.Inflate(-margin, -margin);

            Size rectSize = new Size(inflated.Width, padRow);
            Point rectLocation = new Point(inflated.X, inflated.Y);
            Point newRectLocation = rectLocation;

            newRectLocation.Offset(0, padRow);
            newRectLocation.Offset(0, margin);
            Point importRectLocation = newRectLocation;
            importRectLocation.Offset(0, padRow);
            importRectLocation.Offset(0, margin);

            AddFolderButtonRectangle = new Rectangle(rectLocation, rectSize);
            if (!Revu.Application.Reader)
            {
                AddFileButtonRectangle = new Rectangle(newRectLocation, rectSize);
                ImportButtonRectangle = new Rectangle(importRectLocation, rectSize);
            }

            // Drawing only the buttons that touch the invalidated area skips work when only part
            // of the control needs repainting.
            if(e.ClipRectangle.IntersectsWith(AddFolderButtonRectangle))
                DrawAddFolderButton(e);

            if (!Revu.Application.Reader)
            {
                if (e.ClipRectangle.IntersectsWith(AddFileButtonRectangle))
                    DrawAddFileButton(e);
                if (e.ClipRectangle.IntersectsWith(ImportButtonRectangle))
                    DrawImportButton(e);
            }
        }

        /// <summary>
        /// Fills the import button with a gradient, darker at the top while pressed, and outlines
        /// it in the highlight pen while hovered. It then draws the icon in a square at the left,
        /// as wide as the button is tall, and writes the label, left-aligned and vertically
        /// centred, in the space to its right.
        /// </summary>
        void DrawImportButton(PaintEventArgs e)
        {
            using (var brush = PressingImportButton ? GetHighlightedButtonBrush(ImportButtonRectangle) : GetButtonBrush(ImportButtonRectangle))
                e.Graphics.FillRectangle(brush, ImportButtonRectangle);
            var pen = (HighlightingImportButton) ? ColorUtil.BB_COLOR_TABLE.PenControlHighlight : ColorUtil.BB_COLOR_TABLE.PenControlDark;
            e.Graphics.DrawRectangle(pen, ImportButtonRectangle);

            Rectangle imageBox = new Rectangle(ImportButtonRectangle.Location, new Size(ImportButtonRectangle.Height, ImportButtonRectangle.Height));
            // Centres the icon by shrinking the square on every side. For example, a 35-pixel-high
            // button and a 16-pixel icon give diff (35-16)/2 = 9 with integer division, leaving a
            // 17×17 box offset by 9.
            var diff = Math.Abs(imageBox.Width - StudioIcons.UploadFolder.Width) / 2;
            imageBox.Inflate(-diff, -diff);

            e.Graphics.DrawImage(StudioIcons.UploadFolder, imageBox);

            {
                // The text area starts one row-height to the right of the button's left edge so
                // the label does not overlap the icon square.
                Rectangle rect = new Rectangle(new Point(ImportButtonRectangle.X + ImportButtonRectangle.Height, ImportButtonRectangle.Y),
                                               new Size(ImportButtonRectangle.Width - ImportButtonRectangle.Height, ImportButtonRectangle.Height));
                using (SolidBrush drawBrush = new SolidBrush(ColorUtil.BB_COLOR_TABLE.ForeColor))
                using(StringFormat sF = new StringFormat())
                {
                    sF.Alignment = StringAlignment.Near;
                    sF.LineAlignment = StringAlignment.Center;
                    e.Graphics.DrawString(string.Format("{0}...", Properties.Resources.StrUploadFolder), TextFont, drawBrush, rect, sF);
                }
            }
        }

        /// <summary>
        /// Draws the add-file button the same way as DrawImportButton, using its own rectangle,
        /// hover and press flags, icon and label.
        /// </summary>
        void DrawAddFileButton(PaintEventArgs e)
        {
            using (var brush = PressingAddFileButton ? GetHighlightedButtonBrush(AddFileButtonRectangle) : GetButtonBrush(AddFileButtonRectangle))
                e.Graphics.FillRectangle(brush, AddFileButtonRectangle);
            var pen = (HighlightingAddFileButton) ? ColorUtil.BB_COLOR_TABLE.PenControlHighlight : ColorUtil.BB_COLOR_TABLE.PenControlDark;
            e.Graphics.DrawRectangle(pen, AddFileButtonRectangle);

            Rectangle imageBox = new Rectangle(AddFileButtonRectangle.Location, new Size(AddFileButtonRectangle.Height, AddFileButtonRectangle.Height));
            var diff = Math.Abs(imageBox.Width - StudioIcons.UploadFiles.Width) / 2;
            imageBox.Inflate(-diff, -diff);

            e.Graphics.DrawImage(StudioIcons.UploadFiles, imageBox);

            {
                Rectangle rect = new Rectangle(new Point(AddFileButtonRectangle.X + AddFileButtonRectangle.Height, AddFileButtonRectangle.Y),
                                               new Size(AddFileButtonRectangle.Width - AddFileButtonRectangle.Height, AddFileButtonRectangle.Height));
                using (SolidBrush drawBrush = new SolidBrush(ColorUtil.BB_COLOR_TABLE.ForeColor))
                using(StringFormat sF = new StringFormat())
                {
                    sF.Alignment = StringAlignment.Near;
                    sF.LineAlignment = StringAlignment.Center;
                    e.Graphics.DrawString(string.Format("{0}...", Properties.Resources.StrUploadFiles), TextFont, drawBrush, rect, sF);
                }
            }
        }

        /// <summary>
        /// Draws the add-folder button the same way as DrawImportButton. This is the only button
        /// drawn when Revu.Application.Reader is true.
        /// </summary>
        void DrawAddFolderButton(PaintEventArgs e)
        {
            using (var brush = PressingAddFolderButton ? GetHighlightedButtonBrush(AddFolderButtonRectangle) : GetButtonBrush(AddFolderButtonRectangle))
                e.Graphics.FillRectangle(brush, AddFolderButtonRectangle);
            var pen = (HighlightingAddFolderButton) ? ColorUtil.BB_COLOR_TABLE.PenControlHighlight : ColorUtil.BB_COLOR_TABLE.PenControlDark;
            e.Graphics.DrawRectangle(pen, AddFolderButtonRectangle);

            Rectangle imageBox = new Rectangle(AddFolderButtonRectangle.Location, new Size(AddFolderButtonRectangle.Height, AddFolderButtonRectangle.Height));
            var diff = Math.Abs(imageBox.Width - StudioIcons.NewFolder.Width) / 2;
            imageBox.Inflate(-diff, -diff);

            e.Graphics.DrawImage(StudioIcons.NewFolder, imageBox);

            {
                Rectangle rect = new Rectangle(new Point(AddFolderButtonRectangle.X + AddFolderButtonRectangle.Height, AddFolderButtonRectangle.Y),
                                               new Size(AddFolderButtonRectangle.Width - AddFolderButtonRectangle.Height, AddFolderButtonRectangle.Height));
                using (SolidBrush drawBrush = new SolidBrush(ColorUtil.BB_COLOR_TABLE.ForeColor))
                using(StringFormat sF = new StringFormat())
                {
                    sF.Alignment = StringAlignment.Near;
                    sF.LineAlignment = StringAlignment.Center;
                    e.Graphics.DrawString(string.Format("{0}...", Properties.Resources.StrNewFolder), TextFont, drawBrush, rect, sF);
                }
            }
        }

        /// <summary>
        /// Returns a new vertical gradient from Control at the rectangle's top to ControlDark at
        /// its bottom. The caller owns the brush and disposes it after filling.
        /// </summary>
        Brush GetButtonBrush(Rectangle rectangle)
        {
            return new LinearGradientBrush(new Point(0, rectangle.Top),
                                           new Point(0, rectangle.Bottom),
                                           ColorUtil.BB_COLOR_TABLE.Control,
                                           ColorUtil.BB_COLOR_TABLE.ControlDark);
        }

        /// <summary>
        /// Uses the gradient for a pressed button: ControlDarkDark at the top fading to Control at
        /// the bottom, the reverse of the normal look. The caller disposes the brush.
        /// </summary>
        Brush GetHighlightedButtonBrush(Rectangle rectangle)
        {
            return new LinearGradientBrush(new Point(0, rectangle.Top),
                                           new Point(0, rectangle.Bottom),
                                           ColorUtil.BB_COLOR_TABLE.ControlDarkDark,
                                           ColorUtil.BB_COLOR_TABLE.Control);
        }

        void DrawColoredBackGround(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushPanelBackground, ClientRectangle);
        }

        /// <summary>
        /// Left empty on purpose: OnPaint fills the whole client area itself, so the default
        /// background erase is skipped.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// The Raise methods are protected virtual so a subclass can override them. Each one checks
        /// for subscribers before invoking the event.
        /// </summary>
        protected virtual void RaiseHighlightAddFolderButtonEvent()
        {
            if (HighlightAddFolderButtonEvent != null)
            {
                HighlightAddFolderButtonEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseHighlightAddFileButtonEvent()
        {
            if (HighlightAddFileButtonEvent != null)
            {
                HighlightAddFileButtonEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseHighlightImportButtonEvent()
        {
            if (HighlightImportButtonEvent != null)
            {
                HighlightImportButtonEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseMouseDownAddFolderButtonEvent()
        {
            if (MouseDownAddFolderButtonEvent != null)
            {
                MouseDownAddFolderButtonEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseMouseDownAddFileButtonEvent()
        {
            if (MouseDownAddFileButtonEvent != null)
            {
                MouseDownAddFileButtonEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseMouseDownImportButtonEvent()
        {
            if (MouseDownImportButtonEvent != null)
            {
                MouseDownImportButtonEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseMouseUpAddFolderButtonEvent()
        {
            if (MouseUpAddFolderButtonEvent != null)
            {
                MouseUpAddFolderButtonEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseMouseUpAddFileButtonEvent()
        {
            if (MouseUpAddFileButtonEvent != null)
            {
                MouseUpAddFileButtonEvent(this, EventArgs.Empty);
            }
        }

        protected virtual void RaiseMouseUpImportButtonEvent()
        {
            if (MouseUpImportButtonEvent != null)
            {
                MouseUpImportButtonEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Disposes the designer container, if one was created, before the base control is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer
        /// <summary>
        /// The container is created in InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// These six fields back the highlight and press properties. They should be changed only
        /// through those setters, so that repaint and event raising stay consistent.
        /// </summary>
        private bool highlightingAddFolderButton;
        private bool highlightingAddFileButton;
        private bool highlightingImportButton;
        private bool pressingAddFolderButton;
        private bool pressingAddFileButton;
        private bool pressingImportButton;
        
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
