/*
 * A WinForms control that draws the buttons of one active ButtonGroup in a single row and routes
 * mouse input to them. Groups live in a list, and the first group added becomes active. Changing
 * Active raises OnBeforeGroupActivate, clears hot tracking and lays the bar out again. Painting,
 * hit testing and bounds all walk the active group's non-hidden items left to right from
 * EdgeMargin, advancing by each item's width plus twice the value from GetButtonSpacing, so the
 * three stay in step. The caption, dropped and collapsed flags change PreferredHeight and Height
 * and trigger relayout, and tooltips are created on the first hover that needs one.
 */
namespace Mirilix.Utilities.GUI.Bar
{
	using Mirilix.Core.Utilities;
	using Mirilix.Utilities.GUI.Support;

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;

	public class ButtonBar : Control, IEnumerable<ButtonGroup>, INonClientCapable
	{
		/// <summary>
		/// Backing delegate for OnBeforeGroupActivate; the Active setter invokes it with the
		/// incoming group while m_Active still holds the old one.
		/// </summary>
		private ButtonGroup.ButtonGroupHandler m_DoOnBeforeGroupActivate;
		public event ButtonGroup.ButtonGroupHandler OnBeforeGroupActivate
		{
			add   { m_DoOnBeforeGroupActivate += value; }
			remove{ m_DoOnBeforeGroupActivate -= value; }
		}
		public delegate void ButtonBarHandler(ButtonBar pButtonBar);
		
		/// <summary>
		/// Layout sizes in pixels; the static constructor rescales all of them except EdgeMargin.
		/// </summary>
		internal static int EdgeMargin				 =  8;
		internal static int TabRowPadding			 =  4;
		internal static int HeaderPadding			 = 12;
		internal static int ItemPadding				 = 12;
		internal static int TextGap					 =  2;
		internal static int ImageGap				 =  2;
		internal static int ButtonSpacing			 =  8;
		internal static int FullScreenButtonSpacing	 = 12;
		
		internal static int SeparatorThickness		 =  2;
		private int		   m_iPreferredTabRowHeight;
		private int		   m_iPreferredHeight;
		private int		   m_iImageHeight;
		
		private List<ButtonGroup> m_ButtonGroups;
		private ButtonGroup m_Active;
		
		private int		   m_iFontHeightSmall;
		private AButtonItem m_ButtonHot;
		private AButtonItem m_ButtonDown;
		private AButtonItem m_SelectedItem;
		private bool		m_bMouseDown;
		private Font		m_FontSmall;
		
		private bool m_bShowFileText;
		private Control   m_GradientTop;
		private Control   m_GradientBottom;
		private bool		m_bAutoHide;
		private ToolTip	 m_ToolTip;
		private Point	   m_ToolTipLocation;
		private AButtonItem m_ToolTipVisible;

		/// <summary>
		/// Dropped state; while set, captions are shown even when file text is turned off.
		/// </summary>
		private bool		m_bMirroring;
		/// <summary>
		/// When set, OnMouseLeave keeps the hot item instead of clearing it.
		/// </summary>
		private bool		m_bKeepHot;
		
		private bool m_bFullScreen;

		private IContainer components;

		static ButtonBar()
		{
			// Sizes are scaled relative to 120 DPI: at 96 DPI the factor is 0.8, so ItemPadding 12
			// becomes round(9.6) = 10, while at 120 DPI every value stays as written.
			float fScale = FormsUtil.ScreenDPI.Height / 120f;
			TabRowPadding = (int)Math.Round(TabRowPadding * fScale);
			HeaderPadding = (int)Math.Round(HeaderPadding * fScale);
			ItemPadding = (int)Math.Round(ItemPadding * fScale);
			TextGap = (int)Math.Round(TextGap * fScale);
			ImageGap = (int)Math.Round(ImageGap * fScale);
			ButtonSpacing = (int)Math.Round(ButtonSpacing * fScale);
			FullScreenButtonSpacing = (int)Math.Round(FullScreenButtonSpacing * fScale);
			SeparatorThickness = (int)Math.Round(SeparatorThickness * fScale);
		}
		
		public ButtonBar()
		{
			InitializeComponent();

			this.DoubleBuffered = true;
			this.AutoSize = false;
			
			m_ButtonGroups = new List<ButtonGroup>();

			// Tab row height is the menu font's text height plus TabRowPadding above and below,
			// never less than 24.
			Size size = TextRenderer.MeasureText("QWWT", SystemInformation.MenuFont);
			m_iPreferredTabRowHeight = size.Height + (2 * TabRowPadding);
			if (m_iPreferredTabRowHeight < 24)			  
				m_iPreferredTabRowHeight = 24;

			m_Active = null;
			m_iImageHeight = FormsUtil.ScaleUIHiRes(32);
			
			m_ButtonHot = null;
			m_ButtonDown = null;
			m_bMouseDown = false;
			// The small caption font is 80% of the control font, and its measured height feeds the
			// preferred height below.
			m_FontSmall = new Font(this.Font.FontFamily, this.Font.Size * 0.8f);;
			
			m_iFontHeightSmall = TextRenderer.MeasureText("QWWT", m_FontSmall).Height;

			// Height with a caption row: text + image + padding above and below + both gaps; for
			// example 13 + 32 + 24 + 2 + 2 = 73.
			m_iPreferredHeight = m_iFontHeightSmall + m_iImageHeight + ItemPadding*2 + TextGap + ImageGap;

			m_GradientTop = null;
			m_GradientBottom = null;
			
			m_bAutoHide = false;
			m_bShowFileText = true;
			
			m_ToolTip = null;
			m_ToolTipLocation = Point.Empty;
			
			m_SelectedItem = null;
			
			m_bMirroring = false;
			m_bKeepHot = false;
			
			m_bFullScreen = false;
		}
		
		/// <summary>
		/// Used by Clone. The group list and small font are the same objects as the source's, not
		/// copies. Active group, hot, down and selected items, collapsed state, keep-hot, gradient
		/// controls and tooltip all start empty. The groups still refer to whichever bar they were
		/// given until ReAttachGroups points them here.
		/// </summary>
		private ButtonBar(ButtonBar pSource)
		{
			InitializeComponent();

			this.DoubleBuffered = true;
			this.AutoSize = false;

			this.Height = pSource.Height;
			m_iPreferredTabRowHeight = pSource.m_iPreferredTabRowHeight;
			m_iPreferredHeight = pSource.m_iPreferredHeight;
			
			m_ButtonGroups = pSource.m_ButtonGroups;
			m_Active = null;

			m_iImageHeight = pSource.m_iImageHeight;
			m_iFontHeightSmall = pSource.m_iFontHeightSmall;
			m_ButtonHot = null;
			m_SelectedItem = null;
			m_ButtonDown = null;
			m_bMouseDown = false;
			m_FontSmall = pSource.m_FontSmall;
			
			m_GradientTop = null;
			m_GradientBottom = null;
			
			m_bAutoHide = false;
			m_bShowFileText = pSource.m_bShowFileText;
			
			m_ToolTip = null;
			m_ToolTipLocation = Point.Empty;
			
			m_bMirroring = pSource.m_bMirroring;
			
			m_bFullScreen = pSource.m_bFullScreen;
		}

		public bool FullScreen
		{
			get { return m_bFullScreen; }
			set { m_bFullScreen = value; }
		}
		
		public ButtonBar Clone()
		{
			ButtonBar pBar = new ButtonBar(this);
			return pBar;
		}
		
		/// <summary>
		/// Reaches every item in every group, not only the active one.
		/// </summary>
		public void DoColorUpdate()
		{
			foreach (ButtonGroup bg in m_ButtonGroups)
				foreach (AButtonItem bi in bg)
				{
					bi.DoColorUpdate();
				}
		}
		
		/// <summary>
		/// The height includes a caption row only when file text is on; the dropped state is not
		/// considered here. Height is applied only while not collapsed. ButtonNormal items are
		/// relaid first because the bar's own layout reads item widths.
		/// </summary>
		public void ChangeImageSize(int pNewSize)
		{
			m_iImageHeight = pNewSize;

			if (m_bShowFileText)
				m_iPreferredHeight = m_iFontHeightSmall + m_iImageHeight + ItemPadding*2 + TextGap + ImageGap;
			else
				m_iPreferredHeight = m_iImageHeight + ItemPadding*2;

			if (!m_bAutoHide)
			{
				this.Height = m_iPreferredHeight;
			}

			foreach (ButtonGroup bg in m_ButtonGroups)
				foreach (AButtonItem bi in bg)
				{
					ButtonNormal btn = bi as ButtonNormal;
					if (btn != null)
						btn.UpdateLayout();
				}
			
			UpdateLayout();
			
			Invalidate();
		}
		
		public void AttachGradientControls(Control pTop, Control pBottom)
		{
			m_GradientTop = pTop;
			m_GradientBottom = pBottom;
		}
		
		/// <summary>
		/// Points each group's ButtonBar at this instance, for example after Clone, then lays out
		/// and repaints.
		/// </summary>
		public void ReAttachGroups()
		{
			foreach (ButtonGroup bg in m_ButtonGroups)
			{
				bg.ButtonBar = this;
			}

			UpdateLayout();

			Invalidate();
		}
		
		/// <summary>
		/// Left empty so WinForms does not rescale the control; its sizes are already derived from
		/// screen DPI.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
		}
		
		public int PreferredTabRowHeight
		{
			get { return m_iPreferredTabRowHeight; }
		}
		
		public int PreferredHeight
		{
			get { return m_iPreferredHeight; }
		}

		public int ImageHeight
		{
			get { return m_iImageHeight; }
		}
		
		public Font FontSmall
		{
			get { return m_FontSmall; }
		}

		internal bool ShouldShowCaptions()
		{
			return m_bShowFileText || m_bMirroring;
		}
		
		internal bool IsDropped()
		{
			return m_bMirroring;
		}
		
		/// <summary>
		/// Leaving the dropped state drops the selected item. With file text on, captions are
		/// already shown, so only a repaint is needed. Otherwise the caption row is added or
		/// removed and everything is relaid out, as in ChangeImageSize.
		/// </summary>
		internal void SetDropped(bool pValue)
		{
			if (m_bMirroring != pValue)
			{
				m_bMirroring = pValue;
				
				if (!m_bMirroring)
					m_SelectedItem = null;

				if (m_bShowFileText)
				{
					Invalidate();
				}
				else
				{
					if (m_bMirroring)
						m_iPreferredHeight = m_iFontHeightSmall + m_iImageHeight + ItemPadding*2 + TextGap + ImageGap;
					else
						m_iPreferredHeight = m_iImageHeight + ItemPadding*2;

					if (!m_bAutoHide)
					{
						this.Height = m_iPreferredHeight;
					}

					foreach (ButtonGroup bg in m_ButtonGroups)
						foreach (AButtonItem bi in bg)
						{
							ButtonNormal btn = bi as ButtonNormal;
							if (btn != null)
								btn.UpdateLayout();
						}
					
					UpdateLayout();

					Invalidate();
				}
			}
		}
		
		internal AButtonItem GetSelectedItem()
		{
			return m_SelectedItem;
		}
		
		internal void SetSelectedItem(AButtonItem pItem)
		{
			m_SelectedItem = pItem;
		}
		
		/// <summary>
		/// The height is based on the new text flag alone. Passing false for pRepaintButtons skips
		/// the per-item relayout. No repaint is requested here.
		/// </summary>
		internal void SetShowText(bool pShowText, bool pRepaintButtons)
		{
			if (m_bShowFileText != pShowText)
			{
				m_bShowFileText = pShowText;
				if (m_bShowFileText)
					m_iPreferredHeight = m_iFontHeightSmall + m_iImageHeight + ItemPadding*2 + TextGap + ImageGap;
				else
					m_iPreferredHeight = m_iImageHeight + ItemPadding*2;

				if (!m_bAutoHide)
				{
					this.Height = m_iPreferredHeight;
				}
				
				if (pRepaintButtons)
				{
					foreach (ButtonGroup bg in m_ButtonGroups)
						foreach (AButtonItem bi in bg)
						{
							ButtonNormal btn = bi as ButtonNormal;
							if (btn != null)
								btn.UpdateLayout();
						}
				}
				
				UpdateLayout();
			}
		}
		
		/// <summary>
		/// Collapsing shrinks the bar to 8 pixels. Painting, hit testing and mouse handling all do
		/// nothing while it is collapsed. Refresh repaints immediately rather than queuing an
		/// invalidate.
		/// </summary>
		internal void SetCollapsed(bool pValue)
		{
			m_bAutoHide = pValue;

			if (m_bAutoHide)
			{
				this.Height = 8;
			}
			else
			{
				this.Height = this.PreferredHeight;
			}

			Refresh();
		}

		internal bool IsKeepHot()
		{
			return m_bKeepHot;
		}
		
		internal void SetKeepHot(bool pValue)
		{
			m_bKeepHot = pValue;
		}
		
		internal void ClearHotItem()
		{
			if (m_ButtonHot != null)
			{
				m_ButtonHot = null;
				Invalidate();
			}
		}
		
		public ButtonGroup Active
		{
			get 
			{
				return m_Active; 
			}
			set
			{
				// Only a real change does anything. The hot item is cleared because it belonged to
				// the previous group. The value may be null, as the dock sets when it closes.
				if (m_Active != value)
				{
					if (m_DoOnBeforeGroupActivate != null)
						m_DoOnBeforeGroupActivate(value);

					m_Active = value;
					m_ButtonHot = null;

					this.UpdateLayout();
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// The first group becomes active by direct assignment, so OnBeforeGroupActivate is not
		/// raised and no relayout runs. Duplicate keys are accepted; the key indexer returns the
		/// first match.
		/// </summary>
		public ButtonGroup AddGroup(string pKey, string pTitle)
		{
			ButtonGroup bg = new ButtonGroup(pKey, this, pTitle);
			m_ButtonGroups.Add(bg);
			if (m_Active == null)
				m_Active = bg;
			return bg;
		}
		
		/// <summary>
		/// Inserts right after the first group whose key equals pAfter, or appends when none
		/// matches.
		/// </summary>
		public ButtonGroup InsertGroup(string pAfter, string pKey, string pTitle)
		{
			ButtonGroup bg = new ButtonGroup(pKey, this, pTitle);
			bool bFound = false;
			for (int i = 0; i < m_ButtonGroups.Count; i++)
			{
				if (m_ButtonGroups[i].Key == pAfter)
				{
					bFound = true;
					m_ButtonGroups.Insert(i+1, bg);
					break;
				}
			}
			if (!bFound)
				m_ButtonGroups.Add(bg);
			if (m_Active == null)
				m_Active = bg;
			return bg;
		}

		/// <summary>
		/// The value returned is half the gap between neighbours, since each gap is twice the
		/// spacing. When widths plus gaps exceed the width inside the margins, the gaps shrink to
		/// share what is left. Example: Width 416 leaves 400; five items total 360 at spacing 8,
		/// giving gaps 4×16 = 64; 424 &gt; 400, so spacing becomes (400−360)/8 = 5. The result
		/// never drops below 2, even if the items then overflow.
		/// </summary>
		public int GetButtonSpacing(ButtonGroup pGroup)
		{
			int iButtonSpacing = m_bFullScreen? FullScreenButtonSpacing : ButtonSpacing;
			int iWidthSum = 0;
			int iCountVisible = 0;
			if (pGroup != null)
			{
				iCountVisible = pGroup.CountVisible;
				foreach (AButtonItem bi in pGroup)
				{
					if (!bi.Hidden)
						iWidthSum += bi.Size.Width;
				}
			}
			int iButtonWidth = this.Width - EdgeMargin*2;
			int iSpaceWidth = (iCountVisible - 1) * (iButtonSpacing * 2);
			if ((iSpaceWidth + iWidthSum) > iButtonWidth && iCountVisible > 1)
			{
				iSpaceWidth = iButtonWidth - iWidthSum;
				iButtonSpacing = iSpaceWidth / ((iCountVisible - 1) * 2);
			}
			if (iButtonSpacing < 2)
				iButtonSpacing = 2;
			return iButtonSpacing;
		}
		
		/// <summary>
		/// Hot and selected items are both painted highlighted. The x advance must match
		/// GetButtonFromPoint and GetButtonBounds.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pE)
		{
			base.OnPaint (pE);

			pE.Graphics.Clear(ColorUtil.BB_COLOR_TABLE.FrameBackground);

			if (!m_bAutoHide)
			{
				if (m_Active != null)
				{
					int iButtonSpacing = GetButtonSpacing(m_Active);
					int iX = EdgeMargin;
					foreach (AButtonItem bi in m_Active)
					{
						if (!bi.Hidden)
						{
							bi.Paint(pE.Graphics, iX, (bi == m_ButtonHot || bi == m_SelectedItem));
							iX += bi.Size.Width;
							iX += (iButtonSpacing*2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Any button press closes an open tooltip, but only the left button is tracked.
		/// m_bMouseDown freezes hot tracking in OnMouseMove until release.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs pE)
		{
			base.OnMouseDown (pE);

			if (m_ToolTip != null && m_ToolTip.Active)
			{
				CloseToolTip();
			}

			if (m_bAutoHide)
				return;
			
			if (pE.Button == MouseButtons.Left)
			{
				m_bMouseDown = true;
				AButtonItem button = GetButtonFromPoint(pE.Location);
				if (button != null)
				{
					m_ButtonDown = button;
					if (m_ButtonHot != button)
					{
						if (button.AllowHotTrack)
						{
							m_ButtonHot = button;
							Invalidate();
						}
					}

					if (pE.Button == MouseButtons.Left)
					{
						button.DoMouseDown(pE.Location);
					}
				}
				else
				{
					m_ButtonDown = null;
				}
			}
		}

		/// <summary>
		/// DoMouseUp goes only to the item that received the press, so pressing one item and
		/// releasing on another triggers neither. Releasing over empty space clears the hot item.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs pE)
		{
			base.OnMouseUp (pE);
			
			if (m_bAutoHide)
				return;
			
			if (pE.Button == MouseButtons.Left)
			{
				m_bMouseDown = false;
				AButtonItem button = GetButtonFromPoint(pE.Location);
				if (button != null)
				{
					if (button == m_ButtonDown)
					{
						button.DoMouseUp(pE.Location);
					}
				}
				else
				{
					if (m_ButtonHot != null)
					{
						m_ButtonHot = null;
						Invalidate();
					}
				}
				m_ButtonDown = null;
			}
		}
		
		/// <summary>
		/// The location is stored because OnMouseHover receives no coordinates. An open tooltip
		/// closes as soon as the pointer is over a different item or over none. Items that disallow
		/// hot tracking count as no item. The hot item then receives the move.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs pE)
		{
			base.OnMouseMove (pE);
			
			m_ToolTipLocation = pE.Location;
			AButtonItem btn = null;

			if (m_ToolTip != null && m_ToolTip.Active)
			{
				btn = GetButtonFromPoint(pE.Location);

				if (m_ToolTipVisible != btn)
				{
					CloseToolTip();
				}
			}

			if (m_bAutoHide)
				return;
			
			if (m_bMouseDown)
				return;
			
			if (btn == null)
				btn = GetButtonFromPoint(pE.Location);

			if (btn != null)
			{
				if (!btn.AllowHotTrack)
				{
					btn = null;
				}
			}

			if (m_ButtonHot != btn )
			{
				m_ButtonHot = btn;
				Invalidate();
			}


			if (m_ButtonHot != null)
			{
				m_ButtonHot.DoMouseMove(pE);
			}	
		}
		
		protected override void OnMouseLeave(EventArgs pE)
		{
			base.OnMouseLeave (pE);

			// Keep-hot leaves the highlight in place after the pointer leaves.
			if (m_ButtonHot != null && !m_bKeepHot)
			{
				m_ButtonHot = null;
				Invalidate();
			}

			if (m_ToolTip != null && m_ToolTip.Active)
			{
				CloseToolTip();
			}
		}
		
		/// <summary>
		/// Callers check that m_ToolTip exists before calling.
		/// </summary>
		private void CloseToolTip()
		{
			m_ToolTip.Hide(this);

			if (m_ToolTipVisible != null)
			{
				m_ToolTipVisible = null;
			}
		}
		
		/// <summary>
		/// No tooltip is shown while the same one is already up, or over a drop-down that is open.
		/// The finally block runs on every path, including the early returns.
		/// </summary>
		protected override void OnMouseHover(EventArgs pE)
		{
			base.OnMouseHover (pE);

			try
			{
				if (m_bAutoHide)
					return;

				AButtonItem btn = GetButtonFromPoint(m_ToolTipLocation);
				if (btn != null)
				{
					if (m_ToolTip != null && m_ToolTip.Active && btn == m_ToolTipVisible)
					{
						return;
					}
					ButtonDropDown ddown = btn as ButtonDropDown;
					if (ddown != null)
					{
						if (ddown.IsDropedDown)
							return;
					}
					string cs = btn.ToolTip;
					if (!string.IsNullOrEmpty(cs))
					{
						if (m_ToolTip == null)
						{
							m_ToolTip = new ToolTip(this.components);
						}

						Point pt = m_ToolTipLocation;
						// Moves the tip below the cursor image; for a 32-pixel cursor with hotspot
						// Y 0, that is 32 pixels down.
						pt.Y += (Cursor.Size.Height - Cursor.HotSpot.Y);

						m_ToolTipVisible = btn;
						
						m_ToolTip.Show(cs, this, pt);
					}
				}
			}
			finally
			{
				FormsUtil.ResetMouseHover(this.Handle);
			}
		}
		
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			
			UpdateLayout();
			
			Invalidate();
		}
		
		/// <summary>
		/// Uses the same spacing rule as GetButtonSpacing, but counts each expander separator at a
		/// minimum of 36 pixels. Leftover width is then split evenly among the expanders. Example:
		/// 400 available, three items totalling 300 plus one expander make 336; gaps are 3×16 = 48,
		/// 16 pixels remain, so the expander becomes 52. Integer division discards any remainder.
		/// When the items overflow, expanders stay at 36.
		/// </summary>
		internal void UpdateLayout()
		{
			if (!m_bAutoHide && m_Active != null)
			{
				int iButtonSpacing = m_bFullScreen? FullScreenButtonSpacing : ButtonSpacing;
				int iWidthSum = 0;
				int iCountVisible = m_Active.CountVisible;
				int iCountExpanders = 0;
				foreach (AButtonItem bi in m_Active)
				{
					if (!bi.Hidden)
					{
						ButtonSeparator bs = bi as ButtonSeparator;
						if (bs != null && bs.Expander)
						{
							iCountExpanders++;
							iWidthSum += 36;
						}
						else
						{
							iWidthSum += bi.Size.Width;
						}
					}
				}
				int iButtonWidth = this.Width - EdgeMargin*2;
				int iSpaceWidth = (iCountVisible - 1) * (iButtonSpacing * 2);
				if ((iSpaceWidth + iWidthSum) > iButtonWidth && iCountVisible > 1)
				{
					iSpaceWidth = iButtonWidth - iWidthSum;
					iButtonSpacing = iSpaceWidth / ((iCountVisible - 1) * 2);
				}
				if (iButtonSpacing < 2)
					iButtonSpacing = 2;
				// Gaps are recomputed with the final, possibly clamped, spacing before the
				// leftover width is measured.
				iSpaceWidth = (iCountVisible - 1) * (iButtonSpacing * 2);
				if (iCountExpanders > 0)
				{
					int iRemaining = iButtonWidth - (iSpaceWidth + iWidthSum);
					int iExpanderWidth = 36;
					if (iRemaining > 0)
						iExpanderWidth += iRemaining / iCountExpanders;
					foreach (AButtonItem bi in m_Active)
					{
						ButtonSeparator bs = bi as ButtonSeparator;
						if (bs != null && bs.Expander)
							bs.UpdateWidth(iExpanderWidth);
					}
				}
			}
		}
		
		public AButtonItem GetButtonFromPoint(Point pLocation)
		{
			return GetButtonFromPoint(pLocation.X, pLocation.Y);
		}
		
		/// <summary>
		/// Each item's slot runs to half of the following gap, so a gap is split between its
		/// neighbours. The first item also catches any point left of EdgeMargin. Points past the
		/// last slot return null. Y is checked only against 0..Height inclusive.
		/// </summary>
		public AButtonItem GetButtonFromPoint(int pX, int pY)
		{
			if (m_Active == null)
				return null;
			
			if (m_bAutoHide)
				return null;

			if ( pY<0 || pY>this.Height ) 
				return null;

			int iButtonSpacing = GetButtonSpacing(m_Active);
			int iX = EdgeMargin;
			foreach (AButtonItem bi in m_Active)
			{
				if (!bi.Hidden)
				{
					Size sz = bi.Size;
					if (pX < (iX + sz.Width + iButtonSpacing))
						return bi;
					iX += sz.Width;
					iX += (iButtonSpacing*2);
				}
			}
			return null;
		}
		
		/// <summary>
		/// Works on the item's own parent group, not necessarily the active one. The width includes
		/// both half-gaps, and the height is the item's own height. Returns Empty when collapsed,
		/// when the item is not in its parent or when it is hidden.
		/// </summary>
		public Rectangle GetButtonBounds(AButtonItem pButtonItem)
		{
			if (!m_bAutoHide)
			{
				ButtonGroup parent = pButtonItem.Parent;
				if (Enumerable.Contains<AButtonItem>(parent, pButtonItem))
				{
					int iButtonSpacing = GetButtonSpacing(parent);
					int iX = EdgeMargin;
					foreach (AButtonItem bi in parent)
					{
						if (!bi.Hidden)
						{
							Size sz = bi.Size;
							if (bi == pButtonItem)
								return new Rectangle(iX, 0, sz.Width + iButtonSpacing*2, sz.Height);
							iX += sz.Width;
							iX += (iButtonSpacing*2);
						}
					}
				}
			}
			return Rectangle.Empty;
		}
		
		public int Count
		{
			get { return m_ButtonGroups.Count; }
		}

		public ButtonGroup this[int pIndex]
		{
			get { return m_ButtonGroups[pIndex]; }
		}
		/// <summary>
		/// Linear search; returns null when no group has the key.
		/// </summary>
		public ButtonGroup this[string pKey]
		{
			get { 
				foreach (ButtonGroup bg in m_ButtonGroups)
					if (bg.Key == pKey)
						return bg;
				return null;
			}
		}

		public int IndexOf(ButtonGroup pButtonGroup)
		{
			return m_ButtonGroups.IndexOf(pButtonGroup);
		}

		/// <summary>
		/// Iterates the live list, so adding or inserting groups during enumeration makes
		/// List&lt;T&gt; throw.
		/// </summary>
		public IEnumerator<ButtonGroup> GetEnumerator()
		{
			foreach (ButtonGroup button in m_ButtonGroups)
			{
				yield return button;
			}
			yield break;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach (ButtonGroup button in m_ButtonGroups)
			{
				yield return button;
			}
			yield break;
		}

		/// <summary>
		/// Takes screen coordinates. It returns true while collapsed, over empty space or over a
		/// separator, and false only over a real button.
		/// </summary>
		public bool IsNonClient(int x, int y)
		{
			if (m_bAutoHide)
				return true;

			AButtonItem btn = GetButtonFromPoint(PointToClient(new Point(x, y)));
			if (btn == null)
				return true;
			ButtonSeparator bs = btn as ButtonSeparator;
			if (bs != null)
				return true;
			
			return false;
		}

		/// <summary>
		/// Runs the normal release handling; the event's location must be relative to this bar.
		/// </summary>
		public void FireMouseUp(MouseEventArgs e)
		{
			OnMouseUp(e);
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposing the container also disposes the tooltip, which was created inside it.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
