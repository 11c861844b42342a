using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Tabs.PageSet
{

	/// <summary>
	/// Popup showing a page preview. A timer keeps it tracking the mouse, and clicks and keys are
	/// forwarded to the view.
	/// </summary>
	internal class PageSetPreviewDropDown : ToolStripDropDown
	{
		private PageSetView			m_View;
		private PageSetPreviewControl m_PreviewControl;	

		//Mouse tracking stuff
		private Timer				m_MouseTimer;

		//************************************************************************
		public PageSetPreviewDropDown(PageSetItem pPSI, PageSetView pView)
		{
			Renderer = ColorUtil.BB_RENDERER;
			Padding = new System.Windows.Forms.Padding(0);
			Margin = new System.Windows.Forms.Padding(0);

			m_View = pView;
			m_PreviewControl = new PageSetPreviewControl(pPSI);
			// Marks the item as previewed. The PageSetItem setter clears the old item's mark
			// before the next item is marked.
			pPSI.IsPreviewed = true;

			m_PreviewControl.Click += new System.EventHandler(OnPreviewClick);
			ToolStripControlHost Host = new ToolStripControlHost(m_PreviewControl);
			Host.Margin = new System.Windows.Forms.Padding(0);

			Items.Add(Host);

			//Mouse tracking timer
			m_MouseTimer = new Timer();
			// Polls every 60 ms while the popup is open, because the popup does not get mouse
			// moves over the view.
			m_MouseTimer.Interval = 60;
			m_MouseTimer.Tick += new System.EventHandler(OnMouseTimerTick);
		}

		//************************************************************************
		public PageSetItem PageSetItem
		{
			get
			{
				return m_PreviewControl.PageSetItem;
			}
			set
			{
				if(m_PreviewControl.PageSetItem != null)
				{
					m_PreviewControl.PageSetItem.IsPreviewed = false;
				}
				m_PreviewControl.PageSetItem = value;
				// The popup is resized to the new preview size while keeping its location.
				Bounds = new Rectangle(Bounds.Location, m_PreviewControl.Bounds.Size);
				m_PreviewControl.PageSetItem.IsPreviewed = true;
			}
		}

		//************************************************************************
		protected override void OnOpened(System.EventArgs e)
		{
			base.OnOpened (e);

			Bounds = new Rectangle(Bounds.Location, m_PreviewControl.Bounds.Size);

			//Start following the mouse
			m_MouseTimer.Enabled = true;
		}

		//************************************************************************
		protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
		{
			base.OnClosed (e);

			//Stop following the mouse
			m_MouseTimer.Enabled = false;
		}

		//************************************************************************
		private void OnMouseTimerTick(object sender, System.EventArgs e)	//Updates when the mouse moves
		{
			//Move it left/right
			m_View.DoMouseMove();
		}

		//************************************************************************
		public bool IsMouseOver
		{
			get
			{
				//Offset the bounds.x by the diff in the right edge of the control vs
				//the PageSetItem Selection box.
				//This makes it so that the click spot doesn't move to the other side
				//of the page when the Preview shrinks (since AutoSizeControl)
				Point Pos = Control.MousePosition;
				int Offset = m_View.Right - PageSetItem.SelectionBox.Right;
				Rectangle Area = Bounds;
				Area.X -= Offset;
				Area.Width += Offset;
				if(Area.Contains(Pos))
				{
					return true;
				}
				return false;
			}
		}

		//************************************************************************
		private void OnPreviewClick(object sender, System.EventArgs e)	//Fires when something is clicked
		{
			m_View.PreviewClicked();
		}

		//************************************************************************
		protected override void OnKeyDown(KeyEventArgs e)
		{
			m_View.DoKeyDown(e);
		}

		//************************************************************************
		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			m_View.DoKeyDown(new KeyEventArgs(keyData));
			// Every command key goes to the view and is reported as handled, so the popup's own
			// key handling never runs.
			return true;
		}
	}
}
