/*
 * Keeps one copied annotation of a clipboard entry: its type name, serialized data, offset from
 * the selection box, index, and a working copy created on the parent's context page for drawing
 * and comparison. Data-only sources (toolset entries, XML nodes) get the working copy later from
 * CheckAnnotation. Paste recreates the annotation, or a form field for widgets, on a target page
 * at the paste point shifted by the rotation-adjusted offset. Cutout items are instead applied to
 * the area measurements under the point in one transaction. The Cloud9 methods fold moves of
 * grouped parts in temp documents back into the offset.
 */
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Windows.Util;
using Mirilix.Windows.View.Controls;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Types.Core.Measurements;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace Mirilix.Windows.View.Input
{
    /// <summary>
    /// Fields marked NonSerialized are skipped by runtime serialization, so after a round trip the
    /// parent, working annotation, Cloud9 snapshot and resource list are empty. CheckAnnotation
    /// must then be called to restore the parent and rebuild the annotation from m_sType and
    /// m_sData.
    /// </summary>
    [Serializable]
    public class BBCopyItemItem
    {
        #region Static Data

        /// <summary>
        /// These match the element names that Save writes and the XML constructor reads for the
        /// offset coordinates.
        /// </summary>
        internal const string KEY_X = "X";
        internal const string KEY_Y = "Y";

        /// <summary>
        /// Each value equals the runtime class name of a form field type, as captured from
        /// FormField.GetType().Name. ProcessApplyFormFieldData switches on these to pick which
        /// field kind to recreate, and an unmatched name makes it return null.
        /// </summary>
        protected const string FORMFIELD_PUSHBUTTON = "AcroFormFieldButtonPushbutton";
        protected const string FORMFIELD_TEXT = "AcroFormFieldText";
        protected const string FORMFIELD_LISTBOX = "AcroFormFieldChoiceListBox";
        protected const string FORMFIELD_COMBOBOX = "AcroFormFieldChoiceComboBox";
        protected const string FORMFIELD_CHECKBOX = "AcroFormFieldButtonCheckBox";
        protected const string FORMFIELD_SIGNATURE = "AcroFormFieldSignature";

        #endregion

        #region Private members

        /// <summary>
        /// Supplies the drag start and end points for cutout pasting. When it is null, both points
        /// stay BBPointF.Empty in FindCutoutPasteTargets and PasteCutout.
        /// </summary>
        public IPDFDragCutoutPoints PDFDragCutoutPoints;

        [NonSerialized] private BBCopyItem m_oParent;
        [NonSerialized] private Annotation m_oAnnotation;

        /// <summary>
        /// Holds the full runtime type name of the annotation, or "Mirilix.Cutout" for cutout
        /// items. Paste and CheckAnnotation branch on it and pass it to Annotations.Add.
        /// </summary>
        private string m_sType;
        /// <summary>
        /// Holds the serialized data. For widgets this is the form field's data, not the widget
        /// annotation's.
        /// </summary>
        private string m_sData;
        /// <summary>
        /// Stores the selection box location relative to the annotation, adjusted for page rotation
        /// by BuildOffset. Paste subtracts it from the paste point, and Draw and BBox place the
        /// annotation at its negation.
        /// </summary>
        private System.Drawing.PointF m_oOffset;
        /// <summary>
        /// Snapshot taken in SaveCloud9OffsetAndPosition. Offset requests answer with its negation,
        /// and UpdateNormalizedCloud9Offset adds a displacement to it.
        /// </summary>
        [NonSerialized] private System.Drawing.PointF _originalOffset;
        private int m_iIndex;
        /// <summary>
        /// Records the normalized position at snapshot time; later displacements are measured
        /// against it.
        /// </summary>
        [NonSerialized] private BBPointF _originalNormalizedPosition;
        /// <summary>
        /// Holds the form field class name for widget items and stays null for other annotations.
        /// </summary>
        protected string m_sFieldType;
        /// <summary>
        /// Stores the full name and widget export value of the copied field;
        /// ProcessApplyFormFieldData derives unique names and export values from them.
        /// </summary>
        private string m_sOriginalName;
        private string m_sOriginalExportValue;
        /// <summary>
        /// Set when a copied checkbox field was a radio button, so that a radio field with its own
        /// export value is recreated.
        /// </summary>
        protected bool m_bRadioButton = false;

        /// <summary>
        /// Lists the global resource names the annotation uses; ComputeSize adds their sizes.
        /// </summary>
        [NonSerialized] private List<string> m_oGlobalResList = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Captures the data with GetDataFlgs.Default.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, Annotation pAnnotation, BBRectangleF pBoundingBox)
            : this(pParent, pAnnotation, pBoundingBox, GetDataFlgs.Default)
        {
        }

        /// <summary>
        /// Captures a live annotation. It records type, index and offset from the original, then
        /// adds a copy to the parent's context page and stores the data read back from that copy
        /// after normalization.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, Annotation pAnnotation, BBRectangleF pBoundingBox, GetDataFlgs pGetDataFlgs)
        {
            m_oParent = pParent;

            m_sType = pAnnotation.GetType().ToString();
            m_bIsFlag = pAnnotation.IsFlag;
            var oPage = pAnnotation.Page;
            m_iIndex = pAnnotation.GetIndex();
            m_oOffset = BuildOffset(pAnnotation, pBoundingBox).ToGDI();

            // A non-unit UserUnit on the source is mirrored onto the context page before Add, so
            // the copy is created at the same scale. Afterwards the page is set to 1.0 and the
            // copy rebuilt.
            bool bUserUnitChange = pAnnotation.UserUnit != 1f;
            if(bUserUnitChange)
            {
                //Force userunit to be the same as the annotation when creating the temp annotation to be copied.
                m_oParent.Context.Page.UserUnit = pAnnotation.UserUnit;
            }
            (pAnnotation as AnnotationMarkup)?.RemoveTempGroupInfo();

            // Temp group info is removed from the source markup before its data is read, so it is
            // not carried into the copy.
            string sData = pAnnotation.GetData(pGetDataFlgs);
            m_oAnnotation = m_oParent.Context.Page.Annotations.Add(m_sType, sData, false, true);
            // Markup legend stamps are bound to the application's active page.
            if(m_oAnnotation is AnnotationBRXStamp stamp && stamp.IsMarkupLegend)
            {
                stamp.ActivePage = Redline.Core.ActivePage;
            }

            if (bUserUnitChange)
            {
                m_oParent.Context.Page.UserUnit = 1.0f;
                m_oAnnotation.Rebuild();
            }

            // Normalizing against the source page's rotation happens before the data is read, so
            // m_sData holds the normalized state that Paste later places with PositionNormalized.
            m_oAnnotation.Normalize(oPage.Rotate, true);
            m_sData = m_oAnnotation.GetData(pGetDataFlgs);
            m_oGlobalResList = m_oAnnotation.GlobalResList;

            // Only the working copy is moved to a default BBPointF; m_sData was read before this
            // move.
            if(m_oAnnotation is AnnotationPolyBase)
            {
                m_oAnnotation.MoveTo(new BBPointF(), true, true);
            }

            // Must run after m_oOffset is set, because the snapshot copies it.
            SaveCloud9OffsetAndPosition();
        }

        /// <summary>
        /// Acts only when the working annotation lives in a temp document. It snapshots the offset.
        /// For a grouped free-text parent or grouped polygon child, it also registers an offset
        /// handler and records the normalized position that UpdateNormalizedCloud9Offsets later
        /// compares against.
        /// </summary>
        private void SaveCloud9OffsetAndPosition()
        {
            if(m_oAnnotation.Document.IsTemp)
            {
                _originalOffset = m_oOffset;
                if(m_oAnnotation is AnnotationFreeText freeText && freeText.IsGroupedParent)
                {
                    ReplyOnOffsetRequest(freeText);
                    _originalNormalizedPosition = GetNormalizedPosition(freeText);
                }
                else if(m_oAnnotation is AnnotationPolygon polygon && polygon.IsGroupedChild)
                {
                    ReplyOnOffsetRequest(polygon);
                    _originalNormalizedPosition = GetNormalizedPosition(polygon);
                }
            }
        }

        /// <summary>
        /// The handler returns the negated snapshot; for example, an original offset of (-30, -50)
        /// answers (30, 50). It reads _originalOffset when invoked, not m_oOffset, so later changes
        /// to the live offset do not affect it.
        /// </summary>
        private void ReplyOnOffsetRequest(ITranslatable pCloud9Part)
        {
            pCloud9Part.Cloud9Translator.OnOffsetRequest += () =>
            {
                return new BBPointF(-_originalOffset.X, -_originalOffset.Y);
            };
        }

        /// <summary>
        /// Delegates to the part itself. It is used both for the snapshot and for measuring later
        /// displacement.
        /// </summary>
        public BBPointF GetNormalizedPosition(ITranslatable pCloud9Part)
        {
            return pCloud9Part.GetNormalizedPosition();
        }

        /// <summary>
        /// Captures a form widget. Field type, full name, export value and radio flag are stored
        /// first, because ProcessApplyFormFieldData reads those fields while building the copy.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, AnnotationWidget pAnnotation, BBRectangleF pBoundingBox)
        {
            m_oParent = pParent;

            m_sType = pAnnotation.GetType().ToString();
            m_bIsFlag = pAnnotation.IsFlag;
            m_sFieldType = pAnnotation.FormField.GetType().Name;
            m_sOriginalName = pAnnotation.FormField.NameFull;
            m_sOriginalExportValue = pAnnotation.FormField.Widget?.ExportValue;
            if (pAnnotation.FormField is AcroFormFieldButtonCheckBox)
            {
                m_bRadioButton = (pAnnotation.FormField as AcroFormFieldButtonCheckBox).Radio;
            }
            var oPage = pAnnotation.Page;

            m_iIndex = pAnnotation.GetIndex();
            m_oOffset = BuildOffset(pAnnotation, pBoundingBox).ToGDI();

            //We cant just add the pAnnotation to our page because that will turn it into a widget.
            var oAcroForm = m_oParent.Context.Page.Document.DocCatalog.CreateAcroForm();
            // This runs before ProcessApplyFormFieldData, which searches pAcroForm.Fields for name
            // clashes.
            oAcroForm.EnsureFields();

            var formField = ProcessApplyFormFieldData(oAcroForm, this.m_oParent.Context.Page, m_sFieldType, pAnnotation.FormField.GetData());
            m_oAnnotation = formField;
            m_oAnnotation.Normalize(oPage.Rotate, true);

            // Stores the new field's data, which is what CheckAnnotation, Clone and Paste feed
            // back into ProcessApplyFormFieldData.
            m_sData = formField.FormField.GetData();
            m_oGlobalResList = m_oAnnotation.GlobalResList;

            SaveCloud9OffsetAndPosition();
        }

        /// <summary>
        /// Builds from a toolset entry with data only. Each of X, Y and Index is read in its own
        /// try block, so a failing getter leaves that value at 0 without affecting the others.
        /// CheckAnnotation then creates the working annotation.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, SelviDex.Toolchest.ToolSetItem item)
        {
            m_oParent = pParent;
            m_sType = item.ToolType();
            m_sData = item.Raw();

            float x = 0f;
            float y = 0f;
            try
            {
                x = item.X();
            }
            catch
            {
            }
            try
            {
                y = item.Y();
            }
            catch
            {
            }

            m_oOffset = new PointF(x, y);

            try
            {
                m_iIndex = (int)item.Index();
            }
            catch
            {
            }
            CheckAnnotation(m_oParent);
        }

        /// <summary>
        /// Does the same as the toolset item constructor, but for a child entry.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, SelviDex.Toolchest.ToolSetItemChild item)
        {
            m_oParent = pParent;
            m_sType = item.ToolType();
            m_sData = item.Raw();

            float x = 0f;
            float y = 0f;
            try
            {
                x = item.X();
            }
            catch
            {
            }
            try
            {
                y = item.Y();
            }
            catch
            {
            }

            m_oOffset = new PointF(x, y);

            try
            {
                m_iIndex = (int)item.Index();
            }
            catch { }
            CheckAnnotation(m_oParent);
        }

        /// <summary>
        /// Constructor for the XML clipboard
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, XmlNode pNode)
        {
            // Reads back the elements Save writes. Type and Raw are required, and Raw is unpacked
            // from a zipped hex string. A missing X or Y defaults to 0 and a missing Index to -1,
            // and coordinates are parsed with PDFUtil.NFI, the format Save uses.
            m_oParent = pParent;
            m_sType = pNode.SelectSingleNode("Type").FirstChild.Value;
            m_sData = PDFUtil.ZippedHexStringToString(pNode.SelectSingleNode("Raw").FirstChild.Value);

            var xNode = pNode.SelectSingleNode("X");
            float x = xNode != null ? float.Parse(xNode.FirstChild.Value, PDFUtil.NFI) : 0.0f;

            var yNode = pNode.SelectSingleNode("Y");
            float y = yNode != null ? float.Parse(yNode.FirstChild.Value, PDFUtil.NFI) : 0.0f;
            m_oOffset = new PointF(x, y);

            var inNode = pNode.SelectSingleNode("Index");
            m_iIndex = inNode != null ? int.Parse(inNode.FirstChild.Value) : -1;

            CheckAnnotation(m_oParent);
        }

        /// <summary>
        /// Rebuilds the working annotation from m_sType and m_sData only when none exists, and sets
        /// the parent only when it is missing, so repeated calls leave an existing annotation
        /// untouched.
        /// </summary>
        public void CheckAnnotation(BBCopyItem pParent)
        {
            if (m_oParent == null)
            {
                m_oParent = pParent;
            }

            if (m_oAnnotation == null)
            {
                // Widget items are recreated as a new form field; every other type is added to the
                // context page from its data.
                if (m_sType == "DradeZa.Annotations.AnnotationWidget")
                {
                    //We cant just add the pAnnotation to our page because that will turn it into a widget.
                    var oAcroForm = m_oParent.Context.Document.DocCatalog.CreateAcroForm();
                    AnnotationWidget formField = null;
                    formField = ProcessApplyFormFieldData(oAcroForm, m_oParent.Context.Page, m_sFieldType, m_sData);
                    m_oAnnotation = formField;
                }
                else
                {
                    m_oAnnotation = m_oParent.Context.Page.Annotations.Add(m_sType, m_sData, true, false);
                }

                m_bIsFlag = m_oAnnotation.IsFlag;
                m_oGlobalResList = m_oAnnotation.GlobalResList;

                // A grouped parent that has no nesting information gets it rebuilt from the temp
                // structure.
                if (m_oAnnotation.IsGroupedParent && m_oAnnotation is AnnotationMarkup  && (m_oAnnotation as AnnotationMarkup).GroupNesting == null)
                {
                    (m_oAnnotation as AnnotationMarkup).BuildNestedGroupStructureFromTemp();
                }

                if (m_oAnnotation is AnnotationPolyBase)
                {
                    m_oAnnotation.MoveTo(new BBPointF(), true, true);
                }

                // An area measure whose first X format has a zero conversion factor is only
                // written to the debug log; it is left as it is.
                if(m_oAnnotation is AnnotationMeasureArea areaMeasure
                && areaMeasure.Measure?.XFormat.Count > 0
                && areaMeasure.Measure.XFormat[0].Conversion == 0.0f)
                {
                    PDFUtil.Report.Debug("BBCopyItemItem", $"Measure {areaMeasure.TYPE} {areaMeasure.Subject} {areaMeasure.Title} {areaMeasure.Document} conversion factor is zero");
                }

                // Count measures end up with a nonzero scale. A missing Measure is created from
                // the default preset scale and precision. A zero conversion factor is repopulated
                // from the default scale, with the target unit that best matches its existing
                // distance unit.
                if(m_oAnnotation is AnnotationMeasureCount countMeasure)
                {
                    if (countMeasure.Measure == null) 
                    {
                        var Measure = new Measure(m_oAnnotation.Document);
                        MeasureDefinition measureDefinition = MeasureParser.MeasureDefinitionFromScale(DefaultPresetScales.DefaultScale, MeasureUnitHelper.DefaultPrecision);
                        Measure.PopulateMeasure(Measure, measureDefinition, null, null, MeasureUnitHelper.DefaultAreaUnit, MeasureUnitHelper.DefaultVolumeUnit);
                        Measure.Rebuild();
                        countMeasure.Measure = Measure;
                    }
                    if (countMeasure.Measure.XFormat[0].Conversion == 0.0f)
                    {
                        MeasureDefinition measureDefinition = MeasureParser.MeasureDefinitionFromScale(DefaultPresetScales.DefaultScale, MeasureUnitHelper.DefaultPrecision);
                        MeasureUnit units = MeasureUnitHelper.FindMatchingUnit(countMeasure.Measure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits);
                        Measure.PopulateMeasure(countMeasure.Measure, measureDefinition, null, units, MeasureUnitHelper.DefaultAreaUnit, MeasureUnitHelper.DefaultVolumeUnit);
                        countMeasure.Measure.Rebuild();
                    }
                }

                // Rebuild and the Cloud9 snapshot happen only when the annotation was just created
                // here.
                m_oAnnotation.Rebuild();
                SaveCloud9OffsetAndPosition();
            }
        }

        /// <summary>
        /// Copies metadata from the source item and regenerates data from the source's current
        /// working annotation, recreating it on pPage. Offset and index are copied, so the clone
        /// pastes at the same relative place.
        /// </summary>
        private BBCopyItemItem(BBCopyItemItem pItem, BBCopyItem pParent, Page pPage)
        {
            m_oParent = pParent;
            m_sType = pItem.Annotation.GetType().ToString();
            m_bIsFlag = pItem.Annotation.IsFlag;
            m_sFieldType = pItem.m_sFieldType;
            m_bRadioButton = pItem.m_bRadioButton;
            m_sOriginalName = pItem.m_sOriginalName;
            m_sOriginalExportValue = pItem.m_sOriginalExportValue;

            if (pItem.Annotation is AnnotationWidget widget)
            {
                //We cant just add the pAnnotation to our page because that will turn it into a widget.
                var oAcroForm = pPage.Document.DocCatalog.CreateAcroForm();
                oAcroForm.EnsureFields();
                m_sData = widget.FormField.GetData();
                m_oAnnotation = ProcessApplyFormFieldData(oAcroForm, pPage, m_sFieldType, m_sData);
            }
            else
            {
                m_sData = pItem.Annotation.GetData();
                m_oAnnotation = pPage.Annotations.Add(m_sType, m_sData, true, false);
            }
            m_oAnnotation.Rebuild();

            m_oGlobalResList = m_oAnnotation.GlobalResList;
            m_oOffset = pItem.m_oOffset;
            m_iIndex = pItem.m_iIndex;

            SaveCloud9OffsetAndPosition();
        }

        /// <summary>
        /// Builds a cutout item. It stores only the selected cutout's data and the resource list;
        /// no working annotation is created, the offset stays zero, and Paste routes this type to
        /// PasteCutout.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, Annotation pAnnotation, int pSelectedCutoutIndex)
        {
            m_oParent = pParent;
            m_sData = pAnnotation.GetCutoutCopyItem(pSelectedCutoutIndex);
            m_sType = "Mirilix.Cutout";
            m_bIsFlag = pAnnotation.IsFlag;

            m_oGlobalResList = pAnnotation.GlobalResList;
        }

        /// <summary>
        /// Clones onto another parent and page through the private copy constructor.
        /// </summary>
        internal BBCopyItemItem Clone(BBCopyItem pParent, Page pPage)
        {
            return new BBCopyItemItem(this, pParent, pPage);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Computes the selection box location relative to the annotation in the page's rotated
        /// frame. At rotation 0, a box at (100, 200) and an annotation at (130, 250) give (-30,
        /// -50), so BBox places the annotation at (30, 50) inside the box. At 180 both axes are
        /// measured between far edges (location plus size); at 90 and 270 the axes swap, with one
        /// measured between far edges. Other remainders of Rotate modulo 360 take the rotation-0
        /// case.
        /// </summary>
        private BBPointF BuildOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
        {
            var page = pAnnotation.Page;
            BBPointF anchor1, anchor2;
            BBRectangleF bounds = pAnnotation.Rect;

            anchor1 = bounds.Location;
            anchor2 = pBoundingBox.Location;

            switch (page.Rotate % 360)
            {
                case 90:
                    return new BBPointF(anchor2.Y - anchor1.Y, -anchor2.X + anchor1.X - pBoundingBox.Width + pAnnotation.Rect.Width);
                case 180:
                    return new BBPointF(-anchor2.X + anchor1.X - pBoundingBox.Width + pAnnotation.Rect.Width, -anchor2.Y + anchor1.Y - pBoundingBox.Height + pAnnotation.Rect.Height);
                case 270:
                    return new BBPointF(-anchor2.Y + anchor1.Y - pBoundingBox.Height + pAnnotation.Rect.Height, anchor2.X - anchor1.X);
                default:
                    return new BBPointF(anchor2.X - anchor1.X, anchor2.Y - anchor1.Y);

            }
        }
        /// <summary>
        /// Writes exactly the elements the XML constructor reads back, with data as a zipped hex
        /// string and coordinates formatted with PDFUtil.NFI.
        /// </summary>
        public void Save(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("Type", m_sType);
            pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(m_sData));
            pXmlTextWriter.WriteElementString("X", m_oOffset.X.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Y", m_oOffset.Y.ToString(PDFUtil.NFI));

            pXmlTextWriter.WriteElementString("Index", m_iIndex.ToString());
        }

        /// <summary>
        /// Appends a numeric suffix until no form field has the same full name. For example, a
        /// taken "Name" becomes "Name(1)", and "Name(2)" if that is also taken. In a temp document,
        /// or for an empty name, the name comes back unchanged, and the caller then keeps the
        /// field's generated name.
        /// </summary>
        private string GenerateFieldName(string fieldName, Page pPage, AcroForm pAcroForm)
        {
            if (fieldName != String.Empty)
            {
                var nameCount = 0;

                while (!pPage.Document.IsTemp && pAcroForm.Fields.Any(a => a.NameFull == fieldName))
                {
                    nameCount++;
                    fieldName = GenerateSuffix(fieldName, nameCount);
                }
            }
            return fieldName;
        }

        /// <summary>
        /// Makes a radio export value unique among the kids of every checkbox field in the form,
        /// using the same suffix scheme. The value comes back unchanged in a temp document or when
        /// the form has no field list.
        /// </summary>
        private string GenerateExportValue(string  pExportValue, AcroForm pAcroForm, Page pPage)
        {
            var radioFields = pAcroForm.Fields?.OfType<AcroFormFieldButtonCheckBox>().SelectMany(x => x.Kids).ToList();
            if (radioFields != null)
            {
                var nameCount = 0;
                while (!pPage.Document.IsTemp && radioFields.Any(a => a.Widget?.ExportValue == pExportValue))
                {
                    nameCount++;
                    pExportValue = GenerateSuffix(pExportValue, nameCount);
                }
            }

            return  pExportValue;
        }

        /// <summary>
        /// Replaces a numeric suffix in the last parentheses, or adds one. With 3, "Choice(2)"
        /// becomes "Choice(3)"; with 1, "Choice" becomes "Choice(1)" and "Choice(a)" becomes
        /// "Choice(a)(1)", because a non-numeric group is kept.
        /// </summary>
        private string GenerateSuffix(string pName, int pNum)
        {
            var startIndex = pName.LastIndexOf('(');
            var endIndex = pName.LastIndexOf(')');

            if (startIndex != -1 && endIndex != -1 && endIndex > startIndex)
            {
                var radioChoice = 0;
                if(Int32.TryParse(pName.Substring(startIndex + 1, endIndex - startIndex -1), out radioChoice))
                {
                    pName = pName.Substring(0, startIndex);
                }
            }
            return string.Format("{0}({1})", pName, pNum);
        }

        /// <summary>
        /// Adds a new field of pFieldType on pPage and applies pData to both the field and its
        /// widget. It then moves the field to the path of the unique name from GenerateFieldName,
        /// or to the field's own generated name when that is empty. Returns the new widget, or null
        /// when the type matches no case.
        /// </summary>
        private AnnotationWidget ProcessApplyFormFieldData(AcroForm pAcroForm, Page pPage, string pFieldType, string pData)
        {
            var iOriginalFieldIndex = 0;
            string sFieldPath = String.Empty;
            string sFieldName = String.Empty;
            string sExportValue = String.Empty;

            sFieldName = GenerateFieldName(m_sOriginalName, pPage, pAcroForm);

            AnnotationWidget wWidget = null;

            switch (pFieldType)
            {
                case (FORMFIELD_PUSHBUTTON):
                    {
                        var oField = pAcroForm.AddField(FormFieldTypeEnu.Button, pPage, true) as AcroFormFieldButtonPushbutton;
                        var name = (sFieldName != string.Empty) ? sFieldName : oField.NameFull;
                        sFieldPath = name;
                        wWidget = oField.Widget;
                        oField.SetData(pData);
                        wWidget.Edit();
                        wWidget.SetData(pData);
                        oField.MoveFieldToGroup(pAcroForm, sFieldPath, out iOriginalFieldIndex);
                        wWidget.Rebuild();
                        break;
                    }
                case (FORMFIELD_TEXT):
                    {
                        var oField = pAcroForm.AddField(FormFieldTypeEnu.Text, pPage, true) as AcroFormFieldText;
                        var name = (sFieldName != string.Empty) ? sFieldName : oField.NameFull;
                        sFieldPath = name;
                        wWidget = oField.Widget;
                        wWidget.Edit();
                        oField.SetData(pData);
                        wWidget.SetData(pData);
                        oField.MoveFieldToGroup(pAcroForm, sFieldPath, out iOriginalFieldIndex);
                        wWidget.Rebuild();
                        break;
                    }
                case (FORMFIELD_LISTBOX):
                    {
                        var oField = pAcroForm.AddField(FormFieldTypeEnu.ListBox, pPage, true) as AcroFormFieldChoiceListBox;
                        var name = (sFieldName != string.Empty) ? sFieldName : oField.NameFull;
                        sFieldPath = name;
                        wWidget = oField.Widget;
                        oField.SetData(pData);
                        wWidget.Edit();
                        wWidget.SetData(pData);
                        oField.MoveFieldToGroup(pAcroForm, sFieldPath, out iOriginalFieldIndex);
                        wWidget.Rebuild();
                        break;
                    }
                case (FORMFIELD_COMBOBOX):
                    {
                        var oField = pAcroForm.AddField(FormFieldTypeEnu.ComboBox, pPage, true) as AcroFormFieldChoiceComboBox;
                        var name = (sFieldName != string.Empty) ? sFieldName : oField.NameFull;
                        sFieldPath = name;
                        wWidget = oField.Widget;
                        oField.SetData(pData);
                        wWidget.Edit();
                        wWidget.SetData(pData);
                        oField.MoveFieldToGroup(pAcroForm, sFieldPath, out iOriginalFieldIndex);
                        wWidget.Rebuild();
                        break;
                    }
                case (FORMFIELD_CHECKBOX):
                    {
                        string name = null;
                        AcroFormFieldButtonCheckBox oField = null;
                        // Radio copies get a unique export value and, when there is no original
                        // name, a generated choice name.
                        if (m_bRadioButton)
                        {
                            sExportValue = GenerateExportValue(m_sOriginalExportValue, pAcroForm, pPage);
                            oField = pAcroForm.AddField((FormFieldTypeEnu.Radio), pPage, true) as AcroFormFieldButtonCheckBox;
                            name = (sFieldName != string.Empty) ? sFieldName : pAcroForm.GenerateChoice(pAcroForm.Fields, CoreLoc.Translated.StrAcroformRadioButtonChoiceName);
                        }
                        else
                        {
                            oField = pAcroForm.AddField((FormFieldTypeEnu.CheckBox), pPage, true) as AcroFormFieldButtonCheckBox;
                            name = (sFieldName != string.Empty) ? sFieldName : oField.NameFull;
                        }

                        sFieldPath = name;
                        wWidget = oField.Widget;
                        oField.SetData(pData);
                        wWidget.Edit();
                        wWidget.SetData(pData);
                        // For radio fields the export value falls back to the name, and the group
                        // path is the field's own full name instead of the chosen name.
                        if (oField.Radio)
                        {
                            wWidget.ExportValue = (sExportValue != string.Empty) ? sExportValue : name;
                            sFieldPath = oField.NameFull;
                        }
                        oField.MoveFieldToGroup(pAcroForm, sFieldPath, out iOriginalFieldIndex);
                        // A positive index reported by MoveFieldToGroup triggers a second Edit
                        // before the rebuild.
                        if (iOriginalFieldIndex > 0)
                        {
                            wWidget.Edit();
                        }
                        wWidget.Rebuild();

                        break;
                    }
                case (FORMFIELD_SIGNATURE):
                    {
                        var oField = pAcroForm.AddField(FormFieldTypeEnu.Signature, pPage, true) as AcroFormFieldSignature;
                        var name = (sFieldName != string.Empty) ? sFieldName : oField.NameFull;
                        sFieldPath = name;
                        wWidget = oField.Widget;
                        oField.SetData(pData);
                        wWidget.Edit();
                        wWidget.SetData(pData);
                        oField.MoveFieldToGroup(pAcroForm, sFieldPath, out iOriginalFieldIndex);
                        wWidget.Rebuild();
                        break;
                    }
            }
            return wWidget;
        }

        /// <summary>
        /// Creates this item's annotations on pPage. Widgets become new form fields, and other
        /// types are added from m_sData and pre-normalized. All of them are then placed with
        /// PositionNormalized at pPoint shifted by the offset. pPasteSuccess turns false only when
        /// a cutout paste finds no target or fails.
        /// </summary>
        public List<Annotation> Paste(Page pPage, BBPointF pPoint, out bool pPasteSuccess)
        {
            var normalize = true;

            pPasteSuccess = true;
            List<Annotation> addedAnnotations = new List<Annotation>();
            if(m_sType == "DradeZa.Annotations.AnnotationWidget")
            {
                //We cant just add the pAnnotation to our page because that will turn it into a widget.
                var oAcroForm = pPage.Document.DocCatalog.CreateAcroForm();
                AnnotationWidget formField = null;
                formField = ProcessApplyFormFieldData(oAcroForm, pPage, m_sFieldType, m_sData);
                addedAnnotations.Add(formField);
            }
            else if (m_sType != "Mirilix.Cutout")
            {
                addedAnnotations.Add(pPage.Annotations.Add(m_sType, m_sData, false, false));
                addedAnnotations.ForEach((ann) =>
                {
                    ann.PreRebuildNormalize();
                });
            }

            // Cutouts add no new annotation. The affected area measures are returned instead and
            // are not repositioned. FindCutoutPasteTargets runs here and again inside PasteCutout,
            // so the returned list is gathered before the cutout is applied.
            if (m_sType == "Mirilix.Cutout")
            {
                normalize = false;  
                addedAnnotations.AddRange((FindCutoutPasteTargets(pPage, m_sData, pPoint) ?? new List<AnnotationMeasureArea>()).ToArray());
                pPasteSuccess = PasteCutout(pPage, pPoint);
            }

            BBPointF addPoint = BBPointF.Empty;

            // Maps the stored offset back through the page rotation. At rotation 0, a paste at
            // (400, 300) with offset (-30, -50) yields (430, 350). At 90 the same values yield
            // (350, 330), with the offset's axes swapped.
            switch (pPage.Rotate % 360)
            {
                case 90:
                    addPoint = new BBPointF(pPoint.X + m_oOffset.Y, pPoint.Y - m_oOffset.X);
                    break;
                case 180:
                    addPoint = new BBPointF(pPoint.X + m_oOffset.X, pPoint.Y + m_oOffset.Y);
                    break;
                case 270:
                    addPoint = new BBPointF(pPoint.X - m_oOffset.Y, pPoint.Y + m_oOffset.X);
                    break;
                default:
                    addPoint = new BBPointF(pPoint.X - m_oOffset.X, pPoint.Y - m_oOffset.Y);
                    break;
            }

            if (normalize)
            {
                addedAnnotations.ForEach(ann => ann.PositionNormalized(addPoint, true));
            }
            return addedAnnotations;
        }

        /// <summary>
        /// Collects area measurements intersected by the cutout at pPastePoint, skipping locked,
        /// read-only, hidden and no-view ones. The result is all or nothing: if any intersected
        /// area does not fully contain the cutout, the list is cleared and returned empty. Returns
        /// null when there is no active document context.
        /// </summary>
        public List<AnnotationMeasureArea> FindCutoutPasteTargets(Page pPage, string pData, BBPointF pPastePoint)
        {
            if (Redline.Core.ActiveDocumentContext == null) return null;

            List<AnnotationMeasureArea> cutoutTargets = new List<AnnotationMeasureArea>();

            foreach(Annotation ann in pPage.Annotations)
            {
                AnnotationMeasureArea areaAnn = ann as AnnotationMeasureArea;

                BBPointF dragStart = BBPointF.Empty;
                BBPointF dragEnd = BBPointF.Empty;
                // The drag points are re-read for every annotation and stay Empty when
                // PDFDragCutoutPoints is null.
                PDFDragCutoutPoints?.GetPDFDragCutoutPoints(out dragStart, out dragEnd);

                if (areaAnn == null || ann.Locked || ann.ReadOnly || ann.Hidden || ann.NoView)
                {
                    continue;
                }
                // Don't allow cutout on annotations dimmed by layer visibility
                // unless they are dimmed by the markup dim logic.
                if (ann.Filtered && APreferences.Keg.MarkupDimFraction <= 0f)
                {
                    continue;
                }

                bool isFullyIncluded;
                if(ann.IntersectsCopyPasteCutout(pData, pPastePoint, dragStart, dragEnd, out isFullyIncluded))
                {
                    if (isFullyIncluded)
                    {
                        cutoutTargets.Add(ann as AnnotationMeasureArea);
                    }
                    else
                    {
                        cutoutTargets.Clear();
                        break;
                    }
                }
            }
            return cutoutTargets;
        }

        /// <summary>
        /// Applies the cutout to each target inside one "Paste" transaction, committing when at
        /// least one target accepted it and cancelling otherwise. The clipboard manager's drag
        /// points are cleared on every exit path, including when no target is found or the page has
        /// no document.
        /// </summary>
        private bool PasteCutout(Page pPage, BBPointF pPoint)
        {
            List<AnnotationMeasureArea> cutoutTargets = FindCutoutPasteTargets(pPage, m_sData, pPoint);

            if (cutoutTargets == null || cutoutTargets.Count == 0)
            {
                Revu.Application.ClipboardManager.PDFDragCutoutPoints = null;
                return false;
            }

            Document doc = pPage?.Document;

            bool pasteSuccess = false;

            if(doc != null)
            {
                doc.TransactionStart("Paste");
                foreach (AnnotationMeasureArea target in cutoutTargets)
                {
                    target.Edit();

                    BBPointF dragStart = BBPointF.Empty;
                    BBPointF dragEnd = BBPointF.Empty;
                    PDFDragCutoutPoints?.GetPDFDragCutoutPoints(out dragStart, out dragEnd);

                    // The compound assignment keeps pasteSuccess true once any target has
                    // succeeded.
                    pasteSuccess |= pasteSuccess = target.PasteCutout(m_sData, pPoint, dragStart, dragEnd);

                    // Reformat and rebuild run for every target, even one whose paste failed,
                    // before the transaction is committed or cancelled.
                    target.ReformatMeasure(false, true);
                    target.Rebuild();
                }


                if (pasteSuccess)
                {
                    doc.TransactionEnd();

                }
                else
                {
                    doc.TransactionCancel(true);
                }
            }
            Revu.Application.ClipboardManager.PDFDragCutoutPoints = null;

            return pasteSuccess;
        }

        #endregion

        #region Properties

        public Annotation Annotation
        {
            get { return m_oAnnotation; }
        }

        /// <summary>
        /// Gives the annotation's rectangle relative to the selection box: its position is the
        /// negated offset and its size is the working annotation's rect size. A working annotation
        /// must exist.
        /// </summary>
        public BBRectangleF BBox
        {
            get
            {
                return new BBRectangleF(-m_oOffset.X, -m_oOffset.Y, m_oAnnotation.Rect.Width, m_oAnnotation.Rect.Height);
            }
        }

        public List<string> GlobalResList
        {
            get
            {
                return m_oGlobalResList;
            }
        }

        /// <summary>
        /// Setting the index resorts the parent's annotations, so the parent must be set.
        /// </summary>
        public int Index
        {
            get
            {
                return m_iIndex;
            }

            set
            {
                m_iIndex = value;
                m_oParent.SortAnnotations();
            }
        }

        public string Type
        {
            get
            {
                return m_sType;
            }
        }

        private bool m_bIsFlag;
        public bool IsFlag
        {
            get
            {
                return m_bIsFlag;
            }
        }

        #endregion

        #region Copy Item

        /// <summary>
        /// Removes the working annotation from the page it was added to.
        /// </summary>
        internal void Delete()
        {
            m_oAnnotation.Page.Annotations.Delete(m_oAnnotation);
        }

        /// <summary>
        /// Renders the working annotation as a thumbnail shifted by the negated offset, optionally
        /// with inverted colors. It restores the graphics transform afterwards, so the next item
        /// draws from the same origin.
        /// </summary>
        internal void Draw(RenderService pRenderService, APDFGraphics pGraphics, bool pInvertColors, float pScale, float pBaseScale)
        {
            var transform = pGraphics.Transform;

            pGraphics.TranslateTransform(-m_oOffset.X, -m_oOffset.Y);

            DrawParams wDrawParams = new DrawParams();
            if (pInvertColors)
            {
                wDrawParams.DimParams.DimType = DimType.InvertColors;
            }
            
            var annotationRenderRequest = new AnnotationRenderServiceRequest()
            {
                RequestType = RenderRequestType.Thumbnails,
                Annotation = m_oAnnotation,
                Graphics = pGraphics,
                BaseScale = pBaseScale,
                Scale = pScale,
                DrawParams = wDrawParams
            };
            pRenderService.ProcessAnnotationRenderRequestImmediately(annotationRenderRequest);
            pGraphics.Transform = transform;
        }

        /// <summary>
        /// Replaces the working copy's content with pAnnotation's data. The page's UserUnit is
        /// switched to the source's only for SetData and then restored. The copy is then normalized
        /// for the source page's rotation, and m_sData and the resource list are refreshed before
        /// poly annotations are moved to a default point.
        /// </summary>
        public void UpdateItem(Annotation pAnnotation)
        {
            string sData = pAnnotation.GetData();
            float uu = m_oAnnotation.Page.UserUnit;
            m_oAnnotation.Page.UserUnit = pAnnotation.UserUnit;
            m_oAnnotation.SetData(sData, false, true);
            m_oAnnotation.Page.UserUnit = uu;

            if (m_oAnnotation is AnnotationMarkup)
            {
                (m_oAnnotation as AnnotationMarkup).BuildNestedGroupStructure(null, null);
            }

            m_oAnnotation.Normalize(pAnnotation.Page.Rotate, true);
            m_sData = m_oAnnotation.GetData();
            m_oGlobalResList = m_oAnnotation.GlobalResList;

            if (m_oAnnotation is AnnotationPolyBase)
            {
                m_oAnnotation.MoveTo(new BBPointF(), true, true);
            }
        }

        /// <summary>
        /// Recomputes the offset against a new selection box, the same way the capture constructors
        /// do.
        /// </summary>
        public void UpdateOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
        {
            m_oOffset = BuildOffset(pAnnotation, pBoundingBox).ToGDI();
        }

        public System.Drawing.PointF GetOffset()
        {
            return m_oOffset;
        }

        /// <summary>
        /// For Cloud9 parts, measures how far the normalized position moved since the snapshot,
        /// reverts the part by that displacement and adds it to the offset instead. For example,
        /// snapshot (10, 10), new position (15, 12) and original offset (-30, -50) give
        /// displacement (5, 2) and offset (-25, -48).
        /// </summary>
        public void UpdateNormalizedCloud9Offsets(Annotation pAnnotation)
        {
            if(pAnnotation is ITranslatable cloud9Part)
            {
                var displacement = GetUpdateDisplacement(GetNormalizedPosition(cloud9Part));

                RevertNormalizedPosition(cloud9Part, displacement);

                UpdateNormalizedCloud9Offset(displacement);
            }
        }

        private BBPointF GetUpdateDisplacement(BBPointF pNewPosition)
        {
            return new BBPointF(pNewPosition.X - _originalNormalizedPosition.X, pNewPosition.Y - _originalNormalizedPosition.Y);
        }

        private void RevertNormalizedPosition(ITranslatable pCloud9Part, BBPointF pDisplacement)
        {
            pCloud9Part.RevertNormalizedPosition(pDisplacement);
        }

        private void UpdateNormalizedCloud9Offset(BBPointF pDisplacement)
        {
            m_oOffset.X = _originalOffset.X + pDisplacement.X;
            m_oOffset.Y = _originalOffset.Y + pDisplacement.Y;
        }

        /// <summary>
        /// Zeroes the offset, so Paste places the annotation at the paste point itself and Draw
        /// draws it unshifted.
        /// </summary>
        public void ClearOffset()
        {
            m_oOffset = System.Drawing.PointF.Empty;
        }

        /// <summary>
        /// Compares the two working annotations; CompareDataProperties runs the same comparison
        /// with false as a second argument.
        /// </summary>
        internal bool CompareData(BBCopyItemItem pBBCopyItemItem)
        {
            return m_oAnnotation.CompareData(pBBCopyItemItem.Annotation);
        }

        internal bool CompareDataProperties(BBCopyItemItem pBBCopyItemItem)
        {
            return m_oAnnotation.CompareData(pBBCopyItemItem.Annotation, false);
        }

        /// <summary>
        /// Estimates size as the data string's character count. When requested, it adds each global
        /// resource's size from the shared resource store; a null list adds nothing.
        /// </summary>
        internal long ComputeSize(bool pIncludeResources)
        {
            long size = m_sData.Length;

            if (pIncludeResources && m_oGlobalResList != null)
            {
                GlobalPDFRes oGlobalPDFRes = Redline.Core.Documents.GlobalPDFRes;
                foreach (string sName in m_oGlobalResList)
                {
                    size += oGlobalPDFRes.GetSize(sName);
                }
            }

            return size;
        }

        /// <summary>
        /// Returns the data as last captured, which can differ from the working annotation until
        /// RefreshData or UpdateItem runs.
        /// </summary>
        public string getData()
        {
            return m_sData;
        }

        /// <summary>
        /// Re-reads the data from the working annotation with the given flags.
        /// </summary>
        internal void RefreshData(GetDataFlgs pGetDataFlgs)
        {
            m_sData = m_oAnnotation.GetData(pGetDataFlgs);
        }
    }
    #endregion
}
