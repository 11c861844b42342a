/*
 * Lets the user build a selection outline on a document page, either by clicking vertices joined
 * by straight or Bezier segments or by dragging out a rectangle, and hands the finished vertex
 * list to the abstract SelectPolygon. Vertices live in PDF space in m_oPDFVerts and are converted
 * to and from screen space through ActiveDocumentCanvas on every use. MouseDownLeft (through
 * DoAddVertex), MouseMoveLeft, MouseMove, MouseUpLeft and KeyDown move the tool between states
 * held in two fields: m_eFloatMode says whether a shape is in progress, and m_eDragMode says what
 * the current button drag is shaping. ProcessDynamicSegments walks the segment still being edited
 * for both Paint and the repaint-region code, so what is drawn and what is invalidated come from
 * the same logic. The Filter methods reject vertices, curves and closures that would make the
 * outline cross itself, and FinishDrawing or FinishRectangle end the interaction while Reset
 * returns it to idle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.ExtensionMethods;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using DradeZa.Util;

using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Enums.Preferences;

using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Units;

namespace Mirilix.Windows.View.Input.Select
{
    /// <summary>
    /// Selects a Poly or Rectangle
    /// </summary>
    public abstract class SelectPolyOrRectangle : AInteraction
    {
        /// <summary>
        /// Says what a left-button drag is shaping between press and release. DoAddVertex and
        /// MouseMoveLeft set it, Paint and ProcessDynamicSegments read it, and MouseUpLeft sets it
        /// back to None in its finally block whichever path the release takes.
        /// </summary>
        protected enum PolyDragModeEnum
        {
            Rectangle,          // making a rectangle
            Curve,              // drawing a curve
            CurveClose,         // dragging the initial/end location to close the polygon with curve handles
            None,
        }

        /// <summary>
        /// Says whether a shape is in progress. Line means vertices are being placed by clicks
        /// while the mouse floats the next segment, Rectangle means a two-click rectangle is
        /// waiting for its second corner, and None means idle or finished.
        /// </summary>
        protected enum PolyFloatModeEnum
        {
            Rectangle,          // two point rect selection
            Line,               // three point poly selection
            None,
        }

        /// <summary>
        /// Tolerance in screen pixels for treating two points as the same spot; a point counts only
        /// when both the X and the Y difference are below it. With the first vertex at (100,100), a
        /// click at (104,95) hits it (4 and 5 are under 6), while a click at (106,100) does not.
        /// </summary>
        private const float PixelResolution = 6f;

        /// <summary>
        /// The outline in PDF coordinates, guarded by locking on the list itself. The list object
        /// is created once in the constructor and only cleared or edited in place afterwards, so
        /// the reference handed to UnitsManager.SetAdditionalSnapPoints in Init keeps tracking the
        /// current vertices.
        /// </summary>
        protected List<PolyPointItem> m_oPDFVerts;
        /// <summary>
        /// Last mouse position in screen space after any snapping. Paint and ProcessDynamicSegments
        /// use it as the loose end of the segment being drawn, and Reset sets it to Empty.
        /// </summary>
        private BBPointF m_oScreenMousePoint;
        /// <summary>
        /// Raw position of the last press, before snapping. MouseMoveLeft measures against it to
        /// decide when a drag has gone far enough to become a curve; MouseUpLeft sets it to Empty.
        /// </summary>
        private BBPointF m_oScreenMouseDownPoint;
        /// <summary>
        /// Set when BeginGettingLine refuses to start a shape. While set, MouseUpLeft and
        /// MouseMoveLeft return at once; a later accepted start or Reset clears it.
        /// </summary>
        private bool m_bGetLineAborted;
        /// <summary>
        /// One-shot flag: MouseMove clears it and ignores that single event.
        /// </summary>
        private bool m_bSkipNextMouseMove;

        protected PolyDragModeEnum m_eDragMode;
        protected PolyFloatModeEnum m_eFloatMode;
        /// <summary>
        /// When not Empty, SetScreenMousePoint puts this point and the raw incoming position into
        /// the repaint box instead of the snapped mouse point. It starts Empty, and
        /// SkipNextMouseMove sets it back to Empty.
        /// </summary>
        protected BBPointF m_oTotalSegmentLengthEndPoint;

        /// <summary>
        /// Extra screen rectangle added, padded, to every repaint region while it is not Empty;
        /// Reset sets it back to Empty.
        /// </summary>
        protected BBRectangleF _textRect = BBRectangleF.Empty;

        /// <summary>
        /// Receives a fresh deep copy of the vertices when drawing finishes, so the receiver can
        /// keep or change it without touching the tool's own list.
        /// </summary>
        protected abstract void SelectPolygon(List<PolyPointItem> pPoints);

        /// <summary>
        /// Creates a SelectPolyOrRectangle Tool
        /// </summary>
        public SelectPolyOrRectangle(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            IsComplete = false;

            m_oPDFVerts  = new List<PolyPointItem>();
            m_bSkipNextMouseMove = false;

            m_oTotalSegmentLengthEndPoint = BBPointF.Empty;
        }

        /// <summary>
        /// Makes the next MouseMove call a no-op and clears the segment-length end point, so the
        /// next repaint box goes back to using the mouse point.
        /// </summary>
        protected void SkipNextMouseMove()
        {
            m_bSkipNextMouseMove = true;
            m_oTotalSegmentLengthEndPoint = BBPointF.Empty;
        }

        /// <summary>
        /// Accepts any document security flags, so these flags never disable the tool.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return true;
        }

        /// <summary>
        /// Vertices are stored in the PDF space of one page, so changing page drops the shape in
        /// progress.
        /// </summary>
        public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            Reset();
        }

        public override void OnDocumentContextSwitch(DocumentContext pDocumentContext)
        {
            Reset();
        }

        /// <summary>
        /// When the subclass allows it, registers the live vertex list as extra snap targets so the
        /// cursor can snap to vertices already placed; Reset removes them again.
        /// </summary>
        public override void Init()
        {
            base.Init();

            if (AllowSnapVerts)
            {
                UnitsManager.SetAdditionalSnapPoints(m_oPDFVerts);
            }
        }

        /// <summary>
        /// Read-only view over the live list rather than a snapshot, so it shows later edits.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<PolyPointItem> Verts => m_oPDFVerts;

        /// <summary>
        /// Becomes true in FinishDrawing and DoCloseInteraction. MouseDownLeft checks it and resets
        /// the tool before the next press starts a new shape.
        /// </summary>
        public bool IsComplete { get; protected set; }

        #region Virtuals

        /// <summary>
        /// True to allow snapping to outline points
        /// </summary>
        protected virtual bool AllowSnapVerts => false;
            

        /// <summary>
        /// True to allow self intersections
        /// </summary>
        protected virtual bool AllowSelfIntersection => false;

        /// <summary>
        /// True to allow arcs
        /// </summary>
        protected virtual bool AllowCurves => true;

        /// <summary>
        /// True to allow unclosed shapes
        /// </summary>
        protected virtual bool AllowUnclosed => false;

        /// <summary>
        /// True to allow the redline to be a polygon shape
        /// </summary>
        protected virtual bool AllowPolygon => true;

        /// <summary>
        /// True to allow the shape to be a rectangle
        /// </summary>
        protected virtual bool AllowRectangle => true;

        /// <summary>
        /// True to allow the shape to be closed by clickig
        /// </summary>
        protected virtual bool AllowClickClosed => true;

        /// <summary>
        /// Number of points required
        /// </summary>
        protected virtual int PointCountRequired {  get { return -1; } }

        /// <summary>
        /// Virtual used to determine whether the line should be drawn.
        /// </summary>
        /// <param name="pPoint">The point we are starting from</param>
        /// <returns>False if we should be ending</returns>
        protected virtual bool BeginGettingLine(BBPointF pPoint)
        {
            // The default lets every shape start. A false return makes DoAddVertex set
            // m_bGetLineAborted and place no vertex.
            return true;
        }

        /// <summary>
        /// Called when a vert is added
        /// </summary>
        protected virtual void VertAdded(PolyPointItem pPoint)
        {
            // Refreshes the whole display only when the list has just reached one vertex, that is,
            // when a new shape has just begun.
            if (m_oPDFVerts.Count == 1)
            {
                ((IRefreshView) Redline.Core).RefreshDisplay();
            }
        }

        /// <summary>
        /// Called when a handle bar is manipulated
        /// </summary>
        protected virtual void HandleBarUpdated(PolyPointItem pPoint) { }

        /// <summary>
        /// Virtual used to draw the closing line while the shape is being drawn
        /// </summary>
        protected virtual void DrawClosingLine(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics) { }

        #endregion Virtuals

        #region Verts

        /// <summary>
        /// Deep-copies each vertex under the lock. Callers can then read or change the snapshot
        /// without holding the lock; MouseUpLeft edits clones this way and writes them back by
        /// index.
        /// </summary>
        protected List<PolyPointItem> ClonePDFVerts()
        {
            lock (m_oPDFVerts)
            {
                List<PolyPointItem> oClone = new List<PolyPointItem>();
                foreach (PolyPointItem oPoint in m_oPDFVerts)
                {
                    oClone.Add(oPoint.Clone());
                }             
                return oClone;
            }
        }

        /// <summary>
        /// Converts a screen point to PDF space. Any index at or past Count appends a single new
        /// item at the end, so passing Count adds a vertex; a smaller index overwrites only the
        /// Point of the existing item.
        /// </summary>
        protected void SetScreenVert(BBPointF p, int index)
        {
            lock (m_oPDFVerts)
            {
                DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
                if (index >= m_oPDFVerts.Count)
                    m_oPDFVerts.Add(new PolyPointItem(oDocumentCanvas.ScreenToPDF(p)));
                else
                    m_oPDFVerts[index].Point = oDocumentCanvas.ScreenToPDF(p);
            }
        }

        /// <summary>
        /// Takes no lock and does no range check, so the index must be below Count or the list
        /// indexer throws.
        /// </summary>
        protected BBPointF GetScreenVert(int index)
        {
            return ActiveDocumentCanvas.PDFToScreen(m_oPDFVerts[index].Point);
        }

        protected BBPointF GetScreenPoint(PolyPointItem pPoint)
        {
            return ActiveDocumentCanvas.PDFToScreen(pPoint.Point);
        }

        /// <summary>
        /// Returns the live item, not a copy, so changes made through it change the outline. An
        /// empty list makes the index -1 and throws.
        /// </summary>
        protected PolyPointItem LastPDFPolyPoint
        {
            get
            {
                lock (m_oPDFVerts)
                {   
                    return m_oPDFVerts[m_oPDFVerts.Count - 1];
                }
            }
        }

        /// <summary>
        /// Same precondition as LastPDFPolyPoint: the list must hold at least one vertex.
        /// </summary>
        protected BBPointF LastPDFVert
        {
            get
            {
                lock (m_oPDFVerts)
                {   
                    return m_oPDFVerts[m_oPDFVerts.Count - 1].Point;
                }
            }
        }

        /// <summary>
        /// The nested lock taken inside LastPDFVert is on the same object from the same thread, so
        /// re-entering it does not block.
        /// </summary>
        protected BBPointF LastScreenVert
        {
            get
            {
                lock (m_oPDFVerts)
                {
                    return ActiveDocumentCanvas.PDFToScreen(LastPDFVert);
                }
            }
        }

        /// <summary>
        /// Index 0 requires at least one vertex.
        /// </summary>
        protected BBPointF FirstPDFVert
        {
            get
            {
                lock (m_oPDFVerts)
                {
                    return m_oPDFVerts[0].Point;
                }
            }
        }

        protected BBPointF FirstScreenVert
        {
            get
            {
                lock (m_oPDFVerts)
                {
                    return ActiveDocumentCanvas.PDFToScreen(FirstPDFVert);
                }
            }
        }


        /// <summary>
        /// The last point that was added by a mouse move during the MouseMove events.  This is
        /// different from the vertexes since this is where your mouse is when you go to start 
        /// adding vertexes.
        /// </summary>
        protected BBPointF PDFMousePoint
        {
            // The stored value is in screen space, so each read converts it with the canvas's
            // current mapping.
            get
            {
                return ActiveDocumentCanvas.ScreenToPDF(m_oScreenMousePoint);
            }

            // The setter stores the screen form directly and does not snap, notify or invalidate,
            // unlike the ScreenMousePoint setter.
            set
            {
                m_oScreenMousePoint = ActiveDocumentCanvas.PDFToScreen(value);
            }
        }

        /// <summary>
        /// Moves the floating mouse point and repaints only what changed. The region collects the
        /// old dynamic segments and the old closing span before the point moves, then the new
        /// segments after, so both the stale and the fresh rubber band are repainted. pUpdateMouse
        /// controls the MousePointUpdated call and pDoSnap controls snapping.
        /// </summary>
        protected void SetScreenMousePoint(BBPointF pValue, bool pUpdateMouse, bool pDoSnap)
        {
            float oInflateWithBoarder = InvalidateInflator;
            DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
            // Counted before the update; when no vertex exists, no repaint region is built and
            // nothing is invalidated.
            int nCount = m_oPDFVerts.Count;

            Region oUpdateRegion = new Region();
            oUpdateRegion.MakeEmpty();
            // 
            // here we add the big segment's region
            if (nCount > 0)
            {
                // Called while m_oScreenMousePoint still holds the old position, so the boxes
                // cover what the last paint drew. The extra box spans from the old mouse point to
                // the first vertex: first vertex (10,10), old mouse (50,30) and padding 12 give
                // (-2,-2) to (62,42).
                UnionCurrentInvalidationRegion(oDocumentCanvas, oUpdateRegion);
                BBRectangleF oRect = GraphicUtil.FindBoundingBoxPoints(ScreenMousePoint, GetScreenVert(0));

                oRect.Inflate(oInflateWithBoarder, oInflateWithBoarder);
                oUpdateRegion.Union(oRect.ToGDI());
            }

            if (pDoSnap)
            {
                // With SHIFT held, snap support enabled and a vertex present, the point is first
                // constrained by GetShiftPoint against an anchor vertex in PDF space, and then
                // snapped using the angle it reports. Every other case snaps straight in screen
                // space.
                if (SHIFTDown)
                {
                    if (SupportSnapToContent || SupportSnapToMarkup)
                    {
                        if (nCount > 0)
                        {
                            PDFVectorDataSnapAngle eSnapAngle;

                            BBPointF oPDFValue = oDocumentCanvas.ScreenToPDF(pValue);
                            BBPointF oPDFAnchor = LastPDFVert;
                            // While a closing curve is being dragged, the mouse is shaping the
                            // handle at the first vertex, so the constraint is anchored there
                            // instead of at the last vertex.
                            if(m_eDragMode == PolyDragModeEnum.CurveClose)
                            {
                                oPDFAnchor = FirstPDFVert;
                            }

                            BBPointF oPDFShift = GetShiftPoint(oPDFValue, oPDFAnchor, out eSnapAngle);
                            m_oScreenMousePoint = oDocumentCanvas.PDFToScreen(UnitsManager.GetSnapPointPDF(oDocumentCanvas, oPDFShift, eSnapAngle, SupportSnapToContent, SupportSnapToMarkup, true));
                        }
                        else
                        {
                            m_oScreenMousePoint = UnitsManager.GetSnapPointScreen(oDocumentCanvas, pValue, SupportSnapToContent, SupportSnapToMarkup, true);
                        }
                    }
                    else
                    {
                        m_oScreenMousePoint = UnitsManager.GetSnapPointScreen(oDocumentCanvas, pValue, SupportSnapToContent, SupportSnapToMarkup, true);
                    }
                }
                else
                {
                    m_oScreenMousePoint = UnitsManager.GetSnapPointScreen(oDocumentCanvas, pValue, SupportSnapToContent, SupportSnapToMarkup, true);
                }
            }
            else
            {
                // No snapping: the raw position is stored as given.
                m_oScreenMousePoint = pValue;
            }

            if (pUpdateMouse)
            {
                // Subclass hook, called with the new point in PDF space.
                MousePointUpdated(PDFMousePoint);
            }

            // here we're adding the other segments
            // get all the segments that are currently dynamic
            if (nCount > 0)
            {
                // Second pass after the move, so the region now also holds the dynamic segments at
                // the new mouse position.
                UnionCurrentInvalidationRegion(oDocumentCanvas, oUpdateRegion);

                List<BBPointF> oSegmentPoints = new List<BBPointF>();

                for (int i = 0; i < m_oPDFVerts.Count; i++)
                {
                    oSegmentPoints.Add(GetScreenVert(i));
                }

                // The box spans every vertex plus the loose end. When a segment-length end point
                // is set, that point and the unsnapped input are used in place of the snapped
                // mouse point.
                if (m_oTotalSegmentLengthEndPoint.IsEmpty)
                    oSegmentPoints.Add(ScreenMousePoint);
                else
                {
                    oSegmentPoints.Add(m_oTotalSegmentLengthEndPoint);
                    oSegmentPoints.Add(pValue);
                }

                BBRectangleF oRect = GraphicUtil.FindBoundingBoxPoints(oSegmentPoints);

                oRect.Inflate(oInflateWithBoarder, oInflateWithBoarder);
                oUpdateRegion.Union(oRect.ToGDI());

                if (_textRect != BBRectangleF.Empty)
                {
                    oRect = _textRect;
                    oRect.Inflate(oInflateWithBoarder, oInflateWithBoarder);
                    oUpdateRegion.Union(oRect.ToGDI());
                }

                // The GDI Region is disposed once the invalidation is done.
                oDocumentCanvas.Invalidate(oUpdateRegion);
            }
            // Disposed on every path, including when nothing was invalidated because the list was
            // empty.
            oUpdateRegion.Dispose();
        }

        /// <summary>
        /// Setting it always snaps, calls MousePointUpdated and invalidates; code that needs the
        /// raw position calls SetScreenMousePoint with pDoSnap false.
        /// </summary>
        protected BBPointF ScreenMousePoint
        {
            get
            {
                return m_oScreenMousePoint;
            }

            set
            {
                SetScreenMousePoint(value, true, true);
            }
        }
        
        /// <summary>
        /// Runs the same segment walk that Paint draws with, but each handler adds a padded
        /// bounding box to pRegion instead of drawing. A Bezier curve lies inside the hull of its
        /// four points, so the box of those four points covers the curve. The returned flag is not
        /// used by the callers in this class.
        /// </summary>
        private bool UnionCurrentInvalidationRegion(DocumentCanvas pDocumentCanvas, Region pRegion)
        {
            BBRectangleF oRect;
            float oInflateWithBoarder = InvalidateInflator;

            return ProcessDynamicSegments(pDocumentCanvas,

                delegate(BBPointF p1, BBPointF p2)
                {
                    oRect = GraphicUtil.FindBoundingBoxPoints(p1, p2);
                    oRect.Inflate(oInflateWithBoarder, oInflateWithBoarder);
                    pRegion.Union(oRect.ToGDI());
                },

                delegate(BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4)
                {
                    oRect = GraphicUtil.FindBoundingBoxPoints(p1, p2, p3, p4);
                    oRect.Inflate(oInflateWithBoarder, oInflateWithBoarder);
                    pRegion.Union(oRect.ToGDI());
                },

                delegate(BBPointF p1, BBPointF p2)
                {
                    oRect = GraphicUtil.FindBoundingBoxPoints(p1, p2);
                    oRect.Inflate(oInflateWithBoarder, oInflateWithBoarder);
                    pRegion.Union(oRect.ToGDI());
                }
            );
        }

        /// <summary>
        /// Padding in screen pixels added on every side of each repaint box. The handle square that
        /// Paint draws reaches 4 pixels past its centre, so the padding has to stay larger than
        /// that for the square to be repainted.
        /// </summary>
        protected virtual float InvalidateInflator { get { return 12; } }

        #endregion Verts

        #region Event Handlers
        /// <summary>
        /// Removes the newest vertex, but only while a polyline is in progress. When that empties
        /// the list, the tool goes back to idle and the whole view is refreshed. It returns false
        /// in any other state, which InterceptUndo passes on.
        /// </summary>
        protected virtual bool UndoLastPoint()
        {
            if (m_eFloatMode == PolyFloatModeEnum.Line && m_oPDFVerts.Count > 0)
            {
                lock (m_oPDFVerts)
                {   
                    m_oPDFVerts.RemoveAt(m_oPDFVerts.Count - 1);
                }
                if (m_oPDFVerts.Count == 0)
                {
                    m_eFloatMode = PolyFloatModeEnum.None;
                    ((IRefreshView) Redline.Core).RefreshDisplay();
                }
                ActiveDocumentCanvas.Invalidate();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Claims the undo command only while a vertex was removed, so the normal undo runs
        /// otherwise.
        /// </summary>
        public override bool InterceptUndo()
        {
            if (UndoLastPoint())
                return true;
            else
                return false;
        }
        
        /// <summary>
        /// Redo leaves this tool for the default interaction and reports the redo as not handled.
        /// </summary>
        public override bool InterceptRedo()
        {
            InputManager.SetDefaultInteraction();
            return false;
        }

        public override bool InterceptsUndoRedo => true;

        /// <summary>
        /// Reports Yes whenever any vertex exists; the undo itself, through UndoLastPoint, only
        /// removes a vertex in Line float mode.
        /// </summary>
        public override UndoRedoRetVal CanUndo
        {
            get
            {
                if (m_oPDFVerts.Count > 0)
                {
                    return UndoRedoRetVal.Yes;
                }
                return UndoRedoRetVal.Default;
            }
        }

        public override UndoRedoRetVal CanRedo
        {
            get
            {
                return UndoRedoRetVal.Default;
            }
        }

        protected virtual void MousePointUpdated(BBPointF pPDFMousePoint) { }

        /// <summary>
        /// Clears the vertices in place under the lock, both mode fields, the abort flag, the extra
        /// snap points, completion and the text rectangle before the base reset runs.
        /// </summary>
        public override void Reset()
        {
            lock (m_oPDFVerts)
            {
                m_oPDFVerts.Clear();
            }
            m_oScreenMousePoint = BBPointF.Empty;
            m_eFloatMode = PolyFloatModeEnum.None;
            m_eDragMode = PolyDragModeEnum.None;
            m_bGetLineAborted = false;
            UnitsManager.ClearAdditionalSnapPoints();
            IsComplete = false;
            _textRect = BBRectangleF.Empty;
            base.Reset();
        }

        /// <summary>
        /// While a polyline is in progress, auto-pan follows plain mouse moves, because the next
        /// vertex is placed by a click after moving without a held button.
        /// </summary>
        protected internal override AutoPanTypeEnu AutoPan
        {
            get
            {
                if (m_eFloatMode == PolyFloatModeEnum.Line)
                {
                    return AutoPanTypeEnu.MouseMove;
                }
                return base.AutoPan;
            }
        }

        /// <summary>
        /// The shape preference decides what CTRL does. When it is not MouseDown, a drag makes a
        /// curve unless CTRL is held; when it is MouseDown, a curve is made only while CTRL is
        /// held.
        /// </summary>
        private bool ShouldCurve
        {
            get
            {
                if (APreferences.Keg.DragBehaviorForShapes != DragBehaviorForShapesEnum.MouseDown)
                {
                    return !CTRLDown;
                }
                else
                {
                    return CTRLDown;
                }   
            }
        }

        /// <summary>
        /// Handles one press at a screen position with its click count. The mouse point is updated
        /// and snapped first, so every later test in this method uses the snapped position. The
        /// SHIFT lock is released in the finally block on every path, including the early returns.
        /// </summary>
        public void DoAddVertex(float pX, float pY, int pClicks, bool pDoSnap = true)
        {
            try
            {
                m_oScreenMouseDownPoint = new BBPointF(pX, pY);
                SetScreenMousePoint(m_oScreenMouseDownPoint, true, pDoSnap);   

                switch (m_eFloatMode)
                {
                    // Idle: only a single click starts a shape, so a double click in idle state
                    // does nothing here.
                    case PolyFloatModeEnum.None:
                        if (pClicks == 1)
                        {
                            // The start vertex comes from its own snap call on the raw press
                            // position, separate from the mouse-point update above.
                            BBPointF oScreenPoint = pDoSnap ?
                                 UnitsManager.GetSnapPointScreen(ActiveDocumentCanvas, new BBPointF(pX, pY), SupportSnapToContent, SupportSnapToMarkup, false)
                                 : new BBPointF(pX, pY);           // start
                            
                            // A veto leaves the abort flag set, which blocks the following move
                            // and release handlers until a later start succeeds.
                            if (!BeginGettingLine(oScreenPoint))
                            {
                                m_bGetLineAborted = true;
                                return;
                            }
                            m_bGetLineAborted = false;

                            lock (m_oPDFVerts)
                            {
                                m_oPDFVerts.Clear();
                            }
                            m_eFloatMode = PolyFloatModeEnum.Line;

                            // With no fixed count, or more than three points required, a press may
                            // start a curve or a rectangle drag. With one to three required, no
                            // rectangle is possible. For example, PointCountRequired 2 with curves
                            // allowed always starts a Curve drag, while -1 with curves off and
                            // rectangles on starts a Rectangle drag.
                            if (PointCountRequired < 0 || PointCountRequired > 3)
                            {
                                if (AllowPolygon && AllowCurves && ShouldCurve)
                                    m_eDragMode = PolyDragModeEnum.Curve;
                                else if (AllowRectangle)
                                    m_eDragMode = PolyDragModeEnum.Rectangle;
                                else
                                    m_eDragMode = PolyDragModeEnum.None;

                            }
                            else
                            {
                                if(AllowPolygon && AllowCurves)
                                    m_eDragMode = PolyDragModeEnum.Curve;
                                else
                                    m_eDragMode = PolyDragModeEnum.None;
                            }
                                
                            // Index 0 on the list that was just cleared appends the first vertex.
                            SetScreenVert(oScreenPoint, 0);
                            VertAdded(LastPDFPolyPoint);
                        }
                        break;

                    case PolyFloatModeEnum.Line:
                        // Prevents a double-click from adding a shared vertex
                        // that would not be the endpoint of any segment
                        BBPointF oScreenMousePoint = PDFMousePoint;
                        // The variable named oScreenMousePoint above holds the PDF mouse point,
                        // while oScreenMouse holds the screen one.
                        BBPointF oScreenMouse = ScreenMousePoint;
                        int oVertexCount = m_oPDFVerts.Count;
                        // Exact PDF equality with the second-to-last vertex is needed, and neither
                        // side of that segment may have a handle. With vertices A and B and the
                        // snapped click landing exactly on A, nothing is added.
                        if (oVertexCount > 1 && oScreenMousePoint == m_oPDFVerts[oVertexCount - 2].Point 
                            && !m_oPDFVerts[oVertexCount - 1].HasControlPointNext 
                            && !m_oPDFVerts[oVertexCount - 2].HasControlPointPrev)
                        {
                            break;
                        }
                        
                        // When the last vertex has an outgoing handle and the click lands within
                        // PixelResolution of that vertex (oCtrl holds the vertex's own screen
                        // position), the handle is collapsed onto the vertex, the view is
                        // refreshed and no vertex is added.
                        if (m_oPDFVerts.Count > 0)
                        {
                            PolyPointItem oLast = m_oPDFVerts[m_oPDFVerts.Count - 1];
                            if (oLast.HasControlPointNext)
                            {
                                DocumentCanvas oDC = ActiveDocumentCanvas;
                                BBPointF oCtrl = oDC.PDFToScreen(oLast.Point);

                                if (Math.Abs(oCtrl.X - oScreenMouse.X) < PixelResolution
                                    && Math.Abs(oCtrl.Y - oScreenMouse.Y) < PixelResolution)
                                {
                                    oLast.ControlPointNext = oLast.Point;
                                    ((IRefreshView) Redline.Core).DoViewRefresh(oDC.DocumentContext.Document, GraphicsUtil.RefreshFlags.Default);
                                    break;
                                }
                            }
                        }

                        // Click-to-close needs at least two vertices, a closing segment that
                        // passes FilterLastPoint, and a click within PixelResolution of the first
                        // vertex on both axes.
                        if (AllowClickClosed && (m_oPDFVerts.Count > 1 && !FilterLastPoint(m_oPDFVerts[0].Point) && Math.Abs(GetScreenVert(0).X - oScreenMouse.X) < PixelResolution 
                            && Math.Abs(GetScreenVert(0).Y - oScreenMouse.Y) < PixelResolution))
                        {
                            // With curves wanted, the click only enters CurveClose; MouseUpLeft
                            // finishes the shape and decides whether the release shaped a handle.
                            if (AllowCurves && ShouldCurve)
                            {
                                m_eDragMode = PolyDragModeEnum.CurveClose;
                                break;
                            }
                            // An unclosed shape is closed by repeating the first vertex at the end
                            // of the list.
                            if (AllowUnclosed)
                            {
                                SetScreenVert(FirstScreenVert, m_oPDFVerts.Count);
                                VertAdded(LastPDFPolyPoint);
                            }
                            FinishDrawing();
                        }
                        else if (!FilterLastPoint(PDFMousePoint))
                        {
                            // && binds tighter than ||, so a double click finishes with at least
                            // three vertices, or with two when unclosed shapes are allowed. A
                            // closed two-vertex shape also finishes if any of its four handles
                            // exists, because a curved pair can enclose an area while a straight
                            // pair cannot.
                            if (pClicks == 2 && CanDoubleClickToEnd)
                            {
                                bool bFinish = AllowUnclosed && oVertexCount > 1 || oVertexCount > 2;
                                if (!bFinish && oVertexCount == 2)
                                {
                                    bFinish = m_oPDFVerts[0].HasControlPointPrev 
                                              || m_oPDFVerts[0].HasControlPointNext 
                                              || m_oPDFVerts[1].HasControlPointPrev 
                                              || m_oPDFVerts[1].HasControlPointNext;
                                }
                                if (bFinish)
                                {   
                                    FinishDrawing();
                                    break;
                                }
                            }
                            // Skips a vertex identical to the last one, such as the second click
                            // of a double click on the same spot.
                            if (LastPDFVert != PDFMousePoint)
                            {
                                lock (m_oPDFVerts)
                                {   
                                    m_oPDFVerts.Add(new PolyPointItem(PDFMousePoint));
                                }
                                VertAdded(LastPDFPolyPoint);
                            }
                            // With a fixed count, reaching it finishes automatically: with
                            // PointCountRequired 3, the third accepted click finishes. With the
                            // default of -1 this never matches.
                            if (m_oPDFVerts.Count == PointCountRequired)
                            {
                                FinishDrawing();
                            }
                        }
                        break;
                }
            }
            finally
            {
                // Dynamic InputManager controls the Shift Lock and should always be active.
                InputManager.SetSHIFTLock(false);
            }
        }

        /// <summary>
        /// Subclasses return false to stop a double click from finishing the shape in DoAddVertex.
        /// </summary>
        protected virtual bool CanDoubleClickToEnd => true;

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // A press after completion first clears the finished shape, so the press starts a new
            // one.
            if (IsComplete)
                Reset();

            if(!IsValidPoint(null, new BBPointF(e.X, e.Y)))
            {
                return;
            }

            DoAddVertex(e.X, e.Y, e.Clicks);
        }

        public override void MouseUpLeft(MouseEventArgs pMouseEventArgs, Annotation pAnnotation)
        {
            if (!IsValidPoint(null, new BBPointF(pMouseEventArgs.X, pMouseEventArgs.Y)))
            {
                return;
            }

            try
            {
                // A start refused by BeginGettingLine leaves nothing for the release to finish.
                if (m_bGetLineAborted)
                    return;
                
                m_oScreenMouseDownPoint = BBPointF.Empty;

                BBPointF oScreenMouse = ScreenMousePoint;
                // A snapshot taken before any change. Edits below go into clones and are copied
                // back by index under the lock.
                List<PolyPointItem> oSnappedSaveVerts = ClonePDFVerts();
                int nCount = oSnappedSaveVerts.Count;
                switch (m_eDragMode)
                {
                    // With no drag in progress, a release matters only as the second click of a
                    // two-click rectangle: it finishes when at least PixelResolution away from the
                    // first corner on either axis, and otherwise discards the rectangle.
                    case PolyDragModeEnum.None:
                        if (m_eFloatMode != PolyFloatModeEnum.Rectangle)
                            return;

                        
                        if (Math.Abs(GetScreenVert(0).X - ScreenMousePoint.X) >= PixelResolution 
                            || Math.Abs(GetScreenVert(0).Y - ScreenMousePoint.Y) >= PixelResolution)
                        {
                            FinishRectangle();
                        }
                        else
                        {
                            Reset();
                        }

                        break;

                    // A rectangle drag finishes once the release is at least PixelResolution away
                    // from the first corner. A short press becomes a two-click rectangle when
                    // polygons are not allowed; otherwise it stays in Line mode and the press acts
                    // as the first polygon vertex.
                    case PolyDragModeEnum.Rectangle:
                        if (Math.Abs(GetScreenVert(0).X - ScreenMousePoint.X) >= PixelResolution 
                            || Math.Abs(GetScreenVert(0).Y - ScreenMousePoint.Y) >= PixelResolution)
                        {
                            FinishRectangle();
                        }
                        else if (!AllowPolygon)
                        {
                            m_eFloatMode = PolyFloatModeEnum.Rectangle;
                        }

                        break;

                    // Releasing away from the last vertex turns the drag into that vertex's
                    // handles. When an earlier vertex exists, the curve it would make from that
                    // vertex is first checked for crossing itself, and the release is dropped if
                    // it does.
                    case PolyDragModeEnum.Curve:
                        if (nCount > 0)
                        {
                            if (Math.Abs(GetScreenVert(nCount - 1).X - oScreenMouse.X) >= PixelResolution 
                                || Math.Abs(GetScreenVert(nCount - 1).Y - oScreenMouse.Y) >= PixelResolution)
                            {
                                PolyPointItem oNudge = oSnappedSaveVerts[nCount - 1];
                                BBPointF oScreenMouseEnd = PDFMousePoint;

                                if (nCount > 1)
                                {
                                    PolyPointItem oPrev = oSnappedSaveVerts[nCount - 2];
                                    BBPointF oPrev1 = oPrev.Point;
                                    BBPointF oPrev2;
                                    if (oPrev.HasControlPointNext)
                                    {
                                        oPrev2 = oPrev.ControlPointNext;
                                    }
                                    else
                                    {
                                        oPrev2 = oPrev1;
                                    }

                                    // Works in PDF space, which is why FilterCurve gets false for
                                    // its screen-space flag. A zero-length drag uses the shared
                                    // vertex itself to avoid a degenerate direction.
                                    BBPointF oShared = oNudge.Point;
                                    BBPointF oNext2;   
                                    float nLineLength = GraphicUtil.LineLength(oShared, oScreenMouseEnd);
                                    if (!BBMath.IsZero(nLineLength))
                                    {
                                        oNext2 = GraphicUtil.GetLineIndent(oShared, oScreenMouseEnd, nLineLength);
                                    }
                                    else
                                    {
                                        oNext2 = oShared;
                                    }

                                    if (FilterCurve(oPrev1, oPrev2, oNext2, oShared, false))
                                    {
                                        return;
                                    }
                                }

                                Region oUpdateRegion = new Region();
                                oUpdateRegion.MakeEmpty();
                                
                                DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;

                                // add the polygin redline segment region
                                UnionCurrentInvalidationRegion(oDocumentCanvas, oUpdateRegion);
                                // Sets the handles from the mouse position; the flag is true only
                                // when the vertex is the first one.
                                oNudge.SetControlPointSmooth(oScreenMouseEnd, nCount == 1);

                                // Copies the edited clone back only if the list still has that
                                // index.
                                if (m_oPDFVerts.Count >= nCount)
                                {
                                    lock (m_oPDFVerts)
                                    {
                                        m_oPDFVerts[nCount - 1] = oNudge.Clone();
                                    }
                                }
                                HandleBarUpdated(oNudge);
                                // The region was gathered before the handles changed, so the old
                                // rubber band is repainted.
                                oDocumentCanvas.Invalidate(oUpdateRegion);
                                oUpdateRegion.Dispose();
                            }
                        }
                        break;

                    case PolyDragModeEnum.CurveClose:
                        {
                            // releasing after a drag
                            BBPointF oScreenStart = FirstScreenVert;
                            // Releasing near the first vertex means no handle was dragged out, so
                            // the shape closes with whatever handles it already has.
                            if (Math.Abs(oScreenStart.X - oScreenMouse.X) < PixelResolution 
                                && Math.Abs(oScreenStart.Y - oScreenMouse.Y) < PixelResolution)
                            {
                                if (AllowUnclosed)
                                {
                                    SetScreenVert(FirstScreenVert, oSnappedSaveVerts.Count);
                                    VertAdded(LastPDFPolyPoint);
                                }

                                FinishDrawing();
                            }
                            else
                            {
                                // A dragged release sets handles at the first vertex from the
                                // mouse position and from oPDFTarget, a point derived by
                                // GetLineIndent from the first vertex toward the mouse over the
                                // full distance between them.
                                BBPointF oPDFStart = FirstPDFVert;
                                BBPointF oPDFEnd = PDFMousePoint;
                                BBPointF oPDFTarget = GraphicUtil.GetLineIndent(oPDFStart, oPDFEnd, GraphicUtil.LineLength(oPDFStart, oPDFEnd));
                                // Unclosed shapes get their closing handles split: the first
                                // vertex takes one pair and the repeated first vertex appended at
                                // the end takes the other.
                                if (AllowUnclosed)
                                {
                                    PolyPointItem oPoly1 = oSnappedSaveVerts[0];
                                    oPoly1.SetControlPoints(oPoly1.Point, oPDFEnd);
                                    lock (m_oPDFVerts)
                                    {
                                        m_oPDFVerts[0] = oPoly1.Clone();
                                    }
                                    HandleBarUpdated(oPoly1);

                                    SetScreenVert(FirstScreenVert, nCount);
                                    PolyPointItem oPolyEnd = LastPDFPolyPoint;
                                    oPolyEnd.SetControlPoints(oPDFTarget, oPolyEnd.Point);
                                    VertAdded(oPolyEnd);
                                }
                                else
                                {   
                                    // The handles are set on the cloned vertex and copied back
                                    // into the live list.
                                    oSnappedSaveVerts[0].SetControlPoints(oPDFTarget, oPDFEnd);
                                    lock (m_oPDFVerts)
                                    {
                                        m_oPDFVerts[0] = oSnappedSaveVerts[0].Clone();
                                    }
                                    HandleBarUpdated(oSnappedSaveVerts[0]);
                                }

                                FinishDrawing();
                            }
                        }
                        break;
                }
            }
            finally
            {
                // Always ends the drag, so the next press starts from a known drag state.
                m_eDragMode = PolyDragModeEnum.None;
            }
        }

        public override void MouseMoveLeft(MouseEventArgs pMouseEventArgs, Annotation pAnnotation)
        {
            if (m_bGetLineAborted)
                return;

            if (!IsValidPoint(null, new BBPointF(pMouseEventArgs.X, pMouseEventArgs.Y)))
            {
                return;
            }

            // During a rectangle drag, moving PixelResolution or more from the first corner
            // (tested against the previous mouse point) drops the Line float mode, so Paint draws
            // the rectangle preview and not the polygon.
            if (m_eDragMode == PolyDragModeEnum.Rectangle)
            {
                if (Math.Abs(GetScreenVert(0).X - ScreenMousePoint.X) >= PixelResolution 
                    || Math.Abs(GetScreenVert(0).Y - ScreenMousePoint.Y) >= PixelResolution)
                {
                    m_eFloatMode = PolyFloatModeEnum.None;
                }
                ScreenMousePoint = new BBPointF(pMouseEventArgs.X, pMouseEventArgs.Y);
            }
            else
            {   
                ScreenMousePoint = new BBPointF(pMouseEventArgs.X, pMouseEventArgs.Y);

                // In Line mode, a drag that has moved at least PixelResolution from the raw press
                // point becomes a Curve drag, provided curves are wanted and the segment to the
                // mouse would not cross the outline. Smaller movements leave a plain click.
                if (m_eFloatMode == PolyFloatModeEnum.Line)
                {
                    if (Math.Abs(m_oScreenMouseDownPoint.X - pMouseEventArgs.X) >= PixelResolution 
                        || Math.Abs(m_oScreenMouseDownPoint.Y - pMouseEventArgs.Y) >= PixelResolution)
                    {
                        // do not start dragging the curve until the user
                        //  drags away from the mouse down point
                        if (AllowCurves && ShouldCurve && m_eDragMode == PolyDragModeEnum.None && !FilterLastPoint(PDFMousePoint))
                        {
                            m_eDragMode = PolyDragModeEnum.Curve;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The default accepts every point. The mouse-button handlers pass a null canvas, so
        /// overrides must allow for that.
        /// </summary>
        protected virtual bool IsValidPoint(DocumentCanvas canvas, BBPointF pt)
        {
            return true;
        }

        /// <summary>
        /// Tracks the mouse with no button held. The point is updated when no drag is in progress,
        /// or when a two-click rectangle is waiting for its second corner.
        /// </summary>
        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs pMouseEventArgs, Annotation pAnnotation)
        {
            if (m_bSkipNextMouseMove)
            {
                m_bSkipNextMouseMove = false;
                return;
            }

            if (!IsValidPoint(pDocumentCanvas, new BBPointF(pMouseEventArgs.X, pMouseEventArgs.Y)))
            {
                return;
            }

            if (m_eDragMode == PolyDragModeEnum.None)
                ScreenMousePoint = new BBPointF(pMouseEventArgs.X, pMouseEventArgs.Y);

            if (m_eFloatMode == PolyFloatModeEnum.Rectangle)
                ScreenMousePoint = new BBPointF(pMouseEventArgs.X, pMouseEventArgs.Y);
        }

        /// <summary>
        /// Handles the close key. It marks the tool complete first, whatever happens next, and
        /// always returns true so the key counts as handled. Only shapes without a fixed count can
        /// be closed this way.
        /// </summary>
        protected virtual bool DoCloseInteraction()
        {
            IsComplete = true;

            // shared closure test

            if (PointCountRequired < 0)
            {
                // One vertex, or none, gives nothing to close when unclosed shapes are not
                // allowed.
                if (!AllowUnclosed && m_oPDFVerts.Count <= 1)
                {
                    return true;
                }
                else if (!FilterLastPoint(m_oPDFVerts[0].Point))
                {
                    if (!AllowUnclosed)
                    {
                        // Two straight vertices enclose no area, so a closed shape needs a third
                        // vertex or at least one handle.
                        if (m_oPDFVerts.Count == 2
                            && !m_oPDFVerts[0].HasControlPointPrev 
                            && !m_oPDFVerts[0].HasControlPointNext 
                            && !m_oPDFVerts[1].HasControlPointPrev 
                            && !m_oPDFVerts[1].HasControlPointNext)
                        {
                            return true;
                        }
                    }
                    // Pulls the floating point onto the first vertex, so the rubber band collapses
                    // before the shape is handed on.
                    ScreenMousePoint = FirstScreenVert;
                    if (AllowUnclosed)
                    {
                        SetScreenVert(FirstScreenVert, m_oPDFVerts.Count);
                        VertAdded(LastPDFPolyPoint);
                    }
                    FinishDrawing();
                }
            }
            return true;
        }

        public override bool KeyDown(KeyEventArgs e)
        {
            // Keys act only when not dragging, with at least one vertex placed and none of Ctrl,
            // Alt or Shift held; every other case goes to the base handler.
            if (m_eDragMode == PolyDragModeEnum.None 
                && m_oPDFVerts.Count > 0 
                && (e.Modifiers & Keys.Control) != Keys.Control 
                && (e.Modifiers & Keys.Alt) != Keys.Alt 
                && (e.Modifiers & Keys.Shift) != Keys.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        // Enter with a single vertex is consumed without effect.
                        if (m_oPDFVerts.Count <= 1)
                        {
                            return true;
                        }

                        // shared completion test
                        if (PointCountRequired > 0)
                        {
                            // With a fixed count, Enter acts only one vertex short, using the
                            // mouse point as the last one. With PointCountRequired 3 and two
                            // vertices, Enter adds the third and finishes.
                            if (m_oPDFVerts.Count == PointCountRequired - 1)
                            {
                                SetScreenVert(ScreenMousePoint, m_oPDFVerts.Count);
                                VertAdded(LastPDFPolyPoint);
                                FinishDrawing();
                            }
                        }
                        else
                        {
                            if (!FilterLastPoint(m_oPDFVerts[0].Point))
                            {
                                // Closed shapes follow the same two-straight-vertices rule as
                                // DoCloseInteraction; unclosed ones pull the floating point onto
                                // the last vertex instead of the first.
                                if (!AllowUnclosed)
                                {
                                    if (m_oPDFVerts.Count == 2 
                                        && !m_oPDFVerts[0].HasControlPointPrev 
                                        && !m_oPDFVerts[0].HasControlPointNext 
                                        && !m_oPDFVerts[1].HasControlPointPrev 
                                        && !m_oPDFVerts[1].HasControlPointNext)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        ScreenMousePoint = FirstScreenVert;
                                    }                                
                                }
                                else
                                {
                                    ScreenMousePoint = LastScreenVert;
                                }
                                // An open shape's last outgoing handle is collapsed onto its
                                // vertex, so the finished outline ends straight.
                                if (AllowUnclosed)
                                {
                                    PolyPointItem oEnd = m_oPDFVerts[m_oPDFVerts.Count - 1];
                                    if (oEnd.HasControlPointNext)
                                    {
                                        oEnd.ControlPointNext = oEnd.Point;
                                    }
                                }
                                FinishDrawing();
                            }
                        }
                        break;

                    case Keys.C:
                        return DoCloseInteraction();

                    case Keys.Back:
                        UndoLastPoint();
                        break;

                    default:
                        return base.KeyDown(e);
                }
                // Any key that reaches here was handled by this tool.
                return true;
            }
            else
            {
                return base.KeyDown(e);
            }
        }
        #endregion Event Handlers
        #region Painting
        /// <summary>
        /// Create the Pen
        /// </summary>
        /// <param name="pGraphics">The Graphics to create the Pen on</param>
        /// <returns>An IPDFPen</returns>
        protected virtual IPDFPen CreatePen(APDFGraphics pGraphics)
        {
            // Paint creates one pen per call through this method and passes it to DisposePen in
            // its finally block.
            return GetSelectPen(pGraphics);
        }

        /// <summary>
        /// Disposes the Pen
        /// </summary>
        /// <param name="pPen">An IPDFPen</param>
        protected virtual void DisposePen(IPDFPen pPen)
        {
            pPen.Dispose();
        }

        /// <summary>
        /// Draw a line
        /// </summary>
        /// <param name="pGraphics">The graphics to draw the line on</param>
        /// <param name="pen">The IPDFPen</param>
        /// <param name="p1">Starting point</param>
        /// <param name="p2">Ending Point</param>
        protected virtual void DrawLine(APDFGraphics pGraphics, IPDFPen pen, BBPointF p1, BBPointF p2)
        {
            pGraphics.DrawLine(pen, p1, p2);
        }

        /// <summary>
        /// Paints the dynamic shape to the screen
        /// </summary>
        /// <param name="pDocumentCanvas">Document Canvas</param>
        /// <param name="pGraphics">graphics</param>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            //
            // Snap to content widget
            if (SupportSnapToContent || SupportSnapToMarkup)
            {
                // The snap widget is drawn before the outline, whatever state the tool is in.
                UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);
            }

            int nCount = m_oPDFVerts.Count;
            
            IPDFPen oPen = null;
            try
            {
                oPen = CreatePen(pGraphics);

                // No drag, Curve and CurveClose share the polygon drawing and return early. A
                // two-click rectangle and a rectangle drag continue to the rectangle preview after
                // the switch.
                switch (m_eDragMode)
                {
                    case PolyDragModeEnum.None:
                    case PolyDragModeEnum.Curve:
                    case PolyDragModeEnum.CurveClose:
                        if (m_eFloatMode != PolyFloatModeEnum.Rectangle)
                        {
                            BBPointF oScreenMouse = ScreenMousePoint;
                            // draw the polygon segments
                            for (int i = 0; i < nCount - 1; i++)
                            {
                                // Draws each fixed segment between neighbouring vertices. Segments
                                // being reshaped are skipped, because ProcessDynamicSegments draws
                                // their live form.
                                bool oHasControlPoint1 = false;
                                bool oHasControlPoint2 = false;
                                BBPointF oScreenStart = BBPointF.Empty;
                                BBPointF oScreenEnd = BBPointF.Empty;
                                BBPointF oScreenCtrl1 = BBPointF.Empty;
                                BBPointF oScreenCtrl2 = BBPointF.Empty;
                                bool bSkipSegment = false;
                                
                                PolyPointItem oStart = m_oPDFVerts[i];
                                PolyPointItem oEnd = m_oPDFVerts[i + 1];

                                oScreenStart = pDocumentCanvas.PDFToScreen(oStart.Point);
                                oScreenEnd = pDocumentCanvas.PDFToScreen(oEnd.Point);

                                // While a closing handle is dragged away from the first vertex,
                                // the first segment is replaced by the dynamic curve with the
                                // dragged handle.
                                if (i == 0 && m_eDragMode == PolyDragModeEnum.CurveClose)
                                {
                                    // hide first segment if we are dragging handle
                                    bSkipSegment = Math.Abs(oScreenStart.X - oScreenMouse.X) >= PixelResolution 
                                        || Math.Abs(oScreenStart.Y - oScreenMouse.Y) >= PixelResolution;
                                }
                                else if (i == nCount - 2 && m_eDragMode == PolyDragModeEnum.Curve)
                                {
                                    // hide last segment if we are dragging handle
                                    bSkipSegment = true;
                                }

                                if (!bSkipSegment)
                                {
                                    oHasControlPoint1 = oStart.HasControlPointNext;
                                    if (oHasControlPoint1)
                                        oScreenCtrl1 = pDocumentCanvas.PDFToScreen(oStart.ControlPointNext);

                                    oHasControlPoint2 = oEnd.HasControlPointPrev;
                                    if (oHasControlPoint2)
                                        oScreenCtrl2 = pDocumentCanvas.PDFToScreen(oEnd.ControlPointPrev);

                                    // A missing handle is replaced by its own endpoint. Start
                                    // (0,0) with no handle and end (10,0) with a handle at (5,5)
                                    // draw as the Bezier (0,0),(0,0),(5,5),(10,0).
                                    if (!oHasControlPoint1 && !oHasControlPoint2)
                                    {
                                        DrawLine(pGraphics, oPen, oScreenStart, oScreenEnd);
                                    }
                                    else if (!oHasControlPoint1 && oHasControlPoint2)
                                    {   // dash pen does not look so great with beziers
                                        pGraphics.DrawBezier(oPen,
                                            oScreenStart.X, oScreenStart.Y,
                                            oScreenStart.X, oScreenStart.Y,
                                            oScreenCtrl2.X, oScreenCtrl2.Y,
                                            oScreenEnd.X, oScreenEnd.Y);
                                    }
                                    else if (oHasControlPoint1 && !oHasControlPoint2)
                                    {   // dash pen does not look so great with beziers
                                        pGraphics.DrawBezier(oPen,
                                            oScreenStart.X, oScreenStart.Y,
                                            oScreenCtrl1.X, oScreenCtrl1.Y,
                                            oScreenEnd.X, oScreenEnd.Y,
                                            oScreenEnd.X, oScreenEnd.Y);
                                    }
                                    else
                                    {   // dash pen does not look so great with beziers
                                        pGraphics.DrawBezier(oPen,
                                            oScreenStart.X, oScreenStart.Y,
                                            oScreenCtrl1.X, oScreenCtrl1.Y,
                                            oScreenCtrl2.X, oScreenCtrl2.Y,
                                            oScreenEnd.X, oScreenEnd.Y);
                                    }
                                }
                            }

                            // draw the next control handle for the last vert
                            if (nCount > 0 && m_eDragMode == PolyDragModeEnum.None && m_eFloatMode == PolyFloatModeEnum.Line)
                            {
                                // Marks the last vertex with an 8 by 8 gold square when it has an
                                // outgoing handle; a click inside PixelResolution of that vertex
                                // collapses the handle in DoAddVertex.
                                PolyPointItem oLast = m_oPDFVerts[nCount - 1];
                                if (oLast.HasControlPointNext)
                                {
                                    BBPointF oCtrl = pDocumentCanvas.PDFToScreen(oLast.Point);
                                    var oHandlePen = pGraphics.CreatePen(PDFColors.Gold);
                                    pGraphics.DrawRectangle(oHandlePen, new BBRectangleF(oCtrl.X - 4, oCtrl.Y - 4, 8, 8));
                                    oHandlePen.Dispose();
                                }
                            }

                            if (nCount > 0)
                            {
                                // Draws the segments being edited by walking the same points used
                                // to build the repaint region. Handle bars use the selection pen
                                // with a small gold dot at the handle end.
                                bool bLineAdd = ProcessDynamicSegments(pDocumentCanvas,

                                    delegate(BBPointF p1, BBPointF p2)
                                    {
                                        DrawLine(pGraphics, oPen, p1, p2);
                                    },

                                    delegate(BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4)
                                    {
                                        pGraphics.DrawBezier(oPen, p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y, p4.X, p4.Y);
                                    },

                                    delegate(BBPointF p1, BBPointF p2)
                                    {
                                        //Show handles
                                        pGraphics.DrawLine(CanvasDrawingUtil.PenSelection, p1, p2);
                                        var oBarPen = pGraphics.CreatePen(PDFColors.Gold);
                                        pGraphics.DrawEllipse(oBarPen, new BBRectangleF(p1.X - 2, p1.Y - 2, 4, 4 ));
                                        oBarPen.Dispose();
                                    }
                                );

                                // Test closing line
                                if (m_eFloatMode == PolyFloatModeEnum.Line)
                                {
                                    // The closing-line hook runs only while placing vertices, when
                                    // the dynamic segment was drawn, no curve drag is active, at
                                    // least two vertices exist, and the run from the mouse to the
                                    // first vertex does not cross the outline.
                                    if (bLineAdd && m_eDragMode != PolyDragModeEnum.Curve && nCount > 1 && !FilterMousePoint(m_oPDFVerts[0].Point))
                                    {
                                        DrawClosingLine(pDocumentCanvas, pGraphics);
                                    }
                                }
                                else if (!AllowUnclosed)
                                {                                         
                                    // Outside Line mode a closed shape is drawn with its closing
                                    // segment from the last vertex back to the first. Despite its
                                    // name, oLastPoint holds the first vertex; missing handles
                                    // fall back to endpoints as in the loop above.
                                    PolyPointItem oLastPoint = m_oPDFVerts[0];
                                    PolyPointItem oLastItem = m_oPDFVerts[m_oPDFVerts.Count - 1];
                                    BBPointF oScreenP1 = pDocumentCanvas.PDFToScreen(oLastItem.Point);
                                    BBPointF oScreenP0 = pDocumentCanvas.PDFToScreen(oLastPoint.Point);
                                    BBPointF oScreenP01 = BBPointF.Empty;
                                    BBPointF oScreenP02 = BBPointF.Empty;
                                    bool bHasControlPoint1 = oLastItem.HasControlPointNext;
                                    if (bHasControlPoint1)
                                        oScreenP01 = pDocumentCanvas.PDFToScreen(oLastItem.ControlPointNext);
                                    bool bHasControlPoint2 = oLastPoint.HasControlPointPrev;
                                    if (bHasControlPoint2)
                                        oScreenP02 = pDocumentCanvas.PDFToScreen(oLastPoint.ControlPointPrev);

                                    if (bHasControlPoint1 && bHasControlPoint2)
                                    {
                                        pGraphics.DrawBezier(oPen, oScreenP1.X, oScreenP1.Y, oScreenP01.X, oScreenP01.Y, oScreenP02.X, oScreenP02.Y, oScreenP0.X, oScreenP0.Y);
                                    }
                                    else if (bHasControlPoint1 && !bHasControlPoint2)
                                    {
                                        pGraphics.DrawBezier(oPen, oScreenP1.X, oScreenP1.Y, oScreenP01.X, oScreenP01.Y, oScreenP0.X, oScreenP0.Y, oScreenP0.X, oScreenP0.Y);
                                    }
                                    else if (!bHasControlPoint1 && bHasControlPoint2)
                                    {
                                        pGraphics.DrawBezier(oPen, oScreenP1.X, oScreenP1.Y, oScreenP1.X,oScreenP1.Y,oScreenP02.X, oScreenP02.Y, oScreenP0.X, oScreenP0.Y);
                                    }
                                    else
                                    {
                                            pGraphics.DrawLine(oPen, LastScreenVert, FirstScreenVert);
                                    }
                                }
                            }
                            return;
                        }
                        break;

                    case PolyDragModeEnum.Rectangle:
                        break;

                    default:
                        return;
                }

                // The rectangle preview draws four axis-aligned edges between the first vertex and
                // the mouse in screen space, and is skipped when FilterRectangleF rejects the PDF
                // corners. Despite its name, oScreenMouse here holds the PDF mouse point.
                if (nCount > 0)
                {
                    BBPointF oPDFPoint = m_oPDFVerts[0].Point;
                    BBPointF oScreenMouse = PDFMousePoint;
                    if (!FilterRectangleF(oPDFPoint.X, oPDFPoint.Y, oScreenMouse.X, oScreenMouse.Y))
                    {
                        float x1 = GetScreenVert(0).X;
                        float y1 = GetScreenVert(0).Y;
                        float x2 = ScreenMousePoint.X;
                        float y2 = ScreenMousePoint.Y;

                        pGraphics.DrawLine(oPen, x1, y1, x1, y2);
                        pGraphics.DrawLine(oPen, x1, y2, x2, y2);
                        pGraphics.DrawLine(oPen, x2, y2, x2, y1);
                        pGraphics.DrawLine(oPen, x2, y1, x1, y1);
                    }
                }
            }
            finally
            {
                DisposePen(oPen);
            }
        }

        private delegate void LineHandler(BBPointF p1, BBPointF p2);
        private delegate void CurveHandler(BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4);

        /// <summary>
        /// Walks the parts of the outline that move with the mouse, calling back for straight
        /// lines, Bezier curves and handle bars. It works on a snapshot of the vertices. The first
        /// part redraws the existing segment being reshaped; the second draws the segment from the
        /// last vertex to the mouse. It returns true only when that second part ran without being
        /// filtered out.
        /// </summary>
        private bool ProcessDynamicSegments(DocumentCanvas pDocumentCanvas, LineHandler pLineHandler, CurveHandler pCurveHandler, LineHandler pHandlerBarHandler)
        {
            List<PolyPointItem> oSnappedSaveVerts = ClonePDFVerts();
            int nCount = oSnappedSaveVerts.Count;
            if (nCount == 0)
                return false;

            BBPointF oScreenMouse = ScreenMousePoint;

            if (nCount > 1)
            {
                PolyPointItem oNext = null;
                BBPointF oScreenStart = BBPointF.Empty;
                BBPointF oScreenCtrl1 = BBPointF.Empty;
                BBPointF oScreenEnd = BBPointF.Empty;
                BBPointF oScreenCtrl2 = BBPointF.Empty;

                switch (m_eDragMode)
                {
                    // In a curve drag the segment from the second-to-last vertex to the last
                    // vertex is reshaped. Despite the names, oScreenEnd goes in as the second
                    // control point and oScreenCtrl2, the last vertex, as the end of the curve.
                    case PolyDragModeEnum.Curve:
                        oNext = oSnappedSaveVerts[nCount - 2];
                        oScreenStart = pDocumentCanvas.PDFToScreen(oNext.Point);
                        if (oNext.HasControlPointNext)
                        {
                            oScreenCtrl1 = pDocumentCanvas.PDFToScreen(oNext.ControlPointNext);
                        }
                        else
                        {
                            oScreenCtrl1 = oScreenStart;
                        }

                        oScreenCtrl2 = LastScreenVert;
                        // This corrects our drag squish problem
                        float nLineLength = GraphicUtil.LineLength(oScreenCtrl2, oScreenMouse);
                        if (!BBMath.IsZero(nLineLength))
                        {
                            oScreenEnd = GraphicUtil.GetLineIndent(oScreenCtrl2, oScreenMouse, nLineLength);
                        }
                        else
                        {
                            oScreenEnd = oScreenCtrl2;
                        }

                        // A reshaped curve that would cross stops the walk, so the rubber band to
                        // the mouse is not drawn and Paint skips the closing line.
                        if (FilterCurve(oScreenStart, oScreenCtrl1, oScreenEnd, oScreenCtrl2, true))
                        {
                            // this segment cannot be added
                            return false;
                        }

                        pCurveHandler(oScreenStart, oScreenCtrl1, oScreenEnd, oScreenCtrl2);
                        break;

                    // In a closing drag, the first segment is redrawn from the first vertex to the
                    // second, with the mouse as its first control point, once the mouse is at
                    // least PixelResolution from the first vertex.
                    case PolyDragModeEnum.CurveClose:
                        oScreenStart = FirstScreenVert;
                        if (Math.Abs(oScreenStart.X - oScreenMouse.X) >= PixelResolution 
                            || Math.Abs(oScreenStart.Y - oScreenMouse.Y) >= PixelResolution)
                        {
                            oScreenEnd = oScreenMouse;

                            if (FilterCurveClosing(oScreenEnd, true))
                            {
                                return false;                        
                            }

                            oNext = oSnappedSaveVerts[1];
                            oScreenCtrl2 = pDocumentCanvas.PDFToScreen(oNext.Point);
                            if (oNext.HasControlPointPrev)
                            {
                                oScreenCtrl1 = pDocumentCanvas.PDFToScreen(oNext.ControlPointPrev);
                            }
                            else
                            {
                                oScreenCtrl1 = oScreenCtrl2;
                            }

                            pCurveHandler(oScreenStart, oScreenEnd, oScreenCtrl1, oScreenCtrl2);
                        }
                        break;

                    case PolyDragModeEnum.None:
                        // Without a drag, a rubber band that would cross the outline is neither
                        // drawn nor counted.
                        if (FilterLastPoint(PDFMousePoint))
                        {
                            return false;
                        }
                        break;
                }
            }

            if (m_eFloatMode == PolyFloatModeEnum.Line)
            {
                PolyPointItem oPoly = oSnappedSaveVerts[nCount - 1];

                BBPointF oScreenPDFEnd = pDocumentCanvas.PDFToScreen(oPoly.Point);
                // A last vertex with an outgoing handle gets a curve toward the mouse. During a
                // closing drag that curve ends at the first vertex instead, with its second
                // control point derived from the mouse, and two handle bars meet at the first
                // vertex.
                if (oPoly.HasControlPointNext)
                {
                    BBPointF oScreenCtrl1 = pDocumentCanvas.PDFToScreen(oPoly.ControlPointNext);
                    BBPointF oScreenCtrl2 = oScreenMouse;
                    BBPointF oScreenMouseDraw = oScreenMouse;

                    if (m_eDragMode == PolyDragModeEnum.CurveClose)
                    {
                        BBPointF oScreenStart = FirstScreenVert;
                        if (Math.Abs(oScreenStart.X - oScreenMouse.X) >= PixelResolution 
                            || Math.Abs(oScreenStart.Y - oScreenMouse.Y) >= PixelResolution)
                        {      
                            oScreenMouseDraw = oScreenStart;
                            oScreenCtrl2 = GraphicUtil.GetLineIndent(oScreenStart, oScreenMouse, GraphicUtil.LineLength(oScreenStart, oScreenMouse));
                            pHandlerBarHandler(oScreenCtrl2, oScreenMouseDraw);
                            pHandlerBarHandler(oScreenMouse, oScreenMouseDraw);
                        }
                    }
                    pCurveHandler(oScreenPDFEnd, oScreenCtrl1, oScreenCtrl2, oScreenMouseDraw);
                }
                else if (m_eDragMode == PolyDragModeEnum.Curve)
                {
                    BBPointF oScreenStart = LastScreenVert;
                    BBPointF oScreenEnd = ScreenMousePoint;
                    pHandlerBarHandler(oScreenEnd, oScreenStart);

                    if (nCount > 1)
                    {
                        BBPointF oPrevPointDir = GraphicUtil.GetLineIndent(oScreenStart, oScreenEnd, GraphicUtil.LineLength(oScreenStart, oScreenEnd));
                        pHandlerBarHandler(oPrevPointDir, oScreenEnd);
                    }
                }
                else if (m_eDragMode == PolyDragModeEnum.CurveClose)
                {
                    // A closing drag from a vertex without a handle draws a curve to the first
                    // vertex, skipped when the mouse sits exactly on that vertex because the
                    // distance is zero.
                    BBPointF oScreenStart = pDocumentCanvas.PDFToScreen(oPoly.Point);
                    BBPointF oScreenCtrl1 = oScreenStart;
                    BBPointF oScreenCtrl2 = FirstScreenVert;

                    if (!BBMath.IsZero(GraphicUtil.LineLength(oScreenCtrl2, oScreenMouse)))
                    {
                        BBPointF oScreenEnd = GraphicUtil.GetLineIndent(oScreenCtrl2, oScreenMouse, GraphicUtil.LineLength(oScreenCtrl2, oScreenMouse));
                        pCurveHandler(oScreenStart, oScreenCtrl1, oScreenEnd, oScreenCtrl2);
                    }
                }
                else
                {
                    // The plain case: a straight rubber band from the last vertex to the mouse,
                    // unless it would cross the outline.
                    if (FilterLastPoint(PDFMousePoint))
                    {
                        return false;
                    }

                    pLineHandler(LastScreenVert, ScreenMousePoint);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns the first corner and the mouse point into a four-vertex outline in PDF space, or
        /// resets when FilterRectangleF rejects them. Start (10,50) and end (30,20) give bounds X
        /// 10, Y 20, width 20, height 30.
        /// </summary>
        protected void FinishRectangle()
        {
            BBPointF oPDFStart = FirstPDFVert;
            BBPointF oPDFEnd = PDFMousePoint;
            if (FilterRectangleF(oPDFStart.X, oPDFStart.Y, oPDFEnd.X, oPDFEnd.Y))
            {
                Reset();
                ActiveDocumentCanvas.Invalidate();
                return;
            }
            BBRectangleF oPDFBounds = new BBRectangleF(
                Math.Min(oPDFStart.X, oPDFEnd.X),
                Math.Min(oPDFStart.Y, oPDFEnd.Y),
                Math.Abs(oPDFStart.X - oPDFEnd.X),
                Math.Abs(oPDFStart.Y - oPDFEnd.Y));

            Page oPage = ((IActiveDocumentValue) Redline.Core).ActivePage;

            lock (m_oPDFVerts)
            {
                m_oPDFVerts.Clear();

                // The page rotation picks the corner to start from, going round in the same
                // direction each time. With rotation 0 the example gives (10,50), (10,20),
                // (30,20), (30,50). Rotations other than 90, 180 and 270 after the modulo,
                // negative ones included, use the 0 order.
                switch (oPage.Rotate % 360)
                {
                    default:
                    case 0:
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X, oPDFBounds.Y + oPDFBounds.Height));
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X, oPDFBounds.Y));
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X + oPDFBounds.Width, oPDFBounds.Y));
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X + oPDFBounds.Width, oPDFBounds.Y + oPDFBounds.Height));

                        // Open shapes repeat their start corner at the end so the outline returns
                        // to it.
                        if (AllowUnclosed)
                        {
                            m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X, oPDFBounds.Y + oPDFBounds.Height));
                        }
                        break;

                    case 90:
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X, oPDFBounds.Y));
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X + oPDFBounds.Width, oPDFBounds.Y));
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X + oPDFBounds.Width, oPDFBounds.Y + oPDFBounds.Height));
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X, oPDFBounds.Y + oPDFBounds.Height));

                        if (AllowUnclosed)
                        {
                            m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X, oPDFBounds.Y));
                        }
                        break;

                    case 180:
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X + oPDFBounds.Width, oPDFBounds.Y));
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X + oPDFBounds.Width, oPDFBounds.Y + oPDFBounds.Height));
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X, oPDFBounds.Y + oPDFBounds.Height));
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X, oPDFBounds.Y));

                        if (AllowUnclosed)
                        {
                            m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X + oPDFBounds.Width, oPDFBounds.Y));
                        }
                        break;

                    case 270:
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X + oPDFBounds.Width, oPDFBounds.Y + oPDFBounds.Height));
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X, oPDFBounds.Y + oPDFBounds.Height));
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X, oPDFBounds.Y));
                        m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X + oPDFBounds.Width, oPDFBounds.Y));

                        if (AllowUnclosed)
                        {
                            m_oPDFVerts.Add(new PolyPointItem(oPDFBounds.X + oPDFBounds.Width, oPDFBounds.Y + oPDFBounds.Height));
                        }
                        break;
                }
            }
            FinishDrawing();
        }

        /// <summary>
        /// Marks the tool complete before anything else, even for an empty list. A failed closing
        /// test in CurveClose resets and repaints, while a failed closing test in any other mode
        /// returns with vertices and float mode untouched; MouseDownLeft then resets them on the
        /// next press.
        /// </summary>
        protected virtual void FinishDrawing()
        {
            
            IsComplete = true;

            if (m_oPDFVerts.Count <= 0)
            {
                return;
            }

            if (m_eDragMode == PolyDragModeEnum.CurveClose)
            {   

                // In a closing drag, the closing curve is checked using the first vertex's
                // outgoing handle, in PDF space.
                if (FilterCurveClosing(m_oPDFVerts[0].ControlPointNext, false))
                {   
                    Reset();
                    ActiveDocumentCanvas.Invalidate();
                    return;
                }
            }
            else 
            {
                if (FilterLastPoint(m_oPDFVerts[0].Point))
                {
                    return;
                }
            }

            // Leaving Line mode stops the rubber band before the finished copy goes to the
            // subclass.
            m_eFloatMode = PolyFloatModeEnum.None;
            SelectPolygon(ClonePDFVerts());
        }

        /// <summary>
        /// Tests whether a straight run from the mouse to pPDFEndPoint would cross the outline
        /// extended out to the mouse (curved when the last vertex has a handle) or any alternate
        /// cross-test shape. Paint calls it with the first vertex to decide whether to show the
        /// closing line.
        /// </summary>
        protected virtual bool FilterMousePoint(BBPointF pPDFEndPoint)
        {
            if (AllowSelfIntersection)
            {
                return false;
            }

            lock (m_oPDFVerts)
            {
                int nCount = m_oPDFVerts.Count;
                if (nCount == 0) return false;

                List<BBPointF> oPoints1 = GraphicUtil.FlattenCurve(m_oPDFVerts, CurveToleranceQuality.Low, false);
                              
                PolyPointItem oPrevItem = m_oPDFVerts[nCount - 1];
                BBPointF oTestEnd = m_oPDFVerts[0].Point;    // target is the first point
                List<BBPointF> oPoints2 = new List<BBPointF>();  // we don't want to close the polygon

                BBPointF oScreenMouse = PDFMousePoint;
                oPoints2.Add(oScreenMouse);
                oPoints2.Add(pPDFEndPoint);

                // helps with curve test, but not foolproof
                if (oPrevItem.HasControlPointNext)
                {
                    GraphicUtil.ProcessFlattenCurve(oPoints1, oPrevItem.Point, oPrevItem.ControlPointNext, oScreenMouse, oScreenMouse, CurveToleranceQuality.Low, false);
                }
                else
                {
                    oPoints1.Add(oScreenMouse);
                }
                if (LinesCross(oPoints1, oPoints2, oScreenMouse, oTestEnd))
                {
                    return true;
                }

                List<List<PolyPointItem>> oC = AlternateCrossTestShapes;
                if (oC != null)
                {
                    foreach (List<PolyPointItem> oPoints in oC)
                    {
                        oPoints1 = GraphicUtil.FlattenCurve(oPoints, CurveToleranceQuality.Low, true);
                        if (LinesCross(oPoints1, oPoints2, oPoints1[oPoints1.Count - 1], oPoints1[0]))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Tests whether a new segment from the last vertex to pPDFEndPoint would cross the
        /// existing outline or any alternate shape. The segment is a flattened curve when the last
        /// vertex has an outgoing handle and a straight pair of points otherwise. It is used with
        /// the mouse point before adding a vertex and with the first vertex before closing.
        /// </summary>
        protected virtual bool FilterLastPoint(BBPointF pPDFEndPoint)
        {
            if (AllowSelfIntersection)
            {
                return false;
            }

            lock (m_oPDFVerts)
            {
                int nCount = m_oPDFVerts.Count;
                if (nCount == 0) return false;

                List<BBPointF> oPoints1 = GraphicUtil.FlattenCurve(m_oPDFVerts, CurveToleranceQuality.Low, false);
                              
                PolyPointItem oPrevItem = m_oPDFVerts[nCount - 1];
                BBPointF oTestEnd = m_oPDFVerts[0].Point;    // target is the first point
                List<BBPointF> oPoints2 = new List<BBPointF>();  // we don't want to close the polygon
                BBPointF oPrev1 = oPrevItem.Point;

                // helps with curve test, but not foolproof
                if (oPrevItem.HasControlPointNext)
                {
                    oPoints2 = GraphicUtil.FlattenCurve(oPrevItem.Point, oPrevItem.ControlPointNext, pPDFEndPoint, pPDFEndPoint, CurveToleranceQuality.Low, true);
                }
                else
                {
                    oPoints2.Add(oPrevItem.Point);
                    oPoints2.Add(pPDFEndPoint);
                }
                if (LinesCross(oPoints1, oPoints2, oPrev1, oTestEnd))
                {
                    return true;
                }
                List<List<PolyPointItem>> oC = AlternateCrossTestShapes;
                if (oC != null)
                {
                    foreach (List<PolyPointItem> oPoints in oC)
                    {
                        oPoints1 = GraphicUtil.FlattenCurve(oPoints, CurveToleranceQuality.Low, true);
                        bool bIsCurve = MeasurementHelpers.HasCurves(oPoints);
                        if (LinesCross(oPoints1, oPoints2, oPoints1[oPoints1.Count - 1], oPoints1[0], bIsCurve))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Tests a closing drag that puts pNewControlPoint on the first vertex. Two curves change:
        /// first vertex to second vertex, and last vertex back to first. Each is checked for
        /// crossing itself, then against each other, then against the rest of the outline, and
        /// finally against the alternate shapes.
        /// </summary>
        protected bool FilterCurveClosing(BBPointF pNewControlPoint, bool pScreenSpace)
        {
            if (AllowSelfIntersection)
            {
                return false;
            }

            DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
            
            if (pScreenSpace)
            {
                pNewControlPoint = oDocumentCanvas.ScreenToPDF(pNewControlPoint);
            }

            lock (m_oPDFVerts)
            {
                int nCount = m_oPDFVerts.Count;
                if (nCount < 2)
                {
                    return false;
                }

                BBPointF oPDFStart = FirstPDFVert;
                BBPointF oPDFCP = pNewControlPoint;
                PolyPointItem oEnd = m_oPDFVerts[1];
                BBPointF oPDFEnd = oEnd.Point;
                BBPointF oPDFCP2 = oPDFEnd;
                if (oEnd.HasControlPointPrev)
                {
                    oPDFCP2 = oEnd.ControlPointPrev;
                }

                List<BBPointF> oClosingFlatCurve = GraphicUtil.FlattenCurve(oPDFStart, oPDFCP, oPDFCP2, oPDFEnd, CurveToleranceQuality.Low, true);
                // Only pieces at least two apart are compared, since neighbouring pieces always
                // share a point. Crossings that fall on the curve's own endpoints are ignored;
                // pieces 0 and 2 are compared, pieces 0 and 1 are not.
                for (int i = 0; i < oClosingFlatCurve.Count - 1; i++)
                {
                    for (int j = 0; j < oClosingFlatCurve.Count - 1; j++)
                    {
                        if (Math.Abs(i - j) > 1)
                        {
                            BBPointF oCross;
                            if (GraphicUtil.LinesCross(oClosingFlatCurve[i], oClosingFlatCurve[i + 1], oClosingFlatCurve[j], oClosingFlatCurve[j + 1], out oCross))
                            {
                                if (!GraphicUtil.ComparePoints(oCross, oPDFStart) && !GraphicUtil.ComparePoints(oCross, oPDFEnd))
                                {
                                    // Lines on our new segment cross
                                    return true;
                                }
                            }
                        }
                    }
                }

                PolyPointItem oEndItem = LastPDFPolyPoint;
                oPDFStart = oEndItem.Point;
                oPDFCP = oEndItem.ControlPointNext;

                oPDFEnd = FirstPDFVert;
                oPDFCP2 = oPDFEnd;
                // The end curve's second control point is derived by GetLineIndent from the first
                // vertex toward the new control point. When the two coincide it falls back to the
                // first vertex itself, to avoid a zero-length direction.
                if (!BBMath.IsZero(GraphicUtil.LineLength(oPDFEnd, pNewControlPoint)))
                {
                    oPDFCP2 = GraphicUtil.GetLineIndent(oPDFEnd, pNewControlPoint, GraphicUtil.LineLength(oPDFEnd, pNewControlPoint));
                }

                List<BBPointF> oEndFlatCurve = GraphicUtil.FlattenCurve(oPDFStart, oPDFCP, oPDFCP2, oPDFEnd, CurveToleranceQuality.Low, true);
                for (int i = 0; i < oEndFlatCurve.Count - 1; i++)
                {
                    for (int j = 0; j < oEndFlatCurve.Count - 1; j++)
                    {
                        if (Math.Abs(i - j) > 1)
                        {
                            BBPointF oCross;
                            if (GraphicUtil.LinesCross(oEndFlatCurve[i], oEndFlatCurve[i + 1], oEndFlatCurve[j], oEndFlatCurve[j + 1], out oCross))
                            {
                                if (!GraphicUtil.ComparePoints(oCross, oPDFStart) && !GraphicUtil.ComparePoints(oCross, oPDFEnd))
                                {
                                    // Lines on our end segment cross
                                    return true;
                                }
                            }
                        }
                    }
                }

                // Now compare the closing line set over the rest
                if (LinesCross(oClosingFlatCurve, oEndFlatCurve, oClosingFlatCurve[0], oClosingFlatCurve[oClosingFlatCurve.Count - 1]))
                {
                    return true;
                }

                PolyPointItem oPrevItem = m_oPDFVerts[nCount - 1];
                BBPointF oTestEnd = m_oPDFVerts[1].Point;
                BBPointF oPrev1 = oPrevItem.Point;

                // The rest of the outline is flattened from vertex 1 up to the end, as passed
                // here, and tested against both changed curves.
                List<BBPointF> oPrevFlatCurve = GraphicUtil.FlattenCurve(m_oPDFVerts, CurveToleranceQuality.Low, 1, nCount);
                if (LinesCross(oPrevFlatCurve, oClosingFlatCurve, oPrev1, oTestEnd))
                {
                    return true;
                }

                if (LinesCross(oPrevFlatCurve, oEndFlatCurve, oPrev1, oTestEnd))
                {
                    return true;
                }

                List<List<PolyPointItem>> oC = AlternateCrossTestShapes;
                if (oC != null)
                {
                    foreach (List<PolyPointItem> oPoints in oC)
                    {
                        List<BBPointF> oPoints1;
                        oPoints1 = GraphicUtil.FlattenCurve(oPoints, CurveToleranceQuality.Low, true);
                        if (LinesCross(oPoints1, oClosingFlatCurve, oPoints1[oPoints1.Count - 1], oPoints1[0]))
                        {
                            return true;
                        }

                        if (LinesCross(oPoints1, oEndFlatCurve, oPoints1[oPoints1.Count - 1], oPoints1[0]))
                        {
                            return true;
                        }
                        
                    }
                }
                return false;
            }

        }

        /// <summary>
        /// Tests a candidate Bezier from p1 to p2 for crossing itself, crossing an alternate shape,
        /// or, with three or more vertices, crossing the outline before its last segment, which is
        /// the one being replaced. Screen-space inputs are converted first. Fewer than two vertices
        /// always pass.
        /// </summary>
        protected virtual bool FilterCurve(BBPointF p1, BBPointF c1, BBPointF c2, BBPointF p2, bool pScreenSpace)
        {
            DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
            if (pScreenSpace)
            {
                p1 = oDocumentCanvas.ScreenToPDF(p1);
                c1 = oDocumentCanvas.ScreenToPDF(c1);
                c2 = oDocumentCanvas.ScreenToPDF(c2);
                p2 = oDocumentCanvas.ScreenToPDF(p2);
            }

            if (AllowSelfIntersection)
            {
                return false;
            }

            lock (m_oPDFVerts)
            {
                int nCount = m_oPDFVerts.Count;
                if (nCount < 2)
                {
                    return false;
                }

                List<BBPointF> oCurveLine = GraphicUtil.FlattenCurve(p1, c1, c2, p2, CurveToleranceQuality.Low, true);
                for (int i = 0; i < oCurveLine.Count - 1; i++)
                {
                    for (int j = 0; j < oCurveLine.Count - 1; j++)
                    {
                        if (Math.Abs(i - j) > 1)
                        {
                            BBPointF oCross;
                            if (GraphicUtil.LinesCross(oCurveLine[i], oCurveLine[i + 1], oCurveLine[j], oCurveLine[j + 1], out oCross))
                            {
                                if (!GraphicUtil.ComparePoints(oCross, p1) && !GraphicUtil.ComparePoints(oCross, p2))
                                {
                                    // Lines on our new segment cross
                                    return true;
                                }
                            }
                        }
                    }
                }

                List<List<PolyPointItem>> oC = AlternateCrossTestShapes;
                if (oC != null)
                {
                    foreach (List<PolyPointItem> oPoints in oC)
                    {
                        List<BBPointF> oPoints1;
                        oPoints1 = GraphicUtil.FlattenCurve(oPoints, CurveToleranceQuality.Low, true);
                        if (LinesCross(oPoints1, oCurveLine, oPoints1[oPoints1.Count - 1], oPoints1[0]))
                        {
                            return true;
                        }
                    }
                }

                if (nCount < 3)
                {
                    return false;
                }
                                                       
                PolyPointItem oPrevItem = m_oPDFVerts[nCount - 2];
                BBPointF oTestEnd = m_oPDFVerts[0].Point;    // target is the first point
                                                             // don't close the shape
                BBPointF oPrev1 = oPrevItem.Point;

                List<BBPointF> oPrevFlatCurve = GraphicUtil.FlattenCurve(m_oPDFVerts, CurveToleranceQuality.Low, 0, nCount - 1);
                // This is used during curve placement to see if we have a shape that will overlap
                return LinesCross(oPrevFlatCurve, oCurveLine, oPrev1, oTestEnd);
            }
        }

        #endregion

        /// <summary>
        /// Builds a closed screen-space path from PDF vertices. The index wraps with modulo, so
        /// three points give the segments 0-1, 1-2 and 2-0. A segment becomes a Bezier when either
        /// end has a handle, with a missing handle replaced by its endpoint; one point or none adds
        /// nothing.
        /// </summary>
        protected static void UpdateGraphicsPathFromPoints(List<PolyPointItem> pPoints, DocumentCanvas pDocumentCanvas, IPDFGraphicsPath pGp)
        {
            if (pPoints.Count <= 1)
            {
                return;
            }

            for (int i = 0; i < pPoints.Count; i++)
            {
                PolyPointItem poly1 = pPoints[i];
                PolyPointItem poly2 = pPoints[(i + 1) % pPoints.Count];

                BBPointF p1 = pDocumentCanvas.PDFToScreen(poly1.Point);
                BBPointF p2 = pDocumentCanvas.PDFToScreen(poly2.Point);

                BBPointF c1 = p1;
                BBPointF c2 = p2;
                bool bHasControlPoint1 = poly1.HasControlPointNext;
                if (bHasControlPoint1)
                    c1 = pDocumentCanvas.PDFToScreen(poly1.ControlPointNext);
                bool bHasControlPoint2 = poly2.HasControlPointPrev;
                if (bHasControlPoint2)
                    c2 = pDocumentCanvas.PDFToScreen(poly2.ControlPointPrev);

                if (bHasControlPoint1 || bHasControlPoint2)
                {
                    pGp.AddBezier(p1, c1, c2, p2);
                }
                else
                {
                    pGp.AddLine(p1, p2);
                }
            }   
            pGp.CloseFigure();
        }
    }
}
