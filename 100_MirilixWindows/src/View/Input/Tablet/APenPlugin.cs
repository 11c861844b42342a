/*
 * Turns raw stylus input into ink, highlighter, lasso and eraser interaction over a document
 * canvas. It draws fast previews straight to the screen while it collects each stroke in PDF
 * coordinates. A derived plugin feeds device events through ProcessDown, then ProcessPackets for
 * each batch of moves, then ProcessUp; the up step hands the finished stroke to the abstract
 * AddStroke and raises OnStroke. DrawStroke, DrawLasso and DrawErase rebuild the same ink from
 * stored lists when the canvas repaints. The working stroke, its pressure list and the last device
 * point are shared state that every step reads and updates in that order, and page or document
 * switches flush a stroke in progress through the core's before-switch events.
 */
#region  Using Directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Application.Rendering;
using SkiaSharp.Views.Desktop;
using SkiaSharp;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

#endregion

namespace Mirilix.Windows.View.Input.Tablet
{
	using Redline = Mirilix.Framework.Redline;
	/// <summary>
	/// Derived classes supply stroke storage, erase hit testing and repainting through the abstract
	/// members; this base converts coordinates, draws previews and routes input.
	/// </summary>
	public abstract class APenPlugin : IDisposable
	{
		#region " Types "
		/// <summary>
		/// None matches no case in the mode switches, so in that mode a down, packets and an up
		/// only raise OnStylusDown and OnStylusUp.
		/// </summary>
		public enum PenStylusModeEnu
		{
			Drawing,
			Highlighting,
			Erasing,
			// The point for Lasso is that even though it is a kind of "Drawing"
			// operation it is not rendered to the pen canvas, so it does not
			// need to "commit" the drawing to the object model.  It does have
			// slightly different treatment when it's rendering results to the
			// screen.
			Lasso,
			None
		}

		/// <summary>
		/// Axis a Shift-constrained stroke is locked to; it stays Unknown until a movement away
		/// from the anchor point picks the dominant axis.
		/// </summary>
		private enum ShiftDirectionEnum
		{
			Unknown,
			Horizontal,
			Vertical
		}
		#endregion

		#region " Constants "
		private const float HIGHLIGHT_BLENDMODE_PREVIEW_OPACITY = 0.6f;
		/// <summary>
		/// Half the diameter of the brown dots the GDI path stamps along a lasso, which gives
		/// 4-pixel dots.
		/// </summary>
		internal const float LASSO_PEN_HALF_WIDTH = 2.0f;
		/// <summary>
		/// Divided by the lasso pen width in DrawLasso to get the dash and gap lengths: 10 / 4 =
		/// 2.5.
		/// </summary>
		internal const float LASSO_DASH_SPACING = 10f;
		internal static HatchBrush ERASE_BRUSH = new HatchBrush(HatchStyle.SmallGrid, Color.DarkGray, Color.White);
		/// <summary>
		/// Points added to a deleted stroke's width before it is painted over in gray, so the
		/// overlay is wider than the ink it marks.
		/// </summary>
		internal const float ERASE_OFFSET = 2f;
		#endregion
		
		#region " Members "
		protected DocumentCanvas m_oDocumentCanvas;
		/// <summary>
		/// Current tool; every input, drawing and commit switch branches on it.
		/// </summary>
		protected PenStylusModeEnu m_ePenStylusMode;
		protected PenStylusModeEnu m_eCachedMode;
		/// <summary>
		/// Points of the stroke in progress, already converted to PDF space by AddPoint; after each
		/// commit the field gets a new list instead of being cleared, so the handed-off list stays
		/// intact.
		/// </summary>
		protected List<BBPointF> m_oWorkingStroke;
		/// <summary>
		/// Gets one entry per point only when pressure was supplied; DrawStroke falls back to a
		/// plain pen whenever the count differs from the stroke's.
		/// </summary>
		protected List<int> m_oWorkingPressure;
		protected int m_iWorkingPressureLevels; // the scale for the pressure values
		protected List<PenEraseItem> m_oEraseItems;
		/// <summary>
		/// Strokes hit by the eraser, created on the first hit and kept until ClearDeletedStrokes;
		/// DrawErase repaints them.
		/// </summary>
		protected List<DeletedStrokeItem> m_oDeletedStrokes;
		/// <summary>
		/// True until the first segment of a stroke is drawn; ProcessUp sets it back so the next
		/// stroke starts fresh.
		/// </summary>
		protected bool m_bFirstPoint;
		protected BBPoint m_oPointFirst;
		/// <summary>
		/// Last accepted point in the device units that the packet code converts to pixels with dpi
		/// * x / 2540; each new packet point is measured and drawn from here.
		/// </summary>
		protected BBPoint m_oPointLast;
		/// <summary>
		/// Edge offsets at the end of the previous pressure quad, so the next quad starts exactly
		/// where the last one ended; Empty means they must be computed fresh.
		/// </summary>
		private BBPointF m_oPointLastOffset1;
		private BBPointF m_oPointLastOffset2;
		protected int m_iPressureFirst;
		protected int m_iPressureLast;
		/// <summary>
		/// Set by UpdateLassoDashLine after a full repaint, telling the next packet not to XOR away
		/// a preview line that is already gone.
		/// </summary>
		protected bool m_bCachedRealDraw;
		protected Color m_oColor;
		protected float m_fPenWidth;
		protected int m_iOpacity;
		protected bool m_bUseBlendMode;
		private ShiftDirectionEnum m_eShiftDirection;
		/// <summary>
		/// Shift state; m_bShiftPointSet says whether m_oPointShift holds the anchor that the
		/// constrained stroke is aligned to.
		/// </summary>
		protected bool m_bShiftDown;
		protected bool m_bShiftPointSet;
		protected BBPoint m_oPointShift;
		/// <summary>
		/// Document scale at the last CursorDirty check; it starts at 0, so the first check with a
		/// real zoom marks the cursor dirty.
		/// </summary>
		protected float m_fCachedScale;
		protected bool m_bCursorDirty;
		protected Bitmap m_oCursorBitmap;
		protected Cursor m_oCursor;
		/// <summary>
		/// Previous cursor and bitmap, kept alive by GetInkCursor until FreeOldCursor disposes
		/// them, so the cursor still on screen is not destroyed while it is being replaced.
		/// </summary>
		protected Bitmap m_oCachedCursorBitmap;
		protected Cursor m_oCachedCursor;
		protected bool m_bEnabled;  // Determines whether we process any incoming data or not.
		/// <summary>
		/// Reused for every pressure segment, so no path or four-point array is allocated per
		/// packet point.
		/// </summary>
		private GraphicsPath m_oPressurePath;
		private BBPointF[] m_oPressurePoints;
		/// <summary>
		/// Latched at stylus down; while it is true the whole stroke is ignored until the matching
		/// up clears it.
		/// </summary>
		private bool m_bSpaceBarDown;
		/// <summary>
		/// A down that arrived while disabled; the first packet after enabling replays it.
		/// </summary>
		private BBPoint m_oCachedDownPoint;
		private int m_iCachedDownPressure;
		private int m_iCachedDownPressureLevels;
		private bool m_bCachedDown;

		/// <summary>
		/// Source of keyboard state (Shift, space bar) and of the current interaction.
		/// </summary>
		protected readonly InputManager _inputManager;
		#endregion

		#region " Constructors "
		/// <summary>
		/// Starts in Drawing mode, red, 1 point wide, fully opaque and disabled, and subscribes to
		/// the core's switch events, which Dispose must undo.
		/// </summary>
		public APenPlugin(DocumentCanvas pDocumentCanvas, InputManager inputManager)
		{
			m_oDocumentCanvas = pDocumentCanvas;
			m_ePenStylusMode = PenStylusModeEnu.Drawing;
			m_eCachedMode = PenStylusModeEnu.Drawing;
			m_oEraseItems = null;
			m_oDeletedStrokes = null;
			m_oWorkingStroke = new List<BBPointF>();
			m_oWorkingPressure = new List<int>();
			m_bFirstPoint = true;
			m_oPointLast = BBPoint.Empty;
			m_oPointShift = BBPoint.Empty;
			m_oColor = Color.Red;
			m_fPenWidth = 1.0f;
			m_iOpacity = 255;
			m_bUseBlendMode = false;
			m_eShiftDirection = ShiftDirectionEnum.Unknown;
			m_bShiftDown = false;
			m_fCachedScale = 0;
			m_bCursorDirty = true;
			m_oCursorBitmap = null;
			m_oCursor = null;
			m_oCachedCursorBitmap = null;
			m_oCachedCursor = null;
			m_bEnabled = false;
			m_oPressurePath = new GraphicsPath();
			m_oPressurePoints = new BBPointF[4];
			m_bSpaceBarDown = false;
			m_oCachedDownPoint = BBPoint.Empty;
			// -1 marks that no down has been cached yet.
			m_iCachedDownPressure = -1;
			m_iCachedDownPressureLevels = -1;
			m_bCachedDown = false;

			_inputManager = inputManager;

			// Both switches flush in-progress ink through ProcessPageCommit before the canvas
			// changes context.
			Redline.Core.OnBeforeDocumentContextPageSwitch += new HandlerDocumentContext(m_oRedline_OnBeforeDocumentContextPageSwitch);
			Redline.Core.OnBeforeDocumentContextSwitch += new HandlerDocumentContext2(m_oRedline_OnBeforeDocumentContextSwitch);
		}
		#endregion

		#region " Events "
		/// <summary>
		/// OnPageCommit fires on a page or document switch after the working stroke is stored;
		/// OnStroke receives the finished stroke's PDF points after each pen up.
		/// </summary>
		public event PenHandler OnPageCommit;
		public event PenHandler OnStylusDown;
		public event PenHandler OnStylusUp;
		public event PenPDFPointListHandler OnStroke;

		public delegate void PenHandler();
		public delegate void PenPDFPointListHandler(List<BBPointF> pPDFPoints);
		#endregion

		#region " IDispose "
		public virtual void Dispose()
		{
			// Removing with a freshly built delegate works because delegates on the same instance
			// and method compare equal.
			Redline.Core.OnBeforeDocumentContextPageSwitch -= new HandlerDocumentContext(m_oRedline_OnBeforeDocumentContextPageSwitch);
			Redline.Core.OnBeforeDocumentContextSwitch -= new HandlerDocumentContext2(m_oRedline_OnBeforeDocumentContextSwitch);
		}
		#endregion

		#region " Event Handlers "
		void m_oRedline_OnBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
		{
			ProcessPageCommit(pDocumentContext as DocumentContext);
		}

		/// <summary>
		/// Only the context being left is flushed; the new one has no stroke in progress.
		/// </summary>
		void m_oRedline_OnBeforeDocumentContextSwitch(DocumentContext pOldDocumentContext, DocumentContext pNewDocumentContext)
		{
			ProcessPageCommit(pOldDocumentContext as DocumentContext);
		}
		#endregion

		#region " Methods "
		/// <summary>
		/// Acts only when the switching context shows this plugin's canvas, so plugins on other
		/// canvases ignore it. Drawing, highlighting and lasso strokes are stored and then
		/// committed, and the lists are replaced rather than cleared; erasing only commits.
		/// AddStroke is called even when the working stroke is empty, so implementations see
		/// zero-point strokes.
		/// </summary>
		private void ProcessPageCommit(DocumentContext pDocumentContext)
		{
			// If we're switching document contexts and we're in the middle of inking, then
			// we need to save off the working strokes.

			if (pDocumentContext != null
				&& pDocumentContext.DocumentCanvas == m_oDocumentCanvas)
			{
				switch (m_ePenStylusMode)
				{
					case PenStylusModeEnu.Drawing:
					case PenStylusModeEnu.Highlighting:
					case PenStylusModeEnu.Lasso:
						AddStroke(m_oWorkingStroke, m_oWorkingPressure, m_iWorkingPressureLevels);
						DoPageCommit();
						m_oWorkingStroke = new List<BBPointF>();
						m_oWorkingPressure = new List<int>();
						break;
					case PenStylusModeEnu.Erasing:
						DoPageCommit();
						break;
				}
			}
		}

		public abstract void CollectStrokes(out List<List<BBPointF>> pStrokes, out List<List<int>> pPressure, out List<int> pPressureLevels);

		public abstract void Paint(APDFGraphics pGraphics);

		public bool Enabled
		{
			get
			{
				return m_bEnabled;
			}
			set
			{
				// Resyncs Shift from the input manager, since key changes made while the plugin
				// was disabled were never seen.
				m_bShiftDown = _inputManager.SHIFTDown;
				m_bEnabled = value;
			}
		}

		public void ClearDeletedStrokes()
		{
			if (m_oDeletedStrokes != null)
			{
				m_oDeletedStrokes.Clear();
			}
		}

		public Color Color
		{
			get
			{
				return m_oColor;
			}
			set
			{
				m_oColor = value;
				m_bCursorDirty = true;
			}
		}

		/// <summary>
		/// Clamped to 0..72 points, so 100 becomes 72 and -1 becomes 0; the cursor is marked for a
		/// rebuild because its size follows the width.
		/// </summary>
		public float Width
		{
			get
			{
				return m_fPenWidth;
			}
			set
			{
				if (value < 0.0f)
				{
					value = 0.0f;
				}
				if (value > 72f)
				{
					value = 72;
				}
				m_fPenWidth = value;
				m_bCursorDirty = true;
			}
		}

		public int Opacity
		{
			get
			{
				return m_iOpacity;
			}
			// On OS version 5.0 (Windows 2000) the value is ignored and opacity stays as it was;
			// otherwise it is clamped to 0..255, so 300 becomes 255.
			set
			{
				if (IsWin2k)
				{
					return;
				}
				if (value < 0)
				{
					value = 0;
				}
				if (value > 255)
				{
					value = 255;
				}
				m_iOpacity = value;
			}
		}

		protected bool IsWin2k
		{
			get
			{
				System.Version oVer = System.Environment.OSVersion.Version;
				if (oVer.Major == 5 && oVer.Minor == 0)
				{
					return true;
				}
				return false;
			}
		}

		public bool UseBlendMode
		{
			get
			{
				return m_bUseBlendMode;
			}
			set
			{
				m_bUseBlendMode = value;
			}
		}

		public virtual PenStylusModeEnu Mode
		{
			get
			{
				return m_ePenStylusMode;
			}
			set
			{
				m_ePenStylusMode = value;
			}
		}

		/// <summary>
		/// Empty when no stroke is in progress, as is LastStrokePoint.
		/// </summary>
		public BBPointF FirstStrokePoint
		{
			get
			{
				if (m_oWorkingStroke.Count > 0)
				{
					return m_oWorkingStroke[0];
				}
				return BBPointF.Empty;
			}
		}

		public BBPointF LastStrokePoint
		{
			get
			{
				int iCount = m_oWorkingStroke.Count;
				if (iCount > 0)
				{
					return m_oWorkingStroke[iCount - 1];
				}
				return BBPointF.Empty;
			}
		}

		public int WorkingStrokeCount
		{
			get
			{
				return m_oWorkingStroke.Count;
			}
		}

		/// <summary>
		/// Pressure applies only to drawing, only when the preference is on, and not in opaque
		/// blend mode, because that mode draws with a raster-op GDI pen and records points without
		/// pressure.
		/// </summary>
		protected bool SupportsPressure
		{
			get
			{
				return m_ePenStylusMode == PenStylusModeEnu.Drawing
					&& DradeZa.WinPreferencesBase.Keg.PressureSensitive
					&& (!m_bUseBlendMode || m_iOpacity != 255);
			}
		}

		/// <summary>
		/// Eraser size in points: 4, 10 or 24, and any other setting falls back to the small size;
		/// GetInkCursor scales it like a pen width.
		/// </summary>
		protected int EraserWidth
		{
			get
			{
				switch (DradeZa.WinPreferencesBase.Keg.TabletEraseMode)
				{
					case DradeZa.WinPreferencesBase.PenEraseModeEnu.Medium:
						return 10;
					case DradeZa.WinPreferencesBase.PenEraseModeEnu.Large:
						return 24;
					default: // Small
						return 4;
				}
			}
		}

		/// <summary>
		/// Anchors the constraint at the last device point only while a stroke is under way;
		/// otherwise ProcessDown anchors at the down point if Shift is still held.
		/// </summary>
		public void OnShiftDown()
		{
			m_bShiftDown = true;
			if (m_oWorkingStroke.Count > 0)
			{
				m_oPointShift = m_oPointLast;
				m_bShiftPointSet = true;
			}
		}

		/// <summary>
		/// Clears the anchor and the axis so the next Shift press picks new ones.
		/// </summary>
		public void OnShiftUp()
		{
			m_bShiftDown = false;
			m_bShiftPointSet = false;
			m_oPointShift = BBPoint.Empty;
			m_eShiftDirection = ShiftDirectionEnum.Unknown;
		}

		// pPressure == -1 if the pressure is ignored.
		protected void AddPoint(BBPoint pPoint, int pPressure)
		{
			float fScaleX = 2540f / (Redline.SystemBaseScaleX * 72);
			float fScaleY = 2540f / (Redline.SystemBaseScaleY * 72);
			float cx = pPoint.X / fScaleX;
			float cy = pPoint.Y / fScaleY;
			BBPointF newPoint = new BBPointF(cx, cy);

			m_oWorkingStroke.Add(m_oDocumentCanvas.ScreenToPDF(newPoint));

			if (pPressure >= 0)
			{
				m_oWorkingPressure.Add(pPressure);
			}
		}

		protected void AddPoint(int pX, int pY, int pPressure)
		{
			AddPoint(new BBPoint(pX, pY), pPressure);
		}

		public bool CursorDirty
		{
			get
			{
				// The getter has a side effect: a zoom change of more than 0.001 since the last
				// check marks the cursor dirty and records the new scale, so callers poll it
				// before GetInkCursor.
				var oDocumentContext = m_oDocumentCanvas.DocumentContext;
				if (oDocumentContext == null)
				{
					return false;
				}
				float fScale = oDocumentContext.Scale;
				if (Math.Abs(fScale - m_fCachedScale) > 0.001f)
				{
					m_bCursorDirty = true;
					m_fCachedScale = fScale;
				}
				return m_bCursorDirty;
			}
			internal set
			{
				m_bCursorDirty = true;
			}
		}

		/// <summary>
		/// Builds a new cursor bitmap on each call and moves the previous cursor and bitmap into
		/// the cached fields; the caller sets the new cursor and then calls FreeOldCursor. With no
		/// document it returns the default cursor and leaves both fields alone.
		/// </summary>
		public Cursor GetInkCursor()
		{
			var oDocumentContext = m_oDocumentCanvas.DocumentContext;
			if (oDocumentContext == null)
			{
				return Cursors.Default;
			}

			m_oCachedCursor = m_oCursor;
			m_oCachedCursorBitmap = m_oCursorBitmap;
			if (m_ePenStylusMode != PenStylusModeEnu.Erasing)
			{
				// Pen diameter in pixels, clamped to 3..256; for example, 2 points at scale 1.5
				// with BaseScaleX 1.333 gives (int)4.0 = 4. The bitmap is one pixel larger so the
				// outline's right and bottom edges fit.
				int iWidth = (int)(m_fPenWidth * oDocumentContext.Scale * Redline.BaseScaleX);
				if (iWidth < 3)
				{
					iWidth = 3;
				}
				if (iWidth > 256)
				{
					iWidth = 256;
				}
				m_oCursorBitmap = new Bitmap(iWidth + 1, iWidth + 1);
				System.Drawing.Graphics oGraphics = System.Drawing.Graphics.FromImage(m_oCursorBitmap);
				int iOpacity = 255;
				// Translucent or blended pens get a 192-alpha cursor, except on Windows 2000,
				// where opacity is not applied.
				if (m_iOpacity < 255 || m_bUseBlendMode)
				{
					if (!IsWin2k)
						iOpacity = 192; //Opacity of cursor.
				}
				Brush oBrush = new SolidBrush(Color.FromArgb(iOpacity, m_oColor));
				Rectangle rect = new Rectangle(0, 0, iWidth, iWidth);
				oGraphics.FillEllipse(oBrush, rect);
				// A white pen gets a gray outline so the cursor stays visible on white pages;
				// every other color gets a white outline.
				if (m_oColor.ToArgb() == Color.White.ToArgb())
				{
					oGraphics.DrawEllipse(Pens.Gray, rect);
				}
				else
				{
					oGraphics.DrawEllipse(Pens.White, rect);
				}
				oBrush.Dispose();
				oGraphics.Dispose();
			}
			else
			{
				// The eraser cursor is a white square with a black border, scaled with zoom only
				// if the preference asks; the medium size 10 at scale 1 and BaseScaleX 1 gives 10
				// pixels.
				float flScale = oDocumentContext.Scale;
				if (!DradeZa.WinPreferencesBase.Keg.EraserScaleWithZoom)
				{
					flScale = 1.0f;
				}
				int iSize = (int)(EraserWidth * flScale * Redline.BaseScaleX);
				if (iSize < 3)
				{
					iSize = 3;
				}
				if (iSize > 256)
				{
					iSize = 256;
				}
				m_oCursorBitmap = new Bitmap(iSize + 1, iSize + 1);
				System.Drawing.Graphics oGraphics = System.Drawing.Graphics.FromImage(m_oCursorBitmap);
				var oRect = new Rectangle(0, 0, iSize, iSize);
				oGraphics.FillRectangle(Brushes.White, oRect);
				oGraphics.DrawRectangle(Pens.Black, oRect);
				oGraphics.Dispose();
			}
			// The icon handle from GetHicon is wrapped in a Cursor, and the dirty flag is cleared
			// only once a cursor exists.
			var oHandle = m_oCursorBitmap.GetHicon();
			m_oCursor = new Cursor(oHandle);
			m_bCursorDirty = false;
			return m_oCursor;
		}

		public void FreeOldCursor()
		{
			// Both fields are nulled after disposal, so a second call does nothing.
			if (m_oCachedCursor != null)
			{
				m_oCachedCursor.Dispose();
				m_oCachedCursor = null;
			}
			if (m_oCachedCursorBitmap != null)
			{
				m_oCachedCursorBitmap.Dispose();
				m_oCachedCursorBitmap = null;
			}
		}

		/// <summary>
		/// Draws the lasso outline in screen space as a brown dashed polyline 4 units wide. The
		/// outline is not closed, and a single point draws nothing because the loop adds no lines.
		/// </summary>
		protected void DrawLasso(APDFGraphics pGraphics, List<BBPointF> pStroke)
		{
			if (pStroke.Count == 0)
			{
				return;
			}

			if (m_oDocumentCanvas.DocumentContext == null)
			{
				return;
			}

			// The defined line is in page points, and the TargetPath defines this
			// in terms of the device coordinate system.  As we draw the values
			// should be scaled to the target path.

			IPDFGraphicsPath TargetPath = pGraphics.CreateGraphicsPath();

			BBPointF previousPoint = m_oDocumentCanvas.PDFToScreen(pStroke[0]);
			for (int i = 1; i < pStroke.Count; i++)
			{
				BBPointF point = m_oDocumentCanvas.PDFToScreen(pStroke[i]);
				TargetPath.AddLine(previousPoint, point);
				previousPoint = point;
			}

			float DeviceWidth = 4; // Constant Width
			float DeviceBrushPatternLength = LASSO_DASH_SPACING / DeviceWidth;
			IPDFPen DeviceBrush = pGraphics.CreatePen(BBColor.Brown, DeviceWidth);
			// 10 / 4 = 2.5 exceeds 1, so with these constants the custom dash always applies.
			if (DeviceBrushPatternLength > 1.0f)
			{
				DeviceBrush.SetDashPattern(new float[] {DeviceBrushPatternLength, DeviceBrushPatternLength}, 0, 0);
				DeviceBrush.SetDashPattern(PDFDashStyle.Custom);
			}
			pGraphics.DrawPath(DeviceBrush, TargetPath);

			TargetPath.Dispose();
			DeviceBrush.Dispose();
		}

		/// <summary>
		/// Called after a full repaint. It flags that the XOR preview was wiped, then recomputes
		/// m_oPointFirst from the first stored point, multiplying by the factor AddPoint divides by
		/// so the point returns to device units.
		/// </summary>
		protected void UpdateLassoDashLine()
		{
			m_bCachedRealDraw = true;

			if (m_oWorkingStroke.Count > 0)
			{
				BBPointF CurrentPoint = m_oWorkingStroke[0];
				BBPointF CurrentPointScreen = m_oDocumentCanvas.PDFToScreen(CurrentPoint);
				
				float fScaleX = 2540f / (Redline.SystemBaseScaleX * 72);
				float fScaleY = 2540f / (Redline.SystemBaseScaleY * 72);
				int iX = (int)(CurrentPointScreen.X * fScaleX);
				int iY = (int)(CurrentPointScreen.Y * fScaleY);
				m_oPointFirst = new BBPoint(iX, iY);
			}
		}

		/// <summary>
		/// Redraws a stored stroke in screen space. Without matching pressure it strokes a
		/// round-capped polyline, or fills a dot of pen width for a single point. With pressure it
		/// fills an outline whose width at each point is pressure / levels of the pen width. The
		/// previous blend mode is restored at the end so blend state does not leak into later
		/// drawing.
		/// </summary>
		protected void DrawStroke(APDFGraphics pGraphics, List<BBPointF> pStroke, List<int> pPressure, int pPressureLevels)
		{
			if (pStroke == null || pStroke.Count == 0)
			{
				return;
			}
			var oDocumentContext = m_oDocumentCanvas.DocumentContext;
			if (oDocumentContext == null)
			{
				return;
			}
			float flScale = oDocumentContext.Scale;
			// Pen width in pixels; for example, 3 points at scale 2 and BaseScaleX 1 is 6.
			float flWidth = m_fPenWidth * flScale * Redline.BaseScaleX;

			GraphicsUtil.BlendModeEnum oOldBlendMode = pGraphics.BlendMode;
			if (m_bUseBlendMode)
			{
				pGraphics.EnableBlendMode();
				pGraphics.BlendMode = GraphicsUtil.BlendModeEnum.Multiply;
			}
			// Pressure is used only when every point has a value; a partial list falls back to the
			// plain pen.
			if (pPressure == null || pPressure.Count != pStroke.Count)
			{
				//NO PRESSURE
				IPDFPen oPen = pGraphics.CreatePen(BBColor.FromArgb(m_iOpacity, m_oColor.ToBBColor()), flWidth);
				oPen.StrokeLineCap = PDFGraphicsTypes.PDFLineCap.Round;
				if (pStroke.Count == 1)
				{
					IPDFBrush Brush = pGraphics.CreateBrush(BBColor.FromArgb(m_iOpacity, m_oColor.ToBBColor()));
					BBPointF Point = m_oDocumentCanvas.PDFToScreen(pStroke[0]);
					pGraphics.FillEllipse(Brush, new BBRectangleF(Point.X - (flWidth / 2.0f), Point.Y - (flWidth / 2.0f), flWidth, flWidth));
					Brush.Dispose();
				}
				else
				{
					IPDFGraphicsPath TargetPath = pGraphics.CreateGraphicsPath();
					BBPointF previousPoint = m_oDocumentCanvas.PDFToScreen(pStroke[0]);
					for (var i = 1; i < pStroke.Count; i++)
					{
						BBPointF screenPoint = m_oDocumentCanvas.PDFToScreen(pStroke[i]);
						TargetPath.AddLine(previousPoint, screenPoint);
						previousPoint = screenPoint;
					}
					pGraphics.DrawPath(oPen, TargetPath);
					TargetPath.Dispose();
				}
				oPen.Dispose();
			}
			else
			{
				//PRESSURE SENSITIVE FILL
				int iCount = pPressure.Count;
				if (iCount == 1)
				{
					// For example, pressure 512 of 1024 levels at a 6-pixel width gives a 3-pixel
					// dot.
					float flNewWidth = ((float)pPressure[0] / (float)pPressureLevels) * flWidth;
					IPDFBrush Brush = pGraphics.CreateBrush(BBColor.FromArgb(m_iOpacity, m_oColor.ToBBColor()));
					BBPointF Point = m_oDocumentCanvas.PDFToScreen(pStroke[0]);
					pGraphics.FillEllipse(Brush, new BBRectangleF(Point.X - (flNewWidth / 2.0f), Point.Y - (flNewWidth / 2.0f), flNewWidth, flNewWidth));
					Brush.Dispose();
				}
				else if (iCount > 1)
				{
					// Each point contributes two offsets, one on each side of the stroke, stored
					// at 2i and 2i+1.
					int iDoubleCnt = iCount * 2;
					BBPointF[] oPoints = new BBPointF[iDoubleCnt];
					BBPointF oLast1 = BBPointF.Empty;
					BBPointF oLast2 = BBPointF.Empty;
					for (int i = 0; i < iCount; i++)
					{
						float flZoomedWidth = ((float)pPressure[i] / (float)pPressureLevels) * flWidth / 2.0f;
						bool bFirst = (i == 0);
						bool bLast = (i == iCount - 1);
						BBPointF oNormal1 = BBPointF.Empty;
						BBPointF oNormal2 = BBPointF.Empty;
						BBPointF PointScreen = m_oDocumentCanvas.PDFToScreen(pStroke[i]);
						if (bFirst)
						{
							//First Iteration
							BBPointF NextPT = m_oDocumentCanvas.PDFToScreen(pStroke[i + 1]);
							oNormal1 = GraphicUtil.GetNormalFromLine(PointScreen, NextPT, -flZoomedWidth);
							oNormal2 = GraphicUtil.GetNormalFromLine(PointScreen, NextPT, flZoomedWidth);
						}
						else if (bLast)
						{
							//Last Interation
							BBPointF LastPT = m_oDocumentCanvas.PDFToScreen(pStroke[i - 1]);
							oNormal1 = GraphicUtil.GetNormalFromLine(LastPT, PointScreen, -flZoomedWidth);
							oNormal2 = GraphicUtil.GetNormalFromLine(LastPT, PointScreen, flZoomedWidth);
						}
						else
						{
							//Interation 2 to N - 1
							BBPointF NextPT = m_oDocumentCanvas.PDFToScreen(pStroke[i + 1]);
							BBPointF LastPT = m_oDocumentCanvas.PDFToScreen(pStroke[i - 1]);
							// Only at the second point are the incoming normals computed from the
							// previous segment; later points reuse the outgoing normals saved on
							// the step before, which carry that step's pressure.
							if (oLast1.IsEmpty)
							{
								oLast1 = GraphicUtil.GetNormalFromLine(LastPT, PointScreen, -flZoomedWidth);
							}
							if (oLast2.IsEmpty)
							{
								oLast2 = GraphicUtil.GetNormalFromLine(LastPT, PointScreen, flZoomedWidth);
							}
							BBPointF Next1 = GraphicUtil.GetNormalFromLine(PointScreen, NextPT, -flZoomedWidth);
							BBPointF Next2 = GraphicUtil.GetNormalFromLine(PointScreen, NextPT, flZoomedWidth);
							// Interior offsets are the midpoint of the normals of the two adjacent
							// segments, which softens the corner at each joint.
							oNormal1 = GraphicUtil.MidPoint(oLast1, Next1);
							oNormal2 = GraphicUtil.MidPoint(oLast2, Next2);
							oLast1 = Next1;
							oLast2 = Next2;
						}
						oPoints[i * 2] = oNormal1;
						oPoints[i * 2 + 1] = oNormal2;
					}
					IPDFGraphicsPath TargetPath = pGraphics.CreateGraphicsPath();
					TargetPath.FillMode = PDFGraphicsTypes.PDFFillMode.Winding;
					BBPointF Previous = oPoints[0];
					// The outline walks one side forward over the even indices and the other side
					// back over the odd indices, then closes; with 3 points that is 0, 2, 4, 5, 3,
					// 1. Winding fill keeps self-crossing loops solid.
					for (int i = 2; i < iDoubleCnt; i = i + 2)
					{
						BBPointF Current = oPoints[i];
						TargetPath.AddLine(Previous, Current);
						Previous = Current;
					}
					for (int i = iDoubleCnt - 1; i >= 0; i = i - 2)
					{
						BBPointF Current = oPoints[i];
						TargetPath.AddLine(Previous, Current);
						Previous = Current;
					}
					TargetPath.CloseFigure();
					IPDFBrush Brush = pGraphics.CreateBrush(BBColor.FromArgb(m_iOpacity, m_oColor.ToBBColor()));
					pGraphics.FillPath(Brush, TargetPath);
					Brush.Dispose();
					TargetPath.Dispose();
				}
			}
			pGraphics.BlendMode = oOldBlendMode;
		}

		/// <summary>
		/// Repaints each stroke in m_oDeletedStrokes as a light gray path with 230 alpha and round
		/// caps, widened by ERASE_OFFSET; a 3-point stroke at scale 1 and BaseScaleX 1 is drawn 5
		/// pixels wide. Strokes with fewer than two points add no lines.
		/// </summary>
		protected void DrawErase(APDFGraphics pGraphics, List<DeletedStrokeItem> pDeletedStrokes)
		{
			var oDocumentContext = m_oDocumentCanvas.DocumentContext;
			if (oDocumentContext == null)
			{
				return;
			}
			float flScale = oDocumentContext.Scale;
			foreach (DeletedStrokeItem oDeletedStroke in m_oDeletedStrokes)
			{
				float flWidth = (oDeletedStroke.Width + ERASE_OFFSET) * flScale * Redline.BaseScaleX;
				IPDFGraphicsPath TargetPath = pGraphics.CreateGraphicsPath();
				for (int i = 1; i < oDeletedStroke.Points.Length; i++)
				{
					BBPointF previousPoint = m_oDocumentCanvas.PDFToScreen(oDeletedStroke.Points[i - 1]);
					BBPointF point = m_oDocumentCanvas.PDFToScreen(oDeletedStroke.Points[i]);
					TargetPath.AddLine(previousPoint, point);
				}
				IPDFPen outlinePen = pGraphics.CreatePen(BBColor.FromArgb(230, BBColor.LightGray), flWidth);
				outlinePen.StrokeLineCap = PDFGraphicsTypes.PDFLineCap.Round;
				pGraphics.DrawPath(outlinePen, TargetPath);
				outlinePen.Dispose();
				TargetPath.Dispose();
			}
		}

		protected void DoPageCommit()
		{
			if (OnPageCommit != null)
				OnPageCommit();
		}

		protected void DoStylusDown()
		{
			if (OnStylusDown != null)
				OnStylusDown();
		}

		protected void DoStylusUp()
		{
			if (OnStylusUp != null)
				OnStylusUp();
		}

		protected void DoStroke(List<BBPointF> pPDFPoints, List<int> pPressure)
		{
			if (OnStroke != null)
				OnStroke(pPDFPoints);
		}

		/// <summary>
		/// Starts a stroke. A down that arrives while disabled is cached, and the next packet after
		/// enabling replays it; a held space bar suppresses the whole stroke. Otherwise it raises
		/// OnStylusDown, opens fresh lists and seeds the first and last points. Drawing-type modes
		/// then record the down point, and erase mode erases under it at once.
		/// </summary>
		protected void ProcessDown(BBPoint pPoint, int pPressure, int pPressureLevels)
		{
			if (!m_bEnabled)
			{
				m_oCachedDownPoint = pPoint;
				m_iCachedDownPressure = pPressure;
				m_iCachedDownPressureLevels = pPressureLevels;
				m_bCachedDown = true;
				return;
			}
			else
			{
				m_bCachedDown = false;
			}
			m_bSpaceBarDown = _inputManager.SpaceBarDown;
			if (m_bSpaceBarDown)
			{
				return;
			}

			DoStylusDown();

			m_oWorkingStroke = new List<BBPointF>();
			m_oWorkingPressure = new List<int>();
			m_iWorkingPressureLevels = pPressureLevels;
			
			// Empty offsets force the first pressure quad to compute its starting edge from the
			// first segment.
			m_oPointLastOffset1 = BBPointF.Empty;
			m_oPointLastOffset2 = BBPointF.Empty;
			m_oPointLast = pPoint;
			m_iPressureLast = pPressure;
			m_oPointFirst = m_oPointLast;
			m_iPressureFirst = m_iPressureLast;

			m_bCachedRealDraw = false;

			// With Shift already held, the down point becomes the constraint anchor.
			if (m_bShiftDown)
			{
				m_oPointShift = m_oPointLast;
				m_bShiftPointSet = true;
			}

			var oDocumentContext = m_oDocumentCanvas.DocumentContext;
			if (oDocumentContext != null)
			{
				BBPointF targetOffset = oDocumentContext.ScreenOffset;
				float targetWidth = oDocumentContext.GetScaledWidth();
				float targetHeight = oDocumentContext.GetScaledHeight();
				BBRectangleF targetBounds = new BBRectangleF(targetOffset.X, targetOffset.Y, targetWidth, targetHeight);
				// Converts the device point to screen pixels with the AddPoint factor and tests it
				// against the page's on-screen rectangle; a down off the page is forwarded to the
				// draw buffer as a synthetic left click.
				float iMultX = 2540f / (Redline.SystemBaseScaleX * 72);
				float iMultY = 2540f / (Redline.SystemBaseScaleY * 72);
				float fTargetX = m_oPointLast.X / iMultX;
				float fTargetY = m_oPointLast.Y / iMultY;
				if (!targetBounds.Contains(fTargetX, fTargetY))
				{
					MouseEventArgs oMouseEvent = new MouseEventArgs(MouseButtons.Left, 1, (int)fTargetX, (int)fTargetY, 0);
					m_oDocumentCanvas.DrawBuffer.PageClick(oMouseEvent);
				}

				switch (m_ePenStylusMode)
				{
					case PenStylusModeEnu.Drawing:
					case PenStylusModeEnu.Highlighting:
					case PenStylusModeEnu.Lasso:
						AddPoint(m_oPointLast, m_iPressureLast);
						break;
					case PenStylusModeEnu.Erasing:
						// Erasing proceeds only when the erase interaction is current and not over
						// a gadget. Skia draws to the screen surface, and GDI draws to a temporary
						// Graphics.
						var eraser = _inputManager.CurrentInteraction as Mirilix.Windows.View.Input.Edit.EraseInk;
						if (eraser != null && !eraser.OverGadget)
						{
							float viewScale = oDocumentContext.Scale;
							if (DradeZa.APreferences.Keg.RenderEngine == DradeZa.APreferences.RenderingEngine2D.Skia)
							{
								m_oDocumentCanvas.DrawToScreen(surface => ProcessErasePoint(surface, m_oPointLast, viewScale), false);
							}
							else
							{
								using (Graphics oGraphics = m_oDocumentCanvas.CreateGraphics())
								{
									ProcessErasePoint(oGraphics, m_oPointLast, viewScale);
								}
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Ends a stroke and always clears a cached down. A stroke suppressed by the space bar only
		/// clears that latch and does not raise OnStylusUp. Drawing-type modes constrain the final
		/// point, store the stroke, clear the overlays, raise OnStroke and reset for the next
		/// stroke; other modes only raise OnStylusUp.
		/// </summary>
		protected void ProcessUp(BBPoint pPoint, int pPressure, int pPressureLevels)
		{
			m_bCachedDown = false;
			if (!m_bEnabled)
			{
				return;
			}
			if (m_bSpaceBarDown)
			{
				m_bSpaceBarDown = false;
				return;
			}
			BBPoint oNewPoint;
			switch (m_ePenStylusMode)
			{
				case PenStylusModeEnu.Drawing:
				case PenStylusModeEnu.Highlighting:
				case PenStylusModeEnu.Lasso:
					oNewPoint = pPoint;
					if (m_bShiftDown && m_bShiftPointSet)
					{
						if (m_eShiftDirection == ShiftDirectionEnum.Unknown)
						{
							float flDistanceX = Math.Abs(oNewPoint.X - m_oPointShift.X);
							float flDistanceY = Math.Abs(oNewPoint.Y - m_oPointShift.Y);
							// On a tie the up point is locked horizontally, unlike the packet
							// path, which leaves the axis Unknown.
							if (flDistanceY > flDistanceX)
							{
								m_eShiftDirection = ShiftDirectionEnum.Vertical;
							}
							else
							{
								m_eShiftDirection = ShiftDirectionEnum.Horizontal;
							}
						}
						switch (m_eShiftDirection)
						{
							case ShiftDirectionEnum.Horizontal:
								oNewPoint.Y = m_oPointShift.Y;
								break;
							case ShiftDirectionEnum.Vertical:
								oNewPoint.X = m_oPointShift.X;
								break;
						}
					}
					m_eShiftDirection = ShiftDirectionEnum.Unknown;
					// The final point is appended only if it differs from the last one, so a tap
					// does not duplicate the down point.
					if (oNewPoint != m_oPointLast)
					{
						AddPoint(oNewPoint, pPressure);
					}
					AddStroke(m_oWorkingStroke, m_oWorkingPressure, m_iWorkingPressureLevels);
					// The finished lists are held in locals before the fields are replaced, so
					// OnStroke still receives the completed stroke.
					List<BBPointF> oPDFPoints = m_oWorkingStroke;
					List<int> oPressure = m_oWorkingPressure;
					m_oWorkingStroke = new List<BBPointF>();
					// Both DrawToScreen targets are cleared: packet erasing draws with false and
					// the Skia lasso preview draws with true.
					m_oDocumentCanvas.DrawToScreen(surface =>
					{
						surface?.Canvas.Clear();
					}, false);
					m_oDocumentCanvas.DrawToScreen(surface =>
					{
						surface?.Canvas.Clear();
					}, true);
					m_oWorkingPressure = new List<int>();
					DoStroke(oPDFPoints, oPressure);
					m_bFirstPoint = true;
					m_bShiftPointSet = false;
					// Very short strokes, three points or fewer, force a full canvas repaint.
					if (oPDFPoints.Count <= 3)
					{
						m_oDocumentCanvas.Invalidate();
					}
					break;
			}
			DoStylusUp();
		}

		/// <summary>
		/// Draws and records one batch of move points, replaying a down cached while disabled
		/// before anything else. Each branch converts device points to pixels as dpi * x / 2540,
		/// rounded by adding 0.5; for example, x = 1000 at 96 dpi gives (int)(37.8 + 0.5) = 38.
		/// </summary>
		protected void ProcessPackets(BBPoint[] pData, int[] pPressure, int pPressureLevels)
		{
			if (!m_bEnabled)
			{
				return;
			}
			if (m_bCachedDown)
			{
				ProcessDown(m_oCachedDownPoint, m_iCachedDownPressure, m_iCachedDownPressureLevels);
			}
			if (m_bSpaceBarDown)
			{
				return;
			}

			var oDocumentContext = m_oDocumentCanvas.DocumentContext;
			if (oDocumentContext == null)
			{
				return;
			}
			using (System.Drawing.Graphics oGraphics = m_oDocumentCanvas.CreateGraphics())
			{
				// Anti-aliasing is used only for fully opaque ink.
				if (m_iOpacity == 255)
				{
					oGraphics.SmoothingMode = SmoothingMode.AntiAlias;
				}
				else
				{
					oGraphics.SmoothingMode = SmoothingMode.None;
				}

				float viewScale = oDocumentContext.Scale;

				switch (m_ePenStylusMode)
				{
					case PenStylusModeEnu.Lasso:
						{
							float deviceDpiX = oGraphics.DpiX;
							float deviceDpiY = oGraphics.DpiY;
							// Step between lasso dots: 25400 / dpi device units is 10 pixels,
							// which is 264 at 96 dpi.
							int iStepSize = (int)(25400f / deviceDpiX);

							for (int i = 0; i < pData.Length; i++)
							{
								BBPoint oNewPoint = pData[i];
								if (m_oPointLast != oNewPoint)
								{
									int iDiffX = m_oPointLast.X - oNewPoint.X;
									int iDiffY = m_oPointLast.Y - oNewPoint.Y;
									int iDistance = (int)Math.Sqrt(iDiffX * iDiffX + iDiffY * iDiffY);
									// Movements no longer than one step are ignored and leave
									// m_oPointLast alone, so distance builds up until a full step
									// is reached.
									if (iDistance > iStepSize)
									{
										// Let's erase the old dash line we drew for preview.
										if (!m_bFirstPoint
											&& !m_bCachedRealDraw
											&& m_oPointFirst != m_oPointLast)
										{
											if (DradeZa.APreferences.Keg.RenderEngine != DradeZa.APreferences.RenderingEngine2D.Skia)
											{
												IntPtr oTempPen = GDI32.CreatePen(2, 1, ColorTranslator.ToWin32(Color.Black));

												IntPtr oHDC = oGraphics.GetHdc();
												IntPtr oOldPen = GDI32.SelectObject(oHDC, oTempPen);
												GDI32.SetROP2(oHDC, 7); // R2_XORPEN
												int iStartX = (int)((deviceDpiX * (float)m_oPointFirst.X) / 2540.0f + 0.5f);
												int iStartY = (int)((deviceDpiY * (float)m_oPointFirst.Y) / 2540.0f + 0.5f);
												int iEndX = (int)((deviceDpiX * (float)m_oPointLast.X) / 2540.0f + 0.5f);
												int iEndY = (int)((deviceDpiY * (float)m_oPointLast.Y) / 2540.0f + 0.5f);
												GDI32.MoveToEx(oHDC, iStartX, iStartY, IntPtr.Zero);
												GDI32.LineTo(oHDC, iEndX, iEndY);
												GDI32.SelectObject(oHDC, oOldPen);
												oGraphics.ReleaseHdc(oHDC);
												GDI32.DeleteObject(oTempPen);
											}
                                            else
                                            {
                                                // Skia has no XOR here, so the overlay surface is
                                                // cleared and a dashed white line is redrawn
                                                // instead.
                                                m_oDocumentCanvas.DrawToScreen(surface =>
                                                {
                                                    using (var paint = new SKPaint())
                                                    {
                                                        surface.Canvas.Clear();
                                                        paint.Color = SKColors.White;
                                                        paint.IsAntialias = true;
                                                        paint.IsStroke = true;
                                                        paint.PathEffect = SKPathEffect.CreateDash(new float[] { 3, 3 }, 0);

                                                        int iStartX = (int)((deviceDpiX * (float)m_oPointFirst.X) / 2540.0f + 0.5f);
                                                        int iStartY = (int)((deviceDpiY * (float)m_oPointFirst.Y) / 2540.0f + 0.5f);
                                                        int iEndX = (int)((deviceDpiX * (float)m_oPointLast.X) / 2540.0f + 0.5f);
                                                        int iEndY = (int)((deviceDpiY * (float)m_oPointLast.Y) / 2540.0f + 0.5f);

                                                        surface.Canvas.DrawLine(iStartX, iStartY, iEndX, iEndY, paint);
                                                    }
                                                }, true);
                                            }
                                        }

										BBPoint oEnd = BBPoint.Empty;
										// Dots are placed every iStepSize along the segment toward
										// the new point, starting at 0 on a stroke's first
										// segment. Since iDistance exceeds iStepSize, the loop
										// runs at least once and oEnd is always set. Distance
										// beyond the last dot is dropped, because the next segment
										// starts from oEnd.
										for (int iRemaining = m_bFirstPoint ? 0 : iStepSize; iRemaining < iDistance; iRemaining += iStepSize)
										{
											oEnd = BBPoint.Round(GraphicUtil.GetLineIndent((BBPointF)m_oPointLast, (BBPointF)oNewPoint, (float)(-iRemaining)));
											AddPoint(oEnd, -1);
											int iPointX = (int)((deviceDpiX * (float)oEnd.X) / 2540.0f + 0.5f); //Rounding to nearest.
											int iPointY = (int)((deviceDpiY * (float)oEnd.Y) / 2540.0f + 0.5f);
											oGraphics.CompositingQuality = CompositingQuality.HighQuality;
											oGraphics.CompositingMode = CompositingMode.SourceOver;
											if (DradeZa.APreferences.Keg.RenderEngine != DradeZa.APreferences.RenderingEngine2D.Skia)
											{
												// GDI stamps a 4-pixel brown dot for each lasso
												// point; under Skia the points are only recorded.
												oGraphics.FillEllipse(Brushes.Brown, new RectangleF((float)iPointX - LASSO_PEN_HALF_WIDTH, (float)iPointY - LASSO_PEN_HALF_WIDTH, (float)LASSO_PEN_HALF_WIDTH * 2, (float)LASSO_PEN_HALF_WIDTH * 2));
											}
										}
										m_bFirstPoint = false;
										m_oPointLast = oEnd;
										m_bCachedRealDraw = false;

										// The new preview runs from the stroke's first point to
										// the newest dot, visually closing the lasso.
										if (!m_bFirstPoint)
										{
											//Draw New Preview Dash Line
											if (DradeZa.APreferences.Keg.RenderEngine != DradeZa.APreferences.RenderingEngine2D.Skia)
											{
												IntPtr oTempPen = GDI32.CreatePen(2, 1, ColorTranslator.ToWin32(Color.Black));
												IntPtr oHDC = oGraphics.GetHdc();
												IntPtr oOldPen = GDI32.SelectObject(oHDC, oTempPen);
												GDI32.SetROP2(oHDC, 7); // R2_XORPEN
												int iStartX = (int)((deviceDpiX * (float)m_oPointFirst.X) / 2540.0f + 0.5f);
												int iStartY = (int)((deviceDpiY * (float)m_oPointFirst.Y) / 2540.0f + 0.5f);
												int iEndX = (int)((deviceDpiX * (float)m_oPointLast.X) / 2540.0f + 0.5f);
												int iEndY = (int)((deviceDpiY * (float)m_oPointLast.Y) / 2540.0f + 0.5f);
												GDI32.MoveToEx(oHDC, iStartX, iStartY, IntPtr.Zero);
												GDI32.LineTo(oHDC, iEndX, iEndY);
												GDI32.SelectObject(oHDC, oOldPen);
												oGraphics.ReleaseHdc(oHDC);
												GDI32.DeleteObject(oTempPen);
											}
											else
											{
												m_oDocumentCanvas.DrawToScreen(surface =>
												{
													using (var paint = new SKPaint())
													{
														surface.Canvas.Clear();
														paint.Color = SKColors.White;
														paint.IsAntialias = true;
														paint.IsStroke = true;
														paint.PathEffect = SKPathEffect.CreateDash(new float[] { 3, 3 }, 0);

														int iStartX = (int)((deviceDpiX * (float)m_oPointFirst.X) / 2540.0f + 0.5f);
														int iStartY = (int)((deviceDpiY * (float)m_oPointFirst.Y) / 2540.0f + 0.5f);
														int iEndX = (int)((deviceDpiX * (float)m_oPointLast.X) / 2540.0f + 0.5f);
														int iEndY = (int)((deviceDpiY * (float)m_oPointLast.Y) / 2540.0f + 0.5f);

														surface.Canvas.DrawLine(iStartX, iStartY, iEndX, iEndY, paint);
													}
												}, true);
											}
										}
									}
								}
							}

						}
						break;
					case PenStylusModeEnu.Drawing:
					case PenStylusModeEnu.Highlighting:
						// Opaque blend mode draws with a GDI pen and raster op 9 so the ink mixes
						// with the page; no pressure is recorded in this branch.
						if (m_bUseBlendMode && m_iOpacity == 255)
						{
							//USE RASTER OP PEN
							float deviceDpiX = oGraphics.DpiX;
							float deviceDpiY = oGraphics.DpiY;
							// Width in pixels, truncated; a pen under one pixel becomes 0, which
							// GDI draws as a one-pixel line.
							int iWidth = (int)(m_fPenWidth * viewScale * Redline.BaseScaleX);
							IntPtr oOldPen;
							IntPtr oPen = GDI32.CreatePen(0, iWidth, ColorTranslator.ToWin32(m_oColor));
							IntPtr oHDC = oGraphics.GetHdc();
							oOldPen = GDI32.SelectObject(oHDC, oPen);
							GDI32.SetROP2(oHDC, 9); // R2_MASKPENNOT
							for (int i = 0; i < pData.Length; i++)
							{
								BBPoint oNewPoint = pData[i];
								// Without an anchor, each point is stored as a candidate but not
								// used. With an anchor, the first clear difference between |dx|
								// and |dy| locks the axis, and a tie waits for the next point.
								if (m_bShiftDown)
								{
									if (!m_bShiftPointSet)
									{
										m_oPointShift = oNewPoint;
									}
									if (m_bShiftPointSet)
									{
										if (m_eShiftDirection == ShiftDirectionEnum.Unknown)
										{
											float deltaX = Math.Abs(oNewPoint.X - m_oPointShift.X);
											float deltaY = Math.Abs(oNewPoint.Y - m_oPointShift.Y);
											if (deltaY > deltaX)
											{
												m_eShiftDirection = ShiftDirectionEnum.Vertical;
											}
											else if (deltaX > deltaY)
											{
												m_eShiftDirection = ShiftDirectionEnum.Horizontal;
											}
											else
											{
												m_eShiftDirection = ShiftDirectionEnum.Unknown;
											}
										}
										switch (m_eShiftDirection)
										{
											case ShiftDirectionEnum.Horizontal:
												oNewPoint.Y = m_oPointShift.Y;
												break;
											case ShiftDirectionEnum.Vertical:
												oNewPoint.X = m_oPointShift.X;
												break;
										}
									}
								}
								// Repeated points add nothing. Points are still recorded under
								// Skia, where the GDI line is skipped and the invalidate at the
								// end repaints.
								if (m_oPointLast != oNewPoint)
								{
									AddPoint(oNewPoint, -1);
									int iStartX = (int)((deviceDpiX * (float)m_oPointLast.X) / 2540.0f + 0.5f); //Rounding to nearest.
									int iStartY = (int)((deviceDpiY * (float)m_oPointLast.Y) / 2540.0f + 0.5f);
									int iEndX = (int)((deviceDpiX * (float)oNewPoint.X) / 2540.0f + 0.5f);
									int iEndY = (int)((deviceDpiY * (float)oNewPoint.Y) / 2540.0f + 0.5f);
									if (DradeZa.APreferences.Keg.RenderEngine != DradeZa.APreferences.RenderingEngine2D.Skia)
									{
										GDI32.MoveToEx(oHDC, iStartX, iStartY, IntPtr.Zero);
										GDI32.LineTo(oHDC, iEndX, iEndY);
									}
									m_bFirstPoint = false;
									m_oPointLast = oNewPoint;
								}
							}
							GDI32.SelectObject(oHDC, oOldPen);
							oGraphics.ReleaseHdc(oHDC);
							GDI32.DeleteObject(oPen);
						}
						else
						{
							// Setup the graphics.
							oGraphics.PageUnit = GraphicsUnit.Millimeter;
							oGraphics.PageScale = 0.01f;
							oGraphics.PixelOffsetMode = PixelOffsetMode.Half;

							// Convert the pen width from points to hundredths of a millimeter.
							float lineWidth = (this.m_fPenWidth * 35.27778f) * viewScale * (Redline.BaseScaleX / Redline.SystemBaseScaleX);
							float deviceWidth = lineWidth;

							// Filled quads per segment are used only for pressure input narrower
							// than 60 units; wider pressure ink uses a round-capped pen whose
							// width changes per point.
							bool bUsePressureSensitive = pPressure != null && lineWidth < 60;
							Pen oPen = null;
							Brush oBrush = null;
							if (bUsePressureSensitive)
							{
								oBrush = new SolidBrush(Color.FromArgb(m_iOpacity, m_oColor));
							}
							else
							{
								oPen = new Pen(Color.FromArgb(m_iOpacity, m_oColor), deviceWidth);
								oPen.StartCap = LineCap.Round;
								oPen.EndCap = LineCap.Round;
							}
							
							// Process all of the points in this packet.
							for (int i = 0; i < pData.Length; i++)
							{
								BBPoint oNewPoint = pData[i];
								int iPressure = -1;
								if (pPressure != null)
								{
									iPressure = pPressure[i];
									// For example, pressure 300 of 1024 levels on a 70.56-unit
									// line gives about 20.7 units.
									deviceWidth = ((float)iPressure / (float)pPressureLevels) * lineWidth;
									if (oPen != null)
										oPen.Width = deviceWidth;
								}
								else
								{
									deviceWidth = lineWidth;
								}

								if (m_bShiftDown)
								{
									if (!m_bShiftPointSet)
									{
										m_oPointShift = oNewPoint;
									}
									if (m_bShiftPointSet)
									{
										if (m_eShiftDirection == ShiftDirectionEnum.Unknown)
										{
											float deltaX = Math.Abs(oNewPoint.X - m_oPointShift.X);
											float deltaY = Math.Abs(oNewPoint.Y - m_oPointShift.Y);
											if (deltaY > deltaX)
											{
												m_eShiftDirection = ShiftDirectionEnum.Vertical;
											}
											else if (deltaX > deltaY)
											{
												m_eShiftDirection = ShiftDirectionEnum.Horizontal;
											}
											else
											{
												m_eShiftDirection = ShiftDirectionEnum.Unknown;
											}
										}
										switch (m_eShiftDirection)
										{
											case ShiftDirectionEnum.Horizontal:
												oNewPoint.Y = m_oPointShift.Y;
												break;
											case ShiftDirectionEnum.Vertical:
												oNewPoint.X = m_oPointShift.X;
												break;
										}
									}
								}
								

								if (m_oPointLast != oNewPoint)
								{
									AddPoint(oNewPoint, iPressure);

									bool bPartialOpacity = false;
									// With translucent ink the circle around the shared joint is
									// clipped out, so the overlapping round ends of consecutive
									// segments are not painted twice and darkened.
									if (m_iOpacity < 255)
									{
										if (!m_bFirstPoint)
										{
											bPartialOpacity = true;
											var oCircle = new GraphicsPath();
											oCircle.AddEllipse(((float)m_oPointLast.X) - deviceWidth / 2.0f, ((float)m_oPointLast.Y) - deviceWidth / 2.0f, deviceWidth, deviceWidth);
											Region oClipRegion = new Region(oCircle);
											oCircle.Dispose();
											oGraphics.ExcludeClip(oClipRegion);
											oClipRegion.Dispose();
										}
									}
									if (bUsePressureSensitive)
									{
										// Since this is already using real pressure data, we only need to use the drawn in points.
										float flLastPressure = deviceWidth;
										// The starting width uses the previous point's pressure; a
										// previous point without positive pressure falls back to
										// the current width.
										if (m_iPressureLast > 0)
										{
											flLastPressure = (float)m_iPressureLast / (float)pPressureLevels * lineWidth;
										}
										// Starting edges reuse the end edges of the previous quad,
										// so the quads meet without gaps; they are computed fresh
										// only at the start of a stroke.
										BBPointF Offset1 = BBPointF.Empty;
										if (m_oPointLastOffset1.IsEmpty)
										{
											Offset1 = GraphicUtil.GetNormalFromLine((BBPointF)oNewPoint, (BBPointF)m_oPointLast, -flLastPressure / 2.0f);
										}
										else
										{
											Offset1 = m_oPointLastOffset1;
										}
										BBPointF Offset2 = BBPointF.Empty;
										if (m_oPointLastOffset2.IsEmpty)
										{
											Offset2 = GraphicUtil.GetNormalFromLine((BBPointF)oNewPoint, (BBPointF)m_oPointLast, flLastPressure / 2.0f);
										}
										else
										{
											Offset2 = m_oPointLastOffset2;
										}
										BBPointF LastOffset1 = GraphicUtil.GetNormalFromLine((BBPointF)m_oPointLast, (BBPointF)oNewPoint, deviceWidth / 2.0f);
										BBPointF LastOffset2 = GraphicUtil.GetNormalFromLine((BBPointF)m_oPointLast, (BBPointF)oNewPoint, -deviceWidth / 2.0f);
										m_oPressurePath.Reset();
										m_oPressurePoints[0] = Offset1;
										m_oPressurePoints[1] = LastOffset1;
										m_oPressurePoints[2] = LastOffset2;
										m_oPressurePoints[3] = Offset2;
										m_oPressurePath.AddLines(m_oPressurePoints.ToGDI());
										if (DradeZa.APreferences.Keg.RenderEngine != DradeZa.APreferences.RenderingEngine2D.Skia)
										{
											oGraphics.FillPath(oBrush, m_oPressurePath);
										}
										// Saved as the starting edge of the next quad.
										m_oPointLastOffset1 = LastOffset1;
										m_oPointLastOffset2 = LastOffset2;
									}
									else
									{
										if (DradeZa.APreferences.Keg.RenderEngine != DradeZa.APreferences.RenderingEngine2D.Skia)
										{
											oGraphics.DrawLine(oPen, (float)m_oPointLast.X, (float)m_oPointLast.Y, (float)oNewPoint.X, (float)oNewPoint.Y);
										}
									}
									if (bPartialOpacity)
									{
										oGraphics.ResetClip();
									}
									m_bFirstPoint = false;
									m_oPointLast = oNewPoint;
									m_iPressureLast = iPressure;
								}
							}
							if (oPen != null)
							{
								oPen.Dispose();
							}
							if (oBrush != null)
							{
								oBrush.Dispose();
							}
						}
						// Skia skips the direct GDI drawing above, so the canvas is invalidated to
						// show the new points.
						if (DradeZa.APreferences.Keg.RenderEngine == DradeZa.APreferences.RenderingEngine2D.Skia)
						{
							m_oDocumentCanvas.Invalidate();
						}
						break;
					
					case PenStylusModeEnu.Erasing:
						// Each packet point is hit-tested and erased, and under Skia each point
						// gets its own screen draw call.
						var eraser = _inputManager.CurrentInteraction as Mirilix.Windows.View.Input.Edit.EraseInk;
						if (eraser != null && !eraser.OverGadget)
						{
							for (int i = 0; i < pData.Length; i++)
							{
								BBPoint oNewPoint = pData[i];
								if (DradeZa.APreferences.Keg.RenderEngine != DradeZa.APreferences.RenderingEngine2D.Skia)
								{
									ProcessErasePoint(oGraphics, oNewPoint, viewScale);
								}
								else
								{
									m_oDocumentCanvas.DrawToScreen(surface => ProcessErasePoint(surface, oNewPoint, viewScale), false);
								}
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Asks the derived class which strokes the point hits and paints each hit over in
		/// translucent light gray with round caps and joins. It then adds the hits to
		/// m_oDeletedStrokes so DrawErase can repeat them on repaint. Strokes with fewer than two
		/// points add no path lines.
		/// </summary>
		private void ProcessErasePoint(Graphics pGraphics, BBPoint pPoint, float pViewScale)
        {
			List<DeletedStrokeItem> oDeletedStrokes = null;
			if (TryErasePoint(pPoint, out oDeletedStrokes))
			{
				foreach (DeletedStrokeItem oDeletedStroke in oDeletedStrokes)
				{
					float lineWidth = (oDeletedStroke.Width + ERASE_OFFSET) * pViewScale * Redline.BaseScaleX;

					// Redraw the region the special way.
					GraphicsPath oPath = new GraphicsPath();
					for (int i = 1; i < oDeletedStroke.Points.Length; i++)
					{
						BBPointF previousPoint = m_oDocumentCanvas.PDFToScreen(oDeletedStroke.Points[i - 1]);
						BBPointF point = m_oDocumentCanvas.PDFToScreen(oDeletedStroke.Points[i]);
						oPath.AddLine(previousPoint.X, previousPoint.Y, point.X, point.Y);
					}
					Pen pen = new Pen(Color.FromArgb(230, Color.LightGray), lineWidth);
					pen.StartCap = LineCap.Round;
					pen.EndCap = LineCap.Round;
					pen.LineJoin = LineJoin.Round;
					pGraphics.DrawPath(pen, oPath);
					pen.Dispose();
					oPath.Dispose();
				}
				if (m_oDeletedStrokes == null)
				{
					m_oDeletedStrokes = new List<DeletedStrokeItem>();
				}
				m_oDeletedStrokes.AddRange(oDeletedStrokes);
			}
		}

		/// <summary>
		/// Skia counterpart of the GDI overload. Each segment starts with MoveTo, so the path is
		/// separate segments whose round caps cover the joints, and the hits are remembered the
		/// same way.
		/// </summary>
		private void ProcessErasePoint(SKSurface surface, BBPoint pPoint, float pViewScale)
		{
			List<DeletedStrokeItem> oDeletedStrokes = null;
			if (TryErasePoint(pPoint, out oDeletedStrokes))
			{
				foreach (DeletedStrokeItem oDeletedStroke in oDeletedStrokes)
				{
					float lineWidth = (oDeletedStroke.Width + ERASE_OFFSET) * pViewScale * Redline.BaseScaleX;

					// Redraw the region the special way.
					var oPath = new SKPath();
					for (int i = 1; i < oDeletedStroke.Points.Length; i++)
					{
						BBPointF previousPoint = m_oDocumentCanvas.PDFToScreen(oDeletedStroke.Points[i - 1]);
						BBPointF point = m_oDocumentCanvas.PDFToScreen(oDeletedStroke.Points[i]);
						oPath.MoveTo(previousPoint.X, previousPoint.Y);
						oPath.LineTo(point.X, point.Y);
					}
					var oPaint = new SKPaint()
					{
						StrokeCap = SKStrokeCap.Round,
						StrokeJoin = SKStrokeJoin.Round,
						Color = Color.FromArgb(230, Color.LightGray).ToSKColor(),
						StrokeWidth = lineWidth
					};
					surface.Canvas.DrawPath(oPath, oPaint);
					oPath.Dispose();
					oPaint.Dispose();
				}
				if (m_oDeletedStrokes == null)
				{
					m_oDeletedStrokes = new List<DeletedStrokeItem>();
				}
				m_oDeletedStrokes.AddRange(oDeletedStrokes);
			}
		}

		public abstract void SetEraseItems(List<APenPlugin.PenEraseItem> pItems);

		public abstract List<BBPointF[]> ProcessEraseItem(PenEraseItem pEraseItem, out List<int[]> pPressure, out int pPressureLevels);

		public abstract void RecognizeText(DradeZa.Annotations.Annotation pAnnotation);

		/// <summary>
		/// Called on pen up and on page or document switch with the live lists, which may be empty;
		/// the base replaces the lists afterward rather than clearing them.
		/// </summary>
		protected abstract void AddStroke(List<BBPointF> pStroke, List<int> pPressure, int pPressureLevels);

		/// <summary>
		/// Must supply the hit strokes when it returns true, because both erase overloads iterate
		/// the list without a null check.
		/// </summary>
		protected abstract bool TryErasePoint(BBPoint pPoint, out List<DeletedStrokeItem> pDeletedStrokes);
		#endregion

		#region " Inner Types "
		/// <summary>
		/// Holds ink arrays, optional pressure arrays and their scale, plus the annotation they
		/// belong to; Tag and Dirty are free for the owner to set and start as null and false.
		/// </summary>
		public class PenEraseItem
		{
			private List<BBPointF[]> m_oInkItem;
			private List<int[]> m_oPressure;
			private int m_iPressureLevels;
			private AnnotationInk m_oAnnotationInk;
			private object m_oTag;
			private bool m_bDirty;

			public PenEraseItem(List<BBPointF[]> pInk, List<int[]> pPressure, int pPressureLevels, AnnotationInk pAnnotation)
			{
				m_oInkItem = pInk;
				m_oPressure = pPressure;
				m_iPressureLevels = pPressureLevels;
				m_oAnnotationInk = pAnnotation;
				m_oTag = null;
			}

			public List<BBPointF[]> Ink
			{
				get
				{
					return m_oInkItem;
				}
			}

			public List<int[]> Pressure
			{
				get
				{
					return m_oPressure;
				}
			}

			public int PressureLevels
			{
				get
				{
					return m_iPressureLevels;
				}
			}

			public AnnotationInk AnnotationInk
			{
				get
				{
					return m_oAnnotationInk;
				}
			}

			public object Tag
			{
				get
				{
					return m_oTag;
				}
				set
				{
					m_oTag = value;
				}
			}

			public bool Dirty
			{
				get
				{
					return m_bDirty;
				}
				set
				{
					m_bDirty = value;
				}
			}
		}

		/// <summary>
		/// Points are in PDF space, since the drawing code maps them with PDFToScreen; Width is in
		/// points and is scaled by zoom like the pen width.
		/// </summary>
		public class DeletedStrokeItem
		{
			private BBPointF[] m_oPoints;
			private float m_fWidth;

			public DeletedStrokeItem(BBPointF[] pPoints, float pWidth)
			{
				m_oPoints = pPoints;
				m_fWidth = pWidth;
			}

			public BBPointF[] Points
			{
				get
				{
					return m_oPoints;
				}
			}

			public float Width
			{
				get
				{
					return m_fWidth;
				}
			}
		}
		#endregion
	}
}
