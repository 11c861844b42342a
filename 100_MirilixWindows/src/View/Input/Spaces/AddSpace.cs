/*
 * Lets the user draw a polygon or rectangle on the active page and turns it into a named space
 * placed inside the existing space hierarchy. When drawing starts, BeginGettingLine finds the
 * space under the pointer and gathers the outlines the base class uses as alternate cross-test
 * shapes. When the shape is finished, SelectPolygon gets a name through GetSpaceName (by default a
 * dialog prefilled by CalculateNextSpace), finds the deepest enclosing space with FindParent, adds
 * the space in a batch transaction and moves enclosed siblings under it. m_eStatus is set to
 * InProgress by Init and ends as Complete or Cancelled; closing, document switches and mode
 * switches cancel a pending run. Callers read Status and NewSpace to learn the outcome.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.Security;
using DradeZa.Spaces;
using DradeZa.Util;
using DradeZa.Util.Clipping;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.Input.Get;
using Mirilix.Framework.View.Input.Select;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.View.Input.Spaces
{
    using Redline = Mirilix.Framework.Redline;

    public class AddSpace : SelectPolyOrRectangle, IDisposable
    {
        /// <summary>
        /// Outlines handed to the base class through AlternateCrossTestShapes; replaced on every
        /// BeginGettingLine and null before the first one.
        /// </summary>
        private List<List<PolyPointItem>> m_oAlternates;
        private GetStatusEnu m_eStatus;
        /// <summary>
        /// Name of the last space added in this run, used to derive the next default name; set only
        /// after a successful add and cleared by Init.
        /// </summary>
        private string m_sLastSpace;
        private bool m_bAllowDocumentSwitching;
        private readonly IShowMessage _messageManager;

        /// <summary>
        /// When set, supplies space names in place of the dialog; returning null from it cancels
        /// the add just as the dialog's Cancel does.
        /// </summary>
        private Func<Page, string> _getSpaceNameOverride = null;

        /// <summary>
        /// The closing event source keeps a reference to this instance through the handler until
        /// Dispose removes it, so Dispose must be called when the tool is discarded.
        /// </summary>
        public AddSpace(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IShowMessage messageManager) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_eStatus = GetStatusEnu.Cancelled;
            m_sLastSpace = null;
            _messageManager = messageManager;

            Redline.Core.OnRedlineClosing += new Handler(m_oRedline_OnRedlineClosing);
            Reset();
        }

        public void Dispose()
        {
            // Removing a new delegate works because delegates compare equal when they have the
            // same target and method.
            Redline.Core.OnRedlineClosing -= new Handler(m_oRedline_OnRedlineClosing);
        }

        /// <summary>
        /// Without a document the tool is refused. A local document needs comment permission, while
        /// any document is accepted with edit permission; for example a remote document with
        /// CanComment true and CanEdit false returns false.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            Document oDocument = pDocSecurityFlags.Document;
            if (oDocument == null)
            {
                return false;
            }
            return (!oDocument.IsRemote && pDocSecurityFlags.CanComment) || pDocSecurityFlags.CanEdit;
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        public override System.Windows.Forms.Cursor Cursor
        {
            get
            {
                return CursorManager.CrossHair;
            }
        }

        public override string Message
        {
            get
            {
                return CoreLoc.Translated.StrAddSpaceMsg;
            }
        }

        public override bool SupportSnapToContent
        {
            get
            {
                return true;
            }
        }

        public override bool SupportSnapToGrid
        {
            get
            {
                return true;
            }
        }

        protected override bool AllowCrossTouching
        {
            get
            {
                return true;
            }
        }

        public override bool DrawSpacesInDrawBuffer
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Clears NewSpace so a result from an earlier run is not reported, and clears the active
        /// annotation before refreshing the view.
        /// </summary>
        public override void Init()
        {
            m_eStatus = GetStatusEnu.InProgress;
            base.Init();
            m_sLastSpace = null;
            NewSpace = null;
            Revu.Application.ResetActiveAnnotation();
            ((IRefreshView)Redline.Core).DoViewRefresh(ActiveDocumentCanvas?.DocumentContext?.Document, GraphicsUtil.RefreshFlags.None);
        }

        protected override List<List<PolyPointItem>> AlternateCrossTestShapes
        {
            get
            {
                return m_oAlternates;
            }
        }

        /// <summary>
        /// Converts the press point to PDF coordinates and picks the deepest space containing it;
        /// the only failure is a missing document context, which returns false.
        /// </summary>
        protected override bool BeginGettingLine(BBPointF pPoint)
        {
            var pDocumentCanvas = ActiveDocumentCanvas;
            DocumentContext dc = pDocumentCanvas.DocumentContext;
            if (dc == null)
            {
                return false;
            }
            BBPointF pptPDFPoint = pDocumentCanvas.ScreenToPDF(pPoint);
            Space mouseSpace = FindSpace(pDocumentCanvas, pptPDFPoint);
            Space mousePartialSpace = null;

            if (mouseSpace != null)
            {
                bool colin = false;
                List<BBPointF> flatShape = GraphicUtil.FlattenCurve(mouseSpace.Path, CurveToleranceQuality.High);
                // Tests each pair of consecutive flattened points; a point lying on one of these
                // edges means the user started on the space's boundary rather than inside it. With
                // fewer than two points the loop does not run.
                for (int i = 0; i < flatShape.Count - 1; i++)
                {
                    if (GraphicUtil.IsColiniear(flatShape[i], flatShape[i + 1], pptPDFPoint))
                    {
                        colin = true;
                        break;
                    }
                }
                if (colin)
                {
                    mousePartialSpace = mouseSpace;
                    mouseSpace = null;
                }
            }
            // Starting inside a space: the alternates are that space's outline plus its direct
            // children.
            if (mouseSpace != null)
            {
                m_oAlternates = new List<List<PolyPointItem>>();
                m_oAlternates.Add(mouseSpace.Path);

                foreach (Space space in mouseSpace)
                {
                    m_oAlternates.Add(space.Path);
                }
            }
            else
            {
                m_oAlternates = new List<List<PolyPointItem>>();

                // Starting on a boundary: the alternates are the enclosing level (the parent's
                // outline and all its children, which include this space, or every top-level space
                // when there is no parent) plus this space's own children.
                if (mousePartialSpace != null)
                {
                    if (mousePartialSpace.Parent != null)
                    {
                        m_oAlternates.Add(mousePartialSpace.Parent.Path);

                        foreach (Space space in mousePartialSpace.Parent)
                        {
                            m_oAlternates.Add(space.Path);
                        }
                    }
                    else
                    {
                        foreach (Space space in dc.ActivePage.Spaces)
                        {
                            m_oAlternates.Add(space.Path);
                        }
                    }

                    if (mousePartialSpace != null)
                    {
                        foreach (Space space in mousePartialSpace)
                        {
                            m_oAlternates.Add(space.Path);
                        }
                    }
                }
                else
                {
                    // Starting outside every space: all top-level spaces of the active page are
                    // the alternates.
                    foreach (Space space in dc.ActivePage.Spaces)
                    {
                        m_oAlternates.Add(space.Path);
                    }
                }
            }

            return true;
        }

        protected override bool FilterMousePoint(BBPointF pPDFEndPoint)
        {
            if (base.FilterMousePoint(pPDFEndPoint))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the override when one is set, otherwise the dialog; assigning null restores the
        /// dialog.
        /// </summary>
        public Func<Page, string> GetSpaceName
        {
            get
            {
                return _getSpaceNameOverride ?? PromptSpaceName;
            }

            set
            {
                _getSpaceNameOverride = value;
            }
        }

        /// <summary>
        /// Shows a modal input box prefilled with the next default name, selected so typing
        /// replaces it. OK with blank text shows an error and reopens the box; any other close
        /// returns null.
        /// </summary>
        private string PromptSpaceName(Page page)
        {
            string sSpaceName = CalculateNextSpace();

            // Pending input flags are cleared before the modal dialog takes focus.
            InputManager.ClearInputFlags();
            using (DialogInputBox oInputBox = new DialogInputBox(CoreLoc.Translated.StrAddSpace, CoreLoc.Translated.StrSelectSpaceName, CoreLoc.Translated.StrLineCompSpace + CoreLoc.Regional.StrColon)
            {
                Image = Dialog.DialogBoxImageEnu.Message,
                Value = sSpaceName
            })
            {
                oInputBox.SelectAll();

                while (oInputBox.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                {
                    if (!string.IsNullOrEmpty(oInputBox.Value))
                    {
                        return oInputBox.Value;
                    }
                    else
                    {
                        _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSpaceCannotBeBlank);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Turns the finished outline into a space on the active page. Whatever the outcome, the
        /// tool is reset, the view recalculated, and Status becomes Complete only when NewSpace was
        /// set.
        /// </summary>
        protected override void SelectPolygon(List<PolyPointItem> pPoints)
        {
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;
            DocumentContext oDocContext = pDocumentCanvas.DocumentContext;

            if (oDocContext == null)
            {
                return;
            }

            string sSpaceName = null;
            // The loop body runs at most once because of the break; it works as an if that also
            // captures the name, and a null name skips adding altogether.
            while ((sSpaceName = GetSpaceName(oDocContext.ActivePage)) != null)
            {
                Page pgPage = oDocContext.ActivePage;
                Document docPDF = pgPage.Document;
                try
                {

                    // The matching EndBatchSpaceTransaction sits in the finally block, so the
                    // transaction is closed even if adding or reparenting throws.
                    pgPage.StartBatchSpaceTransaction(CoreLoc.Translated.StrAddSpace);
                    Space oNewSpace = null;
                    // The parent is looked up before the new space is added, so the new space can
                    // never be found as its own parent.
                    Space oParent = FindParent(pDocumentCanvas, pPoints);
                    List<Space> reparentList = new List<Space>();

                    if (oParent != null)
                    {
                        oNewSpace = oParent.AddSpace();
                    }
                    else
                    {
                        oNewSpace = pgPage.AddSpace(null, false);
                    }

                    oNewSpace.Title = sSpaceName;
                    oNewSpace.Path = pPoints;
                    oNewSpace.Rebuild();

                    NewSpace = oNewSpace;

                    // Siblings at the new space's level (the parent's children, or the page's
                    // top-level spaces) that lie inside the new outline are collected first and
                    // then moved under it in one call, so the sibling collection is not changed
                    // while it is enumerated.
                    if (oParent != null)
                    {
                        foreach (Space child in oParent)
                        {
                            if (child != oNewSpace && child.InsideOfSpace(oNewSpace, 0, 0))
                            {
                                reparentList.Add(child);
                            }
                        }
                    }
                    else
                    {
                        foreach (Space space in pgPage.Spaces)
                        {
                            if (space != oNewSpace && space.InsideOfSpace(oNewSpace, 0, 0))
                            {
                                reparentList.Add(space);
                            }
                        }
                    }

                    if (reparentList.Count > 0)
                    {
                        pgPage.ReparentSpaces(reparentList, oNewSpace);
                    }
                    // Recorded only after a successful add, so a cancelled prompt does not advance
                    // the default numbering.
                    m_sLastSpace = sSpaceName;
                    MeasurementHelpers.UpdateSpaceNamesInCaptions(pgPage);
                }
                finally
                {
                    pgPage.EndBatchSpaceTransaction();
                }
                break;
            }

            Reset();
            ((IRefreshView)Redline.Core).DoViewRefresh(oDocContext.Document, GraphicsUtil.RefreshFlags.RecalculateContent);

            m_eStatus = (NewSpace != null) ? GetStatusEnu.Complete : GetStatusEnu.Cancelled;
        }

        /// <summary>
        /// Derives the default name from the last added name and the localized space prefix.
        /// </summary>
        private string CalculateNextSpace()
        {
            string strNumberingPrefix = CoreLoc.Translated.StrLineCompSpace;

            return NumberingUtil.Increment(m_sLastSpace, strNumberingPrefix);
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            base.Paint(pDocumentCanvas, pGraphics);
        }

        /// <summary>
        /// Fills the space's curved outline, mapped to screen coordinates, with its color at its
        /// opacity, then recurses so children paint over their parent. For example an opacity of
        /// 0.5 gives 127.5, which the byte cast truncates to an alpha of 127.
        /// </summary>
        private void PaintSpace(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics, Space pSpace)
        {
            var path = new PDFGraphicsPathGDI(WinGraphicUtil.CreateCurvedPath(pSpace.Path, pDocumentCanvas.PDFToScreen));

            path.CloseFigure();

            BBColor bbcolor = BBColor.FromArgb((int)(byte)(pSpace.Opacity * 255), pSpace.Color);
            using (var brush = pGraphics.CreateBrush(bbcolor))
            {
                pGraphics.FillPath(brush, path);
            }

            path.Dispose();

            foreach (Space oChildSpace in pSpace)
            {
                PaintSpace(pDocumentCanvas, pGraphics, oChildSpace);
            }
        }

        /// <summary>
        /// Uses the canvas's active page.
        /// </summary>
        public static Space FindParent(DocumentCanvas pDocumentCanvas, List<PolyPointItem> pPath)
        {
            return FindParent(pDocumentCanvas.DocumentContext.ActivePage, pPath);
        }

        /// <summary>
        /// Flattens the drawn outline and computes its bounds once, then searches each top-level
        /// space depth-first; the first space that qualifies wins. A null page or no match returns
        /// null.
        /// </summary>
        public static Space FindParent(Page page, List<PolyPointItem> pPath)
        {
            if (page != null)
            {

                List<BBPointF> pptsPathShapeFlattened = GraphicUtil.FlattenCurve(pPath, CurveToleranceQuality.High);

                BBRectangleF rctPathShapeBounds = GraphicUtil.FindBoundingBoxPoints(pptsPathShapeFlattened);

                Space oFoundSpace = null;

                foreach (Space oSpace in page.Spaces)
                {
                    oFoundSpace = FindParent(oSpace, pPath, pptsPathShapeFlattened, rctPathShapeBounds);

                    if (oFoundSpace != null)
                    {
                        return oFoundSpace;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The bounding-box test is a cheap precheck, and children are tried before this space so
        /// the deepest enclosing space is returned.
        /// </summary>
        private static Space FindParent(Space pSpace, List<PolyPointItem> pPath, List<BBPointF> pPathFlattened, BBRectangleF pPathBounds)
        {
            List<BBPointF> pptsCurrentShapeFlattened = GraphicUtil.FlattenCurve(pSpace.Path, CurveToleranceQuality.High);

            BBRectangleF rctCurrentShapeBounds = GraphicUtil.FindBoundingBoxPoints(pptsCurrentShapeFlattened);

            //Are we inside this space
            if (rctCurrentShapeBounds.Contains(pPathBounds))
            {
                //See if we can clip against any child
                foreach (Space oChildSpace in pSpace)
                {
                    var oFoundSpace = FindParent(oChildSpace, pPath, pPathFlattened, pPathBounds);
                    if (oFoundSpace != null)
                    {
                        return oFoundSpace;
                    }
                }

                //We are not inside any child so try and clip against the path.  If the clip returns results then this space is the parent
                Polygon polyPath = new Polygon(pPathFlattened);
                Polygon polyShape = new Polygon(pptsCurrentShapeFlattened);

                // Subtracts the drawn shape from this space's shape. For example a 100 by 100
                // space with a 20 by 20 square drawn inside leaves a remainder whose bounds are
                // 100 by 100, so the space is the parent. A drawn shape matching the space leaves
                // nothing or a sliver no more than 1 unit across, so the space is not chosen and
                // the new one goes beside it.
                Polygon polyClippedShape = polyShape.ClipX(polyPath, PolygonClipModeEnu.AMinusB, false);
                if (polyClippedShape != null)
                {
                    BBRectangleF bounds = polyClippedShape.GetBounds();
                    if (bounds.Width > 1f && bounds.Height > 1f)
                        return pSpace;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the deepest space containing the point under the first top-level space that
        /// contains it, or null when none does.
        /// </summary>
        private Space FindSpace(DocumentCanvas pDocumentCanvas, BBPointF pPDFPoint)
        {
            Page oPage = pDocumentCanvas.DocumentContext.ActivePage;
            Space oFirstMatch = null;
            if (oPage != null)
            {
                foreach (Space oSpace in oPage.Spaces)
                {
                    var oMatch = FindSpace(oSpace, pPDFPoint);
                    if (oMatch != null)
                    {
                        return oMatch;
                    }
                }
            }

            return oFirstMatch;
        }

        /// <summary>
        /// Descends into the first child containing the point; if no child does, this space is the
        /// deepest match.
        /// </summary>
        private Space FindSpace(Space pSpace, BBPointF pPDFPoint)
        {
            if (pSpace.Contains(pPDFPoint))
            {
                foreach (Space oChildSpace in pSpace)
                {
                    var oMatch = FindSpace(oChildSpace, pPDFPoint);
                    if (oMatch != null)
                    {
                        return oMatch;
                    }
                }

                return pSpace;
            }

            return null;
        }

        /// <summary>
        /// When true, document switches and closings leave a run in progress; interaction mode
        /// switches still cancel it.
        /// </summary>
        public bool AllowDocumentSwitching
        {
            get
            {
                return m_bAllowDocumentSwitching;
            }
            set
            {
                m_bAllowDocumentSwitching = value;
            }
        }

        /// <summary>
        /// Only an in-progress run is cancelled; a Complete result is kept.
        /// </summary>
        private void m_oRedline_OnRedlineClosing()
        {
            if (m_eStatus == GetStatusEnu.InProgress)
            {
                m_eStatus = GetStatusEnu.Cancelled;
            }
        }

        public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld, DocumentContext pDocumentContextNew)
        {
            if (!m_bAllowDocumentSwitching)
            {
                // Switching between contexts of the same Document does not cancel the run.
                if (pDocumentContextOld != null && pDocumentContextNew != null && pDocumentContextOld.Document == pDocumentContextNew.Document)
                {
                    return;
                }

                if (m_eStatus == GetStatusEnu.InProgress)
                {
                    m_eStatus = GetStatusEnu.Cancelled;
                }
            }
        }

        public override void OnDocumentContextClosed(DocumentContext pDocumentContext)
        {
            if (!m_bAllowDocumentSwitching && m_eStatus == GetStatusEnu.InProgress)
            {
                m_eStatus = GetStatusEnu.Cancelled;
            }
        }

        /// <summary>
        /// Any mode switch cancels a pending run, whatever AllowDocumentSwitching says.
        /// </summary>
        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            if (m_eStatus == GetStatusEnu.InProgress)
            {
                m_eStatus = GetStatusEnu.Cancelled;
            }
        }

        public GetStatusEnu Status
        {
            get { return m_eStatus; }
        }

        /// <summary>
        /// Set when SelectPolygon adds a space and cleared by Init.
        /// </summary>
        public Space NewSpace { get; private set; }
    }
}
