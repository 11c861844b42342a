/*
 * Draws a panel of stacked, full-width labelled buttons and turns mouse input over them into
 * events. OnPaint recomputes the button rectangles from the client size on every paint. The mouse
 * handlers hit-test against whatever rectangles the last paint stored, so nothing can be hit
 * before the first paint. Moves and presses go through private property setters that raise the
 * highlight or mouse-down event only on a change to true and invalidate on any change; the paint
 * methods read those flags to choose fill and border. When Revu.Application.Reader is true, only
 * the folder button is laid out, painted and hit-tested.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.UI;
using Mirilix.Utilities.GUI;
using Mirilix.Windows.Tabs.Studio.Views.Services;

namespace Mirilix.Windows.Tabs.Studio
{
    public class NewProjectPanel : System.Windows.Forms.UserControl
    {
        #region Events
        /// <summary>
        /// Raised by the highlight setters each time the pointer moves onto the matching button,
        /// never when it moves off.
        /// </summary>
        public event Action HighlightAddFolderButtonEvent;
        public event Action HighlightAddFileButtonEvent;
        public event Action HighlightImportButtonEvent;

        /// <summary>
        /// Raised by the pressing setters when a mouse button goes down over the matching button;
        /// OnMouseUp clears the flag without raising these.
        /// </summary>
        public event Action MouseDownAddFolderButtonEvent;
        public event Action MouseDownAddFileButtonEvent;
        public event Action MouseDownImportButtonEvent;

        /// <summary>
        /// Raised from OnMouseUp when the release lands inside the matching button, even if the
        /// press began elsewhere, because only the release location is checked.
        /// </summary>
        public event Action MouseUpAddFolderButtonEvent;
        public event Action MouseUpAddFileButtonEvent;
        public event Action MouseUpImportButtonEvent;
        #endregion

        #region Properties
        /// <summary>
        /// Unscaled sizes passed through FormsUtil.ScaleUIHiRes in OnPaint: HORIZ_MARGIN becomes
        /// each button's height, and BORDER_MARGIN becomes both the outer margin and the gap
        /// between buttons.
        /// </summary>
        private readonly Int32 HORIZ_MARGIN = 35;
        private readonly Int32 BORDER_MARGIN = 15;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Font used for every button label; Dispose here only disposes components, so the panel
        /// does not release this font.
        /// </summary>
        private System.Drawing.Font m_textFont;
        public System.Drawing.Font TextFont
        {
            get { return m_textFont; }
            set { m_textFont = value; }
        }

        /// <summary>
        /// Layout rectangles written by OnPaint and read by the mouse handlers; they stay empty
        /// until the first paint. While Revu.Application.Reader is true, the file and import
        /// rectangles keep whatever value they last had.
        /// </summary>
        private Rectangle m_addFolderButtonRectangle =
            new Rectangle();
        public Rectangle AddFolderButtonRectangle
        {
            get { return m_addFolderButtonRectangle; }
            private set { m_addFolderButtonRectangle = value; }
        }

        private Rectangle m_addFileButtonRectangle =
            new Rectangle();
        public Rectangle AddFileButtonRectangle
        {
            get { return m_addFileButtonRectangle; }
            private set { m_addFileButtonRectangle = value; }
        }

        private Rectangle m_importButtonRectangle =
            new Rectangle();
        public Rectangle ImportButtonRectangle
        {
            get { return m_importButtonRectangle; }
            private set { m_importButtonRectangle = value; }
        }

        private Boolean _highlightingAddFiolderButton = false;
        public Boolean HighlightingAddFolderButton
        {
            get { return _highlightingAddFiolderButton; }
            private set
            {
                // Does nothing when the value is unchanged, so repeated MouseMove calls inside the
                // same button neither re-raise the event nor repaint. A change to true raises the
                // highlight event, and any change invalidates so the border is redrawn.
                if (_highlightingAddFiolderButton != value)
                {
                    _highlightingAddFiolderButton = value;

                    if (_highlightingAddFiolderButton && HighlightAddFolderButtonEvent != null)
                    {
                        HighlightAddFolderButtonEvent.Invoke();
                    }

                    Invalidate();
                }
            }
        }

        private Boolean _highlightingAddFileButton = false;
        public Boolean HighlightingAddFileButton
        {
            get { return _highlightingAddFileButton; }
            private set
            {
                // Same change-only pattern as the folder highlight: raise on becoming true,
                // invalidate on any change.
                if (_highlightingAddFileButton != value)
                {
                    _highlightingAddFileButton = value;

                    if (_highlightingAddFileButton && HighlightAddFileButtonEvent != null)
                    {
                        HighlightAddFileButtonEvent.Invoke();
                    }

                    Invalidate();
                }
            }
        }

        private Boolean _highlightingImportButton = false;
        public Boolean HighlightingImportButton
        {
            get { return _highlightingImportButton; }
            private set
            {
                // Same change-only pattern as the other highlight setters.
                if (_highlightingImportButton != value)
                {
                    _highlightingImportButton = value;

                    if (_highlightingImportButton && HighlightImportButtonEvent != null)
                    {
                        HighlightImportButtonEvent.Invoke();
                    }

                    Invalidate();
                }
            }
        }
        
        private Boolean _pressingAddFolderButton = false;
        public Boolean PressingAddFolderButton
        {
            get { return _pressingAddFolderButton; }
            private set
            {
                // Same change-only pattern; this flag selects the pressed gradient when painting,
                // and becoming true raises the mouse-down event.
                if (_pressingAddFolderButton != value)
                {
                    _pressingAddFolderButton = value;

                    if (_pressingAddFolderButton && MouseDownAddFolderButtonEvent != null)
                    {
                        MouseDownAddFolderButtonEvent.Invoke();
                    }

                    Invalidate();
                }
            }
        }

        private Boolean _pressingAddFileButton = false;
        public Boolean PressingAddFileButton
        {
            get { return _pressingAddFileButton; }
            private set
            {
                if (_pressingAddFileButton != value)
                {
                    _pressingAddFileButton = value;

                    if (_pressingAddFileButton && MouseDownAddFileButtonEvent != null)
                    {
                        MouseDownAddFileButtonEvent.Invoke();
                    }

                    Invalidate();
                }
            }
        }

        private Boolean _pressingImportButton = false;
        public Boolean PressingImportButton
        {
            get { return _pressingImportButton; }
            private set
            {
                if (_pressingImportButton != value)
                {
                    _pressingImportButton = value;

                    if (_pressingImportButton && MouseDownImportButtonEvent != null)
                    {
                        MouseDownImportButtonEvent.Invoke();
                    }

                    Invalidate();
                }
            }
        }
        #endregion
        public NewProjectPanel(Font pTextFont)
        {
            InitializeComponent();
            // All drawing happens in OnPaint into an off-screen buffer, and together with the
            // empty OnPaintBackground there is no separate background erase.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            TextFont = pTextFont;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Clears every highlight and press when the pointer leaves, so no button stays drawn
            // as hovered or pressed; the file and import flags are touched only when
            // Revu.Application.Reader is false.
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
            // Each flag comes from its own hit test, so moving from one button to the next turns
            // the old one off and the new one on in one call; the rectangles are laid out without
            // overlap, so at most one is true.
            HighlightingAddFolderButton = AddFolderButtonRectangle.Contains(e.Location);
            if (!Revu.Application.Reader)
            {
                HighlightingAddFileButton = AddFileButtonRectangle.Contains(e.Location);
                HighlightingImportButton = ImportButtonRectangle.Contains(e.Location);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press outside every button sets all the flags false; a press on a button raises
            // only that button's mouse-down event.
            PressingAddFolderButton = AddFolderButtonRectangle.Contains(e.Location);
            if (!Revu.Application.Reader)
            {
                PressingAddFileButton = AddFileButtonRectangle.Contains(e.Location);
                PressingImportButton = ImportButtonRectangle.Contains(e.Location);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Takes focus, then clears all three pressing flags unconditionally, file and import
            // included even when Revu.Application.Reader is true, before choosing which release
            // event to raise.
            Focus();
            PressingAddFolderButton = false;
            PressingAddFileButton = false;
            PressingImportButton = false;            

            // The else-if chain raises at most one mouse-up event; file and import are tested only
            // when the folder button was missed and Revu.Application.Reader is false.
            if (AddFolderButtonRectangle.Contains(e.Location))
            {
                if (MouseUpAddFolderButtonEvent != null)
                {
                    MouseUpAddFolderButtonEvent.Invoke();
                }
            }
            else if (!Revu.Application.Reader)
            {
                if (AddFileButtonRectangle.Contains(e.Location))
                {
                    if (MouseUpAddFileButtonEvent != null)
                    {
                        MouseUpAddFileButtonEvent.Invoke();
                    }
                }
                else if (ImportButtonRectangle.Contains(e.Location))
                {
                    if (MouseUpImportButtonEvent != null)
                    {
                        MouseUpImportButtonEvent.Invoke();
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {           
            // Set properties for highest quality rendering possible
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            // Fill rectangle for control
            PaintControlBackground(e);
            // Draw buttons
            Int32 borderWidth = FormsUtil.ScaleUIHiRes(BORDER_MARGIN);
            // This scaled value is used as the button height.
            Int32 width = FormsUtil.ScaleUIHiRes(HORIZ_MARGIN);
            Rectangle controlRegion = ClientRectangle;
            
            // Leave a margin around the edge
            controlRegion.Inflate(-borderWidth, -borderWidth);

            // Worked layout, if the scaled values are 15 and 35: a 300x200 client shrinks to
            // (15,15,270,170). The folder button is (15,15,270,35), the file button is at y=65 and
            // the import button is at y=115, all 270 wide.
            Size buttonSize = new Size(controlRegion.Width, width);
            Point buttonLocation = new Point(controlRegion.X, controlRegion.Y);

            // Each following button sits one button height plus one gap below the previous one.
            Point fileLocation = buttonLocation;
            fileLocation.Offset(0, width);
            fileLocation.Offset(0, borderWidth);

            Point importLocation = fileLocation;
            importLocation.Offset(0, width);
            importLocation.Offset(0, borderWidth);

            // Rectangles are stored before the clip tests, so hit testing stays current even when
            // only part of the control is repainted.
            AddFolderButtonRectangle = new Rectangle(buttonLocation, buttonSize);
            if (!Revu.Application.Reader)
            {
                AddFileButtonRectangle = new Rectangle(fileLocation, buttonSize);
                ImportButtonRectangle = new Rectangle(importLocation, buttonSize);
            }

            // Skips buttons outside the invalidated region; the background call above still covers
            // the full client rectangle every time.
            if (e.ClipRectangle.IntersectsWith(AddFolderButtonRectangle))
            {
                PaintAddFolderButton(e);
            }
            if (!Revu.Application.Reader)
            {
                if (e.ClipRectangle.IntersectsWith(AddFileButtonRectangle))
                {
                    PaintAddFileButton(e);
                }

                if (e.ClipRectangle.IntersectsWith(ImportButtonRectangle))
                {
                    PaintImportButton(e);
                }
            }
        }

        /// <summary>
        /// Paints in three layers: gradient fill with a border, an icon centred in a square at the
        /// left end, then the label to the right of that square. The other two paint methods follow
        /// the same steps with their own icon, label and flags.
        /// </summary>
        private void PaintImportButton(PaintEventArgs e)
        {
            // The pressed flag picks the fill and the highlight flag picks the border
            // independently, so a button can show both states at once.
            Brush backgroundBrush = PressingImportButton ? BuildActivePressedGradient(ImportButtonRectangle) : BuildInactiveGradient(ImportButtonRectangle);
            // Border pens come from the shared color table and are not disposed here, unlike the
            // brush, text brush and format created per call.
            Pen borderPen = HighlightingImportButton ? ColorUtil.BB_COLOR_TABLE.PenControlHighlight : ColorUtil.BB_COLOR_TABLE.PenControlDark;

            e.Graphics.FillRectangle(backgroundBrush, ImportButtonRectangle);
            e.Graphics.DrawRectangle(borderPen, ImportButtonRectangle);

            // Draw icon
            Rectangle iconRectangle = new Rectangle(ImportButtonRectangle.Location, new Size(ImportButtonRectangle.Height, ImportButtonRectangle.Height));
            // The icon square is Height by Height at the button's left edge. With a 35 pixel
            // height and a 16 pixel icon, the margin is 19/2 = 9, leaving a 17x17 square at offset
            // 9. Math.Abs makes the square shrink whether the icon is narrower or wider than the
            // height.
            Int32 inflationMargin = Math.Abs(iconRectangle.Width - StudioIcons.UploadFolder.Width) / 2;
            iconRectangle.Inflate(-inflationMargin, -inflationMargin);
            e.Graphics.DrawImage(StudioIcons.UploadFolder, iconRectangle);
            // Draw Name
            Rectangle textRectangle = new Rectangle(new Point(ImportButtonRectangle.X + ImportButtonRectangle.Height, ImportButtonRectangle.Y), new Size(ImportButtonRectangle.Width - ImportButtonRectangle.Height, ImportButtonRectangle.Height));

            // The label box starts one button height to the right and is that much narrower, so a
            // 270x35 button gives a 235x35 box; the text begins at its left edge and is centred
            // vertically.
            SolidBrush textBrush = new SolidBrush(ColorUtil.BB_COLOR_TABLE.ForeColor);
            StringFormat textFormat = new StringFormat();
            textFormat.Alignment = StringAlignment.Near;
            textFormat.LineAlignment = StringAlignment.Center;
            e.Graphics.DrawString(string.Format("{0}...", Resources.StrUploadFolder), TextFont, textBrush, textRectangle, textFormat);
            backgroundBrush.Dispose();
            textBrush.Dispose();
            textFormat.Dispose();
        }
        
        /// <summary>
        /// Same steps as the import painter, using the file button's rectangle, flags, icon and
        /// label.
        /// </summary>
        private void PaintAddFileButton(PaintEventArgs e)
        {
            Brush backgroundBrush = PressingAddFileButton ? BuildActivePressedGradient(AddFileButtonRectangle) : BuildInactiveGradient(AddFileButtonRectangle);
            Pen borderPen = HighlightingAddFileButton ? ColorUtil.BB_COLOR_TABLE.PenControlHighlight : ColorUtil.BB_COLOR_TABLE.PenControlDark;

            e.Graphics.FillRectangle(backgroundBrush, AddFileButtonRectangle);
            e.Graphics.DrawRectangle(borderPen, AddFileButtonRectangle);

            // Draw icon
            Rectangle iconRectangle = new Rectangle(AddFileButtonRectangle.Location, new Size(AddFileButtonRectangle.Height, AddFileButtonRectangle.Height));
            Int32 inflationMargin = Math.Abs(iconRectangle.Width - StudioIcons.UploadFiles.Width) / 2;
            iconRectangle.Inflate(-inflationMargin, -inflationMargin);
            e.Graphics.DrawImage(StudioIcons.UploadFiles, iconRectangle);
            // Draw Name
            Rectangle textRectangle = new Rectangle(new Point(AddFileButtonRectangle.X + AddFileButtonRectangle.Height, AddFileButtonRectangle.Y), new Size(AddFileButtonRectangle.Width - AddFileButtonRectangle.Height, AddFileButtonRectangle.Height));

            SolidBrush textBrush = new SolidBrush(ColorUtil.BB_COLOR_TABLE.ForeColor);
            StringFormat textFormat = new StringFormat();
            textFormat.Alignment = StringAlignment.Near;
            textFormat.LineAlignment = StringAlignment.Center;
            e.Graphics.DrawString(string.Format("{0}...", Resources.StrUploadFiles), TextFont, textBrush, textRectangle, textFormat);
            backgroundBrush.Dispose();
            textBrush.Dispose();
            textFormat.Dispose();
        }

        /// <summary>
        /// Same steps for the folder button, the only one painted when Revu.Application.Reader is
        /// true.
        /// </summary>
        private void PaintAddFolderButton(PaintEventArgs e)
        {
            Brush backgroundBrush = PressingAddFolderButton ? BuildActivePressedGradient(AddFolderButtonRectangle) : BuildInactiveGradient(AddFolderButtonRectangle);
            Pen borderPen = HighlightingAddFolderButton ? ColorUtil.BB_COLOR_TABLE.PenControlHighlight : ColorUtil.BB_COLOR_TABLE.PenControlDark;
           
            e.Graphics.FillRectangle(backgroundBrush, AddFolderButtonRectangle);
            e.Graphics.DrawRectangle(borderPen, AddFolderButtonRectangle);

            // Draw icon
            Rectangle iconRectangle = new Rectangle(AddFolderButtonRectangle.Location, new Size(AddFolderButtonRectangle.Height, AddFolderButtonRectangle.Height));
            Int32 inflationMargin = Math.Abs(iconRectangle.Width - StudioIcons.NewFolder.Width) / 2;
            iconRectangle.Inflate(-inflationMargin, -inflationMargin);
            e.Graphics.DrawImage(StudioIcons.NewFolder, iconRectangle);
            // Draw Name
            Rectangle textRectangle = new Rectangle(new Point(AddFolderButtonRectangle.X + AddFolderButtonRectangle.Height, AddFolderButtonRectangle.Y), new Size(AddFolderButtonRectangle.Width - AddFolderButtonRectangle.Height, AddFolderButtonRectangle.Height));

            SolidBrush textBrush = new SolidBrush(ColorUtil.BB_COLOR_TABLE.ForeColor);
            StringFormat textFormat = new StringFormat();
            textFormat.Alignment = StringAlignment.Near;
            textFormat.LineAlignment = StringAlignment.Center;
            e.Graphics.DrawString(string.Format("{0}...", Resources.StrNewFolder), TextFont, textBrush, textRectangle, textFormat);
            backgroundBrush.Dispose();
            textBrush.Dispose();
            textFormat.Dispose();
        }
        
        /// <summary>
        /// All three gradients run vertically from the rectangle's top to its bottom, and the x
        /// coordinate does not matter; the caller must dispose the returned brush. This one goes
        /// from Control to ControlDark for buttons that are not pressed.
        /// </summary>
        private Brush BuildInactiveGradient(Rectangle pRectangle)
        {
            return new LinearGradientBrush(
                new Point(0, pRectangle.Top),
                new Point(0, pRectangle.Bottom),
                ColorUtil.BB_COLOR_TABLE.Control,
                ColorUtil.BB_COLOR_TABLE.ControlDark);
        }

        /// <summary>
        /// Used only by PaintControlBackground for the panel fill.
        /// </summary>
        private Brush BuildActiveGradient(Rectangle pRectangle)
        {
            return new LinearGradientBrush(
                new Point(0, pRectangle.Top),
                new Point(0, pRectangle.Bottom),
                ColorUtil.BB_COLOR_TABLE.GradientBegin,
                ColorUtil.BB_COLOR_TABLE.GradientEnd);
        }

        /// <summary>
        /// Darker at the top, the reverse of the inactive gradient, giving the pressed look.
        /// </summary>
        private Brush BuildActivePressedGradient(Rectangle pRectangle)
        {
            return new LinearGradientBrush(
                new Point(0, pRectangle.Top),
                new Point(0, pRectangle.Bottom),
                ColorUtil.BB_COLOR_TABLE.ControlDarkDark,
                ColorUtil.BB_COLOR_TABLE.Control);
        }

        /// <summary>
        /// Fills the whole client rectangle on each paint; because OnPaintBackground is empty, this
        /// is the only background drawing.
        /// </summary>
        private void PaintControlBackground(PaintEventArgs e)
        {
            Brush backgroundBrush = BuildActiveGradient(this.ClientRectangle);
            e.Graphics.FillRectangle(backgroundBrush, this.ClientRectangle);
            backgroundBrush.Dispose();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do nothing.  This reduces flicker.
        }

        protected override void Dispose(bool disposing)
        {
            // Releases components only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
