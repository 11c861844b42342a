/*
 * Melts the page's annotations into its content: each matching annotation is drawn as a form
 * XObject in one new content stream that is appended or prepended to the page's Contents.
 * Optionally this happens inside a new optional-content layer, with a text label placed beside
 * each markup. Actions and property popups of melted markups come back as invisible hyperlinks.
 * For a recoverable melt, the new stream lists the removed annotations under its Annots key.
 * GetUnMeltLayers reads that list to report their layers, and UnMeltMarkups uses it to restore
 * them, delete the generated hyperlinks and cleanse the drawn appearances, both locating the
 * streams through the page's Contents array.
 */
using Mirilix.Image.Filters;
using Mirilix.NAPIIE;
using Mirilix.Navigators;
using Mirilix.NDPIExceptions;
using Mirilix.NDPIfier;
using Mirilix.OPI;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.BuildOption;
using DradeZa.Checkboxes;
using DradeZa.Features;
using DradeZa.Fields;
using DradeZa.FieldsLoader;
using DradeZa.PDFFormFields;
using DradeZa.PDFFormFields.FDF;
using DradeZa.PDFFormFields.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.ContentStream;
using DradeZa.PDFGraphics.Navigator;
using DradeZa.PDFLayers;
using DradeZa.PDFLayers.PageOCD;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Signature;
using DradeZa.Util;
using Icc;
using SevenZip.Compression.LZMA;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DradeZa
{
    public partial class Page : DocObject
    {
        /*
         * Description : This function will Melt all of the annotations
         *               into the page contents.
         */
        public void MeltMarkups(MeltMarkupOptions pMeltMarkupOptions, bool pCleansGraphicsState, int pProgressID, bool pCreateLayer, string pLayerName, bool pShowPropertiesInPopup, Dictionary<string,MeltMarkupPopupPropertiyItem> pProperties, bool pIncludePopupLayerOption, MarkupPropertyLookupHandler pLookupHandler)
        {
            NAPIVersionCheck();

            // Load all of our annotations
            this.LoadAnnotations(false);

            // The first pass only tests whether any annotation matches the options and layer name;
            // if none does, the method returns before starting a transaction or changing the page.
            bool lTriggerMelting = false;
            // Without a layer, the layer name passed to CheckAnnotation in both passes is replaced
            // by string.Empty, so a name supplied with pCreateLayer false has no effect.
            if (!pCreateLayer){
                pLayerName = string.Empty;
            }
            for (int i = 0; i < ipc.Count; i++)
            {
                
                if (pMeltMarkupOptions.CheckAnnotation(ipc[i], pLayerName))
                {
                    lTriggerMelting = true;
                    break;
                }
            }
            if (!lTriggerMelting)
            {
                return;
            }

            PDFContentBuilder lContentStreamTemp = null;
            FormObject lBorderLayerIndicatorFormObject = null;
            string lBorderLayerIndicatorFormObjectResourceName = null;

            // Including the page dictionary here, before any edit, puts the later changes to its
            // resources and Contents under the transaction that a failed appearance rebuild
            // cancels.
            m_oDoc.TransactionInclude(bmc.GetReference());

            OptionalContent.OCGroup lOCG = null;
            if (pCreateLayer)
            {
                // The overlay label and every annotation moved onto the new layer below use this
                // one group.
                OptionalContent.OCProperties lDocOCP = m_oDoc.DocCatalog.CreateOCProperties();

                // 2nd create a OC Group for the layer that all of the items will go into.
                lOCG = lDocOCP.CreateOCGroup(pLayerName);
                // The label is built once as a single form object and drawn again next to each
                // melted markup.
                if (pMeltMarkupOptions.OverlayLayerText)
                {
                    Fonts.Cache.FontItem.AFontItem lOverlayFont = pMeltMarkupOptions.OverlayFont;
                    HashSet<char> lNeededCharSet = new HashSet<char>();
                    // Each distinct character of the layer name is tested once; whenever the cache
                    // offers a better font for it, that font replaces the current one, so later
                    // characters are tested against the replacement and the last replacement is
                    // used. The set also limits the embedded glyphs to these characters.
                    foreach (char lC in pLayerName)
                    {
                        if (!lNeededCharSet.Contains(lC))
                        {
                            lNeededCharSet.Add(lC);
                            Fonts.Cache.FontItem.AFontItem lBetterFont;
                            if (m_oDoc.Documents.FontCache.TryFindBetterFont(lOverlayFont, lC, out lBetterFont))
                            {
                                lOverlayFont = lBetterFont;
                            }
                        }
                    }
                    // The measured width is scaled by the font size here; the size handed to the
                    // measurement itself is truncated to an integer.
                    float lWidthPts = PDFGraphics.Rendering.FontRenderer.MeasureStringWidth(lOverlayFont.Font, pLayerName, (int) pMeltMarkupOptions.OverlayFontSize) * pMeltMarkupOptions.OverlayFontSize;
                    float lFontAscent = lOverlayFont.Ascent;
                    float lFontDescent = lOverlayFont.Descent;
                    // Ascent and descent are in thousandths of the font size, with descent below
                    // the baseline as a negative value: ascent 800, descent -200 and size 10 give
                    // (800 + 200) / 1000 * 10 = 10 points.
                    float lLineHeight = ((lFontAscent) - (lFontDescent)) / 1000f * pMeltMarkupOptions.OverlayFontSize;
                    // Each dimension gets 2 extra points, a 1-point margin that the text origin at
                    // x = 1 and the +1 on the baseline below depend on.
                    RectangleF lRectangle = new RectangleF(0, 0, lWidthPts + 2, lLineHeight + 2);
                    lBorderLayerIndicatorFormObject = new FormObject(m_oDoc, this, new PDFRectangle(lRectangle));

                    // The form must be an indirect object so the page resources can reference it;
                    // its OC entry shows the label only while the layer is on.
                    m_oDoc.IndirectObjectNew(lBorderLayerIndicatorFormObject.GetPDF());
                    lBorderLayerIndicatorFormObject.GetPDF()["OC"] = lOCG.GetPDF().GetReference();

                    // embed font
                    Fonts.Cache.FontItem.PDFFontItem lFontItem = lBorderLayerIndicatorFormObject.EmbedFont(lOverlayFont, lNeededCharSet);

                    lContentStreamTemp = new PDFContentBuilder();

                    lContentStreamTemp.SetFillRGB(pMeltMarkupOptions.OverlayFontColor);

                    lContentStreamTemp.BeginText();
                    lContentStreamTemp.SetTextFont(lFontItem.ResourceName, pMeltMarkupOptions.OverlayFontSize);
                    // The baseline is raised by the descent so descenders stay inside the box:
                    // descent -200 at size 10 puts it at 2 + 1 = 3 points.
                    lContentStreamTemp.TextStartLine(1, (-(lFontDescent) / 1000f * pMeltMarkupOptions.OverlayFontSize) + 1);
                    lContentStreamTemp.TextShow(lFontItem.EncodeStringForContentStream(pLayerName));
                    lContentStreamTemp.EndText();

                    if (pMeltMarkupOptions.OverlayUnderline)
                    {
                        lContentStreamTemp.SetStrokeRGB(pMeltMarkupOptions.OverlayFontColor);
                        // The underline y is the font's underline position negated and scaled by
                        // the size, drawn from x = 1 to the text width.
                        lContentStreamTemp.MoveTo(1, -lOverlayFont.Font.UnderlinePosition * pMeltMarkupOptions.OverlayFontSize);
                        lContentStreamTemp.LineTo(lWidthPts, -lOverlayFont.Font.UnderlinePosition * pMeltMarkupOptions.OverlayFontSize);
                        lContentStreamTemp.Stroke();
                    }

                    lBorderLayerIndicatorFormObject.SetContentStream(lContentStreamTemp);

                    // The BBL name is unique among the page's XObject resources; every label
                    // placement below draws the form through it with Do.
                    lBorderLayerIndicatorFormObjectResourceName = this.GenerateUniqueResourceName(Page.RES_KEY_XOBJECT, "BBL");
                    this.AddResourceItem(Page.RES_KEY_XOBJECT, lBorderLayerIndicatorFormObjectResourceName, lBorderLayerIndicatorFormObject.GetPDF().GetReference());
                }
            }

            // Collects references to annotations taken off the page; SetContents stores the list
            // on the new stream only for a recoverable melt.
            PDFArray lWidgetList = new PDFArray();

            lContentStreamTemp = new PDFContentBuilder();
            List<AHyperlinkMeltItem> lActionItems = new List<AHyperlinkMeltItem>();

            // This Push is closed by the Pop after the loop. The matrix scales everything drawn by
            // 1 / UserUnit: with UserUnit 2, an annotation at (100, 50) is drawn at (50, 25).
            lContentStreamTemp.Push();
            lContentStreamTemp.TransformMatrix(1.0f / this.UserUnit, 0, 0, 1.0f / this.UserUnit, 0, 0);

            // Each RemoveAnnotation inside the loop is followed by i--, so the slot the removed
            // annotation held is visited again for the annotation that moved into it.
            for (int i = 0; i < ipc.Count; i++)
            {
                Annotation lAnnot = ipc[i];
                if (!pMeltMarkupOptions.CheckAnnotation(lAnnot, pLayerName))
                {
                    continue;
                }

                // A stamp without a Rotation entry is rebuilt before melting, so its form object
                // is generated from a fresh appearance.
                if (lAnnot is AnnotationBRXStamp && lAnnot.GetPDF()["Rotation"] == null)
                {
                    lAnnot.Edit();
                    lAnnot.Rebuild();
                }

                if (pCreateLayer)
                {
                    // With LeaveMarkupsOnLayer an annotation that already has a group or
                    // membership keeps it and only unassigned ones join the new layer; otherwise
                    // every melted annotation is moved to the new layer.
                    if (pMeltMarkupOptions.LeaveMarkupsOnLayer)
                    {
                        if (lAnnot.GetOptionalContentGroup() == null)
                        {
                            lAnnot.SetOptionalContentGroup(lOCG);
                        }
                    }
                    else
                    {
                        lAnnot.SetOptionalContentGroup(lOCG);
                    }
                }
                AnnotationText lStickyNote = lAnnot as AnnotationText;

                // A reply note that is not a grouped child is never drawn: it is removed and only
                // recorded in the widget list, so an unmelt can bring it back.
                if (lStickyNote != null && lStickyNote.InReplyTo != null && !lStickyNote.IsGroupedChild)
                {
                    RemoveAnnotation(lStickyNote, pMeltMarkupOptions.MakeRecoverable);
                    i--;
                    lWidgetList.Add(lStickyNote.GetPDF().GetReference());
                    continue;
                }

                bool lPopupIsUnmeltable = false;
                FormObject lFormObject = null;

                if (lAnnot is AnnotationRedact)
                {
                    lFormObject = lAnnot.GenerateFormObject(out lPopupIsUnmeltable, "D");
                }
                else if (lAnnot is Annotation3D)
                {
                    lFormObject = (lAnnot as Annotation3D).GenerateFormObject(this.m_oDoc, this);
                }
                else
                {

                    // An invalid appearance is rebuilt first. If the rebuild fails, the error is
                    // reported, the document transaction is cancelled and melting stops, so the
                    // page is left as the cancelled transaction restored it.
                    if (!lAnnot.IsAppearanceValid())
                    {
                        try
                        {
                            lAnnot.Edit();
                            lAnnot.Rebuild();
                        }
                        catch (Exception pException)
                        {
                            PDFUtil.Report.Err(pException);
                            m_oDoc.TransactionCancel(true);
                            return;
                        }
                    }
                    lFormObject = lAnnot.GenerateFormObject();
                }

                // An annotation that yields no form object is neither drawn, removed nor recorded;
                // it stays on the page as it was.
                if (lFormObject != null)
                {
                    // A value under the key SubType is copied to the PDF key Subtype, and a form
                    // with neither gets Subtype /Form, so every drawn XObject is typed as a form.
                    if (lFormObject.GetPDF().ContainsKey("SubType"))
                    {
                        m_oDoc.TransactionInclude(lFormObject.GetPDF().GetReference());
                        lFormObject.GetPDF()["Subtype"] = lFormObject.GetPDF()["SubType"];
                    }
                    if (!lFormObject.GetPDF().ContainsKey("Subtype"))
                        lFormObject.GetPDF()["Subtype"] = new PDFName("Form");

                    // The layer rule is applied again once the form object exists, with the same
                    // LeaveMarkupsOnLayer behaviour as above.
                    if (pCreateLayer)
                    {
                        if (pMeltMarkupOptions.LeaveMarkupsOnLayer)
                        {
                            if (lAnnot.GetOptionalContentGroup() == null)
                            {
                                lAnnot.SetOptionalContentGroup(lOCG);
                            }
                        }
                        else
                        {
                            lAnnot.SetOptionalContentGroup(lOCG);
                        }
                    }

                    // The form inherits the annotation's group or membership through its OC entry,
                    // so the melted drawing keeps the visibility the annotation had; any other
                    // IOCGroup kind leaves OC unset.
                    OptionalContent.IOCGroup lIOCG = lAnnot.GetOptionalContentGroup();
                    if (lIOCG != null)
                    {
                        m_oDoc.TransactionInclude(lFormObject.GetPDF().GetReference());
                        if (lIOCG is OptionalContent.OCGroup)
                        {
                            lFormObject.GetPDF()["OC"] = (lIOCG as OptionalContent.OCGroup).GetPDF().GetReference();
                        } else if (lIOCG is OptionalContent.OCMembership) {
                            lFormObject.GetPDF()["OC"] = (lIOCG as OptionalContent.OCMembership).GetPDF().GetReference();
                        }
                    }

                    AnnotationMarkup lAnnotationMarkup = lAnnot as AnnotationMarkup;

                    // Grouped children get no item of their own, because their parent's item
                    // covers the whole group's bounding path. An item is made only when the markup
                    // has an action or properties are to be shown in a popup.
                    if (lAnnotationMarkup != null && !lAnnotationMarkup.IsGroupedChild)
                    {
                        BSIActionItem lAction = lAnnotationMarkup.Action;
                        if (lAction != null || pShowPropertiesInPopup)
                        {
                            PointF[] lPages;
                            if (lAnnotationMarkup.IsGroupedParent)
                            {
                                lPages = lAnnotationMarkup.GetGroupBoundingPath();
                            }
                            else if (lAnnotationMarkup is AnnotationFreeText)
                            {
                                lPages = (lAnnotationMarkup as AnnotationFreeText).GetBoundingPathTextArea();
                            }
                            else
                            {
                                lPages = lAnnotationMarkup.GetBoundingPath();
                            }

                            // The reversed point order is what the melt item stores; SetContents
                            // later builds the hyperlink's box and quad points from these points.
                            Array.Reverse(lPages);

                            // A markup's own action wins; the property popup is built only for
                            // markups without one.
                            if (lAction != null)
                            {
                                lActionItems.Add(new ActionMeltItem(lPages, lAction, lAnnotationMarkup.GetOptionalContentGroup()));
                            }
                            else
                            {
                                List<string> lLookupValues = new List<string>();
                                // pProperties and pLookupHandler are used only on this path, so
                                // both must be non-null whenever pShowPropertiesInPopup is true
                                // and some markup has no action.
                                foreach (string lKey in pProperties.Keys)
                                {
                                    MeltMarkupPopupPropertiyItem lMeltMarkupPopupPropertiyItem = pProperties[lKey];
                                    if (!lMeltMarkupPopupPropertiyItem.Checked)
                                    {
                                        continue;
                                    }

                                    string lValue;
                                    string lDirectValue;
                                    pLookupHandler(lAnnotationMarkup, lKey, out lValue, out lDirectValue);

                                    // The first out value becomes the prefix: Width with direct
                                    // value 12 gives "Width: 12", a null direct value leaves
                                    // "Width: " with nothing after it, and a null first value
                                    // drops the property.
                                    if (lValue != null)
                                    {
                                        string lToAdd = lValue + ": ";
                                        if (lDirectValue != null)
                                        {
                                            lToAdd += lDirectValue;
                                        }
                                        lLookupValues.Add(lToAdd);
                                    }
                                }
                                // The popup gets its own layer option only when a layer is being
                                // created and pIncludePopupLayerOption is set.
                                lActionItems.Add(new PopupMeltItem(m_oDoc, lPages, lLookupValues, pCreateLayer && pIncludePopupLayerOption, pLayerName, lAnnotationMarkup.GetOptionalContentGroup()));
                            }
                        }
                    }

                    // Each melted form gets a new BBA name in the page's XObject resources, which
                    // the Do below refers to.
                    string lFormObjectResourceName = this.GenerateUniqueResourceName(Page.RES_KEY_XOBJECT, "BBA");
                    this.AddResourceItem(Page.RES_KEY_XOBJECT, lFormObjectResourceName, lFormObject.GetPDF().GetReference());

                    // Location is read before the annotation is removed. The form is then drawn
                    // inside its own Push/Pop, translated to that point, so no placement changes
                    // the outer transform.
                    PointF lLocationOfAnnot = lAnnot.Location;
                    RemoveAnnotation(lAnnot, pMeltMarkupOptions.MakeRecoverable);
                    i--;
                    lContentStreamTemp.Push();
                    lContentStreamTemp.TransformMatrix(1, 0, 0, 1, lLocationOfAnnot.X, lLocationOfAnnot.Y);
                    lContentStreamTemp.Do(lFormObjectResourceName);
                    lContentStreamTemp.Pop();

                    if (lBorderLayerIndicatorFormObject != null)
                    {
                        // The label is aligned to a box chosen by kind: the annotation Rect by
                        // default, the bounding path's box for an ungrouped markup, and the whole
                        // group's box for a grouped one.
                        RectangleF lRectangleF = lAnnot.Rect;
                        bool lDoLayerText = true;

                        AnnotationMarkup lAnnotationMarkup2 = lAnnot as AnnotationMarkup;
                        if (lAnnotationMarkup2 != null)
                        {
                            if (lAnnotationMarkup2.IsGrouped)
                            {
                                AnnotationMarkup lGroupParent = lAnnotationMarkup2;
                                if (lAnnotationMarkup2.IsGroupedChild)
                                {
                                    lGroupParent = lAnnotationMarkup2.GroupParent as AnnotationMarkup;
                                }

                                // After the removal and i--, ipc[i + 1] is the annotation that
                                // followed this one. If it belongs to the same group, the label is
                                // skipped, so a group whose members sit next to each other gets
                                // one label, drawn with its last member.
                                AnnotationMarkup lNextAnnot = null;
                                if (i < ipc.Count - 1)
                                {
                                    lNextAnnot = ipc[i+1] as AnnotationMarkup;
                                }

                                if (lNextAnnot != null)
                                {
                                    if (lNextAnnot == lGroupParent || lGroupParent.GroupChildren.Contains(lNextAnnot))
                                    {
                                        lDoLayerText = false;
                                    }
                                }

                                if (lDoLayerText)
                                {
                                    PointF[] lPointFArray = lGroupParent.GetGroupBoundingPath();
                                    lRectangleF = GraphicUtil.FindBoundingBoxPoints(lPointFArray);
                                }

                            }
                            else
                            {
                                PointF[] lPointFArray = lAnnotationMarkup2.GetBoundingPath();
                                lRectangleF = GraphicUtil.FindBoundingBoxPoints(lPointFArray);
                            }
                           
                        }

                        if (lDoLayerText)
                        {
                            RectangleF lBorderFormXObjectRect = lBorderLayerIndicatorFormObject.Rect;
                            RectangleF lLocationRect = lRectangleF;

                            // For a page turned 90 or 270 degrees, width and height are swapped
                            // around the centre so the offsets apply in the turned frame: a 100 x
                            // 20 box at (0, 0) becomes 20 x 100 at (40, -40).
                            int lRemainder = (this.Rotate % 360);
                            if (lRemainder == 90 || lRemainder == 270)
                            {
                                PointF lCenter = GraphicUtil.FindCenter(lLocationRect);
                                lLocationRect = new RectangleF(lCenter.X - (lLocationRect.Height / 2), lCenter.Y - (lLocationRect.Width / 2), lLocationRect.Height, lLocationRect.Width);
                            }

                            // OverlayX and OverlayY are insets from the chosen edges. For box (10,
                            // 10, 100, 50), label 40 x 12 and both offsets 2, UpperRight gives x =
                            // 10 + 100 - 40 - 2 = 68 and y = 10 + 50 - 12 - 2 = 46. An origin not
                            // listed leaves the anchor at the box's lower-left corner with no
                            // offset.
                            float lAnchorX = lLocationRect.X;
                            float lAnchorY = lLocationRect.Y;
                            switch (pMeltMarkupOptions.OverlayOrigin)
                            {
                                case AnnotationBRXStamp.StampOriginEnum.UpperLeft:
                                    lAnchorX += pMeltMarkupOptions.OverlayX;
                                    lAnchorY = lAnchorY + lLocationRect.Height - lBorderFormXObjectRect.Height - pMeltMarkupOptions.OverlayY;
                                    break;
                                case AnnotationBRXStamp.StampOriginEnum.UpperRight:
                                    lAnchorX = lAnchorX + lLocationRect.Width - lBorderFormXObjectRect.Width - pMeltMarkupOptions.OverlayX;
                                    lAnchorY = lAnchorY + lLocationRect.Height - lBorderFormXObjectRect.Height - pMeltMarkupOptions.OverlayY;

                                    break;
                                case AnnotationBRXStamp.StampOriginEnum.LowerLeft:
                                    lAnchorX += pMeltMarkupOptions.OverlayX;
                                    lAnchorY += pMeltMarkupOptions.OverlayY;
                                    break;
                                case AnnotationBRXStamp.StampOriginEnum.LowerRight:
                                    lAnchorX = lAnchorX + lLocationRect.Width - lBorderFormXObjectRect.Width - pMeltMarkupOptions.OverlayX;
                                    lAnchorY += pMeltMarkupOptions.OverlayY;
                                    break;
                                case AnnotationBRXStamp.StampOriginEnum.Center:
                                    // In the centred cases OverlayX shifts right and OverlayY
                                    // shifts down, because OverlayY is subtracted here.
                                    lAnchorX = lAnchorX + (lLocationRect.Width - lBorderFormXObjectRect.Width) / 2 + pMeltMarkupOptions.OverlayX;
                                    lAnchorY = lAnchorY + (lLocationRect.Height - lBorderFormXObjectRect.Height) / 2 - pMeltMarkupOptions.OverlayY;
                                    break;
                                case AnnotationBRXStamp.StampOriginEnum.UpperCenter:
                                    lAnchorX = lAnchorX + (lLocationRect.Width - lBorderFormXObjectRect.Width) / 2 + pMeltMarkupOptions.OverlayX;
                                    lAnchorY = lAnchorY + lLocationRect.Height - lBorderFormXObjectRect.Height - pMeltMarkupOptions.OverlayY;
                                    break;
                                case AnnotationBRXStamp.StampOriginEnum.LowerCenter:
                                    lAnchorX = lAnchorX + (lLocationRect.Width - lBorderFormXObjectRect.Width) / 2 + pMeltMarkupOptions.OverlayX;
                                    lAnchorY += pMeltMarkupOptions.OverlayY;
                                    break;
                                case AnnotationBRXStamp.StampOriginEnum.LeftCenter:
                                    lAnchorX += pMeltMarkupOptions.OverlayX;
                                    lAnchorY = lAnchorY + (lLocationRect.Height - lBorderFormXObjectRect.Height) / 2 - pMeltMarkupOptions.OverlayY;
                                    break;
                                case AnnotationBRXStamp.StampOriginEnum.RightCenter:
                                    lAnchorX = lAnchorX + lLocationRect.Width - lBorderFormXObjectRect.Width - pMeltMarkupOptions.OverlayX;
                                    lAnchorY = lAnchorY + (lLocationRect.Height - lBorderFormXObjectRect.Height) / 2 - pMeltMarkupOptions.OverlayY;
                                    break;
                            }

                            lContentStreamTemp.Push();
                            Matrix lMatrix = new Matrix();
                            // The rotation pivots on the centre of the unturned box, and Translate
                            // uses the default prepend order, so the label is moved to its anchor
                            // first and then turned with the page.
                            if (this.Rotate != 0)
                            {
                                lMatrix.RotateAt(this.Rotate, GraphicUtil.FindCenter(lRectangleF));
                            }
                            lMatrix.Translate((float)lAnchorX, (float)lAnchorY);
                            lContentStreamTemp.TransformMatrix(lMatrix);
                            lMatrix.Dispose();
                            lContentStreamTemp.Do(lBorderLayerIndicatorFormObjectResourceName);
                            lContentStreamTemp.Pop();
                        }
                    }

                    // A widget's form field is deleted from the AcroForm and the widget is not
                    // recorded; every other melted annotation is recorded for an unmelt, along
                    // with its popup.
                    AnnotationWidget lAnnotationWidget = lAnnot as AnnotationWidget;

                    if (lAnnotationWidget != null)
                    {
                        Forms.AcroFormField lField = lAnnotationWidget.FormField;
                        if (lField != null)
                        {
                            m_oDoc.DocCatalog.AcroForm.DeleteField(lField);
                        }
                    }
                    else
                    {
                        lWidgetList.Add(lAnnot.GetPDF().GetReference());
                    }

                    if (lAnnotationMarkup != null && lAnnotationMarkup.Popup != null)
                    {
                        lWidgetList.Add(lAnnotationMarkup.Popup.GetPDF().GetReference());
                    }

                    lAnnot.ProcessReleaseResources();
                }
            }

            // Closes the UserUnit scaling opened before the loop.
            lContentStreamTemp.Pop();

            // The optional graphics-state cleanse runs on the page's existing content before the
            // new stream is attached.
            if (pCleansGraphicsState)
            {
                PDFContentCleanseGS lCleanseGraphicsState = new PDFContentCleanseGS(this.m_oDoc, this, this.GetPDF(), -1);
                lCleanseGraphicsState.RunProcess(true);
            }

            this.UnloadPage(true);
            SetContents(lContentStreamTemp, Page.VALUE_BBTYPE_MELTED, pMeltMarkupOptions.MakeRecoverable, lActionItems, lWidgetList, pMeltMarkupOptions.MarkupAppendType);
        }

        /// <summary>
        /// Wraps the built content in a new Flate-compressed indirect stream, adds it at the start
        /// or end of the page's Contents, and then creates one hyperlink annotation for each melt
        /// item.
        /// </summary>
        private void SetContents(PDFContentBuilder pContentStream, string pMeltedBMTypeString, bool pMakeRecoverable, List<AHyperlinkMeltItem> pBSIActionItemList, PDFArray pWidgetList, AppendType pAppendType)
        {
            PDFStream lPDFStream = new PDFStream();
            lPDFStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);

            lPDFStream.Compress(m_oDoc, pContentStream);

            // This Annots list on the content stream is the record that GetUnMeltLayers and
            // UnMeltMarkups read; without it a melt cannot be undone.
            if (pMakeRecoverable && (pWidgetList != null) && (pWidgetList.Length > 0))
            {
                lPDFStream["Annots"] = pWidgetList;
            }

            // MeltMarkups passes VALUE_BBTYPE_MELTED, which marks the stream under
            // KEY_STREAM_BBTYPE as melted content.
            if (pMeltedBMTypeString != null)
            {
                lPDFStream[KEY_STREAM_BBTYPE] = new PDFName(pMeltedBMTypeString);
            }

            PDFXRef lNewXRef = m_oDoc.IndirectObjectNew(lPDFStream);

            PDFObject lPDFObjectContents = bmc["Contents"];
            // Contents can be an indirect array, an indirect single stream, a direct object or
            // absent; each case below ends with the new stream's reference in an array in the
            // requested position.
            if (lPDFObjectContents is PDFXRefPtr)
            {
                // Contents is an indirect object
                PDFXRefPtr lContentsPtr = lPDFObjectContents as PDFXRefPtr;
                lPDFObjectContents = m_oDoc.IndirectObjectLoad(lContentsPtr);

                // An indirect array is edited in place, so the array object rather than the page
                // dictionary joins the transaction.
                if (lPDFObjectContents is PDFArray)
                {
                    // Contents is an array, just append an indirect ref to our stream
                    m_oDoc.TransactionInclude(lContentsPtr);
                    if (pAppendType == AppendType.Append)
                    {
                        (lPDFObjectContents as PDFArray).Add(lNewXRef.GetXRefPtr());
                    }
                    else
                    {
                        // Prepend
                        (lPDFObjectContents as PDFArray).Insert(0, lNewXRef.GetXRefPtr());
                    }
                }
                else
                {
                    // Contents is a stream, create a new array
                    PDFArray lPDFArray = new PDFArray();
                    // A single stream is wrapped in a new direct array: Prepend gives [new, old]
                    // and Append gives [old, new], and that array replaces the page's Contents.
                    if (pAppendType == AppendType.Prepend)
                    {
                        lPDFArray.Add(lNewXRef.GetXRefPtr());
                    }
                    lPDFArray.Add(lContentsPtr);
                    if (pAppendType == AppendType.Append)
                    {
                        lPDFArray.Add(lNewXRef.GetXRefPtr());
                    }
                    m_oDoc.TransactionInclude(bmc.GetReference());
                    bmc["Contents"] = lPDFArray;
                }
            }
            else if (lPDFObjectContents != null)
            {
                // Contents is a direct object
                PDFArray lPDFArray = lPDFObjectContents as PDFArray;
                // A direct Contents value is treated as an array and edited in place, which
                // changes the page dictionary itself.
                if (pAppendType == AppendType.Append)
                {
                    lPDFArray.Add(lNewXRef.GetXRefPtr());
                }
                else
                {
                    // Prepend
                    lPDFArray.Insert(0, lNewXRef.GetXRefPtr());
                }
                m_oDoc.TransactionInclude(bmc.GetReference());
            }
            else
            {
                // No contents, create an array
                PDFArray lPDFArray = new PDFArray();
                // A page with no Contents gets a one-element array holding the new stream.
                lPDFArray.Add(lNewXRef.GetXRefPtr());
                bmc["Contents"] = lPDFArray;
                m_oDoc.TransactionInclude(bmc.GetReference());
            }

            // The thumbnail is deleted because the page's drawing has changed.
            this.DeleteThumbnail();

            if (pBSIActionItemList != null)
            {
                foreach (AHyperlinkMeltItem lAHyperlinkItem in pBSIActionItemList)
                {
                    // Each item becomes a hyperlink whose box is the bounding box of its points.
                    AnnotationHyperlink lAnnotationHyperlink = this.AddAnnotation(AnnotationTypeEnu.HYPERLINK) as AnnotationHyperlink;
                    RectangleF lRectangle = GraphicUtil.FindBoundingBoxPoints(lAHyperlinkItem.Points);
                    // A shape that is not a plain rectangle also gets quad points, and its box is
                    // grown by 1 on each side: (10, 10, 50, 20) becomes (9, 9, 52, 22).
                    if (!PDFRectangle.IsPointFArrayRectangle(lAHyperlinkItem.Points))
                    {
                        lRectangle.Inflate(1, 1);
                        lAnnotationHyperlink.AddQuadPoint(lAHyperlinkItem.Points);
                    }
                    lAnnotationHyperlink.RectangleF = lRectangle;
                    // Zero border width keeps the link from drawing a frame over the melted
                    // appearance.
                    lAnnotationHyperlink.BorderWidth = 0;
                    lAnnotationHyperlink.ActionClick = lAHyperlinkItem.Action;

                    if (lAHyperlinkItem.IOCGroup != null)
                    {
                        lAnnotationHyperlink.SetOptionalContentGroup(lAHyperlinkItem.IOCGroup);
                    }
                    lAnnotationHyperlink.Rebuild();

                    // Only a recoverable melt ties the hyperlink to the new stream; UnMeltMarkups
                    // later deletes the hyperlinks it finds under each stream's Links key.
                    if (pMakeRecoverable)
                    {
                        lAHyperlinkItem.SetHyperlinkForUnmelt(lPDFStream, lAnnotationHyperlink);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the page's Contents array, whether it is stored directly or through an indirect
        /// reference. It returns null when Contents is a single stream, absent or of another type,
        /// since melted streams exist only inside an array.
        /// </summary>
        private PDFArray GetAnnotationStreamArray()
        {
            PDFObject lPDFObjectContents = bmc["Contents"];

            PDFArray lStreamArray = null;
            PDFXRefPtr lContentsPtr = null;

            if (lPDFObjectContents is PDFXRefPtr)
            {
                // Contents is an indirect object
                lContentsPtr = lPDFObjectContents as PDFXRefPtr;
                lPDFObjectContents = m_oDoc.IndirectObjectLoad(lContentsPtr);

                if (lPDFObjectContents is PDFArray)
                {
                    lStreamArray = lPDFObjectContents as PDFArray;
                }
                else
                {
                    // Contents is a stream, no annots
                    return null;
                }
            }
            else if (lPDFObjectContents is PDFArray)
            {
                // Contents is an array
                lStreamArray = lPDFObjectContents as PDFArray;
            }
            else
            {
                // No contents, no annots
                return null;
            }

            return lStreamArray;
        }

        /// <summary>
        /// Adds to pIOCGroups each distinct group or membership referenced by annotations recorded
        /// in the page's content streams, and returns true when at least one recorded annotation
        /// has no OC entry. It returns false when there is no content array or when an exception
        /// occurs, after reporting it.
        /// </summary>
        public bool GetUnMeltLayers(List<OptionalContent.IOCGroup> pIOCGroups)
        {
            try
            {
                // Load up our annotation stream
                PDFArray lStreamArray = GetAnnotationStreamArray();

                if (lStreamArray == null || lStreamArray.Length == 0)
                {
                    return false;
                }

                bool lLayerNameNotFound = false;

                for (int i = 0; i < lStreamArray.Length; i++)
                {
                    PDFObject lIndirectObject = m_oDoc.GetIndirectObject(lStreamArray[i]);
                    PDFStream lPDFStream = lIndirectObject as PDFStream;
                    if (lPDFStream == null)
                    {
                        continue;
                    }

                    PDFArray lArray = lPDFStream["Annots"] as PDFArray;
                    if (lArray == null || lArray.Length == 0)
                    {
                        continue;
                    }

                    for (int j = 0; j < lArray.Length; j++)
                    {
                        PDFXRefPtr lArrayPtr = lArray[j] as PDFXRefPtr;
                        PDFDictionary lAnnotationDictionary = m_oDoc.IndirectObjectLoad(lArrayPtr) as PDFDictionary;

                        if (lAnnotationDictionary == null)
                        {
                            continue;
                        }

                        // An OC entry that is not a reference neither adds a group nor counts as
                        // having no layer.
                        if (lAnnotationDictionary.ContainsKey("OC"))
                        {
                            PDFXRefPtr lOCGPtr = lAnnotationDictionary["OC"] as PDFXRefPtr;
                            if (lOCGPtr != null)
                            {
                                OptionalContent.IOCGroup lOCGROup = m_oDoc.DocCatalog.GetIOCGFromXRef(lOCGPtr);
                                if (lOCGROup != null && !pIOCGroups.Contains(lOCGROup))
                                {
                                    pIOCGroups.Add(lOCGROup);
                                }
                            }
                        }
                        else
                        {
                            lLayerNameNotFound = true;
                        }
                    }
                }

                return lLayerNameNotFound;
            }
            catch (Exception lException)
            {
                PDFUtil.Report.Err(lException);
            }
            return false;
        }

        /// <summary>
        /// Restores annotations recorded by recoverable melts, filtered by layer, then removes
        /// their drawn appearances from the content streams. It returns true once the work
        /// completes, even if nothing was restored, and false when there is no content array or
        /// when an exception occurs, after reporting it.
        /// </summary>
        public bool UnMeltMarkups(int pProgressID, bool pUnflattenOCGroupNone, List<OptionalContent.IOCGroup> pIOCGroups)
        {
            try
            {
                this.LoadAnnotations(false);

                Actions.BSIActions lActions = m_oDoc.DocCatalog.BSIActions;
                if (lActions != null)
                {
                    // Actions stored for this page are deleted using the same layer filter as the
                    // annotations.
                    lActions.DeleteEntriesForPage(this, pUnflattenOCGroupNone, pIOCGroups);
                }

                // Load up our annotation stream
                PDFArray lStreamArray = GetAnnotationStreamArray();

                if (lStreamArray == null || lStreamArray.Length == 0)
                {
                    return false;
                }

                //first pull out the pdf stream objects and hold onto them. we'll be removing pdf refs throughout this process
                //so lets gather the objects first
                List<PDFStream> lPDFStreamList = new List<PDFStream>();
                for (int i = 0; i < lStreamArray.Length; i++)
                {
                    PDFObject lIndirectObject = m_oDoc.GetIndirectObject(lStreamArray[i]);
                    PDFStream lPDFStream = lIndirectObject as PDFStream;
                    if (lPDFStream == null)
                    {
                        continue;
                    }

                    lPDFStreamList.Add(lPDFStream);
                }

                // Remove the hyperlinks that were created while melting
                for (int i = 0; i < lPDFStreamList.Count; i++)
                {
                    // Every hyperlink listed under Links is deleted, whatever the layer filter.
                    PDFStream lPDFStream = lPDFStreamList[i];

                    PDFArray lArray = lPDFStream["Links"] as PDFArray;

                    if (lArray != null && lArray.Length > 0)
                    {
                        m_oDoc.TransactionInclude(lPDFStream.GetReference());

                        for (int j = 0; j < lArray.Length; j++)
                        {
                            PDFXRefPtr lArrayPtr = lArray[j] as PDFXRefPtr;
                            AnnotationHyperlink lAnnotationHyperLink = this.AnnotationLoad(lArrayPtr) as AnnotationHyperlink;
                            if (lAnnotationHyperLink != null)
                            {
                                DeleteAnnotation(lAnnotationHyperLink);
                                // Removing the entry shifts the array down, so j-- revisits the
                                // same index.
                                lArray.Remove(j);
                                j--;
                            }
                        }
                    }
                }

                // The loaded page and annotations are dropped before restoring, so later loads see
                // the restored annotations.
                this.UnloadPage(true);
                this.UnloadAnnotations();

                bool lDirty = false;

                HashSet<PDFXRefPtr> lAPStreamsToDelete = new HashSet<PDFXRefPtr>();

                // Restore the markups recorded in each of the referenced streams
                for (int i = 0; i < lPDFStreamList.Count; i++)
                {
                    PDFStream lPDFStream = lPDFStreamList[i];

                    PDFArray lArray = lPDFStream["Annots"] as PDFArray;

                    if (lArray != null && lArray.Length > 0)
                    {
                        // The page counts as changed as soon as a stream has recorded annotations,
                        // even if the filter below skips all of them.
                        lDirty = true;

                        m_oDoc.TransactionInclude(lPDFStream.GetReference());

                        for (int j = 0; j < lArray.Length; j++)
                        {
                            PDFXRefPtr lArrayPtr = lArray[j] as PDFXRefPtr;
                            PDFDictionary lAnnotationDictionary = m_oDoc.IndirectObjectLoad(lArrayPtr) as PDFDictionary;

                            if (lAnnotationDictionary == null)
                            {
                                continue;
                            }

                            OptionalContent.IOCGroup lIOCGroup = null;

                            if (lAnnotationDictionary.ContainsKey("OC"))
                            {
                                PDFXRefPtr lOCGPtr = lAnnotationDictionary["OC"] as PDFXRefPtr;
                                lIOCGroup = m_oDoc.DocCatalog.GetIOCGFromXRef(lOCGPtr);
                            }

                            // case we don't want to unmelt a specific ocg or ocmd here
                            if (pIOCGroups != null && !((lIOCGroup != null && pIOCGroups.Contains(lIOCGroup)) || (lIOCGroup == null && pUnflattenOCGroupNone == true)))
                            {
                                // Reached when a filter list is given and the annotation's group
                                // is not in it, or it has no group and pUnflattenOCGroupNone is
                                // false; with pIOCGroups null every recorded annotation is
                                // restored. Skipped entries stay recorded for a later unmelt.
                                continue;
                            }

                            DeleteAnnotationFromArray(lArrayPtr);

                            // The restored entry leaves the record, and j-- keeps the next entry
                            // from being skipped.
                            lArray.Remove(j);
                            j--;

                            // The appearance stream of each restored annotation is collected once,
                            // so the cleanse below can remove the melted drawing that used it.
                            PDFXRefPtr lStreamOfDeletedAnnot = Annotation.GetAPStreamXRef(m_oDoc, lArrayPtr);
                            if (lStreamOfDeletedAnnot != null && !lAPStreamsToDelete.Contains(lStreamOfDeletedAnnot))
                            {
                                lAPStreamsToDelete.Add(lStreamOfDeletedAnnot);
                            }
                        }
                    }
                }

                if (lDirty)
                {
                    // Rebuilt once, after every stream has been processed.
                    RebuildAnnotations();
                }

                // Now we cleanse the content streams
                if (lAPStreamsToDelete.Count > 0)
                {
                    // The cleanse receives the gathered content streams and only the appearance
                    // streams of annotations that were actually restored.
                    NAPIVersionCheck();
                    PDFContentCleanseUnflattenAnnotations lCleanse = new PDFContentCleanseUnflattenAnnotations(m_oDoc, this, lPDFStreamList, lAPStreamsToDelete, pProgressID);
                    lCleanse.RunProcess(true);
                }


                if (lDirty)
                {
                    DeleteThumbnail();
                }

                return true;
            }
            catch (Exception lException)
            {
                PDFUtil.Report.Err(lException);
            }

            return false;
        }

        // returns a list of form objects referenced on this page
        internal List<PDFStream> GetReferencedXObjectStreams()
        {
            // Returns the page's XObject resources whose names contain "Fm" anywhere
            // (case-sensitive) and that resolve to streams; the page's content streams are loaded
            // first, and entries under other names are skipped.
            PDFStream lPDFStream = null;
            List<PDFStream> lReferencedXObjectStreams = new List<PDFStream>();

            LoadContentStreams();
            PDFDictionary lXObjectDictionary = GetResourceDictionary(Page.RES_KEY_XOBJECT);

            if (lXObjectDictionary != null)
            {
                ICollection<string> lKeys = lXObjectDictionary.GetKeys();
                IEnumerator<string> lKeyEnumerator = lKeys.GetEnumerator();

                while (lKeyEnumerator.MoveNext())
                {
                    if (lKeyEnumerator.Current.Contains("Fm"))
                    {
                        PDFObject lFormObject = m_oDoc.GetIndirectObject(lXObjectDictionary[lKeyEnumerator.Current]);
                        if (lFormObject is PDFStream)
                        {
                            lPDFStream = lFormObject as PDFStream;
                            lReferencedXObjectStreams.Add(lPDFStream);
                        }
                    }
                } //end while
            }

            return lReferencedXObjectStreams;
        }
    }
}
