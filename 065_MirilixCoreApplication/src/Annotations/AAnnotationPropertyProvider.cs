using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Math = System.Math;

namespace Mirilix.Core.Application.Annotations
{
    /// <summary>
    /// Provides abstract interface for managing the properties of supported annotations.  Derived classes are used to provide underlying
    /// toolbar and panel views a common interface for viewing and managing annotation properties.  By using an AAnnotationPropertyProvider 
    /// derived class a view (toolbar, property panel, context menu, etc.) can be isolated from the underlying document data. 
    /// 
    /// Examples:
    /// Set the color of a property:
    ///     
    ///     AppController controller = AppController.Current;  
    ///     DocumentView view = controller.ActiveDocumentView;  
    ///     DocumentViewController viewCtrl = controller.ActiveDocumentViewController;
    ///     AnnotationPropertyProvider annCtrl = new AnnotationPropertyProvider(viewCtrl);
    ///                    
    ///     annCtrl.Color = BBColor.AliceBlue;  // Set the color of annotation under the cursor.
    /// 
    /// Add an "autohide" tooltip menu to an annotation.  Append autohide menu detail to current "Properties" for a text annotation:
    /// 
    ///     AppController controller = AppController.Current;  
    ///     DocumentView view = controller.ActiveDocumentView;  
    ///     DocumentViewController viewCtrl = controller.ActiveDocumentViewController;
    ///     AnnotationPropertyProvider annCtrl = new AnnotationPropertyProvider(viewCtrl);
    ///      
    ///     Annotation ann = displayList.HitAnnotation(view.LastRenderedInfo.Position.Pr2Vp(), view.PageLayout.Cropped, true, AnnotationTypeEnu.Text); 
    ///     if(ann == null)
    ///         return; // No text annotation in view...
    ///     AnnotationToolTip tooltip = new AnnotationToolTip();
    ///     tooltip.HTML = "<p style='margin-left: .25in'><TT>Title:</TT>&nbsp;[Text]</p>\n<p style='margin-left: .5in'><TT>Contents:</TT>&#160;[Contents]</p>\n";
    ///     ann.Templates.ToolTip = tooltip;
    ///     view.Rebuild();
    ///     viewCtrl.Refresh();
    ///     
    /// </summary>
    public abstract class AAnnotationPropertyProvider : IAnnotationPropertyProvider
    {
        #region Fields

        /// <summary>
        /// Batch manager shared by every member that changes annotations; each Begin call here is
        /// paired with an End on the same document so a multi-annotation change is grouped under
        /// one transaction name. It is assigned once in the constructor.
        /// </summary>
        protected IBatchAnnotationManager m_oBatchAnnotationManager;

        #endregion

        #region Abstract properties

        /// <summary>
        /// Called by UpdateAnnotation after each annotation is rebuilt when refresh is requested,
        /// and directly by the Comments, CountStyle, CountScale and InvertCloud setters after their
        /// edits.
        /// </summary>
        public abstract void DoViewRefresh();

        /// <summary>
        /// Gets the correct font style based on a boolean value of that font style.
        /// </summary>
        /// <param name="pValue">Value</param>
        /// <param name="pProperty">Property</param>
        /// <returns></returns>
        public abstract Standard14.FontStyleEnu GetFontStyle(object pValue, AnnotationPropertyEnu pProperty);

        /// <summary>
        /// Get the transaction text for annotation updates.
        /// </summary>
        /// <returns>Transaction text.</returns>
        protected abstract string GetUpdateAnnotationTransactionText();

        /// <summary>
        /// Updates the rich text properties.
        /// </summary>
        /// <param name="pRefresh">If set to <c>true</c> allow refresh.</param>
        /// <param name="pStyleEnu">Style enu.</param>
        /// <param name="pStyle">Style.</param>
        public abstract void UpdateAnnotationRichText(bool pRefresh, PDFRichText.RichTextStyleSetEnu pStyleEnu, object pStyle);

        /// <summary>
        /// Receives the font color, font size, alignment, bold, italic, underline and strikethrough
        /// changes from their property setters instead of UpdateAnnotation, so the derived class
        /// decides how text being edited is restyled.
        /// </summary>
        public abstract void UpdateTextEditingAnnotation(bool pRefresh, AnnotationPropertyEnu pPropety, object pValue);

        /// <summary>
        /// Sets the line style of the annotation.
        /// </summary>
        /// <param name="pValue">Value.</param>
        /// <param name="pAnnotation">Annotation.</param>
        protected abstract void SetLineStyle(object pValue, Annotation pAnnotation);

        /// <summary>
        /// Gets the start of the text selection.
        /// </summary>
        /// <value>The text selection start.</value>
        protected abstract int GetTextSelectionStart();

        /// <summary>
        /// Gets the end of the text selection.
        /// </summary>
        /// <value>The text selection end.</value>
        protected abstract int GetTextSelectionEnd(AnnotationMarkup pAnnMarkup);

        /// <summary>
        /// List of currently selected Annotations
        /// </summary>
        /// <value>The active annotations.</value>
        public abstract List<Annotation> ActiveAnnotations { get; }

        /// <summary>
        /// Annotation that this AAnnotationPropertyProvider currently provides/manages properties for.
        /// </summary>
        /// <value>Document annotation or null if none are available.</value> 
        public abstract Annotation ActiveAnnotation { get; }

        /// <summary>
        /// Line style used to draw the annotation border.
        /// </summary>
        /// <value>ALineStyle</value>
        public abstract ALineStyle LineStyle { get; set; }

        /// <summary>
        /// Updates the layout location x.
        /// </summary>
        /// <param name="pAnnotation">Annotation.</param>
        /// <param name="pProperty">Property.</param>
        /// <param name="pValue">Value.</param>
        protected abstract void UpdateLayoutLocationX(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);

        /// <summary>
        /// Updates the layout location y.
        /// </summary>
        /// <param name="pAnnotation">Annotation.</param>
        /// <param name="pProperty">Property.</param>
        /// <param name="pValue">Value.</param>
        protected abstract void UpdateLayoutLocationY(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);

        /// <summary>
        /// Updates the width of the layout size.
        /// </summary>
        /// <param name="pAnnotation">Annotation.</param>
        /// <param name="pProperty">Property.</param>
        /// <param name="pValue">Value.</param>
        protected abstract void UpdateLayoutSizeWidth(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);

        /// <summary>
        /// Updates the height of the layout size.
        /// </summary>
        /// <param name="pAnnotation">Annotation.</param>
        /// <param name="pProperty">Property.</param>
        /// <param name="pValue">Value.</param>
        protected abstract void UpdateLayoutSizeHeight(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);

        /// <summary>
        /// Updates the layout location x2.
        /// </summary>
        /// <param name="pAnnotation">Annotation.</param>
        /// <param name="pProperty">Property.</param>
        /// <param name="pValue">Value.</param>
        protected abstract void UpdateLayoutLocationX2(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);

        /// <summary>
        /// Updates the layout location y2.
        /// </summary>
        /// <param name="pAnnotation">Annotation.</param>
        /// <param name="pProperty">Property.</param>
        /// <param name="pValue">Value.</param>
        protected abstract void UpdateLayoutLocationY2(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);

        /// <summary>
        /// Updates the length of the line.
        /// </summary>
        /// <param name="pAnnotation">Annotation.</param>
        /// <param name="pProperty">Property.</param>
        /// <param name="pValue">Value.</param>
        protected abstract void UpdateLineLength(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue);

        /// <summary>
        /// Property defining the pattern to use when hatch fills are enabled.
        /// </summary>
        /// <value>The hatch pattern.</value>
        public abstract HatchPattern HatchPattern { get; set; }

        /// <summary>
        /// Property defining the color to use when hatch fills are enabled.
        /// </summary>
        /// <value>The hatch color.</value>
        public abstract BBColor? HatchColor { get; set; }

        /// <summary>
        /// Property defining the scale to use when drawing hatch fills.
        /// </summary>
        /// <value>The hatch scale.</value>
        public abstract float? HatchScale { get; set; }

        /// <summary>
        /// Provides the Hyperlink border line style
        /// </summary>
        /// <value>ALineStyle</value>
        public abstract ALineStyle HyperlinkStyle { get; set; }

        /// <summary>
        /// Gets the active document context.
        /// </summary>
        /// <value>The active document context.</value>
        public abstract IDocumentContextCore ActiveDocumentContext { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mirilix.Core.Application.Annotations.AAnnotationPropertyProvider"/> class.
        /// </summary>
        /// <param name="pAnnotationManager">Annotation manager.</param>
        public AAnnotationPropertyProvider(IBatchAnnotationManager pAnnotationManager)
        {
            // The manager is stored without a null check; every member that opens a batch
            // dereferences it.
            m_oBatchAnnotationManager = pAnnotationManager;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Core update path: the gates below test only ActiveAnnotation, and their outcome decides
        /// for the whole selection. When they pass, a batch named by
        /// GetUpdateAnnotationTransactionText is opened on ActiveAnnotation's document and every
        /// non-null entry of ActiveAnnotations is edited with pUpdater. For example, with three
        /// selected rectangles and pRefresh true, pUpdater runs three times, each followed by
        /// Rebuild and DoViewRefresh, inside one batch.
        /// </summary>
        public virtual void UpdateAnnotation(bool pRefresh, AnnotationPropertyEnu pProperty, object pValue, Action<Annotation, AnnotationPropertyEnu, object> pUpdater)
        {
            // With no active annotation nothing happens and no batch is opened.
            if (ActiveAnnotation == null)
                return;

            // Non-editable or read-only active annotations make the whole call a silent no-op.
            if (ActiveAnnotation.Editable && !ActiveAnnotation.ReadOnly)
            {
                // A locked annotation rejects every property except AnnotationLocked, which is
                // what lets the Lock setter unlock it again.
                if (ActiveAnnotation.Locked && (pProperty != AnnotationPropertyEnu.AnnotationLocked))
                    return;
                // The document's comment permission is checked once, on the active annotation's
                // document.
                if (!ActiveAnnotation.Document.DocSecurityFlags.CanComment)
                    return;

                // Begin is outside the try block, so End in the finally only runs once Begin has
                // returned.
                string transactionName = GetUpdateAnnotationTransactionText();
                m_oBatchAnnotationManager.Begin(ActiveAnnotation.Document, transactionName);

                try
                {
                    // Only ActiveAnnotation passed the editability and lock checks above; the
                    // other selected entries are updated without their own checks.
                    foreach (Annotation ann in ActiveAnnotations)
                    {
                        if (ann != null)
                        {
                            // Edit is called before the updater changes the annotation and Rebuild
                            // after it, so the rebuilt appearance reflects the new value.
                            ann.Edit();
                            pUpdater(ann, pProperty, pValue);
                            ann.Rebuild();

                            // Refresh happens per annotation, not once per batch, so N selected
                            // annotations give N refreshes.
                            if (pRefresh)
                                DoViewRefresh();
                        }
                    }
                }
                finally
                {
                    // Ending in finally keeps the batch closed even when the updater throws, for
                    // example on an invalid cast of pValue.
                    m_oBatchAnnotationManager.End(ActiveAnnotation.Document);
                }
            }
        }

        /// <summary>
        /// Sets a measurement bitmask on one annotation inside its own batch; nothing happens if
        /// the annotation is null or already holds exactly this mask. Unlike UpdateAnnotation, no
        /// editability, lock or permission check is made, and the batch is opened on
        /// ActiveAnnotation's document rather than on pAnnotation's.
        /// </summary>
        public void ApplyMeasurementTypes(AnnotationMarkup pAnnotation, uint pMeasurementTypes)
        {
            if (pAnnotation == null || pAnnotation.MeasurementTypes == pMeasurementTypes)
                return;

            try
            {
                m_oBatchAnnotationManager.Begin(ActiveAnnotation.Document, GetUpdateAnnotationTransactionText());

                pAnnotation.Edit();
                pAnnotation.MeasurementTypes = pMeasurementTypes;

                // If the capability is present, then changing the Measurement Types automatically turns on the slope measurement
                if (pAnnotation.SupportsSlope)
                {
                    // If the mask includes the Distance or X bit, the Slope bit is added. Because
                    // the early-return check compares the stored mask with the argument before
                    // this step, a later call with the same Distance-only mask differs from the
                    // stored Distance|Slope value and is reapplied.
                    if ((pMeasurementTypes & (uint) MeasurementTypeEnum.Distance) != 0 ||
                        (pMeasurementTypes & (uint) MeasurementTypeEnum.X) != 0)
                    {
                        pAnnotation.MeasurementTypes |= (uint) MeasurementTypeEnum.Slope;
                    }
                }

                // Measurement text is reformatted before Rebuild so the rebuilt appearance shows
                // the new measurement set.
                pAnnotation.ReformatMeasure(false);
                pAnnotation.Rebuild();
            }
            finally
            {
                // The batch is closed in finally so an exception in Edit, ReformatMeasure or
                // Rebuild does not leave it open.
                m_oBatchAnnotationManager.End(ActiveAnnotation.Document);
            }
        }

        /// <summary>
        /// Updates the annotation.
        /// </summary>
        /// <param name="pRefresh">If set, force document data update</param>
        /// <param name="pProperty">Annotation property to set.</param>
        /// <param name="pValue">Property value.</param>
        public void UpdateAnnotation(bool pRefresh, AnnotationPropertyEnu pProperty, object pValue)
        {
            // Convenience overload that runs the full gated batch update with UpdateAnnotationData
            // as the per-annotation updater.
            this.UpdateAnnotation(pRefresh, pProperty, pValue, UpdateAnnotationData);
        }

        /// <summary>
        /// Default updater: applies one AnnotationPropertyEnu value to one annotation, then
        /// rebuilds it. Values read with Convert.ToSingle or Convert.ToBoolean accept any
        /// convertible box, but direct casts such as (BBColor), (float) or (bool) need exactly that
        /// boxed type; a boxed double 2.0 in a (float) case throws InvalidCastException. Properties
        /// without a case only cause the Edit and Rebuild calls around the switch.
        /// </summary>
        protected virtual void UpdateAnnotationData(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue)
        {
            // A null annotation returns before Edit, so nothing is rebuilt.
            if (pAnnotation == null)
                return;
			
            // When run from UpdateAnnotation, Edit has already been called once for this
            // annotation before this second call.
            pAnnotation.Edit();

            switch (pProperty)
            {
                // Free text stroke is stored as LineColor; every other type takes the value as its
                // main Color.
                case AnnotationPropertyEnu.AnnotationStroke:
                    if (pAnnotation is AnnotationFreeText)
                        (pAnnotation as AnnotationFreeText).LineColor = (BBColor)pValue;
                    else
                        pAnnotation.Color = (BBColor)pValue;
                    break;
                // Line annotations always take the fill; other types take it only when their
                // SupportedProperties include the InteriorColor flag, otherwise the value is
                // dropped.
                case AnnotationPropertyEnu.AnnotationFill:
                    if (pAnnotation is AnnotationLine)
                        (pAnnotation as AnnotationLine).InteriorColor = (BBColor)pValue;
                    else if ((pAnnotation.SupportedProperties & SupportedAnnotationPropertyEnu.InteriorColor) == SupportedAnnotationPropertyEnu.InteriorColor)
                        pAnnotation.InteriorColor = (BBColor)pValue;
                    break;
                // The value is a fraction from the OpacityFill setter, which divides a percentage
                // by 100, so 40 arrives as 0.4; shape annotations are checked before free text.
                case AnnotationPropertyEnu.AnnotationFillAlpha:
                    var opacity = Convert.ToSingle(pValue);
                    var shape = pAnnotation as AnnotationShapeBase;
                    if (shape != null)
                    {
                        shape.OpacityFill = opacity;
                    }
                    else
                    {
                        var freeText = pAnnotation as AnnotationFreeText;
                        if (freeText != null)
                            freeText.OpacityFill = opacity;
                    }
                    break;
                // Overall opacity applies only to markup annotations, again as a fraction.
                case AnnotationPropertyEnu.AnnotationAlpha:
                    AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
                    if (markup != null)
                        markup.Opacity = Convert.ToSingle(pValue);
                    break;
                // Visibility is stored as border width: the Visible setter sends 0 to hide and 1
                // to show, and LineWidth sends its width through this same case.
                case AnnotationPropertyEnu.AnnotationVisible:
                    pAnnotation.BorderWidth = Convert.ToSingle(pValue);
                    break;
                // Line style handling is left to the derived class.
                case AnnotationPropertyEnu.AnnotationLineStyle:
                        SetLineStyle(pValue, pAnnotation);
                    break;
                // Cloud size is stored as the border effect intensity.
                case AnnotationPropertyEnu.AnnotationCloudSize:
                    pAnnotation.BorderEffectIntensity = Convert.ToSingle(pValue);
                    break;
                // The font cases go through the virtual helpers below, which apply the style only
                // to the current text selection range.
                case AnnotationPropertyEnu.FontColor:
                    BBColor cf = (BBColor) pValue;
                    SetColorFont(cf, pAnnotation);
                    break;
                case AnnotationPropertyEnu.FontSize:
                    float size = Convert.ToSingle(pValue);
                    SetFontSize(size, pAnnotation);
                    break;
                case AnnotationPropertyEnu.FontBold:
                    bool bold = Convert.ToBoolean(pValue);
                    SetBold(bold, pAnnotation);
                    break;
                case AnnotationPropertyEnu.FontItalic:
                    bool italic = Convert.ToBoolean(pValue);
                    SetItalic(italic, pAnnotation);
                    break;
                // Start line ends exist only on line and polyline annotations; others ignore the
                // value.
                case AnnotationPropertyEnu.StartLine:
                    Annotation.LineEndEnum startLine = (Annotation.LineEndEnum) pValue;
                    if (pAnnotation is AnnotationLine)
                        (pAnnotation as AnnotationLine).StartLine = startLine;
                    else if (pAnnotation is AnnotationPolyline)
                        (pAnnotation as AnnotationPolyline).StartLine = startLine;
                    break;
                // End line ends additionally apply to free text through its LineEnd property.
                case AnnotationPropertyEnu.EndLine:
                    Annotation.LineEndEnum endLine = (Annotation.LineEndEnum) pValue;
                    if (pAnnotation is AnnotationLine)
                        (pAnnotation as AnnotationLine).EndLine = endLine;
                    else if (pAnnotation is AnnotationPolyline)
                        (pAnnotation as AnnotationPolyline).EndLine = endLine;
                    else if (pAnnotation is AnnotationFreeText)
                        (pAnnotation as AnnotationFreeText).LineEnd = endLine;
                    break;
                // The unbox needs a boxed float; the LineStartScale setter casts to float before
                // passing it. Measure angle annotations are handled through their
                // AnnotationPolyline view.
                case AnnotationPropertyEnu.StartLineScale:
                    var startLineScale = (float) pValue;
                    if (pAnnotation is AnnotationLine)
                        (pAnnotation as AnnotationLine).StartLineScale = startLineScale;
                    else if (pAnnotation is AnnotationPolyline)
                        (pAnnotation as AnnotationPolyline).StartLineScale = startLineScale;
                    else if (pAnnotation is AnnotationMeasureAngle)
                        ((pAnnotation as AnnotationMeasureAngle) as AnnotationPolyline).StartLineScale = startLineScale;
                    break;
                // Same dispatch as the start scale, with free text also taking the scale as
                // LineEndScale.
                case AnnotationPropertyEnu.EndLineScale:
                    var endLineScale = (float) pValue;
                    if (pAnnotation is AnnotationLine)
                        (pAnnotation as AnnotationLine).EndLineScale = endLineScale;
                    else if (pAnnotation is AnnotationPolyline)
                        (pAnnotation as AnnotationPolyline).EndLineScale = endLineScale;
                    else if (pAnnotation is AnnotationMeasureAngle)
                        ((pAnnotation as AnnotationMeasureAngle) as AnnotationPolyline).EndLineScale = endLineScale;
                    else if (pAnnotation is AnnotationFreeText)
                        (pAnnotation as AnnotationFreeText).LineEndScale = endLineScale;
                    break;
                // The shape is only changed when it differs from the current one.
                case AnnotationPropertyEnu.TextShape:
                    var tsh = (AnnotationFreeText.FreeTextShapeEnu) pValue;
                    var ft = pAnnotation as AnnotationFreeText;
                    if (ft != null && ft.Shape != tsh)
                    {
                        ft.Shape = tsh;

                        // A border width of 0 would leave the new shape outline invisible, so it
                        // is raised to 1; for example switching a borderless free text to another
                        // shape gives BorderWidth 1.
                        if (ft.BorderWidth == 0)
                            ft.BorderWidth = 1F;
                    }
                    break;
                // Autosize applies only to free text annotations.
                case AnnotationPropertyEnu.Autosize:
                    bool asize = Convert.ToBoolean(pValue);
                    AnnotationFreeText atext = pAnnotation as AnnotationFreeText;
                    if (atext != null)
                        atext.Autosize = asize;
                    break;
                // Each caption-bearing type has its own Caption property; the chain stops at the
                // first matching type.
                case AnnotationPropertyEnu.Caption:
                    bool displayCaption = Convert.ToBoolean(pValue);
                    if (pAnnotation is AnnotationLine)
                        (pAnnotation as AnnotationLine).Caption = displayCaption;
                    else if (pAnnotation is AnnotationMeasurePerimeter)
                        (pAnnotation as AnnotationMeasurePerimeter).Caption = displayCaption;
                    else if (pAnnotation is AnnotationMeasureArea)
                        (pAnnotation as AnnotationMeasureArea).Caption = displayCaption;
                    else if (pAnnotation is AnnotationMeasureAngle)
                        (pAnnotation as AnnotationMeasureAngle).Caption = displayCaption;
                    else if (pAnnotation is AnnotationMeasureRadius)
                        (pAnnotation as AnnotationMeasureRadius).Caption = displayCaption;
                    else if (pAnnotation is AnnotationMeasureDiameter)
                        (pAnnotation as AnnotationMeasureDiameter).Caption = displayCaption;
                    else if (pAnnotation is AnnotationMeasureCount)
                        (pAnnotation as AnnotationMeasureCount).Caption = displayCaption;
                    break;
                // A MeasurementTypeFactory gives the type-specific mask values: true stores
                // AllMeasurementsValue, false stores SingleMeasurementValue. Non-markup
                // annotations and types the factory returns null for are left unchanged. Unlike
                // ApplyMeasurementTypes, no Slope bit is added here.
                case AnnotationPropertyEnu.ToggleMeasurements:
                    bool showAllMeasurements = Convert.ToBoolean(pValue);
                    var factory = new MeasurementTypeFactory();
                    var mType = factory.CreateMeasurementType(pAnnotation);
                    AnnotationMarkup aMarkup = pAnnotation as AnnotationMarkup;
                    if (aMarkup == null || mType == null)
                        break;

                    if (showAllMeasurements)
                    {
                        aMarkup.MeasurementTypes = mType.AllMeasurementsValue;
                    }
                    else
                    {
                        aMarkup.MeasurementTypes = mType.SingleMeasurementValue;
                    }
                    // The measurement text is reformatted so the new mask shows after the Rebuild
                    // at the end of the method.
                    aMarkup.ReformatMeasure(false);

                    break;
                // The caption leader flag is set only for lines whose LineType is Leader.
                case AnnotationPropertyEnu.ToggleLineCaption:
                    AnnotationLine aLine = pAnnotation as AnnotationLine;
                    if (aLine != null)
                    {
                        if (aLine.LineType == AnnotationLine.LineTypeEnum.Leader)
                            aLine.ShowCaptionLeader = Convert.ToBoolean(pValue);
                    }
                    break;
                // Centroid display exists only on area measurements.
                case AnnotationPropertyEnu.ToggleCentroid:
                    bool bShowCentroid = Convert.ToBoolean(pValue);
                    if (pAnnotation is AnnotationMeasureArea)
                        (pAnnotation as AnnotationMeasureArea).ShowCentroid = bShowCentroid;
                    break;
                // true maps to Multiply and false to Normal. The three casts are tested
                // independently, so an annotation matching more than one type gets the mode set on
                // each matching view.
                case AnnotationPropertyEnu.IsBlendMode:   // BlendMode
                    bool isBlendMode = Convert.ToBoolean(pValue);
                    var ink = pAnnotation as AnnotationInk;
                    var blendMode = isBlendMode ? BlendModeEnum.Multiply : BlendModeEnum.Normal; 
                    if (ink != null)
                        ink.BlendMode = blendMode;
                    
                    var line = pAnnotation as AnnotationLine;
                    if (line != null)
                        line.BlendMode = blendMode;

                    var shapeBase = pAnnotation as AnnotationShapeBase;
                    if (shapeBase != null)
                        shapeBase.BlendMode = blendMode;
                    break;
                // This case walks the whole selection rather than only pAnnotation, so with N
                // selected annotations each count annotation is visited N times; the BBMath.Equals
                // guard skips the assignment once the scale already matches.
                case AnnotationPropertyEnu.CountScale:
                    var scale = Convert.ToSingle(pValue);
                    foreach (Annotation annotation in ActiveAnnotations)
                    {
                        var countAnnotation = annotation as AnnotationMeasureCount;
                        if (countAnnotation != null && !BBMath.Equals(countAnnotation.Scale, scale))
                        {                            
                            countAnnotation.Scale = scale;
                        }
                    }
                    break;
                // Underline mode applies only to underline annotations.
                case AnnotationPropertyEnu.UnderlineMode:
                    var mode = (AnnotationUnderline.UnderlineModeEnum) pValue;
                    var underlineAnn = pAnnotation as AnnotationUnderline;
                    if (underlineAnn != null)
                        underlineAnn.Mode = mode;
                    break;
                // Underline is set on the characters between the derived class's selection start
                // and end; non-markup annotations fall through the null-conditional call.
                case AnnotationPropertyEnu.TextUnderline:
                {
                    var underline = Convert.ToBoolean(pValue);
                    var start = GetTextSelectionStart();
                    var end = GetTextSelectionEnd(pAnnotation as AnnotationMarkup);
                    var annTF = pAnnotation as AnnotationMarkup;
                    annTF?.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Underline, underline, start, end);
                    break;
                }
                // Same range handling as underline, using the LineThrough style.
                case AnnotationPropertyEnu.TextStrikethrough:
                {
                    var strike = Convert.ToBoolean(pValue);
                    var start = GetTextSelectionStart();
                    var end = GetTextSelectionEnd(pAnnotation as AnnotationMarkup);
                    var annTF = pAnnotation as AnnotationMarkup;
                    annTF?.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.LineThrough, strike, start, end);
                    break;
                }
                // Alignment goes through SetFontAlignment so derived classes can change how it is
                // applied.
                case AnnotationPropertyEnu.TextAlign:
                    SetFontAlignment((Annotation.JustificationEnu) pValue, pAnnotation);
                    break;
                // Grouped annotations store the angle as GroupRotation, others as Rotation; the
                // Rotation getter reads them back the same way.
                case AnnotationPropertyEnu.TextRotate:
                {
                    var val = Convert.ToSingle(pValue);
                    var ann = pAnnotation as AnnotationMarkup;
                    if (ann != null)
                    {
                        if (ann.IsGrouped)
                            ann.GroupRotation = val;
                        else
                            ann.Rotation = val;
                    }
                }
                    break;
                // Vertical alignment is set on the rich text body as a whole, not on a selection
                // range.
                case AnnotationPropertyEnu.TextVAlign:
                {
                    var valign = (PDFRichText.VJustificationEnu) pValue;
                    var ann = pAnnotation as AnnotationMarkup;
                    if (ann != null)
                        ann.RichText.Body.VJustification = valign;
                }
                    break;
                // The value is read with an 'as string' cast, so a non-string value sets the text
                // annotation's Name to null.
                case AnnotationPropertyEnu.AnnotationName:
                    var text = pAnnotation as AnnotationText;
                    if (text != null)
                        text.Name = pValue as string;
                    break;
                // Mask color applies only to AnnotationBBImage annotations.
                case AnnotationPropertyEnu.MaskColor:
                    var image = pAnnotation as AnnotationBBImage;
                    if (image != null)
                        image.MaskColor = (BBColor) pValue;
                    break;
                // Padding is stored as the rich text body margin; the unbox needs a boxed float,
                // as sent by the Margin setter.
                case AnnotationPropertyEnu.Padding:
                    var padding = pAnnotation as AnnotationMarkup;
                    if (padding != null)
                        padding.RichText.Body.Margin = (float) pValue;
                    break;
                // Line height is applied to the current selection range through the
                // DefaultLineHeight style.
                case AnnotationPropertyEnu.TextLineSpace:
                {
                    var start = GetTextSelectionStart();
                    var end = GetTextSelectionEnd(pAnnotation as AnnotationMarkup);
                    var annTF = pAnnotation as AnnotationMarkup;
                    annTF?.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.DefaultLineHeight, (float) pValue, start, end);
                }
                    break;
                // The font value is passed to SetStyle as the untyped object it arrived as.
                case AnnotationPropertyEnu.TextFont:
                {
                    var start = GetTextSelectionStart();
                    var end = GetTextSelectionEnd(pAnnotation as AnnotationMarkup);
                    var annTF = pAnnotation as AnnotationMarkup;
                    annTF?.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontItem, pValue, start, end);
                }
                    break;
                // Subject and author are stored from pValue.ToString(), author going to the markup
                // Title.
                case AnnotationPropertyEnu.Subject:
                    var subjectMarkup = pAnnotation as AnnotationMarkup;
                    if (subjectMarkup != null)
                        subjectMarkup.Subject = pValue.ToString();
                    break;
                case AnnotationPropertyEnu.Author:
                    var authorMarkup = pAnnotation as AnnotationMarkup;
                    if (authorMarkup != null)
                        authorMarkup.Title = pValue.ToString();
                    break;
                // This is the one property the lock gate in UpdateAnnotation lets through, so it
                // can set and clear Locked.
                case AnnotationPropertyEnu.AnnotationLocked:
                    pAnnotation.Locked = (bool) pValue;
                    break;
            }

            // Rebuild runs for every property, including ones without a case.
            pAnnotation.Rebuild();
        }

        /// <summary>
        /// The font helpers each read the selection range from the derived class, passing the
        /// markup (or null) to GetTextSelectionEnd, and apply one rich text style to that range;
        /// non-markup annotations are skipped by the null-conditional call.
        /// </summary>
        protected virtual void SetFontSize(float pSize, Annotation pAnnotation)
        {
            var start = GetTextSelectionStart();
            var end = GetTextSelectionEnd(pAnnotation as AnnotationMarkup);
            var annTF = pAnnotation as AnnotationMarkup;
            annTF?.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, pSize, start, end);
        }

        protected virtual void SetColorFont(BBColor pColor, Annotation pAnnotation)
        {
            var start = GetTextSelectionStart();
            var end = GetTextSelectionEnd(pAnnotation as AnnotationMarkup);
            var annTF = pAnnotation as AnnotationMarkup;
            annTF?.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontColor, pColor, start, end);
        }

        protected virtual void SetBold(bool pBold, Annotation pAnnotation)
        {
            var start = GetTextSelectionStart();
            var end = GetTextSelectionEnd(pAnnotation as AnnotationMarkup);
            var annTF = pAnnotation as AnnotationMarkup;
            // The bold flag is turned into a Standard14 font style by the derived class's
            // GetFontStyle before being applied.
            annTF?.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, GetFontStyle(pBold, AnnotationPropertyEnu.FontBold), start, end);
        }

        protected virtual void SetItalic(bool pItalic, Annotation pAnnotation)
        {
            var start = GetTextSelectionStart();
            var end = GetTextSelectionEnd(pAnnotation as AnnotationMarkup);
            var annTF = pAnnotation as AnnotationMarkup;
            // Italic goes through the same GetFontStyle mapping, tagged with FontItalic so the
            // derived class can tell the two apart.
            annTF?.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, GetFontStyle(pItalic, AnnotationPropertyEnu.FontItalic), start, end);
        }

        protected virtual void SetFontAlignment(Annotation.JustificationEnu pJustification, Annotation pAnnotation)
        {
            var p = pJustification;
            var start = GetTextSelectionStart();
            var end = GetTextSelectionEnd(pAnnotation as AnnotationMarkup);
            var annTF = pAnnotation as AnnotationMarkup;
            annTF?.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, p, start, end);
        }

        /// <summary>
        /// Visible reads as false as soon as any selected annotation has a border width of 0 or
        /// less; an empty selection reads as true.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                foreach (Annotation ann in ActiveAnnotations)
                {
                    if (ann.BorderWidth <= 0)
                        return false;
                }
                return true;
            }
            set
            {
                // Hiding only zeroes the border width. Showing sets width 1 and then reapplies
                // HyperlinkStyle as the line style; the two calls run as two separate batches.
                if (!value)
                {
                    UpdateAnnotation(true, AnnotationPropertyEnu.AnnotationVisible, 0.0F);
                }
                else
                {
                    // Note: Must update the border style and width.
                    //
                    UpdateAnnotation(true, AnnotationPropertyEnu.AnnotationVisible, 1.0F);										            
                    UpdateAnnotation(true, AnnotationPropertyEnu.AnnotationLineStyle, HyperlinkStyle);
                }
            }
        }

        /// <summary>
        /// Graphics color preference, derived classes determine how this value is
        /// applied.  For example, for highlight annotations this property will determine 
        /// the the color to apply when hilighting a portion of text.  Use the 
        /// Type.SupportedPoperties property to determine what reaction if any will 
        /// occur by setting this graphic style value.
        /// </summary>
        /// <value>The color.</value>
        public virtual BBColor? Color
        {
            // Color folds the selection into one value: nulls in the list are skipped, the first
            // color becomes the reference, and a later different non-null color returns
            // Transparent as a mixed marker. For [Blue, Blue] it returns Blue, for [Blue, Green]
            // Transparent, and for an empty selection or all-null colors Red. A null color after a
            // valued one is ignored.
            get
            {
                BBColor? cAnnotation = null;
                foreach (Annotation Ann in ActiveAnnotations)
                {
                    if (Ann == null)
                        continue;

                    BBColor? ann;
                    // Free text stroke is read from LineColor, matching the AnnotationStroke case
                    // in UpdateAnnotationData.
                    if (Ann is AnnotationFreeText)
                        ann = (Ann as AnnotationFreeText).LineColor;
                    else
                        ann = Ann.Color;


                    if (!cAnnotation.HasValue)
                        cAnnotation = ann;
                    else if (ann.HasValue && (cAnnotation.HasValue != ann.HasValue || (cAnnotation.HasValue && cAnnotation.Value != ann.Value)))
                        return BBColor.Transparent;
                }

                if (!cAnnotation.HasValue)
                    return BBColor.Red;

                return cAnnotation;
            }
            set
            {
                // Sets the stroke on every selected annotation through the gated batch path.
                this.UpdateAnnotation(true, AnnotationPropertyEnu.AnnotationStroke, value);
            }
        }

        public virtual BBColor? ColorFill
        {
            // Same folding as Color, but types without interior color support contribute null and
            // are ignored; lines are read from their own InteriorColor.
            get
            {
                BBColor? cAnnotation = null;
                foreach (Annotation Ann in ActiveAnnotations)
                {
                    if (Ann == null)
                        continue;

                    BBColor? ann = null;
                    if (Ann is AnnotationLine)
                        ann = (Ann as AnnotationLine).InteriorColor;
                    else if ((Ann.SupportedProperties & SupportedAnnotationPropertyEnu.InteriorColor) == SupportedAnnotationPropertyEnu.InteriorColor)
                        ann = Ann.InteriorColor;

                    if (!cAnnotation.HasValue)
                        cAnnotation = ann;
                    else if (ann.HasValue && (cAnnotation.HasValue != ann.HasValue || (cAnnotation.HasValue && cAnnotation.Value != ann.Value)))
                        return BBColor.Transparent;
                }

                if (!cAnnotation.HasValue)
                    return BBColor.Red;

                return cAnnotation;
            }
            set
            {
                // The nullable value is boxed and cast back to BBColor in the AnnotationFill case.
                this.UpdateAnnotation(true, AnnotationPropertyEnu.AnnotationFill, value);
            }
        }

        /// <summary>
        /// Gets or sets the color of the line end fill.
        /// </summary>
        /// <value>Line end fill color</value>
        public virtual BBColor? LineEndFillColor
        {
            // Only free text annotations take part; the fold gives Transparent for mixed values
            // and Red when no free text is selected.
            get
            {
                BBColor? currentLineEndFillColor = null;
                foreach (Annotation ann in ActiveAnnotations)
                {
                    var annFt = ann as AnnotationFreeText;
                    if (annFt == null)
                        continue;

                    BBColor? currentColorValue = annFt.LineEndColor;

                    if (!currentLineEndFillColor.HasValue)
                        currentLineEndFillColor = currentColorValue;
                    else if (currentColorValue.HasValue && 
                             (currentLineEndFillColor.HasValue != currentColorValue.HasValue || 
                             (currentLineEndFillColor.HasValue && currentLineEndFillColor.Value != currentColorValue.Value)))
                    {
                        return BBColor.Transparent;
                    }
                }

                if (!currentLineEndFillColor.HasValue)
                    return BBColor.Red;

                return currentLineEndFillColor;
            }
            set
            {
                // A custom updater sets LineEndColor on free text only; the AnnotationFill
                // property passed here is used only by the lock gate in UpdateAnnotation, the
                // lambda ignores it.
                this.UpdateAnnotation(true, AnnotationPropertyEnu.AnnotationFill, value, (annot, property, objValue) => {
                    var annFt = annot as AnnotationFreeText;
                    var color = (BBColor) objValue;
                    if (annFt != null)
                    {
                        annFt.LineEndColor = color;
                    }
                });
            }
        }

        /// <summary>
        /// Property identifying font color characteristic
        /// </summary>
        /// <value>The color of the font.</value>
        public virtual BBColor? ColorFont
        {
            // Font color is each markup's rich text DefaultColor; unlike Color, no value at all
            // also yields Transparent rather than Red.
            get
            {
                BBColor? cAnnotation = null;
                foreach (Annotation Ann in ActiveAnnotations)
                {
                    if (Ann == null)
                        continue;

                    BBColor? ann = null;
                    var markup = Ann as AnnotationMarkup;
                    if (markup != null && markup.RichText != null)
                        ann = markup.RichText.DefaultColor;

                    if (!cAnnotation.HasValue)
                        cAnnotation = ann;
                    else if (ann.HasValue && (cAnnotation.HasValue != ann.HasValue || (cAnnotation.HasValue && cAnnotation.Value != ann.Value)))
                        return BBColor.Transparent;
                }

                if (!cAnnotation.HasValue)
                    return BBColor.Transparent;

                return cAnnotation;
            }
            set
            {
                // Font color changes go through the derived text editing path, not
                // UpdateAnnotation.
                UpdateTextEditingAnnotation(true, AnnotationPropertyEnu.FontColor, value);
            }
        }

        /// <summary>
        /// Opacity alpha for annotation draw operations.  Transparency value between 0.0 and 100.0 inclusive.
        /// </summary>
        /// <value>Opacity for annotation percentage ranging between zero and 100.0 inclusive.</value>
        public virtual float? Opacity
        {
            // Opacity is reported as a percentage, so a markup Opacity of 0.5 reads as 50. There
            // is no HasValue guard on later entries, so the result depends on order: [markup 50%,
            // non-markup] returns null because 50 differs from the default 0, while [non-markup,
            // markup 50%] returns 50.
            get
            {
                float? cAnnotation = null;
                foreach (Annotation Ann in ActiveAnnotations)
                {
                    if (Ann == null)
                        continue;

                    float? ann = null;
                    var markup = Ann as AnnotationMarkup;
                    if (markup != null)
                        ann = (markup.Opacity * 100.0F);
                    // Free text is also a markup here, so this assigns the same percentage again.
                    var at = Ann as AnnotationFreeText;
                    if (at != null)
                        ann = ((at as AnnotationMarkup).Opacity * 100.0F);

                    if (!cAnnotation.HasValue)
                        cAnnotation = ann;
                    else if (cAnnotation.GetValueOrDefault() != ann.GetValueOrDefault() || cAnnotation.HasValue != ann.HasValue)
                        return null;
                }
                return cAnnotation;
            }
            set
            {
                // The percentage is turned back into a fraction, so 75 becomes 0.75; a null value
                // arrives boxed as null, which Convert.ToSingle turns into 0.
                UpdateAnnotation(true, AnnotationPropertyEnu.AnnotationAlpha, value.HasValue ? value.GetValueOrDefault() / 100F : (float?) null);
            }
        }

        /// <summary>
        /// Property identifying opacity for FILL colors.  Opacity alpha for annotation fill draw operations.  
        /// Transparency value between 0.0 and 100.0 inclusive.
        /// </summary>
        /// <value>Opacity for annotation percentage ranging between zero and 100.0 inclusive.</value>
        public virtual float? OpacityFill
        {
            // Fill opacity is read from shape and free text annotations as a percentage;
            // annotations without a fill contribute null and are skipped by the HasValue guard,
            // unlike Opacity.
            get
            {
                float? cAnnotation = null;
                foreach (Annotation Ann in ActiveAnnotations)
                {
                    if (Ann == null)
                        continue;

                    float? ann = null;
                    var shape = Ann as AnnotationShapeBase;
                    if (shape != null)
                        ann = (shape.OpacityFill * 100.0F);
                    var at = Ann as AnnotationFreeText;
                    if (at != null)
                        ann = (at.OpacityFill * 100.0F);

                    if (!cAnnotation.HasValue)
                        cAnnotation = ann;
                    else if (ann.HasValue && (cAnnotation.GetValueOrDefault() != ann.GetValueOrDefault() || cAnnotation.HasValue != ann.HasValue))
                        return null;
                }
                return cAnnotation;
            }
            set
            {
                // 25 percent is sent as 0.25 to the AnnotationFillAlpha case.
                UpdateAnnotation(true, AnnotationPropertyEnu.AnnotationFillAlpha, value.HasValue ? value.GetValueOrDefault() / 100F : (float?) null);
            }
        }

        /// <summary>
        /// Mask color is folded over image annotations only; any difference returns null, and a
        /// selection without images also returns null.
        /// </summary>
        public virtual BBColor? ColorMask
        {
            get
            {
                BBColor? maskColor = null;
                foreach (Annotation ann in ActiveAnnotations)
                {
                    AnnotationBBImage img = ann as AnnotationBBImage;
                    if (img != null)
                    {
                        if (!maskColor.HasValue)
                            maskColor = img.MaskColor;
                        else
                        {
                            if (!maskColor.Equals(img.MaskColor))
                                return null;
                        }
                    }
                }
                return maskColor;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.MaskColor, value);
            }
        }

        /// <summary>
        /// Tolerance is folded the same way as the mask color, returning null on a mismatch or when
        /// no image is selected.
        /// </summary>
        public virtual float? ColorMaskTolerance
        {
            get
            {
                float? maskTolerance = null;
                foreach (Annotation ann in ActiveAnnotations)
                {
                    AnnotationBBImage img = ann as AnnotationBBImage;
                    if (img != null)
                    {
                        if (!maskTolerance.HasValue)
                            maskTolerance = img.MaskTolerance;
                        else
                        {
                            if (maskTolerance.GetValueOrDefault() != img.MaskTolerance || !maskTolerance.HasValue)
                                return null;
                        }
                    }
                }
                return maskTolerance;
            }
            set
            {
                // The MaskColor property tag only feeds the lock gate; the lambda sets
                // MaskTolerance on images, and its (float) unbox needs a boxed float value.
                this.UpdateAnnotation(true, AnnotationPropertyEnu.MaskColor, value, (ann, prop, val) =>
                {
                    var img = ann as AnnotationBBImage;
                    if (img != null)
                        img.MaskTolerance = (float) val;
                });
            }
        }

        /// <summary>
        /// Freetext comments.
        /// </summary>
        /// <value>Current annotation comments or empty string if none.</value>
        public string Comments
        {
            // Comments uses the active annotation's Contents as the reference and returns empty as
            // soon as any selected annotation differs; null contents also read as empty.
            get
            {
                if (ActiveAnnotation == null)
                    return String.Empty;

                String pszComments = ActiveAnnotation.Contents;
                foreach (Annotation pAnnotation in ActiveAnnotations)
                {
                    if (pAnnotation.Contents != pszComments)
                    {
                        pszComments = string.Empty;
                        break;
                    }
                }
                return (pszComments == null) ? string.Empty : pszComments;
            }
            set
            {
                // Only the active annotation's lock and the comment permission are checked here;
                // editability and read-only state are not.
                if (ActiveAnnotation.Locked || !ActiveAnnotation.Document.DocSecurityFlags.CanComment)
                    return;

                m_oBatchAnnotationManager.Begin(ActiveAnnotation.Document, "Edit Comments");

                foreach (Annotation pAnnotation in ActiveAnnotations)
                {
                    if (pAnnotation != null)
                    {
                        pAnnotation.Edit();
                        // A null value is stored as an empty string before being written.
                        if (value == null)
                            value = string.Empty;
                        pAnnotation.Contents = value;

                        var annTF = pAnnotation as AnnotationMarkup;
                        // Rich text is reloaded from the plain string, so any existing formatting
                        // in it is replaced by flat text.
                        if(annTF != null && annTF.RichText != null)
                            annTF.RichText.LoadFlatText(value);
                        pAnnotation.Rebuild();
                        // The view is refreshed once per edited annotation.
                        DoViewRefresh();
                    }
                }

                m_oBatchAnnotationManager.End(ActiveAnnotation.Document);
            }
        }

        /// <summary>
        /// Gets or sets the RichText object for the annotation.  If the object is null then the text cannot be edited.
        /// </summary>
        /// <value>The rich text.</value>
        public PDFRichText RichText
        {
            // Rich text comes only from the active annotation, and is null when there is none or
            // it is not a markup; the setter ignores assigned values.
            get
            {
                if (ActiveAnnotation == null)
                    return null;

                var annMarkup = ActiveAnnotation as AnnotationMarkup;
                if(annMarkup == null)
                    return null;

                return annMarkup.RichText;

            }
            set
            {

            }
        }

        /// <summary>
        /// Gets the modification date of the annotation.
        /// </summary>
        public DateTime? Modified
        {
            // Modified compares ModDate by its short date string in the current culture, so two
            // times on the same calendar day count as equal, and any other day returns null. An
            // empty selection returns DateTime.MinValue rather than null.
            get
            {
                var modified = DateTime.MinValue;
                foreach (Annotation pAnnotation in ActiveAnnotations)
                {
                    // A ModDate equal to DateTime.MinValue keeps the slot open, so the next
                    // annotation's date becomes the reference.
                    if (modified == DateTime.MinValue)
                    {
                        modified = pAnnotation.ModDate;
                    }
                    else if (!pAnnotation.ModDate.ToShortDateString().Equals(modified.ToShortDateString()))
                    {
                        return null;   
                    }
                }
                return modified;
            }
            set
            {
            }
        }

        /// <summary>
        /// Line width is the shared BorderWidth, null when widths differ and 1.0 for an empty
        /// selection.
        /// </summary>
        public virtual float? LineWidth
        {
            get
            {
                float? width = null;
                foreach (Annotation pAnnotation in ActiveAnnotations)
                {
                    if (!width.HasValue)
                        width = pAnnotation.BorderWidth;
                    else if (width.GetValueOrDefault() != pAnnotation.BorderWidth || !width.HasValue)
                        return null;
                }
                return (width != null) ? width : 1.0F;
            }
            set
            {
                // Width is written through the AnnotationVisible case, the same path the Visible
                // setter uses, so setting 0 also makes Visible read false.
                UpdateAnnotation(true, AnnotationPropertyEnu.AnnotationVisible, value);
            }
        }

        /// <summary>
        /// Start line end is read from the active annotation only, and is None for types without
        /// one.
        /// </summary>
        public Annotation.LineEndEnum LineStart
        {
            get
            {
				if (ActiveAnnotation is AnnotationLine)
					return (ActiveAnnotation as AnnotationLine).StartLine;
				if (ActiveAnnotation is AnnotationPolyline)
					return (ActiveAnnotation as AnnotationPolyline).StartLine;

				return Annotation.LineEndEnum.None;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.StartLine, value);
            }
        }

        /// <summary>
        /// End line end is read from lines, polylines and free text, in that order.
        /// </summary>
        public Annotation.LineEndEnum LineEnd
        {
            get
            {
				if (ActiveAnnotation is AnnotationLine)
					return (ActiveAnnotation as AnnotationLine).EndLine;
				if (ActiveAnnotation is AnnotationPolyline)
					return (ActiveAnnotation as AnnotationPolyline).EndLine;
			    var freeText = ActiveAnnotation as AnnotationFreeText;
			    if (freeText != null)
			        return freeText.LineEnd;

				return Annotation.LineEndEnum.None;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.EndLine, value);
            }
        }

        /// <summary>
        /// Gets or sets the beginning line end scale
        /// </summary>
        /// <value>Beginning line scale</value>
        public float LineStartScale
        {
            // Start scale is read from the active annotation and is 0 for types without line ends.
            get
            {
                if (ActiveAnnotation is AnnotationLine)
                    return (ActiveAnnotation as AnnotationLine).StartLineScale;
                if (ActiveAnnotation is AnnotationPolyline)
                    return (ActiveAnnotation as AnnotationPolyline).StartLineScale;
                if (ActiveAnnotation is AnnotationMeasureAngle)
                    return ((ActiveAnnotation as AnnotationMeasureAngle) as AnnotationPolyline).StartLineScale;

                return 0.0F;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.StartLineScale, (float) value);
            }
        }

        /// <summary>
        /// Gets or sets the end line end scale
        /// </summary>
        /// <value>End line scale</value>
        public float LineEndScale
        {
            // End scale adds free text to the start scale lookup; other types give 0.
            get
            {
                if (ActiveAnnotation is AnnotationLine)
                    return (ActiveAnnotation as AnnotationLine).EndLineScale;
                if (ActiveAnnotation is AnnotationPolyline)
                    return (ActiveAnnotation as AnnotationPolyline).EndLineScale;
                if (ActiveAnnotation is AnnotationMeasureAngle)
                    return ((ActiveAnnotation as AnnotationMeasureAngle) as AnnotationPolyline).EndLineScale;
                var freeText = ActiveAnnotation as AnnotationFreeText;
                if (freeText != null)
                    return freeText.LineEndScale;

                return 0.0F;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.EndLineScale, (float) value);
            }
        }

        /// <summary>
        /// Property identifying font size characteristic
        /// </summary>
        /// <value>The size of the font.</value>
        public virtual float? FontSize
        {
            // Font size folds the DefaultFontSize of markups whose SupportedProperties include
            // FontSize and that have rich text; differing sizes return null and no value returns
            // 0.
            get
            {
                float? fontSize = null;
                foreach (Annotation Ann in ActiveAnnotations)
                {
                    var ann = Ann as AnnotationMarkup;
                    if (ann == null)
                        continue;

                    if ((ann.SupportedProperties & SupportedAnnotationPropertyEnu.FontSize) == SupportedAnnotationPropertyEnu.FontSize)
                    {
                        var richText = ann.RichText;
                        if (richText != null)
                        {
                            if (!fontSize.HasValue)
                            {
                                fontSize = richText.DefaultFontSize;
                            }
                            else
                            {
                                if (fontSize.GetValueOrDefault() != richText.DefaultFontSize || !fontSize.HasValue)
                                    return null;
                            }
                        }
                    }
                }
                // Rounding goes through decimal Math.Round, which rounds halves to even: 10.5
                // gives 10 and 11.5 gives 12.
                return fontSize == null ? 0 : (float?) Math.Round((decimal) fontSize.Value);
            }
            set
            {
                UpdateTextEditingAnnotation(true, AnnotationPropertyEnu.FontSize, value);
            }
        }

        /// <summary>
        /// Gets or sets the text justification for the next inserted text.
        /// </summary>
        /// <value>Justification</value>
        /// .
        public virtual Annotation.JustificationEnu FontAlignment
        {
            // Alignment folds the rich text body justification of markups supporting
            // Justification; a mismatch and an empty result both return Left, so Left also stands
            // for mixed.
            get
            {
                Annotation.JustificationEnu? fontAlignment = null;

                foreach (Annotation Ann in ActiveAnnotations)
                {
                    var ann = Ann as AnnotationMarkup;
                    if (ann == null)
                        continue;

                    if ((ann.SupportedProperties & SupportedAnnotationPropertyEnu.Justification) == SupportedAnnotationPropertyEnu.Justification)
                    {
                        if (!fontAlignment.HasValue)
                        {
                            fontAlignment = ann.RichText.Body.Justification;
                        }
                        else
                        {
                            if (fontAlignment.GetValueOrDefault() != ann.RichText.Body.Justification || !fontAlignment.HasValue)
                                return Annotation.JustificationEnu.Left;
                        }
                    }
                }

                if (fontAlignment != null)
                {
                    return fontAlignment.Value;
                }

                return Annotation.JustificationEnu.Left;
            }
            set
            {
                // Alignment changes go through the derived text editing path, which receives the
                // TextAlign property.
                UpdateTextEditingAnnotation(true, AnnotationPropertyEnu.TextAlign, value);
            }
        }

        /// <summary>
        /// Gets or sets the state of Underline formatting for selected text in the given annotation. If the text
        /// styles in the current selection do not have a consistent underline state, then false is returned.
        /// </summary>
        /// <value><c>true</c> if [font underline]; otherwise, <c>false</c>.</value>
        public bool FontUnderline
        {
            // Underline reads true only if every rich text element in the selection range of the
            // markups is underlined, stopping at the first one that is not. The flag keeps its
            // last value across annotations, so a later markup with no elements in range does not
            // reset an earlier true; a selection with no elements at all gives false.
            get
            {
                var flag = false;
                foreach (Annotation annotation in ActiveAnnotations)
                {
                    var ann = annotation as AnnotationMarkup;
                    if (ann == null)
                        continue;

                    var richText = ann.RichText;
                    if (ann == null || richText == null)
                        continue;

                    List<AElement> elementsInRange = GetSelectedTextElements(ann);
                    foreach (var element in elementsInRange)
                    {
                        flag = element.Underline;
                        if (!flag) // If not underline found, no need to break down further
                            return flag;
                    }
                }
                return flag;
            }
            set
            {
                UpdateTextEditingAnnotation(true, AnnotationPropertyEnu.TextUnderline, value);
            }
        }

        /// <summary>
        /// Gets or sets the state of Strike Through formatting for selected text in the given annotation.  If the text
        /// styles in the current selection do not have a consistent strike through state, then false is returned.
        /// </summary>
        /// <value><c>true</c> if [font strike through]; otherwise, <c>false</c>.</value>
        public bool FontStrikeThrough
        {
            // Strikethrough uses the same all-elements rule as underline, reading each element's
            // LineThrough.
            get
            {
                var flag = false;
                foreach (Annotation annotation in ActiveAnnotations)
                {
                    var ann = annotation as AnnotationMarkup;
                    if (ann == null)
                        continue;

                    var richText = ann.RichText;
                    if (ann == null || richText == null)
                        continue;

                    List<AElement> elementsInRange = GetSelectedTextElements(ann);

                    foreach (var element in elementsInRange)
                    {
                        flag = element.LineThrough;
                        if (!flag) // If not strike through found, no need to break down further
                            return flag;
                    }
                }
                return flag;
            }
            set
            {
                UpdateTextEditingAnnotation(true, AnnotationPropertyEnu.TextStrikethrough, value);
            }
        }

        /// <summary>
        /// Gets or Sets the subscript state of the selected text in an annotation.  If the styles in the selection
        /// do not have a consistent subscript state then subscript will be false.
        /// </summary>
        public bool FontSubscript
        {
            // Subscript uses the same all-elements rule, reading each element's Subscript flag.
            get
            {
                var flag = false;
                foreach (Annotation annotation in ActiveAnnotations)
                {
                    var ann = annotation as AnnotationMarkup;
                    if (ann == null)
                        continue;

                    var richText = ann.RichText;
                    if (ann == null || richText == null)
                        continue;

                    List<AElement> elementsInRange = GetSelectedTextElements(ann);

                    foreach (var element in elementsInRange)
                    {
                        flag = element.Subscript;
                        if (!flag) // If not subscript found, no need to break down further
                            return flag;
                    }
                }
                return flag;
            }
            set
            {
                // Subscript and superscript are applied through UpdateAnnotationRichText rather
                // than the text editing path.
                UpdateAnnotationRichText(true, PDFRichText.RichTextStyleSetEnu.Subscript, value);
            }
        }

        /// <summary>
        /// Gets or Sets the superscript state of the selected text in an annotation.  If the styles in the selection
        /// do not have a consistent superscript state then superscript will be false.
        /// </summary>
        public bool FontSuperscript
        {
            // Superscript uses the same all-elements rule, reading each element's Superscript
            // flag.
            get
            {
                var flag = false;
                foreach (Annotation annotation in ActiveAnnotations)
                {
                    var ann = annotation as AnnotationMarkup;
                    if (ann == null)
                        continue;

                    var richText = ann.RichText;
                    if (ann == null || richText == null)
                        continue;

                    List<AElement> elementsInRange = GetSelectedTextElements(ann);

                    foreach (var element in elementsInRange)
                    {
                        flag = element.Superscript;
                        if (!flag) // If not superscript found, no need to break down further
                            return flag;
                    }
                }
                return flag;
            }
            set
            {
                UpdateAnnotationRichText(true, PDFRichText.RichTextStyleSetEnu.Superscript, value);
            }
        }

        /// <summary>
        /// Rotation counts a group only once, through its parent's GroupRotation, and skips the
        /// grouped children. A mismatch and an empty selection both return 0, so 0 is ambiguous
        /// between no rotation and mixed.
        /// </summary>
        public virtual float? Rotation
        {
            get
            {
                float? degree = null;
                foreach (Annotation annotation in ActiveAnnotations)
                {
                    var ann = annotation as AnnotationMarkup;
                    if (ann == null) continue;
                    float val;
                    if (ann.IsGrouped)
                    {
                        if (!ann.IsGroupedParent)
                            continue;
                        val = ann.GroupRotation;
                    }
                    else
                    {
                        val = ann.Rotation;
                    }

                    if (!degree.HasValue)
                        degree = val;
                    else if (degree.GetValueOrDefault() != val || !degree.HasValue)
                        return 0.0F;
                }

                return degree != null ? degree : 0.0F;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.TextRotate, value);
            }
        }

        /// <summary>
        /// Author is the markup Title; any non-markup in the selection returns empty. The first
        /// non-null title becomes the reference, and a differing title returns empty; while the
        /// reference is still empty, a null title is compared and returns empty.
        /// </summary>
        public string Author
        {
            get
            {
                var author = String.Empty;
                foreach (Annotation annotation in ActiveAnnotations)
                {
                    var ann = annotation as AnnotationMarkup;
                    if (ann == null)
                        return String.Empty;
                    if (author.Equals(String.Empty) && ann.Title != null)
                        author = ann.Title;
                    else
                    {
                        if (!author.Equals(ann.Title))
                            return String.Empty;
                    }
                }
                return author;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.Author, value);
            }
        }

        /// <summary>
        /// Subject is folded like Author, except that a null subject counts as empty and an empty
        /// reference is replaced by the next annotation's subject instead of being compared.
        /// </summary>
        public string Subject
        {
            get
            {
                var subject = String.Empty;
                foreach (Annotation annotation in ActiveAnnotations)
                {
                    var ann = annotation as AnnotationMarkup;
                    if (ann == null)
                        return String.Empty;
                    if (subject.Equals(String.Empty))
                        subject = ann.Subject != null ? ann.Subject : String.Empty;
                    else
                    {
                        if (!subject.Equals(ann.Subject))
                            return String.Empty;
                    }
                }
                return subject;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.Subject, value);
            }
        }

        /// <summary>
        /// Provides lock state for annotation.  The lock state will affect many aspects of
        /// how an annotation is edited. For example, a locked annotation will not be moved
        /// or resized due to an interactive event on the document display.
        /// </summary>
        /// <value><c>true</c> if lock; otherwise, <c>false</c>.</value>
        public bool Lock
        {
            // Lock reads true when the selection is mixed, so it reads false only when every
            // selected annotation is unlocked; with no active annotation it is false.
            get
            {
                if (ActiveAnnotation == null)
                    return false;

                bool lck = ActiveAnnotation.Locked;
                foreach (Annotation annotation in ActiveAnnotations)
                {
                    if (annotation.Locked != lck)
                    {
                        lck = true;
                        break;
                    }
                }
                return lck;

            }
            set
            {
                // AnnotationLocked is the only property that passes the lock check in
                // UpdateAnnotation, so this setter can unlock.
                this.UpdateAnnotation(true, AnnotationPropertyEnu.AnnotationLocked, value);
            }
        }

        /// <summary>
        /// When the selection is only one group, the group parent's X is returned. Otherwise X is
        /// folded over annotations that support either LayoutLocation or LayoutBorderAndSizeAdjust,
        /// null on a mismatch and 0 when none qualify.
        /// </summary>
        public float? LayoutLocationX
        {
            get
            {
                float? locX = null;
                List<AnnotationMarkup> markups;
                Annotation parent;
                if (AnnotationMarkup.IsGroupOnly(ActiveAnnotations, out parent, out markups))
                    locX = parent.LayoutLocation.X;
                else
                {
                    foreach (Annotation ann in ActiveAnnotations)
                    {
                        if ((ann.SupportedProperties & (SupportedAnnotationPropertyEnu.LayoutLocation | SupportedAnnotationPropertyEnu.LayoutBorderAndSizeAdjust)) !=0)
                        {
                            if (!locX.HasValue)
                            {
                                locX = ann.LayoutLocation.X;
                            }
                            else
                            {
                                if (!Object.Equals(locX, ann.LayoutLocation.X))
                                    return null;
                            }
                        }
                    }
                }
                return locX != null ? locX : 0.0F;
            }
            set
            {
                // The LayoutLocation tag feeds the lock gate; the derived UpdateLayoutLocationX
                // does the actual move.
                UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation, value, UpdateLayoutLocationX);
            }
        }

        public float? LayoutLocationY
        {
            get
            {
                float? locY = null;
                List<AnnotationMarkup> markups;
                Annotation parent;
                // Y uses the same group and flag rules as X.
                if (AnnotationMarkup.IsGroupOnly(ActiveAnnotations, out parent, out markups))
                    locY = parent.LayoutLocation.Y;
                else
                {
                    foreach (Annotation ann in ActiveAnnotations)
                    {
                        if ((ann.SupportedProperties & (SupportedAnnotationPropertyEnu.LayoutLocation | SupportedAnnotationPropertyEnu.LayoutBorderAndSizeAdjust)) != 0)
                        {
                            if (!locY.HasValue)
                                locY = ann.LayoutLocation.Y;
                            else
                            {
                                if (!Object.Equals(locY, ann.LayoutLocation.Y))
                                    return null;
                            }
                        }
                    }
                }

                return locY != null ? locY : 0.0F;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation, value, UpdateLayoutLocationY);
            }
        }

        /// <summary>
        /// Width is folded only over annotations whose SupportedProperties include LayoutSize, with
        /// the group parent's width used for a group-only selection.
        /// </summary>
        public float? LayoutSizeWidth
        {
            get
            {
                float? sizeWidth = null;
                List<AnnotationMarkup> markups;
                Annotation parent;
                if (AnnotationMarkup.IsGroupOnly(ActiveAnnotations, out parent, out markups))
                    sizeWidth = parent.LayoutSize.Width;
                else
                {
                    foreach (Annotation ann in ActiveAnnotations)
                    {
                        if ((ann.SupportedProperties & (SupportedAnnotationPropertyEnu.LayoutSize)) == SupportedAnnotationPropertyEnu.LayoutSize)
                        {
                            if (!sizeWidth.HasValue)
                            {
                                sizeWidth = ann.LayoutSize.Width;
                            }
                            else
                            {
                                if (!Object.Equals(sizeWidth, ann.LayoutSize.Width))
                                    return null;
                            }
                        }
                    }
                }
                return sizeWidth != null ? sizeWidth : 0.0F;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.LayoutSize, value, UpdateLayoutSizeWidth);
            }
        }

        /// <summary>
        /// Height follows the same rules as width, reading LayoutSize.Height.
        /// </summary>
        public float? LayoutSizeHeight
        {
            get
            {
                float? LocHeight = null;
                List<AnnotationMarkup> markups;
                Annotation parent;
                if (AnnotationMarkup.IsGroupOnly(ActiveAnnotations, out parent, out markups))
                    LocHeight = parent.LayoutSize.Height;
                else
                {
                    foreach (Annotation ann in ActiveAnnotations)
                    {
                        if ((ann.SupportedProperties & (SupportedAnnotationPropertyEnu.LayoutSize)) == SupportedAnnotationPropertyEnu.LayoutSize)
                        {
                            if (!LocHeight.HasValue)
                            {
                                LocHeight = ann.LayoutSize.Height;
                            }
                            else
                            {
                                if (!Object.Equals(LocHeight, ann.LayoutSize.Height))
                                    return null;
                            }
                        }
                    }
                }
                return LocHeight != null ? LocHeight : 0.0F;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.LayoutSize, value, UpdateLayoutSizeHeight);
            }
        }

        /// <summary>
        /// float.MaxValue is skipped as a no-value marker; otherwise only line annotations get
        /// their first point's X changed, keeping Y, and only when the value differs.
        /// </summary>
        protected virtual void UpdateLayoutLocationX1(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue)
        {
            float val = Convert.ToSingle(pValue);
            if (!float.MaxValue.Equals(val) && (pAnnotation is AnnotationLine))
            {
                AnnotationLine ann = pAnnotation as AnnotationLine;
                BBPointF loc = ann.LayoutLocation;
                if (!object.Equals(val, loc.X))
                {
                    ann.LayoutLocation = new BBPointF(val, loc.Y);
                }
            }
        }

        /// <summary>
        /// Mirror of the X1 updater, changing Y and keeping X of the first point.
        /// </summary>
        protected virtual void UpdateLayoutLocationY1(Annotation pAnnotation, AnnotationPropertyEnu pProperty, object pValue)
        {
            float val = Convert.ToSingle(pValue);
            if (!float.MaxValue.Equals(val) && (pAnnotation is AnnotationLine))
            {
                AnnotationLine ann = pAnnotation as AnnotationLine;
                BBPointF loc = ann.LayoutLocation;
                if (!object.Equals(val, loc.Y))
                {
                    ann.LayoutLocation = new BBPointF(loc.X, val);
                }
            }
        }

        /// <summary>
        /// Second line endpoint X of the active annotation, 0 for non-lines; the derived
        /// UpdateLayoutLocationX2 applies changes.
        /// </summary>
        public virtual float LayoutLocationX2
        {
            get
            {
                AnnotationLine ann = ActiveAnnotation as AnnotationLine;
                return ann != null ? ann.LayoutLocation2.X : 0f;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation, value, UpdateLayoutLocationX2);
            }
        }

        /// <summary>
        /// Second endpoint Y, read and written the same way as X2.
        /// </summary>
        public virtual float LayoutLocationY2
        {
            get
            {
                AnnotationLine ann = ActiveAnnotation as AnnotationLine;
                return ann != null ? ann.LayoutLocation2.Y : 0f;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation, value, UpdateLayoutLocationY2);
            }
        }

        /// <summary>
        /// First line endpoint X, written through the base UpdateLayoutLocationX1 updater.
        /// </summary>
        public float LayoutLocationX1
        {
            get
            {
                AnnotationLine ann = ActiveAnnotation as AnnotationLine;
                return ann != null ? ann.LayoutLocation.X : 0f;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation, value, UpdateLayoutLocationX1);
            }
        }

        /// <summary>
        /// First line endpoint Y, written through UpdateLayoutLocationY1.
        /// </summary>
        public float LayoutLocationY1
        {
            get
            {
                AnnotationLine ann = ActiveAnnotation as AnnotationLine;
                    return ann != null ? ann.LayoutLocation.Y : 0f;
                    }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation, value, UpdateLayoutLocationY1);
            }
        }

        /// <summary>
        /// Line length of the active line, 0 otherwise; changes go through the derived
        /// UpdateLineLength.
        /// </summary>
        public virtual float LayoutLength
        {
            get
            {
                AnnotationLine ann = ActiveAnnotation as AnnotationLine;
                return ann != null ? ann.LayoutLength : 0f;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.LayoutLocation, value, UpdateLineLength);
            }
        }

        /// <summary>
        /// Count style reads from the active count annotation and defaults to ByGroup.
        /// </summary>
        public MeasureCountStyleEnum CountStyle
        {
            get
            {
                AnnotationMeasureCount ann = ActiveAnnotation as AnnotationMeasureCount;
                return ann != null ? ann.CountStyle : MeasureCountStyleEnum.ByGroup;
            }
            set
            {
                try
                {
                    // The setter opens its own batch and ends it in finally, without the lock or
                    // permission gate of UpdateAnnotation.
                    m_oBatchAnnotationManager.Begin(ActiveAnnotation.Document, "Edit Count Style");

                    foreach (Annotation ann in ActiveAnnotations)
                    {
                        AnnotationMeasureCount a = ann as AnnotationMeasureCount;
                        // Each count annotation whose style differs is resolved to its group
                        // parent when it is a grouped child, and the parent and all its
                        // GroupChildren get the style. For two selected children of one group, the
                        // first updates the whole group, and the second already holds the new
                        // style so it is skipped.
                        if (a != null && a.CountStyle != value)
                        {
                            AnnotationMeasureCount tmp = null;
                            if (!a.IsGrouped || a.IsGroupedParent)
                            {
                                tmp = a;
                            }
                            else
                            {
                                tmp = a.GroupParent as AnnotationMeasureCount;
                            }

                            tmp.Edit();
                            tmp.CountStyle = value;
                            tmp.Rebuild();

                            foreach (AnnotationMeasureCount ae in tmp.GroupChildren)
                            {
                                ae.Edit();
                                ae.CountStyle = value;
                                ae.Rebuild();
                            }
                            DoViewRefresh();
                        }
                    }
                }
                finally
                {
                    m_oBatchAnnotationManager.End(ActiveAnnotation.Document);
                }
            }
        }

        /// <summary>
        /// Count scale reads from the active count annotation and defaults to 1.
        /// </summary>
        public float CountScale
        {
            get
            {
                AnnotationMeasureCount ann = ActiveAnnotation as AnnotationMeasureCount;
                return ann != null ? ann.Scale : 1F;
            }
            set
            {
                try
                {
                    m_oBatchAnnotationManager.Begin(ActiveAnnotation.Document, "Edit Count Scale");

                    foreach (Annotation ann in ActiveAnnotations)
                    {
                        AnnotationMeasureCount a = ann as AnnotationMeasureCount;
                        // The same group-parent resolution as CountStyle applies; Object.Equals
                        // compares the boxed floats by value, so already matching annotations are
                        // skipped.
                        if (a != null && !Object.Equals(a.Scale, value))
                        {
                            AnnotationMeasureCount tmp = null;
                            if (!a.IsGrouped || a.IsGroupedParent)
                            {
                                tmp = a;
                            }
                            else
                            {
                                tmp = a.GroupParent as AnnotationMeasureCount;
                            }

                            tmp.Edit();
                            tmp.Scale = value;
                            tmp.Rebuild();

                            foreach (AnnotationMeasureCount ae in tmp.GroupChildren)
                            {
                                ae.Edit();
                                ae.Scale = value;
                                ae.Rebuild();
                            }

                            DoViewRefresh();
                        }
                    }
                }
                finally
                {
                    m_oBatchAnnotationManager.End(ActiveAnnotation.Document);
                }
            }
        }

        /// <summary>
        /// ShowCaption returns false as soon as a markup's caption flag is off. The flag carries
        /// over from the previous annotation when a markup has no caption type, so [line with
        /// caption, plain markup] reads true; an empty selection reads false.
        /// </summary>
        public bool ShowCaption
        {
            get
            {
                bool showCaption = false;
                if (ActiveAnnotations != null)
                {
                    foreach (Annotation ann in ActiveAnnotations)
                    {
                        AnnotationMarkup a = ann as AnnotationMarkup;
                        if (a == null)
                            continue;

                        
                        AnnotationLine aLine = ann as AnnotationLine;
                        if(aLine != null)
                            showCaption = aLine.Caption;
                        
                        AnnotationMeasurePerimeter aPerimeter = ann as AnnotationMeasurePerimeter;
                        if (aPerimeter != null)
                            showCaption = aPerimeter.Caption;

                        AnnotationMeasureArea aArea = ann as AnnotationMeasureArea;
                        if (aArea != null)
                            showCaption = aArea.Caption;

                        AnnotationMeasureAngle aAngle = ann as AnnotationMeasureAngle;
                        if (aAngle != null)
                            showCaption = aAngle.Caption;

                        AnnotationMeasureRadius aRadius = ann as AnnotationMeasureRadius;
                        if (aRadius != null)
                            showCaption = aRadius.Caption;

                        AnnotationMeasureDiameter aDiameter = ann as AnnotationMeasureDiameter;
                        if (aDiameter != null)
                            showCaption = aDiameter.Caption;

                        AnnotationMeasureCount aCount = ann as AnnotationMeasureCount;
                        if (aCount != null)
                            showCaption = aCount.Caption;

                        if (!showCaption)
                            return false;
                    }
                }
                return showCaption;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.Caption, value);
            }
        }
		
        /// <summary>
        /// Leader caption reads false if any selected annotation is not a line, otherwise the AND
        /// of all ShowCaptionLeader flags; an empty selection reads true.
        /// </summary>
        public bool ShowCaptionLeaderLine
        {
            get
            {
                bool showLeaderLine = true;
                foreach (Annotation ann in ActiveAnnotations)
                {
                    AnnotationLine aLine = ann as AnnotationLine;
                    if (aLine == null)
                        return false;
                    showLeaderLine &= aLine.ShowCaptionLeader;
                }
                return showLeaderLine;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.ToggleLineCaption, value);
            }
        }
		
        /// <summary>
        /// Only markups with Measurement support are checked, and each must hold exactly the
        /// factory's AllMeasurementsValue mask. When the factory returns null the previous result
        /// carries over; an empty selection reads false.
        /// </summary>
        public bool ShowAllMeasurements
        {
            get
            {
                bool toggleMeasurement = false;

                if (ActiveAnnotations != null)
                {
                    foreach (Annotation ann in ActiveAnnotations)
                    {
                        AnnotationMarkup a = ann as AnnotationMarkup;
                        if (a == null || ((a.SupportedProperties & SupportedAnnotationPropertyEnu.Measurement) != SupportedAnnotationPropertyEnu.Measurement))
                            continue;
					
                        var factory = new MeasurementTypeFactory();
                        var mType = factory.CreateMeasurementType(a);
                        if (mType != null)
                        {
                            toggleMeasurement = a.MeasurementTypes == mType.AllMeasurementsValue;
                        }
					
                        if (!toggleMeasurement)
                        {
                            return false;
                        }
                    }
                }
                return toggleMeasurement;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.ToggleMeasurements, value);
            }
        }
		
        /// <summary>
        /// Centroid reads true only when all selected area measurements show it, and false when
        /// none are selected.
        /// </summary>
        public bool ShowCentroid
        {
            get
            {
                bool centroidOn = false;
                if (ActiveAnnotations != null)
                {
                    foreach (Annotation ann in ActiveAnnotations)
                    {
                        AnnotationMarkup a = ann as AnnotationMarkup;
                        if (a == null)
                            continue;

                        AnnotationMeasureArea aArea = ann as AnnotationMeasureArea;						
                        if (aArea != null)
                        {
                            centroidOn = aArea.ShowCentroid;
                            if(!centroidOn)
                                return false;
                        }
                    }
                }
                return centroidOn;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.ToggleCentroid, value);
            }
        }
		
        /// <summary>
        /// BlendMode reads true if any ink, line or shape annotation uses a mode other than Normal;
        /// for an annotation matching more than one type, the later cast's mode wins.
        /// </summary>
        public bool BlendMode
        {
            get
            {
                bool blendMode = false;
                foreach (Annotation ann in ActiveAnnotations)
                {
                    AnnotationInk pInk = ann as AnnotationInk;
                    BlendModeEnum mode = BlendModeEnum.Normal;
                    if (pInk != null)
                        mode = pInk.BlendMode;
                    AnnotationLine pLine = ann as AnnotationLine;
                    if (pLine != null)
                        mode = pLine.BlendMode;
                    AnnotationShapeBase pShape = ann as AnnotationShapeBase;
                    if (pShape != null)
                        mode = pShape.BlendMode;
                    blendMode |= (mode != BlendModeEnum.Normal);
                }
                return blendMode;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.IsBlendMode, value);
            }
        }

        /// <summary>
        /// Gets or Sets the Bold state of the selected text in an annotation.  If the styles in the selection
        /// do not have a consistent bold state then Bold will be false.
        /// </summary>
        public virtual bool Bold
        {
            // Bold reads true only if every element in the selection range of markups supporting
            // FontBold has Bold or BoldItalic style; it stops at the first element that has
            // neither.
            get
            {
                bool bold = false;
                foreach (Annotation ann in ActiveAnnotations)
                {
                    AnnotationMarkup a = ann as AnnotationMarkup;
                    if (a == null)
                        continue;
                    if ((a.SupportedProperties & SupportedAnnotationPropertyEnu.FontBold) != SupportedAnnotationPropertyEnu.FontBold)
                        continue;
	
                    var richText = a.RichText;
                    if (ann == null || richText == null)
                        continue;
                    List<AElement> elementsInRange = GetSelectedTextElements(a);
                    foreach (var element in elementsInRange)
                    {
                        bold = element.FontStyle == Standard14.FontStyleEnu.Bold || element.FontStyle == Standard14.FontStyleEnu.BoldItalic;
                        if (!bold) // If not bold found, no need to break down further
                            return bold;
                    }
                }
                return bold;
            }
            set
            {
                UpdateTextEditingAnnotation(true, AnnotationPropertyEnu.FontBold, value);
            }
        }

        /// <summary>
        /// Gets or Sets the Italic state of the selected text in an annotation.  If the styles in the selection
        /// do not have a consistent italic state then Italic will be false.
        /// </summary>
        public virtual bool Italic
        {
            // Italic uses the same rule as Bold, accepting Italic or BoldItalic.
            get
            {
                bool italic = false;
                foreach (Annotation ann in ActiveAnnotations)
                {
                    AnnotationMarkup a = ann as AnnotationMarkup;
                    if (a == null)
                        continue;
                    if ((a.SupportedProperties & SupportedAnnotationPropertyEnu.FontItalic) !=
                        SupportedAnnotationPropertyEnu.FontItalic)
                         continue;
	
                    var richText = a.RichText;
                    if (ann == null || richText == null)
                        continue;
                    List<AElement> elementsInRange = GetSelectedTextElements(a);
                    foreach (var element in elementsInRange)
                    {
                        italic = element.FontStyle == Standard14.FontStyleEnu.Italic || element.FontStyle == Standard14.FontStyleEnu.BoldItalic;
                        if (!italic) // If not italic found, no need to break down further
                            return italic;
                    }
                }
                return italic;
            }
            set
            {
                UpdateTextEditingAnnotation(true, AnnotationPropertyEnu.FontItalic, value);
            }
        }

        /// <summary>
        /// Shape of the active free text, Normal for any other type.
        /// </summary>
        public virtual AnnotationFreeText.FreeTextShapeEnu TextShape
        {
            get
            {
                if (ActiveAnnotation != null && ActiveAnnotation is AnnotationFreeText)
                {
                    return ((ActiveAnnotation as AnnotationFreeText) as AnnotationFreeText).Shape;
                }
                return AnnotationFreeText.FreeTextShapeEnu.Normal;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.TextShape, value);
            }
        }

        /// <summary>
        /// Cloud size folds BorderEffectIntensity; a mismatch and an empty selection both read 2.0.
        /// </summary>
        public virtual float? LineStyleCloudSize
        {
            get
            {
                float? cloudSize = null;
                if (ActiveAnnotations != null)
                {
                    foreach (Annotation ann in ActiveAnnotations)
                    {
                        if (!cloudSize.HasValue)
                            cloudSize = ann.BorderEffectIntensity;
                        else if (cloudSize.GetValueOrDefault() != ann.BorderEffectIntensity || !cloudSize.HasValue)
                            return 2.0F;
                    }
                }
                return (cloudSize.HasValue) ? cloudSize.Value : 2.0F;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.AnnotationCloudSize, value);
            }
        }

        /// <summary>
        /// Invert reads true if any selected markup has an inverted border effect.
        /// </summary>
        public bool InvertCloud
        {
            get
            {
                bool flag = false;
                foreach (Annotation ann in ActiveAnnotations)
                {
                    AnnotationMarkup a = ann as AnnotationMarkup;
                    if (a != null)
                        flag |= a.BorderEffectInverted;
                }
                return flag;
            }
            set
            {
                // The setter changes only the active annotation, in a batch named after its
                // DisplayText, with no lock or permission check.
                Annotation pAnnotation = ActiveAnnotation;
                if (pAnnotation == null)
                    return;

                var pAnnotationMarkup = pAnnotation as AnnotationMarkup;
                if (pAnnotationMarkup == null)
                    return;

                try
                {
                    m_oBatchAnnotationManager.Begin(pAnnotationMarkup.Document, string.Format("Invert '{0}'", pAnnotationMarkup.DisplayText));

                    pAnnotation.Edit();
                    pAnnotation.BorderEffectInverted = value;
                    pAnnotation.Rebuild();
                }
                finally
                {
                    // The batch end and the refresh both run in finally, so the view is refreshed
                    // even when the edit throws.
                    m_oBatchAnnotationManager.End(pAnnotationMarkup.Document);
                    DoViewRefresh();
                }
            }
        }

        /// <summary>
        /// Autosize reads true only if every selected free text has it on; other types are skipped
        /// and none selected reads false.
        /// </summary>
        public bool AutoSizeFont
        {
            get
            {
                bool sizeFont = false;
                if (ActiveAnnotations != null)
                {
                    foreach (Annotation ann in ActiveAnnotations)
                    {
                        AnnotationMarkup a = ann as AnnotationMarkup;
                        AnnotationFreeText aFreeText = ann as AnnotationFreeText;
                        if (a == null || aFreeText == null)
                            continue;

                        sizeFont = aFreeText.Autosize;
                        if (!sizeFont)
                            return false;
                    }
                }
                return sizeFont;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.Autosize, value);
            }
        }

        /// <summary>
        /// Line height of the active markup's rich text, 0 otherwise; the setter applies it to the
        /// selection range.
        /// </summary>
        public float LineSpace
        {
            get
            {
                var annotation = ActiveAnnotation as AnnotationMarkup;
                if (annotation != null)
                    return annotation.RichText.DefaultLineHeight;

                return 0;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.TextLineSpace, value);
            }
        }

        /// <summary>
        /// Margin of the active markup's rich text body, 0 otherwise; it is written through the
        /// Padding case.
        /// </summary>
        public float Margin
        {
            get
            {
                var annotation = ActiveAnnotation as AnnotationMarkup;
                if (annotation != null)
                    return annotation.RichText.Body.Margin;

                return 0;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.Padding, value);
            }
        }

        /// <summary>
        /// Underline mode of the active underline annotation, Solid for other types.
        /// </summary>
        public virtual AnnotationUnderline.UnderlineModeEnum UnderlineStyle
        {
            get
            {
                var under = ActiveAnnotation as AnnotationUnderline;
                if (under != null)
                {
                    return under.Mode;
                }
                return AnnotationUnderline.UnderlineModeEnum.Solid;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.UnderlineMode, value);
            }
        }

        /// <summary>
        /// Vertical alignment folds over markups supporting VJustification; a mismatch and an empty
        /// result both read Top.
        /// </summary>
        public PDFRichText.VJustificationEnu FontVAlignment
        {
            get
            {
                PDFRichText.VJustificationEnu? fontVAlignment = null;

                foreach (Annotation Ann in ActiveAnnotations)
                {
                    var ann = Ann as AnnotationMarkup;
                    if (ann == null)
                        continue;

                    if ((ann.SupportedProperties & SupportedAnnotationPropertyEnu.VJustification) == SupportedAnnotationPropertyEnu.VJustification)
                    {
                        if (!fontVAlignment.HasValue)
                        {
                            fontVAlignment = ann.RichText.Body.VJustification;
                        }
                        else
                        {
                            if (fontVAlignment.GetValueOrDefault() != ann.RichText.Body.VJustification || !fontVAlignment.HasValue)
                                return PDFRichText.VJustificationEnu.Top;
                        }
                    }
                }

                if (fontVAlignment != null)
                {
                    return fontVAlignment.Value;
                }

                return PDFRichText.VJustificationEnu.Top;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.TextVAlign, value);
            }
        }

        /// <summary>
        /// Icon is the Name of the active text annotation, empty for other types.
        /// </summary>
        public string Icon
        {
            get
            {
                var text = ActiveAnnotation as AnnotationText;
                if(text != null)
                  return text.Name;

                return string.Empty;
            }
            set
            {
                UpdateAnnotation(true, AnnotationPropertyEnu.AnnotationName, value);
            }
        }

        /// <summary>
        /// Returns the rich text elements inside the derived class's selection range, used by the
        /// underline, strikethrough, subscript, superscript, bold and italic getters.
        /// </summary>
        protected virtual List<AElement> GetSelectedTextElements(AnnotationMarkup pMarkup)
        {
            int startIndex = GetTextSelectionStart();
            int endIndex = GetTextSelectionEnd(pMarkup);

            // An out-of-range selection is reset to 0..0 before the lookup; with 10 characters, a
            // range of 4..12 becomes 0..0, while 4..10 is kept because the end may equal Count.
            if (startIndex >= pMarkup.RichText.Count || endIndex > pMarkup.RichText.Count)
            {
                startIndex = 0;
                endIndex = 0;
            }
            return pMarkup.RichText.GetElementsInRange(startIndex, endIndex);
        }

        /// <summary>
        /// Returns whether or not any of the currently selected markups are replies.
        /// </summary>
        /// <returns>true if any are replies</returns>
        public bool ReplySelected()
        {
            // True if any selected text annotation is a reply, meaning both InReplyToRoot and
            // InReplyTo are set, and is not a grouped child.
            bool selectedReply = false;
            foreach (Annotation ann in ActiveAnnotations)
            {
                AnnotationText annText = ann as AnnotationText;
                selectedReply |= annText != null
                                 && annText.InReplyToRoot != null
                                 && annText.InReplyTo != null
                                 && !annText.IsGroupedChild;
            }
            
            return selectedReply;
        }

        #endregion
    }

}
