/*
 * Handles three jobs on a page: redaction, flattening annotations into the page's drawn content,
 * and restoring annotations that were flattened. RedactContent gathers redaction areas from redact
 * annotations and deletes other annotations as the options ask. It then cleans the content streams
 * and finishes by flattening the remaining markups through FlattenMarkups. FlattenMarkups passes
 * one FlattenPageResults object by ref through each annotation's Flatten call, then hands the
 * collected content, actions, attachments and annotation list to FinishFlattening.
 * FinishFlattening writes a new compressed stream into Contents and can record the flattened
 * annotations under the stream's Annots key. GetUnFlattenableContent, GetUnFlattenLayers and
 * UnFlattenMarkups read that Annots key later; the flatten paths must load resources first and
 * call UnloadPage before FinishFlattening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BBAnnotations = DradeZa.Annotations;
using BBEnums = Mirilix.Types.Core.Enums;
using BBPForms = DradeZa.Forms;
using BBGraphics = DradeZa.PDFGraphics;
using BBCoreGraphics = Mirilix.Core.Graphics;
using BBCleanse = DradeZa.PDFGraphics.Cleanse;
using BBRendering = DradeZa.PDFGraphics.Rendering;
using BBOutlines = DradeZa.Outlines;
using BBOptionalContent = DradeZa.OptionalContent;
using PDFUtil = DradeZa.Util;
using DradeZa.PDFTypes;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Forms;
using DradeZa.Actions;
using DradeZa.OptionalContent;
using DradeZa.PDFTypes.Extended;
using System.Threading;

namespace DradeZa
{
    public partial class Page : DocObject
    {
        /// <summary>
        /// Returns true only when the page has at least one redaction area, the content cleanse
        /// succeeds (or the page has no content streams), and the markups are then flattened; every
        /// other path returns false.
        /// </summary>
        internal bool RedactContent(BBCleanse.RedactionOptions pRedactionOptions, int pProgressID, CancellationToken cancel, bool pTest)
        {
            //Must call LoadResources() before doing anything with the Page FOR SAVING PURPOSES!
            //  Otherwise dangling references will be written for stuff that is only around in Annotations
            LoadResources();
            // The annotation collection must be loaded before it can be enumerated below and
            // before items can be deleted from it.
            m_oAnnotations.Load(false, true);
            List<BBCleanse.RedactItem> lstRedactItems = new List<BBCleanse.RedactItem>();
            // Each redact annotation contributes one area per quad, or its whole Rect when it has
            // no quads; for example, one annotation with three quads yields three RedactItems that
            // all share its interior color.
            foreach (BBAnnotations.Annotation oAnn in m_oAnnotations)
            {
                // The "as ... is" pattern is just a type test: it is true exactly when oAnn is an
                // AnnotationRedact.
                if (oAnn as BBAnnotations.AnnotationRedact is BBAnnotations.AnnotationRedact)
                {
                    BBAnnotations.AnnotationRedact redAnn = oAnn as BBAnnotations.AnnotationRedact;
                    if (redAnn.QuadPoints.Count > 0)
                    {
                        foreach (BBCoreGraphics.BBPointF[] quad in redAnn.QuadPoints)
                            lstRedactItems.Add(new BBCleanse.RedactItem(redAnn.GetOrderedQuadPoint(quad), redAnn.InteriorColor));
                    }
                    else
                        lstRedactItems.Add(new BBCleanse.RedactItem(redAnn.Rect, redAnn.InteriorColor));
                }
            }
            //Need to flatten anything else that should be
            bool blnRemovedMarkupRedaction = false;
            // Walks backwards because Delete removes from this same collection; a forward loop
            // would skip the item that slides into each deleted slot.
            for (int i = m_oAnnotations.Count - 1; i >= 0; i--)
            {
                bool blnRemove = false;

                BBAnnotations.Annotation oAnn = m_oAnnotations[i];

                if (oAnn as BBAnnotations.AnnotationMarkup is BBAnnotations.AnnotationMarkup)
                {
                    BBAnnotations.AnnotationMarkup markup = oAnn as BBAnnotations.AnnotationMarkup;
                    // Redact annotations are never deleted in this pass; they stay so the flatten
                    // step at the end can draw them into the content.
                    if (!(markup as BBAnnotations.AnnotationRedact is BBAnnotations.AnnotationRedact))
                    {
                        switch (pRedactionOptions.DeleteMarkupMode)
                        {
                            case BBGraphics.Cleanse.RedactionOptions.DeleteModeEnum.None:
                                //Blank
                                break;
                            case BBGraphics.Cleanse.RedactionOptions.DeleteModeEnum.All:
                                blnRemove = true;
                                break;
                            // A markup is deleted in Intersecting mode when its Rect overlaps any
                            // redaction area; the search stops at the first hit.
                            case BBGraphics.Cleanse.RedactionOptions.DeleteModeEnum.Intersecting:
                                foreach (BBGraphics.Cleanse.RedactItem item in lstRedactItems)
                                {
                                    if (item.IntersectsWith(markup.Rect))
                                    {
                                        blnRemove = true;
                                        break;
                                    }
                                }
                                break;
                        }
                    }
                }
                else if (oAnn as BBAnnotations.AnnotationWidget is BBAnnotations.AnnotationWidget)
                {
                    switch (pRedactionOptions.DeleteFormFieldMode)
                    {
                        case BBGraphics.Cleanse.RedactionOptions.DeleteModeEnum.None:
                            //Blank
                            break;
                        case BBGraphics.Cleanse.RedactionOptions.DeleteModeEnum.All:
                            blnRemove = true;
                            break;
                        // Widgets follow the same three modes as markups, but they use their own
                        // DeleteFormFieldMode setting.
                        case BBGraphics.Cleanse.RedactionOptions.DeleteModeEnum.Intersecting:
                            foreach (BBGraphics.Cleanse.RedactItem item in lstRedactItems)
                            {
                                if (item.IntersectsWith(oAnn.Rect))
                                {
                                    blnRemove = true;
                                    break;
                                }
                            }
                            break;
                    }
                    // A signature field that already holds a signature is kept, even when the mode
                    // would otherwise delete it.
                    if (blnRemove)
                    {
                        BBPForms.AcroFormFieldSignature signatureField = (oAnn as BBAnnotations.AnnotationWidget).FormField as BBPForms.AcroFormFieldSignature;
                        if (signatureField is BBPForms.AcroFormFieldSignature && (signatureField as BBPForms.AcroFormFieldSignature).Signature != null)
                        {
                            blnRemove = false;                                                      
                        }
                    }
                }
                else
                {
                    // Annotations that are neither markups nor widgets are deleted only when
                    // DeleteHyperlinks is set and they are hyperlinks; anything else is left
                    // alone.
                    if (pRedactionOptions.DeleteHyperlinks)
                    {
                        blnRemove = oAnn as BBAnnotations.AnnotationHyperlink is BBAnnotations.AnnotationHyperlink;
                    }
                }

                if (blnRemove)
                {
                    PDFUtil.PDFUtil.Report.Debug("Deleting markup " + oAnn.GetType() + " as part of redaction");
                    m_oAnnotations.Delete(oAnn, false);
                }
            }

            // The bookmark, metadata and document info deletions act on the whole document, not
            // just this page, so redacting several pages repeats them each time.
            if (pRedactionOptions.DeleteBookmarks)
            {
                BBOutlines.Outline oOutline = m_oDoc.DocCatalog.Outline;
                if (oOutline != null)
                {
                    oOutline.DeleteAll();
                }
            }

            if (pRedactionOptions.DeleteMetadata)
            {
                m_oDoc.DocCatalog.DeleteMetadata();
            }

            if (pRedactionOptions.DeleteDocumentInfo && m_oDoc.DocumentInfo != null)
            {
                m_oDoc.DocumentInfo.RemoveAll();
            }
            
             //Page does not have any markups to flatten
             if(lstRedactItems.Count > 0)
             {
                // The cleanse works on this page's content streams with the gathered areas, the
                // options and the page's user unit.
                BBGraphics.Cleanse.PDFContentCleanseRedaction pcs = new BBGraphics.Cleanse.PDFContentCleanseRedaction(this,
                    this.ContentStreamList, lstRedactItems, pRedactionOptions, Mirilix.Core.Graphics.BBRectangleF.Empty, m_fUserUnit, pProgressID, null);
                bool blnCleansed;
                // The registration ties the token to CancelProcess only while RunProcess runs;
                // disposing it afterwards stops a later cancel from reaching the finished process.
                using (cancel.Register(() => pcs.CancelProcess()))
                    blnCleansed = ContentStreamList.Count == 0 || pcs.RunProcess(true);

                if (blnCleansed)
                {                    
                    if (!blnRemovedMarkupRedaction)
                    {
                        //Need to flatten all of the markups
                        FlattenMarkupOptions flattenOptions = new FlattenMarkupOptions(m_oDoc.Documents, false, false);
                        flattenOptions.FlattenRedact = true;
                        this.FlattenMarkups(flattenOptions, false, pProgressID, false, null);
                        return true;
                    }                   
               }
            }
            return false;
        }

        /// <summary>
        /// Raised by FlattenMarkups_ActionFound with the new ActionFlattenItem as the object, so a
        /// subscriber can see or adjust it before it is returned.
        /// </summary>
        public event System.Action<BBAnnotations.AnnotationMarkup, object> OnFlattenMarkups_ActionFound;
        /// <summary>
        /// Raised once for each hyperlink that FinishFlattening recreates from a flattened action,
        /// with that action item and the new link.
        /// </summary>
        public event System.Action<object, BBAnnotations.AnnotationHyperlink> OnFlattenMarkups_ActionConvertedToHyperlink;

        /// <summary>
        /// Draws the given annotations' normal appearances into a new page content stream, scaled
        /// evenly and centered to fit pBBox, and drops the annotations from the page. It returns
        /// false and changes nothing when the list is empty or any annotation is not on this page.
        /// </summary>
        public bool FlattenMarkupsToBBox(List<BBAnnotations.Annotation> pAnnotations, Mirilix.Core.Graphics.BBRectangleF pBBox, int pProgressID)
        {
            if (pAnnotations.Count == 0)
                return false;

            foreach (BBAnnotations.Annotation oAnnotation in pAnnotations)
            {
                if (!m_oAnnotations.Contains(oAnnotation))
                    return false;
            }

            // Builds the union of all non-empty Rects; for example, (10,10,20,20) and
            // (50,30,10,10) give X 10..60 and Y 10..40, so the combined rectangle is
            // (10,10,50,30).
            float fMinX = float.MaxValue, fMinY = float.MaxValue, fMaxX = float.MinValue, fMaxY = float.MinValue;
            foreach (BBAnnotations.Annotation oAnnotation in pAnnotations)
            {
                BBCoreGraphics.BBRectangleF rectangleF = oAnnotation.Rect;

                if (!rectangleF.IsEmpty)
                {
                    if (rectangleF.Left < fMinX) fMinX = rectangleF.Left;
                    if (rectangleF.Right > fMaxX) fMaxX = rectangleF.Right;

                    if (rectangleF.Y < fMinY) fMinY = rectangleF.Y;
                    if (rectangleF.Y + rectangleF.Height > fMaxY) fMaxY = rectangleF.Y + rectangleF.Height;
                }
            }

            BBCoreGraphics.BBRectangleF oCombinedRectF = new BBCoreGraphics.BBRectangleF(fMinX, fMinY, fMaxX - fMinX, fMaxY - fMinY);
            // Taking the smaller ratio keeps the aspect ratio; a 100x100 box and a 50x30 union
            // give min(2, 3.33) = 2. A zero-width or zero-height union makes a ratio infinite, and
            // the scale then falls back to 1.
            float fScale = Math.Min(pBBox.Width / oCombinedRectF.Width, pBBox.Height / oCombinedRectF.Height);
            
            if (float.IsInfinity(fScale)) 
                fScale = 1.0f;

            BBCoreGraphics.BBPointF fCenter = PDFUtil.GraphicUtil.FindCenter(pBBox);
            // The shifts center the scaled union in the box; with center (50,50) and a scaled size
            // of 100x60, xShift is 0 and yShift is 20.
            float fXShift = fCenter.X - (fScale * oCombinedRectF.Width / 2f);
            float fYShift = fCenter.Y - (fScale * oCombinedRectF.Height / 2f);

            m_oDoc.Edit(m_oDict.PDFXRefPtr);
            PDFArray oContentArray = new PDFArray();
            BBGraphics.PDFContentBuilder oNewPCB = new BBGraphics.PDFContentBuilder();
            oNewPCB.Push();
            oNewPCB.TransformMatrix(1, 0, 0, 1, 0, 0);
            for (int i = 0; i < pAnnotations.Count; i++)
            {
                BBAnnotations.Annotation oAnn = pAnnotations[i];
                FormObject oAP = oAnn.GetNormalAppearanceStream()?.FormObject;
                if (oAP != null)
                {
                    // The Do operator identifies a form XObject by the standard Subtype key, so an
                    // appearance stored under "SubType" gets the value copied to "Subtype".
                    if (oAP.m_oDict.ContainsKey("SubType"))
                    {
                        m_oDoc.Edit(oAP.Dict.PDFXRefPtr);
                        oAP.Dict["Subtype"] = oAP.Dict["SubType"];
                    }

                    // Each appearance is registered under a fresh XObject resource name based on
                    // "BBA", so the Do below can refer to it.
                    string sResKey = GenerateUniqueResourceName(RES_KEY_XOBJECT, pDesiredName: "BBA");
                    SetResourcePtr(pKeyType: RES_KEY_XOBJECT, pKey: sResKey, value: oAP.Dict.PDFXRefPtr);

                    // Rect is read before Drop removes the annotation from the page.
                    BBCoreGraphics.BBRectangleF rectAnnot = oAnn.Rect;
                    m_oAnnotations.Drop(oAnn, pRecoverable: false);

                    oNewPCB.Push();
                    // This maps the annotation's corner into the box; in the example above, an
                    // annotation at (50,30) lands at ((50-10)*2+0, (30-10)*2+20) = (80,60).
                    float x = (rectAnnot.X - oCombinedRectF.X) * fScale + fXShift;
                    float y = (rectAnnot.Y - oCombinedRectF.Y) * fScale + fYShift;
                    oNewPCB.TransformMatrix(fScale, 0, 0, fScale, x, y);
                    oNewPCB.Do(sResKey);

                    oNewPCB.Pop();
                    oContentArray.Add(oAnn.Dict.PDFXRefPtr);
                }
                else
                {
                    // An annotation with no normal appearance is dropped without being drawn.
                    this.Annotations.Drop(oAnn, pRecoverable: false);
                    oContentArray.Add(oAnn.Dict.PDFXRefPtr);
                }              
            }

            //Restore page to startup state
            oNewPCB.Pop();
            UnloadPage(true);

            //FinishFlattening has a "Set" for the Contents array, so don't need to manually write out 
            FinishFlattening(oNewPCB, VALUE_BBTYPE_MELTED, false, null, null, oContentArray, AppendType.Append);
            return true;
        }

        /// <summary>
        /// Wraps the points, action and content group in an ActionFlattenItem, lets subscribers to
        /// OnFlattenMarkups_ActionFound see it, and returns the same item to the caller.
        /// </summary>
        internal ActionFlattenItem FlattenMarkups_ActionFound(BBAnnotations.AnnotationMarkup annMarkup, BBCoreGraphics.BBPointF[] pts, BSIActionItem bai, IOCGroup contentGroup)
        {
            ActionFlattenItem ami = new ActionFlattenItem(pts, bai, contentGroup);

            if (this.OnFlattenMarkups_ActionFound != null)
                OnFlattenMarkups_ActionFound(annMarkup, ami);

            return ami;
        }
       /// <summary>
       /// Convenience overload that uses popup settings built from false and null values.
       /// </summary>
       public void FlattenMarkups(FlattenMarkupOptions pFlattenMarkupOptions, bool pCleansGraphicsState, int pProgressID, bool pCreateLayer, string pLayerName)
        {
            FlattenMarkupPopup popup = new FlattenMarkupPopup(false,null,false,null);
            FlattenMarkups(pFlattenMarkupOptions, pCleansGraphicsState, pProgressID, pCreateLayer, pLayerName, popup);
        }
        public void FlattenMarkups(FlattenMarkupOptions pFlattenMarkupOptions, bool pCleansGraphicsState, int pProgressID, bool pCreateLayer, string pLayerName, FlattenMarkupPopup pPopup)
        {
            //Must call LoadResources() before doing anything with the Page FOR SAVING PURPOSES!
            //  Otherwise dangling references will be written for stuff that is only around in Annotations
            LoadResources();
            m_oAnnotations.Load(false, true);

            //These steps prevent the need for if checks for layer creation all over the place.
            if (!pCreateLayer)
                pLayerName = string.Empty;

            List<BBAnnotations.Annotation> lstAnnotationsToFlatten = new List<BBAnnotations.Annotation>();
            foreach (BBAnnotations.Annotation oAnn in m_oAnnotations)
            {
               // Whether each annotation is flattened is decided entirely by the options'
               // CheckAnnotation, given the layer name.
               if(pFlattenMarkupOptions.CheckAnnotation(oAnn, pLayerName))
                   lstAnnotationsToFlatten.Add(oAnn);                        
            }

            if (lstAnnotationsToFlatten.Count > 0)
            {
                FlattenPageResults results = new FlattenPageResults();
                // Each annotation gets an equal share of progress; four annotations give 0.25
                // each.
                results.ProgressFactor = 1.0f / lstAnnotationsToFlatten.Count;

                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                if (pCreateLayer)
                {
                    BBOptionalContent.OCProperties oOCProperties = m_oDoc.DocCatalog.CreateOCProperties();
                    //Create an OCG for each page with the layer name
                    results.OcGroup = oOCProperties.CreateOCGroup(pLayerName, true, true, false, true);
                    if (pFlattenMarkupOptions.OverlayLayerText)
                    {
                        AFontItem afontNewFont = pFlattenMarkupOptions.OverlayFont;
                        // charChecker collects each distinct character of the layer name. Whenever
                        // the font cache offers a better font for one of them, that font replaces
                        // the current one, so the last replacement is used for the whole label.
                        // The set also tells EmbedFont which glyphs to embed.
                        HashSet<char> charChecker = new HashSet<char>();
                        foreach (char ch in pLayerName)
                        {
                            if (!charChecker.Contains(ch))
                            {
                                charChecker.Add(ch);
                                //See if font cache has a better font that is ML capable to render this character
                                AFontItem afiBetterFont;
                                if (Dependencies.PDFFactory.Worker.GetFontCache().TryFindBetterFont(afontNewFont, ch, out afiBetterFont))
                                {
                                    afontNewFont = afiBetterFont;
                                }
                            }
                        }

                        // Width comes from the measured string width times the font size. Height
                        // treats ascent and descent as thousandths of an em; for example, ascent
                        // 800, descent -200 and size 10 give 10. The form box is 2 units larger
                        // each way, which leaves a 1-unit margin.
                        float fWidth = BBRendering.FontRenderer.MeasureStringWidth(afontNewFont.Font, pLayerName,
                            (int)pFlattenMarkupOptions.OverlayFontSize) * pFlattenMarkupOptions.OverlayFontSize;
                        float ascent = afontNewFont.Ascent;
                        float descent = afontNewFont.Descent;
                        float fHeight = 0.001f * (ascent - descent) * pFlattenMarkupOptions.OverlayFontSize;
                        BBCoreGraphics.BBRectangleF rectFormBox = new BBCoreGraphics.BBRectangleF(0, 0, fWidth + 2, fHeight + 2);
                        results.LayerTextForm = new FormObject(this, new PDFRectangle(rectFormBox));
                        m_oDoc.Add(results.LayerTextForm.Dict);
                        // The form's OC entry ties the label's visibility to the new layer.
                        results.LayerTextForm.Dict["OC"] = results.OcGroup.Dict.PDFXRefPtr;
                        PDFFontItem fontPDF = results.LayerTextForm.EmbedFont(afontNewFont, charChecker);
                        results.Pcb = new BBGraphics.PDFContentBuilder();
                        results.Pcb.SetFillRGB(pFlattenMarkupOptions.OverlayFontColor);
                        results.Pcb.BeginText(); //BT
                        results.Pcb.SetTextFont(fontPDF.ResourceName, pFlattenMarkupOptions.OverlayFontSize);
                        // The baseline is raised by -descent/1000 times size plus 1 so descenders
                        // stay inside the box; descent -200 at size 10 gives 3.
                        results.Pcb.TextStartLine(1, -(descent / 1000) * pFlattenMarkupOptions.OverlayFontSize + 1); //tx, ty Td
                        results.Pcb.TextShow(fontPDF.EncodeStringForContentStream(pLayerName)); //Tj
                        results.Pcb.EndText(); //ET
                        if (pFlattenMarkupOptions.OverlayUnderline)
                        {
                            results.Pcb.SetStrokeRGB(pFlattenMarkupOptions.OverlayFontColor);
                            // The underline runs from x 1 to the measured width, at the font's
                            // underline position scaled by the font size and negated.
                            results.Pcb.MoveTo(1, -(afontNewFont.Font.UnderlinePosition * pFlattenMarkupOptions.OverlayFontSize));
                            results.Pcb.LineTo(fWidth, -(afontNewFont.Font.UnderlinePosition * pFlattenMarkupOptions.OverlayFontSize));
                            results.Pcb.Stroke();
                        }
                        results.LayerTextForm.SetContentStream(results.Pcb);
                        
                        //Create a resource for the form
                        results.LayerTextFormResource = GenerateUniqueResourceName(pKeyType: RES_KEY_XOBJECT, pDesiredName: "BBL");
                        // The label form is registered as an XObject named from "BBL", and results
                        // keeps that name.
                        SetResourcePtr(pKeyType: RES_KEY_XOBJECT, pKey: results.LayerTextFormResource, value: results.LayerTextForm.PDFXRefPtr);
                    }
                }

                //Add normal appearance into the content stream
                results.Pcb = new BBGraphics.PDFContentBuilder();

                //Scale Content Stream Back from Document User Unit space into normal PDF user space
                results.Pcb.Push();
                // Dividing by UserUnit maps user-unit space back to default space; a UserUnit of 2
                // gives a scale of 0.5.
                results.Pcb.TransformMatrix(1 / UserUnit, 0, 0, 1 / UserUnit, 0, 0);
                //iterate through each markup.
                for (int i = 0; i < lstAnnotationsToFlatten.Count; i++)
                {
                    // Each Flatten writes its drawing, actions, attachments and annotation
                    // references into the shared results by ref; CurrAnnCount moves on after each
                    // one.
                    lstAnnotationsToFlatten[i].Flatten(pFlattenMarkupOptions, pProgressID, pCreateLayer, pLayerName, pPopup, ref results);
                    results.CurrAnnCount++;
                }
                results.Pcb.Pop();

                // The optional graphics-state cleanse runs on the page's existing content streams
                // before the page is unloaded; its result is ignored.
                if (pCleansGraphicsState)
                {
                    BBCleanse.PDFContentCleanseGS pcs = new BBCleanse.PDFContentCleanseGS(this, ContentStreamList, -1);
                    pcs.RunProcess(true); //We don't care about this failing or succeeding here.
                }

                //If you need to modify the content stream before you write, do so before calling unload page
                //Restore page to startup state - destroys the PageResources object & unloads contents, so make sure that
                //The content does not change after calling this method
                UnloadPage(true);
                // MarkupAppendType decides whether the new stream is drawn after the existing
                // content or before it, and MakeRecoverable decides whether the flattened
                // annotations are recorded for later restoring.
                FinishFlattening(results.Pcb, VALUE_BBTYPE_MELTED, pFlattenMarkupOptions.MakeRecoverable, results.Actions,
                    results.Attachments, results.AnnotList, pFlattenMarkupOptions.MarkupAppendType);
                
                // Progress for this page is reported as complete only when something was actually
                // flattened.
                m_oDoc.Documents.DoProgressLoad(this, 1f, pProgressID);
            }                   
        }

        /// <summary>
        /// Compresses the builder into a Flate stream, tags it, and adds it to the page's Contents.
        /// It then deletes the thumbnail and recreates link and file attachment annotations from
        /// the flattened items.
        /// </summary>
        private void FinishFlattening(BBGraphics.PDFContentBuilder pPCB, string pBBType = null, bool pMakeRecoverable = false,
                                     List<AHyperlinkFlattenItem> pActions = null,
                                     List<FileAttachmentFlattenedItem> pAttachments = null, PDFArray pAnnotList = null, AppendType pAppendType = AppendType.Append)
        {
            PDFStream psFlattenedContent = new PDFStream();
            psFlattenedContent.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            psFlattenedContent.Compress(m_oDoc, pPCB);

            // Annots is written only when recoverable output is requested and the list is
            // non-empty; this is the key the unflatten methods look for.
            if (pMakeRecoverable && pAnnotList != null && pAnnotList.Length > 0)
            {
                psFlattenedContent[KEY_ANNOTS] = pAnnotList;
            }            
            
            if (pBBType != null)
            {
                // The BBType name marks the stream with the kind of flattening that produced it.
                psFlattenedContent[KEY_STREAM_BBTYPE] = new PDFName(pBBType, false);
            }
            
            PDFXRef oXRefFlatten = m_oDoc.Add(psFlattenedContent);
            PDFObject oContents = m_oDict[KEY_CONTENTS];

            //Add the stream into the page
            if (oContents is PDFXRefPtr)
            {
                PDFXRefPtr pXref = oContents as PDFXRefPtr;
                oContents = m_oDoc.GetXRefItem(pXref);
                // An indirect array is edited in place: Append adds the new stream at the end, and
                // anything else inserts it at index 0 so it is drawn first, under the existing
                // content.
                if (oContents is PDFArray)
                {
                    m_oDoc.Edit(pXref);
                    if (pAppendType == AppendType.Append)
                    {
                        (oContents as PDFArray).Add(oXRefFlatten.GetXRefPtr());
                    }
                    else
                    {
                        (oContents as PDFArray).Insert(0, oXRefFlatten.GetXRefPtr());
                    }
                }
                else
                {
                    // An indirect reference to a single stream is replaced by a new array holding
                    // the old reference and the new stream in the chosen order; Prepend gives
                    // [new, old].
                    PDFArray pdfNewContents = new PDFArray();
                    if (pAppendType == AppendType.Prepend)
                    {
                        pdfNewContents.Add(oXRefFlatten.GetXRefPtr());
                    }

                    pdfNewContents.Add(pXref);

                    if (pAppendType == AppendType.Append)
                    {
                        pdfNewContents.Add(oXRefFlatten.GetXRefPtr());
                    }

                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                    m_oDict[KEY_CONTENTS] = pdfNewContents;
                }
            }
            else
            {
                if (oContents != null)
                {
                    // A direct Contents value is treated as an array and edited in place with the
                    // same ordering rule.
                    PDFArray pdfaContent = oContents as PDFArray;
                    if (pAppendType == AppendType.Append)
                    {
                        pdfaContent.Add(oXRefFlatten.GetXRefPtr());
                    }
                    else
                    {
                        pdfaContent.Insert(0, oXRefFlatten.GetXRefPtr());
                    }                    
                }
                else
                {
                    // With no Contents at all, the new array holds only the flattened stream,
                    // whatever the append type.
                    PDFArray pdfNewContents = new PDFArray();
                    pdfNewContents.Add(oXRefFlatten.GetXRefPtr());
                    m_oDict[KEY_CONTENTS] = pdfNewContents;
                }

                m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }

            //Since we just flattened markups and swapped around content, need to destroy thumbnails.
            DeleteThumbnail();

            if (pActions != null)
            {
                foreach (AHyperlinkFlattenItem ami in pActions)
                {
                    BBAnnotations.AnnotationHyperlink oAH =
                        m_oAnnotations.Add(BBAnnotations.AnnotationTypeEnu.Link, null) as BBAnnotations.AnnotationHyperlink;

                    // The link's rectangle is the bounding box of the action's points; when those
                    // points are not an exact rectangle, the box is grown by 1 and the points are
                    // also kept as a quad.
                    BBCoreGraphics.BBRectangleF r = PDFUtil.GraphicUtil.FindBoundingBoxPoints(ami.Points);
                    if (!PDFRectangle.IsPointFArrayRectangle(ami.Points))
                    {
                        //If all four points aren't perfectly rectangular,
                        //Inflate the bounds of the LINK (enables highlight of rotated text on hover)
                        //and create a quadpoints annotation (Reader DC does this).
                        r.Inflate(1, 1);
                        oAH.AddQuadPoint(ami.Points);
                    }
                    oAH.RectangleF = r;
                    oAH.BorderWidth = 0;
                    oAH.ActionClick = ami.Action;
                    if (ami.IOCGroup != null)
                    {
                        oAH.SetOptionalContentGroup(ami.IOCGroup);
                    }
                    oAH.Rebuild();
                    if (pMakeRecoverable)
                    {
                        // In recoverable mode the new hyperlink is recorded against the flattened
                        // stream so it can be matched again when restoring.
                        ami.SetHyperlinkForUnflattening(psFlattenedContent, oAH);
                    }

                    if (this.OnFlattenMarkups_ActionConvertedToHyperlink != null)
                        OnFlattenMarkups_ActionConvertedToHyperlink(ami, oAH);
                }
            }

            if (pAttachments != null)
            {
                foreach (FileAttachmentFlattenedItem fi in pAttachments)
                {
                    BBAnnotations.AnnotationFileAttachment oAFA =
                        m_oAnnotations.Add(BBAnnotations.AnnotationTypeEnu.FileAttachment, null) as BBAnnotations.AnnotationFileAttachment;

                    // An attachment that fails to attach is cancelled instead of being kept
                    // half-built; the source file is deleted either way when ShouldDeleteFile is
                    // set.
                    if (oAFA.AttachFile(fi.FileName))
                    {
                        oAFA.Icon = BBEnums.FileAttachmentIconEnum.PushPin;
                        oAFA.PointF = fi.Point;
                        oAFA.Rebuild();

                        if (pMakeRecoverable)
                        {
                            // The flattened stream's "Attachments" array is created on first use,
                            // then collects each attachment annotation's reference.
                            PDFArray pdfAttach = psFlattenedContent["Attachments"] as PDFArray;
                            if (pdfAttach == null)
                            {
                                pdfAttach = new PDFArray();
                                psFlattenedContent["Attachments"] = pdfAttach;
                            }

                            //We have a few options for naming here
                            //If we use CF; We'd have to change CF in Catalog, not sure if we can
                            //CF is meant for cross reference to external files anyway.
                            //Let's use the now Adobe existing "Attachments" key in content streams, this still works in Adobe and we can read it out.
                            pdfAttach.Add(oAFA.PDFXRefPtr);
                        }
                    }
                    else
                    {
                        oAFA.CancelAdd();
                    }

                    if (fi.ShouldDeleteFile)
                    {
                        fi.FileSource.DeleteFile();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the page's Contents array, whether it is stored directly or behind an indirect
        /// reference. It returns null when Contents is missing, is a single stream, or is anything
        /// else; the array returned is the page's own object, so editing it changes the page.
        /// </summary>
        private PDFArray GetUnFlattenContentsArray()
        {
            var cs = m_oDict[KEY_CONTENTS];
            PDFArray pAry = null;
            PDFXRefPtr ptrContentArray = null;

            if (cs is PDFXRefPtr)
            {
                ptrContentArray = cs as PDFXRefPtr;
                cs = m_oDoc.GetXRefItem(ptrContentArray);
                if (cs is PDFArray)
                {
                    pAry = cs as PDFArray;
                }
                else
                    return null;
            }
            else if (cs is PDFArray)
            {
                pAry = cs as PDFArray;
            }
            else
                return null;

            return pAry;
        }
        /// <summary>
        /// The page's content streams that hold restorable flattened markups (a stream whose
        /// dictionary lists them under Annots), by cross reference; empty when there are none.
        /// </summary>
        public HashSet<PDFXRefPtr> GetUnFlattenableContent()
        {
            var unflattenable = new HashSet<PDFXRefPtr>();
            PDFArray pAry = GetUnFlattenContentsArray();
            if (pAry == null)
                return unflattenable;

            // Only entries that are indirect references can be returned; an entry stored directly
            // is skipped even when its stream lists annotations.
            for (int i = 0; i < pAry.Length; i++)
            {
                PDFXRefPtr ptr = pAry[i] as PDFXRefPtr;
                PDFStream ps = m_oDoc.GetXRefItem(pAry[i]) as PDFStream;
                PDFArray annotationsArray = ps?["Annots"] as PDFArray;
                if (ptr != null && annotationsArray != null && annotationsArray.Length > 0)
                {
                    unflattenable.Add(ptr);
                }
            }

            return unflattenable;
        }

        /// <summary>
        /// Adds to pIOCGroups each distinct layer named by the OC entry of an annotation listed
        /// under Annots in the page's content streams. It returns true when at least one listed
        /// annotation has no OC key; an OC entry that is not a reference or is not found is neither
        /// added nor counted. Exceptions are logged and give false.
        /// </summary>
        public bool GetUnFlattenLayers(List<IOCGroup> pIOCGroups)
        {
            try
            {
                PDFArray pAry = GetUnFlattenContentsArray();
                if (pAry == null || pAry.Length == 0)
                    return false;

                bool foundMarkupWithoutLayers = false;
               
                for (int i = 0; i < pAry.Length; i++)
                {
                    PDFStream ps = m_oDoc.GetXRefItem(pAry[i]) as PDFStream;
                    if (ps != null)
                    {
                        PDFArray pdfAnnots = ps[KEY_ANNOTS] as PDFArray;
                        if (pdfAnnots != null && pdfAnnots.Length > 0)
                        {
                            for (int j = 0; j < pdfAnnots.Length; j++)
                            {
                                PDFXRefPtr xAnnot = pdfAnnots[j] as PDFXRefPtr;
                                PDFDictionary annotDict = m_oDoc.GetXRefItem(xAnnot) as PDFDictionary;
                                if (annotDict != null)
                                {
                                    if (annotDict.ContainsKey("OC"))
                                    {
                                        //Let's look for the OCG in the doc;
                                        //  Placements in XREF file can change with ClonePage, etc...
                                        PDFXRefPtr ocgPtr = annotDict["OC"] as PDFXRefPtr;
                                        if (ocgPtr != null)
                                        {
                                            IOCGroup g = m_oDoc.DocCatalog.OCPropertiesLookup(ocgPtr);
                                            if (g != null)
                                            {
                                                // Checking Contains keeps the list free of
                                                // duplicates when several annotations share a layer,
                                                // or when the caller passes a list that is already
                                                // filled.
                                                if (!pIOCGroups.Contains(g))
                                                    pIOCGroups.Add(g);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //This annotation will become part of the "none" group
                                        foundMarkupWithoutLayers = true;
                                    }
                                }
                            }
                        }
                    }
                }
                return foundMarkupWithoutLayers;
            }
            catch (Exception e)
            {
                PDFUtil.PDFUtil.Report.Err(e);
                return false;
            }
        }
        /// <summary>
        /// With pIOCGroups null, every recorded annotation is restored. Otherwise only those on a
        /// listed layer are restored, plus those with no layer when pUnflattenOCGroupNone is set.
        /// Exceptions are logged and give false.
        /// </summary>
        public bool UnFlattenMarkups(int pProgressID, bool pUnflattenOCGroupNone, List<IOCGroup> pIOCGroups)
        {
            try
            {
                m_oAnnotations.Load(false, true);

                BSIActions pActions = m_oDoc.DocCatalog.BSIActions;
                if (pActions != null)
                {
                    // BSIActions are restored first, using the same layer filter as the
                    // annotations.
                    pActions.ProcessUnFlatten(this, pUnflattenOCGroupNone, pIOCGroups);
                }               

                PDFArray pAry = GetUnFlattenContentsArray();
                if (pAry == null || pAry.Length == 0)
                    return false;

                // The content streams are gathered once; both passes below and the final cleanse
                // work on this same list.
                List<PDFStream> subContentArray = new List<PDFStream>();
                for (int i = 0; i < pAry.Length; i++)
                {
                    PDFStream ps = m_oDoc.GetXRefItem(pAry[i]) as PDFStream;
                    if (ps != null)
                    {
                        subContentArray.Add((PDFStream)ps);
                    }
                }

                //Delete Hyperlinks and Attachements
                for (int i = 0; i < subContentArray.Count; i++)
                {
                    PDFStream s = subContentArray[i];
                    // "Links" unflattening is DEPRECATED.
                    // "Attachments" unflattening is DEPRECATED.
                    string[] arrDeleteArray = new string[] { KEY_LINKS, "Attachments" };
                    // Each annotation named in the deprecated Links or Attachments lists is
                    // deleted from the page and its entry removed; j-- keeps the index on the
                    // entry that moves into the freed slot, and entries with no matching
                    // annotation stay.
                    foreach (string sDeleteArray in arrDeleteArray)
                    {
                        PDFArray pdfaDeleteArray = s[sDeleteArray] as PDFArray;
                        if (pdfaDeleteArray != null && pdfaDeleteArray.Length > 0)
                        {
                            m_oDoc.Edit(s.PDFXRefPtr);
                            for (int j = 0; j < pdfaDeleteArray.Length; j++)
                            {
                                PDFXRefPtr xRefPtr = pdfaDeleteArray[j] as PDFXRefPtr;
                                BBAnnotations.Annotation oAnnot = m_oAnnotations.Find(xRefPtr);
                                if (oAnnot != null)
                                {
                                    m_oAnnotations.Delete(oAnnot, false);
                                    pdfaDeleteArray.RemoveAt(j);
                                    j--;
                                }
                            }
                        }
                    }
                }

                // The page content and the annotation collection are unloaded before the ReAdd
                // pass below.
                UnloadPage(true);
                m_oAnnotations.Unload(false);

                bool blnHyperlinksExist = false;
                HashSet<PDFXRefPtr> hsPAPs = new HashSet<PDFXRefPtr>();
                for(int i = 0; i < subContentArray.Count; i++)
                {
                    PDFStream s = subContentArray[i];
                    
                    PDFArray annotationsArray = s["Annots"] as PDFArray;
                    if (annotationsArray != null && annotationsArray.Length > 0)
                    {
                        // This flag is set for any stream with a non-empty Annots list, even when
                        // the filter restores none of its annotations.
                        blnHyperlinksExist = true;
                        m_oDoc.Edit(s.PDFXRefPtr);
                        for (int j = 0; j < annotationsArray.Length; j++)
                        {
                            PDFXRefPtr xRefPtr = annotationsArray[j] as PDFXRefPtr;
                            PDFDictionary annotDict = m_oDoc.GetXRefItem(xRefPtr) as PDFDictionary;
                            
                            if (annotDict != null)
                            {
                                IOCGroup oGroup = null;
                                if (annotDict.ContainsKey("OC"))
                                {
                                    PDFXRefPtr ocPart = annotDict["OC"] as PDFXRefPtr;
                                    oGroup = m_oDoc.DocCatalog.OCPropertiesLookup(ocPart);
                                }

                                // For example, with groups [A] and pUnflattenOCGroupNone false, an
                                // annotation on layer A is restored, while one on layer B or one
                                // with no OC stays flattened.
                                if (pIOCGroups == null || ( oGroup != null && pIOCGroups.Contains(oGroup)) || ( oGroup == null && pUnflattenOCGroupNone))
                                {
                                    m_oAnnotations.ReAdd(xRefPtr);
                                    // Removing the entry stops the annotation from being restored
                                    // again, and j-- compensates for the shift. The appearance
                                    // stream pointer goes into a set so each drawn appearance is
                                    // cleansed only once.
                                    annotationsArray.RemoveAt(j);

                                    PDFXRefPtr pAP = BBAnnotations.Annotation.GetNormalStreamPtr(m_oDoc, xRefPtr);
                                    if (pAP != null && !hsPAPs.Contains(pAP))
                                    {
                                        hsPAPs.Add(pAP);
                                    }

                                    j--;
                                }
                            }
                        }
                    }                    
                }

                if (blnHyperlinksExist)
                {
                    // Restored hyperlinks are brought to the front of the annotation order.
                    m_oAnnotations.BringHyperlinksToFront();
                }

                if (hsPAPs.Count > 0)
                {
                    // Resources are loaded again because the page was unloaded above; the cleanse
                    // then removes the restored appearances' drawings from the content streams.
                    LoadResources();
                    BBCleanse.PDFContentCleanseUnflattenAnnotations pcs = 
                        new BBCleanse.PDFContentCleanseUnflattenAnnotations(this, subContentArray, hsPAPs, pProgressID);
                    pcs.RunProcess(true);
                }

                if (blnHyperlinksExist)
                {
                    //Since we just modified the annotations and swapped around content, need to destroy thumbnails.
                    DeleteThumbnail();
                }
                
                // Returns true even when the filter matched nothing, as long as the page had a
                // non-empty Contents array.
                return true;
            }
            catch (Exception e)
            {
                PDFUtil.PDFUtil.Report.Err(e);
                return false;
            }
        }

        /// <summary>
        /// Collects the streams behind the page's XObject resources whose names contain "Fm". It
        /// returns an empty list when the page has no XObject resources.
        /// </summary>
        internal List<PDFStream> GetHeaderFooterXML()
        {
            PDFStream formSubContent = null;
            List<PDFStream> xObjectSubStreamArray = new List<PDFStream>();
            // The resources are updated first, so the XObject lookup sees the page's current
            // resources.
            UpdateResources();
            
            var resourceArray = GetResources(RES_KEY_XOBJECT);
            if (resourceArray == null)
                return xObjectSubStreamArray;

            IEnumerator<string> e = resourceArray.GetKeys().GetEnumerator();
            while (e.MoveNext())
            {
                if (e.Current.Contains("Fm"))
                {
                    var xObj = m_oDoc.GetXRefItem(resourceArray[e.Current]);
                    // Resources that resolve to anything other than a stream are skipped.
                    if (xObj is PDFStream)
                    {
                        formSubContent = xObj as PDFStream;
                        xObjectSubStreamArray.Add(formSubContent);
                    }
                }
            }
            return xObjectSubStreamArray;
        }

        /// <summary>
        /// Restores every recoverable markup from the flattened streams, whatever layer it was
        /// flattened on.
        /// </summary>
        public bool UnFlattenMarkups(int pProgressID)
        {
            return UnFlattenMarkups(pProgressID, true, null);
        }
    }
}
