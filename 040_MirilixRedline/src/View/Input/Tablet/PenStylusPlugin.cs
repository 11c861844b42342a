/*
 * Turns real-time stylus input into ink strokes and erase edits for PDF annotations, and sends
 * finished ink to handwriting recognition. The RealTimeStylus callbacks unpack packet arrays into
 * ink-space points and optional pressure, and hand them to the base class's ProcessDown,
 * ProcessPackets and ProcessUp. The base class calls AddStroke to commit strokes into m_oInk.
 * Paint draws them, and CollectStrokes hands them out as float points while keeping a snapshot
 * that RecognizeText needs afterwards. For erasing, SetEraseItems first rebuilds an Ink object per
 * erase item in its Tag. TryErasePoint then cuts strokes out of those objects, and
 * ProcessEraseItem reads back what remains.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Ink;
using Microsoft.StylusInput;
using Microsoft.StylusInput.PluginData;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.View.Input.Tablet
{
    public class PenStylusPlugin : APenPlugin, IStylusAsyncPlugin
    {
        /// <summary>
        /// Snapshot of the strokes taken by the last CollectStrokes. RecognizeText feeds it to the
        /// recognizer, and SetEraseItems clears it.
        /// </summary>
        private Microsoft.Ink.Ink m_oTempInk = null;
        /// <summary>
        /// Pressure values per committed stroke, read by index in Paint. AddStroke appends an entry
        /// only when the pressure count matches the stroke's point count.
        /// </summary>
        List<List<int>> m_oPressure = null;

        /// <summary>
        /// Set only when turning the stylus over switched a drawing or lasso tool to erasing. The
        /// Mode setter clears it, so StylusInRange restores the previous tool only after that
        /// automatic switch.
        /// </summary>
        private bool m_bInAir = false;
        private Microsoft.Ink.Ink m_oInk = null;
        /// <summary>
        /// Stays null when no recognizer is installed, which makes RecognizeText return without
        /// doing anything.
        /// </summary>
        private RecognizerContext m_oContext = null;

        public PenStylusPlugin(Redline pRedline, DocumentView pDocumentView)
            : base(pRedline, pDocumentView)
        {
            m_oInk = new Microsoft.Ink.Ink();
            m_oTempInk = null;
            m_oPressure = new List<List<int>>();
            m_bInAir = false;
            m_oWorkingStroke = new List<PointF>();

            // The alternates event is wired once here, and it reports results for every later
            // BackgroundRecognizeWithAlternates call on this context.
            if (TabletUtil.RECOGNIZER_EXISTS)
            {
                m_oContext = TabletUtil.Recognizer.CreateRecognizerContext();
                m_oContext.RecognitionWithAlternates += new RecognizerContextRecognitionWithAlternatesEventHandler(m_oContext_RecognitionWithAlternates);
            }
            else
                m_oContext = null;
        }

        public override APenPlugin.PenStylusModeEnu Mode
        {
            set
            {
                // Any mode change clears the in-air flag, so an automatic revert left over from an
                // earlier stylus inversion cannot fire after the tool is chosen another way.
                base.Mode = value;
                m_bInAir = false;
            }
        }

        public override void CollectStrokes(out List<List<PointF>> pStrokes, out List<List<int>> pPressure)
        {
            // The clone is kept for RecognizeText, and m_oInk starts empty so the next strokes are
            // collected separately.
            m_oTempInk = m_oInk.Clone();
            m_oInk = new Microsoft.Ink.Ink();

            // The caller takes ownership of the pressure list, and a new list replaces it rather
            // than clearing it, so the returned list is left untouched.
            pPressure = m_oPressure;
            m_oPressure = new List<List<int>>();

            pStrokes = new List<List<PointF>>();

            foreach (Microsoft.Ink.Stroke oStroke in m_oTempInk.Strokes)
            {
                List<PointF> oStrokePoints = new List<PointF>();
                Point[] points = oStroke.GetPoints();
                foreach (Point pt in points)
                    oStrokePoints.Add(new PointF(pt.X / (float)2540, pt.Y / (float)2540));

                pStrokes.Add(oStrokePoints);
            }
        }

        public override List<PointF[]> ProcessEraseItem(PenEraseItem pEraseItem, out List<int[]> pPressure, out int pPressureLevels)
        {
            // Tag holds the Ink object that SetEraseItems built, and TryErasePoint may have cut it
            // up since then.
            Microsoft.Ink.Ink oEraseInk = pEraseItem.Tag as Microsoft.Ink.Ink;

            pPressure = new List<int[]>();
            // The level count stays -1 when no stroke carries pressure, which tells the caller
            // there is no pressure data.
            pPressureLevels = -1;

            Strokes strokes = oEraseInk.Strokes;
            if (strokes.Count == 0)
                return new List<PointF[]>();

            List<PointF[]> pInk = new List<PointF[]>();

            foreach (Microsoft.Ink.Stroke oStroke in strokes)
            {
                int[] oStrokePressures = null;
                // Pressure is read only for strokes whose packet description includes
                // NormalPressure, so pPressure can have fewer entries than there are strokes
                // returned.
                if (Array.IndexOf((Guid[])oStroke.PacketDescription, PacketProperty.NormalPressure) >= 0)
                {
                    TabletPropertyMetrics oProp = oStroke.GetPacketDescriptionPropertyMetrics(PacketProperty.NormalPressure);
                    oStrokePressures = oStroke.GetPacketValuesByProperty(PacketProperty.NormalPressure);

                    // The first stroke that has pressure sets the level count from its property
                    // maximum.
                    if (pPressureLevels == -1)
                        pPressureLevels = oProp.Maximum;
                }
                Point[] oStrokePoints = oStroke.GetPoints();

                int length = oStrokePoints.Length;
                PointF[] oPoints = new PointF[length];
                for (int i = 0; i < length; i++)
                {
                    PointF oPoint = new PointF(oStrokePoints[i].X / (float)2540, oStrokePoints[i].Y / (float)2540);
                    oPoints[i] = oPoint;
                }
                pInk.Add(oPoints);

                if (oStrokePressures != null)
                    pPressure.Add(oStrokePressures);
            }

            return pInk;
        }

        public override void SetEraseItems(List<PenEraseItem> pItems)
        {
            m_oEraseItems = pItems;
            // Deleted strokes left from an earlier erase are cleared so that Paint does not show
            // them against the new items.
            m_oDeletedStrokes = null;

            foreach (PenEraseItem oEraseItem in m_oEraseItems)
            {
                List<PointF[]> oInkStrokes = oEraseItem.Ink;
                List<int[]> oPressureStrokes = oEraseItem.Pressure;

                Microsoft.Ink.Ink oEraseInk = new Microsoft.Ink.Ink();

                int nPressureLevels = oEraseItem.PressureLevels;
                TabletPropertyDescriptionCollection oPropertyList = null;
                // With pressure levels, each stroke is built from a packet layout of X, Y and
                // NormalPressure with pressure from 0 to the level count. Without them, each
                // stroke uses plain points.
                if (nPressureLevels > 0)
                {
                    TabletPropertyMetrics UnknownProperty = new TabletPropertyMetrics();
                    TabletPropertyMetrics UnknownProperty2 = new TabletPropertyMetrics();
                    TabletPropertyMetrics oPressureProp = new TabletPropertyMetrics();
                    oPressureProp.Maximum = nPressureLevels;
                    oPressureProp.Minimum = 0;
                    oPressureProp.Resolution = float.PositiveInfinity;
                    oPressureProp.Units = TabletPropertyMetricUnit.Default;
                    oPropertyList = new TabletPropertyDescriptionCollection();
                    oPropertyList.Add(new TabletPropertyDescription(PacketProperty.X, UnknownProperty));
                    oPropertyList.Add(new TabletPropertyDescription(PacketProperty.Y, UnknownProperty2));
                    oPropertyList.Add(new TabletPropertyDescription(PacketProperty.NormalPressure, oPressureProp));
                }
                for (int j = 0; j < oInkStrokes.Count; j++)
                {
                    PointF[] oInkPoints = oInkStrokes[j];
                    int[] oPressurePoints = null;
                    // A stroke that has no matching pressure array still gets a pressure value for
                    // every point from the fallback below.
                    if ((oPressureStrokes != null) && (j < oPressureStrokes.Count))
                        oPressurePoints = oPressureStrokes[j];

                    int length = oInkPoints.Length;
                    Point[] points = null;
                    int[] oFlatPoints = null;
                    if (oPropertyList == null)
                        points = new Point[length];
                    else
                        oFlatPoints = new int[length * 3];

                    for (int i = 0; i < length; i++)
                    {
                        PointF oPoint = oInkPoints[i];
                        // Scaling by 2540 and truncating to int maps float points back to ink
                        // units. For example, (0.5, 1.25) becomes (1270, 3175).
                        Point point = new Point((int)(oPoint.X * (float)2540), (int)(oPoint.Y * (float)2540));

                        if (oPropertyList == null)
                            points[i] = point;
                        else
                        {
                            // The flat packet array interleaves X, Y and pressure for each point,
                            // in the same order as the property list above.
                            oFlatPoints[i * 3] = point.X;
                            oFlatPoints[i * 3 + 1] = point.Y;
                            if ((oPressurePoints != null) && (i < oPressurePoints.Length))
                                oFlatPoints[i * 3 + 2] = oPressurePoints[i];
                            else
                                oFlatPoints[i * 3 + 2] = nPressureLevels / 2;
                        }
                    }

                    if (points != null)
                        oEraseInk.CreateStroke(points);
                    else
                        oEraseInk.CreateStroke(oFlatPoints, oPropertyList);
                }

                oEraseItem.Tag = oEraseInk;
            }

            // Uncollected drawing strokes and the recognition snapshot are dropped, so
            // RecognizeText does nothing until CollectStrokes runs again.
            m_oInk = new Microsoft.Ink.Ink();
            m_oTempInk = null;
            m_oWorkingStroke = new List<PointF>();
        }

        public override void RecognizeText(Annotation pAnnotation)
        {
            // Recognition needs a recognizer context and a non-empty snapshot from CollectStrokes.
            if (m_oContext == null) return;
            if (m_oTempInk == null) return;
            if (m_oTempInk.Strokes.Count == 0) return;

            // With the matrix's default prepend order, points are first mirrored vertically and
            // then rotated by the page rotation. Transform changes the snapshot in place, so
            // repeated calls add up until a new snapshot is taken.
            System.Drawing.Drawing2D.Matrix myMatrix = new System.Drawing.Drawing2D.Matrix();
            myMatrix.Rotate(pAnnotation.Page.Rotate % 360);
            myMatrix.Scale(1f, -1f);
            m_oTempInk.Strokes.Transform(myMatrix);

            m_oContext.Strokes = m_oTempInk.Strokes;

            // The annotation goes along as custom data and comes back as e.CustomData in the
            // result handler.
            m_oContext.BackgroundRecognizeWithAlternates(pAnnotation);
        }

        private void m_oContext_RecognitionWithAlternates(object sender, RecognizerContextRecognitionWithAlternatesEventArgs e)
        {
            if (e.RecognitionStatus != RecognitionStatus.NoError) return;

            RecognitionConfidence tConfidence = RecognitionConfidence.Strong;
            try
            {
                // If the confidence cannot be read, the Strong default stays, and the result is
                // accepted.
                tConfidence = e.Result.TopConfidence;
            }
            catch { }

            int autoRecognizeSensitivity = PreferenceKeg.PenAutoRecognizeSensitivity;

            bool takeResult = false;

            // Sensitivity 0 accepts only Strong results, 1 also accepts Intermediate, and 2
            // accepts all three. Any other value behaves like 0.
            switch (tConfidence)
            {
                case RecognitionConfidence.Poor:
                    if (autoRecognizeSensitivity == 2)
                        takeResult = true;
                    break;
                case RecognitionConfidence.Intermediate:
                    if (autoRecognizeSensitivity == 1 || autoRecognizeSensitivity == 2)
                        takeResult = true;
                    break;
                case RecognitionConfidence.Strong:
                    takeResult = true;
                    break;
            }

            if (takeResult)
            {
                Annotation pAnnotation = e.CustomData as Annotation;

                string strText = e.Result.TopString;
                if (pAnnotation != null && strText != null)
                    m_oDocumentView.Invoke(new DocumentView.UpdateAnnotationContentsHandler(m_oDocumentView.SetAnnotContents), pAnnotation, strText);
            }
        }


        public override void Paint(APDFGraphics pGraphics)
        {
            switch (m_ePenStylusMode)
            {
                case PenStylusModeEnu.Lasso:
                    #region Lasso
                    // The lasso outline includes the committed strokes and the stroke still being
                    // drawn. The dash line then advances to its next step.
                    foreach (Microsoft.Ink.Stroke oStroke in m_oInk.Strokes)
                        DrawLasso(pGraphics, oStroke);
                    DrawLasso(pGraphics, m_oWorkingStroke);

                    UpdateLassoDashLine();
                    #endregion
                    break;
                case PenStylusModeEnu.Drawing:
                case PenStylusModeEnu.Highlighting:
                    #region Drawing or Highlighting
                    pGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                    Strokes strokes = m_oInk.Strokes;
                    for (int i = 0; i < strokes.Count; i++)
                    {
                        Microsoft.Ink.Stroke oStroke = strokes[i];

                        List<int> oPressure = null;
                        // Pressure is matched to strokes by index, and a stroke beyond the end of
                        // the pressure list is drawn without pressure.
                        if (i < m_oPressure.Count)
                            oPressure = m_oPressure[i];

                        DrawStroke(pGraphics, oStroke, oPressure);
                    }

                    DrawStroke(pGraphics, m_oWorkingStroke, m_oWorkingPressure);
                    #endregion
                    break;
                case PenStylusModeEnu.Erasing:
                    #region Erasing
                    // While erasing, only the pieces removed so far are drawn, as feedback.
                    if (m_oDeletedStrokes != null)
                        DrawErase(pGraphics, m_oDeletedStrokes);
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Converts an ink stroke to float points with the same divide-by-2540 rule and draws it
        /// through the base class's point-list overload.
        /// </summary>
        private void DrawLasso(APDFGraphics pGraphics, Microsoft.Ink.Stroke pStroke)
        {
            List<PointF> points = new List<PointF>();
            foreach (Point pt in pStroke.GetPoints())
                points.Add(new PointF(pt.X / (float)2540, pt.Y / (float)2540));
            DrawLasso(pGraphics, points);
        }

        private void DrawStroke(APDFGraphics pGraphics, Microsoft.Ink.Stroke pStroke, List<int> pPressure)
        {
            List<PointF> points = new List<PointF>();
            foreach (Point pt in pStroke.GetPoints())
                points.Add(new PointF(pt.X / (float)2540, pt.Y / (float)2540));
            DrawStroke(pGraphics, points, pPressure);
        }

        /// <summary>
        /// Called by the base class when a stroke is finished. An empty stroke is ignored, and
        /// pPressure must not be null because its Count is read.
        /// </summary>
        protected override void AddStroke(List<PointF> pStroke, List<int> pPressure)
        {
            int length = pStroke.Count;
            if (length == 0) return;

            int size = pStroke.Count;
            Point[] points = new Point[size];

            for (int i = 0; i < size; i++)
                points[i] = new Point((int)(pStroke[i].X * (float)2540), (int)(pStroke[i].Y * (float)2540));

            // Only the points go into the ink. Pressure is kept apart in m_oPressure so that Paint
            // can vary the stroke.
            m_oInk.CreateStroke(points);

            if (length == pPressure.Count)
                m_oPressure.Add(pPressure);
        }

        protected override bool TryErasePoint(Point pPoint, out List<DeletedStrokeItem> pDeletedStrokes)
        {
            pDeletedStrokes = new List<DeletedStrokeItem>();

            if (m_oEraseItems == null) return false;

            // dx and dy are ink units per screen unit. For example, a base scale of 1 gives
            // 2540/72, about 35.28, so an X of 3528 maps to 100 before ScreenToPDF.
            float dx = 2540 / (Redline.BaseScaleX * 72);
            float dy = 2540 / (Redline.BaseScaleY * 72);

            float nX = pPoint.X / dx;
            float nY = pPoint.Y / dy;

            PointF ePt = new PointF(nX, nY);
            ePt = m_oDocumentView.ScreenToPDF(ePt);

            // The PDF-space point is scaled back to ink units so that it matches the coordinates
            // of the Ink objects built by SetEraseItems.
            Point tempPt = new Point((int)(ePt.X * 2540), (int)(ePt.Y * 2540));

            bool bDirty = false;

            foreach (PenEraseItem pEraseItem in m_oEraseItems)
            {
                bool didDelete;
                // The erase-mode preference is read again for each item, and every item is tested,
                // so one stylus point can change several annotations.
                switch (PreferenceKeg.TabletEraseMode)
                {
                    case PreferenceKeg.PenEraseModeEnu.EraseStrokes:
                        didDelete = TryErasePointByStrokes(pEraseItem, tempPt, pDeletedStrokes);
                        break;
                    case PreferenceKeg.PenEraseModeEnu.EraseSegments:
                        didDelete = TryErasePointBySegment(pEraseItem, tempPt, pDeletedStrokes);
                        break;
                    default:
                        didDelete = TryErasePointNormally(pEraseItem, tempPt, pDeletedStrokes, EraserWidth);
                        break;
                }

                if (didDelete)
                {
                    // Only items that were hit are marked dirty. The return value reports whether
                    // any item changed.
                    pEraseItem.Dirty = true;
                    bDirty = true;
                }
            }

            return bDirty;
        }

        private bool TryErasePointNormally(PenEraseItem pEraseItem, Point pPoint, List<DeletedStrokeItem> pDeletedStrokes, int nEraseWidth)
        {
            Microsoft.Ink.Ink oEraseInk = pEraseItem.Tag as Microsoft.Ink.Ink;

            // Borders wider than 1 make the eraser wider by the truncated border width, so thick
            // lines are easier to hit.
            float nLineWidth = pEraseItem.AnnotationInk.BorderWidth;
            if (nLineWidth > 1)
                nEraseWidth += (int)nLineWidth;

            Strokes strokes = null;
            // The hit-test radius is 5080 times the width, which is two inches of ink space per
            // width unit, so more strokes are gathered than the rectangle below removes.
            strokes = oEraseInk.HitTest(pPoint, 5080f * nEraseWidth);

            // The half width uses integer division. For example, a width of 5 gives an offset of 2
            // times 2540, while the rectangle's side is 5 times 2540.
            int nHalfWidth = nEraseWidth / 2;
            Rectangle intRect = new Rectangle(pPoint.X - (int)((float)2540 * nHalfWidth), pPoint.Y - (int)((float)2540 * nHalfWidth), (int)((float)2540 * nEraseWidth), (int)((float)2540 * nEraseWidth));

            foreach (Microsoft.Ink.Stroke oStroke in strokes)
            {
                StrokeIntersection[] intersections = oStroke.GetRectangleIntersections(intRect);

                if (intersections != null && intersections.Length > 0)
                {
                    // Intersections are handled from last to first, so that splitting the stroke
                    // at a later index leaves the indices of earlier intersections unchanged.
                    for (int i = intersections.Length - 1; i >= 0; i--)
                    {
                        StrokeIntersection strokeIntersection = intersections[i];

                        if (strokeIntersection.BeginIndex < 0 && strokeIntersection.EndIndex < 0)
                        {
                            TryAddToDeletedStrokeList(oStroke, pDeletedStrokes, nLineWidth); // whole stroke
                            oEraseInk.DeleteStroke(oStroke);
                        }
                        else if (strokeIntersection.BeginIndex < 0 && strokeIntersection.EndIndex >= 0)
                        {
                            // Split keeps the first part in oStroke and returns the tail. The tail
                            // is kept and the head, which lies inside the rectangle, is deleted.
                            oStroke.Split(strokeIntersection.EndIndex);
                            TryAddToDeletedStrokeList(oStroke, pDeletedStrokes, nLineWidth); // partial stroke
                            oEraseInk.DeleteStroke(oStroke);
                        }
                        else if (strokeIntersection.BeginIndex >= 0 && strokeIntersection.EndIndex < 0)
                        {
                            // Here the rectangle covers the end of the stroke, so the returned
                            // tail from BeginIndex onwards is deleted.
                            Microsoft.Ink.Stroke firstStroke = oStroke.Split(strokeIntersection.BeginIndex);
                            TryAddToDeletedStrokeList(firstStroke, pDeletedStrokes, nLineWidth); // partial stroke
                            oEraseInk.DeleteStroke(firstStroke);
                        }
                        else
                        {
                            // Cutting at EndIndex first leaves oStroke ending there. The second
                            // split then returns just the middle part, which is removed.
                            oStroke.Split(strokeIntersection.EndIndex);
                            Microsoft.Ink.Stroke middleStroke = oStroke.Split(strokeIntersection.BeginIndex);
                            TryAddToDeletedStrokeList(middleStroke, pDeletedStrokes, nLineWidth); // partial stroke
                            oEraseInk.DeleteStroke(middleStroke);
                        }
                    }
                }
            }
            // Returns true whenever the hit test found strokes, even if no rectangle intersection
            // removed anything.
            return strokes.Count > 0;
        }

        private bool TryErasePointBySegment(PenEraseItem pEraseItem, Point pPoint, List<DeletedStrokeItem> pDeletedStrokes)
        {
            Microsoft.Ink.Ink oEraseInk = pEraseItem.Tag as Microsoft.Ink.Ink;

            float nLineWidth = pEraseItem.AnnotationInk.BorderWidth;
            float zoom = (m_oDocumentView.DocumentTab as PDFDocumentTab).DocumentViewer.Scale * Redline.BaseScaleX;

            Strokes strokes = null;
            // The radius is 8 view units turned into ink units. For example, a zoom of 2 gives
            // 2540 times 4, which is 10160.
            strokes = oEraseInk.HitTest(pPoint, 2540f * (8 / zoom));

            foreach (Microsoft.Ink.Stroke oStroke in strokes)
            {
                int[] oCusps = oStroke.PolylineCusps;

                // The cusp list includes the first and last point, so two or fewer cusps mean a
                // single segment, and the whole stroke goes.
                if (oCusps.Length <= 2) // all beziers
                {
                    TryAddToDeletedStrokeList(oStroke, pDeletedStrokes, nLineWidth);
                    oEraseInk.DeleteStroke(oStroke);
                }
                else // mix of bezier and lines
                {
                    float fNewPointPosition = oStroke.NearestPoint(pPoint);
                    Microsoft.Ink.Stroke partialstroke = null;
                    // Walks back from the second-to-last cusp to find the segment that holds the
                    // nearest point. For example, with cusps [0,10,20,30] and a nearest point of
                    // 15, the walk stops at index 1.
                    for (int cuspIndex = oCusps.Length - 2; cuspIndex >= 0; --cuspIndex)
                    {
                        if (oCusps[cuspIndex] <= fNewPointPosition)
                        {
                            // note: split() the later part off first, so that
                            //		the first part (that is != 0) will start from a "correct" cusp
                            if (cuspIndex < oCusps.Length - 2)
                                partialstroke = oStroke.Split(oCusps[cuspIndex + 1]);

                            // A hit in the first segment deletes what is left of oStroke. Any
                            // later segments were already split off above and stay in the ink.
                            if (cuspIndex == 0) // first segment, delete the whole thing
                            {
                                TryAddToDeletedStrokeList(oStroke, pDeletedStrokes, nLineWidth);
                                oEraseInk.DeleteStroke(oStroke);
                                break;
                            }
                            else
                            {
                                // In the example, the split at 20 already kept 20 to 30 as its own
                                // stroke, and this split returns 10 to 20 for deletion, leaving 0
                                // to 10.
                                partialstroke = oStroke.Split(oCusps[cuspIndex]);
                                TryAddToDeletedStrokeList(partialstroke, pDeletedStrokes, nLineWidth);
                                oEraseInk.DeleteStroke(partialstroke);
                                break;
                            }
                        }
                    }
                }


            }

            return strokes.Count > 0;
        }

        /// <summary>
        /// Deletes every stroke within the view-scaled radius as a whole, with no splitting.
        /// </summary>
        private bool TryErasePointByStrokes(PenEraseItem pEraseItem, Point pPoint, List<DeletedStrokeItem> pDeletedStrokes)
        {
            Microsoft.Ink.Ink oEraseInk = pEraseItem.Tag as Microsoft.Ink.Ink;

            float nLineWidth = pEraseItem.AnnotationInk.BorderWidth;
            float zoom = (m_oDocumentView.DocumentTab as PDFDocumentTab).DocumentViewer.Scale * Redline.BaseScaleX;

            Strokes strokes = null;
            strokes = oEraseInk.HitTest(pPoint, 2540f * (8 / zoom));

            foreach (Microsoft.Ink.Stroke oStroke in strokes)
            {
                TryAddToDeletedStrokeList(oStroke, pDeletedStrokes, nLineWidth);
                oEraseInk.DeleteStroke(oStroke);
            }

            return strokes.Count > 0;
        }

        /// <summary>
        /// Records the removed piece in inches with the annotation's border width, so that Paint
        /// can draw it in erase mode.
        /// </summary>
        private void TryAddToDeletedStrokeList(Microsoft.Ink.Stroke pStroke, List<DeletedStrokeItem> pDeletedStrokes, float nBorderWidth)
        {
            Point[] ptList = pStroke.GetPoints();

            int length = ptList.Length;
            PointF[] tempptList = new PointF[length];
            for (int i = 0; i < length; i++)
                tempptList[i] = new PointF(ptList[i].X / (float)2540, ptList[i].Y / (float)2540);

            pDeletedStrokes.Add(new DeletedStrokeItem(tempptList, nBorderWidth));
        }

        #region IStylusAsyncPlugin Members

        public void CustomStylusDataAdded(RealTimeStylus sender, CustomStylusData data)
        {
        }

        /// <summary>
        /// Notifications that are not in this mask, such as button, in-air packet, gesture and
        /// out-of-range events, are not sent, so their empty handlers below are not reached.
        /// </summary>
        public DataInterestMask DataInterest
        {
            get { return DataInterestMask.RealTimeStylusEnabled | DataInterestMask.RealTimeStylusDisabled | DataInterestMask.StylusDown | DataInterestMask.Packets | DataInterestMask.StylusUp | DataInterestMask.StylusInRange; }
        }

        public void Error(RealTimeStylus sender, ErrorData data)
        {
        }

        public void InAirPackets(RealTimeStylus sender, InAirPacketsData data)
        {
        }

        /// <summary>
        /// Packet data is one flat array with PacketPropertyCount values per packet. X and Y come
        /// first, and the third value is taken as pressure.
        /// </summary>
        public void Packets(RealTimeStylus sender, PacketsData data)
        {
            int tpKeyCount = data.PacketPropertyCount;
            // For example, with three properties a Count of 12 holds four points.
            int nCount = data.Count/tpKeyCount; // .Count is number of values, // of points = count/numProps
            Point[] ptList = new Point[nCount];
            int[] ptPressureList = null; 
            // Pressure is kept only when a third property exists and the base class reports
            // pressure support. Otherwise null goes to ProcessPackets.
            if (tpKeyCount > 2 && SupportsPressure) // pressure is set, and we want to track it
                ptPressureList = new int[nCount];

            int i = 0;
            for (int j = 0; j < data.Count; j += tpKeyCount)
            {
                // Points stay in raw tablet ink units. Scaling happens later, for example in
                // TryErasePoint.
                ptList[i] = new Point(data[j], data[j+1]);
                if (ptPressureList != null)
                    ptPressureList[i] = data[j + 2];
                ++i;
            }
            ProcessPackets(ptList, ptPressureList);
        }

        public void RealTimeStylusDisabled(RealTimeStylus sender, RealTimeStylusDisabledData data)
        {
        }

        public void RealTimeStylusEnabled(RealTimeStylus sender, RealTimeStylusEnabledData data)
        {
        }

        public void StylusButtonDown(RealTimeStylus sender, StylusButtonDownData data)
        {
        }

        public void StylusButtonUp(RealTimeStylus sender, StylusButtonUpData data)
        {
        }

        public void StylusDown(RealTimeStylus sender, StylusDownData data)
        {
            // A pressure of -1 marks a down event that has no pressure value.
            int nPressure = -1;
            if (data.Count > 2 && SupportsPressure)
                nPressure = data[2];

            ProcessDown(new Point(data[0], data[1]), nPressure);
        }

        /// <summary>
        /// Turning the stylus to its inverted end while drawing, highlighting or using the lasso
        /// switches to ink erasing and remembers the tool. Returning to the normal end while in
        /// that erase state restores the tool.
        /// </summary>
        public void StylusInRange(RealTimeStylus sender, StylusInRangeData data)
        {
            PenStylusModeEnu currentMode = m_ePenStylusMode;

            switch (m_ePenStylusMode)
            {
                case PenStylusModeEnu.Drawing:
                    if (data.Stylus.Inverted)
                    {
                        // The in-air flag is set after the mode change, so it ends up true even if
                        // that change passes through the Mode setter, which clears it.
                        m_oRedline.CurrentInteractionMode = InteractionModeEnu.EraseInk;
                        m_bInAir = true;
                        m_eCachedMode = currentMode;
                    }
                    break;
                case PenStylusModeEnu.Highlighting:
                    if (data.Stylus.Inverted)
                    {
                        m_oRedline.CurrentInteractionMode = InteractionModeEnu.EraseInk;
                        m_bInAir = true;
                        m_eCachedMode = currentMode;
                    }
                    break;
                case PenStylusModeEnu.Erasing:
                    // when the pen leaves the inverted region, it activates the new stroke feature
                    // we don't want this, so revert back to the previous tool
                    if (!data.Stylus.Inverted && m_bInAir)
                    {
                        // The tool is restored from the cached mode. The cache is then set to the
                        // current erasing mode, so a later non-inverted in-range event can only
                        // restore erasing, which the switch does not handle.
                        switch (m_eCachedMode)
                        {
                            case PenStylusModeEnu.Drawing:
                                m_oRedline.SetInteractionMode(InteractionModeEnu.AddInk);
                                break;
                            case PenStylusModeEnu.Highlighting:
                                m_oRedline.SetInteractionMode(InteractionModeEnu.AddInkHighlight);
                                break;
                            case PenStylusModeEnu.Lasso:
                                m_oRedline.SetInteractionMode(InteractionModeEnu.LassoSelect);
                                break;
                        }
                        m_eCachedMode = m_ePenStylusMode;
                    }
                    break;
                case PenStylusModeEnu.Lasso:
                    if (data.Stylus.Inverted)
                    {
                        m_oRedline.CurrentInteractionMode = InteractionModeEnu.EraseInk;
                        m_bInAir = true;
                        m_eCachedMode = currentMode;
                    }
                    break;
            }
        }

        public void StylusOutOfRange(RealTimeStylus sender, StylusOutOfRangeData data)
        {
        }

        public void StylusUp(RealTimeStylus sender, StylusUpData data)
        {
            // As in StylusDown, -1 stands for no pressure, and the raw ink-space point goes to
            // ProcessUp.
            int nPressure = -1;
            if (data.Count > 2 && SupportsPressure)
                nPressure = data[2];

            ProcessUp(new Point(data[0], data[1]), nPressure);
        }

        public void SystemGesture(RealTimeStylus sender, SystemGestureData data)
        {
        }

        public void TabletAdded(RealTimeStylus sender, TabletAddedData data)
        {
        }

        public void TabletRemoved(RealTimeStylus sender, TabletRemovedData data)
        {
        }

        #endregion
    }
}
