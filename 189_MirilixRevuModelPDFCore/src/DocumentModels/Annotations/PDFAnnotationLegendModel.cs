/*
 * Presents a legend stamp annotation as an editable model. Each property is read from the
 * MarkupLegend that belongs to the wrapped stamp, and each change is written to every legend in
 * that legend's linked set. ActiveMarkupLegend is evaluated again on every access, and each getter
 * falls back to a fixed default when its null-conditional chain yields null. Most setters follow
 * the same order: suspend notification, start a document transaction, assign the value to each
 * linked legend and rebuild its stamp, end the transaction, resume and notify, then ask the
 * refresh dispatcher to redraw. Description columns are stored as string keys, and two private
 * mappers convert them to and from display items.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Fonts;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Legend;
using DradeZa.OptionalContent;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.DocumentModel;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Layers;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// PDF implementation of the legend annotation type.
    /// </summary>
    public class PDFAnnotationLegendModel : PDFAnnotationMarkupModel, IAnnotationLegendModel
    {
        #region Properties

        /// <summary>
        /// Typed view of the wrapped annotation. The getters and setters use it to reach the stamp,
        /// its document, its active page and its display text.
        /// </summary>
        private AnnotationBRXStamp SourceAnnotation
        {
            // The as cast yields null instead of throwing when _annotation is not an
            // AnnotationBRXStamp. The members below dereference SourceAnnotation directly, so they
            // depend on the wrapped annotation being a stamp.
            get { return _annotation as AnnotationBRXStamp; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Takes only an AnnotationBRXStamp and passes it to the markup base constructor. No legend
        /// state is cached here, because ActiveMarkupLegend resolves the legend again on each
        /// access.
        /// </summary>
        internal PDFAnnotationLegendModel(AnnotationBRXStamp pAnnotationMarkup)
            : base(pAnnotationMarkup)
        {

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Resolves the MarkupLegend for the wrapped stamp on every access instead of storing it.
        /// Each read or write therefore sees the stamp's current state, and the lookup, sometimes
        /// followed by a construction, is repeated every time the property is used.
        /// </summary>
        private MarkupLegend ActiveMarkupLegend
        {
            get
            {
                // The first choice is the legend that GetAsMarkupLegend already associates with
                // this stamp.
                MarkupLegend legend = MarkupLegend.GetAsMarkupLegend(SourceAnnotation);
                if(legend != null)
                {
                    return legend;
                }
                else if(SourceAnnotation.ActivePage != null)
                {
                    // If no existing legend is found but the stamp has an active page, a new
                    // MarkupLegend is built from the stamp and that page.
                    return new MarkupLegend(SourceAnnotation, SourceAnnotation.ActivePage);
                }

                // The last resort builds a legend from the stamp alone. In both fallback branches,
                // two accesses within one setter can work on two separate MarkupLegend objects
                // built for the same stamp.
                return new MarkupLegend(SourceAnnotation);
            }
        }
        #endregion

        #region ILegendModel Implementation

        /// <summary>
        /// Gets or sets the layer containing this legend.
        /// </summary>
        public ILayerModel Layer
        {
            get
            {
                // The legend's layer is the optional content group attached to its stamp. A group
                // that is not an OCGroup fails the as cast and is reported as no layer.
                OCGroup group = ActiveMarkupLegend?.Stamp.GetOptionalContentGroup() as OCGroup;
                if(group == null)
                {
                    return null;
                }

                // Maps the group back to the document's layer model by the group's key. The result
                // is null when the annotation has no page; otherwise it is whatever FindLayer
                // returns for that key.
                return Page?.DocumentModel.Layers.FindLayer(group?.Key);
            }
            set
            {
                // Reads the current layer through the getter above, so the comparison uses the
                // same lookup that callers see.
                ILayerModel oldLayer = Layer;
                // Acts only on a real change. Example: old key K1 and new key K1 does nothing and
                // raises no notification. Old K1 and new K2 updates the layer. Old K1 and new null
                // clears it. Old null and new null does nothing.
                if((value == null && oldLayer != null) || (value != null && oldLayer?.Key != value.Key))
                {
                    // Paired with ResumeAndNotifyPropertyChanged at the end of this block. That
                    // call runs even when the document check or the null linked set skips the
                    // update.
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.Layer));

                    // The document check on the next line reads pdfModel.OCGroup, so any non-null
                    // value is expected to be a PDFLayerModel.
                    PDFLayerModel pdfModel = value as PDFLayerModel;
                    // The layer must belong to the same PDF document as the annotation. A null
                    // value passes this check so the layer can be cleared. A layer from another
                    // document updates nothing, but notification still resumes below.
                    if(value == null || _annotation.Document == pdfModel.OCGroup.OCProperties.Document)
                    {
                        // LinkedLegends is the set of legends that share this change. Every stamp
                        // in the set is moved to the new group, not only the wrapped one.
                        IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                        if(linkedLegends != null)
                        {
                            // Every group assignment happens between this TransactionStart and the
                            // TransactionEnd after the loop. The label is the localized edit
                            // format filled with the annotation's display text.
                            SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));
                            foreach(MarkupLegend legend in linkedLegends)
                            {
                                // When value is null, pdfModel is also null, so null is passed as
                                // the optional content group for each linked stamp.
                                legend.Stamp.SetOptionalContentGroup(pdfModel?.OCGroup);
                                // Rebuilds each stamp after its group changes, passing UpperLeft
                                // as the anchor to preserve. Every setter in this class passes the
                                // same anchor.
                                legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                            }
                            SourceAnnotation.Document.TransactionEnd();

                            // Here the refresh runs inside the linked-legends branch and before
                            // notification resumes. Most other setters refresh after they notify.
                            Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                        }
                    }

                    // Raises the Layer change once, after all linked stamps have been updated.
                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.Layer));
                }
            }
        }

        /// <summary>
        /// Getter/setter for Subject associated with a legend.
        /// </summary>
        public string Subject
        {
            get
            {
                // Subject is read directly from the stamp, not from a legend-level setting. The
                // result can be null.
                return ActiveMarkupLegend?.Stamp.Subject;
            }
            set
            {
                // When LinkedLegends is null, this setter returns without touching the document,
                // raising notification or refreshing. The other setters apply the same rule.
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    // Suspend comes before the transaction, and its matching resume comes only
                    // after TransactionEnd. Notification therefore never reports a half-applied
                    // edit across the linked legends.
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.Subject));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Writes the subject onto each linked legend's stamp, so every legend in
                        // the set shows the same subject.
                        legend.Stamp.Subject = value;
                        // Each stamp is rebuilt right after it changes, within the same
                        // transaction, so the visible content matches the new value.
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.Subject));

                    // Subject is the only setter that requests RefreshTypeEnum.Data instead of
                    // DataAndAppearance.
                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.Data);
                }
            }
        }

        /// <summary>
        /// Getter/setter for font color associated with a legend.
        /// </summary>
        public BBColor FontColor
        {
            get
            {
                // Transparent is returned when the null-conditional chain yields no color.
                return ActiveMarkupLegend?.FontColor ?? BBColor.Transparent;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.FontColor));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Font color is stored on the legend itself rather than on its stamp. Each
                        // linked legend receives the same value.
                        legend.FontColor = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.FontColor));

                    // DataAndAppearance is requested after notification, because a color change
                    // affects how the legend is drawn.
                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter for line weight associated with a legend.
        /// </summary>
        public float LineWeight
        {
            get
            {
                // LineWeight is stored in the legend's LineWidth. The fallback is 0 when the chain
                // yields nothing.
                return ActiveMarkupLegend?.LineWidth ?? 0;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.LineWeight));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // The same width is written to every linked legend, so linked legends with
                        // different widths all end up with this one value.
                        legend.LineWidth = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.LineWeight));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter for fill color associated with a legend.
        /// </summary>
        public BBColor FillColor
        {
            get
            {
                // Transparent is the fallback fill, matching the FontColor getter's default.
                return ActiveMarkupLegend?.FillColor ?? BBColor.Transparent;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    // nameof(IFillColorable.FillColor) evaluates to "FillColor", the same string
                    // as this property's name. Listeners keyed on the property name still match.
                    SuspendPropertyChanged(nameof(IFillColorable.FillColor));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Fill color is a legend-level setting. Each linked legend is set and
                        // rebuilt in turn.
                        legend.FillColor = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IFillColorable.FillColor));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter for fill opacity associated with a legend.
        /// </summary>
        public float FillOpacity
        {
            get
            {
                // The fallback of 1.0f is full opacity for the fill.
                return ActiveMarkupLegend?.FillOpacity ?? 1.0f;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    // The notification name comes from IFillOpacitable, and nameof reduces it to
                    // "FillOpacity".
                    SuspendPropertyChanged(nameof(IFillOpacitable.FillOpacity));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Writes the fill opacity to each linked legend before that legend's stamp
                        // is rebuilt.
                        legend.FillOpacity = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IFillOpacitable.FillOpacity));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter for line color associated with a legend.
        /// </summary>
        public BBColor LineColor
        {
            get
            {
                // Line color is read from the stamp's own Color, not from a legend field. It falls
                // back to Transparent.
                return ActiveMarkupLegend?.Stamp.Color ?? BBColor.Transparent;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(ILineColorable.LineColor));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // The setter writes back to Stamp.Color, the same place the getter reads.
                        legend.Stamp.Color = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(ILineColorable.LineColor));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter for opacity associated with a legend.
        /// </summary>
        public float Opacity
        {
            get
            {
                // Overall opacity falls back to 1.0f, the same default the FillOpacity getter
                // uses.
                return ActiveMarkupLegend?.Opacity ?? 1.0f;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IOpacitable.Opacity));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Opacity is set per linked legend, and then that legend's stamp is
                        // rebuilt.
                        legend.Opacity = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IOpacitable.Opacity));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter for scale of the symbols within a legend.
        /// </summary>
        public float SymbolScale
        {
            get
            {
                // Symbol scale falls back to 1.0f, meaning the symbols are not scaled.
                return ActiveMarkupLegend?.SymbolScale ?? 1.0f;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.SymbolScale));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // The scale is applied to each linked legend and its stamp is rebuilt.
                        // Every legend in the set therefore draws its symbols at the same scale.
                        legend.SymbolScale = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.SymbolScale));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter for the style of the legend.
        /// </summary>
        public LegendTableStyle TableStyle
        {
            get
            {
                // Gridlines is the fallback table style.
                return ActiveMarkupLegend?.TableStyle ?? LegendTableStyle.Gridlines;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.TableStyle));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // The table style is assigned per linked legend, followed by a rebuild.
                        legend.TableStyle = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.TableStyle));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter for the default font of the legend.
        /// </summary>
        public IFontItem Font
        {
            get
            {

                // Uses the legend's first font item. When that chain yields null, it falls back to
                // Helvetica from the PDF factory worker's font cache.
                return ActiveMarkupLegend?.GetFirstFontItem() ?? PDFFactory.Worker.GetFontCache().Helvetica;
            }
            set
            {
                // Returns early in three cases: the value is null, it is the current instance, or
                // it has the same FamilyName as the current font. Example: current Helvetica and a
                // different Helvetica item with the same family name causes no change. This check
                // reads the Font getter, which resolves ActiveMarkupLegend each time.
                if(value == null || Font == value || (Font  != null && value != null && Font.FamilyName == value.FamilyName))
                {
                    return;
                }

                // FontStyles supplies the style flag combinations the legend uses. The loop below
                // derives one font entry for each of them.
                HashSet<Standard14.FontStyleEnu> linkedLegendStyles = ActiveMarkupLegend?.FontStyles;
                if(linkedLegendStyles != null)
                {
                    // The set passed to SetFonts later. It is built before the transaction opens.
                    HashSet<AFontItem> fonts = new HashSet<AFontItem>();
                    foreach(var style in linkedLegendStyles)
                    {
                        // Decodes each style's flags. Example: Bold|Italic gives bold=true and
                        // italic=true. Bold alone gives bold=true and italic=false. None gives
                        // both false.
                        bool italic = ((style & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic);
                        bool bold = ((style & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold);
                        // The incoming font must be an AFontItem. Bold and Italic are written onto
                        // the object obtained from that cast before it is added to the set.
                        AFontItem font = value as AFontItem;
                        font.Bold = bold;
                        font.Italic = italic;
                        fonts.Add(font);
                    }

                    // The linked set is fetched after the fonts are prepared, through a fresh
                    // ActiveMarkupLegend access.
                    IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                    if(linkedLegends != null)
                    {
                        SuspendPropertyChanged(nameof(IAnnotationLegendModel.Font));

                        SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                        foreach(MarkupLegend legend in linkedLegends)
                        {
                            // Stamp.Edit runs before the fonts change, and Stamp.Rebuild runs
                            // after RebuildStamp. This is the only setter that uses this extra
                            // pair of calls around its change.
                            legend.Stamp.Edit();
                            // Each linked legend receives the same font set.
                            legend.SetFonts(fonts);
                            legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                            legend.Stamp.Rebuild();
                        }

                        // The transaction closes only after every linked legend has been updated
                        // with new fonts and rebuilt.
                        SourceAnnotation.Document.TransactionEnd();

                        ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.Font));

                        Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                    }
                }
            }
        }

        /// <summary>
        /// Title of the Legend.
        /// </summary>
        public string Title
        {
            get
            {
                // The title can be null when the chain yields no legend.
                return ActiveMarkupLegend?.Title;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    // Records whether any legend's retitle should cause dependent measurements to
                    // be updated after the loop.
                    bool retrigMeasurements = false;
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.Title));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // This comparison must run before the assignment two lines below, because
                        // afterwards every title equals value. A legend counts only if its title
                        // actually changes and its stamp has an activation state other than None.
                        // Example: with two linked legends where one already has the new title,
                        // only the other can set the flag.
                        if(legend.Title != value && legend.Stamp != null && legend.Stamp.ActivationState != Annotation.ActivationStateEnu.None)
                        {
                            retrigMeasurements = true;
                        }

                        // The assignment and rebuild happen for every linked legend, whether or
                        // not its title differed.
                        legend.Title = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    if(retrigMeasurements)
                    {
                        // Measurements that reference the "Legend" column are updated inside the
                        // same transaction, so they belong to the same edit. The document is taken
                        // from a fresh ActiveMarkupLegend access.
                        MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(ActiveMarkupLegend?.Document, "Legend");
                    }

                    // The transaction closes after both the title writes and any measurement
                    // update.
                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.Title));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Whether or not the title is displayed.
        /// </summary>
        public bool ShowTitle
        {
            get
            {
                // The title is shown by default when the chain yields no value.
                return ActiveMarkupLegend?.ShowTitle ?? true;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.ShowTitle));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // The visibility flag is copied to each linked legend, and each one is
                        // rebuilt so it gains or loses its title row.
                        legend.ShowTitle = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.ShowTitle));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }



        /// <summary>
        /// Getter for the title font size to display in the legend.
        /// </summary>
        public float TitleFontSize
        {
            get
            {
                // Twelve is the fallback title font size.
                return ActiveMarkupLegend?.TitleFontSize ?? 12;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.TitleFontSize));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX,
                        SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // The same size is assigned to every linked legend's title and then
                        // rebuilt.
                        legend.TitleFontSize = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.TitleFontSize));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Setter if the title font is bold.
        /// </summary>
        public bool IsTitleBold
        {
            get
            {
                // Tests only the Bold bit. Example: Bold|Italic gives true, Italic gives false,
                // and no style gives false.
                return ((ActiveMarkupLegend?.TitleFontStyle ?? Standard14.FontStyleEnu.None) & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold;
            }
            set
            {
                // Builds the complete new title style from the current one. Italic is kept if it
                // is set, any other bit is not carried over, and Bold is added when value is true.
                // Example: current Bold|Italic with value false gives Italic. Current None with
                // value true gives Bold.
                Standard14.FontStyleEnu fontStyle = ((ActiveMarkupLegend?.TitleFontStyle ?? Standard14.FontStyleEnu.None) & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic ? Standard14.FontStyleEnu.Italic : Standard14.FontStyleEnu.None;
                if(value)
                {
                    fontStyle |= Standard14.FontStyleEnu.Bold;
                }

                // The style is computed before the linked set is fetched, from the active legend
                // only.
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.IsTitleBold));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // One computed style is written to every linked legend. Linked legends
                        // whose italic setting differed from the active legend's all take the
                        // active legend's italic setting along with the new bold value.
                        legend.TitleFontStyle = fontStyle;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.IsTitleBold));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Setter if the title font is italic.
        /// </summary>
        public bool IsTitleItalic
        {
            get
            {
                // Tests only the Italic bit of the title style, with None as the fallback.
                return ((ActiveMarkupLegend?.TitleFontStyle ?? Standard14.FontStyleEnu.None) & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic;
            }
            set
            {
                // Mirror of the bold setter. Bold is kept if it is set, and Italic is added when
                // value is true. Example: current Bold with value true gives Bold|Italic. Current
                // Italic with value false gives None.
                Standard14.FontStyleEnu fontStyle = ((ActiveMarkupLegend?.TitleFontStyle ?? Standard14.FontStyleEnu.None) & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold ? Standard14.FontStyleEnu.Bold : Standard14.FontStyleEnu.None;
                if(value)
                {
                    fontStyle |= Standard14.FontStyleEnu.Italic;
                }

                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.IsTitleItalic));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Every linked legend receives the style computed from the active legend,
                        // including its bold bit.
                        legend.TitleFontStyle = fontStyle;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.IsTitleItalic));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter if the title font is underlined.
        /// </summary>
        public bool IsTitleUnderline
        {
            get
            {
                // Underline is stored as a separate flag, not as a bit in TitleFontStyle. It
                // defaults to false.
                return ActiveMarkupLegend?.TitleUnderline ?? false;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.IsTitleUnderline));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Sets the title underline flag on each linked legend and rebuilds its
                        // stamp.
                        legend.TitleUnderline = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.IsTitleUnderline));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter if the title font is struck through.
        /// </summary>
        public bool IsTitleStrikeThrough
        {
            get
            {
                // Strikethrough is also a separate flag, false by default.
                return ActiveMarkupLegend?.TitleStrikethrough ?? false;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.IsTitleStrikeThrough));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Applies the title strikethrough flag to each linked legend, then
                        // rebuilds it.
                        legend.TitleStrikethrough = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.IsTitleStrikeThrough));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter for the column font size to display in the legend.
        /// </summary>
        public float CellFontSize
        {
            get
            {
                // Cell settings map to the legend's Body fields. Cell font size reads BodyFontSize
                // and falls back to 12.
                return ActiveMarkupLegend?.BodyFontSize ?? 12;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.CellFontSize));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX,
                        SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Writes BodyFontSize for each linked legend before rebuilding it.
                        legend.BodyFontSize = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.CellFontSize));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/Setter for the cell alignment within the column.
        /// </summary>
        public HorizontalAlignmentEnum CellHorizontalAlignment
        {
            get
            {
                // Cell alignment maps to the legend's Alignment and falls back to Left.
                return ActiveMarkupLegend?.Alignment ?? HorizontalAlignmentEnum.Left;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.CellHorizontalAlignment));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Every linked legend receives the same alignment and is rebuilt.
                        legend.Alignment = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.CellHorizontalAlignment));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Setter if the cell font is bold.
        /// </summary>
        public bool IsCellBold
        {
            get
            {
                // Tests the Bold bit of BodyFontStyle, with None as the fallback.
                return ((ActiveMarkupLegend?.BodyFontStyle ?? Standard14.FontStyleEnu.None) & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold;
            }
            set
            {
                // Keeps only the Italic bit of the current body style and then adds Bold when
                // value is true. Example: current Italic with value true gives Italic|Bold.
                Standard14.FontStyleEnu fontStyle = ((ActiveMarkupLegend?.BodyFontStyle ?? Standard14.FontStyleEnu.None) & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic ? Standard14.FontStyleEnu.Italic : Standard14.FontStyleEnu.None;
                if(value)
                {
                    fontStyle |= Standard14.FontStyleEnu.Bold;
                }

                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.IsCellBold));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // The body style computed from the active legend is written to every
                        // linked legend.
                        legend.BodyFontStyle = fontStyle;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.IsCellBold));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Setter if the cell font is italic.
        /// </summary>
        public bool IsCellItalic
        {
            get
            {
                // Tests the Italic bit of BodyFontStyle.
                return ((ActiveMarkupLegend?.BodyFontStyle ?? Standard14.FontStyleEnu.None) & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic;
            }
            set
            {
                // Keeps only the Bold bit of the current body style and then adds Italic when
                // value is true. Example: current Bold|Italic with value false gives Bold.
                Standard14.FontStyleEnu fontStyle = ((ActiveMarkupLegend?.BodyFontStyle ?? Standard14.FontStyleEnu.None) & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold ? Standard14.FontStyleEnu.Bold: Standard14.FontStyleEnu.None;
                if(value)
                {
                    fontStyle |= Standard14.FontStyleEnu.Italic;
                }

                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.IsCellItalic));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // The same body style goes to each linked legend, followed by a rebuild.
                        legend.BodyFontStyle = fontStyle;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.IsCellItalic));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter if the cell font is underlined.
        /// </summary>
        public bool IsCellUnderline
        {
            get
            {
                // The body underline flag defaults to false.
                return ActiveMarkupLegend?.BodyUnderline ?? false;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.IsCellUnderline));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Sets BodyUnderline on each linked legend.
                        legend.BodyUnderline = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.IsCellUnderline));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter if the cell font is struck through.
        /// </summary>
        public bool IsCellStrikeThrough
        {
            get
            {
                // The body strikethrough flag defaults to false.
                return ActiveMarkupLegend?.BodyStrikethrough ?? false;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.IsCellStrikeThrough));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Sets BodyStrikethrough on each linked legend and rebuilds it.
                        legend.BodyStrikethrough = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.IsCellStrikeThrough));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/Setter for the cell margin within the column.
        /// </summary>
        public float Margin
        {
            get
            {
                // The cell margin falls back to 0 when the chain yields nothing.
                return ActiveMarkupLegend?.Margin ?? 0;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.Margin));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // The margin is applied per linked legend, and each stamp is rebuilt after
                        // its own change.
                        legend.Margin = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.Margin));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter for the column header font size to display in the legend.
        /// </summary>
        public float ColumnHeaderFontSize
        {
            get
            {
                // Column header settings map to the legend's Header fields. The header font size
                // falls back to 12.
                return ActiveMarkupLegend?.HeaderFontSize ?? 12;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.ColumnHeaderFontSize));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX,
                        SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Writes HeaderFontSize to each linked legend.
                        legend.HeaderFontSize = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.ColumnHeaderFontSize));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Setter if the column header font is bold.
        /// </summary>
        public bool IsColumnHeaderBold
        {
            get
            {
                // Tests the Bold bit of HeaderFontStyle.
                return ((ActiveMarkupLegend?.HeaderFontStyle ?? Standard14.FontStyleEnu.None) & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold;
            }
            set
            {
                // Keeps only the Italic bit of the current header style and adds Bold when value
                // is true. Example: current Bold with value false gives None.
                Standard14.FontStyleEnu fontStyle = ((ActiveMarkupLegend?.HeaderFontStyle ?? Standard14.FontStyleEnu.None) & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic ? Standard14.FontStyleEnu.Italic : Standard14.FontStyleEnu.None;
                if(value)
                {
                    fontStyle |= Standard14.FontStyleEnu.Bold;
                }

                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.IsColumnHeaderBold));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Every linked legend's header style becomes the style computed from the
                        // active legend.
                        legend.HeaderFontStyle = fontStyle;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.IsColumnHeaderBold));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Setter if the column header font is italic.
        /// </summary>
        public bool IsColumnHeaderItalic
        {
            get
            {
                // Tests the Italic bit of HeaderFontStyle.
                return ((ActiveMarkupLegend?.HeaderFontStyle ?? Standard14.FontStyleEnu.None) & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic;
            }
            set
            {
                // Keeps only the Bold bit of the current header style and adds Italic when value
                // is true. Example: current None with value true gives Italic.
                Standard14.FontStyleEnu fontStyle = ((ActiveMarkupLegend?.HeaderFontStyle ?? Standard14.FontStyleEnu.None) & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold ? Standard14.FontStyleEnu.Bold : Standard14.FontStyleEnu.None;
                if(value)
                {
                    fontStyle |= Standard14.FontStyleEnu.Italic;
                }

                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.IsColumnHeaderItalic));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Applies the computed header style to each linked legend and rebuilds it.
                        legend.HeaderFontStyle = fontStyle;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.IsColumnHeaderItalic));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter if the column header font is underlined.
        /// </summary>
        public bool IsColumnHeaderUnderline
        {
            get
            {
                // The header underline flag defaults to false.
                return ActiveMarkupLegend?.HeaderUnderline ?? false;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.IsColumnHeaderUnderline));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Sets HeaderUnderline on each linked legend.
                        legend.HeaderUnderline = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.IsColumnHeaderUnderline));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/setter if the column header font is struck through.
        /// </summary>
        public bool IsColumnHeaderStrikeThrough
        {
            get
            {
                // The header strikethrough flag defaults to false.
                return ActiveMarkupLegend?.HeaderStrikethrough ?? false;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.IsColumnHeaderStrikeThrough));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Sets HeaderStrikethrough on each linked legend, followed by a rebuild.
                        legend.HeaderStrikethrough = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.IsColumnHeaderStrikeThrough));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/Setter for the when to show description info in the legend.
        /// </summary>
        public LegendDescriptionDisplayItem DescriptionDisplay
        {
            get
            {
                // Converts the stored description key into a display item. If the chain yields a
                // null key, it reaches the Custom branch of DescriptionDisplayFromKey.
                return DescriptionDisplayFromKey(ActiveMarkupLegend?.DescriptionKey);
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.DescriptionDisplay));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Converts the item back to a key for each legend. An item whose
                        // ColumnType matches no case gives a null key.
                        legend.SetDescriptionKey(KeyFromDescriptionDisplay(value));
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }
                    // The transaction ends after all linked legends have their new description key
                    // and rebuilt stamp.
                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.DescriptionDisplay));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/Setter for the custom source 
        /// </summary>
        public List<int> CustomSourcePages
        {
            get
            {
                // Returns a new empty list when ActiveMarkupLegend is null.
                if(ActiveMarkupLegend == null)
                {
                    return new List<int>();
                }

                // Otherwise returns the legend's CustomPageRange as the list of custom pages.
                return ActiveMarkupLegend.CustomPageRange;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    // The list is converted once, before the loop, into the range string that
                    // SetPageRange expects. The same string is used for every linked legend.
                    string customPagesStr = PDFUtil.ParsePageListToRanges(value, string.Empty, string.Empty);
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.CustomSourcePages));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // Setting pages also sets the range type to Custom. Assigning this
                        // property therefore puts each linked legend in custom mode, whatever
                        // SourcePagesType was before.
                        legend.SetPageRange(Mirilix.Types.Core.Enums.PageRangeFlags.Custom, customPagesStr);
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }
                    SourceAnnotation.Document.TransactionEnd();

                    // Resumes without raising the single-property change. The broader notification
                    // on the next line follows instead.
                    ResumePropertyChanged(nameof(IAnnotationLegendModel.CustomSourcePages));
                    // Update the rest of the legend properties, as they need to change too
                    NotifyPropertyChanged(null);

                    // The refresh runs after the broad notification, once all linked legends have
                    // their new page range.
                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Getter/Setter for the legend source pages type
        /// </summary>
        public PageRangeFlags SourcePagesType
        {
            get
            {
                if(ActiveMarkupLegend == null)
                {
                    return PageRangeFlags.All;
                }

                // Otherwise reports the legend's current range type. The fallback above is All.
                return ActiveMarkupLegend.PageRangeType;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    PageRangeFlags pageRange;
                    // Normalizes the requested type. All and Custom pass through unchanged.
                    // Current, and any other value, becomes Current. Example: a flag that matches
                    // neither All nor Custom is stored as Current.
                    switch(value)
                    {
                        case PageRangeFlags.All:
                            pageRange = PageRangeFlags.All;
                            break;
                        case PageRangeFlags.Custom:
                            pageRange = PageRangeFlags.Custom;
                            break;
                        case PageRangeFlags.Current:
                        default:
                            pageRange = PageRangeFlags.Current;
                            break;
                    }

                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.SourcePagesType));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // For Custom, the existing custom pages are turned back into a range
                        // string so the current list is kept. All and Current pass an empty
                        // string. CustomSourcePages is read again on each pass of the loop.
                        legend.SetPageRange(pageRange, pageRange == PageRangeFlags.Custom ? PDFUtil.ParsePageListToRanges(CustomSourcePages ?? new List<int>(), string.Empty, string.Empty) : string.Empty);
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    // As with CustomSourcePages, resumes without the single-property change and
                    // relies on the broad notification that follows.
                    ResumePropertyChanged(nameof(IAnnotationLegendModel.SourcePagesType));
                    // Update the rest of the legend properties, as they need to change too
                    NotifyPropertyChanged(null);

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Whether the legend draws its column header row. It uses the same suspend, transaction,
        /// write, rebuild, notify and refresh sequence as the other setters.
        /// </summary>
        public bool ShowColumnHeaders
        {
            get
            {
                // Column headers are shown by default when the chain yields no value.
                return ActiveMarkupLegend?.ShowColumnHeaders ?? true;
            }
            set
            {
                IEnumerable<MarkupLegend> linkedLegends = ActiveMarkupLegend?.LinkedLegends;
                if(linkedLegends != null)
                {
                    SuspendPropertyChanged(nameof(IAnnotationLegendModel.ShowColumnHeaders));

                    SourceAnnotation.Document.TransactionStart(string.Format(CoreLoc.Translated.StrEditX,
                        SourceAnnotation.DisplayText));

                    foreach(MarkupLegend legend in linkedLegends)
                    {
                        // The flag is copied to each linked legend, whose stamp is then rebuilt
                        // with or without the header row.
                        legend.ShowColumnHeaders = value;
                        legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.UpperLeft);
                    }

                    SourceAnnotation.Document.TransactionEnd();

                    ResumeAndNotifyPropertyChanged(nameof(IAnnotationLegendModel.ShowColumnHeaders));

                    Page.DocumentModel.DocumentsCollection.DocumentModelServices.RefreshViewDispatcher.Refresh(Page.DocumentModel, RefreshTypeEnum.DataAndAppearance);
                }
            }
        }

        /// <summary>
        /// Maps a stored description key to a display item with a localized label. The comparisons
        /// are exact and case-sensitive, so "subject" does not match "Subject".
        /// </summary>
        private LegendDescriptionDisplayItem DescriptionDisplayFromKey(string key)
        {
            // Each fixed key here is the same string that KeyFromDescriptionDisplay returns for
            // the matching enum value. This keeps the two mappers inverse to each other.
            if(key == "Subject")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Subject, CoreLoc.Translated.StrSubject);
            }
            else if(key == "Page")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Page, CoreLoc.Translated.StrPage);
            }
            else if(key == "Page Index")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.PageIndex, CoreLoc.Translated.StrPageIndex);
            }
            else if(key == "Lock")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Lock, CoreLoc.Translated.StrLock);
            }
            else if(key == "Status")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Status, CoreLoc.Translated.StrStatus);
            }
            else if(key == "Checkmark")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Checkmark, CoreLoc.Translated.StrCheckmark);
            }
            else if(key == "Author")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Author, CoreLoc.Translated.StrAuthor);
            }
            else if(key == "Date")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Date, CoreLoc.Translated.StrDate);
            }
            else if(key == "Creation Date")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.CreationDate, CoreLoc.Translated.StrCreationDate);
            }
            else if(key == "Color")
            {
                // The Color key is labelled with the localized blend-mode color string.
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Color, CoreLoc.Translated.StrBlendModeColor);
            }
            else if(key == "Comments")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Comments, CoreLoc.Translated.StrComments);
            }
            else if(key == "Label")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Label, CoreLoc.Translated.StrLabel);
            }
            else if(key == "Sequence")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Sequence, CoreLoc.Translated.StrSequence);
            }
            else if(key == "View3D")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.View3D, CoreLoc.Translated.Str3DView);
            }
            else if(key == "Layer")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Layer, CoreLoc.Translated.StrLayer);
            }
            else if(key == "Space")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Space, CoreLoc.Translated.StrSpace);
            }
            else if(key == "Depth")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Depth, CoreLoc.Translated.StrDepth);
            }
            else if(key == "Capture")
            {
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Capture, CoreLoc.Translated.StrCapture);
            }
            else
            {
                // Any unmatched key, including null, becomes a Custom item. Its label comes from
                // SerializationKeyToColumnName for this document, and the raw key is kept so it
                // can be written back unchanged.
                return new LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum.Custom, MarkupData.SerializationKeyToColumnName(key, _annotation.Document), key);
            }
        }

        /// <summary>
        /// Inverse of DescriptionDisplayFromKey. Example round trip: "Creation Date" maps to
        /// CreationDate, and CreationDate maps back to "Creation Date".
        /// </summary>
        private string KeyFromDescriptionDisplay(LegendDescriptionDisplayItem value)
        {
            // Only ColumnType decides the key. The item's label plays no part.
            switch(value.ColumnType)
            {
                case LegendDescriptionDisplayEnum.Subject:
                    return "Subject";
                case LegendDescriptionDisplayEnum.Page:
                    return "Page";
                case LegendDescriptionDisplayEnum.PageIndex:
                    return "Page Index";
                case LegendDescriptionDisplayEnum.Lock:
                    return "Lock";
                case LegendDescriptionDisplayEnum.Status:
                    return "Status";
                case LegendDescriptionDisplayEnum.Checkmark:
                    return "Checkmark";
                case LegendDescriptionDisplayEnum.Author:
                    return "Author";
                case LegendDescriptionDisplayEnum.Date:
                    return "Date";
                case LegendDescriptionDisplayEnum.CreationDate:
                    return "Creation Date";
                case LegendDescriptionDisplayEnum.Color:
                    return "Color";
                case LegendDescriptionDisplayEnum.Comments:
                    return "Comments";
                case LegendDescriptionDisplayEnum.Label:
                    return "Label";
                case LegendDescriptionDisplayEnum.Sequence:
                    return "Sequence";
                case LegendDescriptionDisplayEnum.View3D:
                    return "View3D";
                case LegendDescriptionDisplayEnum.Layer:
                    return "Layer";
                case LegendDescriptionDisplayEnum.Space:
                    return "Space";
                case LegendDescriptionDisplayEnum.Depth:
                    return "Depth";
                case LegendDescriptionDisplayEnum.Capture:
                    return "Capture";
                // Custom items return the key stored when they were created, so a custom column
                // keeps its original serialization key.
                case LegendDescriptionDisplayEnum.Custom:
                    return value.CustomColumnKey;
                // An enum value with no case here gives null, and that null is then passed to
                // SetDescriptionKey.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets whether or not the annotation is editable
        /// </summary>
        public bool IsEditable
        {
            get
            {
                // Editable only when all three conditions hold: the annotation is not read-only,
                // it is not locked, and the document's security flags allow commenting.
                return !_annotation.ReadOnly && !_annotation.Locked && _annotation.Document.DocSecurityFlags.CanComment;
            }
        }

        /// <summary>
        /// See <see cref="AnnotationTypeEnum"/>
        /// </summary>
        /// <returns></returns>
        public override AnnotationTypeEnum AnnotationType
        {
            get
            {
                // Always reports Legend, whatever state the wrapped stamp is in.
                return AnnotationTypeEnum.Legend;
            }
        }

        #endregion
    }
}
