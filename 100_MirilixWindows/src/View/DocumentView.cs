/*
 * Hosts a document canvas framed by optional rulers, an optional info banner and vertical and
 * horizontal scroll bars, and keeps the scroll bars in step with the DocumentContext's page
 * offsets. UpdateScrollBars derives the bar values from the summed page size and from the active
 * page's offset minus the screen offset. User scrolling runs the other way, through
 * vScrollBar_Scroll and hScrollBar_Scroll, or through ScrollBy and HScrollBy for wheel and key
 * input, which build a ScrollEventArgs and call those handlers directly. Vertical movement is
 * deferred: each event adds its delta to _scrollSettleDifference and restarts _scrollRefreshTimer,
 * and ScrollRefreshTimerTick later turns the total into page flips or a pixel offset and then
 * clears it. While the thumb is dragged in a single or facing layout, only a page-number bubble is
 * drawn, by QuickPaint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.View.Input;
using DockStyle = System.Windows.Forms.DockStyle;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using PageLayoutEnum = DradeZa.PageLayoutEnum;
using ScrollEventArgs = System.Windows.Forms.ScrollEventArgs;
using ScrollEventType = System.Windows.Forms.ScrollEventType;

namespace Mirilix.Windows.View
{
	public class DocumentView : UserControl
	{
		/// <summary>
		/// Height of the info banner strip, scaled by FormsUtil; UpdatePanelTop adds it to the top
		/// ruler height when the banner and the rulers are both shown.
		/// </summary>
		public static readonly int DEFAULT_BANNER_HEIGHT = FormsUtil.ScaleUIHiRes(38);
		protected readonly InputManager InputManager;

		/// <summary>
		/// Settle delays in milliseconds for _scrollRefreshTimer: single, facing and side-by-side
		/// layouts wait 30 ms before the accumulated scroll is applied, and continuous layouts wait
		/// 10 ms.
		/// </summary>
		private const int SCROLL_SETTLER_SINGLE = 30;
		private const int SCROLL_SETTLE_CONTINUOUS = 10;

		private Brush _backgroundBrush;
		/// <summary>
		/// Set by a ThumbTrack event in a non-continuous layout and cleared by the EndScroll that
		/// ends the drag; while it is set, QuickPaint draws the page bubble.
		/// </summary>
		private bool _scrollWithThumbTracking = false;
		private bool _showRulers;
		/// <summary>
		/// Sum of the vertical scroll deltas since the last timer tick, in scroll bar units,
		/// positive for downward; ScrollRefreshTimerTick consumes it and resets it to 0 in its
		/// finally block.
		/// </summary>
		private float _scrollSettleDifference;
		/// <summary>
		/// Latest NewValue seen by vScrollBar_Scroll; GetScrollBarPageIndex maps it to the page
		/// under the thumb.
		/// </summary>
		private int _scrollNewValue;
		/// <summary>
		/// Debounce timer for vertical scrolling: each handled scroll event stops and restarts it,
		/// so the tick fires only after input pauses for one interval.
		/// </summary>
		private readonly Timer _scrollRefreshTimer;
		private IContainer components;
		private Panel panelRulerFrame;
		private Ruler rulerLeft;
		private Panel panelTop;
		private Panel panelInfoBanner;
		private Ruler rulerTop;
		private Panel panelSpacer;
		private Panel panelHScrollBar;
		private HScrollBar hScrollBar;
		private VScrollBar vScrollBar;
		private ToolTip toolTip;

		public bool VScrollBarOnLeft { get; private set; }
		internal WorkspaceControl WorkspaceControl { get; set; }
		public DocumentCanvas DocumentCanvas { get; private set; }
		/// <summary>
		/// Can be null before a document is attached; most members below check for null and do
		/// nothing in that case.
		/// </summary>
		public DocumentContext DocumentContext => DocumentCanvas.DocumentContext;
		public Banner Banner { get; private set; }

		public PageLayoutEnum PageLayout
		{
			get
			{
				// With no context, the getter returns LastSetPageLayout. Every read also re-sets
				// the settle timer interval for that layout, so even a plain read keeps the
				// interval matched.
				PageLayoutEnum pageLayout = DocumentContext?.PageLayout ?? LastSetPageLayout;
				switch (pageLayout)
				{
					case PageLayoutEnum.Continuous:
					case PageLayoutEnum.ContinuousFacing:
					case PageLayoutEnum.ContinuousFacingSideBySide:
					{
						_scrollRefreshTimer.Interval = SCROLL_SETTLE_CONTINUOUS;
						break;
					}
					default:
					{
						_scrollRefreshTimer.Interval = SCROLL_SETTLER_SINGLE;
						break;
					}
				}
				return pageLayout;
			}

			set
			{
				DocumentContext documentContext = DocumentContext;
				if (documentContext == null)
				{
					return;
				}

				if (InputManager.CurrentInteraction.Key == "EditText")
				{
					value = PageLayoutEnum.SinglePage; // setting the PageLayout resets edit text, so only allow SinglePage
				}

				// The check runs after any forced SinglePage, so a request made during EditText
				// while already in SinglePage changes nothing and skips the zoom refit and the
				// cache clearing below.
				if (documentContext.PageLayout == value)
				{
					return;
				}

				documentContext.PageLayout = value;
				// Remembered so that the getter still returns the last chosen layout when no
				// context is attached.
				LastSetPageLayout = value;
				switch (documentContext.PageLayout)
				{
					case PageLayoutEnum.Continuous:
					case PageLayoutEnum.ContinuousFacing:
					case PageLayoutEnum.ContinuousFacingSideBySide:
					{
						_scrollRefreshTimer.Interval = SCROLL_SETTLE_CONTINUOUS;
						break;
					}
					default:
					{
						_scrollRefreshTimer.Interval = SCROLL_SETTLER_SINGLE;
						break;
					}
				}
				// For the fit-based scale types, the zoom is recomputed for the new layout. For
				// any other scale type the scale stays as it is, and only the cached page images
				// are dropped and repainted.
				switch (documentContext.ScaleType)
				{
					case ZoomFitEnu.Width:
					case ZoomFitEnu.Height:
					case ZoomFitEnu.Window:
					case ZoomFitEnu.Actual:
					{
						documentContext.ZoomFit(documentContext.ScaleType);
						break;
					}
					default:
					{
						// clear cached images and cached scale
						DocumentCanvas.ClearPageBufferCache();
						DocumentCanvas.LightRefresh(true);
						Redline.Core.RefreshDisplay();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Starts as SinglePage in the constructor and is updated only when a layout is actually
		/// applied to the context.
		/// </summary>
		public PageLayoutEnum LastSetPageLayout { get; private set; }

		public bool ShowRulers
		{
			get => _showRulers;
			set
			{
				// The field must be set before UpdatePanelTop runs, because that method reads it
				// to choose the top panel height.
				_showRulers = value;
				// the banner is docked to MyWidth - (VScrollBarWidth + RulerWidth), and window can't be more than 38px.
				UpdatePanelTop(panelInfoBanner.Visible);
				rulerLeft.Visible = rulerTop.Visible = panelSpacer.Visible = value;
				if (_showRulers && rulerLeft.Top == rulerTop.Top)
				{
					//somehow get the rulers displayed out of order.  Must look at the DocumentView.Designer.cs and
					//what comes up in the designer and compare the diferences...
					// known repro: screenshare open two docs, one "locked" restricted access, the other regular
					PDFUtil.Report.Msg("Attempting to re-layout left ruler position");
					// Moves rulerLeft to panelTop's position in the frame's child list. Windows
					// Forms lays out docked children by their child order, so this changes which
					// of the two takes its dock space first.
					int sourceIndex = panelRulerFrame.Controls.IndexOf(panelTop);

					panelRulerFrame.Controls.SetChildIndex(rulerLeft, sourceIndex);
				}
			}
		}

		/// <summary>
		/// When this panel is hidden, UpdateScrollBars returns before it touches the horizontal
		/// bar's range or value.
		/// </summary>
		public bool HScrollBarPanelVisible
		{
			get { return panelHScrollBar.Visible; }
			set { panelHScrollBar.Visible = value; }
		}

		public bool VScrollBarVisible
		{
			get { return vScrollBar.Visible; }
			set { vScrollBar.Visible = value; }
		}

		/// <summary>
		/// Used by ScrollPageUp and ScrollPageDown to choose between moving one screen of the
		/// scroll bar and flipping to the previous or next page.
		/// </summary>
		private bool IsContinuousLayout =>
			PageLayout == PageLayoutEnum.Continuous ||
			PageLayout == PageLayoutEnum.ContinuousFacing ||
			PageLayout == PageLayoutEnum.ContinuousFacingSideBySide;

		public DocumentView()
		{
			// Must run first, because it creates DocumentCanvas, the rulers, the panels and the
			// scroll bars that every later line uses.
			InitializeComponent();
			InputManager = Redline.Core.InputManager;

			BBTheme.ThemeChanged += OnThemeChanged;

			// Replaces the designer's 21 px scroll bar sizes with the system metrics; OnLoad later
			// sizes panelHScrollBar to match.
			vScrollBar.Width = SystemInformation.VerticalScrollBarWidth;
			hScrollBar.Height = SystemInformation.HorizontalScrollBarHeight;
			// The initial interval assumes a continuous layout; the first read or write of
			// PageLayout sets the interval for the real layout.
			_scrollRefreshTimer = new Timer { Interval = SCROLL_SETTLE_CONTINUOUS };
			_scrollRefreshTimer.Tick += ScrollRefreshTimerTick;

			DocumentCanvas.DocumentView = this;
			DocumentCanvas.MouseMove += DocumentCanvas_OnMouseMove;
			DocumentCanvas.MouseLeave += DocumentCanvas_OnMouseLeave;
			rulerLeft.SetParent(this);
			rulerTop.SetParent(this);
			//rulermess - make sure that the rulers square each other to the same dim and dimenson
			if (rulerLeft.Width != rulerTop.Height)
			{
				// Both rulers and the corner spacer take the larger of the two thicknesses. For
				// example, a 16 px left ruler and a 20 px top ruler both become 20 px, and the
				// left ruler starts 20 px down, below the spacer.
				int dim = Math.Max(rulerLeft.Width, rulerTop.Height);
				panelSpacer.Width = dim;
				panelSpacer.Height = dim;
				rulerLeft.Top = dim;
				rulerLeft.Width = dim;
				rulerTop.Left = dim;
				rulerTop.Height = dim;
			}

			LastSetPageLayout = PageLayoutEnum.SinglePage;
			// If the application has finished loading, the ruler preference is read now; otherwise
			// the view waits for PreferenceManager.OnLoaded. Either path can only switch the
			// rulers on, never off.
			if (Revu.Application.LoadComplete && APreferences.Keg.ShowRulers)
			{
				ShowRulers = true;
			}
			else
			{
				Redline.Core.PreferenceManager.OnLoaded += PreferenceManager_OnLoaded;
			}

			// Applies the current theme once; this also creates _backgroundBrush, which QuickPaint
			// fills with.
			OnThemeChanged(null, null);
		}

		/// <summary>
		/// Detaches the handlers that the constructor attached, including the static theme event,
		/// which would otherwise keep a reference to this view after disposal.
		/// </summary>
		private void BBDispose()
		{
			DocumentCanvas.MouseMove -= DocumentCanvas_OnMouseMove;
			DocumentCanvas.MouseLeave -= DocumentCanvas_OnMouseLeave;
			BBTheme.ThemeChanged -= OnThemeChanged;
			Redline.Core.PreferenceManager.OnLoaded -= PreferenceManager_OnLoaded;
		}

		void DocumentCanvas_OnMouseMove(object sender, MouseEventArgs e)
		{
			if (_showRulers)
			{
				// Rulers are updated only while shown; the canvas point is converted with ToBB and
				// then sent to both rulers.
				var loc = e.Location.ToBB();
				rulerLeft.UpdateMousePosition(loc);
				rulerTop.UpdateMousePosition(loc);
			}
		}

		void DocumentCanvas_OnMouseLeave(object sender, EventArgs e)
		{
			if (_showRulers)
			{
				rulerLeft.HideMouse();
				rulerTop.HideMouse();
			}
		}

		private void OnThemeChanged(object sender, EventArgs e)
		{
			BackColor = BBTheme.Theme.UIBackgroundColor;
			panelHScrollBar.BackColor = BBTheme.Theme.CanvasColor;
			panelSpacer.BackColor = BBTheme.Theme.CanvasColor;
			// The previous brush is disposed before a new one is made in the new background color,
			// so each theme change holds only one brush.
			_backgroundBrush?.Dispose();
			_backgroundBrush = new SolidBrush(BBTheme.Theme.UIBackgroundColor);

			DoViewRefresh(GraphicsUtil.RefreshFlags.View); // Make everything using the theme color update
		}

		public void SetVScrollbarSide(bool onLeft)
		{
			// The horizontal bar always spans the panel width minus the vertical bar. For example,
			// with a 300 px panel and a 17 px bar, it covers x 17 to 300 when the vertical bar is
			// on the left, or 0 to 283 when it is on the right.
			VScrollBarOnLeft = onLeft;
			if (VScrollBarOnLeft)
			{
				vScrollBar.Dock = DockStyle.Left;
				hScrollBar.Location = new Point(vScrollBar.Width, 0);
				hScrollBar.Width = panelHScrollBar.Width - vScrollBar.Width;
			}
			else
			{
				vScrollBar.Dock = DockStyle.Right;
				hScrollBar.Location = new Point(0, 0);
				hScrollBar.Width = panelHScrollBar.Width - vScrollBar.Width;
			}
		}

		private void PreferenceManager_OnLoaded(double version)
		{
			if (APreferences.Keg.ShowRulers)
			{
				ShowRulers = true;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			// Runs once the controls exist and have their sizes; the preference for the scroll bar
			// side is applied here, after the horizontal panel has taken the system bar height.
			base.OnLoad(e);
			panelHScrollBar.Height = hScrollBar.Height;

			// DE26800 - vScroll was not defaulting correct if preference of scrollbar on left was set
			SetVScrollbarSide(APreferences.Keg.ShowVerticalScrollbarOnLeft);
		}

		/// <summary>
		/// Makes the smallest change needed: nothing if both values already match, only ZoomFit if
		/// the layout matches, and only the PageLayout setter if the scale type matches. Otherwise
		/// it writes the layout straight to the context, so the setter's EditText rule and cache
		/// clearing are not applied on that path.
		/// </summary>
		public void SetPageLayoutAndScaleType(PageLayoutEnum pageLayout, ZoomFitEnu zoomFit)
		{
			DocumentContext documentContext = DocumentContext;
			if (documentContext == null)
			{
				return;
			}

			if (documentContext.PageLayout == pageLayout && documentContext.ScaleType == zoomFit)
			{
				return;
			}

			if (documentContext.PageLayout == pageLayout)
			{
				documentContext.ZoomFit(zoomFit);
				return;
			}
			
			if (documentContext.ScaleType == zoomFit)
			{
				PageLayout = pageLayout;
				return;
			}

			// Sets the context layout and the timer interval directly, in the same way as the
			// PageLayout setter but without its checks.
			documentContext.PageLayout = pageLayout;
			LastSetPageLayout = pageLayout;
			switch (documentContext.PageLayout)
			{
				case PageLayoutEnum.Continuous:
				case PageLayoutEnum.ContinuousFacing:
				case PageLayoutEnum.ContinuousFacingSideBySide:
				{
					_scrollRefreshTimer.Interval = SCROLL_SETTLE_CONTINUOUS;
					break;
				}
				default:
				{
					_scrollRefreshTimer.Interval = SCROLL_SETTLER_SINGLE;
					break;
				}
			}
			// The scale type is stored first, and ZoomFit then fits with it under the layout set
			// above.
			documentContext.SetScaleTypeInternal(zoomFit);
			documentContext.ZoomFit(zoomFit);
		}

		public void UpdateRulers()
		{
			if (_showRulers)
			{
				rulerLeft.DoRefresh();
				rulerTop.DoRefresh();
			}
		}

		public void DoViewRefresh(GraphicsUtil.RefreshFlags flags)
		{
			// The canvas refreshes first, so the scroll bars, rulers and banner that follow work
			// from its updated state.
			DocumentCanvas.DoViewRefresh(flags);

			// When called off the UI thread, the three control updates are queued with BeginInvoke
			// and run after this method returns; on the UI thread they run at once.
			IMainThreadInvoker invoker = Redline.Core.GetInvoker();
			if (invoker.InvokeRequired)
			{
				invoker.BeginInvoke(() =>
				{
					UpdateScrollBars();
					UpdateRulers();
					UpdateInfoBanner();
				});
			}
			else
			{
				UpdateScrollBars();
				UpdateRulers();
				UpdateInfoBanner();
			}
		}

		/// <summary>
		/// The vertical range is the summed height of all pages, with a gap of 10 between pages, at
		/// Scale times BaseScaleY. The value is the active page's offset minus the screen offset,
		/// clamped to the range.
		/// </summary>
		public void UpdateScrollBars()
		{
			try
			{
				DocumentContext documentContext = DocumentContext;
				if (documentContext == null)
				{
					return;
				}

				float scale = documentContext.Scale * Redline.BaseScaleY;
				Page activePage = documentContext.ActivePage;
				if (activePage == null)
				{
					return;
				}

				// Size and offset use the same gap, scale, layout and rotation as
				// hScrollBar_Scroll and ScrollRefreshTimerTick, so the bar value and the pixel
				// offset stay convertible in both directions.
				BBSizeF docSize = documentContext.Document.Pages.GetSummedSize(activePage, 10f,
					scale, PageLayout, documentContext.Rotation);
				BBPointF pageOffset = documentContext.Document.Pages.GetPageOffset(activePage, 10f,
					scale, PageLayout, documentContext.Rotation);
				BBPointF screenOffset = documentContext.ScreenOffset;

				int maxVerticalScroll = (int)docSize.Height;
				if (vScrollBar.Value > maxVerticalScroll)
				{
					vScrollBar.Value = maxVerticalScroll;
				}

				vScrollBar.Maximum = maxVerticalScroll;
				// For example, a page offset Y of 1200 and a screen offset Y of 200 give 1000. A
				// negative result, with the page pushed below the top, pins the bar at Minimum.
				int newValue = (int)(pageOffset.Y - screenOffset.Y);
				if (newValue < vScrollBar.Minimum)
				{
					vScrollBar.Value = vScrollBar.Minimum;
				}
				else if (newValue > maxVerticalScroll)
				{
					vScrollBar.Value = maxVerticalScroll;
				}
				else
				{
					vScrollBar.Value = newValue;
				}

				// The thumb spans one canvas height. The bar is disabled when a single screen
				// already covers the whole document height.
				vScrollBar.LargeChange = DocumentCanvas.Height;
				vScrollBar.SmallChange = 36;
				vScrollBar.Enabled = vScrollBar.LargeChange < vScrollBar.Maximum;

				// When the horizontal panel is hidden, only the vertical bar is kept in sync.
				if (!panelHScrollBar.Visible)
				{
					return;
				}

				int maxHorizontalScroll = (int)docSize.Width;
				if (hScrollBar.Value > maxHorizontalScroll)
				{
					hScrollBar.Value = maxHorizontalScroll;
				}
				hScrollBar.Maximum = maxHorizontalScroll;
				newValue = (int)(pageOffset.X - screenOffset.X);
				if (newValue < hScrollBar.Minimum)
				{
					hScrollBar.Value = hScrollBar.Minimum;
				}
				else if (newValue > maxHorizontalScroll)
				{
					hScrollBar.Value = maxHorizontalScroll;
				}
				else
				{
					hScrollBar.Value = newValue;
				}
				hScrollBar.LargeChange = DocumentCanvas.Width;
				hScrollBar.SmallChange = 36;
				hScrollBar.Enabled = hScrollBar.LargeChange < hScrollBar.Maximum;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		public void ShowBanner(bool pShowBanner)
		{
			panelInfoBanner.Visible = pShowBanner;
			UpdatePanelTop(pShowBanner);
		}

		/// <summary>
		/// Handles the four combinations of rulers and banner: neither hides the top panel, the
		/// banner alone gives the banner height, the rulers alone give the top ruler height, and
		/// both give their sum.
		/// </summary>
		private void UpdatePanelTop(bool pShowBanner)
		{
			if (!_showRulers && !pShowBanner)
			{
				panelTop.Visible = false;
			}
			else if (!_showRulers && pShowBanner)
			{
				panelTop.Visible = true;
				panelTop.Height = DEFAULT_BANNER_HEIGHT;
			}
			else if (_showRulers && !pShowBanner)
			{
				panelTop.Visible = true;
				panelTop.Height = rulerTop.Height;
			}
			else if (_showRulers && pShowBanner)
			{
				panelTop.Visible = true;
				panelTop.Height = DEFAULT_BANNER_HEIGHT + rulerTop.Height;
			}
		}

		public void UpdateInfoBanner()
		{
			// Does nothing while the context has no banner to show; HideBanner clears ShowBanner,
			// so a dismissed banner stays gone.
			if (DocumentContext == null || !DocumentContext.ShowBanner)
			{
				return;
			}

			
			// Size the banner and place it. Note: The info Banner is docked to
			// "Fill", so no need to explicitly set its size and location. Just
			// Make sure the panel has the correct size and location. And, if
			// there are no Controls in the panelInfoBanner yet, we need to
			// build one.
			var width = Width;
			if (vScrollBar.Visible)
			{
				width -= vScrollBar.Width;
			}

			int xLoc = 0;
			int yLoc = 0;
			if (rulerLeft.Visible)
			{
				width -= rulerLeft.Width;
				xLoc += rulerLeft.Width;
			}

			// The width excludes a visible vertical bar and left ruler, and x is shifted by the
			// ruler width. For example, 800 − 17 − 16 = 767 px wide at x = 16.
			var size = new Size(width, DEFAULT_BANNER_HEIGHT);
			if (panelInfoBanner.Size == size
				&& panelInfoBanner.Controls.Count > 0
				&& DocumentContext.BannerInfo.Equals(Banner.BannerInfo))
			{
				return;
			}

			// A new Banner is built only when the size changed, when the panel is still empty, or
			// when the context's BannerInfo differs from the current banner's.
			panelInfoBanner.Size = size;
			panelInfoBanner.Location = new Point(xLoc, yLoc);

			// Each rebuild creates a new Banner on the same panel and subscribes this view's four
			// button handlers to its buttons.
			Banner = new Banner(panelInfoBanner, DocumentContext);
			Banner.CloseButton.Click += bannerCloseButton_Click;
			Banner.YesButton.Click += bannerYesButton_Click;
			Banner.NoButton.Click += bannerNoButton_Click;
			Banner.OKButton.Click += bannerOKButton_Click;

			panelInfoBanner.Visible = true;
		}

		/// <summary>
		/// When the show-again box is ticked, each button handler records the choice under the
		/// active document context's showAgainKey, then hides every matching banner. Close stores
		/// true with Cancel, while Yes, No and OK store false with their own result.
		/// </summary>
		private void bannerCloseButton_Click(object sender, EventArgs e)
		{
			if (Banner.ShowAgainCheckBox.Checked)
			{
				Redline.Core.DialogShowAgainManager.SetShowAgainState(Redline.Core.ActiveDocumentContext.BannerInfo.showAgainKey, true, DialogResult.Cancel);
			}

			HideAllSimilarBanners();
		}

		/// <summary>
		/// Same pattern as the close handler, storing false with DialogResult.Yes.
		/// </summary>
		private void bannerYesButton_Click(object sender, EventArgs e)
		{
			if (Banner.ShowAgainCheckBox.Checked)
			{
				Redline.Core.DialogShowAgainManager.SetShowAgainState(Redline.Core.ActiveDocumentContext.BannerInfo.showAgainKey, false, DialogResult.Yes);
			}

			HideAllSimilarBanners();
		}

		private void bannerNoButton_Click(object sender, EventArgs e)
		{
			if (Banner.ShowAgainCheckBox.Checked)
			{
				Redline.Core.DialogShowAgainManager.SetShowAgainState(Redline.Core.ActiveDocumentContext.BannerInfo.showAgainKey, false, DialogResult.No);
			}

			HideAllSimilarBanners();
		}

		private void bannerOKButton_Click(object sender, EventArgs e)
		{
			if (Banner.ShowAgainCheckBox.Checked)
			{
				Redline.Core.DialogShowAgainManager.SetShowAgainState(Redline.Core.ActiveDocumentContext.BannerInfo.showAgainKey, false, DialogResult.OK);
			}

			HideAllSimilarBanners();
		}

		/// <summary>
		/// Walks every context of the active document and hides the banner in each view whose
		/// BannerInfo equals this view's, so one dismissal clears that banner in all of that
		/// document's views.
		/// </summary>
		public void HideAllSimilarBanners()
		{
			List<DocumentContext> contexts = Redline.Core.GetDocumentContexts(Redline.Core.ActiveDocument);
			Banner.Info info = DocumentContext.BannerInfo;
			foreach (DocumentContext context in contexts)
			{
				if (info.Equals(context.BannerInfo))
				{
					context.DocumentView.HideBanner();
				}
			}
		}

		private void HideBanner()
		{
			// Clearing ShowBanner makes later UpdateInfoBanner calls return early, so a refresh
			// does not bring the banner back.
			DocumentContext.ShowBanner = false;
			panelInfoBanner.Visible = false;
			UpdatePanelTop(false);
		}

		private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			try
			{
				bool paintOnMouseUp = false;  //prob with increment amounts not allowing the doc.refresh to see correct amount
				DocumentContext documentContext = DocumentContext;
				if (documentContext == null)
				{
					return;
				}

				PageLayoutEnum pageLayout = PageLayout;
				// Stored before any early return, so QuickPaint and GetScrollBarPageIndex see the
				// thumb position even for events that are dropped below.
				_scrollNewValue = e.NewValue;

				//when you close the a user pdf comment that you are the only one scrolling, then move the scroll bar
				//strange things occur if you paint it out, so kill the request if it doesn't change
				//if documented comment is multiple line (height change) the next paint starts causing trubble.
				//so we kill the paint request for the preexisting page, and allow a paint at the actual position of
				//the scroll bar specified thumb position.
				if (e.NewValue == vScrollBar.Value)
				{
					// An event that does not change the value is dropped. The exception is the
					// EndScroll that ends a thumb drag in a page layout: the page under the thumb
					// is found and animated to, clearing the pending difference, or, if it is
					// already active, the event goes on so the timer repaints.
					if (pageLayout == PageLayoutEnum.SinglePage ||
						pageLayout == PageLayoutEnum.Facing ||
						pageLayout == PageLayoutEnum.FacingSideBySide)
					{
						if (e.Type == ScrollEventType.EndScroll && _scrollWithThumbTracking == true)
						{
							_scrollWithThumbTracking = false;

							int scrollBarPageIndex = GetScrollBarPageIndex();

							if (scrollBarPageIndex != documentContext.ActivePageIndex)
							{
								documentContext.SetPage(scrollBarPageIndex, true); // animate
								_scrollSettleDifference = 0;
								e.NewValue = vScrollBar.Value;
							}
							else
							{
								paintOnMouseUp = true;
							}
						}
					}

					if (!paintOnMouseUp)
					{
						return;
					}
				}

				// A ThumbPosition event is cancelled by restoring OldValue. After a drag, the
				// position comes from the EndScroll branch above and from the accumulated
				// ThumbTrack deltas.
				if (e.Type == ScrollEventType.ThumbPosition)
				{
					e.NewValue = e.OldValue;
					return;
				}


				// Stopping here and starting again at the end restarts the settle delay with each
				// event, so only a pause in scrolling lets the tick run.
				_scrollRefreshTimer.Stop();

				// This is the highest value the thumb can reach. Decrements always add their full
				// delta, and any other type adds it only below scrollMax, or only the part up to
				// scrollMax when it crosses. For example, with scrollMax 900, a move from 880 to
				// 950 adds 20, and a move from 900 adds nothing.
				int scrollMax = vScrollBar.Maximum - vScrollBar.LargeChange;
				switch (e.Type)
				{
					case ScrollEventType.SmallDecrement:
						{
							_scrollSettleDifference += e.NewValue - e.OldValue;
							break;
						}
					case ScrollEventType.LargeDecrement:
						{
							_scrollSettleDifference += e.NewValue - e.OldValue;
							break;
						}
					default:
						{
							if (scrollMax > e.NewValue)
							{
								_scrollSettleDifference += e.NewValue - e.OldValue;
							}
							else if (scrollMax > e.OldValue)
							{
								_scrollSettleDifference += scrollMax - e.OldValue;
							}
							break;
						}
				}

				switch (pageLayout)
				{
					case PageLayoutEnum.SinglePage:
					case PageLayoutEnum.Facing:
					case PageLayoutEnum.FacingSideBySide:
						{
							// paintOnMouseUp can only be true for EndScroll, so a ThumbTrack event
							// always returns here without starting the timer; its delta stays
							// pending in _scrollSettleDifference.
							if (e.Type == ScrollEventType.ThumbTrack)
							{
								_scrollWithThumbTracking = true;
								DocumentCanvas.Invalidate(); //show the "m of n" and disrregard page rendering

								// are we done?
								if (!paintOnMouseUp)
								{
									return;
								}
							}
							break;
						}
				}

				_scrollRefreshTimer.Start();
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		public void ScrollLeft(float ticks)
		{
			if (hScrollBar != null)
			{
				// Both directions pass SmallDecrement; hScrollBar_Scroll reads only NewValue, so
				// the event type has no effect.
				HScrollBy(ScrollEventType.SmallDecrement, hScrollBar.Value - hScrollBar.GetScrollJump(ticks));
			}
		}

		public void ScrollRight(float ticks)
		{
			if (hScrollBar != null)
			{
				HScrollBy(ScrollEventType.SmallDecrement, hScrollBar.Value + hScrollBar.GetScrollJump(ticks));
			}
		}

		/// <summary>
		/// Clamps the target to Minimum through Maximum − LargeChange. For example, Maximum 2000
		/// and LargeChange 800 cap the target at 1200. It returns if the value is unchanged or the
		/// document is narrower than the view.
		/// </summary>
		private void HScrollBy(ScrollEventType scrollEventType, int newValue)
		{
			if (!hScrollBar.Enabled)
			{
				return;
			}

			if (DocumentContext == null)
			{
				return;
			}

			int origValue = hScrollBar.Value;

			//disable for mouse wheel, use scroll bar for min max values.
			if (newValue < hScrollBar.Minimum)
			{
				newValue = hScrollBar.Minimum;
			}
			if (newValue > hScrollBar.Maximum - hScrollBar.LargeChange)
			{
				newValue = hScrollBar.Maximum - hScrollBar.LargeChange;
			}

			if (origValue == newValue || hScrollBar.Maximum < hScrollBar.LargeChange)
			{
				return;
			}

			var scrollEventArgs = new ScrollEventArgs(scrollEventType, origValue, newValue);
			hScrollBar_Scroll(hScrollBar, scrollEventArgs);

			// The handler may change NewValue, so the value written back to the bar is read from
			// the event args and clamped to Minimum through Maximum.
			newValue = scrollEventArgs.NewValue;
			if (newValue < hScrollBar.Minimum)
			{
				hScrollBar.Value = hScrollBar.Minimum;
			}
			else if (newValue > hScrollBar.Maximum)
			{
				hScrollBar.Value = hScrollBar.Maximum;
			}
			else
			{
				hScrollBar.Value = newValue;
			}

		}

		private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			try
			{
				DocumentContext documentContext = DocumentContext;
				if (documentContext == null)
				{
					return;
				}

				float scale = documentContext.Scale * Redline.BaseScaleY;
				BBPointF offset = documentContext.Document.Pages.GetPageOffset(documentContext.ActivePage,
					10f, scale, PageLayout, documentContext.Rotation);

				// This inverts UpdateScrollBars' formula, value = pageOffset.X − screenOffset.X.
				// For example, a page offset X of 300 and NewValue 120 put the screen offset X at
				// 180, with Y kept as it is.
				float x = offset.X - e.NewValue;
				documentContext.SetPixelOffset(new BBPointF(x, documentContext.ScreenOffset.Y), true);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		private int GetScrollBarPageIndex()
		{
			DocumentContext documentContext = DocumentContext;
			if (documentContext == null)
			{
				return 0;
			}

			// Step is the number of pages per move from MoveBy; the index advances by it each time
			// the running height is still within the scroll value.
			int step = documentContext.MoveBy();

			int targetPageIndex = 0;
			int currentHeight = 0;
			int scrollValue = _scrollNewValue;
			// Adds one page height plus 10 per pass, read at the current index, until the total
			// passes the scroll value. For example, with step 1, 500-high pages and value 700, the
			// total is 510 ≤ 700, giving index 1, then 1020 > 700, so the result is 1. With step
			// 2, only every other page's height is added.
			while (currentHeight <= scrollValue)
			{
				currentHeight += (int)(documentContext.GetScaledHeight(documentContext.Document.DocCatalog.Pages[targetPageIndex])
					+ 10f);
				if (currentHeight <= scrollValue)
					targetPageIndex += step;
			}
			// Maps an index of −1 back to page 0.
			if (targetPageIndex == -1) //2-up
				targetPageIndex = 0;

			// When the scroll value divided by step, plus one screen, exceeds Maximum, the last
			// page is returned.
			if ((scrollValue / step + vScrollBar.LargeChange) > vScrollBar.Maximum)
				targetPageIndex = documentContext.Document.DocCatalog.Pages.Count - 1;
			return targetPageIndex;
		}

		private void ScrollRefreshTimerTick(object sender, EventArgs e)
		{
			// Stops itself first, so each burst of scrolling yields one tick. Refresh stays
			// suspended until the finally block, which refreshes the view once, resumes refresh
			// and clears the pending difference on every path, early returns included.
			_scrollRefreshTimer.Stop();

			try
			{
				Redline.Core.DoSuspendRefresh();

				// With no net movement there is nothing to apply; the finally block still
				// refreshes.
				if (BBMath.CompareFloat(_scrollSettleDifference, 0))
				{
					return;
				}

				DocumentContext documentContext = DocumentContext;
				if (documentContext == null)
				{
					return;
				}

				Page activePage = documentContext.ActivePage;
				float scale = documentContext.Scale * Redline.BaseScaleY;
				PageLayoutEnum pageLayout = PageLayout;
				// Falls back to 0 when the document is null; used only for the odd-page-count
				// facing test below.
				int pageCount = documentContext.Document?.Pages.Count ?? 0;

				switch (pageLayout)
				{
					case PageLayoutEnum.SinglePage:
					case PageLayoutEnum.Facing:
					case PageLayoutEnum.FacingSideBySide:
						{
							// Jam the documentContext screen offset onto a page boundary. 
							// On scroll settle, attempt to put the next page at the top or the current page at the bottom.
							// If the current page is both at top and bottom, don't switch pages.

							bool isActivePageBottomVisible = documentContext.ActivePageBottomVisible;
							bool isActivePageTopVisible = documentContext.ActivePageTopVisible;
							bool isActivePageFullVisible = isActivePageBottomVisible && isActivePageTopVisible;
							float activePageScaledHeight = documentContext.GetScaledHeight();
							// True when the pending movement exceeds one active-page height, for
							// example 1200 against a page 1000 high, which means the scroll went
							// past the page whatever part of it was visible.
							bool isScrollAtEnd = Math.Abs(_scrollSettleDifference) > activePageScaledHeight;

							// Downward: each pass subtracts the page height plus the 10 gap, flips
							// to the next page and reads its height, and repeats while more than
							// one page's worth remains. For example, 2300 with 1000-high pages
							// becomes 1290 after one flip and 280 after a second flip.
							if (_scrollSettleDifference > 0 && (isActivePageBottomVisible || isScrollAtEnd))
							{
								// scrolled down the page, chews up the difference by subtracting the screen size,
								// as we are incrementing to the next page offset
								bool pageFlip;
								do
								{
									_scrollSettleDifference -= activePageScaledHeight + 10;
									pageFlip = documentContext.NextPageLt();
									activePageScaledHeight = documentContext.GetScaledHeight();
								}
								while (_scrollSettleDifference > activePageScaledHeight);

								// pageFlip holds only the result of the last NextPageLt call in
								// the loop.
								if (!pageFlip) //does the user need to flip to the next page?
								{
									break;
								}

								// && binds tighter than ||, so the flip stands unmoved if the old
								// page was fully visible, or if its top was visible and the
								// movement stayed within one page.
								if (isActivePageFullVisible || isActivePageTopVisible && !isScrollAtEnd)
								{
									break;
								}

								if (documentContext.ScaleType != ZoomFitEnu.None)
								{
									documentContext.ZoomFit(documentContext.ScaleType); // screenoffset set by ZoomFit
								}
								else if (!(activePage.Index == pageCount - 2 && pageCount % 2 == 1 &&
										   (documentContext.PageLayout == PageLayoutEnum.Facing ||
											documentContext.PageLayout == PageLayoutEnum.FacingSideBySide)))
								{
									// Without a fit scale type, the new page's top is placed 5 px
									// below the canvas top. This is skipped when the page active
									// at the start of the tick is the second-to-last of an odd
									// page count in a facing layout.
									var pageOffset = new BBPointF(documentContext.ScreenOffset.X, 5);
									documentContext.SetPixelOffset(pageOffset, false);
								}
							}
							else if (_scrollSettleDifference < 0 && (isActivePageTopVisible || isScrollAtEnd))
							{
								// scrolled up the page, increments difference by adding the scaledHeight,
								// as we are decrementing to the previous page offset
								bool pageFlip;
								// The height is read after PrevPageLt, so the page moved onto is
								// the one added back.
								do
								{
									// Upward, mirroring the downward case: each pass flips back
									// one page and adds that page's height plus 10, until less
									// than one page's worth remains. For example, −1500 with
									// 1000-high pages becomes −490 after one flip.
									pageFlip = documentContext.PrevPageLt();
									activePageScaledHeight = documentContext.GetScaledHeight();
									_scrollSettleDifference += activePageScaledHeight + 10;
								}
								while (_scrollSettleDifference < -activePageScaledHeight);

								if (!pageFlip) //does the user need to flip to the previous page?
								{
									break;
								}

								if (isActivePageFullVisible)
								{
									break;
								}

								// Movement beyond one page places the new page's top 5 px below
								// the canvas top.
								if (isScrollAtEnd)
								{
									var pageOffset = new BBPointF(documentContext.ScreenOffset.X, 5);
									documentContext.SetPixelOffset(pageOffset, false);
								}
								else if (!isActivePageBottomVisible) // bottom snap
								{
									// Bottom snap: Y = canvas height − page height − 5, which
									// places the page bottom 5 px above the canvas bottom. For
									// example, 900 − 1000 − 5 = −105.
									int height = DocumentCanvas.Height;
									if (documentContext.ScaleType != ZoomFitEnu.None)
									{
										documentContext.ZoomFit(documentContext.ScaleType);
										BBPointF location = documentContext.ScreenOffset;
										location.Y = DocumentCanvas.Height - activePageScaledHeight - 5;
										documentContext.SetPixelOffset(location, false);
									}
									else if (!(activePage.Index == 1 && (documentContext.PageLayout == PageLayoutEnum.Facing ||
																		 documentContext.PageLayout == PageLayoutEnum.FacingSideBySide)))
									{
										// No ZoomFit call here unlike above, so this assumes that
										// it is snapped to the top of a page and then just scrolls
										// you back to the bottom of where you were before the scroll.
										var pageOffset = new BBPointF(documentContext.ScreenOffset.X, height - 5 - activePageScaledHeight);
										// Skipped when the page active at the start of the tick is
										// index 1 in a facing layout.
										documentContext.SetPixelOffset(pageOffset, false);
									}
								}
							}
							else
							{
								//Scrolling to new page, reset offset of new page to current scroll position.
								float docOffsetY = documentContext.Document.Pages.GetPageOffset(activePage, 10f, scale,
									pageLayout, documentContext.Rotation).Y;
								// Neither edge case applied: Y follows the scroll bar as page
								// offset minus value, the inverse of UpdateScrollBars. The page is
								// then pushed to the bottom or top edge if that edge is now
								// visible in the scroll direction.
								float activePageScrollValue = docOffsetY - vScrollBar.Value;
								var pageOffset = new BBPointF(documentContext.ScreenOffset.X, activePageScrollValue);
								documentContext.SetPixelOffset(pageOffset, false);

								// activePageScaledHeight still holds the height read before any
								// flip, since no loop ran on this path.
								if (_scrollSettleDifference > 0)
								{
									//If scrolling down the page, push doc to the bottom if the page bottom is visible
									if (documentContext.ActivePageBottomVisible)
									{
										var height = DocumentCanvas.Height;
										var newPageOffset = new BBPointF(documentContext.ScreenOffset.X, height - 5 - activePageScaledHeight);
										documentContext.SetPixelOffset(newPageOffset, false);
									}
								}
								else if (documentContext.ActivePageTopVisible)
								{
									//If scrolling up the page, push doc to the top if the page top is visible
									var newPageOffset = new BBPointF(documentContext.ScreenOffset.X, 5);
									documentContext.SetPixelOffset(newPageOffset, false);
								}
							}
							break;
						}

					default:
						{
							// Continuous layouts choose one of three cases by thumb position: at
							// Minimum, near the end, or anywhere between.
							int activePageIndex = documentContext.ActivePageIndex;
							float docOffsetY = documentContext.Document.Pages.GetPageOffset(activePage, 10f, scale, 
								pageLayout, documentContext.Rotation).Y;

							BBPointF location;
							// At the top, page 0 is placed 5 px below the canvas top after any
							// refit.
							if (vScrollBar.Value == vScrollBar.Minimum)
							{
								activePageIndex = 0;
								if (documentContext.ScaleType != ZoomFitEnu.None)
								{
									documentContext.ZoomFit(documentContext.ScaleType);
								}
								// For ContinuousFacing, the parity test reads the context's
								// ActivePageIndex, not the local set to 0. An odd index shifts X
								// left by page 0's width plus 5.
								if (documentContext.PageLayout == PageLayoutEnum.ContinuousFacing)
								{
									if (documentContext.ActivePageIndex % 2 == 0)
									{
										location = new BBPointF(documentContext.ScreenOffset.X, 5);
									}
									else
									{
										location = new BBPointF(documentContext.ScreenOffset.X - documentContext.GetScaledWidth(documentContext.Document?.Pages?[0]) - 5, 5);
									}
								}
								else
								{
									location = new BBPointF(documentContext.ScreenOffset.X, 5);
								}
							}
							else if (vScrollBar.Value + vScrollBar.LargeChange >= vScrollBar.Maximum - vScrollBar.SmallChange)
							{
								// This case applies when value plus one screen is within one
								// SmallChange of Maximum. For example, Maximum 5000, LargeChange
								// 800 and SmallChange 36 give value ≥ 4164. The last page's bottom
								// then sits 5 px above the canvas bottom.
								activePageIndex = documentContext.PageCount - 1;
								if (documentContext.ScaleType != ZoomFitEnu.None)
								{
									documentContext.ZoomFit(documentContext.ScaleType);
								}
								// In ContinuousFacing, X moves right by the last page's width plus
								// 10 for an even index with an even count, and left by the same
								// amount for an odd index with an odd count. Otherwise X stays.
								if (documentContext.PageLayout == PageLayoutEnum.ContinuousFacing)
								{
									bool odd = documentContext.PageCount % 2 == 1;
									if (documentContext.ActivePageIndex % 2 == 0)
									{
										if (odd)
										{
											location = new BBPointF(documentContext.ScreenOffset.X, DocumentCanvas.Height - documentContext.GetScaledHeight() - 5);
										}
										else
										{
											location = new BBPointF(documentContext.ScreenOffset.X + documentContext.GetScaledWidth(documentContext.Document?.Pages.Last()) + 10,
												DocumentCanvas.Height - documentContext.GetScaledHeight() - 5);
										}
									}
									else
									{
										if (odd)
										{
											location = new BBPointF(documentContext.ScreenOffset.X - documentContext.GetScaledWidth(documentContext.Document?.Pages.Last()) - 10,
												DocumentCanvas.Height - documentContext.GetScaledHeight() - 5);
										}
										else
										{
											location = new BBPointF(documentContext.ScreenOffset.X, DocumentCanvas.Height -  documentContext.GetScaledHeight() - 5);
										}
									}
								}
								else
								{
									location = new BBPointF(documentContext.ScreenOffset.X, DocumentCanvas.Height - documentContext.GetScaledHeight() - 5);
								}
							}
							else
							{
								location = new BBPointF(documentContext.ScreenOffset.X, docOffsetY - vScrollBar.Value);
							}

							// Applies the chosen page index and location together; the finally
							// block then refreshes the view.
							documentContext.SetActivePagePosition(activePageIndex, location);
							break;
						}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				// Runs before the refresh is resumed, so the view refreshes once for the whole
				// tick.
				Redline.Core.DoViewRefresh(this);
				Redline.Core.DoResumeRefresh();
				_scrollSettleDifference = 0;
			}
		}

		private void ScrollBy(ScrollEventType scrollEventType, int newValue)
		{
			try
			{
				DocumentContext documentContext = DocumentContext;
				if (documentContext == null)
				{
					return;
				}

				// The passed scrollEventType is not forwarded. Every call reaches
				// vScrollBar_Scroll as a SmallDecrement, which always counts its full delta into
				// the settle difference.
				int origValue = vScrollBar.Value;

				//disable for mouse wheel, use scroll bar for bounds on page and pan modes.
				if (newValue < vScrollBar.Minimum)
				{
					newValue = vScrollBar.Minimum;
				}

				switch (documentContext.PageLayout)
				{
					case PageLayoutEnum.SinglePage:
					case PageLayoutEnum.Facing:
					case PageLayoutEnum.FacingSideBySide:
						{
							// In page layouts, while the active page's top is visible, the target
							// may go up to Maximum; otherwise it is capped at Maximum −
							// LargeChange.
							if (documentContext.ActivePageTopVisible)
							{
								if (newValue > vScrollBar.Maximum)   //for mouse wheel, not scroll bar
								{
									newValue = vScrollBar.Maximum;
								}
							}
							else if (newValue > vScrollBar.Maximum - vScrollBar.LargeChange)   //for mouse wheel, not scroll bar
							{
								newValue = vScrollBar.Maximum - vScrollBar.LargeChange;
							}
							break;
						}
					default: // if document loaded but with no pages
						{
							if (newValue > vScrollBar.Maximum - vScrollBar.LargeChange)   //for mouse wheel, not scroll bar
							{
								newValue = vScrollBar.Maximum - vScrollBar.LargeChange;
							}
							break;
						}
				}

				// Skipped when nothing changes, or when the document is shorter than one screen.
				if (origValue != newValue && vScrollBar.Maximum >= vScrollBar.LargeChange)
				{
					var scrollEventArgs = new ScrollEventArgs(ScrollEventType.SmallDecrement, origValue, newValue);
					vScrollBar_Scroll(vScrollBar, scrollEventArgs);

					// The handler may rewrite NewValue, for example on an EndScroll page jump, so
					// the bar takes that value clamped to Minimum through Maximum − LargeChange.
					newValue = scrollEventArgs.NewValue;
					if (newValue < vScrollBar.Minimum)
					{
						vScrollBar.Value = vScrollBar.Minimum;
					}
					else if (newValue > vScrollBar.Maximum - vScrollBar.LargeChange)
					{
						vScrollBar.Value = vScrollBar.Maximum - vScrollBar.LargeChange;
					}
					else
					{
						vScrollBar.Value = newValue;
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		public void ScrollUp(float ticks)
		{
			if (vScrollBar != null)
			{
				ScrollBy(ScrollEventType.SmallDecrement, vScrollBar.Value - vScrollBar.GetScrollJump(ticks));
			}
		}

		public void ScrollDown(float ticks)
		{
			if (vScrollBar != null)
			{
				// GetScrollJump converts wheel ticks into a bar distance; the result then goes
				// through ScrollBy's clamping.
				ScrollBy(ScrollEventType.SmallIncrement, vScrollBar.Value + vScrollBar.GetScrollJump(ticks));
			}
		}

		public void ScrollPageUp()
		{
			// Continuous layouts move one screen by LargeChange through ScrollBy; the other
			// layouts flip the page on the context directly, bypassing the settle timer.
			if (IsContinuousLayout)
			{
				if (vScrollBar != null)
				{
					ScrollBy(ScrollEventType.LargeDecrement, vScrollBar.Value - vScrollBar.LargeChange);
				}
			}
			else
			{
				DocumentContext.PrevPage();
			}
		}

		public void ScrollPageDown()
		{
			if (IsContinuousLayout)
			{
				if (vScrollBar != null)
				{
					ScrollBy(ScrollEventType.LargeIncrement, vScrollBar.Value + vScrollBar.LargeChange);
				}
			}
			else
			{
				DocumentContext.NextPage();
			}
		}

		
		/// <summary>
		/// makes sense that when you can't see any part of this doc you still want it to be active, so
		/// the next key stroke goes to this doc view rather than the currently un-listening one.
		/// </summary>
		private void ScrollBarOnMouseCaptureChanged(object sender, EventArgs e)
		{
			try
			{
				// If this view is already active nothing happens; otherwise pressing either scroll
				// bar activates this view.
				if (this == Redline.Core.ActiveDocumentView)
				{
					return;
				}

				Redline.Core.DoActivate(this);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		internal void QuickPaint(Graphics g)
		{
			// Draws only during a thumb drag, which is set by ThumbTrack in page layouts.
			if (!_scrollWithThumbTracking)
			{
				return;
			}

			DocumentContext documentContext = DocumentContext;
			if (documentContext == null)
			{
				return;
			}

			// draw the "m of d"
			int curPage = GetScrollBarPageIndex();
			// The displayed page number is GetScrollBarPageIndex plus 1; the text is number,
			// localized separator, count.
			int docPageCount = documentContext.Document.DocCatalog.Pages.Count;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			// The bubble is 100 by 24, placed 116 px from the canvas's right edge, with its top 28
			// px above the vertical centre.
			Point bubbleLoc = new Point(DocumentCanvas.Width - 116, DocumentCanvas.Height / 2 - 28);

			using (GraphicsPath path = WinGraphicUtil.BuildRoundedRectangle(new BBRectangleF(bubbleLoc.X, bubbleLoc.Y, 100, 24), 4))
			{
				g.FillPath(_backgroundBrush, path);
			}

			var sb = new StringBuilder();
			sb.Append(curPage + 1);
			sb.Append(" ");
			sb.Append(CoreLoc.Translated.StrOf);
			sb.Append(" ");
			sb.Append(docPageCount);
			string mOfD = sb.ToString();
			Size textSize = TextRenderer.MeasureText(g, mOfD, Font);

			// Centres the text in the bubble. For example, text 60 px wide starts 20 px in from
			// the bubble's left edge.
			Rectangle rect = new Rectangle(new Point(bubbleLoc.X + (100 - textSize.Width)/2, bubbleLoc.Y + (24 - textSize.Height) / 2), textSize);
			TextRenderer.DrawText(g, mOfD, Font, rect, BBTheme.Theme.PrimaryTextColor);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Event handlers are detached on both dispose paths, including disposing == false.
			BBDispose();

			if (disposing && (components != null))
			{
				components.Dispose();
			}

			// The brush is disposed only when disposing is true.
			if (disposing)
			{
				_backgroundBrush?.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			panelRulerFrame = new System.Windows.Forms.Panel();
			DocumentCanvas = new DocumentCanvas();
			rulerLeft = new Ruler();
			panelTop = new System.Windows.Forms.Panel();
			panelInfoBanner = new System.Windows.Forms.Panel();
			rulerTop = new Ruler();
			panelSpacer = new System.Windows.Forms.Panel();
			panelHScrollBar = new System.Windows.Forms.Panel();
			hScrollBar = new System.Windows.Forms.HScrollBar();
			vScrollBar = new BBVScrollBar();
			toolTip = new System.Windows.Forms.ToolTip(components);
			panelRulerFrame.SuspendLayout();
			panelTop.SuspendLayout();
			panelInfoBanner.SuspendLayout();
			panelHScrollBar.SuspendLayout();
			SuspendLayout();
			// 
			// panelRulerFrame
			// 
			panelRulerFrame.Controls.Add(DocumentCanvas);
			panelRulerFrame.Controls.Add(rulerLeft);
			panelRulerFrame.Controls.Add(panelTop);
			panelRulerFrame.Dock = System.Windows.Forms.DockStyle.Fill;
			panelRulerFrame.Location = new System.Drawing.Point(0, 0);
			panelRulerFrame.Name = "panelRulerFrame";
			panelRulerFrame.Size = new System.Drawing.Size(279, 479);
			panelRulerFrame.TabIndex = 4;
			// 
			// DocumentCanvas
			// 
			DocumentCanvas.BackColor = System.Drawing.Color.White;
			DocumentCanvas.Dimmer = false;
			DocumentCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
			DocumentCanvas.Location = new System.Drawing.Point(16, 16);
			DocumentCanvas.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			DocumentCanvas.Name = "DocumentCanvas";
			DocumentCanvas.Size = new System.Drawing.Size(143, 463);
			DocumentCanvas.TabIndex = 1;
			// 
			// rulerLeft
			// 
			rulerLeft.BackColor = System.Drawing.Color.White;
			rulerLeft.Dock = System.Windows.Forms.DockStyle.Left;
			rulerLeft.Location = new System.Drawing.Point(0, 16);
			rulerLeft.Name = "rulerLeft";
			rulerLeft.Size = new System.Drawing.Size(16, 463);
			rulerLeft.TabIndex = 3;
			rulerLeft.Visible = false;
			// 
			// panelInfoBanner
			// 
			panelInfoBanner.Dock = DockStyle.None;
			panelInfoBanner.BorderStyle = BorderStyle.None;
			panelInfoBanner.Location = new System.Drawing.Point(0, 0);
			panelInfoBanner.Name = "panelInfoBanner";
			panelInfoBanner.Margin = new System.Windows.Forms.Padding(0);
			panelInfoBanner.Visible = false;
			// 
			// panelTop
			// 
			panelTop.Controls.Add(panelInfoBanner);
			panelTop.Controls.Add(rulerTop);
			panelTop.Controls.Add(panelSpacer);
			panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			panelTop.Name = "panelTop";
			panelTop.Size = new System.Drawing.Size(159, 16);
			panelTop.TabIndex = 5;
			panelTop.Visible = false;
			// 
			// rulerTop
			// 
			rulerTop.BackColor = System.Drawing.Color.White;
			rulerTop.Dock = System.Windows.Forms.DockStyle.Bottom;
			rulerTop.Name = "rulerTop";
			rulerTop.Size = new System.Drawing.Size(143, 16);
			rulerTop.TabIndex = 4;
			rulerTop.Visible = false;
			// 
			// panelSpacer
			// 
			panelSpacer.Dock = System.Windows.Forms.DockStyle.Left;
			panelSpacer.Location = new System.Drawing.Point(0, 0);
			panelSpacer.Name = "panelSpacer";
			panelSpacer.Size = new System.Drawing.Size(16, 16);
			panelSpacer.TabIndex = 5;
			panelSpacer.Visible = false;
			// 
			// panelHScrollBar
			// 
			panelHScrollBar.Controls.Add(hScrollBar);
			panelHScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			panelHScrollBar.Location = new System.Drawing.Point(0, 479);
			panelHScrollBar.Name = "panelHScrollBar";
			panelHScrollBar.Size = new System.Drawing.Size(300, 21);
			panelHScrollBar.TabIndex = 5;
			// 
			// hScrollBar
			// 
			hScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			hScrollBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			hScrollBar.Location = new System.Drawing.Point(0, 0);
			hScrollBar.Name = "hScrollBar";
			hScrollBar.Size = new System.Drawing.Size(279, 21);
			hScrollBar.TabIndex = 0;
			hScrollBar.MouseCaptureChanged += ScrollBarOnMouseCaptureChanged;
			hScrollBar.Scroll += hScrollBar_Scroll;
			// 
			// vScrollBar
			// 
			vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
			vScrollBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			vScrollBar.Location = new System.Drawing.Point(279, 0);
			vScrollBar.Name = "vScrollBar";
			vScrollBar.Size = new System.Drawing.Size(21, 479);
			vScrollBar.SmallChange = 10;
			vScrollBar.TabIndex = 6;
			vScrollBar.MouseCaptureChanged += ScrollBarOnMouseCaptureChanged;
			vScrollBar.Scroll += vScrollBar_Scroll;
			// 
			// DocumentView
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(panelRulerFrame);
			Controls.Add(vScrollBar);
			Controls.Add(panelHScrollBar);
			Name = "DocumentView";
			Size = new System.Drawing.Size(300, 500);
			panelRulerFrame.ResumeLayout(false);
			panelTop.ResumeLayout(false);
			panelInfoBanner.ResumeLayout(false);
			panelHScrollBar.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion
	}
}
