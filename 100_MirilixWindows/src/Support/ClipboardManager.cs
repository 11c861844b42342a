using Mirilix.Core.Application;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Interop;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Forms;
using DradeZa.Fonts.RichText;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.Remote;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Studio.Client.SDK;
using Mirilix.Windows.Dialogs.AcroForms.eXtreme;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Spaces;
using Mirilix.Windows.View.Input.Text;
using Microsoft.Ink;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml.Linq;
using SD = System.Drawing;
using SDI = System.Drawing.Imaging;
using Clipboard = System.Windows.Forms.Clipboard;
using PDFPage = DradeZa.Page;
using PDFDocument = DradeZa.Document;
using System.Linq;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Select;

namespace Mirilix.Windows.Support
{
    using Redline = Mirilix.Framework.Redline;
    using ThumbnailTableView = Mirilix.Framework.Tabs.Thumbnail.ThumbnailView;
    /// <summary>
    /// Class for working with the clipboard
    /// </summary>
    public class ClipboardManager
    {
        #region Private Variables

        int m_iStaggerCount;  //Amount of copies made, this is to stagger the placement of newly added items
        readonly IAnalytics _analytics;
        private readonly IEntitlementService _entitlementService;
        readonly ILogger _logger;
        AcroformsManager _copiedAcroformsManager = null;
        public IPDFDragCutoutPoints PDFDragCutoutPoints;
        private readonly IShowMessage _messageManager;
        private readonly InputManager _inputManager;
        private bool _suppressAdderUndo;

        #endregion

        #region Constructor + Destructor

        public ClipboardManager(
            IAnalytics pAnalytics,
            IEntitlementService entitlementService,
            IShowMessage messageManager,
            InputManager inputManager,
            ILogger pLogger)
        {
            m_iStaggerCount = 0;
            _analytics = pAnalytics;
            _entitlementService = entitlementService ?? throw new ArgumentNullException(nameof(entitlementService));
            _logger = pLogger;
            _inputManager = inputManager;
            _messageManager = messageManager;
            //Events
            if (Redline.Core != null)
            {
                Redline.Core.OnDocumentContextPageSwitch += new HandlerDocumentContext(DocumentContextPageSwitch);
            }
        }

        private void DocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            m_iStaggerCount = 0;
        }
        #endregion

        #region Copy Support

        /// <summary>
        /// Returns if the active selection on the active doc canvas can be copied or deleted
        /// </summary>
        /// <param name="pCanCopy">[out] Can the selection be copied</param>
        /// <param name="pCanCut">[out] Can the selection be cut</param>
        /// <param name="pCanDelete">[out] Can the selection be deleted</param>
        public void CanCopyItem(out bool pCanCopy, out bool pCanCut, out bool pCanDelete)
        {
            pCanCopy = false;
            pCanCut = false;
            pCanDelete = false;
            if (Revu.Application.GetFocusedControl() is ThumbnailTableView)
            {
                DockTabThumbnails thumbnailsDockTab = Redline.Core.DockTabs["Thumbnails"] as DockTabThumbnails;
                if (thumbnailsDockTab != null)
                {
                    thumbnailsDockTab.CanCopyItem(out pCanCopy, out pCanCut, out pCanDelete);
                    return;
                }
            }
            else
            {
                //Rich Text editing
                Mirilix.Framework.Support.Annotations.RichText.RichTextEditor richTextEditor = Redline.Core.EditTextManager.ActiveEditor as Mirilix.Framework.Support.Annotations.RichText.RichTextEditor;
                if (richTextEditor != null)
                {
                    pCanCopy = richTextEditor.CanCopy;
                    pCanCut = pCanCopy;
                    return;
                }
                
                _copiedAcroformsManager = null;

                pCanCopy = false;
                pCanCut = false;
                pCanDelete = false;

                if (Revu.Application.AcroformsManager != null && Revu.Application.AcroformsManager.TryCanCopyItem(out pCanCopy, out pCanCut, out pCanDelete))
                {
                    _copiedAcroformsManager = (AcroformsManager) Revu.Application.AcroformsManager;
                    return;
                }
            
                DocumentContext pDocCanvasContext = Redline.Core.ActiveDocumentContext;
                if (pDocCanvasContext != null)
                {
                    DocSecurityFlags pFlags = pDocCanvasContext.Document.DocSecurityFlags;
                    List<Annotation> pAnnots = pDocCanvasContext.ActiveAnnotations;

                    if (pAnnots.Count == 0)
                    {
                        if (Redline.Core.TextManager.IsTextSelected())
                        {
                            pCanCopy = pFlags.CanCopy;
                            pCanCut = pCanCopy && _inputManager.CurrentInteraction.Key == "EditText";
                            pCanDelete = pCanCut;
                            return;
                        }

                        if (SpacesClipboardUtil.HasEditableSelectedSpaces)
                        {
                            pCanCopy = true;
                            pCanCut = true;
                            pCanDelete = true;
                            return;
                        }
                        return;
                    }

                    //Determine if these are copiable/deletable
                    bool pDoAnyCopy = pFlags.CanComment;
                    bool pSignedSignature = false;
                    bool pIsLockedAnnot = false;
                    bool pIsNotEntitled = false;

                    foreach (Annotation annot in pAnnots)
                    {
                        bool pAnyAcroForm = false;
                        if (annot is AnnotationWidget)
                        {
                            AnnotationWidget widget = (AnnotationWidget)annot;
                            if (widget.FormField is AcroFormFieldSignature)
                            {
                                AcroFormFieldSignature sigField = (AcroFormFieldSignature)widget.FormField;
                                if (sigField.Signature == null)
                                {
                                    pSignedSignature = true;
                                    pAnyAcroForm = true;
                                    if (!pFlags.CanAddSignatureFields)
                                    {
                                        pDoAnyCopy = false;
                                    }
                                }
                            }
                        }
                        if (annot is AnnotationMarkup == false &&
                            annot is AnnotationHyperlink == false &&
                            annot is Annotation3D == false &&
                            !pAnyAcroForm)
                        {
                            return;
                        }

                        if (annot is AnnotationHyperlink)
                        {
                            if (!pFlags.CanComment || !pFlags.CanSaveRemote) pDoAnyCopy = false;
                        }

                        if (annot is Annotation3D)
                        {
                            if (!pFlags.CanEdit || !pFlags.CanSaveRemote) pDoAnyCopy = false;
                        }

                        if (annot.IsFlag)
                        {
                            if (!pFlags.CanComment || !pFlags.CanAssembleDocument) pDoAnyCopy = false;
                        }

                        if (annot.Locked || annot.ReadOnly)
                        {
                            pIsLockedAnnot = true;
                        }

                        if (!annot.IsEntitledToCopy())
                        {
                            pIsNotEntitled = true;
                        }

                        if ((annot is AnnotationMarkup && (((AnnotationMarkup)annot).IsTextMarkup || ((AnnotationMarkup)annot).HasToolchestFeature)) || annot is Annotation3D)
                        {
                            pIsNotEntitled = true;
                        }
                    }
                    pCanCopy = pDoAnyCopy && !pSignedSignature && !pIsNotEntitled;
                    pCanCut = pCanCopy && !pIsLockedAnnot;
                    pCanDelete = pCanCut || (pDoAnyCopy && !pIsLockedAnnot);
                    return;
                }
            }
        }

        /// <summary>
        /// Copies the current selection
        /// </summary>
        /// <param name="pForExport">True if this copy is used for an export operation. Excludes GetSnapshotData().</param>
        /// <param name="pIncludeCustomData">True if custom key/data pairs should be returned in GetSnapshotData().</param>
        /// <param name="pForCut">True if this copy is tied to a cut operation(and 'pUseCutContext' is set to true in the BBCopyItem).</param>
        /// <param name="pSubSelectedCount">True to only count the current subselection for measure count measurements.</param>
        /// <param name="pSimpleInkCopy">True to do a simple copy that is easily pasted into programs outside of Revu. If false
        ///     and the Tablet SDK is enabled, we do a special copy just for Revu.</param>
        /// <param name="pUseFullBounds">True to use the full bounds</param>
        /// <returns>True if the copy was performed.</returns>
        public bool CopyItem(bool pForExport = false, bool pIncludeCustomData = true, bool pForCut = false, bool pSubSelectedCount = false, bool pSimpleInkCopy = false, bool pUseFullBounds = false)
        {
            bool pCanCopy, pCanCut, pCanDelete;
            CanCopyItem(out pCanCopy, out pCanCut, out pCanDelete);
            if (!pCanCopy)
                return false;

            try
            {
                //Thumbnail control selected
                ThumbnailTableView thumbnailTableView = Revu.Application.GetFocusedControl() as ThumbnailTableView;
                if (thumbnailTableView != null)
                {
                    if (Revu.Application.DocumentCopyPages(thumbnailTableView.GetSelectedPages()))
                    {
                        thumbnailTableView.SelectLocationBegin();
                        return true;
                    }
                    return false;
                }

                // Rich Text Editing
                Mirilix.Framework.Support.Annotations.RichText.RichTextEditor richTextEditor = Redline.Core.EditTextManager.ActiveEditor as Mirilix.Framework.Support.Annotations.RichText.RichTextEditor;
                if (richTextEditor != null)
                {
                    return richTextEditor.Copy();
                }

                if (_copiedAcroformsManager != null)
                {
                    bool shouldUpdateCaches = pUseFullBounds || _inputManager.CTRLDown && Control.MouseButtons == MouseButtons.Left;

                    return _copiedAcroformsManager.Copy(shouldUpdateCaches);
                }

                //Annotation copy
                DocumentContext pDocumentCanvasContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                if (pDocumentCanvasContext != null)
                {
                    List<Annotation> pAnnots = pDocumentCanvasContext.ActiveAnnotations;
                    if (pSubSelectedCount)
                    {
                        //Remove non-subselected annoations
                        for (int i = pAnnots.Count - 1; i >= 0; i--)
                        {
                            Annotation annot = pAnnots[i] as AnnotationMeasureCount;
                            if (annot != null && !pDocumentCanvasContext.ActiveSubGroup.Contains(annot))
                            {
                                pAnnots.RemoveAt(i);
                            }
                        }
                    }

                    if (pAnnots.Count == 0)
                    {
                        if (Redline.Core.TextManager.IsTextSelected())
                        {
                            Redline.Core.TextManager.CopyText();
                            return true;
                        }

                        if (SpacesClipboardUtil.HasEditableSelectedSpaces)
                        {
                            SpacesClipboardUtil.Copy();
                            return true;
                        }
                        return false;
                    }

                    BBRectangleF pBounds = Annotation.FindBoundingBoxControlPoints(pAnnots, null, false);

                    //Create a copy item
                    BBCopyItem pBBCopyItem = new BBCopyItem(pAnnots[0].Page, pBounds, null);

                    bool pIsOnlyInks = true;

                    foreach (Annotation copyAnnot in pAnnots)
                    {
                        GetDataFlgs pFlags = GetDataFlgs.None;
                        if (pIncludeCustomData) pFlags |= GetDataFlgs.IncludeCustomData;
                        if (pForExport) pFlags |= GetDataFlgs.ForExport;

                        if (pForCut)
                        {
                            pFlags |= GetDataFlgs.ForCut;
                        }

                        if (pDocumentCanvasContext.SelectedCutoutIndex >= 0)
                        {
                            pBBCopyItem.AddItem(copyAnnot, pDocumentCanvasContext.SelectedCutoutIndex);

                            if (!pForCut)
                            {
                                _analytics.EventTrack(AnalyticsCategory.Copy, "Copy");
                            }
                        }
                        else
                        {
                            pBBCopyItem.AddItem(copyAnnot, pBounds, pFlags);
                        }

                        if (!(copyAnnot is AnnotationInk))
                        {
                            pIsOnlyInks = false;
                        }
                    }

                    pBBCopyItem.SortAnnotations();
                    pBBCopyItem.StoreGlobalResources();

                    bool pCopiedAsInk = pIsOnlyInks && !pSimpleInkCopy && TabletUtil.SupportsTabletSDK && TabletUtil.SupportsInkCopy && WinPreferencesBase.Keg.CopyInkForCompatibility;
                    if (pCopiedAsInk)
                    {
                        Ink pInk = null;
                        try
                        {
                            // determine if pressure is supported and how much
                            int pPressureSupported = -1;
                            foreach (Annotation copyAnnot in pAnnots)
                            {
                                int pPressureLevels = ((AnnotationInk)copyAnnot).PressureLevels;

                                if (pPressureSupported == -1)
                                {
                                    if (pPressureLevels <= 0)
                                        break;          // go to normal copy operation
                                    else
                                        pPressureSupported = pPressureLevels;
                                }
                                else if (pPressureSupported <= 0 || pPressureLevels <= 0 || pPressureSupported != pPressureLevels)
                                {
                                    pPressureSupported = -1;
                                    break;          // go to normal copy operation
                                }
                            }

                            pInk = new Ink();

                            TabletPropertyDescriptionCollection pInkProps = null;

                            if (pPressureSupported > 0)
                            {
                                //Define the property description for the X and Y properties
                                TabletPropertyMetrics pMetricsX = new TabletPropertyMetrics();
                                TabletPropertyMetrics pMetricsY = new TabletPropertyMetrics();

                                //Define a property description for pressure.
                                //This property description has a resolution of zero
                                //because we can't measure in units apart from a percentage
                                TabletPropertyMetrics pressureMetric = new TabletPropertyMetrics();
                                pressureMetric.Maximum = pPressureSupported;
                                pressureMetric.Minimum = 0;
                                pressureMetric.Resolution = float.PositiveInfinity; //Resolution of zero
                                pressureMetric.Units = TabletPropertyMetricUnit.Default;

                                //Associate the X and Y property descriptors with the stroke
                                pInkProps = new TabletPropertyDescriptionCollection();
                                pInkProps.Add(new TabletPropertyDescription(PacketProperty.X, pMetricsX));
                                pInkProps.Add(new TabletPropertyDescription(PacketProperty.Y, pMetricsY));
                                pInkProps.Add(new TabletPropertyDescription(PacketProperty.NormalPressure, pressureMetric));
                            }


                            PDFPage pPage = pAnnots[0].Page;

                            //Sets any addition information that will be used during a paste.
                            //Since most InkCollectors cannot access this information, this
                            //information will only be used with prints that are copied and
                            //pasted from Revu to Revu.
                            MemoryStream ms = new MemoryStream();
                            BinaryFormatter bf = new BinaryFormatter();
                            bf.Serialize(ms, pBBCopyItem);
                            byte[] pExtendedData = ms.ToArray();
                            pInk.ExtendedProperties.Add(EXTENDED_INK_GUID, pExtendedData);

                            //Add the strokes. Build up a set of strokes that have the same color and
                            //width then add those to the Ink at one time. The reason this is done is
                            //because the ink copied with the pen object does not show up in screen
                            //captures.
                            foreach (Annotation copyAnnot in pAnnots)
                            {
                                AnnotationInk annotInk = (AnnotationInk)copyAnnot;
                                List<BBPointF[]> pPoints = annotInk.GenerateInk();
                                List<int[]> pPressure = annotInk.Pressure;
                                for (int i = 0; i < pPoints.Count; ++i)
                                {
                                    BBPointF[] pSubPoints = pPoints[i];

                                    int[] pSubPressure = null;
                                    if (i < pPressure.Count)
                                    {
                                        pSubPressure = pPressure[i];
                                    }

                                    BBRectangleF pBB = Annotation.FindBoundingBoxControlPoints((Annotation)annotInk, false);
                                    float pOffsetX = pBB.X - pBounds.X;
                                    float pOffsetY = pBB.Y - pBounds.Y;

                                    int pNumPoints = pSubPoints.Length;
                                    Point[] pInkPoints = null;
                                    int[] pInkPressure = null;
                                    if (pInkProps == null)
                                    {
                                        //If pressure is not supported, draw points normally
                                        pInkPoints = new Point[pNumPoints];
                                    }
                                    else
                                    {
                                        //Pressure values have to be drawn in a different way.
                                        //triple the array size because 1 point takes X,Y + pressure
                                        pInkPressure = new int[pNumPoints * 3];
                                    }
                                    for (int j = 0; j < pNumPoints; ++j)
                                    {
                                        BBPointF pPoint = pSubPoints[j];

                                        // Offset inkable point
                                        pPoint = new BBPointF(pPoint.X + pOffsetX - pBB.X, pBounds.Height + pBounds.Y - (pPoint.Y + pOffsetY - pBB.Y));

                                        float pScreenX = pPoint.X * Redline.BaseScaleX;
                                        float pScreenY = pPoint.Y * Redline.BaseScaleY;

                                        // because base scale is already factored in when ToScreen
                                        int pPointX = (int)((pScreenX / (Redline.SystemBaseScaleX * 72f)) * 2540f);
                                        int pPointY = (int)((pScreenY / (Redline.SystemBaseScaleY * 72f)) * 2540f);

                                        if (pInkProps == null)
                                        {
                                            //If pressure is not supported, draw points normally
                                            pInkPoints[j] = new Point(pPointX, pPointY);
                                        }
                                        else
                                        {
                                            //If pressure is supported, we need to pass in an int array [x,y,pressure]
                                            pInkPressure[j * 3] = pPointX;
                                            pInkPressure[j * 3 + 1] = pPointY;
                                            pInkPressure[j * 3 + 2] = pSubPressure[j];
                                        }
                                    }

                                    // Create Stroke
                                    Stroke pStroke = null;
                                    if (pInkPoints != null)
                                    {
                                        pStroke = pInk.CreateStroke(pInkPoints);
                                    }
                                    else if (pInkPressure != null)
                                    {
                                        pStroke = pInk.CreateStroke(pInkPressure, pInkProps);
                                    }

                                    // Set style
                                    //This is a problem because we may have more than one stroke from our ink so we need to set it for
                                    //each stroke, not just the ink
                                    pStroke.DrawingAttributes.Color = annotInk.Color.ToGDIColor();
                                    pStroke.DrawingAttributes.Width = annotInk.BorderWidth * 38.1f;
                                    pStroke.DrawingAttributes.PenTip = PenTip.Ball;
                                    if (annotInk.BlendMode == GraphicsUtil.BlendModeEnum.Darken)
                                    {
                                        pStroke.DrawingAttributes.RasterOperation = RasterOperation.MaskPen;
                                    }
                                }
                            }

                            // we need to rotate our ink so we have to find the center of our page first
                            // then perform the rotation
                            if (pPage.Rotate != 0)
                            {

                                Point center = pInk.GetBoundingBox(BoundingBoxMode.NoCurveFit).ToBB().FindCenter().ToGDI();
                                var m = new System.Drawing.Drawing2D.Matrix();
                                m.RotateAt(pPage.Rotate, center);
                                pInk.Strokes.Transform(m);
                                m.Dispose();
                            }
                            
                            Clipboard.SetDataObject(pInk.ClipboardCopy(InkClipboardFormats.InkSerializedFormat, InkClipboardModes.ExtractOnly), true);
                        }
                        catch (Exception ee)
                        {
                            // fall through to regular add
                            pCopiedAsInk = false;
                            PDFUtil.Report.Err(ee);
                        }
                        finally
                        {
                            pInk?.Dispose();
                        }
                    }
                    if (!pCopiedAsInk)
                    {
                        // Set data as an object and text
                        DataObject pData = new DataObject();
                        pData.SetData("Mirilix.Windows.View.Input.BBCopyItem", pBBCopyItem);
                        if (pAnnots.Count == 1)
                        {
                            Annotation annot = pAnnots[0];
                            string pText = annot.Contents;
                            if (pText != null && pText.Length > 0)
                            {
                                pData.SetText(pText);
                            }
                            try
                            {
                                AnnotationBBImage pImageAnnot = annot as AnnotationBBImage;
                                if (pImageAnnot != null)
                                {
                                    PDFBitmapGDI pBitmap = new PDFBitmapGDI(pImageAnnot.PDFBitmap);
                                    if (pBitmap != null)
                                    {
                                        pData.SetImage(pBitmap.Bitmap);
                                    }
                                }
                            }
                            catch { }
                        }

                        Clipboard.SetDataObject(pData, true);
                    }

                    return true;
                }
            }
            finally
            {
                Redline.Core.RefreshDisplay();
            }

            return false;
        }

        /// <summary>
        /// Copies a string to the clipboard. Handles any exceptions that may occur
        /// </summary>
        /// <param name="text"></param>
        public void CopyTextToClipboard(string text)
        {
            try
            {
                Clipboard.SetText(text);
            }
            catch (Exception e)
            {
                _logger?.Err(nameof(ClipboardManager), "CopyTextToClipboard Exception", e);
            }
        }

        /// <summary>
        /// Cuts item
        /// </summary>
        /// <param name="pForPageMove">True if this is being used to cut pages during a "move pages" operation.</param>
        /// <returns></returns>
        public bool CutItem(bool pForPageMove = false)
        {
            ThumbnailTableView pThumbCanvas = Revu.Application.GetFocusedControl() as ThumbnailTableView;
            if (pThumbCanvas != null)
            {
                PDFDocument pDoc = Redline.Core.ActiveDocument;
                bool pIsDocAlive = pDoc != null;
                int pDocPageCount = 0;
                List<int> pSelectedPages = null;
                DocSecurityFlags pDocFlags = DocSecurityFlags.SECURITY_FLAGS_NONE;
                if (pDoc != null)
                {
                    pDocPageCount = pDoc.DocCatalog.Pages.Count;
                    pDocFlags = pDoc.DocSecurityFlags;
                    pSelectedPages = pThumbCanvas.GetSelectedPages();
                }
                if (
                    pIsDocAlive &&
                    pDocFlags.CanAssembleDocument &&
                    pDocFlags.CanExtract && pDocFlags.CanSaveAsRemote &&
                    pSelectedPages != null &&
                    pSelectedPages.Count < pDocPageCount)
                {
                    if (Revu.Application.DocumentCutPages(pSelectedPages))
                    {
                        pThumbCanvas.SelectLocationBegin();
                        Redline.Core.RefreshDisplay();
                        return true;
                    }
                }
            }
            else
            {
                if (CopyItem(pForPageMove, true, pForCut: true))
                {
                    DeleteItem();
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Deletes item
        /// </summary>
        public void DeleteItem()
        {
            ThumbnailTableView pThumbCanvas = Revu.Application.GetFocusedControl() as ThumbnailTableView;
            if (pThumbCanvas != null)
            {
                Revu.Application.DocumentDeletePages(pThumbCanvas.GetSelectedPages());
                return;
            }

            // Rich Text Editing
            Mirilix.Framework.Support.Annotations.RichText.RichTextEditor richTextEditor = Redline.Core.EditTextManager.ActiveEditor as Mirilix.Framework.Support.Annotations.RichText.RichTextEditor;
            if (richTextEditor != null)
            {
                richTextEditor.DeleteSelection();
                return;
            }

            if(_inputManager.CurrentInteraction.Key == "EditText")
            {
                ((EditText)_inputManager.CurrentInteraction).DoDelete();
                return;
            }

            if (_copiedAcroformsManager != null)
            {
                _copiedAcroformsManager.Delete();
                return;
            }

            DocumentContext pDocumentCanvasContext = Redline.Core.ActiveDocumentContext;
            if (pDocumentCanvasContext != null)
            {
                DocSecurityFlags pFlags = pDocumentCanvasContext.Document.DocSecurityFlags;
                List<Annotation> pAnnots = pDocumentCanvasContext.ActiveAnnotations;
                if (pAnnots.Count > 0)
                {
                    if (pFlags.CanComment)
                    {
                        bool pLocked = false;
                        foreach (Annotation pAnnot in pAnnots)
                        {
                            if (pAnnot.ReadOnly || pAnnot.Locked)
                            {
                                pLocked = true;
                                break;
                            }
                        }

                        if (!pLocked)
                        {
                            if (pAnnots.Count == pDocumentCanvasContext.ActivePage?.Annotations.Count)
                            {
                                _analytics.EventTrack(AnalyticsCategory.Delete, "Delete.All");
                            }

                            PDFUtil.Report.Debug("User deleting " + pDocumentCanvasContext.ActiveAnnotations.Count + " active annotations from page " + pDocumentCanvasContext.ActivePageIndex);
                            pDocumentCanvasContext.DeleteAnnotations();
                        }
                    }

                    ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentCanvasContext.Document, GraphicsUtil.RefreshFlags.Annotations);
                    return;
                }
                
                if (SpacesClipboardUtil.HasEditableSelectedSpaces)
                {
                    SpacesClipboardUtil.Delete();
                }
            }
        }
        #endregion
        #region Paste Support

        /// <summary>
        /// Determines if paste is possibled
        /// </summary>
        /// <returns></returns>
        public bool CanPasteItem()
        {
            if (Redline.Core.ActiveDocumentContext == null)
                return false;

            return PasteItem(pAdd: false, BBPointF.Empty, pPasteInPlace: false, pTestForPageSwitch: false);
        }

        /// <summary>
        /// Returns the position an object on paste(PDF IS DIFFERENT THAN SCREEN)
        /// </summary>
        /// <param name="pMode"></param>
        /// <returns></returns>
        public BBPointF GetPastePosition(PasteModeEnum pMode)
        {
            BBPointF pPastePoint;
            if (_inputManager.MouseOverDocCanvas || pMode == PasteModeEnum.CurrentPosition)
            {
                pPastePoint = _inputManager.CurrentPDFPoint;
            }
            else
            {
                DocumentCanvas pDocCanvas = Redline.Core.ActiveDocumentCanvas;
                if (!Clipboard.GetDataObject().GetDataPresent(SpacesClipboardItem.ClipboardFormatName))
                {
                    //Set a paste point 1/4 the way into the screen
                    m_iStaggerCount++;

                    BBPointF pScreenPastePoint = new BBPointF(pDocCanvas.Width / 4 + 10 * ((m_iStaggerCount % 10) + (m_iStaggerCount / 10)), pDocCanvas.Height / 4 + 10 * (m_iStaggerCount % 10));
                    pPastePoint = pDocCanvas.ScreenToPDF(pScreenPastePoint);
                }
                else
                {
                    //Paste where the cursor is
                    System.Drawing.Point pMouse = System.Windows.Forms.Cursor.Position;
                    pMouse = pDocCanvas.PointToClient(pMouse);
                    if (!pDocCanvas.ClientRectangle.Contains(pMouse))
                    {
                        //If the cursor isn't in the document canvas area, then paste at the center of the page
                        PDFPage pPage = pDocCanvas.DocumentContext.ActivePage;
                        pPastePoint = new BBPointF(pPage.Width / 2f, pPage.Height / 2f);
                    }
                    else
                    {
                        pPastePoint = pDocCanvas.ScreenToPDF(new BBPointF(pMouse.X, pMouse.Y));
                    }
                }
            }

            return pPastePoint;
        }

        /// <summary>
        /// Pastes an object from the clipboard. This function calls all sub paste functions based on clipboard state
        /// </summary>
        /// <param name="pPoint">The center point of the object to paste in PDF coordinates</param>
        /// <param name="pTestForPageSwitch">Whether or not we need to click the canvas if the point does
        /// not fall on the current page.  This is needed since all measurement events are put in a background
        /// thread, and we have to click the canvas to get the new page selected before adding the annotation.
        /// This should be set to true when the point is based on mouse location, and false when moving or resizing
        /// the object with a set distance based on the original position and size.</param>
        public void PasteItem(BBPointF pPoint, bool pTestForPageSwitch)
        {
            DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext;
            if (pDocumentContext != null)
            {
                if (PasteItem(true, pPoint, false, pTestForPageSwitch))
                {
                    ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentContext.Document, GraphicsUtil.RefreshFlags.Annotations);
                }
            }
        }

        public bool PasteItem(bool pAdd, BBPointF pPoint, bool pPasteInPlace, bool pTestForPageSwitch)
        {
            List<Annotation> pNewAnnotations;
            return PasteItem(pAdd, pPoint, pPasteInPlace, pTestForPageSwitch, false, out pNewAnnotations);
        }

        /// <summary>
        /// Pastes the clipboard at pPastePoint (snapped) or in place, on the active page. With
        /// pIsAnnotationOnly only markups copied as a copy item are pasted: a clipboard holding
        /// anything else pastes nothing. With pSuppressAdderUndo the markups are added without an
        /// undo step of their own, inside the caller's batch.
        /// </summary>
        /// <param name="pAnnotations">List of Annotation created from the paste. Calling function is responsible for refreshing the view</param>
        /// <param name="pIgnoreSnap">Ignore snapping the paste point.</param>
        public bool PasteItem(bool pIsAnnotationOnly, BBPointF pPastePoint, bool pPasteInPlace, bool pPasteOnTop, bool pSuppressAdderUndo, out List<Annotation> pAnnotations, bool pIgnoreSnap = false)
        {
            pAnnotations = new List<Annotation>();
            if (pIsAnnotationOnly && !Clipboard.ContainsData("Mirilix.Windows.View.Input.BBCopyItem"))
            {
                return false;
            }
            _suppressAdderUndo = pSuppressAdderUndo;
            try
            {
                return PasteItem(true, pPastePoint, pPasteInPlace, false, pIgnoreSnap, out pAnnotations);
            }
            finally
            {
                _suppressAdderUndo = false;
            }
        }

        /// <summary>
        /// Pastes an object from the clipboard. This function calls all sub paste functions based on clipboard state
        /// </summary>
        /// <param name="pPoint">The center point of the object to paste in PDF coordinates</param>
        /// <param name="pTestForPageSwitch">Whether or not we need to click the canvas if the point does
        /// not fall on the current page.  This is needed since all measurement events are put in a background
        /// thread, and we have to click the canvas to get the new page selected before adding the annotation.
        /// This should be set to true when the point is based on mouse location, and false when moving or resizing
        /// the object with a set distance based on the original position and size.</param>
        /// <param name="pIgnoreSnap">Ignore snapping the paste point.</param>
        /// <param name="pNewAnnotations">List of Annotation created from the paste. Calling function is responsible for refreshing the view</param>
        /// <returns></returns>
        public virtual bool PasteItem(bool pAdd, BBPointF pPoint, bool pPasteInPlace, bool pTestForPageSwitch, bool pIgnoreSnap, out List<Annotation> pNewAnnotations)
        {
            pNewAnnotations = new List<Annotation>();

            try
            {
                if (Revu.Application.GetFocusedControl() is ThumbnailTableView)
                {
                    DockTabThumbnails thumbnailsDockTab = Redline.Core.DockTabs["Thumbnails"] as DockTabThumbnails;
                    if (thumbnailsDockTab != null)
                    {
                        if (pAdd)
                        {
                            // As the thumbnails tab pastes: the pages go in at its paste location,
                            // only into a document whose security lets its pages be assembled.
                            PDFDocument activeDocument = Redline.Core.ActiveDocument;
                            if (activeDocument == null) return false;
                            if (activeDocument.DocSecurityFlags.CanAssembleDocument && PageClipboardUtil.CanPastePages())
                                Revu.Application.DocumentPastePages(thumbnailsDockTab.SelectionPosition);
                            return true;
                        }
                        return PageClipboardUtil.CanPastePages();
                    }
                    return false;
                }
                else if (Redline.Core.EditTextManager.ActiveEditor is Mirilix.Framework.Support.Annotations.RichText.RichTextEditor && Redline.Core.ActiveDocumentCanvas.Focused)
                {
                    // Rich Text Editing
                    Mirilix.Framework.Support.Annotations.RichText.RichTextEditor richTextEditor = Redline.Core.EditTextManager.ActiveEditor as Mirilix.Framework.Support.Annotations.RichText.RichTextEditor;
                    if (!pAdd) return richTextEditor.CanPaste;
                    return richTextEditor.Paste(false);
                }

                else if (_inputManager.CurrentInteraction.Key == "EditText")
                {
                    if(!pAdd) return ((EditText)_inputManager.CurrentInteraction).CanPaste;
                    return ((EditText)_inputManager.CurrentInteraction).DoPaste();
                }

                DocumentContext pDocumentCanvasContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;
                if (pDocumentCanvasContext != null)
                {
                    DocSecurityFlags pFlags = pDocumentCanvasContext.Document.DocSecurityFlags;
                    if (!pFlags.CanComment)
                    {
                        return false;
                    }

                    PDFPage pPageWhenCommand = pDocumentCanvasContext.ActivePage;
                    PDFPage pFoundPage;
                    BBPointF pTranslatedPoint;
                    if (pAdd && pTestForPageSwitch && pDocumentCanvasContext.TryFindPage(pPoint, out pFoundPage, out pTranslatedPoint))
                    {
                        if (pPageWhenCommand != pFoundPage)
                        {
                            BBPoint pClick = BBPoint.Round(Redline.Core.ActiveDocumentCanvas.PDFToScreen(pPoint));
                            Redline.Core.ActiveDocumentCanvas.DrawBuffer.PageClick(new MouseEventArgs(MouseButtons.Left, 1, pClick.X, pClick.Y, 0));
                            pPageWhenCommand = pFoundPage;
                            pPoint = pTranslatedPoint;
                        }
                    }

                    if (pAdd && !pIgnoreSnap)
                    {
                        pPoint = Redline.Core.UnitsManager.GetSnapPointPDF(Redline.Core.ActiveDocumentCanvas, pPoint, true, true, false);
                    }

                    if (Clipboard.ContainsData(SpacesClipboardItem.ClipboardFormatName))
                    {
                        return SpacesClipboardUtil.Paste(pDocumentCanvasContext, pAdd, pPoint, pPasteInPlace);
                    }
                    else if (Clipboard.ContainsData("Mirilix.Windows.View.Input.BBCopyItem"))
                    {
                        BBCopyItem pBBCopyItem = null;

                        if (!pFlags.CanEdit || !pFlags.CanSaveRemote)
                        {
                            // now check if our copy item requires anything that doesn't allow annotations to be modified
                            // Technically this check could be a little better by checking each annot.AllowsMove
                            // instead of only checking the ones that can't be moved. However, I don't see a scenario where
                            // someone would copy an annot that can be moved and one that doesn't along with one that can't.
                            // This is just an additional safety net in the case that the check above doesn't make
                            // sense(if document is something we can save remote).
                            pBBCopyItem = Clipboard.GetDataObject().GetData("Mirilix.Windows.View.Input.BBCopyItem") as BBCopyItem;
                            foreach (BBCopyItemItem pItem in pBBCopyItem.CopyItemItems)
                            {
                                if (pItem.Type == "DradeZa.Annotations.Annotation3D")
                                {
                                    // do not paste this annotation type; early out
                                    return false;
                                }
                            }
                        }

                        if (!pFlags.CanAssembleDocument)
                        {
                            // now check if our copy item requires anything that doesn't allow flags to be modified
                            // this secondary check makes sense since it also check the one that doesn't allow locking instead of just flags
                            pBBCopyItem = Clipboard.GetDataObject().GetData("Mirilix.Windows.View.Input.BBCopyItem") as BBCopyItem;
                            foreach (BBCopyItemItem pItem in pBBCopyItem.CopyItemItems)
                            {
                                if (pItem.IsFlag)
                                {
                                    // do not paste this annotation type; early out
                                    return false;
                                }
                            }
                        }

                        if (pAdd)
                        {
                            PDFPage pPage = pDocumentCanvasContext.ActivePage;
                            if (pPage != null)
                            {
                                if (pBBCopyItem == null)
                                {
                                    pBBCopyItem = Clipboard.GetDataObject().GetData("Mirilix.Windows.View.Input.BBCopyItem") as BBCopyItem;
                                }

                                if (pDocumentCanvasContext.Document.RemoteDocument?.MarkupSizeLimit != null)
                                {
                                    long pFileSize = pBBCopyItem.ComputeSize();
                                    if (CheckForStudioMarkupLimitExceededError(pFileSize, pDocumentCanvasContext.Document.RemoteDocument.MarkupSizeLimit.Value))
                                    {
                                        return false;
                                    }
                                }

                                if (pBBCopyItem != null)
                                {
                                    if (pPasteInPlace)
                                        pPoint = pBBCopyItem.GetOffset(pPage);

                                    pBBCopyItem.PDFDragCutoutPoints = this.PDFDragCutoutPoints;

                                    bool pPaste = _suppressAdderUndo
                                        ? pBBCopyItem.PasteItem(pPage, pDocumentCanvasContext, pPoint, false, CoreLoc.Translated.StrPaste, (string)null, _inputManager.CurrentInteraction.SelectMarkupAfterPaste, false, null, out pNewAnnotations)
                                        : pBBCopyItem.PasteItem(pPage, pDocumentCanvasContext, pPoint, _inputManager.CurrentInteraction.SelectMarkupAfterPaste, false, out pNewAnnotations);
                                    // The drag of a pasted cutout is used once.
                                    this.PDFDragCutoutPoints = null;
                                    return pPaste;
                                }
                            }

                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else if (Clipboard.ContainsData(Ink.InkSerializedFormat) && TabletUtil.SupportsInkCopy)
                    {
                        if (pAdd)
                        {
                            PDFPage pPage = pDocumentCanvasContext.ActivePage;
                            if (pPage != null)
                            {
                                System.IO.MemoryStream pInkData = Clipboard.GetDataObject().GetData(Ink.InkSerializedFormat) as System.IO.MemoryStream;
                                Ink pInk = new Ink();
                                pInk.Load(pInkData.ToArray());

                                // check to see if there is any extended data
                                if (pInk.ExtendedProperties.DoesPropertyExist(EXTENDED_INK_GUID))
                                {
                                    // copied from a Revu print
                                    pInkData = new System.IO.MemoryStream((byte[])pInk.ExtendedProperties[EXTENDED_INK_GUID].Data);
                                    pInk.Dispose();
                                    BinaryFormatter bf = new BinaryFormatter();
                                    bf.Binder = new BBCopyItemBinder();
                                    pInkData.Position = 0;
                                    BBCopyItem pBBCopyItem = bf.Deserialize(pInkData) as BBCopyItem;

                                    if (pBBCopyItem != null)
                                    {
                                        if (pPasteInPlace)
                                            pPoint = pBBCopyItem.GetOffset(pPage);

                                        return pBBCopyItem.PasteItem(pPage, pDocumentCanvasContext, pPoint, _inputManager.CurrentInteraction.SelectMarkupAfterPaste, false, out pNewAnnotations);
                                    }
                                    return false;
                                }
                                else
                                {
                                    // some other source, breakup into pieces and construct
                                    AnnotationInk pAnnotationInk = null;
                                    try
                                    {
                                        Redline.Core.BatchAnnotationManager.Begin(pPage.Document, string.Empty, pDocumentCanvasContext.GetPagePosition());

                                        Rectangle pBounds = pInk.GetBoundingBox(BoundingBoxMode.NoCurveFit);

                                        // find the sizes of individual inks
                                        int pStrokeColorCompare = 0;
                                        float pStrokeWidthCompare = -1f;
                                        RasterOperation pStrokeROC = RasterOperation.CopyPen;

                                        bool pFirstStroke = true;
                                        List<Stroke> pStrokes = new List<Stroke>();
                                        foreach (Stroke pStroke in pInk.Strokes)
                                        {
                                            if (pFirstStroke)
                                            {
                                                pStrokes.Add(pStroke);
                                                pStrokeColorCompare = pStroke.DrawingAttributes.Color.ToArgb();
                                                pStrokeWidthCompare = pStroke.DrawingAttributes.Width;
                                                pStrokeROC = pStroke.DrawingAttributes.RasterOperation;
                                                pFirstStroke = false;
                                            }
                                            else
                                            {
                                                if (pStroke.DrawingAttributes.Color.ToArgb() != pStrokeColorCompare || !BBMath.Equals(pStroke.DrawingAttributes.Width, pStrokeWidthCompare) || pStroke.DrawingAttributes.RasterOperation != pStrokeROC)
                                                {
                                                    if (pStrokes.Count > 0)
                                                    {
                                                        pAnnotationInk = PasteStrokesHelper(pStrokes, pBounds, pPoint, Color.FromArgb(pStrokeColorCompare), pStrokeWidthCompare, pStrokeROC);
                                                    }

                                                    pStrokes.Clear();

                                                    pStrokeColorCompare = pStroke.DrawingAttributes.Color.ToArgb();
                                                    pStrokeWidthCompare = pStroke.DrawingAttributes.Width;
                                                    pStrokeROC = pStroke.DrawingAttributes.RasterOperation;
                                                }

                                                pStrokes.Add(pStroke);
                                            }
                                        }

                                        if (pStrokes.Count > 0)
                                        {
                                            pAnnotationInk = PasteStrokesHelper(pStrokes, pBounds, pPoint, Color.FromArgb(pStrokeColorCompare), pStrokeWidthCompare, pStrokeROC);
                                        }
                                    }
                                    finally
                                    {
                                        if (pAnnotationInk != null)
                                        {
                                            Redline.Core.BatchAnnotationManager.End(pPage.Document, string.Format(CoreLoc.Translated.StrAddX, pAnnotationInk.DisplayText), AnnotationImages.GetImageName(pAnnotationInk));
                                        }
                                        else
                                        {
                                            Redline.Core.BatchAnnotationManager.Cancel(pPage.Document);
                                        }
                                        pInk.Dispose();
                                    }

                                    return pAnnotationInk != null;
                                }
                            }
                        }
                        return true;
                    }
                    else if (Clipboard.ContainsImage())
                    {
                        if (pAdd)
                        {
                            // Check if we should use our native dib support which breaks up transparent and non-transparent sections into 2 separate bitmaps
                            Bitmap pDataBitmap = null;
                            IDataObject pClipboardData = Clipboard.GetDataObject();
                            DataFormats.Format pFormatDib = DataFormats.GetFormat((int)CFormats.CF_DIBV5);
                            if (pClipboardData.GetDataPresent(pFormatDib.Name) && User32.OpenClipboard(Redline.Core.ParentWindow.Handle))
                            {
                                try
                                {
                                    // Get the file handle and read it using the marshaler
                                    IntPtr pMemoryPointer = User32.GetClipboardData((uint)CFormats.CF_DIBV5);
                                    if (pMemoryPointer != IntPtr.Zero)
                                    {
                                        try
                                        {
                                            IntPtr pData = Kernel32.GlobalLock(pMemoryPointer);
                                            User32.BITMAPV5HEADER pHeader = (User32.BITMAPV5HEADER)Marshal.PtrToStructure(pData, typeof(User32.BITMAPV5HEADER));
                                            if (pHeader.bV5Compression == 0)
                                            {
                                                // uncompressed
                                                bool pValidPixelFormat = true;
                                                PixelFormat pPixelFormat = PixelFormat.Format24bppRgb;
                                                int pBytesPerPixel = 4;
                                                switch (pHeader.bV5BitCount)
                                                {
                                                    case 24:
                                                        pPixelFormat = PixelFormat.Format24bppRgb;
                                                        pBytesPerPixel = 3;
                                                        break;
                                                    case 32:
                                                        pPixelFormat = PixelFormat.Format32bppArgb;
                                                        pBytesPerPixel = 4;
                                                        break;
                                                    default:
                                                        // don't support other bit counts
                                                        pValidPixelFormat = false;
                                                        break;
                                                }

                                                if (pValidPixelFormat)
                                                {
                                                    uint pBlockSize = pHeader.bV5SizeImage;
                                                    if (pBlockSize == 0)
                                                    {
                                                        // the original preferred value of 0 actually means the entire data block is the bitmap data
                                                        pBlockSize = (uint)(((pHeader.bV5Width * pBytesPerPixel + 3) / 4) * 4 * pHeader.bV5Height);
                                                    }

                                                    // we just need to get pointers to data which is guaranteed to be stored in GlobalLock in contigous block memory
                                                    pDataBitmap = new Bitmap(pHeader.bV5Width, pHeader.bV5Height, -(int)((long)pBlockSize / pHeader.bV5Height), pPixelFormat,
                                                        new IntPtr(pData.ToInt64() + pHeader.bV5Size + ((pHeader.bV5Height - 1) * (int)((long)pBlockSize / pHeader.bV5Height))));

                                                    using (pDataBitmap)
                                                    {
                                                        return ProcessPasteBitmap(pDocumentCanvasContext, pDataBitmap, pPoint);
                                                    }
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            Kernel32.GlobalUnlock(pMemoryPointer);
                                        }
                                    }
                                }
                                catch (Exception ee)
                                {
                                    PDFUtil.Report.Err(ee);
                                }
                                finally
                                {
                                    // do NOT delete this - if we clear the data, it will wipeout all the other formats
                                    // Fortunately, the memory problems were still gone by moving close here and wrapping OpenClipboard
                                    User32.CloseClipboard();
                                };
                            }

                            // this handles non-windows clipboard data and unknown transparency settings
                            // unknown transparency settings usually end up being implied, meaning we have no idea how to process the transparency
                            // we'll just draw it as-is (usually by GDI)
                            pDataBitmap = Clipboard.GetImage() as Bitmap;
                            using (pDataBitmap)
                            {
                                return ProcessPasteBitmap(pDocumentCanvasContext, pDataBitmap, pPoint);
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else if (Clipboard.ContainsText())
                    {
                        //Paste as Free Text, strip out & replace any \t or \r\n characters doing this
                        if (pAdd)
                        {
                            string pText = Clipboard.GetText();
                            if (pText.Length > 2000)
                            {
                                //Trim the text if it is too long
                                pText = pText.Substring(0, 2000);
                            }
                            pText = pText.Replace("\r\n", "\r");
                            int pIndex = pText.IndexOf('\t');
                            while (pIndex >= 0)
                            {
                                pText = pText.Remove(pIndex, 1);
                                pIndex = pText.IndexOf('\t');
                            }
                            if (pText.EndsWith("\r"))
                                pText = pText.Remove(pText.Length - 1);

                            PDFPage pPage = pDocumentCanvasContext.ActivePage;
                            AnnotationFreeText pPastedFreeText = null;
                            if (pPage != null)
                            {
                                Redline.Core.BatchAnnotationManager.Begin(pPage.Document, string.Empty, pDocumentCanvasContext.GetPagePosition());
                                try
                                {
                                    Annotation pDefault = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddFreeText");
                                    pPastedFreeText = pPage.Annotations.Add(AnnotationTypeEnu.FreeText, pDefault) as AnnotationFreeText;
                                    if (pDefault == null)
                                    {
                                        pPastedFreeText.LineColor = BBColor.Red;
                                        pPastedFreeText.Color = BBColor.Transparent;
                                        pPastedFreeText.BorderWidth = 0f;
                                        pPastedFreeText.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, 12f);
                                        pPastedFreeText.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, Revu.Application.AnnotationPropertyManager.LookupStandard("Helvetica"));
                                        pPastedFreeText.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, BBColor.Red);
                                        pPastedFreeText.SetSubject();
                                    }

                                    pPastedFreeText.RectangleF = new BBRectangleF(0f, 0f, 360f, 10f);
                                    pPastedFreeText.Contents = pText;
                                    pPastedFreeText.AutosizeTextBox();
                                    pPastedFreeText.Rebuild();  // I'm not sure why this happens, but rebuild needs to be called
                                    pPastedFreeText.PositionNormalized(pPoint, false);

                                }
                                finally
                                {
                                    Redline.Core.BatchAnnotationManager.End(pPage.Document, string.Format(CoreLoc.Translated.StrAddX, pPastedFreeText.DisplayText), AnnotationImages.GetImageName(pPastedFreeText));
                                }

                                if (!(_inputManager.CurrentInteraction is Mirilix.Framework.View.Input.Select.SelectText))
                                {
                                    pDocumentCanvasContext.ActiveAnnotation = pPastedFreeText;
                                }
                            }
                            return pPastedFreeText != null;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else if (Mirilix.Utilities.Redline.U3DClipboardUtil.CanPasteU3D())
                    {
                        if (!_entitlementService.IsFeatureEnabled("SpecialtyContent.CreateAndEdit3dContent"))
                        {
                            return false;
                        }

                        if (!pFlags.CanEdit || !pFlags.CanSaveRemote)
                        {
                            return false;
                        }

                        if (pAdd)
                        {
                            // we need to raise a dialog before pasting
                            _inputManager.SetCurrentInteraction("Add3D");
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        IDataObject pDataObject = Clipboard.GetDataObject();
                        if (pDataObject != null && pDataObject.GetDataPresent(DataFormats.EnhancedMetafile, true))
                        {
                            // we'll generate the image ourselves
                            if (pAdd && User32.OpenClipboard(Redline.Core.ParentWindow.Handle))
                            {
                                try
                                {
                                    // Get the file handle and read it using the marshaler
                                    IntPtr pMemoryPointer = User32.GetClipboardData((uint)CFormats.CF_ENHMETAFILE);
                                    if (pMemoryPointer != IntPtr.Zero)
                                    {
                                        Metafile pMeta = new Metafile(pMemoryPointer, false);

                                        float pResolution = APreferences.Keg.SnapshotResolution;
                                        if (pResolution < 0f) pResolution = Redline.BaseScaleX * 72f;

                                        int pWidth = (int)((pResolution / pMeta.HorizontalResolution) * pMeta.Width);
                                        int pHeight = (int)((pResolution / pMeta.VerticalResolution) * pMeta.Height);

                                        Bitmap pBitmap = new Bitmap(pWidth, pHeight, PixelFormat.Format32bppArgb);
                                        Graphics graphics = Graphics.FromImage(pBitmap);
                                        graphics.DrawImage(pMeta, new SD.RectangleF(0f, 0f, pWidth, pHeight));
                                        graphics.Dispose();
                                        pMeta.Dispose();

                                        using (pBitmap)
                                        {
                                            return ProcessPasteBitmap(pDocumentCanvasContext, pBitmap, pPoint);
                                        }
                                    }
                                }
                                catch (Exception ee)
                                {
                                    PDFUtil.Report.Err(ee);
                                }
                                finally
                                {
                                    User32.CloseClipboard();
                                };
                            }
                            return !pAdd;
                        }
                    };
                }
            }
            catch (Exception ee)
            {
                PDFUtil.Report.Err(ee);
            }

            return false;
        }

        /// <summary>
        /// Given the current items on the clipboard, grab the BBCopyItem if it exists.
        /// </summary>
        /// <param name="pBuildTempAnnotations">If true, create the annotations. This is a slow
        /// down so only to set this to true if we need it. For example if we have an BBCopyItem
        /// and we want to check if it can be pasted.</param>
        /// <returns>Returns the current item on the clipboard if its a BBCopyItem, retusn null otherwise.</returns>
        public BBCopyItem GetBBCopyItem(bool pBuildTempAnnotations)
        {
            if (Clipboard.ContainsData("Mirilix.Windows.View.Input.BBCopyItem"))
            {
                BBCopyItem pBBCopyItem = Clipboard.GetDataObject().GetData("Mirilix.Windows.View.Input.BBCopyItem") as BBCopyItem;
                if (pBBCopyItem != null && pBuildTempAnnotations)
                {
                    pBBCopyItem?.CheckAnnotation();
                }
                return pBBCopyItem;
            }
            return null;
        }

        /// <summary>
        /// Checks if the clipboard contains a copy item representing annotations whose paste
        /// requires a scale (for example because it contains cutouts)
        /// </summary>
        /// <returns></returns>
        public bool DoesPasteItemRequireScale()
        {
            // this needs to work with any BBCopyItem that has crop cutouts which are sensitive to scale
            if (Clipboard.ContainsData("Mirilix.Windows.View.Input.BBCopyItem") && CanPasteItem())
            {
                IDataObject pClipboardData = Clipboard.GetDataObject();
                return DoesDataObjectRequireScale(pClipboardData);
            }
            return false;
        }

        public bool DoesDataObjectRequireScale(IDataObject pDataObject)
        {
            BBCopyItem pBBCopyItem = (pDataObject?.GetData("Mirilix.Windows.View.Input.BBCopyItem")) as BBCopyItem;
            if (pBBCopyItem != null)
            {
                List<Annotation> pItemAnnots = new List<Annotation>();
                bool pRequiresScale = false;
                foreach (BBCopyItemItem pItem in pBBCopyItem.CopyItemItems)
                {
                    if (pItem.Type == "Mirilix.Cutout")
                    {
                        pRequiresScale = true;
                        break;
                    }
                    else if (pItem.Type != "DradeZa.Annotations.AnnotationWidget")
                    {
                        // create, keep track of them and then delete after
                        // the annot is not populate hence could not be put on a page
                        pItemAnnots.Add(Redline.Core.TempPage.Annotations.Add(pItem.Type, pItem.getData(), false, false));
                    }
                }

                if (!pRequiresScale)
                {
                    pRequiresScale = MeasurementHelpers.DoAnnotationsRequireScale(pItemAnnots);
                }

                foreach (Annotation pAnnot in pItemAnnots)
                {
                    Redline.Core.TempPage.Annotations.Delete(pAnnot, false);
                }

                return pRequiresScale;
            }
            return false;
        }

        /// <summary>
        /// Does the paste operation for an image
        /// </summary>
        /// <param name="pDocumentContext"></param>
        /// <param name="pData"></param>
        /// <param name="pPoint"></param>
        private bool ProcessPasteBitmap(DocumentContext pDocumentContext, Bitmap pData, BBPointF pPoint)
        {
            if (pDocumentContext.Document.RemoteDocument?.MarkupSizeLimit != null)
            {
                long pFileSize = CalculateBitmapFileSize(pData);

                if (CheckForStudioMarkupLimitExceededError(pFileSize, pDocumentContext.Document.RemoteDocument.MarkupSizeLimit.Value))
                {
                    return false;
                }
            }

            Annotation pPasted = null;
            if (pDocumentContext != null)
            {
                Annotation pDefault = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddImage");
                pPasted = pDocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.BBImage, pDefault);
                AnnotationBBImage image = pPasted as AnnotationBBImage;
                if (pDefault == null)
                {
                    image.Color = BBColor.Red;
                    image.BorderWidth = 0f;
                    image.SetSubject();
                }

                PDFFactory.Worker.GetActiveGraphicsFactory();
                image.PDFBitmap = pData.ToPDFBitmap();

                image.RectangleF = new BBRectangleF(0f, 0f, pData.Width / pDocumentContext.Scale / Redline.BaseScaleX, pData.Height / pDocumentContext.Scale / Redline.BaseScaleY);
                if (_inputManager.CurrentInteraction is SelectSnapshot)
                {
                    _inputManager.SetDefaultInteraction();
                }

                pPasted.PositionNormalized(pPoint, false);
                pDocumentContext.ActiveAnnotation = pPasted;
            }

            return pPasted != null;
        }

        private bool CheckForStudioMarkupLimitExceededError(long fileSize, long markupSizeLimit)
        {
            if (fileSize > markupSizeLimit)
            {
                string formattedFileSize = ServerConfiguration.FormatByteSize(fileSize);
                string formattedLimit = ServerConfiguration.FormatByteSize(markupSizeLimit);
                _messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStudioMarkupLimitExceeded, formattedFileSize, formattedLimit));
                return true;
            }

            return false;
        }

        private long CalculateBitmapFileSize(Bitmap pBitmap)
        {
            int pStride = pBitmap.Width;

            switch (pBitmap.PixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    pStride *= 3;
                    break;

                case PixelFormat.Format1bppIndexed:
                    pStride /= 8;
                    break;

                case PixelFormat.Format4bppIndexed:
                    pStride /= 2;
                    break;
                
                case PixelFormat.Format8bppIndexed:
                    break;

                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                default:
                    pStride *= 4;
                    break;
            }

            return ((pStride * pBitmap.Height) / 4);
        }

        #endregion

        #region Ink Support

        static Guid EXTENDED_INK_GUID = new Guid("{80CF4490-7622-4de2-98F8-0E644989E19C}");

        /// <summary>
        /// Binds the ink's extended data only to the types a copied BBCopyItem is made of.
        /// </summary>
        sealed class BBCopyItemBinder : System.Runtime.Serialization.SerializationBinder
        {
            static readonly Type[] s_oTypes = { typeof(BBCopyItem), typeof(BBCopyItemItem), typeof(List<BBCopyItemItem>), typeof(Dictionary<string, string>), typeof(KeyValuePair<string, string>), EqualityComparer<string>.Default.GetType(), typeof(PointF) };

            public override Type BindToType(string pAssemblyName, string pTypeName)
            {
                foreach (Type pType in s_oTypes)
                {
                    if (pType.FullName == pTypeName)
                        return pType;
                }
                throw new System.Runtime.Serialization.SerializationException(pTypeName);
            }
        }

        AnnotationInk PasteStrokesHelper(List<Stroke> pStrokes, Rectangle pBoundingBox, BBPointF pPoint, Color pColor, float pWidth, RasterOperation pRasterOperation)
        {
            DocumentCanvas pDocCanvas = Redline.Core.ActiveDocumentCanvas;
            DocumentContext pContext = pDocCanvas.DocumentContext;
            PDFPage pPage = pContext.ActivePage;
            float pScale = pContext.Scale;

            BBPointF pScreenPoint = pDocCanvas.PDFToScreen(pPoint);
            AnnotationInk pInk = pPage.Annotations.Add(AnnotationTypeEnu.Ink, null) as AnnotationInk;
            pInk.Color = pColor.ToBBColor();
            pInk.BorderWidth = pWidth / 38.1f;
            if (pRasterOperation == RasterOperation.MaskPen)
            {
                pInk.BlendMode = GraphicsUtil.BlendModeEnum.Darken;
            }
            int pPressureLevels = -1;
            foreach (Stroke s in pStrokes)
            {
                s.GetBoundingBox(BoundingBoxMode.NoCurveFit);
                Point[] pPoints = s.GetPoints();
                List<BBPointF> list = new List<BBPointF>();
                List<int> pInkPressure = new List<int>();

                //Get the pressure array
                int[] pSPressure = null;
                if (Array.IndexOf(s.PacketDescription, PacketProperty.NormalPressure) >= 0)
                {
                    //This check is because the pressure hasn't been saved on apen up or new packet set.
                    //The method GetPacketValuesByProperty throws an error if it hasn't been saved yet.
                    TabletPropertyMetrics pProps = s.GetPacketDescriptionPropertyMetrics(PacketProperty.NormalPressure);
                    pSPressure = s.GetPacketValuesByProperty(PacketProperty.NormalPressure);
                    if (pPressureLevels == -1)
                    {
                        pPressureLevels = pProps.Maximum;
                    }
                }

                for (int j = 0; j < pPoints.Length; j++)
                {
                    BBPoint p = pPoints[j].ToBB();
                    float hScale = 2540f / (Redline.SystemBaseScaleX * 72f);
                    float vScale = 2540f / (Redline.SystemBaseScaleY * 72f);

                    float x = (((float)p.X - pBoundingBox.X) / hScale) * pScale;
                    float y = (((float)p.Y - pBoundingBox.Y) / vScale) * pScale;

                    var point = pDocCanvas.ScreenToPDF(new BBPointF(x + pScreenPoint.X, y + pScreenPoint.Y));
                    int c = list.Count;
                    if (c == 0)
                    {
                        list.Add(point);
                        if (pSPressure != null)
                            pInkPressure.Add(pSPressure[j]);
                    }
                    else
                    {
                        BBPointF p0 = list[c - 1];
                        if (!point.ComparePoints(p0))
                        {
                            list.Add(point);
                            if (pSPressure != null)
                                pInkPressure.Add(pSPressure[j]);
                        }
                    }
                }

                pInk.AddPath(list.ToArray());

                if (pInkPressure.Count > 0)
                {
                    pInk.AddPathPressure(pInkPressure.ToArray());
                }
            }

            //Set the ink pressure level
            if (pPressureLevels >= 0)
            {
                pInk.PressureLevels = pPressureLevels;
            }

            // create annot
            pInk.SetSubject();
            pInk.Rebuild();
            return pInk;
        }

        #endregion

        public enum PasteModeEnum
        {
            Default = 0,
            CurrentPosition = 1,
            InPlace = 2,
        }
    }
}
