using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using DradeZa.Actions;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Capture;
using DradeZa.Dependencies;
using DradeZa.Fonts.RichText;
using DradeZa.Forms;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Util.Report;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Represents a single annotation in a PDF document
    /// </summary>
    public partial class Annotation : DocObject, IPDFRichTextHost
    {
        /// <summary>
        /// The possible states of an annotation
        /// </summary>
        public enum AnnotationStateEnu : byte
        {
            /// <summary>
            /// The default state
            /// </summary>
            Normal = 0,

            /// <summary>
            /// The mouse is down on the annotation
            /// </summary>
            Down = 1,

            /// <summary>
            /// The mouse is above the annotation
            /// </summary>
            Rollover = 2
        } // AnnotationStateEnu;

        /// <summary>
        /// The possible activation states of an annotation
        /// </summary>
        public enum ActivationStateEnu : byte
        {
            /// <summary>
            /// The default state
            /// </summary>
            None = 0,

            /// <summary>
            /// Annotations are selected
            /// </summary>
            Activated = 1,

            /// <summary>
            /// Annotation is focused and the z-order indicator is highlighted
            /// </summary>
            Focused = 2
        } // ActivationStateEnu;

        /// <summary>
        /// Internal annotation modes
        /// </summary>
        [Flags]
        protected enum AnnotationInternalFlags : short
        {
            /// <summary>
            /// True during a batch update
            /// </summary>
            BatchUpdating = 1 << 0,

            /// <summary>
            /// True when an annotation has been added (i.e. not in the loaded state
            /// </summary>
            AnnotationAdded = 1 << 1,

            /// <summary>
            /// True when a mobile annotation is filtered out
            /// </summary>
            Filtered = 1 << 2,

            /// <summary>
            /// True if in editing mode
            /// </summary>
            Editing = 1 << 3,

            /// <summary>
            /// True if the annotation is being dragged
            /// </summary>
            Moving = 1 << 4,

            /// <summary>
            /// Determines if vectorData has been loaded already
            /// </summary>
            VectorLoaded = 1 << 5,

            /// <summary>
            /// True if the annotation update should be executed at the next DoWork
            /// </summary>
            ExecuteAnnotationUpdate = 1 << 6,

            /// <summary>
            /// True if the annotation is editable
            /// </summary>
            Editable = 1 << 7,

            /// <summary>
            /// Annotation contents is a hyperlink
            /// </summary>
            ContentsIsHyperlink = 1 << 8,

            /// <summary>
            /// Hyperlink check has been done
            /// </summary>
            HyperlinkChecked = 1 << 9,

            /// <summary>
            /// Do not draw the rollover appearance
            /// </summary>
            NoDrawRolling = 1 << 10,

            /// <summary>
            /// Do not draw the down appearance
            /// </summary>
            NoDrawDown = 1 << 11
        } // AnnotationInternalFlags

        /// <summary>
        /// The possible states of a border
        /// </summary>
        public enum BorderStyleEnu : byte
        {
            /// <summary>
            /// The border is solid
            /// </summary>
            Solid = 0,

            /// <summary>
            /// The border is dashed
            /// </summary>
            Dashed = 1,

            /// <summary>
            /// The border is beveled
            /// </summary>
            Beveled = 2,

            /// <summary>
            /// The border is recessed
            /// </summary>
            Inset = 3,

            /// <summary>
            /// The border is underlined
            /// </summary>
            Underline = 4,

            /// <summary>
            /// The border has no border, but the arcs and lines are filled
            /// </summary>
            Fill = 5,

            /// <summary>
            /// The border is dotted (a Studio drawing's link markups)
            /// </summary>
            Dot = 6
        } // BorderStyleEnu

        /// <summary>
        /// The possible dashed style for rendering in Studio
        /// </summary>
        public enum DashStyleEnu : byte
        {
            /// <summary>
            /// The line is solid
            /// </summary>
            None = 0,

            /// <summary>
            /// The line is dashed
            /// </summary>
            Dashed1 = 1,

            /// <summary>
            /// The line is dotted
            /// </summary>
            Dashed2 = 2,

            /// <summary>
            /// The line is dash-dot
            /// </summary>
            Dashed3 = 3,

            /// <summary>
            /// The line is dashed from both ends
            /// </summary>
            Dashed4 = 4,

            /// <summary>
            /// The line is dotted from both ends
            /// </summary>
            Dashed5 = 5,

            /// <summary>
            /// The line is dash-dot
            /// </summary>
            Dashed6 = 6
        } // DashStyleEnu

        /// <summary>
        /// Values of the Border Effect (BE) dictionary IntermediaryEffectEnu key
        /// </summary>
        public enum BorderEffectEnum : byte
        {
            /// <summary>
            /// No border effect
            /// </summary>
            None = 0,

            /// <summary>
            /// Cloudy effect
            /// </summary>
            Cloudy = 1
        } // BorderEffectEnum;

        /// <summary>
        /// The border mode of the Annotation
        /// </summary>
        internal protected enum BorderModeEnu : byte
        {
            /// <summary>
            /// The mode is based on the BS dictionary
            /// </summary>
            BS = 0,

            /// <summary>
            /// The annotation uses the Border key
            /// </summary>
            Border = 1, // Uses the Border to specify the border.

            /// <summary>
            /// There is no border
            /// </summary>
            None = 2 // No border.
        } // BorderModeEnu

        /// <summary>
        /// Various annotation flags
        /// </summary>
        [Flags]
        public enum AnnotFlags : short
        {
            /// <summary>
            /// Do not display the annotation if it does not belong to one of the standard annotation types
            /// </summary>
            Invisible = 1 << 0,

            /// <summary>
            /// Do not display the annotation
            /// </summary>
            Hidden = 1 << 1,

            /// <summary>
            /// Print the annotation
            /// </summary>
            Print = 1 << 2,

            /// <summary>
            /// Do not scale the annotation ith its associated page
            /// </summary>
            NoZoom = 1 << 3,

            /// <summary>
            /// Do not rotate the annotation with its associated age
            /// </summary>
            NoRotate = 1 << 4,

            /// <summary>
            /// Do not display the annotation on the screen or allow it to be edited
            /// </summary>
            NoView = 1 << 5,

            /// <summary>
            /// Handle the annotation as read-only - no editing of any kind
            /// </summary>
            ReadOnly = 1 << 6,

            /// <summary>
            /// Do not allow the annotation to be deleted or its properties to be modified
            /// </summary>
            Locked = 1 << 7,

            /// <summary>
            /// Invert the interpretation of the NoView flag for annotation selection and
            /// mouse hover, but do not alter the element's appearance when rendered
            /// </summary>
            ToggleNoView = 1 << 8
        } // AnnotFlags

        /// <summary>
        /// Interface to draw an annotation that has no AP stream.
        /// </summary>
        public interface INoApStreamRenderer
        {
            /// <summary>
            /// Draws graphics for an annotation that has no AP stream.
            /// </summary>
            /// <param name="g">The graphics to draw with.</param>
            /// <param name="pRectangleF">The page rectangle of the annotation.</param>
            /// <param name="pProgressID">The progress ID.</param>
            /// <param name="pDrawParams">Draw params.</param>
            void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams);

            /// <summary>
            /// The rectangle on the page that represents this annotation.
            /// </summary>
            BBRectangleF Rect { get; }
        }

        #region [ Methods ]

        /// <summary>
        /// Flattens an annotation to a page.
        /// </summary>
        internal void Flatten(FlattenMarkupOptions pFlattenMarkupOptions, int pProgressID, bool pCreateLayer, string pLayerName, FlattenMarkupPopup pPopup, ref FlattenPageResults pResults)
        {
            // Work for this Annotation
            Annotation oAnnotation = this;

            // COMPATIBILITY: Figure out if this is one of these broken stamps
            if (oAnnotation is AnnotationBRXStamp && oAnnotation.Dict["Rotation"] == null)
            {
                // Re-setting the matrix will fix it.
                oAnnotation.Edit();
                // Editing and rebuilding regenerates the stamp's matrix when the Rotation key is
                // missing.
                oAnnotation.Rebuild();
            }

            // Check wrapper object status
            if (pCreateLayer)
            {
                // Change wrapper
                if (pFlattenMarkupOptions.LeaveMarkupsOnLayer)
                {
                    // If the markup is not on a layer then put it on a layer
                    if (oAnnotation.GetOptionalContentGroup() == null)
                    {
                        // Set layer
                        oAnnotation.SetOptionalContentGroup(pResults.OcGroup);
                    } // if
                }
                else
                {
                    // Set layer
                    oAnnotation.SetOptionalContentGroup(pResults.OcGroup);
                }
            }

            // Check IsGrouped annotation
            AnnotationText oAT = oAnnotation as AnnotationText;
            // Only replies that are not group members are dropped. They are still counted as
            // processed and reported in AnnotList, and progress advances, so the loop count and
            // the progress bar stay consistent.
            if ((oAT != null) && (oAT.InReplyTo != null) && (oAT.IsGroupedChild == false))
            {
                // Replies are dropped rather than flattened
                m_oPage.Annotations.Drop(oAT, pFlattenMarkupOptions.MakeRecoverable);
                pResults.CurrAnnCount--;
                pResults.AnnotList.Add(oAT.Dict.PDFXRefPtr);
                pResults.Progress += pResults.ProgressFactor;
                m_oDoc.Documents.DoProgressLoad(m_oPage, pResults.Progress, pProgressID);
                return;
            }

            // Get form object
            FormObject oFormObject = null;
            BBMatrix aaMatrix = BBMatrix.Identity;
            if (oAnnotation is AnnotationRedact)
            {
                bool isNew;
                // Redactions are flattened with their "D" appearance stream rather than the normal
                // one.
                var oAppearanceStream = oAnnotation.GetAppearanceStream(out isNew, "D");
                oFormObject = oAppearanceStream.FormObject;
                aaMatrix = oAppearanceStream.AAMatrix;
            }
            else if (oAnnotation is Annotation3D)
            {
                oFormObject = (oAnnotation as Annotation3D).GetFormObject3DControl(m_oDoc, m_oPage);
            }
            else
            {
                // Rebuild annotation when AP is missing.
                if (!oAnnotation.HasAPStreams())
                {
                    try
                    {
                        oAnnotation.Edit();
                        oAnnotation.Rebuild();
                    }
                    catch (Exception e)
                    {
                        PDFUtil.Report.Err(e);
                        // When the appearance cannot be rebuilt, the whole transaction is
                        // cancelled and nothing is counted for this annotation. Progress and
                        // CurrAnnCount are left unchanged on this path.
                        m_oDoc.TransactionCancel(true);
                        return;
                    }
                }

                AppearanceStream oAPStream = oAnnotation.GetNormalAppearanceStream();
                if (oAPStream != null)
                {
                    oFormObject = oAPStream.FormObject;
                    aaMatrix = oAPStream.AAMatrix;
                }
            }

            // With no form to draw there is nothing to place on the page. The annotation is still
            // dropped and counted, so the caller's bookkeeping matches the other exit paths.
            if (oFormObject == null)
            {
                // If there is no appearance stream in the dictionary, the annotation will not be flattened, and will return the annotation to the list.
                m_oPage.Annotations.Drop(oAnnotation, pFlattenMarkupOptions.MakeRecoverable);
                pResults.CurrAnnCount--;
                pResults.AnnotList.Add(oAnnotation.Dict.PDFXRefPtr);
                pResults.Progress += pResults.ProgressFactor;
                m_oDoc.Documents.DoProgressLoad(m_oPage, pResults.Progress, pProgressID);
                return;
            }

            // COMPATIBILITY: If its oFormObject has previously been an XObject before the PDFXWorkarea then it may be still be named SubType.
            if (oFormObject.m_oDict.ContainsKey("SubType"))
            {
                m_oDoc.Edit(oFormObject.Dict.PDFXRefPtr);
                oFormObject.Dict[KEY_SUBTYPE] = oFormObject.Dict["SubType"];
            }

            // Make sure we've got a SubType.
            if (!oFormObject.Dict.ContainsKey(KEY_SUBTYPE))
            {
                m_oDoc.Edit(oFormObject.Dict.PDFXRefPtr);
                oFormObject.Dict[KEY_SUBTYPE] = new PDFName(RES_KEY_XOBJECT_FORM, false);
            }

            // Change stream wrapper
            if (pCreateLayer)
            {
                // Change wrapper
                if (pFlattenMarkupOptions.LeaveMarkupsOnLayer)
                {
                    // Do not flatten if it is on another layer
                    if (oAnnotation.GetOptionalContentGroup() == null)
                    {
                        // Set layer
                        oAnnotation.SetOptionalContentGroup(pResults.OcGroup);
                    } // if
                }
                else
                {
                    // Set layer
                    oAnnotation.SetOptionalContentGroup(pResults.OcGroup);
                }
            }

            // Set to new optional content
            IOCGroup oIOCGroup = oAnnotation.GetOptionalContentGroup();
            // The form's OC entry points at the annotation's group or membership, so the flattened
            // content still toggles with that layer.
            if (oIOCGroup != null)
            {
                // Make sure we are in edit
                m_oDoc.Edit(oFormObject.Dict.PDFXRefPtr);

                // Link to OCGroup
                if (oIOCGroup is OCGroup)
                {
                    oFormObject.Dict[KEY_OC] = (oIOCGroup as OCGroup).Dict.PDFXRefPtr;
                } // if
                else if (oIOCGroup is OCMembership)
                {
                    oFormObject.Dict[KEY_OC] = (oIOCGroup as OCMembership).Dict.PDFXRefPtr;
                } // else if
            }

            // Annotation markups have properties that can be flattened into the page as well.
            // Do not flatten popups.
            AnnotationMarkup oMarkup = oAnnotation as AnnotationMarkup;
            if ((oMarkup != null) && (oMarkup.IsGroupedChild == false))
            {
                // Get bounding points
                BBPointF[] aptBoundingPath = null;
                if (oMarkup.IsGroupedParent && !AnnotationFreeText.IsCloud9(oMarkup))
                {
                    aptBoundingPath = oMarkup.GetGroupBoundingPath(0, 1, 1, 0);
                } // if
                else
                {
                    AnnotationFreeText oAFT = oMarkup as AnnotationFreeText;
                    if (oAFT != null)
                    {
                        aptBoundingPath = oAFT.GetBoundingPathTextArea(0, 1, 1);
                    } // if
                    else
                    {
                        aptBoundingPath = oMarkup.GetBoundingPath(0, 1, 1, 0);
                    } // else
                } // else
                // Reverse point order
                Array.Reverse(aptBoundingPath);

                // Actions are links in the document, so they still need to exist.
                BSIActionItem oAction = oMarkup.Action;
                // An action takes precedence. When the markup has an action, the properties popup
                // is not built, even if ShowPropertiesInPopup is set.
                if ((oAction != null) || (pPopup.ShowPropertiesInPopup))
                {
                    if (oAction != null)
                    {
                        pResults.Actions.Add(m_oPage.FlattenMarkups_ActionFound(oMarkup, aptBoundingPath, oAction, oMarkup.GetOptionalContentGroup()));
                    } // if
                    else
                    {                        
                        List<string> apsProperties = new List<string>();
                        foreach (string psKey in pPopup.Properties.Keys)
                        {
                            if (pPopup.Properties[psKey].Checked)
                            {
                                string psName, psValue;
                                pPopup.LookupHandler(oMarkup, psKey, out psName, out psValue);

                                // A property whose lookup returns no name is skipped. A null value
                                // still produces a "Name: " line.
                                if (psName != null)
                                {
                                    string psLine = psName + ": ";
                                    if (psValue != null)
                                    {
                                        psLine += psValue;
                                    } // if
                                    apsProperties.Add(psLine);
                                } // if
                            } // if
                        } // foreach

                        pResults.Actions.Add(new Page.PopupFlattenItem(m_oDoc, aptBoundingPath, apsProperties, pCreateLayer && pPopup.IncludePopupLayerOption, pLayerName, oMarkup.GetOptionalContentGroup()));
                    } // else
                } // if

                // Perform attachment capture media report
                if (pFlattenMarkupOptions.AttachCaptureMediaReport && oMarkup.Attachments.Count > 0)
                {
                    // Build report of the attachments on this markup
                    Documents oDocuments = new Documents(null);
                    Document oMarkupDescriptionDocument = oDocuments.CreateNewDocument();
                    ReportBuilder oReportBuilder = new ReportBuilder(oMarkupDescriptionDocument);
                    List<PDFCaptureMediaSummarizer.CaptureMediaItem> apCaptureMediaItems = new List<PDFCaptureMediaSummarizer.CaptureMediaItem>();
                    apCaptureMediaItems.Add(new PDFCaptureMediaSummarizer.CaptureMediaItem(oMarkup, null /* pTitle */, null /* pLabel */, -1));
                    PDFCaptureMediaSummarizer oPdfCaptureMediaSummarizer = new PDFCaptureMediaSummarizer(m_oDoc, oReportBuilder, apCaptureMediaItems);

                    // Set replace Strings
                    String psMarkupDescriptionTitleFormatString = APreferences.Keg.FlattenCaptureSummaryTitle;
                    // The title preference is formatted only if it contains a {0} placeholder, so
                    // a plain title is used unchanged.
                    if (psMarkupDescriptionTitleFormatString.Contains("{0}"))
                    {
                        psMarkupDescriptionTitleFormatString = String.Format(psMarkupDescriptionTitleFormatString, oMarkup.Subject);
                    } // if

                    // Set local variables
                    oPdfCaptureMediaSummarizer.Title = psMarkupDescriptionTitleFormatString;
                    oPdfCaptureMediaSummarizer.AttachMediaAsLinked = APreferences.Keg.MarkupSummaryAttachMediaAsLinked;

                    // Set page dimensions
                    APreferences.Keg.GetReportPageDimensions(out float lfWidth, out float lfHeight);
                    oPdfCaptureMediaSummarizer.Width = lfWidth;
                    oPdfCaptureMediaSummarizer.Height = lfHeight;

                    // Add margins for shapes
                    oPdfCaptureMediaSummarizer.MarginLeft = APreferences.Keg.MarkupSummaryLeftMargin * 72f;
                    oPdfCaptureMediaSummarizer.MarginRight = APreferences.Keg.MarkupSummaryRightMargin * 72f;
                    oPdfCaptureMediaSummarizer.MarginTop = APreferences.Keg.MarkupSummaryTopMargin * 72f;
                    oPdfCaptureMediaSummarizer.MarginBottom = APreferences.Keg.MarkupSummaryBottomMargin * 72f;

                    // Add padding
                    oPdfCaptureMediaSummarizer.ContentPadding = APreferences.Keg.MarkupSummaryContentPadding;

                    // Build the report
                    bool bProcessed = false;
                    try
                    {
                        bProcessed = oPdfCaptureMediaSummarizer.Process();
                    }
                    finally
                    {
                        if (!bProcessed)
                        {
                            oDocuments.Close(oMarkupDescriptionDocument, false, false);
                        } // if
                    }
                    if (bProcessed)
                    {
                        // Finish report
                        oReportBuilder.EndReport();

                        // Save document
                        string psMarkupDescriptionFilePath = AFileSource.GetTempFile(psMarkupDescriptionTitleFormatString, ".pdf");
                        // The report is saved to a temporary file and closed. It is passed on with
                        // the delete-after-flatten flag set, so the attachment step owns the file
                        // from here on.
                        oMarkupDescriptionDocument.SaveAs(psMarkupDescriptionFilePath, Document.SaveTypeEnum.Publish, -1);
                        oDocuments.Close(oMarkupDescriptionDocument, false, false);

                        // Determine location for icon.
                        float lfIconWidth = 16f;
                        float lfIconHeight = 16f;
                        BBRectangleF oMarkupRectangle = GraphicUtil.FindBoundingBoxPoints(aptBoundingPath);
                        BBPointF oIconMinimumPoint;
                        // The icon goes at the corner that appears top-right after page rotation.
                        // The modulo folds rotations such as 450 into 90, but a negative rotation
                        // falls through to the default, unrotated placement.
                        switch (m_oPage.Rotate % 360)
                        {
                            // 0
                            // Right
                            default:
                                // The icon is 16 x 16 units. Example: for a markup box with
                                // Right=200 and Top=300, the icon's minimum point is (184, 284).
                                oIconMinimumPoint = new BBPointF(oMarkupRectangle.Right - lfIconWidth, oMarkupRectangle.Top - lfIconHeight);
                                break;
                            // 90
                            // Bottom
                            case 90:
                                oIconMinimumPoint = new BBPointF(oMarkupRectangle.Right, oMarkupRectangle.Bottom - lfIconWidth);
                                break;
                            // 180
                            // Left
                            case 180:
                                oIconMinimumPoint = new BBPointF(oMarkupRectangle.Left, oMarkupRectangle.Bottom);
                                break;
                            // 270
                            // Top
                            case 270:
                                oIconMinimumPoint = new BBPointF(oMarkupRectangle.Left - lfIconHeight, oMarkupRectangle.Top);
                                break;
                        } // switch

                        // Attach the summary of the media.
                        pResults.Attachments.Add(new Page.FileAttachmentFlattenedItem(oIconMinimumPoint, psMarkupDescriptionFilePath, true /* bShouldDeleteFileAfterFlatten */));
                    } // if oPdfCaptureMediaSummarizer.Process
                } // if
            } // if

            // Now get the path. We must ensure this is in the proper orientation.
            string psTransform;
            float lfTransformX, lfTransformY;
            psTransform = m_oPage.GenerateUniqueResourceName(RES_KEY_XOBJECT, "BBA");
            m_oPage.SetResourcePtr(RES_KEY_XOBJECT, psTransform, oFormObject.Dict.PDFXRefPtr);
            // The annotation is dropped from the page only after its form has been registered as a
            // page XObject resource, so the appearance stream stays reachable under the new
            // resource name.
            m_oPage.Annotations.Drop(oAnnotation, pFlattenMarkupOptions.MakeRecoverable);

            // The form's own matrix is undone and the appearance matrix applied, but only the
            // translation part is emitted below; any scale or rotation left in this product is not
            // written to the page. Example: form matrix translating by (10, 20) and AAMatrix
            // translating by (100, 200) give an offset of (90, 180).
            BBMatrix oMatrix = BBMatrix.Multiply(BBMatrix.Invert(oFormObject.Matrix), aaMatrix);
            lfTransformX = oMatrix.OffsetX;
            lfTransformY = oMatrix.OffsetY;
            pResults.Pcb.Push();
            pResults.Pcb.TransformMatrix(1, 0, 0, 1, lfTransformX, lfTransformY);
            pResults.Pcb.Do(psTransform);
            pResults.Pcb.Pop();

            pResults.CurrAnnCount--;

            if (pResults.LayerTextForm != null)
            {
                BBRectangleF oGroupBBox = oAnnotation.Rect;
                bool bShouldLink = true;

                // If the markup we're flattening is a markup group child AND IT'S LAST IN ITS GROUP, then we will link the text by calculating the bbox on the groups parent annots instead of the markup itself.
                if (oMarkup != null && oMarkup.IsGrouped == true)
                {
                    AnnotationMarkup oGroupParent = oMarkup;
                    if (oMarkup.IsGroupedChild)
                    {
                        oGroupParent = oMarkup.GroupParent as AnnotationMarkup;
                    }

                    AnnotationMarkup oPossibleNextMarkup = null;
                    // CurrAnnCount has already been decremented above, so the entry at
                    // CurrAnnCount + 1 is the annotation that will be flattened next. If that next
                    // markup belongs to the same group, the layer text is deferred so it is drawn
                    // once, for the group's last member.
                    if (pResults.CurrAnnCount < (m_oPage.Annotations.Count - 1))
                    {
                        oPossibleNextMarkup = m_oPage.Annotations[pResults.CurrAnnCount + 1] as AnnotationMarkup;
                    }

                    if (oPossibleNextMarkup != null)
                    {
                        if (oPossibleNextMarkup == oGroupParent || oGroupParent.GetGroupChildren().Contains(oPossibleNextMarkup))
                        {
                            bShouldLink = false;
                        }
                    }

                    if (bShouldLink == true)
                    {
                        // For a group, the overlay is placed against the bounding box of the whole
                        // group, not against the member being flattened.
                        oGroupBBox = GraphicUtil.FindBoundingBoxPoints(oGroupParent.GetGroupBoundingPath(0, 1, 1, 0));
                    }
                }
                else if (oMarkup != null)
                {
                    oGroupBBox = GraphicUtil.FindBoundingBoxPoints(oMarkup.GetBoundingPath(0, 1, 1, 0));
                }


                if (bShouldLink == true)
                {
                    BBRectangleF oFormBBox = pResults.LayerTextForm.BBox;

                    // adjust bounding box (rotation)
                    switch (m_oPage.Rotate % 360)
                    {
                        case 90:
                        case 270:
                            BBPointF oCenter = GraphicUtil.FindCenter(oGroupBBox);
                            // On a 90 or 270 degree page the box is swapped around its center so
                            // that width and height match the rotated view. Example: a 40 x 10 box
                            // centered at (50, 50) becomes 10 x 40, with its origin at (45, 30).
                            oGroupBBox = new BBRectangleF(oCenter.X - oGroupBBox.Height / 2, oCenter.Y - oGroupBBox.Width / 2, oGroupBBox.Height, oGroupBBox.Width);
                            break;
                    } // switch


                    float lfOverlayXPos = oGroupBBox.X;
                    float lfOverlayYPos = oGroupBBox.Y;
                    // OverlayX and OverlayY are insets measured from the chosen anchor. On the
                    // right-hand anchors OverlayX is subtracted, and on the bottom anchors
                    // OverlayY is subtracted, so the insets always point into the box. An anchor
                    // that is not listed leaves the overlay at the box origin.
                    switch (pFlattenMarkupOptions.OverlayOrigin)
                    {
                        case AnchorPosition.LowerLeft:
                            lfOverlayXPos = lfOverlayXPos + pFlattenMarkupOptions.OverlayX;
                            lfOverlayYPos = lfOverlayYPos + oGroupBBox.Height - oFormBBox.Height - pFlattenMarkupOptions.OverlayY;
                            break;
                        case AnchorPosition.LowerRight:
                            lfOverlayXPos = lfOverlayXPos + oGroupBBox.Width - oFormBBox.Width - pFlattenMarkupOptions.OverlayX;
                            lfOverlayYPos = lfOverlayYPos + oGroupBBox.Height - oFormBBox.Height - pFlattenMarkupOptions.OverlayY;
                            break;
                        case AnchorPosition.UpperLeft:
                            lfOverlayXPos = lfOverlayXPos + pFlattenMarkupOptions.OverlayX;
                            lfOverlayYPos = lfOverlayYPos + pFlattenMarkupOptions.OverlayY;
                            break;
                        case AnchorPosition.UpperRight:
                            lfOverlayXPos = lfOverlayXPos + oGroupBBox.Width - oFormBBox.Width - pFlattenMarkupOptions.OverlayX;
                            lfOverlayYPos = lfOverlayYPos + pFlattenMarkupOptions.OverlayY;
                            break;
                        case AnchorPosition.LowerCenter:
                            lfOverlayXPos = lfOverlayXPos + (oGroupBBox.Width - oFormBBox.Width) / 2 + pFlattenMarkupOptions.OverlayX;
                            lfOverlayYPos = lfOverlayYPos + oGroupBBox.Height - oFormBBox.Height - pFlattenMarkupOptions.OverlayY;
                            break;
                        case AnchorPosition.LeftCenter:
                            lfOverlayXPos = lfOverlayXPos + pFlattenMarkupOptions.OverlayX;
                            lfOverlayYPos = lfOverlayYPos + (oGroupBBox.Height - oFormBBox.Height) / 2 - pFlattenMarkupOptions.OverlayY;
                            break;
                        case AnchorPosition.RightCenter:
                            lfOverlayXPos = lfOverlayXPos + oGroupBBox.Width - oFormBBox.Width - pFlattenMarkupOptions.OverlayX;
                            lfOverlayYPos = lfOverlayYPos + (oGroupBBox.Height - oFormBBox.Height) / 2 - pFlattenMarkupOptions.OverlayY;
                            break;
                        case AnchorPosition.UpperCenter:
                            lfOverlayXPos = lfOverlayXPos + (oGroupBBox.Width - oFormBBox.Width) / 2 + pFlattenMarkupOptions.OverlayX;
                            lfOverlayYPos = lfOverlayYPos + pFlattenMarkupOptions.OverlayY;
                            break;
                        case AnchorPosition.Center:
                            lfOverlayXPos = lfOverlayXPos + (oGroupBBox.Width - oFormBBox.Width) / 2 + pFlattenMarkupOptions.OverlayX;
                            lfOverlayYPos = lfOverlayYPos + (oGroupBBox.Height - oFormBBox.Height) / 2 - pFlattenMarkupOptions.OverlayY;
                            break;
                    }
                    pResults.Pcb.Push();
                    BBMatrix oCurrentTM = BBMatrix.Identity;
                    // Rotate it if needed
                    if (m_oPage.Rotate != 0)
                    {
                        // The rotation is applied about the group's center before the translation,
                        // so the overlay text turns with the page content around the markup.
                        oCurrentTM.RotateAt(m_oPage.Rotate, GraphicUtil.FindCenter(oGroupBBox));
                    }
                    oCurrentTM.Translate(lfOverlayXPos, lfOverlayYPos);
                    pResults.Pcb.TransformMatrix(oCurrentTM);
                    pResults.Pcb.Do(pResults.LayerTextFormResource);
                    pResults.Pcb.Pop();
                }
            }

            // Formfields don't have annots, this code removes them as such
            AnnotationWidget oADFD = oAnnotation as AnnotationWidget;
            // Widgets are removed through the AcroForm field instead of being added to AnnotList.
            // Every other annotation, and its popup, is queued in AnnotList.
            if (oADFD != null)
            {
                AcroFormField oAcroFormField = oADFD.FormField;
                if (oAcroFormField != null)
                {
                    m_oDoc.DocCatalog.AcroForm.DeleteField(oAcroFormField);
                }
            } // if
            else
            {
                pResults.AnnotList.Add(oAnnotation.Dict.PDFXRefPtr);
            }

            if (oMarkup != null && oMarkup.Popup != null)
            {
                pResults.AnnotList.Add(oMarkup.Popup.Dict.PDFXRefPtr);
            }

            // Release any resources we've collected.
            oAnnotation.ProcessReleaseResources();

            pResults.Progress += pResults.ProgressFactor;
            m_oDoc.Documents.DoProgressLoad(m_oPage, pResults.Progress, pProgressID);
        } // Flatten

        /// <summary>
        /// Sets the sort key the annotation.
        /// </summary>
        public void SetSortKey(double value)
        {
            // Unlike the SortKey setter, this writes the key without comparing it to the current
            // value and without notifying remote markup.
            m_oPage.SortKeys[NameID] = value;
        } // SetSortKey

        /// <summary>
        /// Sort key used to determine order of annotations on page render.
        /// </summary>
        public double SortKey
        {
            get
            {
                return m_oPage.GetSortKey(NameID);
            } // get
            set
            {
                // contest get
                if (m_oPage.GetSortKey(NameID) == value)
                    return;

                // set new value
                m_oPage.SortKeys[NameID] = value;

                // mainly for incoming annotation update and add from remote
                if (RemoteMarkup != null)
                {
                    NotifyAnnotationChanged();
                    m_oDoc.Documents.DoAnnotationUpdateTransactionEnd(this);
                }
            } // set
        } // SortKey

        public StudioDocumentController.IRemoteDocumentMarkup RemoteMarkup
        {
            get
            {
                return m_oPage.Annotations?.RemoteAnnotations?.GetRemoteMarkup(this);
            } // get
        } // RemoteMarkup

        /// <summary>
        /// Deprecated annotations where Studio never used Helvetica nor displayed a dialog where the user could choose another font.
        /// </summary>
        public virtual bool DeprecatedForceHelvetica
        {
            get
            {
                return false;
            } // get
            set { }
        } // DeprecatedForceHelvetica

        /// <summary>
        /// For layering calculations, when an annotation is imported with certain conditions, the margin will need to be reset.
        /// </summary>
        public virtual bool CheckForMarginMigration
        {
            get
            {
                return false;
            } // get
        } // CheckForMarginMigration

        /// <summary>
        /// <see langword="true" />-if this is the base Flag annotation type and not an overloaded child
        /// </summary>
        public virtual bool IsFlag
        {
            get
            {
                return false;
            }
        }

        /// <summary>Whether the label names columns; markups override it.</summary>
        public virtual bool LabelReferencesColumns => false;

        /// <summary>
        /// Performs measurement reformatting if possible and needed
        /// </summary>
        public virtual void ReformatMeasure(bool forceUpdate = false, bool forceGetViewportMeasureInReadOnlyDocument = false)
        {
        } // ReformatMeasure

        /// <summary>
        /// Reformats the measurement as ReformatMeasure(forceUpdate) does. With pUpdateUserText
        /// false the annotation's contents stay as they were instead of taking the new measurement
        /// text.
        /// </summary>
        public void ReformatMeasure(bool pUpdateTextAnnotation, bool pUpdateUserText, bool forceUpdate = true, bool forceGetViewportMeasureInReadOnlyDocument = false)
        {
            string contents = Contents;
            ReformatMeasure(forceUpdate, forceGetViewportMeasureInReadOnlyDocument);
            if (!pUpdateUserText && Contents != contents)
            {
                Contents = contents;
            }
        } // ReformatMeasure

        /// <summary>
        /// Reformats the measurement as ReformatMeasure does, recalculate handed on as its
        /// forceUpdate.
        /// </summary>
        public void ReformatMeasure(bool clearCorrectionFactor, bool recalculate, bool forceGetViewportMeasureInReadOnlyDocument = false)
        {
            ReformatMeasure(recalculate, forceGetViewportMeasureInReadOnlyDocument);
        } // ReformatMeasure

        /// <summary>
        /// Opens the annotation for editing, reformats its measurement and rebuilds it.
        /// </summary>
        public void EditReformatMeasureRebuild() { Edit(); ReformatMeasure(); Rebuild(); }

        /// <summary>
        /// Gets the copy / pasteable cutout format of the markup.
        /// </summary>
        public virtual string GetCutoutCopyItem(int pSelectedCutoutIndex)
        {
            return null;
        } // GetCutoutCopyItem

        /// <summary>
        /// A list of all the alternate paths to the main path if this annot has alternates
        /// </summary>
        public virtual List<List<PolyPointItem>> AlternatePaths
        {
            get
            {
                return null;
            }
        } // AlternatePaths

        /// <summary>
        /// The cutout regions of this annotation
        /// </summary>
        public virtual List<IHitTester> CutoutRegions
        {
            get
            {
                return null;
            }
        } // CutoutRegions

        /// <summary>
        /// Determines if the point is on the passed in cutout index (which indicates an alt path).
        /// </summary>
        public virtual bool IsPointOnActiveCutout(BBPointF pPoint, int pSelectedCutoutIndex)
        {
            return false;
        }

        /// <summary>
        /// Adds a point list to the selected alt path if the annotations <see cref="IsVertexAnnotation" /> or
        /// <see cref="Mirilix.Plugin.Core.Annotations.IPolyAlternateDataSource" />
        /// </summary>
        public virtual bool UpdateCutoutPoints(PDFDictionary pDict, bool pIsAppendingPoints, BBPointF pAddPoint, BBPointF pStartPointPDFDragCutout, BBPointF pEndPointPDFDragCutout)
        {
            return false;
        } // UpdateCutoutPoints

        /// <summary>
        /// Adds a point list to the selected alt path if the annotations <see cref="IsVertexAnnotation" /> or
        /// <see cref="Mirilix.Plugin.Core.Annotations.IPolyAlternateDataSource" />
        /// </summary>
        public virtual bool PasteCutout(string pData, BBPointF pAddPoint, BBPointF pStartPointPDFDragCutout, BBPointF pEndPointPDFDragCutout)
        {
            return false;
        } // PasteCutout

        /// <summary>
        /// Returns whether or not the annotation supports cutout changes
        /// </summary>
        public virtual bool SupportsCutouts
        {
            get
            {
                return false;
            }
        } // SupportsCutout

        /// <summary>
        /// Returns whether or not the annotation can split the given control point.
        /// </summary>
        public virtual bool CanSplitPoly(ControlPoint pControlPoint, bool pSplitAll)
        {
            return false;
        } // CanSplitPoly

        /// <summary>
        /// Returns whether or not the poly can resume.
        /// </summary>
        public virtual bool CanResumePoly(ControlPoint pControlPoint)
        {
            return false;
        } // CanResumePoly

        /// <summary>
        /// Returns whether or not the poly contains the given point.
        /// </summary>
        public virtual bool Contains(BBPointF pPoint)
        {
            return false;
        } // Contains

        /// <summary>
        /// Returns whether or not the annotation supports control point move analytics.
        /// </summary>
        public virtual bool SupportsControlPointMoveAnalyticsLogging
        {
            get
            {
                return false;
            }
        } // SupportsControlPointMoveLogging

        public float LineLeadingRatio
        {
            get { return LEADING_RATIO; }
        }

        /// <summary>
        /// Determines if a given set of points passes a cutout test and if not cutout points and if it is valid.
        /// </summary>
        public virtual bool IsValidCutout(bool pCutoutHasCurves, List<BBPointF> pCutout, out bool pIntersects)
        {
            pIntersects = false;
            return false;
        } // IsValidCutout

        /// <summary>
        /// Determines if a pasted cutout intersects the annotation and whether it is valid.
        /// </summary>
        public virtual bool IntersectsCopyPasteCutout(string pData, BBPointF pAddPoint, BBPointF pStartPointPDFDragCutout, BBPointF pEndPointPDFDragCutoutout, out bool pIsValid)
        {
            pIsValid = false;
            return false;
        } // IntersectsCopyPasteCutout

        /// <summary>
        /// Starting point for drawing logic during rendering in studio.
        /// </summary>
        public virtual DradeZa.Annotations.DrawInfo.AnnotationDrawInfo GetAnnotationDrawInfo(PageDrawInfo pageInfo, IPDFGraphicsFactory pGraphicsFactory, IAnnotationRenderer pRenderer)
        {
            // By default annotations render with the border draw info. Subclasses override this to
            // draw differently.
            return new AnnotationDrawInfoWithBorder(this, pageInfo, pRenderer);
        } // GetAnnotationDrawInfo

        #endregion [ Methods ]

        internal class GroupFormObject
        {
            public BBRectangleF BBox;
            public PDFArray Matrix;
            private BBRectangleF? _mainBBox = null;
            public BBRectangleF MainBBox
            {
                get
                {
                    // MainBBox falls back to BBox until a value is assigned.
                    return _mainBBox ?? BBox;
                }
                set
                {
                    _mainBBox = value;
                }
            }
            public FormObject Main;
            public bool MainIsNew;
            public PDFContentBuilder MainPCB;

            public FormObject Wrapper;
            public bool WrapperIsNew;
            public PDFContentBuilder WrapperPCB;
        }

        internal class GroupFormObjectApperanceOptions
        {
            public float AlphaFill = 1;
            public float AlphaStroke = 1;
            public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode;
            public BBColor BackgroundColor = Mirilix.Core.Graphics.BBColor.Transparent;
            public BBColor BorderColor = Mirilix.Core.Graphics.BBColor.Transparent;
            public float BorderWidth;
            public float[] BorderPattern;
            public PDFContentBuilder BorderPCB;
        }

        /// <summary>
        /// True unless the markup came from a shared session or project and another user made it;
        /// a markup with no remote record is this user's own.
        /// </summary>
        public bool IsCreatedByMe => (this as AnnotationMarkup)?.RemoteMarkup?.CreatedByMe ?? true;
    }
}
