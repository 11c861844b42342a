/*
 * Draws a volume button with a pop-up vertical level bar, and turns mouse input into mute and
 * level requests. The host forwards MouseDown, MouseMove and MouseUp, each of which returns true
 * when it consumed the event, and calls Paint from its own painting. The current mute state and
 * level are read through the GetIsMuted and GetCurrentLevel delegates. Changes only go out through
 * MuteChanged and LevelChanged, so the drawing changes only once the host's getters return the new
 * values. A 200 ms timer closes the popup after the pointer leaves the button and popup area, and
 * Invalidate asks the host to repaint.
 */
namespace Mirilix.Utilities.MediaFoundation
{
    using Mirilix.Utilities.GUI.Support;
    using System;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Windows.Forms;

    public class VolumeControl
    {
        public static readonly int VOLUME_BUTTON_OFFSET = FormsUtil.ScaleUIHiRes(4);
        public static readonly int VOLUME_BUTTON_SIZE = FormsUtil.ScaleUIHiRes(0x10);
        public static readonly int VOLUME_SHADE_OFFSETY = FormsUtil.ScaleUIHiRes(0);
        public static readonly int VOLUME_SHADE_OFFSETX = FormsUtil.ScaleUIHiRes(0);
        public static readonly int VOLUME_SHADE_WIDTH = FormsUtil.ScaleUIHiRes(0x18);
        public static readonly int VOLUME_SHADE_HEIGHT = FormsUtil.ScaleUIHiRes(80);
        public static readonly int VOLUME_BAR_MARGIN = FormsUtil.ScaleUIHiRes(7);
        public static readonly int VOLUME_TEXT_PADDING = FormsUtil.ScaleUIHiRes(3);
        /// <summary>
        /// The thumb is wider than the bar by this amount, half on each side, and this tall,
        /// centred on the top of the filled part.
        /// </summary>
        public static readonly int VOLUME_THUMB_EXTRA_WIDTH = FormsUtil.ScaleUIHiRes(4);
        public static readonly int VOLUME_THUMB_HEIGHT = FormsUtil.ScaleUIHiRes(6);
        /// <summary>
        /// Either delegate may be left null; IsMuted then reads false and Level reads 0.
        /// </summary>
        public Func<bool> GetIsMuted;
        public Func<float> GetCurrentLevel;
        private Bitmap icon;
        private Rectangle buttonBounds;
        private Rectangle popupBounds;
        private Rectangle barBounds;
        private Rectangle textBounds;
        private bool isButtonHovered;
        private bool isBarHovered;
        private bool isDragging;
        private bool isPopupOpen;
        private Timer hideTimer;

        public event System.Action<bool> MuteChanged;

        public event System.Action<float> LevelChanged;

        public event System.Action Invalidate;

        /// <summary>
        /// All layout is computed once here. Example with popup (0,0) 24x80, margin 7, text height
        /// 10 and padding 3: the bar is at x 7, y 16, 10 wide and 57 tall (bottom 73), and the
        /// label row is at y 3.
        /// </summary>
        public VolumeControl(Bitmap pIcon, Rectangle pButtonBounds, Size pTextSize, Point pPopupLocation, Size pPopupSize, int pPopupMargin)
        {
            this.GetIsMuted = null;
            this.GetCurrentLevel = null;
            this.isDragging = false;
            this.isButtonHovered = false;
            this.isBarHovered = false;
            this.isPopupOpen = false;
            this.icon = pIcon;
            this.buttonBounds = pButtonBounds;
            this.popupBounds = new Rectangle(pPopupLocation, pPopupSize);
            // The bar takes margins on the sides and bottom only; above it sit the label and a
            // padding on each side of the label.
            this.barBounds = new Rectangle(pPopupLocation.X + pPopupMargin, ((pPopupLocation.Y + (VOLUME_TEXT_PADDING * 2)) + pTextSize.Height), pPopupSize.Width - (pPopupMargin * 2), ((pPopupSize.Height - pPopupMargin) - (VOLUME_TEXT_PADDING * 2)) - pTextSize.Height);
            this.textBounds = new Rectangle((pPopupLocation.X + (pPopupSize.Width / 2)) - (pTextSize.Width / 2), (this.barBounds.Top - pTextSize.Height) - VOLUME_TEXT_PADDING, pTextSize.Width, pTextSize.Height);
            this.hideTimer = new Timer();
            this.hideTimer.Interval = 200;
            this.hideTimer.Tick += new EventHandler(this.HideTimer_Tick);
        }

        private float Clamp(float a, float b, float c) => 
            Math.Min(c, Math.Max(b, a));

        /// <summary>
        /// Maps the pointer's height on the bar to 0 at the bottom edge and 1 at the top. With
        /// bottom 73 and height 57, Y 44.5 gives 0.5, and any Y above the bar clamps to 1.
        /// </summary>
        private float LevelFromMouse(MouseEventArgs a) => 
            this.Clamp(((float) (this.barBounds.Bottom - a.Y)) / ((float) this.barBounds.Height), 0f, 1f);

        /// <summary>
        /// The handler stops its own timer, so each Start closes the popup at most once.
        /// </summary>
        private void HideTimer_Tick(object a, EventArgs b)
        {
            this.isPopupOpen = false;
            this.hideTimer.Stop();
            this.OnInvalidate();
        }

        private bool IsMuted
        {
            get
            {
                return ((this.GetIsMuted != null) && this.GetIsMuted());
            }
            // Nothing is stored here; the new value only reaches the host through MuteChanged.
            set
            {
                if (this.MuteChanged != null)
                {
                    this.MuteChanged(value);
                }
            }
        }

        private float Level
        {
            get
            {
                if (this.GetCurrentLevel == null)
                {
                    return 0f;
                }
                return this.GetCurrentLevel();
            }
            set
            {
                if (this.LevelChanged != null)
                {
                    this.LevelChanged(value);
                }
            }
        }

        private void OnInvalidate()
        {
            if (this.Invalidate != null)
            {
                this.Invalidate();
            }
        }

        /// <summary>
        /// Pressing inside the bar starts a drag and sets the level at once. A press elsewhere in
        /// the popup is consumed without effect, and button presses are left to MouseUp.
        /// </summary>
        public bool MouseDown(MouseEventArgs e)
        {
            if (this.isPopupOpen)
            {
                if (this.barBounds.Contains(e.Location))
                {
                    this.isDragging = true;
                    this.Level = this.LevelFromMouse(e);
                    this.OnInvalidate();
                    return true;
                }
                if (this.popupBounds.Contains(e.Location))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The hover flags are updated even when the popup is closed. pRequiresRepaint is only ever
        /// OR-ed or set to true, so the caller's own request is kept.
        /// </summary>
        public bool MouseMove(MouseEventArgs e, ref bool pRequiresRepaint)
        {
            if (this.isPopupOpen)
            {
                // The timer is started on every move while the popup is open. The branches below
                // stop it again while dragging or while the pointer is near, so it runs on only
                // after the pointer leaves.
                this.hideTimer.Start();
            }
            bool wasButtonHovered = this.isButtonHovered;
            bool wasBarHovered = this.isBarHovered;
            this.isButtonHovered = this.buttonBounds.Contains(e.Location);
            this.isBarHovered = this.barBounds.Contains(e.Location);
            pRequiresRepaint = (pRequiresRepaint | (wasButtonHovered != this.isButtonHovered)) | (wasBarHovered != this.isBarHovered);
            if (this.isDragging)
            {
                this.Level = this.LevelFromMouse(e);
                this.hideTimer.Stop();
                pRequiresRepaint = true;
                return true;
            }
            // The union also covers any gap between button and popup, and the 2 pixel inflation
            // adds a small border, so moving from one to the other does not start the close.
            if (this.isPopupOpen && Rectangle.Inflate(Rectangle.Union(this.buttonBounds, this.popupBounds), 2, 2).Contains(e.Location))
            {
                this.hideTimer.Stop();
                return true;
            }
            return false;
        }

        /// <summary>
        /// A drag is ended first, so releasing over the button after a drag does not toggle
        /// anything.
        /// </summary>
        public bool MouseUp(MouseEventArgs e, bool pIsClick)
        {
            if (this.isDragging)
            {
                this.isDragging = false;
                return true;
            }
            if (pIsClick && this.buttonBounds.Contains(e.Location))
            {
                // A first click on the button only opens the popup; further clicks while it is
                // open toggle mute.
                if (this.isPopupOpen)
                {
                    this.IsMuted = !this.IsMuted;
                }
                else
                {
                    this.isPopupOpen = true;
                }
                this.OnInvalidate();
                return true;
            }
            if (this.isPopupOpen && this.popupBounds.Contains(e.Location))
            {
                return true;
            }
            return false;
        }

        public void Paint(Graphics g, Brush pShadeBrush, Font pFont)
        {
            g.DrawImage(this.icon, this.buttonBounds);
            if (this.IsMuted)
            {
                // The mute mark is a red diagonal from the button's lower left to its upper right,
                // inset on each end.
                int crossInset = FormsUtil.ScaleUIHiRes(4);
                using (Pen pen = new Pen(Color.Red, 2f))
                {
                    g.DrawLine(pen, this.buttonBounds.Left + crossInset, this.buttonBounds.Bottom - crossInset, this.buttonBounds.Right - crossInset, this.buttonBounds.Top + crossInset);
                }
            }
            if (this.isButtonHovered)
            {
                g.DrawRectangle(ColorUtil.BB_BLUE10_PEN, this.buttonBounds);
            }
            if (this.isPopupOpen)
            {
                g.FillRectangle(pShadeBrush, this.popupBounds);
                Rectangle bar = this.barBounds;
                g.DrawRectangle((this.isBarHovered || this.isDragging) ? ColorUtil.BB_BLUE10_PEN : Pens.White, bar);
                // While muted the fill and thumb are skipped and the label shows 0.
                if (!this.IsMuted)
                {
                    // Example: level 0.5 on a 57 pixel bar gives a fill 28 tall (the cast
                    // truncates) whose top is 73 - 28 = 45.
                    bar.Height = (int) (this.Level * bar.Height);
                    bar.Y = this.barBounds.Bottom - bar.Height;
                    g.FillRectangle(Brushes.White, bar);
                    Rectangle thumbRect = new Rectangle(this.barBounds.X - (VOLUME_THUMB_EXTRA_WIDTH / 2), bar.Top - (VOLUME_THUMB_HEIGHT / 2), this.barBounds.Width + VOLUME_THUMB_EXTRA_WIDTH, VOLUME_THUMB_HEIGHT);
                    using (Pen shadePen = new Pen(pShadeBrush))
                    {
                        g.DrawRectangle((this.isBarHovered || this.isDragging) ? ColorUtil.BB_BLUE10_PEN : shadePen, thumbRect);
                    }
                    // The white fill is moved one pixel in from the top-left corner so the outline
                    // still shows there.
                    thumbRect.X++;
                    thumbRect.Y++;
                    thumbRect.Width--;
                    thumbRect.Height--;
                    g.FillRectangle(Brushes.White, thumbRect);
                }
                // The level is shown as a whole percentage, so 0.456 is shown as 46.
                string s = ((int) Math.Round((double) ((this.IsMuted ? 0f : this.Level) * 100f))).ToString();
                Size size = Size.Ceiling(g.MeasureString(s, pFont));
                // This rendering hint is set on the host's Graphics and is not restored
                // afterwards.
                g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                // The label is centred again using its measured width; only the row's Y comes from
                // textBounds.
                g.DrawString(s, pFont, Brushes.White, (RectangleF) new Rectangle((this.popupBounds.X + (this.popupBounds.Width / 2)) - (size.Width / 2), this.textBounds.Y, size.Width, size.Height));
            }
        }
    }
}
