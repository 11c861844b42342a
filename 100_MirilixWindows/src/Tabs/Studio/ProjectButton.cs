/*
 * Owner-draws a button as an icon, with a rounded highlight while the pointer is over it and a
 * tooltip under it on hover. Mouse enter and leave set the highlight flag, and OnPaint reads it
 * together with ColorUtil.USE_ALTERNATE_ICONS to decide what to draw. The tooltip's lifetime
 * follows either the container passed in or the button's own components.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI;


namespace Mirilix.Windows.Tabs.Studio
{
    public class ProjectButton : Button
    {
        #region Properties

        private System.ComponentModel.IContainer components;

        private String m_ToolTipText;
        public String ToolTipText
        {
            get { return m_ToolTipText; }
            private set { m_ToolTipText = value; }
        }

        protected ToolTip ToolTip { get; set; }

        private Boolean m_Highlighted = false;
        public Boolean Highlighted
        {
            get { return m_Highlighted; }
            private set { m_Highlighted = value; }
        }

        private Image m_iconDark = null;
        public Image IconDark
        {
            get { return m_iconDark; }
            private set { m_iconDark = value; }
        }

        private Image m_icon = null;
        public Image Icon
        {
            get { return m_icon; }
            private set { m_icon = value; }
        }
        #endregion

        #region Consturctors

        /// <summary>
        /// Without a container, the tooltip goes into the button's own components, which are
        /// disposed with the button.
        /// </summary>
        public ProjectButton(String pToolTipText, Image pIcon, Image pIconDark) : this(null, pToolTipText, pIcon,pIconDark)
        {
        }

        public ProjectButton(IContainer pContainer, String pToolTipText, Image pIcon, Image pIconDark) 
        {
            // With a container, the button and its tooltip are both registered in it; otherwise
            // the tooltip goes into components, which InitializeComponent must create first.
            if (pContainer != null)
            {
                pContainer.Add(this);
            }
            InitializeComponent();
            if (pContainer != null)
            {
                ToolTip = new ToolTip(pContainer);
            }
            else 
            {
                ToolTip = new ToolTip(components);
            }
            ToolTipText = pToolTipText;
            IconDark = pIconDark;
            Icon = pIcon;
            // A transparent back color plus these styles let the parent show through around the
            // rounded highlight, while all drawing stays in OnPaint.
            BackColor = Color.Transparent;
            SetStyle(ControlStyles.Opaque, false);
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor,  true);
        }
        #endregion

        #region Overridden methods

        protected override void OnPaint(PaintEventArgs e)
        {
            // Worked sizes: a 20x20 client gives DrawArea (1,1,18,18) for the highlight and
            // ImageArea (3,3,14,14) for the icon.
            Rectangle DrawArea = ClientRectangle;
            // Pad 1 pixel around the outside of the rectangle
            DrawArea.Inflate(-1, -1);
            
            // Pad 2 pixels around the inside of the image
            Rectangle ImageArea = DrawArea;
            ImageArea.Inflate(-2, -2);

            // The highlight is filled with antialiasing, then smoothing is set back to None before
            // the icon is drawn.
            if (Highlighted)
            {
                // Build a path for the rounded rectangle and fill it.
                GraphicsPath path = DrawingUtil.BuildRoundedRectangle(DrawArea, 3);
                Brush mybrush = ColorUtil.BB_COLOR_TABLE.BrushSelectionAlternate;
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                e.Graphics.FillPath(mybrush, path);
                path.Dispose();
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            }

            // The chosen image is stretched to ImageArea whatever its own size.
            if (ColorUtil.USE_ALTERNATE_ICONS)
            {
                // Icons are supposed to be 14x14 (it doesn't help the icons get stretched)
                e.Graphics.DrawImage(IconDark, ImageArea);
            }
            else
            {
                // Icons are supposed to be 14x14 (it doesn't help the icons get stretched)
                e.Graphics.DrawImage(Icon, ImageArea);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Writes the field directly; hiding the tooltip on both enter and leave keeps a
            // tooltip from an earlier hover from lingering.
            m_Highlighted = true;
            ToolTip.Hide(this);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            m_Highlighted = false;
            ToolTip.Hide(this);
        }
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            // Nothing is shown for null or empty text; otherwise the tooltip appears at the
            // client's bottom-left corner, just under the button.
            if (!String.IsNullOrEmpty(ToolTipText))
            {
                Point toolTipPos = new Point(ClientRectangle.Left, ClientRectangle.Bottom);
                ToolTip.Show(ToolTipText, this, toolTipPos);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the tooltip only when no container was given.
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
        #endregion
    }
}
