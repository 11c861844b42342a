using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Select;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Mirilix.Windows.Tabs.PropertyPanels.Line;
using Mirilix.Windows.View.Input.Text;
using static Mirilix.Framework.Redline.Core;
using Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit
{
    /// <summary>
    /// The interaction for Format Painter
    /// </summary>
    public class FormatPainter : SelectRectangle
    {
        //the annotation that has the format properties that we want to apply to other annotation(s)
        private List<AnnotationMarkup> CACHED_ANNS = null;

        //The cursor to signify the that mouse is over a document annotation
        private Cursor CURSOR_ANNOTATION;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pKey">The Key</param>
        public FormatPainter(string pKey)
            : base(pKey, false, false)
        {
            CACHED_ANNS = null;
            CURSOR_ANNOTATION = LoadCursor("FormatPainter.cur");

            // A rectangle drag is routed to SelectWithRectangle, which paints every markup the
            // rectangle touches.
            base.OnSelectRectangle += SelectWithRectangle;
        }

        /// <summary>
        /// Checks the security for this tool's requirements. Commenting must be allowed.
        /// </summary>
        public override bool ValidateSecurity(DradeZa.Security.DocSecurityFlags pDocSecurityFlags)
        {
            // Painting changes markups, so the tool is allowed only where commenting is permitted.
            return pDocSecurityFlags.CanComment;
        }

        /// <summary>
        /// Gets the cursor.
        /// </summary>
        public override System.Windows.Forms.Cursor Cursor
        {
            get { return CURSOR_CROSSHAIR; }
        }

        /// <summary>
        /// Called before the current interaction is changed to the specified new mode. The specified interaction can be changed. 
        /// </summary>
        /// <param name="pNewMode">The upcoming mode.</param>
        /// <param name="pPush">If the interaction is being pushed onto the mode stack.</param>
        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            // Init runs only when this tool itself becomes the new mode, so the source is re-read
            // on each activation.
            if (pNewMode == this)
                Init();
        }

        /// <summary>
        /// Called when the interaction mode is being switched.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Cleared first so a source from an earlier activation is never reused.
            this.CACHED_ANNS = null;

            //check if there are selected Annotations in the ToolChest
            if (DockTabs.IsLoaded("Tool Chest"))
            {
                var tc = DockTabs["Tool Chest"] as DockTabToolChest;
                // An active tool chest section takes precedence over any markup selected in the
                // document. All of its markups become the sources.
                if (tc.GetActiveSection() != null)  //make sure there is an active section
                {
                    // there are selected Annotations in the ToolChest
                    this.CACHED_ANNS = new List<AnnotationMarkup>();
                    foreach (var ann in tc.GetActiveSection().Annotations)
                        this.CACHED_ANNS.Add(ann as AnnotationMarkup);
                    return;
                }
            }

            //Check if there is a valid selected Annotations in the documentview
            AnnotationMarkup ann2 = null;
            var dctx = Mirilix.Framework.Redline.Core.ActiveDocumentContext;
            if (dctx != null)
                ann2 = dctx.ActiveAnnotation as AnnotationMarkup; //check selected annotation


            //if there is no valid selected Annotations from the ToolChest or DocumentView, then return, i.e. this.CACHED_ANNS 
            //stays null and the tool will look for an Annotation on the document page to paint onto when a single left click performed
            if (ann2 == null)
                return;

            // A grouped child is swapped for its parent so the whole group acts as the source.
            // CACHED_ANNS[0] is then the parent, which later code excludes from targets.
            if (ann2.IsGroupedChild)
                ann2 = ann2.GroupParent as AnnotationMarkup;   //if the selected annotation is a child(the resulting annotation of combining some objects)grouped annotation, then get its parent annotation and set this parent annotation to be the CACHED annotation


            //there is a selected Annotations in the DocumentView, so add it and its group children anns if any
            this.CACHED_ANNS = new List<AnnotationMarkup>();
            this.CACHED_ANNS.Add(ann2);
            // The parent comes first and its children follow. Only element 0 is checked when
            // excluding the source from targets.
            this.CACHED_ANNS.AddRange(ann2.GroupChildren);
        }

        /// <summary>
        /// Whether this interaction allows annotations to be selected or not
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            // Selection is turned off so clicks paint markups instead of selecting them.
            get { return false; }
        }

        /// <summary>
        /// Called when the mouse is moved over an annotation that is annotatable.
        /// </summary>
        /// <param name="pDocumentCanvas">The view.</param>
        /// <param name="e">The e.</param>
        public override void MouseMove(Mirilix.Framework.View.DocumentCanvas pDocumentCanvas, System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
        {
            // Get the annotation under the mouse position relative to the document
            AnnotationMarkup hitAnnotation = this.GetSelectedAnnotFromDocument(pDocumentCanvas, pDocumentCanvas.ScreenToPDF(e.Location.ToBB()));

            // The paint cursor shows only when a source exists and the markup under the mouse is
            // not one of the sources. Otherwise the crosshair is kept.
            if (hitAnnotation != null && this.CACHED_ANNS != null && !this.CACHED_ANNS.Contains(hitAnnotation))
                InputManager.SetDocumentViewCursor(CURSOR_ANNOTATION);
            else
                InputManager.SetDocumentViewCursor(AInteraction.CURSOR_CROSSHAIR);
        }

        /// <summary>
        /// Paint the hovering annotation(that the user wants to set to the same attributes as this.CACHED_ANNS) with the rectangular selection, it paints all annotations that 
        /// cover the region fully/partially. Called when activated a rectangular selection
        /// </summary>
        public void PaintSelected()
        {
            DocumentCanvas view = ActiveDocumentCanvas;
            DocumentContext ctx = view.DocumentContext;
            if (ctx != null)
            {
                List<AnnotationMarkup> selectedList = new List<AnnotationMarkup>();
                foreach (Annotation ann in ctx.ActiveAnnotations)
                {
                    AnnotationMarkup markup = ann as AnnotationMarkup;
                    if (markup == null) return;
                    if (markup.Locked || markup.ReadOnly) return;

                    // Grouped children are left out because their parent paints them. The first
                    // cached source is not painted onto itself.
                    if (!markup.IsGroupedChild)  //if the ann is a grouped child, then we should not consider it because grouped child annotation will be drawn with its parent
                    {
                        if (this.CACHED_ANNS == null || this.CACHED_ANNS.Count < 1 || markup != this.CACHED_ANNS[0])
                            selectedList.Add(markup);
                    }
                }

                if (selectedList.Count > 0)
                {
                    try
                    {
                        // All selected markups are painted inside one batch, making one undo step.
                        // End in finally keeps the batch closed on failure.
                        BatchAnnotationManager.Begin(ctx.Document, Mirilix.Windows.Properties.Resources.StrFormatPainter, view.DocumentContext.GetPagePosition());       //Begin the batch editing
                        foreach (var ann in selectedList)
                            Draw(ann);  //paint as this.CACHED_ANNS

                    }
                    finally
                    {
                        BatchAnnotationManager.End(ctx.Document);        //End the batch editing
                    }
                    DoViewRefresh();
                }
            }
        }

        /// <summary>
        /// Rectangular selection triggered
        /// </summary>
        /// <param name="pSelectedRectangle"></param>
        /// <param name="pSelectedMode"></param>
        void SelectWithRectangle(BBRectangleF pSelectedRectangle, bool pSelectedMode)
        {
            // With no source chosen there is nothing to copy, so a drag does nothing in that
            // state.
            if (this.CACHED_ANNS == null || this.CACHED_ANNS.Count == 0)
                return;

            DocumentCanvas view = ActiveDocumentCanvas;
            DocumentContext ctx = view.DocumentContext;
            if (ctx != null)
            {
                Page page = ctx.ActivePage;
                if (page != null)
                {
                    List<AnnotationMarkup> selectedList = new List<AnnotationMarkup>();
                    BBRectangleF selection = view.ScreenToPDF(pSelectedRectangle);

                    // Read once before the loop. It decides whether filtered markups on the page
                    // can be targets.
                    var fr = DradeZa.APreferences.Keg.MarkupDimFraction;

                    foreach (Annotation ann in page.Annotations)
                    {
                        AnnotationMarkup markup = ann as AnnotationMarkup;
                        // Grouped children are skipped because they are painted through their
                        // parent. The first cached source is skipped so it is not painted onto
                        // itself.
                        if (markup != null && !markup.IsGroupedChild && markup != this.CACHED_ANNS[0]) //if the ann is a grouped child, then we should not consider it because grouped child annotation will be drawn with its parent
                        {
                            if (!markup.Locked && !markup.ReadOnly && ann is AnnotationMarkup && !ann.Hidden && !ann.NoView)
                            {
                                // Mirrors the hit-test rule: filtered markups qualify only while
                                // the dim fraction is above zero.
                                if (!ann.Filtered || fr>0)
                                {
                                    // The display path is built into a GDI region. Touching it
                                    // with the selection rectangle is enough, so partly covered
                                    // markups are painted too.
                                    var pts = ctx.GetAnnotationDisplayPath(markup);

                                    using (var gPath = new GraphicsPath())
                                    {
                                        gPath.AddLines(pts.ToGDI());


                                        using (var rgn = new Region(gPath))
                                        {
                                            if (rgn.IsVisible(selection.ToGDI()))
                                                selectedList.Add(markup);
                                        }
                                    }
                               
                                }
                            }
                        }
                    }

                    if (selectedList.Count > 0)
                    {
                        // All targets go into one batch so the whole drag is one undo step. End
                        // sits in finally so the batch is closed even if painting throws.
                        try
                        {
                            BatchAnnotationManager.Begin(page.Document, Mirilix.Windows.Properties.Resources.StrFormatPainter, view.DocumentContext.GetPagePosition());       //Begin the batch editing
                            foreach (var ann in selectedList)
                                Draw(ann);  //paint as this.CACHED_ANNS
                            
                        }
                        finally
                        {
                            BatchAnnotationManager.End(page.Document);        //End the batch editing
                        }
                        // The refresh runs after the batch has ended, so the view shows the
                        // finished edit.
                        DoViewRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Called when the tool has made a single left mouse click
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool SingleClick(MouseEventArgs e)
        {
            // Without a source, true is returned without painting.
            if (this.CACHED_ANNS == null || this.CACHED_ANNS.Count == 0)   //if no target annotation has been selected, then return true, i.e. delegate it to the next interaction
                return true;

            DocumentCanvas view = ActiveDocumentCanvas;

            //the annotation that we want to paint with the properties of the CACHED annotation
            AnnotationMarkup toBePaintedAnn = this.GetSelectedAnnotFromDocument(view, view.ScreenToPDF(e.Location.ToBB()));
            // A click on the first cached source, or on empty space, does nothing.
            if (toBePaintedAnn != null && toBePaintedAnn != this.CACHED_ANNS[0])
            {
                try
                {
                    // Batching makes a single click one undoable edit. End runs even if Draw
                    // throws.
                    BatchAnnotationManager.Begin(toBePaintedAnn.Document, Mirilix.Windows.Properties.Resources.StrFormatPainter, view.DocumentContext.GetPagePosition());       //Begin the batch editing
                    Draw(toBePaintedAnn);  //paint as this.CACHED_ANNS
                }
                finally
                {
                    BatchAnnotationManager.End(toBePaintedAnn.Document);        //End the batch editing
                }

                DoViewRefresh();
            }

            // Always true, whether or not a markup was painted.
            return true;
        }

        //paint one annotation(ann) to have the same properties as the CACHED_ANNS
        void Draw(AnnotationMarkup ann)
        {
            if (this.CACHED_ANNS == null || this.CACHED_ANNS.Count == 0)
                return;

            //both targetAnns and this.CACHED_ANNS would be considered as a grount of anns to be assessed for commonality of its properties then to apply or paint to those found common properties
            var targetAnns = new List<AnnotationMarkup>();
            targetAnns.Add(ann);
            // A grouped parent is painted together with its children as one unit. Source and
            // target groups are both judged as wholes for the common-value tests below.
            if (ann.IsGroupedParent)      //if this annotation contains(is the parent of) some child annotations, then we draw this annotation and its child ann as a whole entity, so append the child anns of this annotation to targetAnns
                foreach (AnnotationMarkup childAnn in ann.GroupChildren)
                    targetAnns.Add(childAnn);


            // Every target, group children included, is put into edit before any property is set.
            // Rebuild at the end must follow, or the changed markups are not regenerated.
            foreach (var annTemp in targetAnns)        //begin editing every target ann before its properties are painted
                annTemp.Edit();

            // If a source or target matches the Cloud9Friend test, polygons are first left out of
            // both lists and the rest is painted. Only when that removed at least one source or
            // target polygon does a second pass run, leaving out free-text markups instead. Each property
            // is therefore applied per pass and never across a polygon and a free-text markup
            // together.
            if (this.CACHED_ANNS.Any(ShouldNotButtonConvertInkAnnotation) || targetAnns.Any(ShouldButtonConvertInkAnnotation))
            {
                // Source or Target are cloud based annotations: paint the non-polygon annotations first
                List<AnnotationMarkup> sources = this.CACHED_ANNS.Where(IsNotPolygonSource).ToList();
                List<AnnotationMarkup> targets = targetAnns.Where(IsNotPolygonTarget).ToList();
                ConvertInkAnnotation(sources, targets);

                // The counts differ only when the first filter dropped a source or target polygon.
                if (sources.Count != this.CACHED_ANNS.Count || targets.Count != targetAnns.Count)
                {
                    // then paint the non-free-text annotations
                    List<AnnotationMarkup> markups = this.CACHED_ANNS.Where(IsNotFreeTextSource).ToList();
                    List<AnnotationMarkup> second = targetAnns.Where(IsNotFreeTextTarget).ToList();
                    ConvertInkAnnotation(markups, second);
                }
            }
            else
            {
                // Source and annotation are not cloud based annotations
                ConvertInkAnnotation(this.CACHED_ANNS, targetAnns);
            }


            // Rebuild runs after all property groups, so a markup is regenerated once per Draw
            // rather than once per setter group.
            foreach (var annTemp in targetAnns)        //make sure all target annotations are updated(repainted after rebuilding its data) 
                annTemp.Rebuild();
        }

        /// <summary>
        /// Paints the format properties of the source annotations onto the target annotations
        /// </summary>
        /// <param name="markups"></param>
        /// <param name="shouldConvertInkAnnotation"></param>
        private void ConvertInkAnnotation(List<AnnotationMarkup> markups, List<AnnotationMarkup> shouldConvertInkAnnotation)
        {
            // PushPenColor runs first because it also yields the hatch color. HatchPattern is
            // given that color, not the interior color its parameter name suggests.
            Mirilix.Core.Graphics.BBColor? penColor;
            PushPenColor(markups, shouldConvertInkAnnotation, out penColor);

            // Each property group decides on its own whether the sources agree. A disagreement in
            // one group never blocks the others.
            this.BorderWidth(markups, shouldConvertInkAnnotation);              //border widths
            this.InteriorOpacity_Opacity(markups, shouldConvertInkAnnotation);  //opacities of border and/or the interior of the annotation
            this.LineStyle(markups, shouldConvertInkAnnotation);                //line style(dash pattern), if one of the target annotations's line style is a custom or built-in type, then set its style to the source '
            this.HatchPattern(markups, shouldConvertInkAnnotation, penColor);   //geometric hatch pattern and scale, also if the source hatchPattern might be null, then clear all target anns meeting the criteria
            this.LineEnd1(markups, shouldConvertInkAnnotation);                 //the start line end style(or photo) of the inner line of the shape annotation
            this.LineEnd2(markups, shouldConvertInkAnnotation);                 //the end line end style(or photo) of the inner line of the shape annotation
            this.FontAndFreeText(markups, shouldConvertInkAnnotation);          //all properties related to Free text annotation
            this.Markup(markups, shouldConvertInkAnnotation);                   //all properties related to markup(BlendModeEnum: whether multiply functionality applied)
            this.Measurement(markups, shouldConvertInkAnnotation);              //all properties related to measurement annotations
            // Shape comes last and only free-text markups take part in it.
            this.Shape(markups, shouldConvertInkAnnotation);                    //the shape, only related to AnnotationFreeText
        }

        #region Utilities

        /// <summary>
        /// Whether a single source annotation and a single target annotation are of the same or convertible kinds
        /// </summary>
        /// <param name="markups"></param>
        /// <param name="shouldConvertInkAnnotation"></param>
        /// <returns></returns>
        private bool ShouldConvertInkAnnotation(List<AnnotationMarkup> markups, List<AnnotationMarkup> shouldConvertInkAnnotation)
        {
            // True only for exactly one source and exactly one target of the same TYPE, or of one
            // of the listed convertible pairs. In that case transparent colors, zero widths and
            // missing hatches are copied as well. With two or more markups on either side it is
            // always false.
            return markups.Count == 1 && shouldConvertInkAnnotation.Count == 1 && (markups[0].TYPE == shouldConvertInkAnnotation[0].TYPE ||
                   markups[0] is AnnotationShapeBase && shouldConvertInkAnnotation[0] is AnnotationShapeBase ||
                   markups[0] is AnnotationShapeBase && shouldConvertInkAnnotation[0] is AnnotationFreeText ||
                   markups[0] is AnnotationFreeText && shouldConvertInkAnnotation[0] is AnnotationShapeBase ||
                   markups[0] is AnnotationLine && shouldConvertInkAnnotation[0] is AnnotationPolyline ||
                   markups[0] is AnnotationPolyline && shouldConvertInkAnnotation[0] is AnnotationLine);
        }


        //set the pen color of anns2(i.e. some stroking color properties) to be the same as that of anns, i.e. make the pen color of the two different annotation groups painted with the same color(the pencolor property of anns)
        void PushPenColor(List<AnnotationMarkup> markups, List<AnnotationMarkup> shouldConvertInkAnnotation, out BBColor? hatchColorResult)
        {
            var counts1 = new Dictionary<int, int>();      //line colors of the source anns and their number of appearances
            var counts2 = new Dictionary<int, int>();      //interior colors of the source anns and their number of appearances
            var counts3 = new Dictionary<int, int>();      //rich text colors of the source anns and their number of appearances
            var counts4 = new Dictionary<int, int>();      //line end colors of the source anns and their number of appearances
            var counts5 = new Dictionary<int, int>();      //hatch colors of the source anns and their number of appearances
            // When true, fully transparent source colors count as votes and transparent target
            // colors may be overwritten. Otherwise transparent is neither counted nor replaced.
            bool shouldPaintTransparentOrZero = this.ShouldConvertInkAnnotation(markups, shouldConvertInkAnnotation);     //if source and target are of the same or convertible kinds, transparent colors are counted and painted too
            foreach (var ann in markups)
            {
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.Color))     //line color of the markup part of the annotation
                {
                    if (ann is AnnotationFreeText)
                        AddColor(counts1, (ann as AnnotationFreeText).LineColor, shouldPaintTransparentOrZero);   //if the source is Free text, then use its line color
                    else
                        AddColor(counts1, ann.Color, shouldPaintTransparentOrZero);
                }
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.InteriorColor))     //interior line color of the markup part of the annotation
                    AddColor(counts2, ann.InteriorColor, shouldPaintTransparentOrZero);
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTColorARGB))
                    AddColor(counts3, ann.RichText.DefaultColor, shouldPaintTransparentOrZero);
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTLineEnd) && ann is AnnotationFreeText)
                    AddColor(counts4, (ann as AnnotationFreeText).LineEndColor, shouldPaintTransparentOrZero);
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.HatchPattern) && ann is AnnotationShapeBase)
                {
                    AnnotationShapeBase area = ann as AnnotationShapeBase;
                    if (area.SupportsHatchPatterns && !string.IsNullOrEmpty(area.HatchName))
                        AddColor(counts5, area.HatchColor, shouldPaintTransparentOrZero);
                }
            }

            // Each slot takes the most frequent source color. For example, line colors red, red,
            // blue give red.
            BBColor? penColor = GetColor(counts1);        //the most frequent line color
            var interiorColor = GetColor(counts2);  //the most frequent interior color
            var rtcolor = GetColor(counts3);        //the most frequent rich text color
            var endlineColor = GetColor(counts4);  //the most frequent line end color
            var hatchColor = GetColor(counts5);
            // The pen color falls back to the interior color, then to the rich-text color. A
            // source with only a fill still gives its outline a color.
            if (penColor==null)
            {
                if (interiorColor != null)
                    penColor = interiorColor;
                else if (rtcolor != null)
                    penColor = rtcolor;
            }

            // The interior color falls back to the rich-text color first, then to the pen color.
            // The pen color may itself already hold a fallback from the step above, so the order
            // of these blocks matters.
            if (interiorColor== null)
            {
                if (rtcolor != null)
                    interiorColor = rtcolor;
                else if (penColor != null)
                    interiorColor = penColor;
            }

            // The rich-text color falls back to the pen color, then to the interior color. Both
            // may already be filled by the earlier fallbacks.
            if (rtcolor==null)
            {
                if (penColor!=null)
                    rtcolor = penColor;
                else if (interiorColor!=null)
                    rtcolor = interiorColor;
            }

            // The line-end color borrows only the interior color, never the pen color directly.
            // When the interior color itself came from a fallback, the line end gets that value
            // too.
            if (endlineColor==null && interiorColor!=null)
                endlineColor = interiorColor;

            // The hatch color borrows only the pen color. The result is handed back to the caller
            // for HatchPattern.
            if (hatchColor==null && penColor!=null)
                hatchColor = penColor;

            hatchColorResult = hatchColor;

            foreach (AnnotationMarkup ann in shouldConvertInkAnnotation)
            {
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.Color))
                {
                    if (ann is AnnotationFreeText)
                    {
                        var annTemp = ann as AnnotationFreeText;  //if the ann is a free text annotation, then set its line color(the outline line around it)
                        // Free-text markups are painted on LineColor, not Color. This mirrors how
                        // the source free-text color was read above.
                        if (penColor.HasValue && AllowAnnRecoloring(annTemp.LineColor, shouldPaintTransparentOrZero))
                            annTemp.LineColor = penColor.Value;
                    }
                    else if (penColor.HasValue && AllowAnnRecoloring(ann.Color, shouldPaintTransparentOrZero))
                        ann.Color = penColor.Value;
                }
                if ((ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.InteriorColor)) && interiorColor.HasValue && AllowAnnRecoloring(ann.InteriorColor, shouldPaintTransparentOrZero))
                    ann.InteriorColor = interiorColor.Value;
                // The rich-text color is set without the transparency check that the other color
                // slots use.
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTColorARGB) && rtcolor.HasValue)
                    ann.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Color, rtcolor.Value);
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTLineEnd) && ann is AnnotationFreeText && endlineColor.HasValue && this.AllowAnnRecoloring(((AnnotationFreeText)ann).LineEndColor, shouldPaintTransparentOrZero))
                    ((AnnotationFreeText)ann).LineEndColor = endlineColor.Value;
            }
            // The error message is shown after the colors have already been assigned. It does not
            // stop or undo the recoloring of markups that have a session status color.
            if (shouldConvertInkAnnotation.Any(HasSessionColor))
            {
                DoErrorMessage(Mirilix.Windows.Properties.Resources.CantChangeAnnotationColorWhenItHasACustomStatusInASession);
            }
        }

        /// <summary>
        /// Whether a target color may be replaced: always when source and target are of the same or convertible kinds,
        /// otherwise only if the target color is not fully transparent
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        bool AllowAnnRecoloring(BBColor c, bool shouldPaintTransparentOrZero)
        {
            if (shouldPaintTransparentOrZero)
                return true;

            // Compares ARGB integers, so only a fully transparent value is protected. A color with
            // zero alpha but other channel bits set compares as different and can be recolored.
            return c.ToArgb() != BBColor.Transparent.ToArgb();      //only the ann whose color is NOT fully transparent can have the color of the pen/interior/etc applied
        }

        //add '1' to the element with the key equal to the'color' that appears in a list, add a new element with the key'color' and sets its number of appearance to '1' if this key is not found in the list
        //shouldPaintTransparentOrZero = true: transparent colors are counted too
        void AddColor(Dictionary<int, int> counts, BBColor color, bool shouldPaintTransparentOrZero)
        {
            // Keys are ARGB integers, so two BBColor values with the same ARGB count as one color.
            var key = color.ToArgb();

            if (!shouldPaintTransparentOrZero)      //do not count transparent colors
                if (key == BBColor.Transparent.ToArgb())
                    return;

            int num;
            // Starts a new key at 1 or adds 1 to the existing count. For example, adding blue
            // twice gives counts[blue] = 2.
            if (!counts.TryGetValue(key, out num))
            {
                num = 1;
            }
            else
            {
                num += 1;
            }
            counts[key] = num;
        }

        //looking for the key which has the highest occurance(frequency) and make this key color as the color
        BBColor? GetColor(Dictionary<int, int> counts)
        {
            // An empty dictionary means no source supplied that color, and null tells the caller
            // to skip the slot or use a fallback.
            if (counts.Count == 0) return null;  //all selected annotations do not have a color attribute

            int colorValue = 0;
            int num = int.MinValue;
            foreach (var key in counts.Keys)
            {
                var num2 = counts[key];
                // Strict greater-than means that on a tie the first key met in dictionary
                // enumeration is kept. For example, {red: 2, blue: 2} yields whichever of the two
                // is enumerated first.
                if (num2 > num)
                {
                    num = num2;
                    colorValue = key;
                }
            }
            return BBColor.FromArgb(colorValue);
        }

        /// <summary>
        /// Copy border width of markup portion of anns(source) over to anns2(target)
        /// </summary>
        /// <param name="anns"></param>
        /// <param name="anns2"></param>
        void BorderWidth(List<AnnotationMarkup> markups, List<AnnotationMarkup> shouldConvertInkAnnotation)
        {
            var convert = this.ShouldConvertInkAnnotation(markups, shouldConvertInkAnnotation);
            float? width = null;
            foreach (var ann in markups)     //for the ann(source)
            {
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.BorderWidth))
                {
                    var w = ann.BorderWidth;
                    // Unless the pair is convertible, zero widths take no part in the vote.
                    // Sources 0, 1, 1 give 1, and sources 1, 2 give no width at all.
                    if (w > 0 || convert )   //do not include widths of transparent lines
                    {
                        if (width == null)
                            width = w;
                        else if (!BBMath.Equals((float)width, w))
                        {
                            // Any disagreement among the counted widths cancels the copy entirely.
                            // No average or majority is used.
                            width = null;     //if one of this 's line width is different from width, break
                            break;
                        }
                    }
                }
            }

            if (width != null)
            {
                foreach (var ann in shouldConvertInkAnnotation)   //set ann2's width to what set in ann
                {
                    if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.BorderWidth))
                    {
                        // Targets with zero width keep it unless the pair is convertible, so
                        // borderless targets stay borderless.
                        if (ann.BorderWidth > 0 || convert)   //do not paint transparent lines
                            ann.BorderWidth = (float)width;
                    }
                }

            }
        }

        /// <summary>
        /// Copy interior(i.e. OpacityFill of the AnnotationShapeBase and free text annotations) and entire opacities of the source anns over to the target anns
        /// </summary>
        /// <param name="markups"></param>
        /// <param name="shouldConvertInkAnnotation"></param>
        void InteriorOpacity_Opacity(List<AnnotationMarkup> markups, List<AnnotationMarkup> shouldConvertInkAnnotation)
        {
            var convert = this.ShouldConvertInkAnnotation(markups, shouldConvertInkAnnotation);
            float? both = null;
            float? op = null;
            foreach (var ann in markups)      //for the source anns
            {
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.Opacity))
                {
                    var o = ann.Opacity;
                    if (op == null)
                    {
                        op = o;
                    }
                    else if (!BBMath.Equals((float)op, o))
                    {
                        // A differing opacity is ignored when it comes from a shape with zero
                        // border width at full opacity 1. Such a source has no visible stroke to
                        // disagree. For example, 0.5 followed by a borderless shape at 1 still
                        // gives 0.5.
                        AnnotationShapeBase area = ann as AnnotationShapeBase;
                        if (area == null || !BBMath.IsZero(area.BorderWidth) || !BBMath.Equals(o, 1f))
                        {
                            op = null;          //if there are different opacities in the source anns, then opacity is not applied
                            break;
                        }
                    }
                }
            }

            float? interior = null;
            bool hasInterior = false;
            foreach (var ann in markups)      //for the source anns
            {
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.Interior))
                {
                    // A source with the Interior flag that is neither a shape nor free text votes
                    // with full opacity 1.
                    float o = 1f;
                    if (ann is AnnotationShapeBase)
                        o = (ann as AnnotationShapeBase).OpacityFill;
                    else if (ann is AnnotationFreeText)
                        o = (ann as AnnotationFreeText).OpacityFill;
                    hasInterior = true;
                    if (interior == null)
                        interior = o;
                    else if (!BBMath.Equals((float)interior, o))
                    {
                        // Differing interior opacities cancel only the interior copy. The stroke
                        // opacity found above still applies.
                        interior = null;          //if there are different interior opacities in the source anns, then interior opacity is not applied
                        break;
                    }
                }

            }

            // A single combined opacity is used only when the pair is not convertible, and only if
            // the stroke and interior opacities match or no source has an interior. Convertible
            // pairs always take the separate path below.
            if (!convert)
            {
                if (op != null && interior != null && BBMath.Equals((float)op, (float)interior))
                    both = op;
                else if (op != null && !hasInterior)
                    both = op;
            }

            // In the combined case the opacity goes through the session-defaults path for all
            // targets and the method returns. The per-target OpacityFill and Opacity setters below
            // are not run.
            if (both != null)       //one opacity for the whole annotation
            {
                var sessionanns = new List<Annotation>();
                foreach (var ann in shouldConvertInkAnnotation)
                    sessionanns.Add(ann);
                Revu.Application.AnnotationPropertyManager.ApplyToSessionDefaults(sessionanns, (float)both, false);
                return;
            }

            foreach (var ann in shouldConvertInkAnnotation)     //set all anns2's border and interior opacities as op and interior respectively
            {
                if (interior != null && ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.Interior))
                {
                    if (ann is AnnotationShapeBase)
                    {
                        (ann as AnnotationShapeBase).OpacityFill = (float)interior;

                    }
                    else if (ann is AnnotationFreeText)
                    {
                        (ann as AnnotationFreeText).OpacityFill = (float)interior;
                    }

                }
                if (op != null && ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.Opacity))
                    ann.Opacity = (float)op;
            }
        }

        //paint all set Line styles as ann into all target anns' line style
        void LineStyle(List<AnnotationMarkup> markups, List<AnnotationMarkup> shouldConvertInkAnnotation)
        {
            var lineStyles = Revu.Application.GetLineStyles();
            LineStyleItem2 lineStyle = null;

            foreach (AnnotationMarkup ann in markups)
            {
                // Styles are compared as matched items by reference. Any source whose matched item
                // differs cancels the copy for all targets.
                var item = lineStyles.MatchStyleItem2(ann);
                if (lineStyle == null)
                    lineStyle = item;
                else if (lineStyle != item)
                {
                    lineStyle = null;
                    break;
                }
            }

            if (lineStyle != null)
            {
                foreach (var ann in shouldConvertInkAnnotation)
                {
                    if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineStyle))
                    {
                        if (lineStyle.LineStyle is LineStyleBuiltIn)
                        {
                            // A built-in style is applied when it has a pattern, or when the
                            // target supports patternable lines. Otherwise a target that cannot
                            // take patterns is left unchanged.
                            if ((lineStyle.LineStyle as LineStyleBuiltIn).Pattern != null || (ann.SupportedProperties & AnnotationPropertyEnu.PatternableLine) == AnnotationPropertyEnu.PatternableLine)  //only anns whose linestyle (dash pattern of lines along the border)can be set to a custom style shouls have it set, e.g.: AnnotationCircle(hasn't) if the selected style is a custum, e.g.: dot-dash( --- --- --- ...)
                                ann.SetLineStyle(lineStyle.LineStyle);
                        }
                        else if (lineStyle.LineStyle is LineStyleCustom && (ann.SupportedProperties & AnnotationPropertyEnu.BuiltInLine) != AnnotationPropertyEnu.BuiltInLine)
                        {
                            //don't do it
                        }
                        else
                            ann.SetLineStyle(lineStyle.LineStyle);    //paint whatever the linestyle(custom or builtin) on anns2
                    }
                }
            }
        }

        void HatchPattern(List<AnnotationMarkup> markups, List<AnnotationMarkup> shouldConvertInkAnnotation, BBColor? interiorColor)
        {
            var convert = this.ShouldConvertInkAnnotation(markups, shouldConvertInkAnnotation);
            var hatches = Revu.Application.GetHatches();
            HatchPattern hatch = null;
            float? scale = null;
            // allCanDoHatch starts true only for convertible pairs. A single source with no hatch
            // then clears the target's hatch instead of leaving it.
            bool notUniform = false, allCanDoHatch = convert;
            foreach (var ann in markups)   //first pass
            {
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.HatchPattern) && ann is AnnotationShapeBase)
                {
                    AnnotationShapeBase ar = ann as AnnotationShapeBase;
                    if (ar.SupportsHatchPatterns)
                    {
                        HatchPattern thishatch = null;
                        float? thisscale = null;
                        // An empty HatchName leaves thishatch null. A name not found in the
                        // application hatch sets counts the same as no hatch.
                        if (!string.IsNullOrEmpty(ar.HatchName))
                        {
                            thisscale = ar.HatchScale;
                            bool found = false;
                            foreach (HatchSet pgData in hatches)
                            {
                                foreach (HatchPattern hp in pgData)
                                {
                                    if (hp.Name == ar.HatchName)
                                    {
                                        found = true;
                                        thishatch = hp;
                                        break;
                                    }
                                }
                                if (found)
                                    break;
                            }
                        }
                        if (!notUniform)
                        {
                            // A source without a hatch scale does not break uniformity. A later
                            // source's scale replaces the null. Once scales are found to differ,
                            // the scale latch stays off.
                            if (scale == null)
                                scale = thisscale;
                            else if (thisscale != null && !BBMath.Equals((float)scale, (float)thisscale))
                            {
                                notUniform = true;
                                scale = null;
                            }
                        }
                        if (hatch == null)
                            hatch = thishatch;
                        else if (hatch != thishatch)
                        {
                            allCanDoHatch = false;
                            hatch = null;
                            break;
                        }
                    }
                }
            }

            if (hatch != null || allCanDoHatch)
            {
                foreach (var ann in shouldConvertInkAnnotation)   //second pass
                {
                    if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.HatchPattern) && ann is AnnotationShapeBase)
                    {
                        AnnotationShapeBase ar = ann as AnnotationShapeBase;
                        if (ar.SupportsHatchPatterns)
                        {
                            if (hatch == null)
                                ar.ClearHatchPattern();
                            else
                            {
                                ar.SetHatchPattern(hatch);
                                // The scale is applied only when all sources agreed, and the color
                                // only when PushPenColor produced one. Otherwise the target keeps
                                // its own scale or color.
                                if (!notUniform && scale != null)
                                    ar.HatchScale = (float)scale;
                                if (interiorColor.HasValue)
                                    ar.HatchColor = interiorColor.Value;
                            }
                        }
                    }
                }
            }
        }

        //paint all set Line endstyle(--<, => etc) as ann into all target anns' line start endstyle
        void LineEnd1(List<AnnotationMarkup> markup, List<AnnotationMarkup> shouldConvertInkAnnotation)
        {
            Annotation.LineEndEnum? le = null;
            float? scale = null;
            bool notUniform = false;

            foreach (var ann in markup)                //for the source ann
            {
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineEnd))
                {
                    // A source with the LineEnd flag that is neither a line nor a polyline votes
                    // for None with no scale. Its vote still takes part in the agreement test.
                    var endType = Annotation.LineEndEnum.None;     //the line end style
                    float? spacing = null;           //the scale property of the linend style(the line end style NONE won't have it property, so its scale preoperty would be null
                    if (ann is AnnotationLine)
                    {
                        endType = (ann as AnnotationLine).StartLine;
                        spacing = (ann as AnnotationLine).StartLineScale;
                    }
                    else if (ann is AnnotationPolyline)
                    {
                        endType = (ann as AnnotationPolyline).StartLine;
                        spacing = (ann as AnnotationPolyline).StartLineScale;
                    }

                    // A null scale is overwritten by the next non-null one, and only a real
                    // mismatch latches notUniform. For example, scales null, 2, 2 give 2, while 2,
                    // 3 give none.
                    if (!notUniform)
                    {
                        if (scale == null)
                            scale = spacing;
                        else if (spacing != null && !BBMath.Equals((float)scale, (float)spacing))
                        {
                            notUniform = true;
                            scale = null;
                        }
                    }

                    if (le == null)
                        le = endType;             //if the maked has only one startend type, then set le as this end type
                    else if (le != endType)
                    {
                        le = null;
                        break;
                    }
                }
            }

            if (le != null)
            {
                foreach (var ann in shouldConvertInkAnnotation)     //for the target ann, set its startlineend type and startlinend scales to those set from the source anns
                {
                    if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineEnd))
                    {
                        if (ann is AnnotationLine)
                            (ann as AnnotationLine).StartLine = (Annotation.LineEndEnum)le;
                        else if (ann is AnnotationPolyline)
                            (ann as AnnotationPolyline).StartLine = (Annotation.LineEndEnum)le;
                        if (!notUniform && scale != null)
                        {
                            if (ann is AnnotationLine)
                                (ann as AnnotationLine).StartLineScale = (float)scale;
                            else if (ann is AnnotationPolyline)
                                (ann as AnnotationPolyline).StartLineScale = (float)scale;
                        }
                    }
                }
            }
        }

        void LineEnd2(List<AnnotationMarkup> anns, List<AnnotationMarkup> anns2)
        {
            Annotation.LineEndEnum? le = null;
            float? scale = null;
            bool notUniform = false;

            foreach (var ann in anns)
            {
                // End styles are gathered from markups with the RTLineEnd flag, not the LineEnd
                // flag used for start styles. Free text takes part here through its LineEnd
                // property.
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTLineEnd))
                {
                    var type = Annotation.LineEndEnum.None;
                    float? thisscale = null;
                    if (ann is AnnotationLine)
                    {
                        type = (ann as AnnotationLine).EndLine;
                        thisscale = (ann as AnnotationLine).EndLineScale;
                    }
                    else if (ann is AnnotationPolyline)
                    {
                        type = (ann as AnnotationPolyline).EndLine;
                        thisscale = (ann as AnnotationPolyline).EndLineScale;
                    }
                    else if (ann is AnnotationFreeText)
                    {
                        type = (ann as AnnotationFreeText).LineEnd;
                        thisscale = (ann as AnnotationFreeText).LineEndScale;
                    }

                    if (!notUniform)
                    {
                        if (scale == null)
                            scale = thisscale;
                        else if (thisscale != null && !BBMath.Equals((float)scale, (float)thisscale))
                        {
                            notUniform = true;
                            scale = null;
                        }
                    }

                    if (le == null)
                        le = type;
                    else if (le != type)
                    {
                        le = null;
                        break;
                    }
                }
            }
            if (le != null)
            {
                foreach (var ann in anns2)
                {
                    if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTLineEnd))
                    {
                        if (ann is AnnotationLine)
                            (ann as AnnotationLine).EndLine = (Annotation.LineEndEnum)le;
                        else if (ann is AnnotationPolyline)
                            (ann as AnnotationPolyline).EndLine = (Annotation.LineEndEnum)le;
                        else if (ann is AnnotationFreeText)
                            (ann as AnnotationFreeText).LineEnd = (Annotation.LineEndEnum)le;
                        if (!notUniform && scale != null)
                        {
                            if (ann is AnnotationLine)
                                (ann as AnnotationLine).EndLineScale = (float)scale;
                            else if (ann is AnnotationPolyline)
                                (ann as AnnotationPolyline).EndLineScale = (float)scale;
                            else if (ann is AnnotationFreeText)
                                (ann as AnnotationFreeText).LineEndScale = (float)scale;
                        }
                    }
                }
            }
        }

        void FontAndFreeText(List<AnnotationMarkup> anns, List<AnnotationMarkup> anns2)
        {
            bool familyEntered = false, styleEntered = false, fontsizeEntered = false, autosizeEntered = false, justifyEntered = false, vjustifyEntered = false, marginEntered = false, lineheightEntered = false;
            bool underlineEntered = false, strikethroughEntered = false;
            FontFamilyItem family = null;
            Standard14.FontStyleEnu? style = null;
            float? fontsize = null;
            bool? entireraun = null;
            Annotation.JustificationEnu? justify = null;
            PDFRichText.VJustificationEnu? vjustify = null;
            float? margin = null;
            bool? underline = null, strikethrough = null;
            float? lineheight = null;
            foreach (var ann in anns)
            {
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTFont))
                {
                    // Once the family has disagreed, later sources skip both the family and the
                    // style reads. A style difference appearing after that point is never seen.
                    if (!familyEntered || family != null)
                    {
                        var fnt = ((AnnotationMarkup)ann).RichText.GetDefaultFontItem(false);
                        FontFamilyItem ffi = null;
                        // A missing font yields a null family. Once entered, null then blocks
                        // applying any font, just as a disagreement does.
                        if (!(fnt is MissingFontItem))
                            ffi = Revu.Application.AnnotationPropertyManager.FindFamily(fnt);
                        if (!familyEntered)
                        {
                            family = ffi;
                            familyEntered = true;
                        }
                        else if (ffi != family)
                            family = null;

                        var style2 = (ann).RichText.DefaultFontStyle;
                        if (!styleEntered)
                        {
                            style = style2;
                            styleEntered = true;
                        }
                        else if (style != null && style != style2)
                            style = null;
                    }

                    if (!underlineEntered || underline != null)
                    {
                        var underline2 = (ann).RichText.DefaultUnderline;
                        if (!underlineEntered)
                        {
                            underline = underline2;
                            underlineEntered = true;
                        }
                        else if (underline != null && underline != underline2)
                            underline = null;
                    }

                    if (!strikethroughEntered || strikethrough != null)
                    {
                        var strikethrough2 = (ann).RichText.DefaultStrikeThrough;
                        if (!strikethroughEntered)
                        {
                            strikethrough = strikethrough2;
                            strikethroughEntered = true;
                        }
                        else if (strikethrough != null && strikethrough != strikethrough2)
                            strikethrough = null;
                    }
                }

                bool hasAutosize = false;

                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.AutoSize))
                {
                    AnnotationFreeText annft = ann as AnnotationFreeText;
                    hasAutosize = annft.Autosize;
                }

                // An autosized source forces fontsize to null for good, because fontsizeEntered is
                // set with it, and no size is painted. Autosize voting begins with true.
                if (hasAutosize)
                {
                    fontsizeEntered = true; //the font size is not painted from auto-sized text
                    fontsize = null;
                    if (!autosizeEntered)
                    {
                        autosizeEntered = true;
                        entireraun = true;
                    }
                    else if (entireraun != null && !(bool)entireraun)
                        entireraun = null;
                }
                else if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTSize))
                {
                    if (!fontsizeEntered || fontsize != null)
                    {
                        var fontsize2 = ann.RichText.DefaultFontSize;
                        if (!fontsizeEntered)
                        {
                            fontsize = fontsize2;
                            fontsizeEntered = true;
                        }
                        else if (fontsize != null && fontsize != fontsize2)
                            fontsize = null;
                    }
                    // A sized, non-autosized source votes false. After an earlier true vote the
                    // result becomes undecided.
                    if (!autosizeEntered)
                    {
                        autosizeEntered = true;
                        entireraun = false;
                    }
                    else if (entireraun != null && (bool)entireraun)
                        entireraun = null;
                }

                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTJustify))
                {
                    if (!justifyEntered || justify != null)
                    {
                        var justify2 = ann.RichText.DefaultJustification;
                        if (!justifyEntered)
                        {
                            justify = justify2;
                            justifyEntered = true;
                        }
                        else if (justify != null && justify != justify2)
                            justify = null;
                    }
                }

                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RVJustify))
                {
                    if (!vjustifyEntered || vjustify != null)
                    {
                        var vjustify2 = ann.RichText.Body.VJustification;
                        if (!vjustifyEntered)
                        {
                            vjustify = vjustify2;
                            vjustifyEntered = true;
                        }
                        else if (vjustify != null && vjustify != vjustify2)
                            vjustify = null;
                    }
                }

                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTMargin))
                {
                    if (!marginEntered || margin != null)
                    {
                        float? margin2 = null;
                        if (ann.RichText.DefaultMarginSet)
                            margin2 = ann.RichText.DefaultMargin;
                        // A first source with no explicit margin leaves margin null. Because
                        // marginEntered is then set, no later source can supply one.
                        if (!marginEntered)
                        {
                            margin = margin2;
                            marginEntered = true;
                        }
                        else if (margin != null && margin2 != null && !BBMath.Equals((float)margin, (float)margin2))
                            margin = null;
                        else if (margin != null && margin2 == null)
                            margin = null;
                    }
                }

                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTLineSpacing))
                {
                    if (!lineheightEntered || lineheight != null)
                    {
                        float lineheight2;
                        lineheight2 = ann.RichText.DefaultLineHeight;

                        if (!lineheightEntered)
                        {
                            lineheight = lineheight2;
                            lineheightEntered = true;
                        }
                        else if (lineheight != null && !BBMath.Equals((float)lineheight, lineheight2))
                            lineheight = null;
                    }
                }
            }

            #region  key part 

            AFontItem standardFontItem = null;

            // Font and style are applied only together, by looking up the italic and bold face in
            // the agreed family. If either is unknown, the face is left alone.
            if (family != null && style != null)
                standardFontItem = family.Lookup(((Standard14.FontStyleEnu)style).HasFlag(Standard14.FontStyleEnu.Italic), ((Standard14.FontStyleEnu)style).HasFlag(Standard14.FontStyleEnu.Bold));


            foreach (var ann in anns2)
            {
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTFont))
                {
                    if (standardFontItem != null)
                    {
                        ann.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Style, style);
                        ann.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontItem, standardFontItem);
                    }
                    if (underline != null)
                        ann.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Underline, underline);
                    if (strikethrough != null)
                        ann.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Strikethrough, strikethrough);
                }
                // The autosize vote is written only to free-text markups carrying the AutoSize
                // flag. That cast relies on the flag appearing only on AnnotationFreeText.
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.AutoSize) && entireraun != null)
                {
                    var dAnn = ann as AnnotationFreeText;
                    dAnn.Autosize = (bool)entireraun;
                }
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTSize) && fontsize != null)
                    ann.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, (float)fontsize);
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTJustify) && justify != null)
                    ann.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, (Annotation.JustificationEnu)justify);
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RVJustify) && vjustify != null)
                    ann.RichText.Body.VJustification = (PDFRichText.VJustificationEnu)vjustify;
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTMargin) && margin != null)
                    ann.RichText.Body.Margin = (float)margin;
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.RTLineSpacing) && lineheight != null)
                    ann.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.LineHeight, (float)lineheight);
            }
            #endregion
        }

        void Markup(List<AnnotationMarkup> anns, List<AnnotationMarkup> anns2)
        {
            bool? mm = null;
            foreach (var ann in anns)
            {
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.BlendMode))
                {
                    // A source with the BlendMode flag but none of the three checked types votes
                    // for normal blending.
                    var m = false;
                    if (ann is AnnotationShapeBase)
                        m = (ann as AnnotationShapeBase).BlendMode == BlendModeEnum.Multiply;
                    else if (ann is AnnotationLine)
                        m = (ann as AnnotationLine).BlendMode == BlendModeEnum.Multiply;
                    else if (ann is AnnotationInk)
                        m = (ann as AnnotationInk).BlendMode == BlendModeEnum.Multiply;
                    if (mm == null)
                        mm = m;
                    else if (mm != m)
                    {
                        mm = null;
                        break;
                    }
                }
            }

            // Multiply is mapped back to the enum as Multiply or Normal. Any other blend mode on a
            // target is replaced by one of these two.
            if (mm != null)
            {
                foreach (var ann in anns2)
                    if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.BlendMode))
                    {
                        if (ann is AnnotationShapeBase)
                            (ann as AnnotationShapeBase).BlendMode = (bool)mm ? BlendModeEnum.Multiply : BlendModeEnum.Normal;
                        else if (ann is AnnotationLine)
                            (ann as AnnotationLine).BlendMode = (bool)mm ? BlendModeEnum.Multiply : BlendModeEnum.Normal;
                        else if (ann is AnnotationInk)
                            (ann as AnnotationInk).BlendMode = (bool)mm ? BlendModeEnum.Multiply : BlendModeEnum.Normal;
                    }
            }
        }

        void Measurement(List<AnnotationMarkup> markups, List<AnnotationMarkup> shouldConvertInkAnnotation)
        {
            bool? caption = null;
            bool? captionEx = null;
            bool? centroid = null;
            MeasureCountStyleEnum? style = null;
            float? scale = null;
            bool ca = false;
            bool cae = false;
            bool ce = false;
            bool cs = false;
            bool s = false;

            foreach (var ann in markups)
            {
                AnnotationMeasureArea maArea = ann as AnnotationMeasureArea;    //temporary dynamization of the ann

                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.MeasureCaption))
                {
                    bool? thisCaption = null;
                    if (ann is AnnotationLine) thisCaption = (ann as AnnotationLine).Caption;
                    if (ann is AnnotationMeasurePerimeter) thisCaption = (ann as AnnotationMeasurePerimeter).Caption;
                    if (ann is AnnotationMeasureAngle) thisCaption = (ann as AnnotationMeasureAngle).Caption;
                    // The checks are independent ifs, so for a markup matching several types the
                    // last matching type's Caption wins.
                    if (maArea != null) thisCaption = maArea.Caption;
                    if (ann is AnnotationMeasureRadius) thisCaption = (ann as AnnotationMeasureRadius).Caption;
                    if (ann is AnnotationMeasureDiameter) thisCaption = (ann as AnnotationMeasureDiameter).Caption;
                    // The ca, cae, ce, s and cs flags latch once sources disagree, so later
                    // sources cannot bring agreement back. For example, captions on, off, on give
                    // no caption copy.
                    if (thisCaption != null && !ca)
                    {
                        if (caption == null)
                            caption = thisCaption;
                        else if (caption != thisCaption)
                        {
                            ca = true;
                            caption = null;
                        }
                    }
                }

                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.MeasureCaptionExType))
                {
                    bool? thisCaptionEx = null;
                    if (maArea != null) thisCaptionEx = maArea.CaptionEx;
                    if (ann is AnnotationMeasureRadius) thisCaptionEx = (ann as AnnotationMeasureRadius).CaptionEx;
                    if (ann is AnnotationMeasureDiameter) thisCaptionEx = (ann as AnnotationMeasureDiameter).CaptionEx;
                    if (thisCaptionEx != null && !cae)
                    {
                        if (captionEx == null)
                            captionEx = thisCaptionEx;
                        else if (captionEx != thisCaptionEx)
                        {
                            cae = true;
                            captionEx = null;
                        }
                    }
                }

                AnnotationMeasureCount mCount = ann as AnnotationMeasureCount;    //temporary dynamization of the ann
                if (mCount != null)
                {
                    var thisStyle = mCount.CountStyle;
                    var thisScale = mCount.Scale;

                    if (!s)
                    {
                        if (style == null)
                            style = thisStyle;
                        else if (style != thisStyle)
                        {
                            s = true;
                            style = null;
                        }
                    }

                    if (!cs)
                    {
                        if (scale == null)
                            scale = thisScale;
                        else if (!BBMath.Equals((float)scale, thisScale))
                        {
                            cs = true;
                            scale = null;
                        }
                    }
                }

                if (maArea != null)
                {
                    var thisCentroid = maArea.ShowCentroid;
                    if (!ce)
                    {
                        if (centroid == null)
                            centroid = thisCentroid;
                        else if (centroid != thisCentroid)
                        {
                            ce = true;
                            centroid = null;
                        }
                    }
                }
            }

            foreach (var ann in shouldConvertInkAnnotation)
            {
                AnnotationMeasureArea measureAreaAnn = ann as AnnotationMeasureArea;     //temporary dynamization of the ann

                if (caption != null && !ca && ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.MeasureCaption))
                {
                    if (ann is AnnotationLine) (ann as AnnotationLine).Caption = (bool)caption;
                    if (ann is AnnotationMeasurePerimeter) (ann as AnnotationMeasurePerimeter).Caption = (bool)caption;
                    if (ann is AnnotationMeasureAngle) (ann as AnnotationMeasureAngle).Caption = (bool)caption;
                    if (measureAreaAnn != null) measureAreaAnn.Caption = (bool)caption;
                    if (ann is AnnotationMeasureRadius) (ann as AnnotationMeasureRadius).Caption = (bool)caption;
                    if (ann is AnnotationMeasureDiameter) (ann as AnnotationMeasureDiameter).Caption = (bool)caption;
                }

                if (captionEx != null && !cae && ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.MeasureCaptionExType))
                {
                    if (measureAreaAnn != null) measureAreaAnn.CaptionEx = (bool)captionEx;
                    if (ann is AnnotationMeasureRadius) (ann as AnnotationMeasureRadius).CaptionEx = (bool)captionEx;
                    if (ann is AnnotationMeasureDiameter) (ann as AnnotationMeasureDiameter).CaptionEx = (bool)captionEx;
                }

                // The centroid is written only to measure-area targets, with no
                // SupportedProperties check.
                if (centroid != null && !ce)
                {
                    if (measureAreaAnn != null) measureAreaAnn.ShowCentroid = (bool)centroid;
                }

                AnnotationMeasureCount mCount = ann as AnnotationMeasureCount;
                if (mCount != null)
                {
                    if (style != null && !s)
                        mCount.CountStyle = (MeasureCountStyleEnum)style;
                    if (scale != null && !cs)
                        mCount.Scale = (float)scale;
                }
            }
        }

        void Shape(List<AnnotationMarkup> anns, List<AnnotationMarkup> anns2)
        {
            AnnotationFreeText.FreeTextShapeEnu? s = null;
            foreach (var ann in anns)
            {
                // The FreeTextShape flag is assumed to mark only free-text markups, because the
                // cast result is read without a null check.
                if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.FreeTextShape))
                {
                    var s2 = (ann as AnnotationFreeText).Shape;
                    if (s == null)
                    {
                        s = s2;
                    }
                    else if (s != s2)
                    {
                        s = null;
                        break;
                    }
                }
            }
            if (s != null)
            {
                foreach (var ann in anns2)
                {
                    if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.FreeTextShape))
                        (ann as AnnotationFreeText).Shape = (AnnotationFreeText.FreeTextShapeEnu)s;
                }
            }
        }

        #endregion

        #region Hit Testing

        /// <summary>
        /// This function handles getting the annotation that the user is ABOUT to selected
        /// while the format painter is currently in progress.
        /// </summary>
        /// <param name="pDocumentCanvas"></param>
        /// <param name="pMousePosition"></param>
        private AnnotationMarkup GetSelectedAnnotFromDocument(DocumentCanvas pDocumentCanvas, BBPointF pMousePosition)
        {
            DocumentContext lDocumentContext = pDocumentCanvas.DocumentContext;
            Page lPage = lDocumentContext.ActivePage;
            if (lPage != null)
            {
                int lNumberOfSelections = lPage.Annotations.Count;
                // The list is walked from the end, so when markups overlap, the one later in the
                // page list is picked.
                for (int counter = (lNumberOfSelections - 1); counter >= 0; counter--)
                {
                    Annotation lAnnotation = lPage.Annotations[counter];
                    AnnotationMarkup lAnnon = lAnnotation as AnnotationMarkup;

                    if (lAnnon != null && !lAnnon.Locked && !lAnnon.ReadOnly && !lAnnon.Hidden && !lAnnon.NoView)
                    {
                        // Filtered markups can still be hit while the dim fraction is above zero,
                        // which keeps dimmed markups paintable. With a zero fraction they are
                        // skipped.
                        if (!lAnnon.Filtered || DradeZa.APreferences.Keg.MarkupDimFraction > 0)
                        {

                            BBRectangleF lWorldBounds = lAnnon.GetRect(lDocumentContext.Rotation,
                                                                       lDocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleX,
                                                                       Mirilix.Framework.Redline.BaseScaleX);
                            // The cheap bounds test runs before the precise hit tester. Both use
                            // the canvas rotation and the scale times BaseScaleX.
                            if ((lWorldBounds.Contains(pMousePosition)) && (lAnnon.GetHitTester(lDocumentContext.Rotation, lDocumentContext.Scale * Mirilix.Framework.Redline.BaseScaleX, Mirilix.Framework.Redline.BaseScaleX).HitTest(pMousePosition)))
                            {
                                // A hit on a grouped child returns its parent, so the whole group
                                // is treated as one target, matching how Draw expands groups.
                                if (lAnnon.IsGroupedChild)
                                    lAnnon = lAnnon.GroupParent as AnnotationMarkup;
                                return lAnnon;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true when the markup is a polygon or a free-text markup whose Cloud9Friend is
        /// set. If any source matches this, Draw paints in two passes instead of one.
        /// </summary>
        static bool ShouldNotButtonConvertInkAnnotation(AnnotationMarkup a) =>
                    (a is AnnotationPolygon && (a as AnnotationPolygon)?.Cloud9Friend != null) || (a is AnnotationFreeText && (a as AnnotationFreeText)?.Cloud9Friend != null);

        /// <summary>
        /// Applies the same test to the targets. If either side matches, the split painting in Draw
        /// is used.
        /// </summary>
        static bool ShouldButtonConvertInkAnnotation(AnnotationMarkup a) =>
            (a is AnnotationPolygon && (a as AnnotationPolygon)?.Cloud9Friend != null) || (a is AnnotationFreeText && (a as AnnotationFreeText)?.Cloud9Friend != null);

        static bool IsNotPolygonSource(AnnotationMarkup a) => !(a is AnnotationPolygon);

        static bool IsNotPolygonTarget(AnnotationMarkup a) => !(a is AnnotationPolygon);

        static bool IsNotFreeTextSource(AnnotationMarkup a) => !(a is AnnotationFreeText);

        static bool IsNotFreeTextTarget(AnnotationMarkup a) => !(a is AnnotationFreeText);

        static bool HasSessionColor(AnnotationMarkup a) => a.HasSessionStateHistoryColor;
        #endregion
    }
}
