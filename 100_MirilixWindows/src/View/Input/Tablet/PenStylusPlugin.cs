/*
 * Turns pen, stylus and mouse input into ink strokes on a document canvas and stores them in a
 * Microsoft.Ink Ink object whose coordinates are HIMETRIC (2540 units per inch), converting to and
 * from the inch-based BBPointF lists the base plugin uses. Input arrives through either the
 * RealTimeStylus callbacks or the canvas pointer events, chosen at construction, and both paths
 * call ProcessDown, then ProcessPackets, then ProcessUp. CollectStrokes hands finished strokes out
 * and keeps a copy for RecognizeText. Erasing edits per-item Ink objects that SetEraseItems builds
 * and TryErasePoint changes, while an inverted pen or barrel button switches the interaction and
 * the cached mode restores it.
 */
using Microsoft.StylusInput;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.StylusInput.PluginData;
using Microsoft.Ink;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Windows.View.Input.Edit;
using DradeZa.Util;
using static DradeZa.WinPreferencesBase;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Revu.Model;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Windows.View.Input;
using ContextMenuEnu = Mirilix.Framework.ContextMenuEnu;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa;

namespace Mirilix.Windows.View.Input.Tablet
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Implements IStylusAsyncPlugin so a RealTimeStylus can deliver packets to it, and inherits
    /// the stroke-building and drawing logic from APenPlugin.
    /// </summary>
    public class PenStylusPlugin : APenPlugin, IStylusAsyncPlugin
    {
        #region Fields

        /// <summary>
        /// Strokes finished since the last CollectStrokes or SetEraseItems, in ink space;
        /// CollectStrokes moves them to m_oCachedInk and starts a new Ink.
        /// </summary>
        private Ink m_oInk;
        /// <summary>
        /// One entry per stroke in m_oInk, in the same order, so that stroke i pairs with entry i;
        /// AddStroke stores null for a stroke whose pressure could not be used.
        /// </summary>
        private List<List<int>> m_oPressure;
        /// <summary>
        /// Maximum pressure value for each stroke, kept in step with m_oPressure; it is -1 where
        /// the stroke has no pressure.
        /// </summary>
        private List<int> m_oPressureLevels;
        /// <summary>
        /// Cache from tablet context id to that tablet's maximum normal pressure, or -1 if the
        /// tablet reports none. GetPressureLevels fills it and RealTimeStylusEnabled clears it.
        /// </summary>
        private Dictionary<int, int> m_oPressureHash;
        /// <summary>
        /// Clone of the strokes taken by the last CollectStrokes. RecognizeText reads it and
        /// transforms it in place, and SetEraseItems clears it.
        /// </summary>
        private Ink m_oCachedInk = null;
        /// <summary>
        /// Set when an inverted pen switched a drawing, highlighting or lasso mode to erasing, so
        /// that the mode saved in m_eCachedMode can be restored later. Setting Mode clears it.
        /// </summary>
        private bool m_bFlippedToErase = false;
        /// <summary>
        /// Handwriting recognizer, or null when no recognizer exists or creating one failed.
        /// RecognizeText does nothing while it is null.
        /// </summary>
        private RecognizerContext m_oRecognizerContext;
        /// <summary>
        /// Frame id of the last pointer frame read. The stylus and mouse frame handlers both use
        /// it, so a frame is read once even when several down, up and update paths reach it.
        /// </summary>
        private uint m_iStylusInteractionFrameID;
        /// <summary>
        /// True when input comes from RealTimeStylus callbacks, and false when the canvas pointer
        /// events are subscribed instead.
        /// </summary>
        private bool m_bUseRealTimeStylus = true;
        /// <summary>
        /// Pointer ids seen going down and not yet up. The down handlers skip ids already here, and
        /// the up and frame handlers only add ink for ids listed here.
        /// </summary>
        private List<uint> m_oTrackedStylusPointers = new List<uint>();
        /// <summary>
        /// Client-area pixel position of the last stylus down. The up handler compares it with the
        /// up position to tell a barrel click from a drag; it is reset to Empty at the start of
        /// every stylus down.
        /// </summary>
        private BBPoint m_oStylusDownPoint = BBPoint.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Uses RealTimeStylus input by default, so no canvas pointer events are subscribed.
        /// </summary>
        public PenStylusPlugin(DocumentCanvas pDocumentCanvas, InputManager inputManager) : base(pDocumentCanvas, inputManager)
        {
            Initialize(true);
        }

        public PenStylusPlugin(DocumentCanvas pDocumentCanvas, bool pUseRealTimeStylus, InputManager inputManager) : base(pDocumentCanvas, inputManager)
        {
            Initialize(pUseRealTimeStylus);
        }

        /// <summary>
        /// Shared by both constructors. It resets all stroke and pressure state, then sets up the
        /// optional recognizer, then picks the input path.
        /// </summary>
        private void Initialize(bool pUseRealTimeStylus)
        {
            m_oInk = new Ink();
            m_oCachedInk = null;
            m_oPressure = new List<List<int>>();
            m_oPressureLevels = new List<int>();
            m_oPressureHash = new Dictionary<int, int>();
            m_bFlippedToErase = false;
            m_oWorkingStroke = new List<BBPointF>();
            m_bUseRealTimeStylus = pUseRealTimeStylus;

            // A recognizer context is created only when the tablet utilities report a recognizer.
            // Any exception is reported and leaves the context null, so recognition is turned off
            // rather than construction failing.
            if (TabletUtil.RECOGNIZER_EXISTS)
            {
                try
                {
                    m_oRecognizerContext = TabletUtil.Recognizer.CreateRecognizerContext();
                    // Recognition runs in the background. Results arrive through this handler,
                    // which writes the text back to the annotation passed as custom data.
                    m_oRecognizerContext.RecognitionWithAlternates += m_oRecognizerContext_RecognitionWithAlternates;
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e, "Error Creating RecognizerContext");
                    m_oRecognizerContext = null;
                }
            }
            else
            {
                m_oRecognizerContext = null;
            }

            // Without RealTimeStylus, all input comes from these six canvas events. Each handler
            // returns false while the plugin is disabled.
            if (!pUseRealTimeStylus)
            {
                m_oDocumentCanvas.OnStylusPointerDown += DocumentCanvas_OnStylusPointerDown;
                m_oDocumentCanvas.OnStylusPointerUp += DocumentCanvas_OnStylusPointerUp;
                m_oDocumentCanvas.OnProcessStylusPointerFrames += DocumentCanvas_OnProcessStylusPointerFrames;
                m_oDocumentCanvas.OnMousePointerDown += DocumentCanvas_OnMousePointerDown;
                m_oDocumentCanvas.OnMousePointerUp += DocumentCanvas_OnMousePointerUp;
                m_oDocumentCanvas.OnProcessMousePointerFrames += DocumentCanvas_OnProcessMousePointerFrames;
            }
        }

        /// <summary>
        /// Clears pointer tracking, detaches the canvas handlers whichever input path was chosen,
        /// and releases the recognizer before the base class is disposed.
        /// </summary>
        public override void Dispose()
        {
            m_oTrackedStylusPointers.Clear();
            m_oDocumentCanvas.OnStylusPointerDown -= DocumentCanvas_OnStylusPointerDown;
            m_oDocumentCanvas.OnStylusPointerUp -= DocumentCanvas_OnStylusPointerUp;
            m_oDocumentCanvas.OnProcessStylusPointerFrames -= DocumentCanvas_OnProcessStylusPointerFrames;
            m_oDocumentCanvas.OnMousePointerDown -= DocumentCanvas_OnMousePointerDown;
            m_oDocumentCanvas.OnMousePointerUp -= DocumentCanvas_OnMousePointerUp;
            m_oDocumentCanvas.OnProcessMousePointerFrames -= DocumentCanvas_OnProcessMousePointerFrames;
            // The handler is detached before Dispose so that a late background result does not
            // reach this plugin, and the field is nulled so RecognizeText returns early
            // afterwards.
            if (m_oRecognizerContext != null)
            {
                m_oRecognizerContext.RecognitionWithAlternates -= m_oRecognizerContext_RecognitionWithAlternates;
                m_oRecognizerContext.Dispose();
                m_oRecognizerContext = null;
            }
            base.Dispose();
        }
        #endregion
        #region Properties

        /// <summary>
        /// Any explicit mode change cancels a pending inverted-pen flip, so a later pen up or
        /// in-range event does not restore an older mode.
        /// </summary>
        public override PenStylusModeEnu Mode
        {
            set
            {
                base.Mode = value;
                m_bFlippedToErase = false;
            }
        }

        #endregion

        #region APenPlugin Overrides

        /// <summary>
        /// Hands back all strokes drawn since the last call and resets the live ink and pressure
        /// lists. The pressure lists are passed out as they are, not copied. Ink points are divided
        /// by 2540, so HIMETRIC 5080,2540 becomes 2,1 in inches.
        /// </summary>
        public override void CollectStrokes(out List<List<BBPointF>> pStrokes, out List<List<int>> pPressure, out List<int> pPressureLevels)
        {
            // The clone kept here is what RecognizeText later reads, so recognition must follow
            // the CollectStrokes call that produced its strokes.
            m_oCachedInk = m_oInk.Clone();
            m_oInk = new Ink();
            pPressure = m_oPressure;
            pPressureLevels = m_oPressureLevels;
            m_oPressure = new List<List<int>>();
            m_oPressureLevels = new List<int>();

            pStrokes = new List<List<BBPointF>>();
            foreach (Stroke oStroke in m_oCachedInk.Strokes)
            {
                var pStroke = new List<BBPointF>();
                foreach (Point oPoint in oStroke.GetPoints())
                {
                    pStroke.Add(new BBPointF(oPoint.X/2540f, oPoint.Y/2540f));
                }
                pStrokes.Add(pStroke);
            }

            // Pressure is only useful when there is exactly one entry per stroke. If any stroke
            // was added without pressure, its entry is null, so all pressure is dropped
            // and none is mismatched.
            if (pPressure.Count != pStrokes.Count || pPressure.Count != pPressureLevels.Count || pPressure.Contains(null))
            {
                pPressure.Clear();
                pPressureLevels.Clear();
            }
        }

        /// <summary>
        /// Runs when background recognition finishes. It writes the top result into the annotation
        /// passed as custom data, but only if the result's confidence passes the user's sensitivity
        /// preference.
        /// </summary>
        private void m_oRecognizerContext_RecognitionWithAlternates(object sender, RecognizerContextRecognitionWithAlternatesEventArgs e)
        {
            if (e.RecognitionStatus == RecognitionStatus.NoError)
            {
                // Strong is the fallback if reading TopConfidence throws, so a recognizer that
                // gives no confidence still has its text applied.
                RecognitionConfidence oConfidence = RecognitionConfidence.Strong;
                try
                {
                    oConfidence = e.Result.TopConfidence;
                }
                catch { }

                // The sensitivity preference sets the confidence needed: Strong is always
                // accepted, Intermediate at level 1 or 2, and Poor only at level 2. For example,
                // at level 1 a Poor result is ignored.
                int iTabletAutoRecognizeLevel = (int)WinPreferencesBase.Keg.PenAutoRecognizeSensitivity;
                bool bSetText = false;
                switch (oConfidence)
                {
                    case RecognitionConfidence.Poor:
                        if (iTabletAutoRecognizeLevel == 2)
                        {
                            bSetText = true;
                        }
                        break;
                    case RecognitionConfidence.Intermediate:
                        if (iTabletAutoRecognizeLevel == 1 || iTabletAutoRecognizeLevel == 2)
                        {
                            bSetText = true;
                        }
                        break;
                    case RecognitionConfidence.Strong:
                        bSetText = true;
                        break;
                }

                if (bSetText)
                {
                    // CustomData is the annotation given to BackgroundRecognizeWithAlternates in
                    // RecognizeText. A null annotation or null text leaves the annotation
                    // unchanged.
                    Annotation oAnno = e.CustomData as Annotation;
                    string sText = e.Result.TopString;
                    if (oAnno != null && sText != null)
                    {
                        // The annotation is put in edit state before Contents changes, then
                        // rebuilt. After that the view is refreshed with the browser-search flag.
                        oAnno.Edit();
                        oAnno.Contents = sText;
                        oAnno.Rebuild();
                        ((IRefreshView)Redline.Core).DoViewRefresh(oAnno.Document, GraphicsUtil.RefreshFlags.BrowserSearch);
                    }
                }
            }
        }

        /// <summary>
        /// Starts background handwriting recognition on the strokes cached by the last
        /// CollectStrokes, with the result going to pAnnotation. It does nothing without a
        /// recognizer or cached strokes.
        /// </summary>
        public override void RecognizeText(Annotation pAnnotation)
        {
            if (m_oRecognizerContext == null || m_oCachedInk == null || m_oCachedInk.Strokes.Count == 0)
            {
                return;
            }

            // The matrix calls prepend by default, so each point is first translated by the
            // annotation location (inches times 2540 into ink units), then has Y negated, then is
            // rotated by the page rotation. For a location of 1,2, ink point 3000,6000 becomes
            // 460,-920 before rotation.
            var oTranslate = new System.Drawing.Drawing2D.Matrix();
            oTranslate.Rotate((float)((pAnnotation.Page.Rotate)%360));
            oTranslate.Scale(1, -1);
            oTranslate.Translate(-pAnnotation.Location.X * 2540, -pAnnotation.Location.Y * 2540);
            // Transforms the cached strokes in place, so m_oCachedInk no longer holds canvas
            // coordinates after this call.
            m_oCachedInk.Strokes.Transform(oTranslate);
            m_oRecognizerContext.Strokes = m_oCachedInk.Strokes;
            m_oRecognizerContext.BackgroundRecognizeWithAlternates(pAnnotation);
        }

        /// <summary>
        /// Turns an erase item's Ink, built by SetEraseItems and edited by erasing, back into
        /// inch-based point arrays plus per-stroke pressure arrays.
        /// </summary>
        public override List<BBPointF[]> ProcessEraseItem(APenPlugin.PenEraseItem pEraseItem, out List<int[]> pPressure, out int pPressureLevels)
        {
            Ink oEraseInk = pEraseItem.Tag as Ink;
            pPressure = new List<int[]>();
            // -1 means no pressure. The level count is taken from the first stroke that carries
            // normal pressure, and later strokes are assumed to share it.
            pPressureLevels = -1;

            Strokes oStrokes = oEraseInk.Strokes;
            if (oStrokes.Count == 0)
            {
                return new List<BBPointF[]>();
            }

            var pInk = new List<BBPointF[]>();
            foreach (Stroke oStroke in oStrokes)
            {
                int[] pPressures = null;

                // A stroke without normal pressure adds points but no pressure array. The pressure
                // list can then be shorter than the point list, and SetEraseItems drops all
                // pressure for an item when the counts differ.
                if (Array.IndexOf(oStroke.PacketDescription, PacketProperty.NormalPressure, 0) >= 0)
                {
                    TabletPropertyMetrics oMetrics = oStroke.GetPacketDescriptionPropertyMetrics(PacketProperty.NormalPressure);
                    pPressures = oStroke.GetPacketValuesByProperty(PacketProperty.NormalPressure);
                    if (pPressureLevels == -1)
                    {
                        pPressureLevels = oMetrics.Maximum;
                    }
                }
                Point[] pStroke = oStroke.GetPoints();

                // Use a for loop for improved performance vs. a foreach loop
                int pStrokeLength = pStroke.Length;
                BBPointF[] pInkStroke = new BBPointF[pStrokeLength];
                // Each ink point is divided by 2540, so HIMETRIC 2540,7620 becomes 1,3 inches.
                for (int i = 0; i < pStrokeLength; ++i)
                {
                    var oPoint = new BBPointF(pStroke[i].X/2540f, pStroke[i].Y/2540f);
                    pInkStroke[i] = oPoint;
                }
                pInk.Add(pInkStroke);
                if (pPressures != null)
                {
                    pPressure.Add(pPressures);
                }                
            }
            return pInk;
        }

        /// <summary>
        /// Stores the items the eraser may act on and builds a Microsoft.Ink Ink for each one in
        /// its Tag, the object the erase methods and ProcessEraseItem read. It also throws away any
        /// live strokes and cached ink.
        /// </summary>
        public override void SetEraseItems(List<PenEraseItem> pItems)
        {
            m_oEraseItems = pItems;
            // Clearing the deleted-stroke list means Paint draws no erase preview until the next
            // erase produces one.
            m_oDeletedStrokes = null;
            foreach (PenEraseItem pItem in m_oEraseItems)
            {
                List<BBPointF[]> pInk = pItem.Ink;
                List<int[]> pPressure = pItem.Pressure;
                Ink oInk = new Ink();
                int iPressureLevels = pItem.PressureLevels;

                // Pressure is used only if the item has a positive level count and exactly one
                // pressure array per stroke; otherwise the strokes are built from plain points.
                bool bHasPressure = iPressureLevels > 0 && pPressure != null && pPressure.Count == pInk.Count;

                TabletPropertyDescriptionCollection oDesc = null;

                // With pressure, each stroke is created from packets laid out as X, Y,
                // NormalPressure. Pressure is given the range 0 to the item's level count, and X
                // and Y are given default metrics.
                if (bHasPressure)
                {
                    TabletPropertyMetrics oXmetrics = new TabletPropertyMetrics();
                    TabletPropertyMetrics oYmetrics = new TabletPropertyMetrics();
                    TabletPropertyMetrics oPressureMetrics = new TabletPropertyMetrics();

                    oPressureMetrics.Maximum = iPressureLevels;
                    oPressureMetrics.Minimum = 0;
                    oPressureMetrics.Resolution = float.PositiveInfinity;
                    oPressureMetrics.Units = TabletPropertyMetricUnit.Default;

                    oDesc = new TabletPropertyDescriptionCollection();
                    oDesc.Add(new TabletPropertyDescription(PacketProperty.X, oXmetrics));
                    oDesc.Add(new TabletPropertyDescription(PacketProperty.Y, oYmetrics));
                    oDesc.Add(new TabletPropertyDescription(PacketProperty.NormalPressure, oPressureMetrics));
                }

                for (int i = 0; i < pInk.Count; i++)
                {
                    BBPointF[] pStroke = pInk[i];
                    int[] pPStroke = null;

                    if (bHasPressure)
                    {
                        pPStroke = pPressure[i];
                    }

                    int iStrokeLen = pStroke.Length;

                    Point[] pData = null;
                    int[] pPData = null;

                    if (oDesc == null)
                    {
                        pData = new Point[iStrokeLen];
                    }
                    else
                    {
                        // Packet buffer of three ints per point. For example, a 4-point stroke
                        // needs 12 values: X0,Y0,P0,X1,Y1,P1 and so on.
                        pPData = new int[iStrokeLen*3];
                    }

                    for (int j = 0; j < iStrokeLen; j++)
                    {
                        BBPointF oPoint = pStroke[j];
                        // Inches are scaled by 2540 to ink units and truncated toward zero by the
                        // int cast; 1.0004 inches gives 2541.
                        Point oNewPoint = new Point((int) (oPoint.X*2540), (int) (oPoint.Y*2540));
                        if (oDesc == null)
                        {                            
                            pData[j] = oNewPoint;
                        }
                        else
                        {
                            pPData[j*3] = oNewPoint.X;
                            pPData[j*3 + 1] = oNewPoint.Y;
                            // A pressure array shorter than the stroke is padded with the maximum
                            // level. With 3 levels values for a 5-point stroke, points 3 and 4 get
                            // iPressureLevels.
                            if (j < pPStroke.Length)
                            {
                                pPData[j*3 + 2] = pPStroke[j];
                            }
                            else
                            {
                                pPData[j*3 + 2] = iPressureLevels;
                            }
                        }
                    }
                    if (pData != null)
                    {
                        oInk.CreateStroke(pData);
                    }
                    else
                    {
                        oInk.CreateStroke(pPData, oDesc);
                    }
                }

                // The Tag now owns this Ink, and every later erase edit goes into it.
                pItem.Tag = oInk;
            }

            // Drops any live and cached strokes, so a RecognizeText call after this point does
            // nothing.
            m_oInk = new Ink();
            m_oCachedInk = null;
            m_oWorkingStroke = new List<BBPointF>();
        }

        /// <summary>
        /// Draws what the current mode needs: finished and in-progress strokes for drawing and
        /// highlighting, lasso outlines for lasso, and the strokes removed so far for erasing.
        /// </summary>
        public override void Paint(APDFGraphics pGraphics)
        {
            switch (m_ePenStylusMode)
            {
                case PenStylusModeEnu.Drawing:
                case PenStylusModeEnu.Highlighting:
                    pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                    Strokes oStrokes = m_oInk.Strokes;
                    // Pressure is looked up by stroke index. Any index with no pressure entry gets
                    // null and -1, so a stroke drawn with no pressure information still paints.
                    for (int i = 0; i < oStrokes.Count; i++)
                    {
                        Stroke oStroke = oStrokes[i];
                        List<int> pPressure = null;
                        int iPressureLevels = -1;
                        if (i < m_oPressure.Count)
                        {
                            pPressure = m_oPressure[i];
                        }
                        if (i < m_oPressureLevels.Count)
                        {
                            iPressureLevels = m_oPressureLevels[i];
                        }
                        DrawStroke(pGraphics, oStroke, pPressure, iPressureLevels);
                    }
                    // The stroke still being drawn lives in the base class's working lists, not in
                    // m_oInk, so it is painted separately after the finished strokes.
                    base.DrawStroke(pGraphics, m_oWorkingStroke, m_oWorkingPressure, m_iWorkingPressureLevels);
                    break;
                case PenStylusModeEnu.Lasso:
                    foreach (Stroke oStroke in m_oInk.Strokes)
                    {
                        DrawLasso(pGraphics, oStroke);
                    }
                    base.DrawLasso(pGraphics, m_oWorkingStroke);
                    // Called after the lasso paths are drawn, on every lasso paint.
                    UpdateLassoDashLine();
                    break;
                case PenStylusModeEnu.Erasing:
                    if (m_oDeletedStrokes != null)
                    {
                        DrawErase(pGraphics, m_oDeletedStrokes);
                    }
                    break;
            }
        }

        /// <summary>
        /// Converts one ink stroke to inches (ink units divided by 2540) so the base lasso drawing
        /// can render it.
        /// </summary>
        private void DrawLasso(APDFGraphics pGraphics, Stroke pStroke)
        {
            var pStrokePoints = new List<BBPointF>();

            foreach (Point oPoint in pStroke.GetPoints())
            {
                pStrokePoints.Add(new BBPointF(oPoint.X/2540f, oPoint.Y/2540f));
            }
            base.DrawLasso(pGraphics, pStrokePoints);
        }

        /// <summary>
        /// Converts one ink stroke to inches and passes it to the base drawing together with that
        /// stroke's pressure entry.
        /// </summary>
        private void DrawStroke(APDFGraphics pGraphics, Stroke pStroke, List<int> pPressure, int pPressureLevels)
        {
            var pStokePoints = new List<BBPointF>();

            foreach (Point oPoint in pStroke.GetPoints())
            {
                pStokePoints.Add(new BBPointF(oPoint.X/2540f, oPoint.Y/2540f));
            }
            base.DrawStroke(pGraphics, pStokePoints, pPressure, pPressureLevels);
        }

        /// <summary>
        /// Stores a finished stroke from the base class in m_oInk, converting inches to ink units
        /// (times 2540, truncated). An empty stroke is ignored, so neither the ink nor the pressure
        /// lists grow.
        /// </summary>
        protected override void AddStroke(List<BBPointF> pStroke, List<int> pPressure, int pPressureLevels)
        {
            int iLength = pStroke.Count;
            if (iLength == 0)
            {
                return;
            }

            int pStrokeLength = pStroke.Count;
            Point[] pData = new Point[pStrokeLength];
            for (int i = 0; i < pStrokeLength; ++i)
            {
                var oPoint = new Point((int) (pStroke[i].X*2540), (int) (pStroke[i].Y*2540));
                pData[i] = oPoint;
            }

            m_oInk.CreateStroke(pData);

            // Pressure is kept only with one value per point. Otherwise null and -1 are stored, so
            // m_oPressure stays aligned with m_oInk.Strokes and CollectStrokes can spot the gap.
            if (pPressure != null && iLength == pPressure.Count)
            {
                m_oPressure.Add(pPressure);
                m_oPressureLevels.Add(pPressureLevels);
            }
            else
            {
                m_oPressure.Add(null);
                m_oPressureLevels.Add(-1);
            }
        }


        /// <summary>
        /// Erases ink under one screen point across all erase items, using the erase style chosen
        /// in preferences. It returns true if any item changed and lists every removed piece in
        /// pDeletedStrokes.
        /// </summary>
        protected override bool TryErasePoint(BBPoint pPoint, out List<DeletedStrokeItem> pDeletedStrokes)
        {
            pDeletedStrokes = new List<DeletedStrokeItem>();

            // Returns false with an empty list until SetEraseItems has supplied items.
            if (m_oEraseItems == null)
            {
                return false;
            }

            // The point is scaled by SystemBaseScaleX*72/2540 (and the Y counterpart) before
            // ScreenToPDF; with a scale of 1, an X of 2540 becomes 72. The result is then
            // multiplied by 2540 into the ink space of the erase items.
            float fScaleX = 2540f/(Redline.SystemBaseScaleX*72);
            float fScaleY = 2540f/(Redline.SystemBaseScaleY*72);
            float fX = pPoint.X/fScaleX;
            float fY = pPoint.Y/fScaleY;

            var oDocPoint = new BBPointF(fX, fY);
            oDocPoint = m_oDocumentCanvas.ScreenToPDF(oDocPoint);
            var pt = new Point((int) (oDocPoint.X*2540), (int) (oDocPoint.Y*2540));

            bool bChanged = false;
            foreach (PenEraseItem pEraseItem in m_oEraseItems)
            {
                bool bEraseSucceed = false;
                
                // Stroke mode removes whole strokes near the point, Cusp mode removes the segment
                // between the cusps around the nearest point, and every other mode cuts out the
                // part under a square eraser.
                switch (WinPreferencesBase.Keg.TabletEraseMode)
                {
                        case PenEraseModeEnu.Stroke:
                        bEraseSucceed = EraseStrokes(
                            pEraseItem, pt, pDeletedStrokes);
                        break;
                    case PenEraseModeEnu.Cusp:
                        bEraseSucceed = EraseAtCusps(
                            pEraseItem, pt, pDeletedStrokes);
                        break;
                    default:
                        bEraseSucceed = EraseNormal(
                            pEraseItem, pt, pDeletedStrokes, EraserWidth);
                        break;
                }

                // An item that lost ink is marked Dirty so the caller can tell which annotations
                // changed.
                if (bEraseSucceed)
                {
                    pEraseItem.Dirty = true;
                    bChanged = true;
                }
            }
            return bChanged;
        }

        /// <summary>
        /// Cuts out the parts of strokes that lie inside a square eraser centred on pt. The eraser
        /// is widened by the annotation's border width when that is over 1 and, unless it scales
        /// with zoom, is divided by the view scale.
        /// </summary>
        private bool EraseNormal(PenEraseItem pEraseItem, Point pt, List<DeletedStrokeItem> pDeletedStrokes, int pEraserSize)
        {
            Ink oErasedInk = pEraseItem.Tag as Ink;
            float fBorderWidth = pEraseItem.AnnotationInk.BorderWidth;
            if (fBorderWidth > 1)
            {
                pEraserSize += (int)fBorderWidth;
            }
            float fEraserSize = pEraserSize;

            if (!WinPreferencesBase.Keg.EraserScaleWithZoom)
            {
                DocumentContext oContext = m_oDocumentCanvas.DocumentContext;
                fEraserSize = fEraserSize/oContext.Scale;
            }


            // The hit-test radius is twice the square's side, 5080 against 2540 units per eraser
            // unit. For size 4 the radius is 20320 and the square is 10160 wide, running from
            // pt-5080 to pt+5080, so any stroke that touches the square is found.
            Strokes oStrokes = oErasedInk.HitTest(pt, 5080*fEraserSize);
            var fHalfEraserSizeRatio = fEraserSize/2;
            var oRect = new Rectangle(pt.X - (int) (2540* fHalfEraserSizeRatio), pt.Y - (int) (2540* fHalfEraserSizeRatio), (int) (2540* fEraserSize), (int) (2540* fEraserSize));
            int iNumberOfStrokesErased = 0;

            foreach (Stroke oStroke in oStrokes)
            {
                // Gives the parts of the stroke inside the square as floating indices. A negative
                // BeginIndex means the part starts at the stroke's first point, and a negative
                // EndIndex means it runs to the last point.
                StrokeIntersection[] oIntersections = oStroke.GetRectangleIntersections(oRect);
                if (oIntersections == null || oIntersections.Length == 0)
                {
                    continue;
                }

                iNumberOfStrokesErased++;

                // Start from the end of the array up to prevent corruption of the intersection array.
                for (int i = oIntersections.Length - 1; i >= 0; i--)
                {
                    StrokeIntersection oIntersection = oIntersections[i];
                    if (oIntersection.BeginIndex < 0 && oIntersection.EndIndex < 0)
                    {
                        AddDeletedStroke(oStroke, pDeletedStrokes, fBorderWidth);
                        // Entire Stroke was Erased
                        oErasedInk.DeleteStroke(oStroke);
                    }
                    else if (oIntersection.BeginIndex < 0 && oIntersection.EndIndex >= 0)
                    {
                        // Stroke was erased from beginning to end index. If split then index is < length of stroke
                        oStroke.Split(oIntersection.EndIndex);
                        AddDeletedStroke(oStroke, pDeletedStrokes, fBorderWidth);
                        oErasedInk.DeleteStroke(oStroke);
                    }
                    else if (oIntersection.BeginIndex >= 0 && oIntersection.EndIndex < 0)
                    {
                        // Stroke was erased from begin to end index. If split then index is < length of stroke
                        Stroke oSplitStroke = oStroke.Split(oIntersection.BeginIndex);
                        AddDeletedStroke(oSplitStroke, pDeletedStrokes, fBorderWidth);
                        oErasedInk.DeleteStroke(oSplitStroke);
                    }
                    else
                    {
                        // Sigment of Stroke was erased from begin to end index
                        oStroke.Split(oIntersection.EndIndex);
                        Stroke oSplitStroke = oStroke.Split(oIntersection.BeginIndex);
                        AddDeletedStroke(oSplitStroke, pDeletedStrokes, fBorderWidth);
                        oErasedInk.DeleteStroke(oSplitStroke);
                    }
                }
            }
            // Counts strokes touched by the square, so a stroke found only by the wider hit test
            // does not count as erased.
            return iNumberOfStrokesErased > 0;
        }

        /// <summary>
        /// Deletes every stroke that passes within a zoom-dependent distance of pt. The radius is
        /// 2540*(8/(Scale*BaseScaleX)), so at a combined zoom of 2 it is 10160 ink units, and it
        /// shrinks as the view zooms in.
        /// </summary>
        private bool EraseStrokes(PenEraseItem pEraseItem, Point pt, List<DeletedStrokeItem> pDeletedStrokes)
        {
            Ink oErasedInk = pEraseItem.Tag as Ink;
            float fBorderWidth = pEraseItem.AnnotationInk.BorderWidth;

            DocumentContext oContext = m_oDocumentCanvas.DocumentContext;
            float fZoomScale = oContext.Scale*Redline.BaseScaleX;

            Strokes oStrokes = null;
            oStrokes = oErasedInk.HitTest(pt, 2540 * (8 / fZoomScale));
            foreach (Stroke oStroke in oStrokes)
            {
                AddDeletedStroke(oStroke, pDeletedStrokes, fBorderWidth);
                oErasedInk.DeleteStroke(oStroke);
            }
            return oStrokes.Count > 0;
        }
        /// <summary>
        /// Deletes the part of each nearby stroke that lies between the two cusps around the
        /// stroke's point nearest pt. It uses the same zoom-dependent radius as EraseStrokes.
        /// </summary>
        private bool EraseAtCusps(PenEraseItem pEraseItem, Point pt, List<DeletedStrokeItem> pDeletedStrokes)
        {
            Ink oErasedInk = pEraseItem.Tag as Ink;
            float fBorderWidth = pEraseItem.AnnotationInk.BorderWidth;

            DocumentContext oContext = m_oDocumentCanvas.DocumentContext;
            float fZoomScale = oContext.Scale*Redline.BaseScaleX;

            Strokes oStrokes = null;
            oStrokes = oErasedInk.HitTest(pt, 2540 * (8 / fZoomScale));
            foreach (Stroke oStroke in oStrokes)
            {
                int[] pCusps = oStroke.PolylineCusps;
                // The cusp list includes the first and last point, so two or fewer cusps means
                // there is no inner corner and the whole stroke is removed.
                if (pCusps.Length <= 2)
                {
                    AddDeletedStroke(oStroke, pDeletedStrokes, fBorderWidth);
                    oErasedInk.DeleteStroke(oStroke);
                }
                else
                {
                    // Floating index of the stroke point closest to pt. The cusp segment holding
                    // that index is the one removed.
                    float fNearestPoint = oStroke.NearestPoint(pt);
                    Stroke oSplitStroke = null;
                    // Scans from the second-to-last cusp down to the first cusp not past the
                    // nearest point. With cusps 0,10,20,30 and nearest 15 it stops at i=1, splits
                    // off 20..30 to keep, then splits at 10 and deletes 10..20.
                    for (int i = pCusps.Length - 2; i >= 0; i--)
                    {
                        if (pCusps[i] <= fNearestPoint)
                        {
                            // Unless the segment is the last one, the part after the next cusp is
                            // split off first, so it stays in the ink.
                            if (i < pCusps.Length - 2)
                            {
                                oSplitStroke = oStroke.Split(pCusps[i + 1]);
                            }
                            // For the first segment, the remaining head from cusp 0 to cusp 1 is
                            // this stroke itself, so it is deleted whole.
                            if (i == 0)
                            {
                                AddDeletedStroke(
                                    oStroke, pDeletedStrokes, fBorderWidth);
                                oErasedInk.DeleteStroke(oStroke);
                                break;
                            }
                            oSplitStroke = oStroke.Split(pCusps[i]);
                            AddDeletedStroke(
                                oSplitStroke, pDeletedStrokes,
                                fBorderWidth);
                            oErasedInk.DeleteStroke(oSplitStroke);
                            break;
                        }
                    }
                }
            }
            return oStrokes.Count > 0;
        }

        /// <summary>
        /// Records a removed stroke in inches, with the width used to draw it, so Paint can show
        /// what the eraser took.
        /// </summary>
        private void AddDeletedStroke(Stroke pStroke, List<DeletedStrokeItem> pDeletedStrokes, float pWidth)
        {
            Point[] oPoints = pStroke.GetPoints();

            // Use a for loop for improved performance vs. a foreach loop
            int pStrokeLength = oPoints.Length;
            BBPointF[] pNStroke = new BBPointF[pStrokeLength];
            {
                for (int i = 0; i < pStrokeLength; ++i)
                {
                    BBPointF oNPoint = new BBPointF(oPoints[i].X / 2540f, oPoints[i].Y / 2540f);
                    pNStroke[i] = oNPoint;
                }
            }

            DeletedStrokeItem oDeletedStroke = new DeletedStrokeItem(pNStroke, pWidth);

            pDeletedStrokes.Add(oDeletedStroke);
        }

        #endregion

        #region IStylusAsyncPlugin Members

        /// <summary>
        /// No custom stylus data is used.
        /// </summary>
        public void CustomStylusDataAdded(RealTimeStylus sender, CustomStylusData data)
        {
        }

        /// <summary>
        /// Asks the RealTimeStylus only for enable and disable, in-range, down, packet and up
        /// notifications. Handlers for the other events here therefore receive nothing.
        /// </summary>
        public DataInterestMask DataInterest
        {
            get
            {
                const DataInterestMask iDataInterestMask = DataInterestMask.RealTimeStylusEnabled | DataInterestMask.RealTimeStylusDisabled | DataInterestMask.StylusInRange | DataInterestMask.StylusDown | DataInterestMask.Packets | DataInterestMask.StylusUp;
                return iDataInterestMask;
            }
        }

        public void Error(RealTimeStylus sender, ErrorData data)
        {
        }

        public void InAirPackets(RealTimeStylus sender, InAirPacketsData data)
        {
        }

        /// <summary>
        /// Unpacks a batch of packets into points and optional pressure and passes them to
        /// ProcessPackets. Each packet takes PacketPropertyCount values, X first and Y second, so 9
        /// values with 3 properties give 3 points.
        /// </summary>
        public void Packets(RealTimeStylus sender, PacketsData data)
        {
            var iPackPropCounts = data.PacketPropertyCount;
            var iDataPointCounts = data.Count / iPackPropCounts;
            var pData = new BBPoint[iDataPointCounts];
            int[] pPressure = null;
            // The third value of each packet is read as pressure only when packets have more than
            // two properties and pressure is supported; otherwise null is passed.
            if (iPackPropCounts > 2 && SupportsPressure)
            {
                pPressure = new int[iDataPointCounts];
            }
            int j = 0;
            for (int i = 0; i < data.Count; i += iPackPropCounts)
            {
                pData[j] = new BBPoint(data[i], data[i + 1]);
                if (pPressure != null)
                {
                    pPressure[j] = data[i + 2];
                }
                j++;
            }
            ProcessPackets(pData, pPressure, GetPressureLevels(sender, data.Stylus));
        }

        public void RealTimeStylusDisabled(RealTimeStylus sender, RealTimeStylusDisabledData data)
        {
        }

        public void RealTimeStylusEnabled(RealTimeStylus sender, RealTimeStylusEnabledData data)
        {
            // Cached pressure ranges are thrown away each time the stylus is enabled, so tablets
            // are queried again afterwards.
            m_oPressureHash.Clear();
        }

        public void StylusButtonDown(RealTimeStylus sender, StylusButtonDownData data)
        {

        }

        public void StylusButtonUp(RealTimeStylus sender, StylusButtonUpData data)
        {

        }

        /// <summary>
        /// Returns the tablet's maximum normal pressure for the stylus's tablet context, asking the
        /// tablet only the first time for each context. It returns -1 when pressure is unsupported
        /// by the plugin or the tablet.
        /// </summary>
        private int GetPressureLevels(RealTimeStylus pSender, Stylus pStylus)
        {
            int iPressureLevels = -1;
            if (SupportsPressure)
            {
                int iTabletContextId = pStylus.TabletContextId;
                if (!m_oPressureHash.TryGetValue(iTabletContextId, out iPressureLevels))
                {
                    Microsoft.Ink.Tablet oTablet = pSender.GetTabletFromTabletContextId(iTabletContextId);
#pragma warning disable 618
                    // To Set Pressure
                    if (oTablet.IsPacketPropertySupported(PacketProperty.NormalPressure))
                    {
                        iPressureLevels = oTablet.GetPropertyMetrics(PacketProperty.NormalPressure).Maximum;
                    }
#pragma warning restore 618

                    // The -1 result for a tablet without pressure is cached too, so that tablet is
                    // not asked again.
                    m_oPressureHash[iTabletContextId] = iPressureLevels;
                }
            }

            return iPressureLevels;
        }
        /// <summary>
        /// Starts a stroke at the pen-down position in RealTimeStylus coordinates. It reads the
        /// third packet value as pressure when present, and -1 otherwise.
        /// </summary>
        public void StylusDown(RealTimeStylus sender, StylusDownData data)
        {
            int pPressure = -1;

            if (data.Count > 2 && SupportsPressure)
            {
                pPressure = data[2];
            }

            Microsoft.Ink.Tablet oTablet = sender.GetTabletFromTabletContextId(data.Stylus.TabletContextId);

            // The shared StylusEventHasOccured flag is set the first time a pen down comes from a
            // tablet that reports normal pressure.
            if (!DocumentCanvas.StylusEventHasOccured && oTablet.IsPacketPropertySupported(PacketProperty.NormalPressure))
            {
                DocumentCanvas.StylusEventHasOccured = true;
            }
 
            ProcessDown(new BBPoint(data[0], data[1]), pPressure, GetPressureLevels(sender, data.Stylus));
        }

        /// <summary>
        /// Swaps interactions when the pen comes into range. An inverted pen, the eraser end,
        /// changes drawing, highlighting or lasso to erasing and saves the mode it left; the
        /// upright pen then restores it.
        /// </summary>
        public void StylusInRange(RealTimeStylus sender, StylusInRangeData data)
        {
            PenStylusModeEnu eCurrent = m_ePenStylusMode;
            switch (m_ePenStylusMode)
            {
                case PenStylusModeEnu.Drawing:
                case PenStylusModeEnu.Highlighting:
                case PenStylusModeEnu.Lasso:
                    {
                        if (data.Stylus.Inverted)
                        {
                            _inputManager.SetCurrentInteraction(InteractionKeys.EraseInk);
                            m_bFlippedToErase = true;
                            m_eCachedMode = eCurrent;
                        }
                        break;
                    }
                case PenStylusModeEnu.Erasing:
                    {
                        // Restores only what an inverted pen started, so an erase mode the user
                        // chose is left alone.
                        if (!data.Stylus.Inverted && m_bFlippedToErase)
                        {
                            if (m_eCachedMode == PenStylusModeEnu.Drawing)
                            {
                                _inputManager.SetCurrentInteraction("AddInk");
                            }
                            else if (m_eCachedMode == PenStylusModeEnu.Highlighting)
                            {
                                _inputManager.SetCurrentInteraction("AddInkHighlight");
                            }
                            else if (m_eCachedMode == PenStylusModeEnu.Lasso)
                            {
                                _inputManager.SetCurrentInteraction("LassoSelect");
                            }
                            m_eCachedMode = m_ePenStylusMode;
                        }
                        break;
                    }
            }
        }

        public void StylusOutOfRange(RealTimeStylus sender, StylusOutOfRangeData data)
        {

        }

        /// <summary>
        /// Ends the stroke at the pen-up position, with the third packet value as pressure when
        /// present and -1 otherwise.
        /// </summary>
        public void StylusUp(RealTimeStylus sender, StylusUpData data)
        {
            int iPressure = -1;

            if (data.Count > 2 && SupportsPressure)
            {
                iPressure = data[2];
            }

            ProcessUp(new BBPoint(data[0], data[1]), iPressure, GetPressureLevels(sender, data.Stylus));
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

        #region Events
        /// <summary>
        /// Starts tracking a pen pointer from the canvas pointer events. It handles inverted-pen
        /// and barrel-button switching, forwards the down to erase or text-highlight interactions,
        /// and starts a stroke at the HIMETRIC position of the contact.
        /// </summary>
        private bool DocumentCanvas_OnStylusPointerDown(uint pPointerID)
        {
            m_oStylusDownPoint = BBPoint.Empty;
            if (!Enabled)
            {
                return false;
            }

            User32.POINTER_PEN_INFO pPenInfo;
            // A pointer already tracked is not started again, and one whose pen info cannot be
            // read is ignored. Both cases still return true.
            if (!m_oTrackedStylusPointers.Contains(pPointerID) && User32.GetPointerPenInfo(pPointerID, out pPenInfo))
            {
                PenStylusModeEnu eCurrent = m_ePenStylusMode;
                switch (m_ePenStylusMode)
                {
                    case PenStylusModeEnu.Drawing:
                    case PenStylusModeEnu.Highlighting:
                    case PenStylusModeEnu.Lasso:
                        {
                            // An inverted pen switches to erasing here and saves the mode, and the
                            // pointer up handler switches back.
                            if ((pPenInfo.penFlags & User32.PEN_FLAG_INVERTED) != 0)
                            {
                                _inputManager.SetCurrentInteraction(InteractionKeys.EraseInk);
                                m_bFlippedToErase = true;
                                m_eCachedMode = eCurrent;
                            }

                            // The barrel button turns on lasso selection, but only when the
                            // preference allows it and lasso is not already active.
                            if ((pPenInfo.penFlags & User32.PEN_FLAG_BARREL) != 0 && WinPreferencesBase.Keg.EnableRightClickLasso && m_ePenStylusMode != PenStylusModeEnu.Lasso)
                            {
                                _inputManager.SetCurrentInteraction("LassoSelect");
                            }
                        }
                        break;
                }

                // Screen pixels are made client-relative and then converted to HIMETRIC, the units
                // ProcessDown and ProcessPackets receive on this path.
                Point pDPic = new Point(pPenInfo.pointerInfo.ptPixelLocation.x, pPenInfo.pointerInfo.ptPixelLocation.y);
                pDPic = m_oDocumentCanvas.PointToClient(pDPic);

                User32.SIZEL dSZ = new User32.SIZEL();
                dSZ.cx = pDPic.X;
                dSZ.cy = pDPic.Y;

                User32.SIZEL sSZ;
                User32.AtlPixelToHiMetric(ref dSZ, out sSZ);

                m_oTrackedStylusPointers.Add(pPointerID);

                // Saved in client pixels so the up handler can test whether the pen moved less
                // than 5 pixels.
                m_oStylusDownPoint = pDPic.ToBB();
                var oInteraction = _inputManager.CurrentInteraction;
                if (oInteraction is AddInkTablet)
                {
                    AddInkTablet oAddInkInteraction = (oInteraction as AddInkTablet);
                    // While text highlighting is active the contact acts as a left mouse press on
                    // the page and no ink stroke starts, so the up handler must skip ink too.
                    if (oAddInkInteraction.TextHighlightActive)
                    {
                        MouseEventArgs oMouseInfo = new MouseEventArgs(MouseButtons.Left, 1, pDPic.X, pDPic.Y, 0);
                        m_oDocumentCanvas.DrawBuffer.PageClick(oMouseInfo);
                        oAddInkInteraction.MouseDownLeft(oMouseInfo, null);
                        return true;
                    }
                }
                else if (oInteraction is EraseInk)
                {
                    EraseInk oEraseInkInteraction = (oInteraction as EraseInk);
                    MouseEventArgs oMouseInfo = new MouseEventArgs(MouseButtons.Left, 1, pDPic.X, pDPic.Y, 0);
                    m_oDocumentCanvas.DrawBuffer.PageClick(oMouseInfo);
                    oEraseInkInteraction.MouseDownLeft(oMouseInfo, null);
                }

                // Pressure levels are fixed at 1024 on this path rather than read from the tablet,
                // and a pressure of 0 is passed when pressure is unsupported.
                ProcessDown(
                    new BBPoint(sSZ.cx, sSZ.cy), 
                    (SupportsPressure) ? (int)pPenInfo.pressure : 0,
                    1024);

                // Any earlier frame points are read between the down and the first packet, so the
                // stroke begins at the down point and no points are lost.
                DocumentCanvas_OnProcessStylusPointerFrames(pPointerID);

                ProcessPackets(
                     new [] { new BBPoint(sSZ.cx, sSZ.cy) },
                     (SupportsPressure) ? new [] { (int)pPenInfo.pressure } : null,
                     1024);
            }
            return true;
        }

        /// <summary>
        /// Ends a tracked pen pointer: it finishes the stroke or mouse-style interaction and shows
        /// a context menu for a barrel click. It also undoes an inverted-pen switch and returns to
        /// any interaction saved during erasing.
        /// </summary>
        private bool DocumentCanvas_OnStylusPointerUp(uint pPointerID)
        {
            if (!Enabled)
            {
                return false;
            }

            if (m_oTrackedStylusPointers.Contains(pPointerID))
            {
                Point pDPic;
                User32.POINTER_PEN_INFO pPenInfo;
                if (User32.GetPointerPenInfo(pPointerID, out pPenInfo))
                {
                    User32.SIZEL sSZ;
                    pDPic = new Point(pPenInfo.pointerInfo.ptPixelLocation.x, pPenInfo.pointerInfo.ptPixelLocation.y);
                    pDPic = m_oDocumentCanvas.PointToClient(pDPic);

                    User32.SIZEL dSZ = new User32.SIZEL();
                    dSZ.cx = pDPic.X;
                    dSZ.cy = pDPic.Y;

                    User32.AtlPixelToHiMetric(ref dSZ, out sSZ);
                    // Tracking ends before the interactions are called, so a frame event that
                    // follows no longer adds ink for this pointer.
                    m_oTrackedStylusPointers.Remove(pPointerID);

                    bool bProceed = true;
                    var oInteraction = _inputManager.CurrentInteraction;
                    if (oInteraction is AddInkTablet)
                    {
                        AddInkTablet oAddInkInteraction = (oInteraction as AddInkTablet);
                        if (oAddInkInteraction.TextHighlightActive)
                        {
                            oAddInkInteraction.MouseUpLeft(new MouseEventArgs(MouseButtons.Left, 1, pDPic.X, pDPic.Y, 0), null);
                            bProceed = false;
                        }
                    }
                    else if (oInteraction is EraseInk)
                    {
                        (oInteraction as EraseInk).MouseUpLeft(new MouseEventArgs(MouseButtons.Left, 1, pDPic.X, pDPic.Y, 0), null);
                    }

                    // With text highlighting active the up went to the interaction, so no final
                    // packet or stroke end is sent.
                    if (bProceed)
                    {
                        // The up position is sent as a last packet before ProcessUp, so the stroke
                        // ends exactly where the pen lifted.
                        ProcessPackets(
                            new [] { new BBPoint(sSZ.cx, sSZ.cy) },
                            (SupportsPressure) ? new [] { (int)pPenInfo.pressure} : null,
                            1024);

                        ProcessUp(new BBPoint(
                            sSZ.cx, sSZ.cy), (SupportsPressure) ? (int)pPenInfo.pressure : 0,
                            1024);

                        DocumentCanvas_OnProcessStylusPointerFrames(pPointerID);
                    }

                    // A barrel press that moved less than 5 pixels in X and Y since pen down
                    // counts as a right click. For example, down at 100,100 and up at 103,98 opens
                    // a menu.
                    if ((pPenInfo.penFlags & User32.PEN_FLAG_BARREL) != 0 && Math.Abs(m_oStylusDownPoint.X - pDPic.X) < 5 && Math.Abs(m_oStylusDownPoint.Y - pDPic.Y) < 5)
                    {
                        var oSynchScheduler = TaskScheduler.FromCurrentSynchronizationContext();
                        // The menu opens about 100 ms later, on the scheduler captured from the
                        // current synchronization context, so the UI work runs on the thread that
                        // handled the pointer event.
                        Task.Factory.StartNew(() => { System.Threading.Thread.Sleep(100); }).ContinueWith((_) =>
                        {
                            // With an input annotation current the annotation menu is shown;
                            // otherwise the current interaction shows its own menu.
                            if (_inputManager.CurrentInputAnnotation != null)
                            {
                                Revu.Application.ShowContextMenu(ContextMenuEnu.Annotation, pDPic);
                            }
                            else
                            {
                                _inputManager.CurrentInteraction.ShowContextMenu(new MouseEventArgs(MouseButtons.Right, 1, pDPic.X, pDPic.Y, 0));
                            }
                        }, oSynchScheduler);
                    }
                }


                // This runs for every tracked up, even when pen info could not be read. The flip
                // is always undone when the pen lifts.
                if (m_bFlippedToErase)
                {
                    if (m_eCachedMode == PenStylusModeEnu.Highlighting)
                    {
                        _inputManager.SetCurrentInteraction("AddInkHighlight");
                    }
                    else if (m_eCachedMode == PenStylusModeEnu.Drawing)
                    {
                        _inputManager.SetCurrentInteraction("AddInk");
                    }
                    else if (m_eCachedMode == PenStylusModeEnu.Lasso)
                    {
                        _inputManager.SetCurrentInteraction("LassoSelect");
                    }
                    m_eCachedMode = m_ePenStylusMode;
                    m_bFlippedToErase = false;
                }
                // A non-empty interaction saved by the canvas during erasing is switched back to
                // after the pen lifts.
                if (m_oDocumentCanvas.CachedInteractionDuringErase != "")
                {
                    _inputManager.SetCurrentInteraction(m_oDocumentCanvas.CachedInteractionDuringErase);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads every pen entry in the pointer's current frame, converts each to HIMETRIC, feeds
        /// the last position to the current interaction as a mouse move, and sends the points as
        /// packets while the pointer is tracked.
        /// </summary>
        private bool DocumentCanvas_OnProcessStylusPointerFrames(uint pPointerID)
        {
            if (!Enabled)
            {
                return false;
            }

            User32.POINTER_INFO oPointerInfo;
            if (User32.GetPointerInfo(pPointerID, out oPointerInfo))
            {
                // A frame already read, by any of the stylus or mouse handlers, is skipped, so the
                // down and up calls to this method do not send the same points twice.
                if (oPointerInfo.frameID != m_iStylusInteractionFrameID)
                {
                    m_iStylusInteractionFrameID = oPointerInfo.frameID;

                    uint iEntiresCount = 0;
                    IntPtr pPenInfoArray = IntPtr.Zero;
                    // The first call, with a null buffer, only gets the entry count; the buffer is
                    // then allocated for that many structures and filled by the second call.
                    if (User32.GetPointerFramePenInfo(pPointerID, ref iEntiresCount, IntPtr.Zero))
                    {
                        try
                        {
                            pPenInfoArray = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.POINTER_PEN_INFO)) * (int)iEntiresCount);
                            if (User32.GetPointerFramePenInfo(pPointerID, ref iEntiresCount, pPenInfoArray))
                            {
                                IntPtr pIndex = pPenInfoArray;
                                bool bSupportPressure = SupportsPressure;
                                BBPoint oLastPicPoint = BBPoint.Empty;
                                BBPoint[] pInkData = new BBPoint[iEntiresCount];
                                int[] pInkPressure = new int[iEntiresCount];

                                // The buffer is read forward while results are stored from the
                                // last index down, so the first buffer entry lands at the end of
                                // pInkData. oLastPicPoint ends as the last buffer entry, which is
                                // stored at index 0.
                                for (int i = (int)iEntiresCount - 1; i >= 0; i--)
                                {
                                    User32.POINTER_PEN_INFO penInfo = (User32.POINTER_PEN_INFO)Marshal.PtrToStructure(pIndex, typeof(User32.POINTER_PEN_INFO));

                                    Point pDPic = new Point(penInfo.pointerInfo.ptPixelLocation.x, penInfo.pointerInfo.ptPixelLocation.y);

                                    pDPic = m_oDocumentCanvas.PointToClient(pDPic);                                                  
                                    oLastPicPoint = pDPic.ToBB(); 

                                    User32.SIZEL dSZ = new User32.SIZEL();
                                    dSZ.cx = pDPic.X;
                                    dSZ.cy = pDPic.Y;

                                    User32.SIZEL sSZ;
                                    User32.AtlPixelToHiMetric(ref dSZ, out sSZ);

                                    pInkData[i] = new BBPoint(sSZ.cx, sSZ.cy);
                                    // Pressure defaults to 1024 when pressure is unsupported, but
                                    // in that case null is passed to ProcessPackets instead of
                                    // this array.
                                    pInkPressure[i] = ((bSupportPressure) ? (int)penInfo.pressure : 1024);                                    
                                    
                                    pIndex += Marshal.SizeOf(typeof(User32.POINTER_PEN_INFO));
                                }

                                var oInteraction = _inputManager.CurrentInteraction;
                                if (oInteraction is AddInkTablet)
                                {
                                    AddInkTablet oAddInkInteraction = (oInteraction as AddInkTablet);
                                    // A tracked pointer is a pressed pen and is reported as a
                                    // left-button drag; an untracked one is hovering and is
                                    // reported as a plain move.
                                    if (m_oTrackedStylusPointers.Contains(pPointerID))
                                    {
                                        oAddInkInteraction.MouseMoveLeft(new MouseEventArgs(MouseButtons.Left, 1, oLastPicPoint.X, oLastPicPoint.Y, 0), null);
                                    }
                                    else
                                    {
                                        oAddInkInteraction.MouseMove(m_oDocumentCanvas, new MouseEventArgs(MouseButtons.None, 0, oLastPicPoint.X, oLastPicPoint.Y, 0), null);
                                    }
                                    
                                    // Ink packets are added only for a tracked pointer, and not
                                    // while text highlighting takes the input.
                                    if (!oAddInkInteraction.TextHighlightActive && m_oTrackedStylusPointers.Contains(pPointerID))
                                    {
                                        ProcessPackets(pInkData, 
                                            (SupportsPressure) ? pInkPressure : null,
                                            1024);
                                    }
                                }
                                else if (oInteraction is EraseInk)
                                {
                                    // The eraser interaction gets every move so it can follow the
                                    // pen, but packets that erase are sent only while the pointer
                                    // is down.
                                    EraseInk oEraseInkInteraction = (oInteraction as EraseInk);
                                    oEraseInkInteraction.MouseMove(m_oDocumentCanvas, new MouseEventArgs(MouseButtons.None, 0, oLastPicPoint.X, oLastPicPoint.Y, 0), null);
                                    if (m_oTrackedStylusPointers.Contains(pPointerID))
                                    {
                                        ProcessPackets(pInkData,
                                             (SupportsPressure) ? pInkPressure : null,
                                             1024);
                                    }
                                }
                                else
                                {
                                    if (m_oTrackedStylusPointers.Contains(pPointerID))
                                    {
                                        ProcessPackets(pInkData,
                                            (SupportsPressure) ? pInkPressure : null,
                                            1024);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // The unmanaged buffer is freed even if reading or processing throws.
                            // FreeHGlobal is also called when allocation failed and the pointer is
                            // still zero.
                            Marshal.FreeHGlobal(pPenInfoArray);
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Mouse counterpart of the stylus down handler. It tracks the pointer, converts its
        /// position to HIMETRIC and starts a stroke with no pressure, but it has no inverted-pen,
        /// barrel or erase handling.
        /// </summary>
        private bool DocumentCanvas_OnMousePointerDown(uint pPointerID)
        {
            if (!Enabled)
            {
                return false;
            }

            User32.POINTER_INFO oPointer;
            if (!m_oTrackedStylusPointers.Contains(pPointerID) && User32.GetPointerInfo(pPointerID, out oPointer))
            {
                Point pDPic = new Point(oPointer.ptPixelLocation.x, oPointer.ptPixelLocation.y);
                pDPic = m_oDocumentCanvas.PointToClient(pDPic);

                User32.SIZEL dSZ = new User32.SIZEL();
                dSZ.cx = pDPic.X;
                dSZ.cy = pDPic.Y;

                User32.SIZEL sSZ;
                User32.AtlPixelToHiMetric(ref dSZ, out sSZ);

                m_oTrackedStylusPointers.Add(pPointerID);

                var oInteraction = _inputManager.CurrentInteraction as AddInkTablet;
                // With text highlighting active the press goes to the interaction and no stroke
                // starts. The pointer stays tracked so the up handler still finds it.
                if (oInteraction != null && oInteraction.TextHighlightActive)
                {
                    oInteraction.MouseDownLeft(
                        new MouseEventArgs(MouseButtons.Left, 1, pDPic.X, pDPic.Y, 0), null);
                    return true;
                }

                ProcessDown(
                    new BBPoint(sSZ.cx, sSZ.cy), 0, 1024);

                DocumentCanvas_OnProcessMousePointerFrames(pPointerID);

                ProcessPackets(
                        new[] { new BBPoint(sSZ.cx, sSZ.cy) }, null, 1024);
            }
            return true;
        }
        /// <summary>
        /// Ends a tracked mouse pointer: it stops tracking, then either gives the release to text
        /// highlighting or sends a last packet and ends the stroke.
        /// </summary>
        private bool DocumentCanvas_OnMousePointerUp(uint pPointerID)
        {
            if (!Enabled)
            {
                return false;
            }

            if (m_oTrackedStylusPointers.Contains(pPointerID))
            {
                User32.POINTER_INFO oPointer;
                if (User32.GetPointerInfo(pPointerID, out oPointer))
                {
                    Point pDPic = new Point(oPointer.ptPixelLocation.x, oPointer.ptPixelLocation.y);
                    pDPic = m_oDocumentCanvas.PointToClient(pDPic);

                    User32.SIZEL dSZ = new User32.SIZEL();
                    dSZ.cx = pDPic.X;
                    dSZ.cy = pDPic.Y;

                    User32.SIZEL sSZ;
                    User32.AtlPixelToHiMetric(ref dSZ, out sSZ);
                    m_oTrackedStylusPointers.Remove(pPointerID);

                    var oInteraction = _inputManager.CurrentInteraction as AddInkTablet;
                    if (oInteraction != null && oInteraction.TextHighlightActive)
                    {
                        oInteraction.MouseUpLeft(
                            new MouseEventArgs(MouseButtons.Left, 1, pDPic.X, pDPic.Y, 0), null);
                        return true;
                    }

                    ProcessPackets(
                            new[] { new BBPoint(sSZ.cx, sSZ.cy) }, null, 1024);

                    ProcessUp(new BBPoint(
                       sSZ.cx, sSZ.cy), 0, 1024);

                    DocumentCanvas_OnProcessMousePointerFrames(pPointerID);
                }
            }
            return true;
        }

        /// <summary>
        /// Mouse counterpart of the stylus frame handler. It reads the frame's pointer entries
        /// instead of pen entries and always passes null pressure to ProcessPackets.
        /// </summary>
        private bool DocumentCanvas_OnProcessMousePointerFrames(uint pPointerID)
        {
            if (!Enabled)
            {
                return false;
            }

            User32.POINTER_INFO oPointerInfo;
            if (User32.GetPointerInfo(pPointerID, out oPointerInfo))
            {
                // Uses the same frame id field as the stylus handler, so a frame is read once
                // whichever kind of pointer triggered it.
                if (oPointerInfo.frameID != m_iStylusInteractionFrameID)
                {
                    m_iStylusInteractionFrameID = oPointerInfo.frameID;

                    uint iEntiresCount = 0;
                    IntPtr pPenInfoArray = IntPtr.Zero;
                    if (User32.GetPointerFrameInfo(pPointerID, ref iEntiresCount, IntPtr.Zero))
                    {
                        try
                        {
                            pPenInfoArray = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.POINTER_INFO)) * (int)iEntiresCount);
                            if (User32.GetPointerFrameInfo(pPointerID, ref iEntiresCount, pPenInfoArray))
                            {
                                IntPtr pIndex = pPenInfoArray;
                                BBPoint oLastPicPoint = BBPoint.Empty;
                                var pInkData = new BBPoint[iEntiresCount];
                                var pInkPressure = new int[iEntiresCount];                                

                                // Same reversed fill as the stylus frame handler: buffer entry 0
                                // is stored at the last index of pInkData.
                                for (int i = (int)iEntiresCount - 1; i >= 0; i--)
                                {
                                    User32.POINTER_INFO penInfo = (User32.POINTER_INFO)Marshal.PtrToStructure(pIndex, typeof(User32.POINTER_INFO));

                                    Point pDPic = new Point(penInfo.ptPixelLocation.x, penInfo.ptPixelLocation.y);

                                    pDPic = m_oDocumentCanvas.PointToClient(pDPic);                                                                     
                                    oLastPicPoint = pDPic.ToBB();                                   

                                    User32.SIZEL dSZ = new User32.SIZEL();
                                    dSZ.cx = pDPic.X;
                                    dSZ.cy = pDPic.Y;

                                    User32.SIZEL sSZ;
                                    User32.AtlPixelToHiMetric(ref dSZ, out sSZ);

                                    pInkData[i] = new BBPoint(sSZ.cx, sSZ.cy);
                                    pInkPressure[i] = 1024;

                                    pIndex += Marshal.SizeOf(typeof(User32.POINTER_INFO));
                                }
                               
                                var oInteraction = _inputManager.CurrentInteraction as AddInkTablet;
                                if (oInteraction != null)
                                {
                                    // A tracked pointer is reported to the ink interaction as a
                                    // left-button drag, and an untracked one as a hover move.
                                    if (m_oTrackedStylusPointers.Contains(pPointerID))
                                    {
                                        oInteraction.MouseMoveLeft(new MouseEventArgs(MouseButtons.Left, 1, oLastPicPoint.X, oLastPicPoint.Y, 0), null);
                                    }
                                    else
                                    {
                                        oInteraction.MouseMove(m_oDocumentCanvas, new MouseEventArgs(MouseButtons.None, 0, oLastPicPoint.X, oLastPicPoint.Y, 0), null);
                                    }
                                    if (!oInteraction.TextHighlightActive && m_oTrackedStylusPointers.Contains(pPointerID))
                                    {
                                        ProcessPackets(pInkData, null, 1024);
                                    }
                                }
                                else
                                {
                                    if (m_oTrackedStylusPointers.Contains(pPointerID))
                                    {
                                        ProcessPackets(pInkData, null, 1024);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Frees the frame buffer on every exit from the try block, including
                            // exceptions thrown while marshalling.
                            Marshal.FreeHGlobal(pPenInfoArray);
                        }
                    }
                }
            }
            return true;
        }
        #endregion
    }
}
