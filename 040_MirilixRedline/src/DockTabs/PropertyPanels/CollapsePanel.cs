/*
 * A Windows Forms panel that draws its own header strip, with a collapse button and caption, and
 * shrinks to that strip or regrows when the header is clicked. Top padding keeps child controls
 * below the header. Each child's own Enabled setting is recorded in its Tag whenever it changes.
 * ProcessEnabled uses those records to disable every child and later restore each one's own state.
 * A flag stops the recording while ProcessEnabled itself is changing Enabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
	public class CollapsePanel : Panel
	{
		/// <summary>
		/// Header strip height, taken from the font's standard text height. Clicks above it toggle
		/// the panel, and a collapsed panel is exactly this tall.
		/// </summary>
		private int mHeaderHeight;
		private bool mCollapsed;
		/// <summary>
		/// Height saved when collapsing, restored when expanding.
		/// </summary>
		private int mCollapseHeight;
		/// <summary>
		/// True only while ProcessEnabled is running.
		/// </summary>
		private bool mIgnoreEnabledChanged;

		public CollapsePanel()
		{
			this.mHeaderHeight = DrawingUtil.GetStandardTextHeight(this.Font);
			this.mCollapseHeight = this.Height;
			this.mCollapsed = false;
			// Header height plus an 8-pixel gap, so docked or anchored children start below the
			// header; HeaderPaddingOffset reads the 8 back.
			this.Padding = new Padding(0, this.mHeaderHeight + 8, 0, 0);
			this.mIgnoreEnabledChanged = false;
			// Every child added later gets its EnabledChanged hooked here and unhooked on removal,
			// so only current children are tracked.
			this.ControlAdded += this.ControlAdded_EventHandler;
			this.ControlRemoved += this.ControlRemoved_EventHandler;
		}

		private void ControlAdded_EventHandler(object s, ControlEventArgs e)
		{
			e.Control.EnabledChanged += this.ControlEnabledChanged_EventHandler;
		}

		private void ControlRemoved_EventHandler(object s, ControlEventArgs e)
		{
			e.Control.EnabledChanged -= this.ControlEnabledChanged_EventHandler;
		}

		private void ControlEnabledChanged_EventHandler(object s, EventArgs e)
		{
			var shouldRecord = !this.mIgnoreEnabledChanged;
			if (shouldRecord)
			{
				var control = s as Control;
				if (control != null)
				{
					// A child disabled by its own code records false, so a later
					// ProcessEnabled(true) leaves it disabled.
					control.Tag = control.Enabled;
				}
			}
		}

		public void ProcessEnabled(bool pEnabled)
		{
			// Without this flag, disabling every child below would record false in each Tag, and
			// re-enabling would then restore them all as disabled.
			this.mIgnoreEnabledChanged = true;
			foreach (Control control in this.Controls)
			{
				if (pEnabled)
				{
					var hasStoredState = control.Tag != null && control.Tag is bool;
					if (hasStoredState)
					{
						control.Enabled = (bool) control.Tag;
					}
					else
					{
						// No recorded state means the child's Enabled has not changed since it was
						// added, so it is treated as enabled.
						control.Enabled = true;
					}
				}
				else
				{
					control.Enabled = false;
				}
			}

			this.mIgnoreEnabledChanged = false;
		}


		[Category("Appearance")]
		[Browsable(true)]
		public override string Text
		{
			get => base.Text;
			set
			{
				base.Text = value;
				this.Refresh();
			}
		}

		[Category("Appearance")]
		[Browsable(true)]
		public bool Collapsed
		{
			get => this.mCollapsed;
			set
			{
				// Setting the current value again does nothing visible: no resize and no repaint.
				var flag = this.mCollapsed == value;
				if (flag)
				{
					this.mCollapsed = value;
				}
				else
				{
					// Branches on the old state, which is the opposite of value here: if
					// collapsed, restore the saved height; otherwise save the current height and
					// shrink to the header.
					var flag2 = this.mCollapsed;
					if (flag2)
					{
						this.Height = this.mCollapseHeight;
					}
					else
					{
						this.mCollapseHeight = this.Height;
						this.Height = this.mHeaderHeight;
					}

					this.mCollapsed = value;
					this.Refresh();
				}
			}
		}

		/// <summary>
		/// The open height: while collapsed it is the height saved at the collapse, which the
		/// next expand restores, so setting it then changes that restore height.
		/// </summary>
		[Browsable(false)]
		public int ExpandedHeight
		{
			get => this.mCollapsed ? this.mCollapseHeight : this.Height;
			set
			{
				if (this.mCollapsed)
				{
					this.mCollapseHeight = value;
				}
				else
				{
					this.Height = value;
				}
			}
		}

		/// <summary>
		/// The room left between the header and the content (8 unless a panel sets another);
		/// setting it pads the content again below the header.
		/// </summary>
		[Browsable(false)]
		public int HeaderPaddingOffset
		{
			// For example, a header height of 13 with a top padding of 21 gives 8.
			get => this.Padding.Top - this.mHeaderHeight;
			set => this.Padding = new Padding(0, this.mHeaderHeight + value, 0, 0);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			// Header clicks toggle the panel and are not passed to base, so MouseClick handlers
			// only see clicks below the header.
			var isInHeader = e.Y < this.mHeaderHeight;
			if (isInHeader)
			{
				this.Collapsed = !this.mCollapsed;
			}
			else
			{
				base.OnMouseClick(e);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			this.DrawHeader(e.Graphics);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			this.DrawHeader(e.Graphics);
		}

		private void DrawHeader(Graphics pGraphics)
		{
			var rectangle = new Rectangle(0, 0, this.Width, this.mHeaderHeight);
			var width = rectangle.Width;
			DrawingUtil.DrawHeader(pGraphics, rectangle);
			// Returns the button's rectangle; the caption starts 8 pixels to its right.
			var rectangle2 = DrawingUtil.DrawCollapseButton(pGraphics,
				rectangle,
				this.mCollapsed,
				DrawingUtil.DrawingJustificationEnu.Left);

			var hasText = this.Text != null;
			if (hasText)
			{
				// For example, a button at X=2 that is 12 wide gives a textLeft of 22; on a
				// 200-wide panel the textWidth is 178.
				var textLeft = rectangle2.X + rectangle2.Width + 8;
				var y = rectangle.Y;
				var textWidth = width - textLeft;
				var height = rectangle.Height;
				// On a panel narrower than the button plus the gap, the caption is skipped.
				var hasRoom = textWidth > 0;
				if (hasRoom)
				{
					var rectangle3 = new Rectangle(textLeft, y, textWidth, height);
					DrawingUtil.DrawText(pGraphics,
						this.Font,
						this.Text,
						rectangle3,
						SystemColors.ControlText,
						true, false); // the built DrawingUtil.DrawText takes end-ellipses and vertical-centre flags (the older form took only the first)
				}
			}
		}
	}
}
