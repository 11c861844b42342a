/*
 * Keeps one rendered bitmap per visible page of a document so its canvas can repaint quickly while
 * scrolling and zooming. Paint runs on the UI thread: it matches the page buffers to the pages
 * that fit the canvas, marks stale any buffer whose scale, position or client size no longer fits,
 * and composes buffers, previews, borders, grid, annotations and interaction overlays into a back
 * buffer that is copied to the control. When any buffer is stale, a one-shot refresh timer runs
 * BufferPages on a timer thread under the draw lock and then asks the canvas to refresh, which
 * returns control to Paint. A document-level priority lock, with per-canvas priorities,
 * coordinates rendering with other work on the document. The back buffer is a GDI DIB section or a
 * DirectX surface depending on the render engine preference, and the shared static pens and
 * brushes are rebuilt whenever that preference changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.MarkupButtons;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Forms;
using DradeZa.Measurement;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Interop;
using Mirilix.Windows.PDF;
using Mirilix.Windows.PDF.PDFGraphicsWin;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Core.Utilities.Interop;
using PDFGraphicsGDIBuffered = DradeZa.PDFGraphicsWin.PDFGraphicsGDIBuffered;
using PDFBitmapGDI = DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI;

namespace Mirilix.Framework.View
{
	/// <summary>
	/// DrawBuffer is used to maintain a cache of a document's
	/// pages for faster panning operations in the Windows.Forms.Control
	/// scrolling event.
	/// </summary>
	public class DrawBuffer
	{
		internal delegate void NavBarHistoryHandler(DocumentContext pDocumentContext);

		/// <summary>
		/// Used to marshal the canvas's Refresh onto the UI thread from the refresh timer thread
		/// through BeginInvoke.
		/// </summary>
		internal delegate void RefreshHandler();

		/// <summary>
		/// Whether the EDT drawing mode is used; the script app reads and sets it.
		/// </summary>
		public static bool useEDT;

		/// <summary>
		/// Shared by every DrawBuffer and built by CreatePens from the back graphics. Dashed three
		/// on and two off, partly transparent, it outlines the primary (first) active annotation.
		/// </summary>
		public static IPDFPen PEN_SELECTION;

		/// <summary>
		/// Dashed grey outline for every selected annotation other than the primary one.
		/// </summary>
		protected static IPDFPen PEN_SELECTION_SECONDARY;

		/// <summary>
		/// Dotted one-on, one-off black pen for the rectangle drawn 3 pixels outside the focused
		/// annotation.
		/// </summary>
		internal static IPDFPen PEN_FOCUS;

		/// <summary>
		/// Outline stroked around every control point after it is filled.
		/// </summary>
		public static IPDFPen PEN_CONTROL_POINT_OUTLINE;

		/// <summary>
		/// Fill for handles of the primary annotation, of count annotations, and of linked measure
		/// annotations when the primary is itself a linked measure annotation.
		/// </summary>
		public static IPDFBrush BRUSH_CONTROL_POINT;

		/// <summary>
		/// Fill for handles of the other selected annotations.
		/// </summary>
		protected static IPDFBrush BRUSH_CONTROL_POINT_SECONDARY;

		/// <summary>
		/// Fill chosen for ordinary control points when the active document context reports the
		/// annotation as selected inside a group; it takes precedence over the primary fill.
		/// </summary>
		protected static IPDFBrush BRUSH_CONTROL_POINT_SELECTED_IN_GROUP;

		/// <summary>
		/// Fill for group control points and for control points of the GROUP type.
		/// </summary>
		public static IPDFBrush BRUSH_CONTROL_POINT_GROUP;

		/// <summary>
		/// Replaces every other fill when the annotation is locked, read-only or the document's
		/// permissions do not allow editing it.
		/// </summary>
		public static IPDFBrush BRUSH_CONTROL_POINT_READONLY;

		/// <summary>
		/// Opaque orange fill for rotation handles.
		/// </summary>
		protected static IPDFBrush BRUSH_CONTROL_POINT_ROTATION;

		/// <summary>
		/// Render engine the static pens were last built for. Starting at -1 makes the first
		/// CreatePens call that receives a graphics build them.
		/// </summary>
		private static int sRenderEngine = -1;

		/// <summary>
		/// When false, DrawAnnotations draws no focus rectangle around the focused annotation.
		/// </summary>
		internal static bool ShowFocusRectangle = true;

		/// <summary>
		/// Extra delay added to the refresh timer
		/// </summary>
		private int mRenderDelay;

		/// <summary>
		/// Priority for drawing
		/// </summary>
		private float mDrawPriority;

		/// <summary>
		/// Priority for buffering pages
		/// </summary>
		private float mBufferPriority;

		/// <summary>
		/// The document view
		/// </summary>
		private DocumentCanvas mDocumentCanvas;

		/// <summary>
		/// Document context
		/// </summary>
		private DocumentContext mDocumentContext;

		/// <summary>
		/// PDF Document
		/// </summary>
		private Document mDocument;

		/// <summary>
		/// Use sweeten
		/// </summary>
		private bool mUseSweetener;

		/// <summary>
		/// Continuous draw
		/// </summary>
		private bool mContinuousDraw;

		/// <summary>
		/// Render rate
		/// </summary>
		private int mRenderRate;

		/// <summary>
		/// Page buffers
		/// </summary>
		private Dictionary<Page, PageBuffer> mPageBuffers;

		/// <summary>
		/// Document offset paired with mLastActivePageIndex; when either differs from the context
		/// in Paint, every page buffer's offsets are recomputed. PageClick and BufferPages also set
		/// it.
		/// </summary>
		private BBPointF mLastOffset;

		/// <summary>
		/// Active page offset at the end of the last buffering pass whose last page render
		/// succeeded. Once the document offset moves away from it, Paint invalidates every buffer
		/// that holds only part of its page.
		/// </summary>
		private BBPointF mBufferedOffset;

		/// <summary>
		/// Starts at -1 so the first Paint always runs the offset update.
		/// </summary>
		private int mLastActivePageIndex;

		/// <summary>
		/// Client rectangle
		/// </summary>
		private BBRectangle mBufferedClientRectangle;

		/// <summary>
		/// Rotation the page bitmaps were rendered at; a different context rotation makes
		/// UpdatePageBuffers clear every image.
		/// </summary>
		private int mBufferedRotation;

		/// <summary>
		/// The refresh timer
		/// </summary>
		private System.Timers.Timer mRefreshTimer;

		/// <summary>
		/// The settling timer
		/// </summary>
		private System.Timers.Timer mSettlingTimer;

		/// <summary>
		/// Draw through the page buffers
		/// </summary>
		private bool mUsePageBuffers;

		/// <summary>
		/// Is in sweeten
		/// </summary>
		private bool mInSweeten;

		/// <summary>
		/// Sync draw lock
		/// </summary>
		private object mDrawLock;

		/// <summary>
		/// In GDI mode it is given the DIB section's pixel pointer; in DirectX mode Paint replaces
		/// it with the bitmap taken from the DirectX surface.
		/// </summary>
		private PDFBitmapGDI mBackBitmap;

		/// <summary>
		/// Graphics that composes the whole canvas, either over mBackBitmap or a DirectX buffered
		/// surface; CreatePens also builds the shared pens from it.
		/// </summary>
		private APDFGraphics mBackGraphics;

		/// <summary>
		/// Graphics used to render one page in BufferPages. In GDI mode it is created and disposed
		/// for each page; in DirectX mode it is kept and resized between pages.
		/// </summary>
		private APDFGraphics mPageGraphics;

		/// <summary>
		/// Handle of the 32-bit top-down DIB section; Paint selects it into the back buffer's
		/// device context before copying pixels to the control.
		/// </summary>
		private IntPtr mBackDIBSection;

		/// <summary>
		/// Progress id of the page render that may push partial images to the screen; -1 makes
		/// OnPageProgressDraw ignore every event.
		/// </summary>
		private int mProgressDrawID;

		/// <summary>
		/// Translation applied to the canvas graphics when a partial render bitmap is drawn onto
		/// it.
		/// </summary>
		private BBPointF mProgressOffset;

		/// <summary>
		/// GDI bitmap of the page being rendered, set only while page.Draw runs in BufferPages; it
		/// stays null in DirectX mode, so no partial images are drawn there.
		/// </summary>
		private Bitmap mProgressBitmap;

		/// <summary>
		/// Time of the last partial draw, used to throttle OnPageProgressDraw.
		/// </summary>
		private DateTime mLastProgressDraw;

		/// <summary>
		/// Counts priority aborts refused inside TryLockDraw.
		/// </summary>
		private int mAbortFailures;

		/// <summary>
		/// Counts pages BufferPages started to render.
		/// </summary>
		private int mPagesRendered;

		/// <summary>
		/// Counts page renders in BufferPages that did not finish.
		/// </summary>
		private int mPagesFailed;

		/// <summary>
		/// Counts calls of BufferPages that got past the null canvas check.
		/// </summary>
		private int mBufferPasses;

		/// <summary>
		/// Number of partial draws in the current page render; OnPageProgressDraw uses it to pick a
		/// longer wait after each one.
		/// </summary>
		private int mProgressDrawCount;

		/// <summary>
		/// Delegate for CompareMeasureDistance, created the first time a selection is drawn and
		/// reused for every sort after that.
		/// </summary>
		private static Comparison<Annotation> sMeasureDistanceComparison;

		/// <summary>
		/// Resets and creates common pens
		/// </summary>
		private static void CreatePens(APDFGraphics pG)
		{
			// Pens and brushes come from the graphics of the active engine, so they are rebuilt
			// only when a graphics is given and the engine preference differs from the one
			// recorded. A null graphics, such as when no back buffer could be made for a
			// zero-sized canvas, leaves the current objects and the recorded engine as they are.
			if (pG != null && sRenderEngine != (int)APreferences.Keg.RenderEngine)
			{
				// Recording the engine first makes later calls with the same engine return without
				// doing anything.
				sRenderEngine = (int)APreferences.Keg.RenderEngine;
				// Each old pen and brush is disposed and cleared before the new set is created, so
				// objects from the previous engine do not stay alive.
				if (PEN_SELECTION != null)
				{
					PEN_SELECTION.Dispose();
				}
				PEN_SELECTION = null;
				if (PEN_SELECTION_SECONDARY != null)
				{
					PEN_SELECTION_SECONDARY.Dispose();
				}
				PEN_SELECTION_SECONDARY = null;
				if (PEN_FOCUS != null)
				{
					PEN_FOCUS.Dispose();
				}
				PEN_FOCUS = null;
				if (PEN_CONTROL_POINT_OUTLINE != null)
				{
					PEN_CONTROL_POINT_OUTLINE.Dispose();
				}
				PEN_CONTROL_POINT_OUTLINE = null;
				if (BRUSH_CONTROL_POINT != null)
				{
					BRUSH_CONTROL_POINT.Dispose();
				}
				BRUSH_CONTROL_POINT = null;
				if (BRUSH_CONTROL_POINT_SECONDARY != null)
				{
					BRUSH_CONTROL_POINT_SECONDARY.Dispose();
				}
				BRUSH_CONTROL_POINT_SECONDARY = null;
				if (BRUSH_CONTROL_POINT_GROUP != null)
				{
					BRUSH_CONTROL_POINT_GROUP.Dispose();
				}
				BRUSH_CONTROL_POINT_GROUP = null;
				if (BRUSH_CONTROL_POINT_SELECTED_IN_GROUP != null)
				{
					BRUSH_CONTROL_POINT_SELECTED_IN_GROUP.Dispose();
				}
				BRUSH_CONTROL_POINT_SELECTED_IN_GROUP = null;
				if (BRUSH_CONTROL_POINT_READONLY != null)
				{
					BRUSH_CONTROL_POINT_READONLY.Dispose();
				}
				BRUSH_CONTROL_POINT_READONLY = null;
				if (BRUSH_CONTROL_POINT_ROTATION != null)
				{
					BRUSH_CONTROL_POINT_ROTATION.Dispose();
				}
				BRUSH_CONTROL_POINT_ROTATION = null;
				// Colors are given alpha first; an alpha of 192 out of 255 leaves selection
				// outlines and handles partly see-through over the page.
				PEN_SELECTION = pG.CreatePen(BBColor.FromArgb(192, 128, 128, 255), 1f);
				PEN_SELECTION_SECONDARY = pG.CreatePen(BBColor.FromArgb(192, 96, 96, 96), 1f);
				PEN_FOCUS = pG.CreatePen(BBColor.FromArgb(0, 0, 0), 1f);
				PEN_CONTROL_POINT_OUTLINE = pG.CreatePen(BBColor.FromArgb(192, 0, 0, 0), 1f);
				// Selection outlines use a dash of 3 on and 2 off; the focus pen below uses 1 on
				// and 1 off.
				PEN_SELECTION.SetDashPattern(new float[]
				{
					3f,
					2f
				});
				PEN_SELECTION_SECONDARY.SetDashPattern(new float[]
				{
					3f,
					2f
				});
				PEN_FOCUS.SetDashPattern(new float[]
				{
					1f,
					1f
				});
				BRUSH_CONTROL_POINT = pG.CreateBrush(BBColor.FromArgb(192, 230, 230, 0));
				BRUSH_CONTROL_POINT_SECONDARY = pG.CreateBrush(BBColor.FromArgb(192, 115, 200, 0));
				BRUSH_CONTROL_POINT_GROUP = pG.CreateBrush(BBColor.FromArgb(192, 0, 0, 255));
				BRUSH_CONTROL_POINT_SELECTED_IN_GROUP = pG.CreateBrush(BBColor.FromArgb(192, 130, 30, 150));
				BRUSH_CONTROL_POINT_READONLY = pG.CreateBrush(BBColor.FromArgb(192, 128, 128, 128));
				BRUSH_CONTROL_POINT_ROTATION = pG.CreateBrush(BBColor.BB_ORANGE);
			}
		}

		/// <summary>
		/// Creates a instance of the DrawBuffer for a document
		/// </summary>
		public DrawBuffer(DocumentCanvas pDocumentCanvas, bool pUseSweetener, bool pContinuousDraw, int pRenderRate)
		{
			// Offsetting by the canvas index gives every canvas of a document its own priority
			// level, and buffering sits 0.1 above drawing; for canvas index 1 that is 3 for
			// drawing and 3.1 for buffering.
			mDrawPriority = 2f + pDocumentCanvas.mCanvasIndex;
			mBufferPriority = 2.1f + pDocumentCanvas.mCanvasIndex;
			mDrawLock = new object();
			mPageBuffers = new Dictionary<Page, PageBuffer>();
			mUseSweetener = pUseSweetener;
			mContinuousDraw = pContinuousDraw;
			mRenderRate = pRenderRate;
			// -1 makes the first Paint recompute page offsets whatever the active page is.
			mLastActivePageIndex = -1;
			mBufferedClientRectangle = BBRectangle.Empty;
			mBufferedRotation = 0;
			mDocumentCanvas = pDocumentCanvas;
			mDocumentContext = pDocumentCanvas.DocumentContext;
			mDocument = mDocumentContext.Document;
			// Drawing starts through page buffers; Paint draws pages directly only after a
			// buffering pass finds rendering fast enough.
			mUsePageBuffers = true;
			mInSweeten = false;
			// The canvas field must already be set here, because CreateBackBuffer calls
			// SetDoubleBuffered and hooks Update3DControl on it.
			this.CreateBackBuffer(pDocumentCanvas.Width, pDocumentCanvas.Height);
			// One-shot refresh timer; StartRefreshTimer replaces its 20 ms interval each time it
			// starts it.
			mRefreshTimer = new System.Timers.Timer(20.0);
			mRefreshTimer.Enabled = false;
			mRefreshTimer.AutoReset = false;
			mRefreshTimer.Elapsed += this.OnRefreshTimerElapsed;
			// AutoReset keeps its default of true, so OnSettlingTimerElapsed disables the timer
			// itself to make it fire once per restart.
			this.mSettlingTimer = new System.Timers.Timer(250.0);
			this.mSettlingTimer.Enabled = false;
			this.mSettlingTimer.Elapsed += this.OnSettlingTimerElapsed;
			// Dispose removes these three subscriptions again.
			mDocument.OnAnnotationRefresh += this.InvalidateAnnotation;
			Redline.Core.Documents.OnProgressDraw += this.OnPageProgressDraw;
			Redline.Core.Documents.OnOptionalContentChanged += this.OnOptionalContentChanged;
			mProgressDrawID = -1;
			mProgressBitmap = null;
		}

		/// <summary>
		/// Create a new back buffer to draw into
		/// </summary>
		private void CreateBackBuffer(int pWidth, int pHeight)
		{
			// Preference 0 takes the GDI path and positive values the DirectX path. A buffer is
			// replaced only when there is none, it has the wrong type, it has no DIB, or the
			// request is larger than the current one; it never shrinks, so a smaller window keeps
			// drawing into the larger bitmap. A zero width or height skips allocation entirely.
			if (APreferences.Keg.RenderEngine == 0)
			{
				if ((mBackBitmap == null || !(mBackGraphics is PDFGraphicsGDIBuffered) || mBackDIBSection == IntPtr.Zero || pWidth > mBackBitmap.Width || pHeight > mBackBitmap.Height) && (pWidth != 0 && pHeight != 0))
				{
					// The GDI path turns the control's own double buffering off; the DirectX path
					// below turns it on.
					mDocumentCanvas.SetDoubleBuffered(false);
					if (mBackGraphics != null)
					{
						// The 3D update handler is unhooked before the old graphics is disposed,
						// and hooked again on the new one at the end.
						mBackGraphics.OnUpdate3DControl -= mDocumentCanvas.Update3DControl;
						mBackGraphics.Dispose();
						mBackGraphics = null;
					}
					if (mBackBitmap != null)
					{
						mBackBitmap.Dispose();
						mBackBitmap = null;
					}
					if (mBackDIBSection != IntPtr.Zero)
					{
						GDI32.DeleteObject(mBackDIBSection);
						mBackDIBSection = IntPtr.Zero;
					}
					GDI32.BITMAPINFO bitmapInfo = default(GDI32.BITMAPINFO);
					bitmapInfo.bmiheader.biSize = Marshal.SizeOf(typeof(GDI32.BITMAPINFOHEADER));
					bitmapInfo.bmiheader.biWidth = pWidth;
					// A negative height makes the DIB top-down, so its first row is the top scan
					// line, which matches the 4 × width stride given to PDFBitmapGDI below.
					bitmapInfo.bmiheader.biHeight = -pHeight;
					bitmapInfo.bmiheader.biPlanes = 1;
					bitmapInfo.bmiheader.biCompression = 0;
					// 32 bits per pixel with no compression; rows of 32-bit pixels are always
					// DWORD aligned, so the stride needs no padding.
					bitmapInfo.bmiheader.biBitCount = 32;
					IntPtr bits = IntPtr.Zero;
					// The memory device context is needed only for the CreateDIBSection call and
					// is deleted at once; the DIB section itself is kept until it is replaced or
					// disposed.
					IntPtr hdc = GDI32.CreateCompatibleDC(IntPtr.Zero);
					mBackDIBSection = GDI32.CreateDIBSection(hdc, ref bitmapInfo, 0u, out bits, IntPtr.Zero, 0u);
					GDI32.DeleteDC(hdc);
					// The bitmap is handed the DIB's pixel pointer in premultiplied ARGB format,
					// so mBackGraphics draws into the pixels that Paint copies from the DIB.
					this.mBackBitmap = new PDFBitmapGDI(pWidth, pHeight, 4 * pWidth, PDFPixelFormat.Format32bppPArgb, bits, null);
					this.mBackGraphics = APDFGraphics.FromImage(mBackBitmap, APDFGraphicsType.Normal);
					this.mBackGraphics.OnUpdate3DControl += mDocumentCanvas.Update3DControl;
				}
			}
			else if (APreferences.Keg.RenderEngine > 0)
			{
				// The DirectX surface is replaced or resized when the back graphics is not a
				// DirectX buffered one or the request is larger than its background rectangle.
				if (!(this.mBackGraphics is PDFGraphicsDXBuffered) || pWidth > this.mBackGraphics.BackgroundRectangle.Width || pHeight > this.mBackGraphics.BackgroundRectangle.Height)
				{
					if (pWidth != 0 && pHeight != 0)
					{
						mDocumentCanvas.SetDoubleBuffered(true);
						// Only a non-DirectX graphics is disposed; an existing DirectX one is
						// resized below instead.
						if (this.mBackGraphics != null && !(this.mBackGraphics is PDFGraphicsDXBuffered))
						{
							this.mBackGraphics.OnUpdate3DControl -= mDocumentCanvas.Update3DControl;
							this.mBackGraphics.Dispose();
							this.mBackGraphics = null;
						}
						// The GDI bitmap and DIB are released when switching to DirectX, so only
						// one kind of back buffer exists at a time.
						if (mBackBitmap != null)
						{
							mBackBitmap.Dispose();
							mBackBitmap = null;
						}
						if (mBackDIBSection != IntPtr.Zero)
						{
							GDI32.DeleteObject(mBackDIBSection);
							mBackDIBSection = IntPtr.Zero;
						}
						if (this.mBackGraphics is PDFGraphicsDXBuffered)
						{
							((this.mBackGraphics as PDFGraphicsDXBuffered) as PDFGraphicsDX).Resize(pWidth, pHeight);
						}
						else
						{
							this.mBackGraphics = PDFGraphicsDXBuffered.Create(APDFGraphicsType.Normal, pWidth, pHeight, Redline.BaseScaleX);
						}
						// If the DirectX surface could not be created, the preference is set to
						// GDI and the call repeats on the GDI path; the return skips CreatePens
						// here because the repeated call already ran it.
						if (this.mBackGraphics == null)
						{
							APreferences.Keg.RenderEngine = 0;
							this.CreateBackBuffer(pWidth, pHeight);
							return;
						}
						this.mBackGraphics.OnUpdate3DControl += mDocumentCanvas.Update3DControl;
					}
				}
			}
			// Runs on every call, but CreatePens rebuilds only when the render engine changed.
			CreatePens(this.mBackGraphics);
		}

		public void Dispose()
		{
			// The three constructor subscriptions are removed and both timers stopped before
			// waiting for the draw lock.
			mDocument.OnAnnotationRefresh -= this.InvalidateAnnotation;
			Redline.Core.Documents.OnProgressDraw -= this.OnPageProgressDraw;
			Redline.Core.Documents.OnOptionalContentChanged -= this.OnOptionalContentChanged;
			this.StopTimers();
			// Dispose forces the abort and waits with no try limit; if an abort is refused it waits
			// for the lock, so the Monitor.Exit in the finally below matches a lock this call holds.
			if (!this.TryLockDraw(-1, true))
			{
				Monitor.Enter(mDrawLock);
			}
			try
			{
				// Page buffers are disposed while the draw lock is held, so a buffering pass in
				// OnRefreshTimerElapsed is not using them at the same time; the null dictionary
				// makes BufferPages and OnOptionalContentChanged return early afterwards.
				if (mPageBuffers != null)
				{
					foreach (PageBuffer pageBuffer in mPageBuffers.Values)
					{
						pageBuffer.Dispose();
					}
					mPageBuffers.Clear();
					mPageBuffers = null;
				}
			}
			finally
			{
				Monitor.Exit(mDrawLock);
			}
			// The back graphics, page graphics, bitmap and DIB section are released only after the
			// lock has been given up.
			if (this.mBackGraphics != null)
			{
				this.mBackGraphics.OnUpdate3DControl -= mDocumentCanvas.Update3DControl;
				this.mBackGraphics.Dispose();
				this.mBackGraphics = null;
			}
			if (this.mPageGraphics != null)
			{
				this.mPageGraphics.Dispose();
				this.mPageGraphics = null;
			}
			if (mBackBitmap != null)
			{
				mBackBitmap.Dispose();
				mBackBitmap = null;
			}
			GDI32.DeleteObject(mBackDIBSection);
			mBackDIBSection = IntPtr.Zero;
			// The canvas reference is cleared too; BufferPages returns at once when it finds it
			// null.
			mDocumentContext = null;
			mDocumentCanvas = null;
			mDocument = null;
		}

		/// <summary>
		/// Stops the settling timer
		/// </summary>
		public void StopSettlingTimer()
		{
			this.mSettlingTimer.Enabled = false;
		}

		/// <summary>
		/// Stop all timers
		/// </summary>
		private void StopTimers()
		{
			// Paint calls this first, cancelling a pending refresh; Paint starts the refresh timer
			// again if buffers are still stale.
			mRefreshTimer.Enabled = false;
			this.mSettlingTimer.Enabled = false;
		}

		public bool PageClick(MouseEventArgs e)
		{
			// Hit-tests the click against the pages that fit the canvas, and the first page
			// containing it wins. If SetPage refuses that page, the search stops and false is
			// returned. On success the page index and offset are stored as the last seen ones, so
			// the next Paint does not recompute offsets for this change alone, and a view refresh
			// is requested.
			List<PageView> fitPages = mDocumentContext.GetFitPages(mDocumentCanvas.Height);
			BBPoint location = e.Location.ToBB();
			foreach (PageView pageView in fitPages)
			{
				if (pageView.DisplayRectangle.Contains(location))
				{
					if (!mDocumentContext.SetPage(pageView))
					{
						break;
					}
					mLastActivePageIndex = pageView.Page.Index;
					mLastOffset = pageView.Offset;
					Redline.Core.DoViewRefresh(mDocumentCanvas.DocumentView);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// On mode change discard buffer if not external
		/// </summary>
		private void OnOptionalContentChanged(Document pDocument, OCChangedModeEnum pMode)
		{
			// Content layer changes alter what pages show, so all bitmaps of this document are
			// cleared unless the mode reports no visual change; events for other documents are
			// ignored.
			if (pDocument == mDocument && mPageBuffers != null && pMode != OCChangedModeEnum.NoVisualChange)
			{
				foreach (PageBuffer pageBuffer in mPageBuffers.Values)
				{
					pageBuffer.ClearImage();
				}
			}
		}

		/// <summary>
		/// Delete any buffers that go off the page and any
		/// buffers that go off the visible area
		/// </summary>
		private void UpdatePageBuffers(List<PageView> pPages)
		{
			// A rotation change, or drawing without buffers, clears every image while keeping the
			// buffer entries.
			if (mBufferedRotation != mDocumentContext.Rotation || !mUsePageBuffers)
			{
				foreach (PageBuffer pageBuffer in mPageBuffers.Values)
				{
					pageBuffer.ClearImage();
				}
				mBufferedRotation = mDocumentContext.Rotation;
			}
			// Each newly fitted page gets a buffer, and its page-visible notification is posted to
			// the canvas's UI thread through BeginInvoke.
			List<Page> visiblePages = new List<Page>();
			foreach (PageView pageView in pPages)
			{
				Page page = pageView.Page;
				visiblePages.Add(page);
				if (!mPageBuffers.ContainsKey(page))
				{
					mPageBuffers.Add(page, new PageBuffer(page));
					mDocumentCanvas.BeginInvoke(new HandlerPage(Redline.Core.Documents.DoPageVisible), page);
				}
			}
			// Leaving pages are gathered in a separate list because the dictionary cannot be
			// changed while its keys are enumerated. With pages 3, 4 and 5 buffered and pages 4, 5
			// and 6 fitted, page 6 is added with a visible notification and page 3 is disposed,
			// removed and reported not visible.
			List<Page> removedPages = new List<Page>();
			foreach (Page key in mPageBuffers.Keys)
			{
				if (!visiblePages.Contains(key))
				{
					PageBuffer pageBuffer = mPageBuffers[key];
					removedPages.Add(key);
					pageBuffer.Dispose();
					pageBuffer = null;
				}
			}
			if (removedPages.Count > 0)
			{
				// A non-forced abort at this canvas's draw priority is requested before any
				// removed page's entry is dropped.
				mDocument.PriorityLockAbort(mDrawPriority, false);
				foreach (Page removedPage in removedPages)
				{
					mPageBuffers.Remove(removedPage);
					mDocumentCanvas.BeginInvoke(new HandlerPage(Redline.Core.Documents.DoPageNotVisible), removedPage);
				}
			}
		}

		/// <summary>
		/// Internal call to reset the DrawBuffer after some major
		/// event in the application (like resizing the main window)
		/// </summary>
		internal void Reset()
		{
			// Swaps in an empty dictionary; the next Paint creates a buffer for every fitted page
			// and raises a page-visible notification for each.
			mPageBuffers = new Dictionary<Page, PageBuffer>();
		}

		/// <summary>
		/// Tries to take the draw lock, aborting other drawing while waiting
		/// </summary>
		internal bool TryLockDraw(int pTries, bool pForce)
		{
			// Returns true only while holding the draw lock, and the caller must release it; false
			// means the lock is not held. Each failed attempt asks the document to abort drawing
			// at this canvas's draw priority and sleeps 1 ms. A refused abort ends the wait at
			// once. With 2 tries there are at most two failed attempts: the count goes from 2 to
			// 1, then 0, and false is returned. A count of -1 never runs out.
			bool aborted = true;
			while (!Monitor.TryEnter(mDrawLock))
			{
				aborted = mDocument.PriorityLockAbort(mDrawPriority, pForce);
				if (!aborted)
				{
					mAbortFailures++;
				}
				System.Threading.Thread.Sleep(1);
				if ((pTries > -1 && (pTries = pTries - 1) == 0) || !aborted)
				{
					return false;
				}
			}
			if (!aborted)
			{
				Monitor.Exit(mDrawLock);
			}
			return aborted;
		}

		internal void Paint(PaintEventArgs pPaintEventArg)
		{
			// The global refresh timer and both local timers are stopped, and the buffers are
			// matched to the fitted pages, before the lock is tried with two non-forced attempts.
			// Paint goes on without the lock, but then draws no annotations and starts no refresh.
			Redline.Core.StopRefreshTimer(false);
			List<PageView> pages = null;
			bool locked = false;
			bool priorityLocked = false;
			this.StopTimers();
			pages = mDocumentContext.GetFitPages(mDocumentCanvas.Height);
			this.UpdatePageBuffers(pages);
			locked = this.TryLockDraw(2, false);
			try
			{
				Page activePage = mDocumentContext.ActivePage;
				BBRectangle rect = pPaintEventArg.ClipRectangle.ToBB();
				BBRectangle visibleRectangle = mDocumentCanvas.GetClientBBRectangle();
				// Document bounds in screen pixels are the offset plus document size × base scale
				// × zoom. When they do not cover the whole client area, the background color fills
				// the canvas and pages get white fills and borders. For example, with an offset of
				// (-100, 0), a document 612 wide at scale 1 and an 800 × 600 client, the
				// background shows.
				BBRectangle documentRectangle = new BBRectangle((int)mDocumentContext.Offset.X, (int)mDocumentContext.Offset.Y, (int)((float)mDocumentContext.Width * Redline.BaseScaleX * mDocumentContext.Scale), (int)((float)mDocumentContext.Height * Redline.BaseScaleY * mDocumentContext.Scale));
				bool showBackground = !documentRectangle.Contains(visibleRectangle);
				bool needsBuffering = false;
				// Passed to StartRefreshTimer as the base delay in milliseconds.
				int pIndent = 20;
				int width = mDocumentCanvas.Width;
				int height = mDocumentCanvas.Height;
				// Ensures the back buffer is at least the canvas size before drawing; this may
				// also switch the render engine to GDI.
				this.CreateBackBuffer(width, height);
				if (mBackGraphics is PDFGraphicsDX)
				{
					(mBackGraphics as PDFGraphicsDX).BeginDraw();
				}
				// Drawing is clipped to the rectangle the paint event invalidated.
				mBackGraphics.InitializeClip((BBRectangleF)rect);
				if (showBackground)
				{
					PDFSmoothingMode smoothingMode = mBackGraphics.SmoothingMode;
					mBackGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
					IPDFBrush backgroundBrush = mBackGraphics.CreateBrush(ColorUtil.BB_COLOR_TABLE.DocumentBackground.ToBBColor());
					mBackGraphics.FillRectangle(backgroundBrush, 0f, 0f, width, height);
					backgroundBrush.Dispose();
					mBackGraphics.SmoothingMode = smoothingMode;
				}
				else
				{
					mBackGraphics.Clear(BBColor.White);
				}
				bool drawnDirect;
				// Direct drawing is used when buffers are off. If it fails, because the priority
				// lock was not taken or a page did not finish, the same paint falls back to
				// buffers.
				if (!mUsePageBuffers)
				{
					drawnDirect = this.DrawPagesDirect(mBackGraphics, pages);
					if (!drawnDirect)
					{
						mUsePageBuffers = true;
					}
				}
				if (mUsePageBuffers)
				{
					// A visible page whose buffer holds no image is marked for rendering.
					foreach (PageView pageView in pages)
					{
						PageBuffer pageBuffer = mPageBuffers[pageView.Page];
						if (pageView.CheckVisable(visibleRectangle) && !pageBuffer.IsBuffered)
						{
							pageBuffer.Invalidate();
							needsBuffering = true;
						}
					}
					// When the client size differs from the one recorded at the last stored
					// bitmap, every buffer is invalidated.
					if (mBufferedClientRectangle != mDocumentCanvas.ClientRectangle.ToBB())
					{
						needsBuffering = true;
						foreach (PageBuffer pageBuffer in mPageBuffers.Values)
						{
							pageBuffer.Invalidate();
						}
					}
					// After a zoom, each visible buffer rendered at another scale is invalidated;
					// until it is rendered again its old bitmap is drawn stretched by the scale
					// ratio.
					foreach (PageView pageView in pages)
					{
						if (pageView.Visable)
						{
							PageBuffer pageBuffer = mPageBuffers[pageView.Page];
							if (!(mDocumentContext.Scale != pageBuffer.BufferScale))
							{
								continue;
							}
							pageBuffer.Invalidate();
							needsBuffering = true;
						}
					}
					// Moving the view or changing the active page repositions every bitmap. The
					// ratio of current scale to buffered scale stretches old bitmaps; a buffer
					// made at 1.0 shown at 1.5 is drawn at 1.5 times size.
					if (mDocumentContext.Offset != mLastOffset || mLastActivePageIndex != mDocumentContext.ActivePageIndex)
					{
						foreach (PageView pageView in pages)
						{
							PageBuffer pageBuffer = mPageBuffers[pageView.Page];
							pageBuffer.UpdateOffsets(pageView, mDocumentContext.Scale / pageBuffer.BufferScale, (BBRectangleF)visibleRectangle);
						}
						mLastOffset = mDocumentContext.Offset;
						mLastActivePageIndex = mDocumentContext.ActivePageIndex;
					}
					// After scrolling away from where the last pass finished, buffers holding only
					// part of their page are invalidated, while full-page buffers are reused as
					// they are.
					if (mDocumentContext.Offset != mBufferedOffset)
					{
						foreach (PageView pageView in pages)
						{
							PageBuffer pageBuffer = mPageBuffers[pageView.Page];
							if (!pageBuffer.Full)
							{
								needsBuffering = true;
								pageBuffer.Invalidate();
							}
						}
					}
					IPDFBrush pageBrush = mBackGraphics.CreateBrush(PDFColors.White);
					foreach (PageView pageView in pages)
					{
						Page page = pageView.Page;
						BBPointF offset = pageView.Offset;
						// With the sweetener on, a cached preview image is drawn as the page's
						// first layer; otherwise a white page fill is drawn only when the
						// background is showing.
						if (page.HasCachedImage(PageCachedImageType.DocumentPrewview) && mUseSweetener)
						{
							page.DrawCachedImage(mBackGraphics, offset, (float)mDocumentContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX, pHighQuality: false, PageCachedImageType.DocumentPrewview);
						}
						else if (showBackground)
						{
							mBackGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
							mBackGraphics.FillRectangle(pageBrush, offset.X, offset.Y, mDocumentContext.GetScaledTrueWidth(page), mDocumentContext.GetScaledTrueHeight(page));
						}
					}
					pageBrush.Dispose();
				}
				List<Page> pageList = new List<Page>();
				foreach (PageView pageView in pages)
				{
					pageList.Add(pageView.Page);
				}
				// The priority lock over all fitted pages must be held together with the draw lock
				// before any annotations are drawn.
				priorityLocked = mDocument.PriorityLockEnter(mDrawPriority, pageList, false);
				foreach (PageView pageView in pages)
				{
					Page page = pageView.Page;
					PageBuffer pageBuffer = mPageBuffers[page];
					if (pageBuffer != null)
					{
						// The buffered bitmap covers the preview only when the preview was cached
						// at a lower scale than the buffer, or when the sweetener is off. The
						// zoomed-in flag is set for canvases wider than 2000 or taller than 1400
						// pixels.
						if (page.GetCachedImageScale(PageCachedImageType.DocumentPrewview) < pageBuffer.BufferScale || !mUseSweetener)
						{
							bool pIsZoomedIn = width > 2000 || height > 1400;
							pageBuffer.DrawBuffer(mBackGraphics, mDocumentContext.Scale / pageBuffer.BufferScale, rect, pIsZoomedIn);
						}
					}
					float pageWidth = mDocumentContext.GetScaledTrueWidth(page);
					float pageHeight = mDocumentContext.GetScaledTrueHeight(page);
					if (showBackground)
					{
						// The active page gets a black border and others dark grey. The half-pixel
						// shift and 1-pixel growth place the anti-aliased line just outside the
						// page area.
						IPDFPen borderPen = mBackGraphics.CreatePen((page == activePage) ? PDFColors.Black : PDFColors.DarkGray);
						PDFSmoothingMode smoothingMode = mBackGraphics.SmoothingMode;
						mBackGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
						mBackGraphics.DrawRectangle(borderPen, pageView.Offset.X - 0.5f, pageView.Offset.Y - 0.5f, pageWidth + 1f, pageHeight + 1f);
						mBackGraphics.SmoothingMode = smoothingMode;
						borderPen.Dispose();
					}
					if (priorityLocked && locked)
					{
						this.DrawAnnotations(mBackGraphics, pageView, pageView.ConvertToPDF(mDocumentContext, (BBRectangleF)rect));
					}
					// The rest of the loop draws the grid of dots when the grid preference is on.
					if (!APreferences.Keg.ShowGrid)
					{
						continue;
					}
					float left = pageView.Offset.X;
					float top = pageView.Offset.Y;
					float right = left + pageWidth;
					float bottom = top + pageHeight;
					int rotation = mDocumentContext.Rotation % 360;
					float gridPageWidth;
					float gridPageHeight;
					// At 90 or 270 degrees the page's width and height swap, so grid columns
					// follow the displayed width.
					if (rotation == 90 || rotation == 270)
					{
						gridPageWidth = pageView.Page.Height;
						gridPageHeight = pageView.Page.Width;
					}
					else
					{
						gridPageWidth = pageView.Page.Width;
						gridPageHeight = pageView.Page.Height;
					}
					float gridSpacingInPoints = Redline.Core.UnitsManager.GridSpacingInPoints;
					// Spacing in screen pixels is the displayed width divided by the number of
					// grid cells across, and rows reuse the same spacing. For a 612-point page
					// drawn 612 pixels wide with 72-point spacing, columns is 8.5, spacing is 72,
					// and remainderX is 612 - 8 × 72 = 36.
					float columns = gridPageWidth / gridSpacingInPoints;
					float rows = gridPageHeight / gridSpacingInPoints;
					float spacing = pageWidth / columns;
					float remainderX = pageWidth - (float)(int)columns * spacing;
					float remainderY = pageHeight - (float)(int)rows * spacing;
					// For rotated views the starting point shifts by the leftover part of a cell,
					// so the lattice lines up with the right or bottom edge instead of the left or
					// top.
					switch (rotation)
					{
					case 90:
						left += remainderX;
						break;
					case 180:
						left += remainderX;
						top += remainderY;
						break;
					case 270:
						top += remainderY;
						break;
					}
					// Spacing doubles until it reaches at least 16 pixels, so 5 becomes 10 and
					// then 20. The remainders were computed before this step.
					while (spacing < 16f)
					{
						spacing *= 2f;
					}
					// Only lattice points inside the clip grown by one pixel are added. Each is a
					// 2 × 2 square centred on the point, and all of them are filled with one path
					// fill.
					int clipLeft = rect.X - 1;
					int clipTop = rect.Y - 1;
					int clipRight = rect.Right + 1;
					int clipBottom = rect.Bottom + 1;
					BBRectangleF dot = new BBRectangleF(0f, 0f, 2f, 2f);
					IPDFGraphicsPath gridPath = mBackGraphics.CreateGraphicsPath();
					for (float x = left; x < right; x += spacing)
					{
						for (float y = top; y < bottom; y += spacing)
						{
							if (x > (float)clipLeft && y > (float)clipTop && x < (float)clipRight && y < (float)clipBottom)
							{
								dot.X = x - 1f;
								dot.Y = y - 1f;
								gridPath.AddRectangle(dot);
							}
						}
					}
					IPDFBrush gridBrush = mBackGraphics.CreateBrush(PDFColors.Black);
					mBackGraphics.FillPath(gridBrush, gridPath);
					gridBrush.Dispose();
					gridPath.Dispose();
				}
				// Popups and the current input interaction are painted on top of pages and
				// annotations.
				Redline.Core.InputManager.PopupHandler.Draw(mDocumentCanvas, (BBRectangleF)rect, mBackGraphics, mDocumentContext.ActivePage);
				this.PaintInteraction(mBackGraphics);
				// In DirectX mode the drawing is ended, the resulting bitmap is fetched, and the
				// whole visible rectangle is drawn to the control.
				if (mBackGraphics is PDFGraphicsDX)
				{
					(mBackGraphics as PDFGraphicsDX).EndDraw();
					mBackBitmap = (mBackGraphics as PDFGraphicsDXBuffered).GetPDFBitmap();
					pPaintEventArg.Graphics.DrawImageUnscaled(mBackBitmap.Bitmap, visibleRectangle.ToGDI());
				}
				else
				{
					// In GDI mode only the invalidated rectangle is copied from the DIB to the
					// control. The previous object is selected back into the back device context
					// before both device contexts are released.
					IntPtr hdc = pPaintEventArg.Graphics.GetHdc();
					IntPtr backHdc = (mBackGraphics.RawGraphics as System.Drawing.Graphics).GetHdc();
					IntPtr hObject = GDI32.SelectObject(backHdc, mBackDIBSection);
					GDI32.BitBlt(hdc, rect.X, rect.Y, rect.Width, rect.Height, backHdc, rect.X, rect.Y, 13369376);
					GDI32.SelectObject(backHdc, hObject);
					(mBackGraphics.RawGraphics as System.Drawing.Graphics).ReleaseHdc(backHdc);
					pPaintEventArg.Graphics.ReleaseHdc(hdc);
				}
				// Only with the draw lock held: stale buffers start this canvas's refresh timer at
				// 20 ms plus the render delay, and otherwise the global refresh timer start is
				// posted to the UI thread.
				if (locked)
				{
					if (needsBuffering)
					{
						this.StartRefreshTimer(pages, pIndent);
					}
					else if (mDocumentCanvas != null)
					{
						mDocumentCanvas.BeginInvoke(new HandlerBool(Redline.Core.StartRefreshTimer), false);
					}
				}
				// Restarted on every paint, so the settled notice comes 250 ms after the last
				// paint.
				this.RestartSettlingTimer();
			}
			finally
			{
				// Releases only the locks this call actually took.
				if (locked)
				{
					Monitor.Exit(mDrawLock);
				}
				if (priorityLocked)
				{
					mDocument.PriorityLockExit(mDrawPriority);
				}
			}
			// Viewed pages are updated after both locks are released.
			if (pages != null)
			{
				Redline.Core.PageManager.UpdateViewedPages(mDocumentContext.DocumentView, pages);
			}
		}

		private void InvalidateAnnotation(Annotation pAnnotation)
		{
			// Padding by the handle radius plus 2 repaints handles that stick out past the
			// annotation's bounds.
			int pPad = ControlPoint.CONTROL_POINT_DISPLAY_RADIUS + 2;
			BBRectangleF pRectangle = GetAnnotationScreenRectangle(pAnnotation);
			pRectangle.Inflate(pPad, pPad);
			Region region = new Region(pRectangle.ToGDI());
			// An open popup, whether it is the annotation itself or a markup's popup, makes the
			// region infinite, which repaints the whole canvas.
			if (pAnnotation is AnnotationPopup && (pAnnotation as AnnotationPopup).Open)
			{
				region.MakeInfinite();
			}
			// Zoom times base scale converts a control point's PDF coordinates before PDFToScreen.
			float scale = mDocumentContext.Scale * Redline.BaseScaleY;
			if (pAnnotation is AnnotationMarkup annotationMarkup)
			{
				if (annotationMarkup.Popup != null && annotationMarkup.Popup.Open)
				{
					region.MakeInfinite();
				}
				else
				{
					ControlPoint controlPoint = null;
					BBPointF joinPoint = BBPointF.Empty;
					// A grouped parent uses the group's rotation handle and join point instead of
					// its own.
					if (annotationMarkup.IsGroupedParent)
					{
						controlPoint = annotationMarkup.ControlPointRotationGroup;
						joinPoint = annotationMarkup.RotationBoxJoinPointGroup;
					}
					else
					{
						controlPoint = annotationMarkup.ControlPointRotation;
						joinPoint = annotationMarkup.RotationBoxJoinPoint;
					}
					// The region also covers a thin band along the line from the join point to the
					// rotation handle, plus the padded handle itself, so the line and handle are
					// erased when they move.
					if (controlPoint != null)
					{
						joinPoint = mDocumentCanvas.PDFToScreen(joinPoint);
						BBPointF handlePoint = mDocumentCanvas.PDFToScreen(controlPoint.GetScaledPointF(scale, scale));
						Region selectableRegionFromLine = WinGraphicUtil.GetSelectableRegionFromLine(joinPoint, handlePoint, 1f, 1f);
						System.Drawing.RectangleF handleRectangle = new System.Drawing.RectangleF(handlePoint.X, handlePoint.Y, 0f, 0f);
						handleRectangle.Inflate(pPad, pPad);
						selectableRegionFromLine.Union(handleRectangle);
						region.Union(selectableRegionFromLine);
						selectableRegionFromLine.Dispose();
					}
				}
			}
			// Invoke runs the invalidation on the UI thread and waits for it, so the region is
			// disposed only after it has been used.
			if (mDocumentCanvas.InvokeRequired)
			{
				mDocumentCanvas.Invoke(new DocumentCanvas.InvalidateHandler(mDocumentCanvas.Invalidate), region);
			}
			else
			{
				mDocumentCanvas.Invalidate(region);
			}
			region.Dispose();
		}

		internal bool IsMarkupVisible(AnnotationMarkup pMarkup)
		{
			// A filtered markup counts as invisible only when the dim fraction preference is zero;
			// a hidden markup is always invisible.
			if (pMarkup.Filtered && BBMath.IsZero(APreferences.Keg.MarkupDimFraction))
			{
				return false;
			}
			if (pMarkup.Hidden)
			{
				return false;
			}
			return true;
		}

		internal BBRectangleF GetAnnotationScreenRectangle(Annotation pAnnotation)
		{
			if (pAnnotation is AnnotationMarkup annotationMarkup)
			{
				// A grouped child is measured by its group parent, so the rectangle covers the
				// whole group.
				if (annotationMarkup.IsGroupedChild)
				{
					annotationMarkup = (annotationMarkup.GroupParent as AnnotationMarkup);
				}
				// For markups, the bounding box of the display path is converted to screen; any
				// other annotation uses its rectangle.
				BBPointF[] displayPath = mDocumentContext.GetAnnotationDisplayPath(annotationMarkup);
				BBRectangleF pRect = GraphicUtil.FindBoundingBoxPoints(displayPath);
				return mDocumentCanvas.PDFToScreen(pRect);
			}
			return mDocumentCanvas.PDFToScreen(mDocumentContext.GetAnnotationRect(pAnnotation));
		}

		/// <summary>
		/// Draws the annotations, selections and control points of a page
		/// </summary>
		private void DrawAnnotations(APDFGraphics pG, PageView pPageInfo, BBRectangleF pClipRect)
		{
			// Viewports are drawn only on the active page, only when the current interaction asks
			// for them, and only for rectilinear measures.
			int progressID = mDocumentCanvas.ProgressID;
			Page page = pPageInfo.Page;
			if (page == mDocumentContext.ActivePage)
			{
				AInteraction currentInteraction = Redline.Core.InputManager.CurrentInteraction;
				if (currentInteraction.DrawViewportsInDrawBuffer)
				{
					foreach (ViewPort viewPort in page.ViewPorts)
					{
						if (viewPort.Measure.MeasureType == Measure.MeasureTypeEnu.Rectlinear)
						{
							this.DrawViewPort(pG, viewPort);
						}
					}
				}
			}
			// The page offset is applied so the page draws its annotations in page coordinates;
			// transform and clip are reset afterwards because buttons and selection drawing use
			// screen coordinates.
			pG.TranslateTransform(pPageInfo.Offset.X, pPageInfo.Offset.Y);
			float scale = Redline.BaseScaleY * mDocumentContext.Scale;
			int pRotate = mDocumentContext.Rotation % 360;
			bool drawSpaces = Redline.Core.InputManager.CurrentInteraction.DrawSpacesInDrawBuffer;
			page.DrawAnnotationsAndTextSelection(pG, pClipRect, progressID, pRotate, scale, Redline.BaseScaleX, drawSpaces);
			pG.ResetTransform();
			pG.ResetClip();
			MarkupButtonManager.DrawButtons(mDocumentCanvas, page, pG);
			bool canComment = page.Document.DocSecurityFlags.CanComment;
			Annotation focusedAnnotation = mDocumentContext.FocusedAnnotation;
			// A focused annotation gets only the focus rectangle, and selection outlines and
			// handles are skipped. The rectangle is not drawn when either side is 14400 or more.
			if (focusedAnnotation != null)
			{
				if (ShowFocusRectangle)
				{
					BBRectangleF annotationRect = mDocumentContext.GetAnnotationRect(focusedAnnotation);
					if (annotationRect.Width < 14400f && annotationRect.Height < 14400f)
					{
						PDFSmoothingMode smoothingMode = pG.SmoothingMode;
						pG.SmoothingMode = PDFSmoothingMode.AntiAlias;
						BBRectangleF pRectangle = mDocumentCanvas.PDFToScreen(annotationRect);
						pRectangle.Inflate(3f, 3f);
						pG.DrawRectangle(PEN_FOCUS, pRectangle);
						pG.SmoothingMode = smoothingMode;
					}
				}
			}
			else
			{
				if (!Redline.Core.InputManager.CurrentInteraction.DrawAnnotationSelection)
				{
					return;
				}
				if (mDocumentContext.ActiveAnnotations.Count == 0)
				{
					return;
				}
				// The primary annotation is the first active one. It counts as a linked measure
				// when it is a distance free text or a polygon with a Cloud9Friend.
				bool primaryIsMeasureLinked = false;
				Annotation primary = mDocumentContext.ActiveAnnotations[0];
				primaryIsMeasureLinked |= (primary is AnnotationFreeText && (primary as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.MEASURE_DISTANCE);
				primaryIsMeasureLinked |= (primary is AnnotationPolygon && (primary as AnnotationPolygon).Cloud9Friend != null);
				// A sorted copy puts distance annotations last, and the reverse loop draws them
				// first, so the rest are drawn on top. For example, poly, distance, rect sorts to
				// the two others followed by distance; List.Sort is not stable, so the order among
				// equal items is not fixed.
				List<Annotation> list = new List<Annotation>(mDocumentContext.ActiveAnnotations);
				if (sMeasureDistanceComparison == null)
				{
					sMeasureDistanceComparison = CompareMeasureDistance;
				}
				list.Sort(sMeasureDistanceComparison);
				for (int index = list.Count - 1; index >= 0; index--)
				{
					Annotation annotation = list[index];
					if (annotation == null || annotation.Hidden || annotation.NoView)
					{
						continue;
					}
					IPDFGraphicsPath selectionPath = pG.CreateGraphicsPath();
					bool isGrouped = false;
					bool isGroupParent = false;
					// Count annotations and linked measure annotations always show their own
					// handles, even inside a group.
					bool showIndividual = Redline.Core.InputManager.ShowIndividualGroupedMarkups(mDocumentContext);
					bool isCount = annotation is AnnotationMeasureCount;
					bool isMeasureDistance = annotation is AnnotationFreeText && (annotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.MEASURE_DISTANCE;
					bool isCloud9 = annotation is AnnotationPolygon && (annotation as AnnotationPolygon).Cloud9Friend != null;
					bool isMeasureLinked = isMeasureDistance || isCloud9;
					if (isCount || isMeasureLinked)
					{
						showIndividual = true;
					}
					// Markups and other types need comment permission, hyperlinks need edit
					// permission, and widgets need form-field permission. Signature widgets are
					// never editable once signed, and otherwise need signature-field permission.
					bool canEdit = canComment;
					if (annotation is AnnotationMarkup)
					{
						AnnotationMarkup annotationMarkup = annotation as AnnotationMarkup;
						isGrouped = annotationMarkup.IsGrouped;
						isGroupParent = annotationMarkup.IsGroupedParent;
					}
					else if (annotation is AnnotationHyperlink)
					{
						canEdit = page.Document.DocSecurityFlags.CanEdit;
					}
					else if (annotation is AnnotationWidget)
					{
						canEdit = page.Document.DocSecurityFlags.CanAddFormFields;
						AcroFormFieldSignature signatureField = (annotation as AnnotationWidget).FormField as AcroFormFieldSignature;
						if (signatureField != null)
						{
							if (signatureField.Signature != null)
							{
								canEdit = false;
							}
							else
							{
								canEdit = page.Document.DocSecurityFlags.CanAddSignatureFields;
							}
						}
					}
					// Group handles show on a group parent when individual handles are off. Own
					// handles show on ungrouped annotations, or on any annotation when individual
					// handles are on. A grouped child with individual handles off gets neither an
					// outline nor handles.
					bool drawGroupPoints = isGroupParent && !showIndividual;
					bool drawPoints = showIndividual || !isGrouped;
					bool isReadOnly = annotation.Locked || annotation.ReadOnly || !canEdit;
					// A markup's outline is its display path in screen space, closed. Other
					// annotations use their rectangle unless a side is 14400 or more.
					if (drawPoints || isGroupParent)
					{
						if (annotation is AnnotationMarkup)
						{
							BBPointF[] displayPath = mDocumentContext.GetAnnotationDisplayPath(annotation as AnnotationMarkup);
							for (int i = 0; i < displayPath.Length; i++)
							{
								displayPath[i] = mDocumentCanvas.PDFToScreen(displayPath[i]);
							}
							selectionPath.AddLines(displayPath);
							selectionPath.CloseFigure();
						}
						else
						{
							BBRectangleF annotationRect = mDocumentContext.GetAnnotationRect(annotation);
							if (annotationRect.Width < 14400f && annotationRect.Height < 14400f)
							{
								selectionPath.AddRectangle(mDocumentCanvas.PDFToScreen(annotationRect));
							}
						}
					}
					IPDFPen selectionPen = (annotation == primary) ? PEN_SELECTION : PEN_SELECTION_SECONDARY;
					// Cloud9 polygons and count annotations get no outline stroke.
					if (!isCloud9 && !isCount)
					{
						if (drawPoints || isGroupParent)
						{
							pG.DrawPath(selectionPen, selectionPath);
						}
					}
					selectionPath.Dispose();
					selectionPath = null;
					// Handles are drawn only on the page the annotation belongs to; on other pages
					// only its outline is drawn.
					if (annotation.Page.Index != page.Index)
					{
						continue;
					}
					if (drawPoints)
					{
						// A cloudy polygon's shape is redrawn with the selection pen, using
						// ToScreen to convert its points.
						if (annotation is AnnotationPolygon)
						{
							AnnotationPolygon annotationPolygon = annotation as AnnotationPolygon;
							if (annotationPolygon.IsCloudy)
							{
								annotationPolygon.DrawShape(pG, selectionPen, ToScreen);
							}
						}
					}
					// Group handles are filled with the group or read-only brush. A rotation
					// handle also gets a line to the group join point and the rotation or
					// read-only fill.
					if (annotation.ControlPointsGroup != null && (drawGroupPoints || isMeasureDistance))
					{
						foreach (ControlPoint groupPoint in annotation.ControlPointsGroup)
						{
							BBPointF point = mDocumentCanvas.PDFToScreen(groupPoint.GetScaledPointF(scale, scale));
							BBRectangleF pointRectangle = new BBRectangleF(point.X - (float)ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, point.Y - (float)ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2);
							ControlPoint.TypeEnum ballType = groupPoint.BallType;
							if (ballType != ControlPoint.TypeEnum.Rotation)
							{
								pG.FillEllipse(isReadOnly ? BRUSH_CONTROL_POINT_READONLY : BRUSH_CONTROL_POINT_GROUP, pointRectangle);
							}
							else
							{
								if (annotation is AnnotationMarkup groupMarkup)
								{
									BBPointF joinPoint = mDocumentCanvas.PDFToScreen(groupMarkup.RotationBoxJoinPointGroup);
									pG.DrawLine(selectionPen, point, joinPoint);
								}
								pG.FillEllipse(isReadOnly ? BRUSH_CONTROL_POINT_READONLY : BRUSH_CONTROL_POINT_ROTATION, pointRectangle);
							}
							pG.DrawEllipse(PEN_CONTROL_POINT_OUTLINE, pointRectangle);
						}
					}
					// Handlebar points are drawn in reverse order. Each gets a line to its
					// reference point before its fill, so the line sits under the handle.
					if (drawPoints && annotation.ControlPointsHandlebar != null)
					{
						for (int handleIndex = annotation.ControlPointsHandlebar.Count - 1; handleIndex >= 0; handleIndex--)
						{
							ControlPointHandleBar controlPointHandleBar = annotation.ControlPointsHandlebar[handleIndex];
							BBPointF point = mDocumentCanvas.PDFToScreen(controlPointHandleBar.GetScaledPointF(scale, scale));
							BBRectangleF pointRectangle = new BBRectangleF(point.X - (float)ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, point.Y - (float)ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2);
							IPDFBrush pBrush;
							if (isReadOnly)
							{
								pBrush = BRUSH_CONTROL_POINT_READONLY;
							}
							else if (annotation == primary || isCount || (primaryIsMeasureLinked && isMeasureLinked))
							{
								pBrush = BRUSH_CONTROL_POINT;
							}
							else
							{
								pBrush = BRUSH_CONTROL_POINT_SECONDARY;
							}
							BBPointF referencePoint = mDocumentCanvas.PDFToScreen(controlPointHandleBar.Reference.GetScaledPointF(scale, scale));
							pG.DrawLine(selectionPen, point, referencePoint);
							pG.FillEllipse(pBrush, pointRectangle);
							pG.DrawEllipse(PEN_CONTROL_POINT_OUTLINE, pointRectangle);
						}
					}
					// Points are drawn in reverse, so the first point ends up on top. Normal
					// points are circles; other default types become squares shrunk by 1 pixel. A
					// point selected in a group beats the primary fill, and the read-only brush
					// overrides everything chosen here.
					if (drawPoints && annotation.ControlPoints != null)
					{
						for (int pointIndex = annotation.ControlPoints.Count - 1; pointIndex >= 0; pointIndex--)
						{
							ControlPoint controlPoint = annotation.ControlPoints[pointIndex];
							BBPointF point = mDocumentCanvas.PDFToScreen(controlPoint.GetScaledPointF(scale, scale));
							BBRectangleF pointRectangle = new BBRectangleF(point.X - (float)ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, point.Y - (float)ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2);
							bool isEllipse = true;
							IPDFBrush pBrush2 = null;
							switch (controlPoint.BallType)
							{
							default:
								if (controlPoint.BallType != ControlPoint.TypeEnum.Normal)
								{
									isEllipse = false;
									pointRectangle.Inflate(-1f, -1f);
								}
								if (Redline.Core.ActiveDocumentContext.IsAnnotationSelectedInGroup(annotation))
								{
									pBrush2 = BRUSH_CONTROL_POINT_SELECTED_IN_GROUP;
								}
								else if (annotation == primary || isCount || (primaryIsMeasureLinked && isMeasureLinked))
								{
									pBrush2 = BRUSH_CONTROL_POINT;
								}
								else
								{
									pBrush2 = BRUSH_CONTROL_POINT_SECONDARY;
								}
								break;
							case ControlPoint.TypeEnum.GROUP:
								pBrush2 = BRUSH_CONTROL_POINT_GROUP;
								break;
							// A rotation handle connects to the rotation box join point, or to the
							// caption handle when it rotates the caption.
							case ControlPoint.TypeEnum.Rotation:
								if (!controlPoint.CaptionRotation)
								{
									if (annotation is AnnotationMarkup rotationMarkup)
									{
										BBPointF joinPoint = mDocumentCanvas.PDFToScreen(rotationMarkup.RotationBoxJoinPoint);
										pG.DrawLine(selectionPen, point, joinPoint);
									}
								}
								else if (annotation is AnnotationMarkup captionMarkup)
								{
									BBPointF handlePoint = mDocumentCanvas.PDFToScreen(captionMarkup.CaptionRotationHandlePoint);
									pG.DrawLine(selectionPen, point, handlePoint);
								}
								pBrush2 = BRUSH_CONTROL_POINT_ROTATION;
								break;
							}
							if (isReadOnly)
							{
								pBrush2 = BRUSH_CONTROL_POINT_READONLY;
							}
							if (isEllipse)
							{
								pG.FillEllipse(pBrush2, pointRectangle);
								pG.DrawEllipse(PEN_CONTROL_POINT_OUTLINE, pointRectangle);
								continue;
							}
							// Square handles are rotated around their centre only when the
							// markup's rotation is not a multiple of 90 degrees, and only then is
							// the transform reset afterwards.
							BBMatrix matrix = BBMatrix.Identity;
							if (controlPoint.Annotation is AnnotationMarkup pointMarkup)
							{
								int rotation = (int)pointMarkup.Rotation;
								if (rotation % 90 != 0)
								{
									matrix = BBMatrix.Identity;
									matrix.RotateAt(rotation, point);
									pG.Transform = matrix;
								}
							}
							pG.FillRectangle(pBrush2, pointRectangle);
							pG.DrawRectangle(PEN_CONTROL_POINT_OUTLINE, pointRectangle);
							if (!matrix.IsIdentity)
							{
								pG.ResetTransform();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws a viewport
		/// </summary>
		private void DrawViewPort(APDFGraphics pG, ViewPort pViewPort)
		{
			// Both corners are converted to screen space and joined into a rectangle, filled with
			// the light selection color. The clip is narrowed to that rectangle so the labels stay
			// inside, and restored from the saved bounds at the end.
			BBPointF pPDF = mDocumentCanvas.PDFToScreen(pViewPort.LowerLeftCorner);
			BBPointF pPDF2 = mDocumentCanvas.PDFToScreen(pViewPort.UpperRightCorner);
			using (IPDFGraphicsPath viewPortPath = pG.CreateGraphicsPath())
			{
				viewPortPath.AddLine(pPDF.X, pPDF.Y, pPDF2.X, pPDF.Y);
				viewPortPath.AddLine(pPDF2.X, pPDF.Y, pPDF2.X, pPDF2.Y);
				viewPortPath.AddLine(pPDF2.X, pPDF2.Y, pPDF.X, pPDF2.Y);
				viewPortPath.AddLine(pPDF.X, pPDF2.Y, pPDF.X, pPDF.Y);
				IPDFBrush fillBrush = pG.CreateBrush(GraphicUtil.SELECT_COLOR_LIGHT);
				pG.FillPath(fillBrush, viewPortPath);
				fillBrush.Dispose();
				BBRectangleF clipBounds = pG.ClipBounds;
				pG.IntersectClip(viewPortPath);
				IFontCache fontCache = Factory.Worker.GetFontCache();
				int fontSize = 12;
				BBRectangleF bounds = viewPortPath.GetBounds();
				// Text starts 8 pixels in from the left edge with its baseline at 12 + 8 below the
				// top. Scaling by the font size lets glyphs be drawn in em units, so the second
				// line moves down 1.15 em.
				float textX = bounds.X + 8f;
				float textY = bounds.Y + (float)fontSize + 8f;
				using (IPDFBrush textBrush = pG.CreateBrush(BBColor.FromArgb(128, BBColor.Black)))
				{
					BBMatrix transform = pG.Transform;
					PDFSmoothingMode smoothingMode = pG.SmoothingMode;
					pG.SmoothingMode = PDFSmoothingMode.AntiAlias;
					pG.TranslateTransform(textX, textY);
					pG.ScaleTransform(fontSize, fontSize);
					if (!string.IsNullOrEmpty(pViewPort.Name))
					{
						FontRenderer.DrawString(pG, textBrush, new FontMappedString(pViewPort.Name, fontCache, null, false, false, "Helvetica"), fontSize);
					}
					pG.TranslateTransform(0f, 1.15f);
					string displayRatio = pViewPort.Measure.DisplayRatio;
					if (pViewPort.Measure.YFormat != null)
					{
						// On pages rotated 90 or 270 degrees with a Y format, the X and Y labels
						// swap. "X 1:100, Y 1:50" becomes "X 1:50, Y 1:100". Text that is not two
						// comma-separated parts carrying X and Y is left unchanged.
						if (pViewPort.Page.Rotate == 90 || pViewPort.Page.Rotate == 270)
						{
							string[] array = displayRatio.Split(',');
							if (array.Length == 2 && array[0].IndexOf('X') >= 0 && array[1].IndexOf('Y') >= 0)
							{
								array[0] = array[0].Trim().Replace('X', 'Y');
								array[1] = array[1].Trim().Replace('Y', 'X');
								displayRatio = $"{array[1]}, {array[0]}";
							}
						}
					}
					if (!string.IsNullOrEmpty(displayRatio))
					{
						FontRenderer.DrawString(pG, textBrush, new FontMappedString(displayRatio, fontCache, null, false, false, "Helvetica"), fontSize);
					}
					pG.SmoothingMode = smoothingMode;
					pG.Transform = transform;
				}
				pG.InitializeClip(clipBounds);
			}
		}

		/// <summary>
		/// Renders spaces
		/// </summary>
		private void DrawSpace(APDFGraphics pG, Space pSpace)
		{
			// The space outline becomes a curved path in screen coordinates. Opacity from 0 to 1
			// becomes an alpha byte, so 0.5 gives 127. Child spaces are drawn recursively on top
			// of their parent.
			IPDFGraphicsPath pPath = new PDFGraphicsPathGDI(WinGraphicUtil.CreateCurvedPath(pSpace.Path, mDocumentCanvas.PDFToScreen));
			pPath.CloseFigure();
			BBColor color = BBColor.FromArgb((byte)(pSpace.Opacity * 255f), pSpace.Color);
			IPDFBrush pBrush = pG.CreateBrush(color);
			pG.FillPath(pBrush, pPath);
			pBrush.Dispose();
			pPath.Dispose();
			foreach (Space childSpace in pSpace)
			{
				this.DrawSpace(pG, childSpace);
			}
		}

		/// <summary>
		/// Handler for the callback to the settling timer
		/// </summary>
		private void OnSettlingTimerElapsed(object sender, ElapsedEventArgs e)
		{
			// Runs on a timer thread; the timer auto-resets, so it is disabled here before the
			// settled notice is raised.
			this.mSettlingTimer.Enabled = false;
			Redline.Core.DoDocumentContextSettled(mDocumentContext);
		}

		internal void RestartSettlingTimer()
		{
			// Stop then Start restarts the full 250 ms countdown.
			this.mSettlingTimer.Stop();
			this.mSettlingTimer.Start();
		}

		/// <summary>
		/// True only while OnRefreshTimerElapsed is running BufferPages.
		/// </summary>
		public bool IsInSweeten => this.mInSweeten;

		private void PaintInteraction(APDFGraphics pG)
		{
			Redline.Core.InputManager.Paint(mDocumentCanvas, pG);
		}

		/// <summary>
		/// Handler for the callback to the refresh timer
		/// </summary>
		private void OnRefreshTimerElapsed(object sender, ElapsedEventArgs e)
		{
			// Runs on a timer thread and does nothing once the application is closing. Unlike
			// Paint, it waits on the draw lock with no limit. After buffering it asks the canvas,
			// if its handle exists, to refresh on the UI thread, and the resulting Paint composes
			// the new bitmaps. Exceptions are reported and kept from escaping the timer thread.
			try
			{
				this.mRefreshTimer.Enabled = false;
				if (!Redline.Core.Closing)
				{
					lock (mDrawLock)
					{
						try
						{
							this.mInSweeten = true;
							List<PageView> fitPages = mDocumentContext.GetFitPages(mDocumentCanvas.Height);
							this.BufferPages(fitPages);
						}
						finally
						{
							this.mInSweeten = false;
						}
					}
					if (mDocumentCanvas.IsHandleCreated)
					{
						mDocumentCanvas.BeginInvoke(new RefreshHandler(mDocumentCanvas.Refresh));
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		internal void StartRefreshTimer(List<PageView> pPages, int pDelay)
		{
			// Disabling and enabling again restarts the countdown. The interval is the delay plus
			// the render delay, for example 20 + 100 = 120 ms after two aborted renders.
			this.mRefreshTimer.Enabled = false;
			this.mRefreshTimer.Interval = pDelay + mRenderDelay;
			this.mRefreshTimer.Enabled = true;
		}

		/// <summary>
		/// Draw from document context
		/// </summary>
		private bool DrawPagesDirect(APDFGraphics pG, List<PageView> pPages)
		{
			// Draws every page straight into the given graphics while holding the priority lock,
			// stopping at the first page that does not finish. Returns false when the lock is not
			// taken or a page fails. When all pages finish in more than 233 ms in total, buffers
			// are turned back on; three pages at 90 ms each, 270 ms in total, do that.
			int progressID = mDocumentCanvas.ProgressID;
			bool locked = false;
			bool result;
			try
			{
				List<Page> list = new List<Page>();
				foreach (PageView pageView in pPages)
				{
					list.Add(pageView.Page);
				}
				locked = mDocument.PriorityLockEnter(mDrawPriority, list, false);
				if (!locked)
				{
					result = false;
				}
				else
				{
					double totalMilliseconds = 0.0;
					bool drawn = false;
					foreach (PageView pageView in pPages)
					{
						Page page = pageView.Page;
						pG.TranslateTransform(pageView.Offset.X, pageView.Offset.Y);
						DateTime now = DateTime.Now;
						float pBaseScale = (float)Redline.BaseScaleX * mDocumentContext.Scale;
						int pRotate = mDocumentContext.Rotation % 360;
						// Pages are drawn with no clip and without high quality, through the
						// canvas dimmer.
						drawn = page.Draw(pG, BBRectangleF.Empty, progressID, pRotate, pBaseScale, Redline.BaseScaleX, pHighQuality: false, mDocumentCanvas.Dimmer);
						if (drawn)
						{
							TimeSpan timeSpan = DateTime.Now - now;
							totalMilliseconds += timeSpan.TotalMilliseconds;
						}
						pG.ResetTransform();
						pG.ResetClip();
						if (!drawn)
						{
							break;
						}
					}
					if (drawn)
					{
						mUsePageBuffers = (totalMilliseconds > 233.0);
					}
					result = drawn;
				}
			}
			finally
			{
				if (locked)
				{
					mDocument.PriorityLockExit(mDrawPriority);
				}
			}
			return result;
		}

		/// <summary>
		/// Draws all pages to the back buffer
		/// </summary>
		private void BufferPages(List<PageView> pPages)
		{
			// The partial-draw target is cleared first so no stale progress events are drawn.
			// Buffering uses the buffer priority, and a refused priority lock skips the whole
			// pass.
			this.mProgressDrawID = -1;
			this.mProgressBitmap = null;
			if (mDocumentCanvas == null)
			{
				return;
			}
			this.mBufferPasses++;
			int progressID = mDocumentCanvas.ProgressID;
			if (mPageBuffers == null)
			{
				return;
			}
			bool locked = false;
			try
			{
				Page activePage = mDocumentContext.ActivePage;
				BBPointF activeOffset = BBPointF.Empty;
				List<Page> list = new List<Page>();
				foreach (PageView pageView in pPages)
				{
					if (pageView.Page == activePage)
					{
						activeOffset = pageView.Offset;
					}
					list.Add(pageView.Page);
				}
				locked = mDocument.PriorityLockEnter(mBufferPriority, list, false);
				if (!locked)
				{
					return;
				}
				double totalMilliseconds = 0.0;
				bool drawn = true;
				int drawnCount = 0;
				foreach (PageView pageView in pPages)
				{
					Page page = pageView.Page;
					PageBuffer pageBuffer = null;
					if (mPageBuffers.TryGetValue(page, out pageBuffer))
					{
						// The rendered area is the part of the page inside the client area, and a
						// page with no visible part is skipped. With an 800 × 600 client and a 612
						// × 792 page at (-100, 50), it is (0, 50, 512, 550), not full, with
						// rectPos (0, 50).
						System.Drawing.Rectangle clientRectangle = new System.Drawing.Rectangle(0, 0, mDocumentCanvas.Width, mDocumentCanvas.Height);
						System.Drawing.Rectangle pageRectangle = new System.Drawing.Rectangle((int)pageView.Offset.X, (int)pageView.Offset.Y, (int)mDocumentContext.GetScaledTrueWidth(page), (int)mDocumentContext.GetScaledTrueHeight(page));
						System.Drawing.Rectangle visibleRectangle = System.Drawing.Rectangle.Intersect(clientRectangle, pageRectangle);
						if (visibleRectangle.Width != 0 && visibleRectangle.Height != 0)
						{
							bool isFull = visibleRectangle == pageRectangle;
							IRenderSurface bitmap = null;
							BBPointF rectPos = new BBPointF((float)Math.Max(clientRectangle.X, pageRectangle.X), (float)Math.Max(clientRectangle.Y, pageRectangle.Y));
							BBPointF offset = pageView.Offset;
							float scale = mDocumentContext.Scale;
							// Only invalid buffers are rendered; a valid one keeps its bitmap.
							if (!pageBuffer.Valid)
							{
								// A page whose drawing was aborted is reset and adds 50 ms to the
								// next refresh delay. The whole pass ends at once, the lock is
								// released in the finally block, and no offsets are updated.
								if (page.IsDrawingAborted())
								{
									page.ResetAbortDrawing();
									mRenderDelay += 50;
									return;
								}
								mPagesRendered++;
								// GDI rendering gets a fresh bitmap the size of the visible part
								// for each page. DirectX reuses one page graphics, resized and
								// reset for each page.
								if (APreferences.Keg.RenderEngine == 0)
								{
									bitmap = new PDFBitmapGDI(visibleRectangle.Width, visibleRectangle.Height, PDFPixelFormat.Format32bppPArgb);
									mPageGraphics = APDFGraphics.FromImage(bitmap, APDFGraphicsType.Normal);
								}
								else
								{
									bitmap = null;
									if (mPageGraphics == null)
									{
										mPageGraphics = PDFGraphicsDXBuffered.Create(APDFGraphicsType.Normal, visibleRectangle.Width, visibleRectangle.Height, Redline.BaseScaleX);
									}
									else
									{
										((mPageGraphics as PDFGraphicsDXBuffered) as PDFGraphicsDX).Resize(visibleRectangle.Width, visibleRectangle.Height);
									}
									mPageGraphics.ResetClip();
									mPageGraphics.ResetTransform();
								}
								DateTime now = DateTime.Now;
								if (!Redline.Core.Closing)
								{
									try
									{
										if (mPageGraphics is PDFGraphicsDX)
										{
											(mPageGraphics as PDFGraphicsDX).BeginDraw();
										}
										// Shifting by offset minus rectPos moves the visible part
										// to the bitmap's origin, giving (-100, 0) in the example
										// above.
										System.Drawing.PointF translation = new System.Drawing.PointF(pageView.Offset.X - rectPos.X, pageView.Offset.Y - rectPos.Y);
										mPageGraphics.TranslateTransform(translation.X, translation.Y);
										float pBaseScale = (float)Redline.BaseScaleX * mDocumentContext.Scale;
										int pRotate = mDocumentContext.Rotation % 360;
										mProgressDrawCount = 0;
										// Exposed to OnPageProgressDraw only during this page's
										// draw. In DirectX mode it is null, so no partial images
										// are drawn.
										mProgressBitmap = (bitmap as PDFBitmapGDI)?.Bitmap;
										// Because offset is the page view's own offset, this works
										// out to rectPos.
										mProgressOffset = new BBPointF(pageView.Offset.X - (offset.X - rectPos.X), pageView.Offset.Y - (offset.Y - rectPos.Y));
										this.mLastProgressDraw = DateTime.Now;
										this.mProgressDrawID = progressID;
										drawn = page.Draw(mPageGraphics, BBRectangleF.Empty, progressID, pRotate, pBaseScale, Redline.BaseScaleX, pHighQuality: false, mDocumentCanvas.Dimmer);
									}
									finally
									{
										// DirectX drawing is ended, and the bitmap is copied out
										// only when the page finished, with any error reported.
										// The progress target is cleared in every case.
										if (mPageGraphics is PDFGraphicsDX)
										{
											try
											{
												(mPageGraphics as PDFGraphicsDX).EndDraw();
												if (drawn)
												{
													bitmap = (mPageGraphics as PDFGraphicsDXBuffered).GetPDFBitmapDX(mBackGraphics as PDFGraphicsDX);
												}
											}
											catch (Exception ex)
											{
												PDFUtil.Report.Err(ex);
											}
										}
										this.mProgressDrawID = -1;
										mProgressBitmap = null;
									}
								}
								else
								{
									// A render skipped because the application is closing counts
									// as a failure.
									drawn = false;
								}
								if (drawn)
								{
									drawnCount++;
									TimeSpan timeSpan = DateTime.Now - now;
									totalMilliseconds += timeSpan.TotalMilliseconds;
									mPageGraphics.ResetTransform();
									mPageGraphics.ResetClip();
								}
								// GDI page graphics are disposed after each page; the DirectX one
								// is kept for the next page.
								if (!(mPageGraphics is PDFGraphicsDX))
								{
									mPageGraphics.Dispose();
									mPageGraphics = null;
								}
							}
							// A finished page stores its bitmap, scale and offsets, marks the
							// buffer valid, resets the render delay and records the client size
							// that Paint compares against.
							if (drawn)
							{
								if (bitmap != null)
								{
									mRenderDelay = 0;
									pageBuffer.SetImage(bitmap, isFull, scale * Redline.BaseScaleX, mUseSweetener);
									pageBuffer.BufferScale = scale;
									pageBuffer.BufferOffset = rectPos;
									pageBuffer.RelativeBufferOffset = new BBPointF(offset.X - rectPos.X, offset.Y - rectPos.Y);
									pageBuffer.Valid = true;
									mBufferedClientRectangle = mDocumentCanvas.ClientRectangle.ToBB();
								}
							}
							else
							{
								// A page that failed has its bitmap disposed and adds to the
								// failure count.
								if (bitmap != null)
								{
									bitmap.Dispose();
								}
								mPagesFailed++;
							}
						}
					}
				}
				// drawn holds the result of the last page rendered in this pass, and stays true
				// when no page needed rendering.
				if (drawn)
				{
					mLastOffset = activeOffset;
					mBufferedOffset = activeOffset;
				}
				// The mode is decided again only when more than 75% of fitted pages were rendered
				// in this pass. Four pages rendered in 20 ms in total give a ratio of 1.0, and 20
				// is not over 33, so direct drawing is chosen. With no pages, 0 / 0 gives NaN and
				// the test is false.
				if ((double)drawnCount / (double)pPages.Count > 0.75)
				{
					mUsePageBuffers = (totalMilliseconds > 33.0);
				}
			}
			finally
			{
				if (locked)
				{
					mDocument.PriorityLockExit(mBufferPriority);
				}
			}
		}

		private void OnPageProgressDraw(Page pPage, float pProgress, int pProgressID)
		{
			// Events from other renders are ignored, as are those with no GDI bitmap, with
			// continuous draw off, or for a page whose preview the sweetener already shows.
			if (pProgressID != mProgressDrawID || mProgressBitmap == null || !mContinuousDraw || (pPage.HasCachedImage(PageCachedImageType.DocumentPrewview) && mUseSweetener))
			{
				return;
			}
			DateTime now = DateTime.Now;
			int interval = 0;
			// Later partial draws wait longer: 25 ms, then 50 + 100r, 100 + 200r, and 250 + 375r
			// after that. With a render rate r of 1 that is 25, 150, 300 and 625 ms.
			switch (mProgressDrawCount)
			{
			case 0:
				interval = 25;
				break;
			case 1:
				interval = 50 + 100 * mRenderRate;
				break;
			case 2:
				interval = 100 + 200 * mRenderRate;
				break;
			default:
				interval = 250 + 375 * mRenderRate;
				break;
			}
			if ((now - mLastProgressDraw).TotalMilliseconds > interval)
			{
				mProgressDrawCount++;
				mLastProgressDraw = now;
				// Draws straight onto the control from the thread that raised the event, outside
				// the area the page buffer currently draws to.
				System.Drawing.Graphics graphics = mDocumentCanvas.CreateGraphics();
				PageBuffer pageBuffer;
				if (mPageBuffers.TryGetValue(pPage, out pageBuffer) && pageBuffer != null)
				{
					Region clip = graphics.Clip;
					clip.Exclude(pageBuffer.DrawRectangle.ToGDI());
					graphics.Clip = clip;
				}
				graphics.PixelOffsetMode = PixelOffsetMode.Half;
				graphics.TranslateTransform(mProgressOffset.X, mProgressOffset.Y);
				Bitmap bitmap = mProgressBitmap;
				// Pages with transparency, blending or a soft mask get a copy of the bitmap
				// flattened onto white, drawn, and then disposed.
				if (pPage.HasTransparency || pPage.EnableBlending || pPage.HasGSSMask)
				{
					bitmap = (mProgressBitmap.Clone() as Bitmap);
					PDFGraphicsGDIBuffered.RemoveTransparency(bitmap, new BBRectangle(BBPoint.Empty, mProgressBitmap.Size.ToBB()), BBColor.White);
					graphics.DrawImageUnscaled(bitmap, new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size));
					bitmap.Dispose();
				}
				else
				{
					graphics.DrawImageUnscaled(bitmap, new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size));
				}
				graphics.Dispose();
			}
		}

		/// <summary>
		/// Sets the render options
		/// </summary>
		internal void SetRenderOptions(bool pUseSweetener, bool pContinuousDraw, int pRenderRate)
		{
			// New values are read by later paints and buffering passes; bitmaps already stored are
			// kept.
			this.mUseSweetener = pUseSweetener;
			this.mContinuousDraw = pContinuousDraw;
			this.mRenderRate = pRenderRate;
		}

		private static int CompareMeasureDistance(Annotation pFirst, Annotation pSecond)
		{
			// Distance free text sorts after every other annotation; all other pairs compare
			// equal.
			bool firstIsDistance = pFirst is AnnotationFreeText && (pFirst as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.MEASURE_DISTANCE;
			bool secondIsDistance = pSecond is AnnotationFreeText && (pSecond as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.MEASURE_DISTANCE;
			if (firstIsDistance && !secondIsDistance)
			{
				return 1;
			}
			if (!firstIsDistance && secondIsDistance)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Converter passed as a method group to the polygon's DrawShape.
		/// </summary>
		private BBPointF ToScreen(BBPointF pPoint)
		{
			return mDocumentCanvas.PDFToScreen(pPoint);
		}
	}
}
