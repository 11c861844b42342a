using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Framework;
using Mirilix.Framework.Dock;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.Utilities.UI.Support;

using DockTabItem = Mirilix.Framework.Dock.ADockTabs.DockTabItem;

namespace Mirilix.Viewer
{
	/// <summary>
	/// UserControl for the dock tabheader <see cref="DockTabHeaderLt"/>.
	/// </summary>
	public class DockTabHeaderLt : UserControl, IDockTabHeader
	{
		#region Constants

		/// <summary>The rounding value of the control.</summary>
		private const int ROUNDED_OFFSET = 4;

		/// <summary>The offset between the bottom border and the icon.</summary>
		private const int BORDER_OFFSET = 6;

		#endregion Constants

		#region Member Variables

		/// <summary>The image of the tab-header.</summary>
		private Image m_oImage;
		/// <summary>The tabs orientation.</summary>
		private TabOrientation m_eOrientation;
		/// <summary>The docktab-item of this tab-header.</summary>
		private DockTabItem m_oParent;
		private ToolTip toolTipHeader;
		private System.ComponentModel.IContainer components;
		private bool m_bLoaded;

		#endregion Member Variables

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pParent">The docktab which position this header position belongs to.</param>
		public DockTabHeaderLt(DockTabItem pParent)
		{
			this.m_oImage       = null;
			this.m_eOrientation = TabOrientation.Left;
			this.m_oParent      = pParent;
            // The flag stays false until OnLoad so that the UpdateSize call below does nothing
            // while the control is being constructed; the size is first applied once the control
            // has loaded.
            m_bLoaded = false;

			InitializeComponent();
            UpdateToolTip();
			this.UpdateSize();
		}

        /// <summary>
        /// Sets the loaded flag before resizing, so this is the first UpdateSize call that changes
        /// Height and Width.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_bLoaded = true;
            UpdateSize();
        }
		#endregion Constructor

		#region Public Properties

		//########################################################
		/// <summary>
		/// Gets or sets the header image.
		/// </summary>
		public Image Image
		{
			get { return m_oImage; }
			set
			{
				m_oImage = value;
				UpdateSize();
			}
		}


		/// <summary>
		/// Gets or sets the orientation of the header.
		/// </summary>
		public TabOrientation Orientation
		{
			get { return m_eOrientation; }
			set
			{
				m_eOrientation = value;
				UpdateSize();
			}
		}

		#endregion Public Properties

		#region IDockTabHeader Interface

		/// <summary>
		/// Updates the size of this docktab header.
		/// </summary>
		private void UpdateSize()
		{
            // Before OnLoad, changes to Image or Orientation only store the value; the size
            // catches up when OnLoad runs.
            if (m_bLoaded == false)
                return;

			Size oImageSize = FormsUtil.ImageScalingSize;

			int iHeight = 0;

			// Height is twice BORDER_OFFSET, plus one scaled image height when an image is set.
			// For example, with a 16x16 scaling size: 6 + 16 + 6 = 28 with an image, and 12
			// without one.
			if (this.m_oImage == null)
			{
				this.Height = ((2 * (DockTabHeaderLt.BORDER_OFFSET)));
			}
			else
			{
				this.Height = oImageSize.Height + ((2 * (DockTabHeaderLt.BORDER_OFFSET)));
				iHeight = oImageSize.Width;
			}

            // Width is always the shared tab header size, whatever the orientation.
            this.Width = Constants.TAB_HEADER_SIZE;
		}

		/// <summary>
		/// Draws the tab-header.
		/// </summary>
		private void DockTabHeaderLt_Paint(object sender, PaintEventArgs e)
		{
			DockTab oDockTab  = m_oParent.GetDockTab();
			bool    boIsActive = oDockTab.IsActive();
			DockPanelLt   oDPLt    = oDockTab.DockParent as DockPanelLt;

			int iWidth  = this.Width;
			int iHeight = this.Height;

			// Both pens are created on every paint and disposed once both edges are drawn, so no
			// pen outlives a paint call.
			Pen oHiliteLinePen = new Pen(BBTheme.Theme.ItemFocusedColor, 2.0f);
			Pen oEdgeLinePen = new Pen(BBTheme.Theme.RecessedUIColor, 1.0f);

			// The highlight is drawn only for the active tab, on the side facing outward: x = 1
			// when on the left, and x = Width - 1 when on the right.
			if (boIsActive)
			{
				switch (this.m_eOrientation)
				{
					case TabOrientation.Left:
						e.Graphics.DrawLine(oHiliteLinePen,          1, 0,          1, iHeight);
						break;

					case TabOrientation.Right:
						e.Graphics.DrawLine(oHiliteLinePen, iWidth - 1, 0, iWidth - 1, iHeight);
						break;
				}
			}

			// Outer edge line
			switch (this.m_eOrientation)
			{
				case TabOrientation.Left:
					e.Graphics.DrawLine(oEdgeLinePen, iWidth - 1, 0, iWidth - 1, iHeight);
					break;

				case TabOrientation.Right:
					e.Graphics.DrawLine(oEdgeLinePen,          0, 0,          0, iHeight);
					break;
			}

			oHiliteLinePen.Dispose();
			oEdgeLinePen.Dispose();

			Size oImageSize = FormsUtil.ImageScalingSize;

			int iDrawnImageHeight = 0;
			if (this.m_oImage != null)
			{
				iDrawnImageHeight = oImageSize.Height;

				// The image is centred horizontally and sits BORDER_OFFSET above the bottom edge.
				// For example, with Width 30, a 16-pixel image and Height 28: x = 7 and y = 28 -
				// (6 + 16) = 6.
				int iX = (iWidth - oImageSize.Width) / 2;

				e.Graphics.DrawImage(this.m_oImage,
									// x, y
									iX, iHeight - (DockTabHeaderLt.BORDER_OFFSET + iDrawnImageHeight),
									// width, height
									oImageSize.Width, oImageSize.Height);
			}


		}

		#region IDockTabHeader Interface

		//########################################################
		/// <summary>
		/// Gets whether the control has reached minimal size.
		/// Tabs no longer resize anything.
		/// </summary>
		public bool ReachedMinimum { get { return (this.Height <= FormsUtil.ImageScalingSize.Height + (2 * (DockTabHeaderLt.BORDER_OFFSET))); } }

		/// <summary>
		/// Gets whether the control has reached maximum size.
		/// Tabs no longer resize anything.
		/// </summary>
		public bool ReachedMaximum { get { return (this.Height >= this.GetMaxSize()); } }

		//########################################################
		/// <summary>
		/// Sets the length of the header.
		/// </summary>
		/// <param name="pLength">length to be set.</param>
		/// <returns>The actual length of the header.</returns>
		public int SetLength(int pLength)
		{
			// The returned value is the height actually applied, which stays between the minimum
			// and GetMaxSize.
			int iMaxSize = this.GetMaxSize();

			if (pLength >= iMaxSize)
			{
                UpdateToolTip();
                this.Height = iMaxSize;
				return iMaxSize;
			}
			else
			{
                UpdateToolTip();
                Size oImageSize = FormsUtil.ImageScalingSize;

				// Requests below both borders, plus the image height when an image is set, are
				// raised to that floor, which is GetMaxSize.
				this.Height = iMaxSize;


				int iCurrentHeaderLength = this.Height - (2* (DockTabHeaderLt.BORDER_OFFSET));

                // Checking if we have an image at all
				if (m_oImage != null)
				{
					iCurrentHeaderLength -= oImageSize.Height;
				}

				return this.Height;
			}
		}
		#endregion IDockTabHeader Interface
		#endregion IDockTabHeader Interface

        /// <summary>
        /// Hides the tooltip that is currently showing for this header.
        /// </summary>
        internal void HideToolTip()
        {
            toolTipHeader.Hide(this);
        }

        /// <summary>
        /// The tooltip text comes from the parent tab item's Text, so it is refreshed whenever the
        /// length is set.
        /// </summary>
        internal void UpdateToolTip()
        {
            toolTipHeader.SetToolTip(this, m_oParent.Text);
        }

        internal void ClearToolTip()
        {
            toolTipHeader.RemoveAll();
        }

		/// <summary>
		/// The maximum is the same as the height UpdateSize gives: the scaled image height, if an
		/// image is set, plus twice BORDER_OFFSET.
		/// </summary>
		private int GetMaxSize()
		{
			int iMaxSize = 0;

			if (this.m_oImage != null)
			{
				Size oImageSize = FormsUtil.ImageScalingSize;
				iMaxSize += oImageSize.Height;
			}

			iMaxSize += 2 * (DockTabHeaderLt.BORDER_OFFSET);

			return iMaxSize;
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTipHeader = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// DockTabHeaderLt
			// 
			this.DoubleBuffered = true;
			this.Name = "DockTabHeaderLt";
			this.Size = new System.Drawing.Size(59, 27);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.DockTabHeaderLt_Paint);
			this.ResumeLayout(false);
		}

		#endregion Component Designer generated code
	}
}
