/*
 * Turns laid-out XFA form content into PDF AcroForm fields, widget annotations and page drawing
 * primitives. The public create methods switch on the content's FieldType. Drawables become line,
 * rectangle, arc, image, text or subform primitives. Fields are first added as bare AcroForm
 * fields on a page, then filled in by a type-specific Build method. Most Build methods end in
 * ConstructCommonAttributes, which places and fonts the widget, draws a separate border rectangle,
 * styles the widget border, adds a caption primitive and rebuilds the widget. The Rebuild methods
 * call Widget.Edit and then run the same Build methods again on existing fields, replacing earlier
 * border and caption primitives instead of stacking new ones.
 */
using Mirilix.Core.Graphics;
using System;
using System.Diagnostics;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText.XFA;
using DradeZa.Forms.XFA.Primitives;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFTypes;
using Mirilix.Types.Core.Enums;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.Interfaces;

namespace DradeZa.Forms.XFA
{
    /// <summary>
    /// This class is responsible for creating XFA Forms Fields and Primitives
    /// </summary>
    internal class PDFXFAFormFieldFactory : IPDFXFAFormFieldFactory
    {
        #region cstor

        /// <summary>
        /// Main Constructor
        /// </summary>
        public PDFXFAFormFieldFactory(Document document, PDFXFAForm acroForm,
            XFARichTextHelper pRichTextHelper)
        {
            // The constructor rejects a null document, a document without a catalog, or a null
            // form. The rich text helper is stored as given, so it must be non-null whenever text
            // primitives or captions are built, because both call into it.
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            if (document.DocCatalog == null)
            {
                throw new ArgumentNullException("document.DocCatalog");
            }

            if (acroForm == null)
            {
                throw new ArgumentNullException("acroForm");
            }

            Document = document;
            // The catalog is cached so that every later page lookup goes through
            // DocCatalog.Pages[pageIndex]. Every pageIndex passed to this factory must therefore
            // be a valid index into that page list.
            DocCatalog = document.DocCatalog;
            AcroForm = acroForm;
            _richTextHelper = pRichTextHelper;
        }

        #endregion // cstor

        #region private fields

        /// <summary>
        /// Supplies ready-made text primitives for draw text and for captions. When it returns
        /// null, the factory builds a PDFXFAPrimitiveText itself.
        /// </summary>
        private XFARichTextHelper _richTextHelper;

        #endregion // private fields

        #region private properties

        /// <summary>
        /// Gets or sets the Document
        /// </summary>
        /// <value>The Document</value>
        private Document Document { get; set; }

        /// <summary>
        /// Gets or sets the AcroForm
        /// </summary>
        /// <value>The AcroForm</value>
        private PDFXFAForm AcroForm { get; set; }


        /// <summary>
        /// Same catalog as Document.DocCatalog, captured once in the constructor after its null
        /// check.
        /// </summary>
        private DocCatalog DocCatalog { get; set; }

        #endregion // private properties

        #region public methods
        /// <summary>
        /// Creates a XFA Primitive of type Draw
        /// </summary>
        /// <param name="xfaDraw">the draw delegate</param>
        /// <param name="pageIndex">page index</param>
        /// <returns>Primitive</returns>
        public IPDFXFAPrimitive CreatePrimitiveDraw(IXFADraw xfaDraw, int pageIndex)
        {
            // A null draw throws. An unlisted FieldType returns null, and so does a Subform
            // without a border, so callers must accept a null primitive.
            if (xfaDraw == null)
            {
                throw new ArgumentNullException("xfaDraw");
            }

            // The switch is on the declared FieldType, and each case downcasts with as, so a draw
            // whose FieldType does not match its runtime interface reaches the builder as null.
            switch (xfaDraw.FieldType)
            {
                case FieldType.Line:
                    return CreateLinePrimitive(xfaDraw as IXFALine, pageIndex);
                case FieldType.Rectangle:
                    return CreateRectanglePrimitive(xfaDraw as IXFARectangle, pageIndex);
                case FieldType.Arc:
                    return CreateArcPrimitive(xfaDraw as IXFAArc, pageIndex);
                case FieldType.Image:
                    return CreateImagePrimitive(xfaDraw as IXFAImageEditDraw, pageIndex);
                case FieldType.PrimitiveText:
                    return CreateTextPrimitive(xfaDraw as IXFATextEditDraw, pageIndex);
                case FieldType.Subform:
                    // Subforms are passed on as plain content, because CreateSubformPrimitive only
                    // needs the layout box and the border.
                    return CreateSubformPrimitive(xfaDraw, pageIndex);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Rebuilds a Subform Primitive
        /// </summary>
        /// <param name="pXFASubform">the subform definition</param>
        /// <param name="pSubformPrimitive">the subform primitive</param>
        public void RebuildPrimitiveSubform(IXFAContent pXFASubform, PDFXFAPrimitiveRectangle pSubformPrimitive)
        {
            // The rectangle is recomputed from the current layout box without margins. It uses the
            // page the primitive already sits on, not a page index.
            var rectangle = GetBaseRectangle(pXFASubform, pSubformPrimitive.Page);
            pSubformPrimitive.Rebuild(rectangle);
        }

        /// <summary>
        /// Creates a XFA Primitive of type Subform
        /// </summary>
        /// <param name="xfaContent">the content delegate</param>
        /// <param name="pageIndex">page index</param>
        /// <returns>Primitive</returns>
        public IPDFXFAPrimitive CreatePrimitiveSubform(IXFAContent xfaContent, int pageIndex)
        {
            if (xfaContent == null)
            {
                throw new ArgumentNullException("xfaContent");
            }

            // Only Subform content produces a primitive here. Any other FieldType returns null
            // instead of throwing.
            if (xfaContent.FieldType == FieldType.Subform)
            {
                return CreateSubformPrimitive(xfaContent, pageIndex);
            }
            return null;
        }

        /// <summary>
        /// Rebuilds an AcroForm Field
        /// </summary>
        /// <param name="pField">form field</param>
        public void RebuildAcroFormField(IPDFXFAFormField pField)
        {
            // The page index is read from the field's existing widget page, so the rebuilt field
            // stays on its current page. pField must be an AcroFormField whose widget page is a
            // Page.
            int indexPage = ((pField as AcroFormField).Widget.Page as Page).Index;

            // Each case puts the widget into edit mode and then runs a Build method, and each of
            // those Build methods ends by rebuilding the widget. Types without a case throw
            // NotImplementedException, as they do in CreateAcroFormField.
            switch (pField.XFAContent.FieldType)
            {
                case FieldType.Text:
                    (pField as PDFXFAFormFieldText).Widget.Edit();
                    BuildAcroFormFieldText(pField as PDFXFAFormFieldText, pField.XFAContent as IXFATextEditField, indexPage);
                    break;
                case FieldType.Password:
                    (pField as PDFXFAFormFieldText).Widget.Edit();
                    BuildAcroFormFieldPassword(pField as PDFXFAFormFieldText, pField.XFAContent as IXFATextEditField, indexPage);
                    break;
                case FieldType.DateTimeEdit:
                    (pField as PDFXFAFormFieldText).Widget.Edit();
                    BuildAcroFormFieldDateTimeEdit(pField as PDFXFAFormFieldText, pField.XFAContent as IXFADateTimeField, indexPage);
                    break;
                case FieldType.Pushbutton:
                    (pField as PDFXFAFormFieldButtonPushbutton).Widget.Edit();
                    BuildAcroFormFieldButtonPushbutton(pField as PDFXFAFormFieldButtonPushbutton, pField.XFAContent as IXFAPushButtonField, indexPage);
                    break;
                case FieldType.Listbox:
                    (pField as PDFXFAFormFieldChoiceListBox).Widget.Edit();
                    BuildAcroFormFieldChoiceListBox(pField as PDFXFAFormFieldChoiceListBox, pField.XFAContent as IXFAChoiceListField, indexPage);
                    break;
                case FieldType.Combobox:
                    (pField as PDFXFAFormFieldChoiceComboBox).Widget.Edit();
                    BuildAcroFormFieldChoiceComboBox(pField as PDFXFAFormFieldChoiceComboBox, pField.XFAContent as IXFAChoiceListField, indexPage);
                    break;
                case FieldType.Signature:
                    (pField as PDFXFASignatureField).Widget.Edit();
                    BuildAcroFormFieldSignature(pField as PDFXFASignatureField, pField.XFAContent as IXFASignatureField, indexPage);
                    break;
                case FieldType.Checkbox:
                    (pField as PDFXFAFormFieldButtonCheckBox).Widget.Edit();
                    BuildAcroFormFieldButtonCheckBox(pField as PDFXFAFormFieldButtonCheckBox, pField.XFAContent as IXFACheckBoxField, indexPage);
                    break;
                // Radio buttons share the checkbox field class. Their Build method also moves the
                // field into its exclusion group and may call Widget.Edit again.
                case FieldType.Radiobutton:
                    (pField as PDFXFAFormFieldButtonCheckBox).Widget.Edit();
                    BuildAcroFormFieldRadioButton(pField as PDFXFAFormFieldButtonCheckBox, pField.XFAContent as IXFACheckBoxField, indexPage);
                    break;
                case FieldType.Numeric:
                    (pField as PDFXFAFormFieldText).Widget.Edit();
                    BuildAcroFormFieldNumeric(pField as PDFXFAFormFieldText, pField.XFAContent as IXFANumericEditField, indexPage);
                    break;
                case FieldType.ImageEdit:
                    (pField as PDFXFAFormFieldButtonPushbutton).Widget.Edit();
                    BuildAcroFormFieldImageEdit(pField as PDFXFAFormFieldButtonPushbutton, pField.XFAContent as IXFAImageEditField, indexPage);
                    break;
                default:
                    {
                        throw new NotImplementedException();
                    }
            }
        }

        /// <summary>
        /// Creates a XFA Form Field from the field definition
        /// </summary>
        /// <param name="xfaField">Form Field definition</param>
        /// <param name="pageIndex">Page index</param>
        /// <returns>a XFA Form Field</returns>
        public IPDFXFAFormField CreateAcroFormField(IXFAField xfaField, int pageIndex)
        {
            if (xfaField == null)
            {
                throw new ArgumentNullException("xfaField");
            }

            AcroFormField acroField = null;

            // Every case first adds an empty AcroForm field of the mapped type to the page. It
            // then hands that field to a Build method, which copies the XFA settings onto it and
            // returns it as IPDFXFAFormField.
            switch (xfaField.FieldType)
            {
                case FieldType.Text:
                    acroField = CreateInitialFormField(
                        xfaField,
                        FormFieldTypeEnu.Text,
                        pageIndex);
                    return BuildAcroFormFieldText(
                        acroField as PDFXFAFormFieldText,
                        xfaField as IXFATextEditField,
                        pageIndex);
                case FieldType.Password:
                    // Password content becomes a TextPassword field. BuildAcroFormFieldPassword
                    // re-checks the FieldType and throws ArgumentException on a mismatch.
                    acroField = CreateInitialFormField(
                        xfaField,
                        FormFieldTypeEnu.TextPassword,
                        pageIndex);
                    return BuildAcroFormFieldPassword(
                        acroField as PDFXFAFormFieldText,
                        xfaField as IXFATextEditField,
                        pageIndex);
                case FieldType.DateTimeEdit:
                    acroField = CreateInitialFormField(
                        xfaField,
                        FormFieldTypeEnu.Text,
                        pageIndex);
                    return BuildAcroFormFieldText(
                        acroField as PDFXFAFormFieldText,
                        xfaField as IXFATextEditField,
                        pageIndex);
                case FieldType.Pushbutton:
                    acroField = CreateInitialFormField(
                        xfaField,
                        FormFieldTypeEnu.Pushbutton,
                        pageIndex);
                    return BuildAcroFormFieldButtonPushbutton(
                        acroField as PDFXFAFormFieldButtonPushbutton,
                        xfaField as IXFAPushButtonField,
                        pageIndex);
                case FieldType.Listbox:
                    acroField = CreateInitialFormField(
                        xfaField,
                        FormFieldTypeEnu.Listbox,
                        pageIndex);
                    return BuildAcroFormFieldChoiceListBox(
                        acroField as PDFXFAFormFieldChoiceListBox,
                        xfaField as IXFAChoiceListField,
                        pageIndex);
                case FieldType.Combobox:
                    acroField = CreateInitialFormField(
                        xfaField,
                        FormFieldTypeEnu.Combobox,
                        pageIndex);
                    return BuildAcroFormFieldChoiceComboBox(
                        acroField as PDFXFAFormFieldChoiceComboBox,
                        xfaField as IXFAChoiceListField,
                        pageIndex);
                case FieldType.Signature:
                    acroField = CreateInitialFormField(
                        xfaField,
                        FormFieldTypeEnu.Signature,
                        pageIndex) as PDFXFASignatureField;
                    return BuildAcroFormFieldSignature(
                        acroField as PDFXFASignatureField,
                        xfaField as IXFASignatureField,
                        pageIndex);
                case FieldType.Checkbox:
                    acroField = CreateInitialFormField(
                        xfaField,
                        FormFieldTypeEnu.Checkbox,
                        pageIndex);
                    return BuildAcroFormFieldButtonCheckBox(
                        acroField as PDFXFAFormFieldButtonCheckBox,
                        xfaField as IXFACheckBoxField,
                        pageIndex);
                case FieldType.Radiobutton:
                    // This case uses a direct cast, so a wrong field class from AddField throws
                    // InvalidCastException here instead of passing null on.
                    acroField = (PDFXFAFormFieldButtonCheckBox)CreateInitialFormField(
                        xfaField,
                        FormFieldTypeEnu.Radiobutton,
                        pageIndex);
                    return BuildAcroFormFieldRadioButton(
                        acroField as PDFXFAFormFieldButtonCheckBox,
                        xfaField as IXFACheckBoxField,
                        pageIndex);
                case FieldType.Numeric:
                    acroField = CreateInitialFormField(
                        xfaField,
                        FormFieldTypeEnu.Text,
                        pageIndex);
                    return BuildAcroFormFieldText(
                        acroField as PDFXFAFormFieldText,
                        xfaField as IXFATextEditField,
                        pageIndex);
                // ImageEdit is backed by an Image field type and then built as a pushbutton widget
                // that shows no caption.
                case FieldType.ImageEdit:
                    acroField = CreateInitialFormField(
                        xfaField,
                        FormFieldTypeEnu.Image,
                        pageIndex);
                    return BuildAcroFormFieldImageEdit(
                        acroField as PDFXFAFormFieldButtonPushbutton,
                        xfaField as IXFAImageEditField,
                        pageIndex);
                default:
                    {
                        throw new NotImplementedException();
                    }
            }
        }

        /// <summary>
        /// Creates a XFA Exclusion Grpup from the Exclusion Grpup definition
        /// </summary>
        /// <param name="xfaField">should be a XFA Exclusion Group</param>
        public IPDFXFAFormField CreateExclusionGroup(IXFAExclusionGroup xfaField, int pageIndex)
        {
            var flags = 49152;
            // The group is added to the indexed page under the exclusion group's full name, with
            // the flag value passed through unchanged. The member radio buttons are not created
            // here.
            var field = AcroForm.AddGroupField(DocCatalog.Pages[pageIndex],
                xfaField.FullName, flags);
            return BuildAcroFormFieldExclusionGroup(field as PDFXFAFormFieldButtonCheckBox, xfaField, pageIndex);
        }

        /// <summary>
        /// Updates the XFA Exclusion Group
        /// </summary>
        /// <param name="pGroup">the group</param>
        /// <param name="pageIndex">page</param>
        public void RebuildExclusionGroup(IPDFXFAFormField pGroup, int pageIndex)
        {
            // Rebuilding a group only restores the definition link and redraws the group's border
            // primitive. Member radio buttons are not touched.
            BuildAcroFormFieldExclusionGroup(
                pGroup as PDFXFAFormFieldButtonCheckBox,
                pGroup.XFAContent as IXFAExclusionGroup,
                pageIndex);
        }
        #endregion // public methods

        #region private methods

        private IPDFXFAPrimitive CreateTextPrimitive(
            IXFATextEditDraw xfaField,
            int pageIndex)
        {
            // Split text skips the helper and always gets a fresh PDFXFAPrimitiveText. Otherwise a
            // primitive supplied by the helper is reused, and only its drawing rectangle is
            // recalculated for the target page.
            var primitive = xfaField.IsSplit ? null : _richTextHelper.GetDrawPrimitive(xfaField);
            if (primitive == null)
            {
                primitive = new PDFXFAPrimitiveText(
                    Document,
                    DocCatalog.Pages[pageIndex],
                    AcroForm,
                    xfaField);
            }
            else
            {
                primitive.RecalcDrawRect(DocCatalog.Pages[pageIndex]);
            }

            return primitive;
        }

        private IPDFXFAPrimitive CreateLinePrimitive(IXFALine xfaField, int pageIndex)
        {
            return new PDFXFAPrimitiveLine(
                Document,
                DocCatalog.Pages[pageIndex],
                xfaField);
        }

        private IPDFXFAPrimitive CreateRectanglePrimitive(IXFARectangle xfaField, int pageIndex)
        {
            return new PDFXFAPrimitiveRectangle(
                Document,
                DocCatalog.Pages[pageIndex],
                xfaField);
        }

        /// <summary>
        /// Creates a subform primitive
        /// </summary>
        /// <remarks>
        /// Subform are not rendered as Primitive.  The only reason this exists is for
        /// Border Support of AcroFormFields.
        /// </remarks>
        private IPDFXFAPrimitive CreateSubformPrimitive(IXFAContent xfaField, int pageIndex)
        {
            // Without a border nothing would be drawn, so null is returned. With a border, the
            // full layout box without margins becomes the primitive's rectangle.
            if (xfaField.Border != null)
            {
                var rectangle = GetBaseRectangle(xfaField, DocCatalog.Pages[pageIndex]);
                return new PDFXFAPrimitiveSubform(
                    Document,
                    DocCatalog.Pages[pageIndex],
                    rectangle,
                    xfaField);
            }
            else
            {
                return null;
            }
        }

        private IPDFXFAPrimitive CreateArcPrimitive(IXFAArc xfaField, int pageIndex)
        {
            return new PDFXFAPrimitiveArc(
                Document,
                DocCatalog.Pages[pageIndex],
                xfaField);
        }

        private IPDFXFAPrimitive CreateImagePrimitive(IXFAImageEditDraw xfaField, int pageIndex)
        {
            return new PDFXFAPrimitiveImage(
                Document,
                DocCatalog.Pages[pageIndex],
                xfaField);
        }

        /// <summary>
        /// Maps the XFA mark to a checkbox style and sets the export values and the ZapfDingbats
        /// font. It then runs ConstructCommonAttributes for geometry, border, caption and the final
        /// rebuild.
        /// </summary>
        private IPDFXFAFormField BuildAcroFormFieldButtonCheckBox(
            PDFXFAFormFieldButtonCheckBox newField,
            IXFACheckBoxField xfaField,
            int pageIndex)
        {
            var widget = newField.Widget;

            // Links the field back to its XFA definition. A rebuild assigns this link again.
            newField._xfaCheckBoxField = xfaField;

            // A mark without a case here leaves whatever style the field already has.
            switch (xfaField.MarkType)
            {
                case Mark._check:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Check;
                    break;
                case Mark._cross:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Check;
                    break;
                case Mark._circle:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle;
                    break;
                case Mark.CrossDiagonal:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross;
                    break;
                case Mark._diamond:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond;
                    break;
                case Mark._square:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Square;
                    break;
                case Mark._star:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Star;
                    break;
            }
            // The widget's export value is fixed at 1 whatever ItemValOn holds. The field-level
            // values set below carry the XFA on, off and neutral strings.
            widget.SetExportValue("1");

            // Missing or empty item values fall back to 1, 0 and 2. So a checkbox without item
            // values exports 1 when checked, 0 when cleared and 2 when neutral.
            string on = String.IsNullOrEmpty(xfaField.ItemValOn) ? "1" : xfaField.ItemValOn;
            string off = String.IsNullOrEmpty(xfaField.ItemValOff) ? "0" : xfaField.ItemValOff;
            string neu = String.IsNullOrEmpty(xfaField.ItemValNeutral) ? "2" : xfaField.ItemValNeutral;
            newField.SetExportValues(on, off, neu);

            // The widget font is forced to the standard ZapfDingbats font under the resource name
            // Zapf. PopulateWidget skips font setup for checkboxes, so ConstructCommonAttributes
            // does not overwrite it.
            widget.FontResource = "Zapf";
            widget.FontItem = PDFFactory.Worker.GetFontCache()
                .FindStandard(Standard14.Standard14Enu.Zapfdingbats);
            return ConstructCommonAttributes(xfaField, newField, pageIndex);
        }

        /// <summary>
        /// Radio buttons do not use ConstructCommonAttributes. The same steps run inline: border
        /// primitive, style, export value, font, placement, widget border and caption. Group
        /// membership and the final rebuild follow.
        /// </summary>
        private IPDFXFAFormField BuildAcroFormFieldRadioButton(
            PDFXFAFormFieldButtonCheckBox newField,
            IXFACheckBoxField xfaField,
            int pageIndex)
        {
            var widget = newField.Widget;

            newField._xfaCheckBoxField = xfaField;

            // The separate border rectangle comes first and uses the full layout box without
            // margins. The widget itself is placed later, inside the margins.
            ConstructFieldBorder(xfaField, newField, pageIndex);

            switch (xfaField.MarkType)
            {
                case Mark._check:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle;
                    break;
                case Mark._cross:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Check;
                    break;
                case Mark._circle:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle;
                    break;
                case Mark.CrossDiagonal:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross;
                    break;
                case Mark._diamond:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond;
                    break;
                case Mark._square:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Square;
                    break;
                case Mark._star:
                    newField.Style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Star;
                    break;
            }
            // The export value is the XFA on value exactly as given. Unlike the checkbox path
            // there is no default, so an empty ItemValOn is passed through.
            widget.SetExportValue(xfaField.ItemValOn);

            widget.FontResource = "Zapf";
            widget.FontItem = PDFFactory.Worker.GetFontCache()
                .FindStandard(Standard14.Standard14Enu.Zapfdingbats);

            // PopulateWidget gives the widget its CheckSize square from GetFieldRectangle. It
            // skips font setup for radio buttons, so the Zapf font set just above stays.
            PopulateWidget(xfaField, widget, pageIndex);
            // Without a widget border the width is zeroed, so only the border primitive, if any,
            // frames the button.
            if (xfaField.WidgetBorder != null)
            {
                ConstructWidgetBorder(xfaField.WidgetBorder, widget);
            }
            else
            {
                widget.BorderWidth = 0.0f;
            }

            ConstructCaption(xfaField, newField, newField, pageIndex);

            int groupIndex;
            // Moves the field under the group field named by the parent's unique name. The method
            // reports the field's position in that group through groupIndex.
            newField.MoveFieldToGroup(AcroForm, xfaField.ParentUniqueName, out groupIndex);
            // Only a position above zero puts the widget into edit mode before the rebuild.
            if (groupIndex > 0)
            {
                widget.Edit();
            }
            widget.Rebuild();
            return newField;
        }

        /// <summary>
        /// Only stores the definition and draws the group's border rectangle. The group field gets
        /// no widget styling, no caption and no rebuild here.
        /// </summary>
        private IPDFXFAFormField BuildAcroFormFieldExclusionGroup(
            PDFXFAFormFieldButtonCheckBox groupField,
            IXFAExclusionGroup xfaField,
            int pageIndex)
        {
            groupField._xfaExclusionGroup = xfaField;

            ConstructFieldBorder(xfaField, groupField, pageIndex);

            return groupField;
        }

        /// <summary>
        /// Sets the highlight mode, geometry, caption font and text, and the widget border directly
        /// instead of through ConstructCommonAttributes. It then turns the icon off, so only the
        /// caption shows on the button face.
        /// </summary>
        private IPDFXFAFormField BuildAcroFormFieldButtonPushbutton(
            PDFXFAFormFieldButtonPushbutton newField,
            IXFAPushButtonField xfaField,
            int pageIndex)
        {
            var widget = newField.Widget;

            newField._xfaPushButton = xfaField;

            // A Highlight value without a case leaves the widget's current highlighting mode.
            switch (xfaField.Highlight)
            {
                case Highlight.inverted:
                    widget.HightlightMode = AnnotationWidget.HighlightingModeEnu.Invert;
                    break;
                case Highlight.none:
                    widget.HightlightMode = AnnotationWidget.HighlightingModeEnu.None;
                    break;
                case Highlight.outline:
                    widget.HightlightMode = AnnotationWidget.HighlightingModeEnu.Outline;
                    break;
                case Highlight.push:
                    widget.HightlightMode = AnnotationWidget.HighlightingModeEnu.Push;
                    break;
            }

            // PopulateWidget places the widget but skips fonts for pushbuttons, because the
            // caption block below supplies them. GetFieldRectangle also reserves no caption space
            // for pushbuttons, so the caption sits inside the button.
            PopulateWidget(xfaField, widget, pageIndex);

            // When there is no caption, neither a font nor caption text is set by this method.
            if (xfaField.Caption != null)
            {
                // The caption's own font wins, and the field font is used only when the caption
                // has none. In both branches a fill with exactly three components sets the text
                // colour, and anything else gives black.
                if (xfaField.Caption.Font != null)
                {
                    if ((xfaField.Caption.Font != null) &&
                        (xfaField.Caption.Font.Fill != null) &&
                        (xfaField.Caption.Font.Fill.Count == 3))
                    {
                        widget.SetTextColor(
                            BBColor.FromArgb(
                                xfaField.Caption.Font.Fill[0],
                                xfaField.Caption.Font.Fill[1],
                                xfaField.Caption.Font.Fill[2]),
                            false);
                    }
                    else // default color is black
                    {
                        widget.SetTextColor(BBColor.Black, false);
                    }

                    // The typeface and weight select a resource name, which is looked up in the
                    // form's default resources and loaded through the document font catalog. The
                    // loaded font is then wrapped as the widget's font item.
                    widget.FontResource = AcroForm.GetFontResourceNameFromTypeface(xfaField.Caption.Font.Typeface,
                        xfaField.Caption.Font.Weight);
                    PDFXRefPtr pDefault = AcroForm.FindDefaultResource("Font", widget.FontResource);
                    PDFFont font = Document.FontCatalog.Load(widget, null, pDefault, widget.FontResource, false, false);
                    widget.FontItem = new PDFFontItem(font);

                    // The size is applied with the second argument false here. PopulateWidget
                    // passes true for the other field types.
                    widget.SetFontSizeRaw(
                        xfaField.Caption.Font.SizePts,
                        false);
                }
                else if (xfaField.Font != null)
                {
                    if ((xfaField.Font.Fill != null) &&
                        (xfaField.Font.Fill.Count == 3))
                    {
                        widget.SetTextColor(
                            BBColor.FromArgb(
                                xfaField.Font.Fill[0],
                                xfaField.Font.Fill[1],
                                xfaField.Font.Fill[2]),
                            false);
                    }
                    else // default color is black
                    {
                        widget.SetTextColor(BBColor.Black, false);
                    }

                    widget.FontResource = AcroForm.GetFontResourceNameFromTypeface(xfaField.Font.Typeface, xfaField.Font.Weight);
                    PDFXRefPtr pDefault = AcroForm.FindDefaultResource("Font", widget.FontResource);
                    var font = Document.FontCatalog.Load(widget, null, pDefault, widget.FontResource, false, false);
                    widget.FontItem = new PDFFontItem(font);

                    widget.SetFontSizeRaw(
                        xfaField.Font.SizePts,
                        false);
                }

                // Plain captions use their flat text. Rich captions are parsed into a
                // PDFXFARichText with a centred default style and then flattened, so only their
                // text reaches the button face. An empty plain caption clears the caption.
                if (!xfaField.Caption.IsRichText && !string.IsNullOrEmpty(xfaField.Caption.DefaultValueFlatText))
                {
                    widget.CaptionNormal = xfaField.Caption.DefaultValueFlatText;
                }
                else if (xfaField.Caption.IsRichText)
                {
                    string style;
                    if (xfaField.Font != null)
                    {
                        // For example, Typeface Arial with SizePts 10 gives a style beginning
                        // "font: Arial 10pt; text-align:center;".
                        style = "font: " + xfaField.Font.Typeface + " " + xfaField.Font.SizePts +
                                "pt; text-align:center; color:#ff0000";
                    }
                    else
                    {
                        style = "font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";
                    }

                    var rt = new PDFXFARichText(widget, style, false, true);
                    rt.LoadXML(xfaField.Caption.DefaultValueRawRichText);

                    widget.CaptionNormal = rt.GetFlatText();
                }
                else
                {
                    widget.CaptionNormal = "";
                }
            }

            // Here the XFA field border styles the widget annotation itself, because pushbuttons
            // get no separate border primitive.
            if (xfaField.Border != null)
            {
                ConstructWidgetBorder(xfaField.Border, newField.Widget);
            }
            else
            {
                newField.Widget.BorderWidth = 0.0f;
            }

            widget.PushbuttonLayoutMode = AnnotationWidget.PushbuttonLayoutModeEnu.NoIcon;

            widget.Rebuild();

            return (newField);
        }

        /// <summary>
        /// Copies the scrolling, line, comb, length and alignment rules and the default rich text
        /// style onto the text field. It then runs the shared widget setup.
        /// </summary>
        private IPDFXFAFormField BuildAcroFormFieldText(
            PDFXFAFormFieldText newField,
            IXFATextEditField xfaField,
            int pageIndex)
        {
            newField.XFATextField = xfaField;

            // HScrollPolicy off forbids scrolling, while auto and on allow it. Any other value
            // keeps the field's current setting.
            if (xfaField.HScrollPolicy == ScrollPolicy.off)
            {
                newField.DoNotScroll = true;
            }
            else if (xfaField.HScrollPolicy == ScrollPolicy.auto ||
                xfaField.HScrollPolicy == ScrollPolicy.on)
            {
                newField.DoNotScroll = false;
            }

            newField.Multiline = xfaField.MultiLine;
            // Comb cells take precedence over MaxChars. With CombCells 5 the field becomes a
            // single-line comb of 5 characters and MaxChars is ignored. Otherwise a MaxChars of -1
            // leaves the limit untouched.
            if (xfaField.CombCells > 0)
            {
                newField.Comb = true;
                newField.MaxChars = xfaField.CombCells;
                newField.MaxLen = xfaField.CombCells;
                newField.Multiline = false;
            }
            else if (xfaField.MaxChars > -1)
            {
                newField.MaxChars = xfaField.MaxChars;
            }

            // Only left, center and right have direct equivalents. Justify, justifyAll and radix
            // fall back to left, an unlisted value keeps the current justification, and a missing
            // para gives left.
            if (xfaField.Para != null)
            {
                switch (xfaField.Para.HAlign)
                {
                    case HAlign.left:
                        {
                            newField.Justification = HorizontalAlignmentEnum.Left;
                            break;
                        }
                    case HAlign.center:
                        {
                            newField.Justification = HorizontalAlignmentEnum.Center;
                            break;
                        }
                    case HAlign.right:
                        {
                            newField.Justification = HorizontalAlignmentEnum.Right;
                            break;
                        }
                    case HAlign.justify:
                        {
                            newField.Justification = HorizontalAlignmentEnum.Left;
                            break;
                        }
                    case HAlign.justifyAll:
                        {
                            newField.Justification = HorizontalAlignmentEnum.Left;
                            break;
                        }
                    case HAlign.radix:
                        {
                            newField.Justification = HorizontalAlignmentEnum.Left;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            else
            {
                newField.Justification = HorizontalAlignmentEnum.Left;
            }

            newField.SupportRichText = xfaField.SupportsRichText;
            // The default style string is built from the field's font and paragraph settings. It
            // is then applied as the default styles of the field's rich text.
            string defStyle = PDFXFAFormFieldsHelper.BuildTextDefaultStyle(xfaField.Font, xfaField.Para);
            newField.RichText.ApplyDefaultStlyles(defStyle);
            return ConstructCommonAttributes(xfaField, newField, pageIndex);
        }

        private IPDFXFAFormField BuildAcroFormFieldChoiceComboBox(
            PDFXFAFormFieldChoiceComboBox newField,
            IXFAChoiceListField xfaField,
            int pageIndex)
        {
            // CommitOnSelect maps to commit-on-selection-change and AllowTextEntry maps to the
            // edit flag. The options are filled in before the shared widget setup.
            newField._xfaComboBox = xfaField;

            newField.CommitOnSelChange = xfaField.CommitOnSelect;
            newField.EditFlag = xfaField.AllowTextEntry;

            PopulateList(xfaField, newField);

            return ConstructCommonAttributes(xfaField, newField, pageIndex);
        }

        private IPDFXFAFormField BuildAcroFormFieldChoiceListBox(
            PDFXFAFormFieldChoiceListBox newField,
            IXFAChoiceListField xfaField,
            int pageIndex)
        {
            newField._xfaChoiceListBox = xfaField;

            // CommitOnSelect maps to commit-on-selection-change. The options are added before the
            // shared setup places and rebuilds the widget.
            newField.CommitOnSelChange = xfaField.CommitOnSelect;

            // Open.multiSelect turns on multiple selection for the list box.
            if (xfaField.Open == Open.multiSelect)
            {
                newField.MultiSelect = true;
            }

            PopulateList(xfaField, newField);

            return ConstructCommonAttributes(xfaField, newField, pageIndex);
        }

        private IPDFXFAFormField BuildAcroFormFieldSignature(
            PDFXFASignatureField newField,
            IXFASignatureField xfaField,
            int pageIndex)
        {
            // Signature fields get only the link to their definition, plus the shared geometry,
            // font, border and caption setup.
            newField._xfaSignature = xfaField;

            return ConstructCommonAttributes(xfaField, newField, pageIndex);
        }

        private IPDFXFAFormField BuildAcroFormFieldDateTimeEdit(PDFXFAFormFieldText newField,
            IXFADateTimeField xfaField, int pageIndex)
        {
            // Only the definition link is set here. None of the text options applied by
            // BuildAcroFormFieldText are copied on this path.
            newField.XFATextField = xfaField;

            return ConstructCommonAttributes(xfaField, newField, pageIndex);
        }

        private IPDFXFAFormField BuildAcroFormFieldImageEdit(PDFXFAFormFieldButtonPushbutton newField,
            IXFAImageEditField xfaField, int pageIndex)
        {
            // Image fields skip PopulateWidget and ConstructCommonAttributes. The rectangle comes
            // straight from GetFieldRectangle, no font or widget border is set, and only the
            // border primitive and the caption are added.
            var widget = newField.Widget;

            newField._xfaImageEdit = xfaField;

            // The NoCaption layout leaves the image on the button face, and the outline highlight
            // is applied whatever the XFA content says.
            widget.PushbuttonLayoutMode = AnnotationWidget.PushbuttonLayoutModeEnu.NoCaption;
            widget.NotifyAnnotationChange = false;
            widget.RectangleF = GetFieldRectangle(xfaField, DocCatalog.Pages[pageIndex]);

            widget.HightlightMode = AnnotationWidget.HighlightingModeEnu.Outline;

            IPDFXFAFormField field = newField;
            ConstructFieldBorder(
                xfaField,
                field,
                pageIndex);

            ConstructCaption(xfaField, field, newField, pageIndex);

            widget.Rebuild();

            return (field);
        }

        private IPDFXFAFormField BuildAcroFormFieldNumeric(
            PDFXFAFormFieldText newField,
            IXFANumericEditField xfaField,
            int pageIndex)
        {
            // Throws ArgumentException for content that is not Numeric. Only the scroll policy is
            // copied before the shared setup.
            if (xfaField.FieldType != FieldType.Numeric)
            {
                throw new ArgumentException();
            }

            newField.XFATextField = xfaField;

            if (xfaField.HScrollPolicy == ScrollPolicy.off)
            {
                newField.DoNotScroll = true;
            }
            else if (xfaField.HScrollPolicy == ScrollPolicy.auto ||
                xfaField.HScrollPolicy == ScrollPolicy.on)
            {
                newField.DoNotScroll = false;
            }

            return ConstructCommonAttributes(xfaField, newField, pageIndex);
        }

        private IPDFXFAFormField BuildAcroFormFieldPassword(
            PDFXFAFormFieldText newField,
            IXFATextEditField xfaField,
            int pageIndex)
        {
            // The type guard throws ArgumentException for anything but Password content.
            if (xfaField.FieldType != FieldType.Password)
            {
                throw new ArgumentException();
            }

            newField.XFATextField = xfaField;

            if (xfaField.HScrollPolicy == ScrollPolicy.off)
            {
                newField.DoNotScroll = true;
            }
            else if (xfaField.HScrollPolicy == ScrollPolicy.auto ||
                xfaField.HScrollPolicy == ScrollPolicy.on)
            {
                newField.DoNotScroll = false;
            }

            // Password fields are forced to be single-line, non-comb and plain text, and are
            // excluded from spell checking, whatever the XFA settings say. Only MaxChars is copied
            // from the XFA content, and -1 leaves the limit unset.
            newField.Comb = false;
            newField.Multiline = false;
            newField.SupportRichText = false;
            newField.DoNotSpellCheck = true;

            if (xfaField.MaxChars > -1)
            {
                newField.MaxChars = xfaField.MaxChars;
            }

            return ConstructCommonAttributes(xfaField, newField, pageIndex);
        }

        /// <summary>
        /// Converts the layout box to bottom-up page coordinates and shrinks it by the content
        /// margins. For example, MediaHeight 792, X 72, Y 100, W 200, H 50 and margins of 5 on
        /// every side give x 77, y 647, width 190 and height 40.
        /// </summary>
        private void GetCoordinatesWithMargins(IXFAContent pLayoutInfo, Page page,
            ref float x, ref float y, ref float width, ref float height)
        {
            x = pLayoutInfo.X;
            // Subtracting both Y and H from the media height turns a top-based Y into the box's
            // bottom edge in page space. For example, 792 - 100 - 50 = 642.
            y = page.MediaHeight - pLayoutInfo.Y - pLayoutInfo.H;
            width = pLayoutInfo.W;
            height = pLayoutInfo.H;

            var marginLeft = pLayoutInfo.MarginLeftPts;
            var marginBottom = pLayoutInfo.MarginBottomPts;
            var marginRight = pLayoutInfo.MarginRightPts;
            var marginTop = pLayoutInfo.MarginTopPts;

            // Split content loses the margins on its cut edges. SPLIT_TOP drops the bottom margin,
            // SPLIT_BOTTOM drops the top margin, and SPLIT_MIDDLE drops both. Any other split type
            // keeps all four margins.
            switch (pLayoutInfo.SplitType)
            {
                case LayoutContentSplitType.SPLIT_TOP:
                    marginBottom = 0;
                    break;
                case LayoutContentSplitType.SPLIT_BOTTOM:
                    marginTop = 0;
                    break;
                case LayoutContentSplitType.SPLIT_MIDDLE:
                    marginTop = 0;
                    marginBottom = 0;
                    break;

            }

            // The left and bottom margins move the origin, and every margin also shrinks its
            // matching dimension, so the reduced box stays inside the original outline.
            x += marginLeft;
            y += marginBottom;
            width -= marginRight;
            width -= marginLeft;
            height -= marginTop;
            height -= marginBottom;
        }

        /// <summary>
        /// The same flip, but without margins. Field borders and subform rectangles use it because
        /// they cover the whole layout area.
        /// </summary>
        private void GetCoordinatesWithoutMargins(IXFAContent xfaField, Page page,
            ref float x, ref float y, ref float width, ref float height)
        {
            x = xfaField.X;
            y = page.MediaHeight - xfaField.Y - xfaField.H;
            width = xfaField.W;
            height = xfaField.H;
        }

        /// <summary>
        /// Full layout box in page space, shared by subform creation and subform rebuilds.
        /// </summary>
        private BBRectangleF GetBaseRectangle(IXFAContent xfaField,
            Page page)
        {
            float x = 0;
            float y = 0;
            float width = 0;
            float height = 0;

            GetCoordinatesWithoutMargins(xfaField,
                page,
                ref x,
                ref y,
                ref width,
                ref height);

            return new BBRectangleF(x, y, width, height);
        }

        /// <summary>
        /// Computes the widget rectangle in three steps: start from the margin-reduced box, remove
        /// the space reserved for a caption, and for checkboxes and radio buttons shrink it to a
        /// CheckSize square aligned by the paragraph settings.
        /// </summary>
        private BBRectangleF GetFieldRectangle(IXFAField xfaField,
            Page page)
        {
            float x = 0;
            float y = 0;
            float width = 0;
            float height = 0;

            GetCoordinatesWithMargins(xfaField,
                page,
                ref x,
                ref y,
                ref width,
                ref height);

            // Pushbuttons keep the whole box because their caption is drawn on the button face.
            // For other fields, a left caption reserving 30 points turns x 77, width 190 into x
            // 107, width 160. A bottom caption lifts y and cuts height by the reserve, while right
            // and top captions only shrink width or height. Inline placement throws
            // NotImplementedException.
            if (isBuildCaption(xfaField) && xfaField.FieldType != FieldType.Pushbutton)
            {
                if (xfaField.Caption.Placement == Placement.left)
                {
                    x = x + xfaField.CaptionReservePts;
                    width = width - xfaField.CaptionReservePts;
                }
                else if (xfaField.Caption.Placement == Placement.bottom)
                {
                    y = y + xfaField.CaptionReservePts;
                    height = height - xfaField.CaptionReservePts;
                }
                else if (xfaField.Caption.Placement == Placement.right)
                {
                    width -= xfaField.CaptionReservePts;
                }
                else if (xfaField.Caption.Placement == Placement.top)
                {
                    height -= xfaField.CaptionReservePts;
                }
                else if (xfaField.Caption.Placement == Placement.inline)
                {
                    throw new NotImplementedException();
                }
            }

            // Check controls become a CheckSize square inside the remaining box. With height 20,
            // CheckSize 10 and VAlign middle, y moves up by 10 - 5 = 5, and VAlign top moves it up
            // by 20 - 10 = 10. Bottom and left alignment keep the corner, and without a para the
            // square stays at the bottom-left.
            if (xfaField.FieldType == FieldType.Checkbox ||
               xfaField.FieldType == FieldType.Radiobutton)
            {
                if (xfaField.Para != null)
                {
                    switch (xfaField.Para.VAlign)
                    {
                        case VAlign.top:
                            y = y + height
                                - ((xfaField as IXFACheckBoxField).CheckSize);
                            break;
                        case VAlign.middle:
                            y = y + (height / 2) - ((xfaField as IXFACheckBoxField).CheckSize / 2);
                            break;
                        case VAlign.bottom:
                            break;
                    }

                    switch (xfaField.Para.HAlign)
                    {
                        case HAlign.left:
                            break;
                        case HAlign.center:
                            x = x + (width / 2)
                                - ((xfaField as IXFACheckBoxField).CheckSize / 2);
                            break;
                        case HAlign.right:
                            x = x + width
                                - ((xfaField as IXFACheckBoxField).CheckSize);
                            break;
                    }
                }

                // Width and height are replaced last, so the alignment above works on the
                // caption-reduced box. The result for checkboxes and radio buttons is always a
                // CheckSize square.
                width = (xfaField as IXFACheckBoxField).CheckSize;
                height = (xfaField as IXFACheckBoxField).CheckSize;
            }

            return new BBRectangleF(x, y, width, height);
        }

        private BBRectangleF GetDrawRectangle(IXFAFieldDraw xfaDraw, Page page)
        {
            float x = 0;
            float y = 0;
            float width = 0;
            float height = 0;

            GetCoordinatesWithoutMargins(xfaDraw,
                page,
                ref x,
                ref y,
                ref width,
                ref height);

            return new BBRectangleF(x, y, width, height);
        }

        /// <summary>
        /// Carves the caption area out of the margin-reduced box on the placement side, then
        /// shrinks it by the caption's own margins. A right caption with a 30-point reserve in a
        /// box at x 77, width 190 becomes x 237, width 30 before caption margins. Left and bottom
        /// captions keep the origin and set only width or height.
        /// </summary>
        private BBRectangleF GetCaptionRectangle(IXFAFieldDraw xfaField, AnnotationWidget widget,
            int pageIndex)
        {
            ICaption caption = xfaField.Caption;

            float x = 0;
            float y = 0;
            float width = 0;
            float height = 0;

            GetCoordinatesWithMargins(xfaField,
                DocCatalog.Pages[pageIndex],
                ref x,
                ref y,
                ref width,
                ref height);

            if (caption.Placement == Placement.left)
            {
                width = xfaField.CaptionReservePts;
            }
            else if (caption.Placement == Placement.right)
            {
                x = x + width - xfaField.CaptionReservePts;
                width = xfaField.CaptionReservePts;
            }
            else if (caption.Placement == Placement.top)
            {
                y = y + height - xfaField.CaptionReservePts;
                height = xfaField.CaptionReservePts;
            }
            else if (caption.Placement == Placement.bottom)
            {
                height = xfaField.CaptionReservePts;
            }
            else if (caption.Placement == Placement.inline)
            {
                // Inline placement asserts in debug builds, and otherwise keeps the whole
                // margin-reduced box before the caption margins are applied.
                Debug.Assert(false);
            }

            x += caption.MarginLeft;
            y += caption.MarginBottom;
            width -= caption.MarginRight;
            width -= caption.MarginLeft;
            height -= caption.MarginTop;
            height -= caption.MarginBottom;

            return new BBRectangleF(x, y, width, height);
        }

        /// <summary>
        /// Adds an empty field of the requested AcroForm type to the indexed page. The caller's
        /// Build method fills in everything else.
        /// </summary>
        private AcroFormField CreateInitialFormField(
            IXFAContent pXFAInfo,
            FormFieldTypeEnu acroType,
            int pageIndex)
        {
            return (AcroForm.AddField(
                acroType,
                DocCatalog.Pages[pageIndex]));
        }

        /// <summary>
        /// Decides whether the caption of a split text edit field has its rich text set to
        /// SetPartialRender(0, 0). That happens for a SPLIT_TOP piece with a bottom caption, a
        /// SPLIT_BOTTOM piece with a left or right caption, and a SPLIT_MIDDLE piece with a left,
        /// right or bottom caption. Any other content returns false.
        /// </summary>
        private bool makeCaptionBlank(IXFAFieldDraw xfaField)
        {
            if (xfaField is IXFATextEditField)
            {
                switch ((xfaField as IXFATextEditField).SplitType)
                {
                    case LayoutContentSplitType.SPLIT_TOP:
                        if (xfaField.Caption != null &&
                        xfaField.Caption.Placement == Placement.bottom)
                        {
                            return true;
                        }

                        break;
                    case LayoutContentSplitType.SPLIT_BOTTOM:
                        if (xfaField.Caption != null)
                        {
                            if (xfaField.Caption.Placement == Placement.left ||
                                xfaField.Caption.Placement == Placement.right)
                            {
                                return true;
                            }
                        }
                        break;
                    case LayoutContentSplitType.SPLIT_MIDDLE:
                        if (xfaField.Caption != null)
                        {
                            if (xfaField.Caption.Placement == Placement.left ||
                            xfaField.Caption.Placement == Placement.right ||
                            xfaField.Caption.Placement == Placement.bottom)
                            {
                                return true;
                            }
                        }

                        break;
                }
            }
            ;
            return false;
        }

        /// <summary>
        /// A caption is built only when one exists and reserves a non-zero amount of space. Split
        /// content leaves it out on the cut edge: bottom captions on SPLIT_TOP, top captions on
        /// SPLIT_BOTTOM, and top or bottom captions on SPLIT_MIDDLE. GetFieldRectangle and
        /// ConstructCaption both consult this, so the reserved space and the drawn caption agree. A
        /// caption that is not visible still reserves space.
        /// </summary>
        private bool isBuildCaption(IXFAFieldDraw xfaField)
        {
            if (xfaField.Caption == null || xfaField.CaptionReservePts == 0)
            {
                return false;
            }

            // The cast assumes that every draw passed here also implements IXFAContent.
            switch ((xfaField as IXFAContent).SplitType)
            {
                case LayoutContentSplitType.SPLIT_TOP:
                    if (xfaField.Caption != null &&
                    xfaField.Caption.Placement == Placement.bottom)
                    {
                        return false;
                    }

                    break;
                case LayoutContentSplitType.SPLIT_BOTTOM:
                    if (xfaField.Caption != null &&
                        xfaField.Caption.Placement == Placement.top)
                    {
                        return false;
                    }

                    break;
                case LayoutContentSplitType.SPLIT_MIDDLE:
                    if (xfaField.Caption != null)
                    {
                        if (xfaField.Caption.Placement == Placement.bottom ||
                        xfaField.Caption.Placement == Placement.top)
                        {
                            return false;
                        }
                    }

                    break;
            }
            ;
            return true;
        }

        /// <summary>
        /// Shared finish for most field types, in a fixed order: place and font the widget, draw
        /// the border primitive, style or clear the widget border, add the caption, then rebuild
        /// the widget after all settings are in place. A field that does not implement
        /// IPDFXFAFormField throws InvalidOperationException before anything changes.
        /// </summary>
        private IPDFXFAFormField ConstructCommonAttributes(
            IXFAField xfaField,
            AcroFormField newField,
            int pageIndex)
        {
            IPDFXFAFormField pdfAcroFormField = newField as IPDFXFAFormField;
            if (pdfAcroFormField == null)
            {
                throw new InvalidOperationException();
            }

            PopulateWidget(xfaField, newField.Widget, pageIndex);

            ConstructFieldBorder(xfaField,
                pdfAcroFormField,
                pageIndex);

            // The XFA widget border styles the annotation itself. When it is absent the width is
            // zeroed, so only the separate border primitive, if any, frames the field.
            if (xfaField.WidgetBorder != null)
            {
                ConstructWidgetBorder(xfaField.WidgetBorder, newField.Widget);
            }
            else
            {
                newField.Widget.BorderWidth = 0.0f;
            }

            ConstructCaption(xfaField, pdfAcroFormField, newField, pageIndex);

            newField.Widget.Rebuild();

            return (pdfAcroFormField);
        }

        /// <summary>
        /// Creates the caption for a field
        /// </summary>
        private void ConstructCaption(IXFAFieldDraw xfaField,
            IPDFXFAFormField newXFAField, AcroFormField newField,
            int pageIndex)
        {
            // Only captions that pass isBuildCaption and whose presence is visible are drawn.
            // Otherwise any caption primitive from an earlier build is left in place.
            if (!isBuildCaption(xfaField))
            {
                return;
            }

            var caption = xfaField.Caption;
            if (caption.Presence == Presence.visible)
            {
                var captionRect = GetCaptionRectangle(xfaField, newField.Widget, pageIndex);
                // A primitive supplied by the rich text helper is reused and moved to the caption
                // rectangle. Otherwise a new text primitive is built over that rectangle.
                var primitive = _richTextHelper.GetCaptionPrimitive(xfaField.Caption);
                if (primitive == null)
                {
                    primitive = new PDFXFAPrimitiveText(Document, DocCatalog.Pages[pageIndex],
                        captionRect, AcroForm, xfaField.Caption);
                }
                else
                {
                    primitive.SetCaptionRect(DocCatalog.Pages[pageIndex], captionRect);
                }

                if (makeCaptionBlank(xfaField))
                {
                    primitive.richText.SetPartialRender(0, 0);
                }
                // The previous caption is removed from the indexed page before the new one is
                // added, so repeated rebuilds do not stack duplicate captions.
                if (newXFAField.PrimitiveCaption != null)
                {
                    DocCatalog.Pages[pageIndex].RemovePrimitive(
                                      newXFAField.PrimitiveCaption);
                }

                newXFAField.PrimitiveCaption = primitive;

                DocCatalog.Pages[pageIndex].AddPrimitive(primitive);
            }
        }

        /// <summary>
        /// Draws the XFA border as a rectangle primitive over the full layout box and replaces the
        /// field's previous border primitive on the indexed page. Without a border nothing changes,
        /// so a border from an earlier build stays.
        /// </summary>
        private void ConstructFieldBorder(
            IXFAContent xfaField,
            IPDFXFAFormField newXFAField,
            int pageIndex)
        {
            if (xfaField.Border != null)
            {
                float x = 0;
                float y = 0;
                float width = 0;
                float height = 0;

                GetCoordinatesWithoutMargins(xfaField,
                    DocCatalog.Pages[pageIndex],
                    ref x,
                    ref y,
                    ref width,
                    ref height);
                // The rectangle primitive receives the XFA border object itself, so its drawing
                // settings come from that border and not from the widget.
                PDFXFAPrimitiveRectangle border = new PDFXFAPrimitiveRectangle(
                    Document,
                    DocCatalog.Pages[pageIndex],
                    new BBRectangleF(x, y, width, height),
                    xfaField.Border);

                if (newXFAField.PrimitiveBorder != null)
                {
                    DocCatalog.Pages[pageIndex].RemovePrimitive(newXFAField.PrimitiveBorder);
                }
                newXFAField.PrimitiveBorder = border;
                DocCatalog.Pages[pageIndex].AddPrimitive(
                    newXFAField.PrimitiveBorder);
            }
        }

        /// <summary>
        /// Places the widget using GetFieldRectangle. For fields that use text fonts it also loads
        /// the XFA font, size and colour. Checkboxes and radio buttons keep their ZapfDingbats font
        /// and pushbuttons take their font from the caption, so all three are skipped.
        /// </summary>
        private void PopulateWidget(
            IXFAField xfaField,
            AnnotationWidget widget,
            int pageIndex)
        {
            widget.NotifyAnnotationChange = false;
            widget.RectangleF = GetFieldRectangle(xfaField, DocCatalog.Pages[pageIndex]);

            if ((xfaField.Font != null) && xfaField.FieldType != FieldType.Checkbox &&
                xfaField.FieldType != FieldType.Radiobutton &&
                xfaField.FieldType != FieldType.Pushbutton)
            {
                // Resolves the typeface and weight to a resource name, finds it in the form's
                // default resources and loads it through the document font catalog. The pushbutton
                // caption path uses the same sequence.
                widget.FontResource = AcroForm.GetFontResourceNameFromTypeface(
                    xfaField.Font.Typeface, xfaField.Font.Weight);
                PDFXRefPtr pDefault = AcroForm.FindDefaultResource("Font", widget.FontResource);
                PDFFont pFont = Document.FontCatalog.Load(widget,
                    null, pDefault, widget.FontResource, false, false);
                widget.FontItem = new PDFFontItem(pFont);
                widget.SetFontSizeRaw(xfaField.Font.SizePts, true);

                // A fill with exactly three components becomes the text colour. A missing fill, or
                // one with any other count, gives black.
                if ((xfaField.Font.Fill != null) &&
                    (xfaField.Font.Fill.Count == 3))
                {
                    widget.SetTextColor(
                        BBColor.FromArgb(
                        xfaField.Font.Fill[0],
                        xfaField.Font.Fill[1],
                        xfaField.Font.Fill[2]),
                        false);
                }
                else // default color is black
                {
                    widget.SetTextColor(BBColor.Black, false);
                }
            }
        }

        /// <summary>
        /// Maps an XFA border to the widget annotation's border colour, width, style and
        /// background. A border that is not visible zeroes the width and returns early, leaving the
        /// background unchanged.
        /// </summary>
        private void ConstructWidgetBorder(IBorder border,
            AnnotationWidget widget)
        {
            IEdge edge = null;
            Stroke stroke = Stroke.solid;

            if (border.Presence != Presence.visible)
            {
                widget.BorderWidth = 0.0f;
                return;
            }

            // With one to four edges, the first edge supplies colour, thickness and stroke. Four
            // edges where only the edge at index 2 is visible become an underline drawn with that
            // edge. Zero edges, or more than four, leave edge null and lead to the default border
            // below.
            if (border.Edges != null &&
                border.Edges.Count >= 1 &&
                border.Edges.Count <= 4)
            {
                edge = border.Edges[0];
                stroke = edge.Stroke;

                if (border.Edges.Count == 4 &&
                    border.Edges[0].Presence == Presence.hidden &&
                    border.Edges[1].Presence == Presence.hidden &&
                    border.Edges[2].Presence == Presence.visible &&
                    border.Edges[3].Presence == Presence.hidden)
                {
                    edge = border.Edges[2];
                    stroke = Stroke.underlined;
                }
            }

            if (edge != null)
            {
                // If the chosen edge is not visible the widget border is removed entirely, even
                // when later edges are visible.
                if (edge.Presence == Presence.visible)
                {
                    if ((edge.Color != null) && (edge.Color.Count == 3))
                    {
                        widget.BorderColor = BBColor.FromArgb(edge.Color[0],
                            edge.Color[1],
                            edge.Color[2]);
                    }
                    else // default color is black
                    {
                        widget.BorderColor = BBColor.Black;
                    }

                    widget.BorderWidth = edge.ThicknessPts;

                    // Dashed, dotted, dash-dot and embossed strokes all become Dashed, each with
                    // its own dash pattern. Etched, lowered and raised become Inset, and Rounded
                    // becomes Beveled. A stroke without a case keeps the widget's current style.
                    switch (stroke)
                    {
                        case Stroke.solid:
                            widget.BorderStyle = Annotation.BorderStyleEnu.Solid;
                            break;
                        case Stroke.dashed:
                            widget.BorderStyle = Annotation.BorderStyleEnu.Dashed;
                            widget.BorderPattern = new float[] { 3.0f, 1.0f, 1.0f, 1.0f };
                            break;
                        case Stroke.dotted:
                            widget.BorderStyle = Annotation.BorderStyleEnu.Dashed;
                            widget.BorderPattern = new float[] { 3.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f };
                            break;
                        case Stroke.dashDot:
                            widget.BorderStyle = Annotation.BorderStyleEnu.Dashed;
                            widget.BorderPattern = new float[] { 3.0f, 1.0f };
                            break;
                        case Stroke.embossed:
                            widget.BorderStyle = Annotation.BorderStyleEnu.Dashed;
                            widget.BorderPattern = new float[] { 1.0f, 1.0f };
                            break;
                        case Stroke.etched:
                            widget.BorderStyle = Annotation.BorderStyleEnu.Inset;
                            break;
                        case Stroke.lowered:
                            widget.BorderStyle = Annotation.BorderStyleEnu.Inset;
                            break;
                        case Stroke.raised:
                            widget.BorderStyle = Annotation.BorderStyleEnu.Inset;
                            break;
                        case Stroke.Rounded:
                            widget.BorderStyle = Annotation.BorderStyleEnu.Beveled;
                            break;
                        case Stroke.underlined:
                            widget.BorderStyle = Annotation.BorderStyleEnu.Underline;
                            break;
                    }
                }
                else
                {
                    widget.BorderWidth = 0.0f;
                }
            }
            else
            {
                // With no usable edge the widget gets a black solid border 0.5 points wide.
                widget.BorderColor = BBColor.Black;
                widget.BorderWidth = 0.5f;
                widget.BorderStyle = Annotation.BorderStyleEnu.Solid;
            }

            // The background is set only for a visible fill with exactly three components.
            // Otherwise the widget's existing background is kept.
            if ((border.Fill != null) &&
                (border.Fill.Count == 3) &&
                (border.FillPresence == Presence.visible))
            {
                widget.BackgroundColor = BBColor.FromArgb(border.Fill[0], border.Fill[1], border.Fill[2]);
            }
        }

        /// <summary>
        /// Adds one option for each entry of the first items list, at that entry's index. Each
        /// entry is paired with the entry at the same index of the second list when that list is at
        /// least as long, and with itself otherwise. First [A, B] with second [1, 2] adds A/1 and
        /// B/2, while a one-entry second list is ignored and gives A/A and B/B. A null first list
        /// adds nothing.
        /// </summary>
        private void PopulateList(IXFAChoiceListField xfaField, AcroFormField field)
        {
            // Populate the list box
            if ((xfaField.FirstItemsList != null))
            {
                var firstList = xfaField.FirstItemsList;
                var secondList = xfaField.FirstItemsList;
                if ((xfaField.SecondItemsList != null)
                    && (xfaField.SecondItemsList.Count >= firstList.Count))
                {
                    secondList = xfaField.SecondItemsList;
                }
                else
                {
                    secondList = firstList;
                }

                var choiceListField = field as AcroFormFieldChoice;
                for(int i = 0; i< firstList.Count; i++)
                {
                    choiceListField.AddOption(firstList[i], secondList[i], i);
                }

            }
        }

        #endregion // private methods
    }
}
