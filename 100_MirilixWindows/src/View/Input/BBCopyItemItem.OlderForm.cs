/*
 * Captures annotations, form-field widgets and measurement cutouts as serialized data strings so
 * they can be copied, drawn as a preview, saved to XML and pasted onto another page. A copy item
 * is built from a live annotation, from saved XML or by cloning, and most constructors keep a
 * working annotation on the parent's context page alongside the data string. Each item stores an
 * offset from the copied selection's bounding box, and that offset is taken out again at paste
 * time for the target page's rotation. Form fields take a separate path through a fresh AcroForm.
 * Grouped free-text and polygon parts on a temporary document also remember their first offset and
 * normalized position, so later moves can be folded back into the offset.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
using System.Drawing;

using Mirilix.Core.Graphics;
using Mirilix.Core.Application.Rendering.RenderServices;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Application.Rendering;
using Mirilix.Revu.Model.Core.Measurements;
using DradeZa.Measurement;
using Mirilix.Types.Core.Measurements;
using Mirilix.Core.Localization;
using DradeZa.Forms;

namespace Mirilix.Windows.View.Input
{
    /// <summary>
    /// Fields marked NonSerialized are left out by binary serialization, so a deserialized item
    /// keeps only its type, data, offset, index, flag and form-field settings, and CheckAnnotation
    /// must run to rebuild the annotation and reattach the parent.
    /// </summary>
    [Serializable]
	public class BBCopyItemItem
	{
		#region Private Members

		#region Keys
		internal const string KEY_X = "X";
		internal const string KEY_Y = "Y";
        #endregion

        /// <summary>
        /// Optional source of the start and end drag points for a cutout paste; when it is null,
        /// both points stay BBPointF.Empty wherever they are read.
        /// </summary>
        public IPDFDragCutoutPoints PDFDragCutoutPoints = null;

        /// <summary>
        /// Owning copy set; its Context supplies the page and document where working annotations
        /// are created, and the Index setter asks it to re-sort.
        /// </summary>
        [NonSerialized]
		private BBCopyItem m_oParent;
		/// <summary>
		/// Full runtime type name of the source annotation, or the "Mirilix.Cutout" marker, and
		/// Paste chooses its branch by comparing against these strings.
		/// </summary>
		private string m_sType;
		/// <summary>
		/// Serialized annotation or form-field data that Paste, Save, Clone and ComputeSize all
		/// work from.
		/// </summary>
		private string m_sData;
		/// <summary>
		/// Displacement between the copied selection's bounding box and this annotation, computed
		/// by BuildOffset for the source page's rotation and passed through ToGDI.
		/// </summary>
		private PointF m_oOffset;
		private int m_iIndex;
		[NonSerialized]
		private Annotation m_oAnnotation;
		private bool m_bIsFlag;

        /// <summary>
        /// Offset and normalized position captured by SaveCloud9OffsetAndPosition, later used as
        /// the baseline for UpdateNormalizedCloud9Offsets.
        /// </summary>
        [NonSerialized]
        private PointF _originalOffset;
        [NonSerialized]
        private BBPointF _originalNormalizedPosition;

		[NonSerialized]
		private List<string> m_oGlobalResList;

        /// <summary>
        /// Form-field class name, compared against the FORMFIELD constants below to pick the field
        /// kind to recreate; m_bRadioButton splits the checkbox case into check box and radio
        /// button.
        /// </summary>
        protected string m_sFieldType;
        protected bool m_bRadioButton;

        #region BRX Form Fields

        /// <summary>
        /// These values must equal the short class names returned by FormField.GetType().Name,
        /// since ProcessApplyFormFieldData switches on that name.
        /// </summary>
        protected const string FORMFIELD_PUSHBUTTON = "AcroFormFieldButtonPushbutton";
        protected const string FORMFIELD_TEXT = "AcroFormFieldText";
        protected const string FORMFIELD_LISTBOX = "AcroFormFieldChoiceListBox";
        protected const string FORMFIELD_COMBOBOX = "AcroFormFieldChoiceComboBox";
        protected const string FORMFIELD_CHECKBOX = "AcroFormFieldButtonCheckBox";
        protected const string FORMFIELD_SIGNATURE = "AcroFormFieldSignature";

        #endregion
        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Uses GetDataFlgs.CopyPasteUndo when the caller gives no serialization flags.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, Annotation pAnnotation, BBRectangleF pBoundingBox) : this(pParent, pAnnotation, pBoundingBox, GetDataFlgs.CopyPasteUndo)
		{
		}

		public BBCopyItemItem(BBCopyItem pParent, Annotation pAnnotation, BBRectangleF pBoundingBox, GetDataFlgs pGetDataFlgs)
		{
			m_oParent = pParent;
			m_sType = pAnnotation.GetType().ToString();
			m_bIsFlag = pAnnotation.IsFlag;
			Page tOriginalPage = pAnnotation.Page;
			m_iIndex = pAnnotation.GetIndex();
			// The offset has to be taken from the source annotation's own page before anything is
			// copied, because BuildOffset reads that page's Rotate.
			m_oOffset = BuildOffset(pAnnotation, pBoundingBox).ToGDI();

			// When the source uses a user unit other than 1, the context page takes that unit
			// while the data is added and then goes back to 1, after which the copy is rebuilt.
			bool tRebuildPage = pAnnotation.UserUnit != 1.0f;
			if (tRebuildPage)
			{
				m_oParent.Context.Page.UserUnit = pAnnotation.UserUnit;
			}

			(pAnnotation as AnnotationMarkup)?.RemoveTempGroupInfo();

			// Get a temp data string for the annotation.
			//
			String tSource = pAnnotation.GetData(pGetDataFlgs);
			// The working copy lives on the parent's context page, not the source page, so later
			// normalizing and moving never touch the original annotation.
			m_oAnnotation = m_oParent.Context.Page.Annotations.Add(
				m_sType, tSource, false, true);

			// Assign fields to MarkupLegend from temp document. 
			if (m_oAnnotation is AnnotationBRXStamp tBRXStamp && tBRXStamp.IsMarkupLegend)
			{
				// A markup legend created on the temporary page is pointed at the application's
				// active page so its fields come from there.
				tBRXStamp.ActivePage = Redline.Core.ActivePage;
			}

			if (tRebuildPage)
			{
				m_oParent.Context.Page.UserUnit = 1.0f;
				m_oAnnotation.Rebuild();
			}
			// Normalizes to the source page's rotation so the stored data no longer depends on how
			// that page is rotated.
			m_oAnnotation.Normalize(tOriginalPage.Rotate, true);

			// Data is read again after normalization, so m_sData holds the normalized form rather
			// than the raw source string.
			m_sData = m_oAnnotation.GetData(pGetDataFlgs);
			m_oGlobalResList = m_oAnnotation.GlobalResList;

			// Polygon-type copies are moved to the origin, which keeps their points relative to
			// the stored offset.
			if (m_oAnnotation is AnnotationPolyBase)
			{
				m_oAnnotation.MoveTo(BBPointF.Empty, true, true);  // Center the new annot
			}
            SaveCloud9OffsetAndPosition();
        }

        /// <summary>
        /// Does nothing unless the working annotation belongs to a temporary document, and only
        /// grouped-parent free text or grouped-child polygons also register the offset handler and
        /// record their normalized position.
        /// </summary>
        private void SaveCloud9OffsetAndPosition()
        {
            if (m_oAnnotation.Document.IsTemp)
            {
                _originalOffset = m_oOffset;
                if (m_oAnnotation is AnnotationFreeText freeText)
                {
                    if (freeText.IsGroupedParent)
                    {
                        ReplyOnOffsetRequest(freeText);
                        _originalNormalizedPosition = GetNormalizedPosition(freeText);
                    }
                }
                else if (m_oAnnotation is AnnotationPolygon poly)
                {
                    if (poly.IsGroupedChild)
                    {
                        ReplyOnOffsetRequest(poly);
                        _originalNormalizedPosition = GetNormalizedPosition(poly);
                    }
                }
            }
        }

        private void ReplyOnOffsetRequest(ITranslatable pCloud9Part)
        {
            // The lambda reads _originalOffset when it is called, so it always answers with the
            // current stored value, negated, for example (-3, -4) for an offset of (3, 4).
            pCloud9Part.Cloud9Translator.OnOffsetRequest += () => new BBPointF(-_originalOffset.X, -_originalOffset.Y);
        }

        public BBPointF GetNormalizedPosition(ITranslatable pCloud9Part)
        {
            return pCloud9Part.GetNormalizedPosition();
        }

		/// <summary>
		/// Widget variant: the field is rebuilt through a new AcroForm on the context page's
		/// document because a widget cannot be added without its form field.
		/// </summary>
		public BBCopyItemItem(BBCopyItem pParent, AnnotationWidget pAnnotation, BBRectangleF pBoundingBox)
		{
			m_oParent = pParent;
			m_sType = pAnnotation.GetType().ToString();
			m_bIsFlag = pAnnotation.IsFlag;

            // Keeps the field's short class name and, for check boxes, whether the field is a
            // radio button, so that pasting later recreates the same kind of field.
            m_sFieldType = pAnnotation.FormField.GetType().Name;
            if(pAnnotation.FormField is AcroFormFieldButtonCheckBox)
            {
                m_bRadioButton = (pAnnotation.FormField as AcroFormFieldButtonCheckBox).Radio;
            }

            Page tOriginalPage = pAnnotation.Page;
			m_iIndex = pAnnotation.GetIndex();
            m_oOffset = BuildOffset(pAnnotation, pBoundingBox).ToGDI();

            // EnsureFields is called before fields are added, so the new form has a fields
            // collection ready for AddField and MoveFieldToGroup.
            AcroForm tNewAcroForm = m_oParent.Context.Page.Document.DocCatalog.CreateAcroForm();
            tNewAcroForm.EnsureFields();

            AnnotationWidget tAnnotationWidget = ProcessApplyFormFieldData(tNewAcroForm, m_oParent.Context.Page, m_sFieldType, pAnnotation.FormField.GetData());

            m_oAnnotation = tAnnotationWidget;
            m_oAnnotation.Normalize(tOriginalPage.Rotate, true);

            // We do a normal serialization here because we need the appearance stream.
            m_sData = tAnnotationWidget.FormField.GetData();

            m_oGlobalResList = m_oAnnotation.GlobalResList;

            SaveCloud9OffsetAndPosition();
        }

        /// <summary>
        /// Restores an item from the elements written by Save. Type and Raw are read without null
        /// checks, so both must be present, while X, Y and Index may be missing.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, XmlNode pNode)
		{
			m_oParent = pParent;
			m_sType = pNode.SelectSingleNode("Type").FirstChild.Value;
			m_sData = PDFUtil.ZippedHexStringToString(pNode.SelectSingleNode("Raw").FirstChild.Value);

			XmlNode tXmlNode;
			// Offsets are parsed with PDFUtil.NFI, the same format Save writes with, so values
			// survive the round trip whatever the current culture is; a missing element gives 0.
			float tX = (tXmlNode = pNode.SelectSingleNode("X")) != null ? 
				Single.Parse(tXmlNode.FirstChild.Value, PDFUtil.NFI) : 0.0f;
			float tY = (tXmlNode = pNode.SelectSingleNode("Y")) != null ? 
				Single.Parse(tXmlNode.FirstChild.Value, PDFUtil.NFI) : 0.0f;
			m_oOffset = new PointF(tX, tY);
			// A missing Index element gives -1.
			m_iIndex = (tXmlNode = pNode.SelectSingleNode("Index")) != null ? 
				Int32.Parse(tXmlNode.FirstChild.Value) : (-1);

			// The annotation is rebuilt right away from the restored type and data on the parent's
			// context page.
			CheckAnnotation(m_oParent);
		}
		#endregion Constructor and Destructor

		#region Public Methods
		/// <summary>
		/// Creates the working annotation lazily from m_sType and m_sData and does nothing if one
		/// already exists; the parent is set only when none is attached, which lets deserialized
		/// items be reattached.
		/// </summary>
		public void CheckAnnotation(BBCopyItem pParent)
		{
			if (m_oParent == null)
			{
				m_oParent = pParent;
			}

			if (m_oAnnotation == null)
			{
				// Creates an annotation and evaluates its data.
                if (m_sType == "DradeZa.Annotations.AnnotationWidget")
                {
                    AcroForm tNewAcroForm = m_oParent.Context.Document.DocCatalog.CreateAcroForm();
                    AnnotationWidget tAnnotationWidget = null;

                    tAnnotationWidget = ProcessApplyFormFieldData(tNewAcroForm, m_oParent.Context.Page, m_sFieldType, m_sData);

                    m_oAnnotation = tAnnotationWidget;
                }
                else
                {
                    // Unlike the live-annotation constructor, the data is added here with flags
                    // true and false, which is the same call the clone constructor uses.
                    m_oAnnotation =	m_oParent.Context.Page.Annotations.Add(m_sType, m_sData, true, false);
                }

                m_bIsFlag = m_oAnnotation.IsFlag;

                m_oGlobalResList = m_oAnnotation.GlobalResList;

                // A grouped parent whose nesting is not yet known gets its group structure built
                // from the temporary data.
                if (m_oAnnotation.IsGroupedParent && m_oAnnotation is AnnotationMarkup tMarkup && tMarkup.GroupNesting == null)
                {
                    ((AnnotationMarkup)m_oAnnotation).BuildNestedGroupStructureFromTemp();
                }

                if (m_oAnnotation is AnnotationPolyBase)
                {
                    m_oAnnotation.MoveTo(BBPointF.Empty, true, true);	// Center the new annot
                }

                if (m_oAnnotation is AnnotationMeasureArea tMeasureArea)
                {
                    // Files lacking the measure conversion factor are only logged here, not fixed.

                    if (tMeasureArea.Measure?.XFormat.Count > 0 && tMeasureArea.Measure.XFormat[0].Conversion == 0.0)
                    {
                        PDFUtil.Report.Debug("BBCopyItemItem", string.Format("Measure {0} {1} {2} {3} conversion factor is zero",
                            tMeasureArea.TYPE, tMeasureArea.Subject, tMeasureArea.Title, tMeasureArea.Document));
                    }
                }

                // Count measurements with no Measure get a default one built from
                // DefaultPresetScales.DefaultScale, so the zero-conversion check below always has
                // a Measure to read.
                if (m_oAnnotation is AnnotationMeasureCount tMeasureCount)
                {
                    if (tMeasureCount.Measure == null)
                    {
                        Measure tMeasure = new Measure(m_oAnnotation.Document);
                        MeasureDefinition tDefaultMeasureDefinition = MeasureParser.MeasureDefinitionFromScale(DefaultPresetScales.DefaultScale, MeasureUnitHelper.DefaultPrecision);
                        Measure.PopulateMeasure(tMeasure, tDefaultMeasureDefinition, null, null, MeasureUnitHelper.DefaultAreaUnit, MeasureUnitHelper.DefaultVolumeUnit);
                        tMeasure.Rebuild();
                        tMeasureCount.Measure = tMeasure;
                    }
                    // If the first format's conversion is zero, the measure is repopulated from
                    // the default scale, keeping a distance unit matched from the existing measure
                    // out of the target units.
                    if (tMeasureCount.Measure.XFormat[0].Conversion == 0.0)
                    {
                        MeasureDefinition tDefaultMeasureDefinition = MeasureParser.MeasureDefinitionFromScale(DefaultPresetScales.DefaultScale, MeasureUnitHelper.DefaultPrecision);
                        MeasureUnit tMeasureUnit = MeasureUnitHelper.FindMatchingUnit(tMeasureCount.Measure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits);
                        Measure.PopulateMeasure(tMeasureCount.Measure, tDefaultMeasureDefinition, null, tMeasureUnit, MeasureUnitHelper.DefaultAreaUnit, MeasureUnitHelper.DefaultVolumeUnit);
                        tMeasureCount.Measure.Rebuild();
                    }
                }

                // Rebuild runs after every adjustment above so the appearance reflects the
                // repaired measure and the new position.
                m_oAnnotation.Rebuild();
                SaveCloud9OffsetAndPosition();
            }
		}

		/// <summary>
		/// Copy constructor behind Clone: it rebuilds the annotation on pPage from the source
		/// item's current annotation, not from its stored m_sData.
		/// </summary>
		private BBCopyItemItem(BBCopyItemItem pItem, BBCopyItem pParent, Page pPage)
		{
			m_oParent = pParent;
			m_sType = pItem.Annotation.GetType().ToString();
			m_bIsFlag = pItem.Annotation.IsFlag;
			m_sFieldType = pItem.m_sFieldType;
			m_bRadioButton = pItem.m_bRadioButton;

            // Form fields are rebuilt through a fresh AcroForm, as in the widget constructor,
            // because a widget needs its field; its field data is kept for Paste.
            if (pItem.Annotation is AnnotationWidget tWidget)
            {
                AcroForm tNewAcroForm = pPage.Document.DocCatalog.CreateAcroForm();
                tNewAcroForm.EnsureFields();
                m_sData = tWidget.FormField.GetData();
                m_oAnnotation = ProcessApplyFormFieldData(tNewAcroForm, pPage, m_sFieldType, m_sData);
            }
            else
            {
                m_sData = pItem.Annotation.GetData();
                m_oAnnotation = pPage.Annotations.Add(m_sType, m_sData, true, false);
            }
			m_oAnnotation.Rebuild();

			m_oGlobalResList = m_oAnnotation.GlobalResList;

			// Offset and index are copied as they are, so a clone pastes at the same spot relative
			// to the point as its source.
			m_oOffset = pItem.m_oOffset;
			m_iIndex = pItem.m_iIndex;
            SaveCloud9OffsetAndPosition();
        }

		/// <summary>
		/// Constructor used for copy\paste of Cutout objects only.
		/// </summary>
		public BBCopyItemItem(BBCopyItem pParent, Annotation pAnnotation, int pSelectedCutoutIndex)
		{
            // Cutout items hold only the cutout data from the selected index, and no working
            // annotation, offset or index is set; the type marker sends Paste to the cutout
            // branch.
            m_oParent = pParent;
			m_sData = pAnnotation.GetCutoutCopyItem(pSelectedCutoutIndex);
			m_sType = "Mirilix.Cutout";
			m_bIsFlag = pAnnotation.IsFlag;
			m_oGlobalResList = pAnnotation.GlobalResList;
		}

        /// <summary>
        /// Creates an independent item whose annotation lives on pPage and whose parent is pParent.
        /// </summary>
        internal BBCopyItemItem Clone(BBCopyItem pParent, Page pPage)
        {
            return new BBCopyItemItem(this, pParent, pPage);
        }

        #region Private Methods
        /// <summary>
        /// Returns the displacement from the annotation's rectangle to the bounding box. At
        /// rotation 0, a box at (100, 200) and an annotation at (130, 250) give (-30, -50), while
        /// the other cases swap and mirror the axes to match the rotated page.
        /// </summary>
        private BBPointF BuildOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
		{
			Page lPage = pAnnotation.Page;
			BBPointF lSourceLocation = pAnnotation.Rect.Location;
			BBPointF lDestinationLocation = pBoundingBox.Location;

			// C# remainder keeps the sign, so -90 gives -90; that value and any angle other than
			// 0, 90, 180 or 270 fall through to the unrotated formula.
			switch (lPage.Rotate % 360)
			{
				case 0:
					return new BBPointF(lDestinationLocation.X - lSourceLocation.X,
										lDestinationLocation.Y - lSourceLocation.Y);
				// For example, a box at (100, 200) of width 50 and an annotation at (120, 210) of
				// width 20 give X = 200 - 210 = -10 and Y = -100 + (120 - 50 + 20) = -10.
				case 90:
					return new BBPointF(lDestinationLocation.Y - lSourceLocation.Y,
										-lDestinationLocation.X + (lSourceLocation.X -
											pBoundingBox.Width + pAnnotation.Rect.Width));
				case 180:
					return new BBPointF(-lDestinationLocation.X + (lSourceLocation.X -
											pBoundingBox.Width + pAnnotation.Rect.Width),
										-lDestinationLocation.Y + (lSourceLocation.Y -
											pBoundingBox.Height + pAnnotation.Rect.Height));
				case 270:
					return new BBPointF(-lDestinationLocation.Y + (lSourceLocation.Y -
											pBoundingBox.Height + pAnnotation.Rect.Height),
										lDestinationLocation.X - lSourceLocation.X);
			}
			return new BBPointF(lDestinationLocation.X - lSourceLocation.X,
								lDestinationLocation.Y - lSourceLocation.Y);
		}

		/// <summary>
		/// Writes the elements the XML constructor reads back: Raw holds m_sData converted with
		/// PDFUtil.StringToZippedHexString, and the offsets use PDFUtil.NFI. The field type and
		/// radio flag are not written.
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
        /// Applies the form field data. 
        /// </summary>
        /// <remarks>
        /// We already have an AcroForm created and have been added to the document's form. This function takes
        /// that data and sends it back to the calling function. This is special processing for form fields
        /// because they're rebuilt here instead of in the normal class structure.
        /// </remarks>
        /// <param name="pAcroForm"></param>
        private AnnotationWidget ProcessApplyFormFieldData(AcroForm pAcroForm, Page pPage, string pFieldType, string pData)
        {
            int tIndex = 0;

            String tOldName = String.Empty;

            AnnotationWidget tAnnotationWidget = null;
            // Each case adds a new field of the matching kind to pAcroForm on pPage, records the
            // field's generated full name, applies pData to both field and widget with Edit before
            // the widget's SetData, and calls MoveFieldToGroup with the recorded name before
            // Rebuild. A field type matching no case returns null.
            switch (pFieldType)
            {
                case FORMFIELD_PUSHBUTTON:
                    AcroFormFieldButtonPushbutton tAddedPushbuttonField = pAcroForm.AddField(FormFieldTypeEnu.Button, pPage) as AcroFormFieldButtonPushbutton;

                    tOldName = tAddedPushbuttonField.NameFull;
                    tAnnotationWidget = tAddedPushbuttonField.Widget;
                    tAddedPushbuttonField.SetData(pData);
                    tAnnotationWidget.Edit();
                    tAnnotationWidget.SetData(pData);
                    tAddedPushbuttonField.MoveFieldToGroup(pAcroForm, tOldName, out tIndex);
                    tAnnotationWidget.Rebuild();
                    break;

                case FORMFIELD_TEXT:
                    AcroFormFieldText tAddedTextField = pAcroForm.AddField(FormFieldTypeEnu.Text, pPage) as AcroFormFieldText;

                    tOldName = tAddedTextField.NameFull;
                    tAnnotationWidget = tAddedTextField.Widget;
                    tAnnotationWidget.Edit();
                    tAddedTextField.SetData(pData);
                    tAnnotationWidget.SetData(pData);
                    tAddedTextField.MoveFieldToGroup(pAcroForm, tOldName, out tIndex);
                    tAnnotationWidget.Rebuild();
                    break;

                case FORMFIELD_LISTBOX:
                    AcroFormFieldChoiceListBox tAddedListBoxField = pAcroForm.AddField(FormFieldTypeEnu.ListBox, pPage) as AcroFormFieldChoiceListBox;

                    tOldName = tAddedListBoxField.NameFull;
                    tAnnotationWidget = tAddedListBoxField.Widget;
                    tAddedListBoxField.SetData(pData);
                    tAnnotationWidget.Edit();
                    tAnnotationWidget.SetData(pData);
                    tAddedListBoxField.MoveFieldToGroup(pAcroForm, tOldName, out tIndex);
                    tAnnotationWidget.Rebuild();
                    break;

                case FORMFIELD_COMBOBOX:
                    AcroFormFieldChoiceComboBox tAddedComboboxField = pAcroForm.AddField(FormFieldTypeEnu.ComboBox, pPage) as AcroFormFieldChoiceComboBox;

                    tOldName = tAddedComboboxField.NameFull;
                    tAnnotationWidget = tAddedComboboxField.Widget;
                    tAddedComboboxField.SetData(pData);
                    tAnnotationWidget.Edit();
                    tAnnotationWidget.SetData(pData);
                    tAddedComboboxField.MoveFieldToGroup(pAcroForm, tOldName, out tIndex);
                    tAnnotationWidget.Rebuild();
                    break;

                case FORMFIELD_CHECKBOX:
                    string tRadioButtonChoice = null;

                    AcroFormFieldButtonCheckBox tAddedCheckboxField = null;

                    // Plain check boxes record their generated name now, while radio buttons also
                    // get a new choice name and read their name only after the data has been
                    // applied.
                    if (m_bRadioButton == false)
                    {
                        tAddedCheckboxField = pAcroForm.AddField(FormFieldTypeEnu.CheckBox, pPage) as AcroFormFieldButtonCheckBox;
                        tOldName = tAddedCheckboxField.NameFull;
                    }
                    else
                    {
                        tAddedCheckboxField = pAcroForm.AddField(FormFieldTypeEnu.RadioButton, pPage) as AcroFormFieldButtonCheckBox;
                        tRadioButtonChoice = pAcroForm.GenerateChoice(pAcroForm.Fields, CoreLoc.Translated.StrAcroformRadioButtonChoiceName);
                    }

                    tAnnotationWidget = tAddedCheckboxField.Widget;

                    // Pasting the checkbox form field for the first time treats it like a checkbox -
                    // it will have the /Off value at the end.  When Radio Button field exists in a document, it has an extra
                    // choice so the checkbox field's value will be /Choice instead of /Off.
                    // For copying and pasting, always set to /Off so that when it is checked it will go to /Button.
                    if(m_bRadioButton == true)
                    {
                        // Resets the stored appearance state. For example, "/AS/Choice1/" runs
                        // from the "/AS/" match to the next slash after it and becomes "/AS/Off/",
                        // and Replace changes every occurrence of that exact text.
                        if (pData.Contains("/AS/"))
                        {
                            int tFromIndex = pData.IndexOf("/AS/");
                            int tToIndex = pData.IndexOf("/", (tFromIndex + 4));
                            pData = pData.Replace(pData.Substring(tFromIndex, tToIndex - tFromIndex + 1), "/AS/Off/");
                        }
                    }
                    
                    tAddedCheckboxField.SetData(pData);

                    tAnnotationWidget.Edit();
                    tAnnotationWidget.SetData(pData);

                    // This really only applies if we're writing a radio button non-widget form field.
                    if (tAddedCheckboxField.Radio == true)
                    {
                        tAnnotationWidget.ExportValue = tRadioButtonChoice;
                        tOldName = tAddedCheckboxField.NameFull;
                    }

                    tAddedCheckboxField.MoveFieldToGroup(pAcroForm, tOldName, out tIndex);

                    // A positive index from MoveFieldToGroup puts the widget into edit mode again
                    // before the final Rebuild.
                    if(tIndex > 0)
                    {
                        tAnnotationWidget.Edit();
                    }

                    tAnnotationWidget.Rebuild();
                    break;

                case FORMFIELD_SIGNATURE:
                    AcroFormFieldSignature tAddedSignatureField = pAcroForm.AddField(FormFieldTypeEnu.Signature, pPage) as AcroFormFieldSignature;

                    tOldName = tAddedSignatureField.NameFull;
                    tAnnotationWidget = tAddedSignatureField.Widget;
                    tAddedSignatureField.SetData(pData);
                    tAnnotationWidget.Edit();
                    tAnnotationWidget.SetData(pData);
                    tAddedSignatureField.MoveFieldToGroup(pAcroForm, tOldName, out tIndex);
                    tAnnotationWidget.Rebuild();
                    break;
            }

            return tAnnotationWidget;
        }

        /// <summary>
        /// Adds this item's content to pPage at pPoint minus the stored offset and returns the
        /// annotations created. pPasteSuccess stays true except in the cutout branch, where it
        /// reports PasteCutout's result.
        /// </summary>
        public List<Annotation> Paste(Page pPage, BBPointF pPoint, out bool pPasteSuccess)
		{
			bool tMove = true;
            pPasteSuccess = true;

            List<Annotation> tResult = new List<Annotation>();
			// Form fields are recreated through a new AcroForm on the target document, because
			// adding a widget by type and data alone would leave it without a field.
			if (m_sType == "DradeZa.Annotations.AnnotationWidget")
			{
                AcroForm tNewAcroForm = pPage.Document.DocCatalog.CreateAcroForm();
                AnnotationWidget tAnnotationWidget = null;

                tAnnotationWidget = ProcessApplyFormFieldData(tNewAcroForm, pPage, m_sFieldType, m_sData);

                tResult.Add(tAnnotationWidget);
            }
            else if (m_sType == "Mirilix.Cutout")
			{
				// Cutouts change existing measurement areas rather than adding new annotations, so
				// their results are not moved; a null target list becomes an empty one.
				tMove = false;
                tResult.AddRange((FindCutoutPasteTargets(pPage, m_sData, pPoint) ?? new List<AnnotationMeasureArea>()).ToArray());
				pPasteSuccess = PasteCutout(pPage, pPoint);
			}
			else
			{
                // PreRebuildNormalize is called on each pasted annotation before
                // PositionNormalized places it.
                tResult.Add(pPage.Annotations.Add(m_sType, m_sData, false, false));
                tResult.ForEach(ann => ann.PreRebuildNormalize());
			}

			BBPointF lAddPoint = BBPointF.Empty;
			// Applies the inverse of BuildOffset for the page's rotation. At 90, a point (300,
			// 400) and an offset (-10, -10) give (290, 410); other angles use the unrotated
			// formula.
			switch (pPage.Rotate % 360)
			{
				case 0:
					lAddPoint = new BBPointF(pPoint.X - m_oOffset.X, pPoint.Y - m_oOffset.Y);
					break;
				case 90:
					lAddPoint = new BBPointF(pPoint.X + m_oOffset.Y, pPoint.Y - m_oOffset.X);
					break;
				case 180:
					lAddPoint = new BBPointF(pPoint.X + m_oOffset.X, pPoint.Y + m_oOffset.Y);
					break;
				case 270:
					lAddPoint = new BBPointF(pPoint.X - m_oOffset.Y, pPoint.Y + m_oOffset.X);
					break;
				default:
					lAddPoint = new BBPointF(pPoint.X - m_oOffset.X, pPoint.Y - m_oOffset.Y);
					break;
			}

			// Moves every returned annotation to the computed point in normalized coordinates.
			if (tMove)
			{
                tResult.ForEach(ann => ann.PositionNormalized(lAddPoint, true));
            }

            return tResult;
		}

		/// <summary>
		/// Gathers the editable measurement areas on the page that a cutout pasted at pPastePoint
		/// would hit. It returns null when no document context is active, and an empty list when
		/// nothing is hit or when any hit area is not fully inside the bounds, so the paste is all
		/// or nothing.
		/// </summary>
		public List<AnnotationMeasureArea> FindCutoutPasteTargets(Page pPage, string pData, BBPointF pPastePoint)
		{
			if (Redline.Core.ActiveDocumentContext == null)
			{
				return null;
			}

			List<AnnotationMeasureArea> tTargets = new List<AnnotationMeasureArea>();
			foreach (Annotation lAnnotation in pPage.Annotations)
			{
				AnnotationMeasureArea lAnnotationMeasureArea = lAnnotation as AnnotationMeasureArea;

				BBPointF dragCutoutPointsStart = BBPointF.Empty;
				BBPointF dragCutoutPointsEnd = BBPointF.Empty;
				// Drag points are read again for each annotation and stay Empty when no provider
				// is set.
				PDFDragCutoutPoints?.GetPDFDragCutoutPoints(out dragCutoutPointsStart, out dragCutoutPointsEnd);

				// Candidates must be measurement areas that are not locked, read-only, hidden or
				// no-view; filtered ones qualify only when the markup dim fraction is above zero.
				if (lAnnotationMeasureArea != null &&
					!lAnnotation.Locked && !lAnnotation.ReadOnly && !lAnnotation.Hidden && !lAnnotation.NoView &&
					(!lAnnotation.Filtered || APreferences.Keg.MarkupDimFraction > 0) &&
					lAnnotation.IntersectsCopyPasteCutout(pData, pPastePoint, dragCutoutPointsStart, dragCutoutPointsEnd, out bool lWithinBounds))
				{
					if (lWithinBounds)
					{
						tTargets.Add(lAnnotation as AnnotationMeasureArea);
					}
					else
					{
						// One area that intersects without lying within the bounds empties the
						// list and stops the scan.
						tTargets.Clear();
						break;  // If one is not within the bounds don't paste it.
					}
				}
			}
			return tTargets;
		}

		/// <summary>
		/// Applies the cutout to every target area inside one "Paste" transaction, which is
		/// committed only if a paste succeeds and cancelled otherwise. It returns false without
		/// changes when there are no targets or the page has no document.
		/// </summary>
		private bool PasteCutout(Page pPage, BBPointF pPoint)
		{
			List<AnnotationMeasureArea> lTargets = FindCutoutPasteTargets(pPage, m_sData, pPoint);

			if (lTargets == null || lTargets.Count == 0)
			{
				return false;
			}

			Document lDocument = pPage?.Document;
			bool lSuccess = false;
			if (lDocument != null)
			{
				lDocument.TransactionStart("Paste");

				foreach (AnnotationMeasureArea lMeasureAnnotation in lTargets)
				{
					// Each area is put into edit mode before the cutout is applied, then
					// reformatted and rebuilt so its measured value and appearance follow the new
					// shape.
					lMeasureAnnotation.Edit();

                    BBPointF dragCutoutPointsStart = BBPointF.Empty;
                    BBPointF dragCutoutPointsEnd = BBPointF.Empty;
                    PDFDragCutoutPoints?.GetPDFDragCutoutPoints(out dragCutoutPointsStart, out dragCutoutPointsEnd);

                    lSuccess |= lSuccess = lMeasureAnnotation.PasteCutout(m_sData, pPoint, dragCutoutPointsStart, dragCutoutPointsEnd);
					lMeasureAnnotation.ReformatMeasure();
					lMeasureAnnotation.Rebuild();
				}
				
				if (lSuccess)
				{
					lDocument.TransactionEnd();
				}
				else
				{
					lDocument.TransactionCancel();
				}
			}

            // The clipboard's drag points are cleared once targets were found, whether the
            // transaction was committed or cancelled.
            Mirilix.Revu.Application.ClipboardManager.PDFDragCutoutPoints = null;

            return lSuccess;
		}

		#endregion
		#endregion

		#region Properties
		public Annotation Annotation { get { return m_oAnnotation; } }

		/// <summary>
		/// Preview rectangle at the negated offset with the working annotation's size; it needs a
		/// working annotation to exist.
		/// </summary>
		public BBRectangleF BBox
		{
			get
			{
				BBRectangleF lBBox = new BBRectangleF(
					-m_oOffset.X,
					-m_oOffset.Y,
					m_oAnnotation.Rect.Width,
					m_oAnnotation.Rect.Height);
				return lBBox;
			}
		}

		public List<String> GlobalResList { get { return m_oGlobalResList; } }

		public int Index
		{
			get
			{
				return m_iIndex;
			}
			set
			{
				m_iIndex = value;
				// Setting the index re-sorts the parent's items, so the parent must be attached
				// first.
				m_oParent.SortAnnotations();
			}
		}

		public String Type { get { return m_sType; } }

		public bool IsFlag { get { return m_bIsFlag; } }

		#endregion

		#region Actions
		internal void Delete()
		{
			m_oAnnotation.Page.Annotations.Delete(m_oAnnotation);
		}

		/// <summary>
		/// Draws the working annotation shifted by the negated offset. The graphics transform is
		/// saved and restored so the shift does not carry over to the next item drawn with the same
		/// graphics.
		/// </summary>
		internal void Draw(RenderService pRenderService, APDFGraphics pGraphics, float pScale, float pBaseScale)
		{
			BBMatrix lTempMatrix = pGraphics.Transform;
			pGraphics.TranslateTransform(-m_oOffset.X, -m_oOffset.Y);
			pRenderService.ProcessAnnotationRenderRequestImmediately(new AnnotationRenderServiceRequest()
			{
				RequestType = Mirilix.Core.Application.Rendering.RenderRequestType.Annotation,
				Annotation = m_oAnnotation,
				Graphics = pGraphics,
				BaseScale = pBaseScale,
				Scale = pScale
			});
			pGraphics.Transform = lTempMatrix;
		}

		/// <summary>
		/// Replaces the working annotation's content with pAnnotation's current data and refreshes
		/// the stored data and resources the same way the live-annotation constructor does; the
		/// offset is not changed here.
		/// </summary>
		public void UpdateItem(Annotation pAnnotation)
		{            
            String tSource = pAnnotation.GetData();

			// The page's user unit is switched to the source's only for SetData and then put back.
			float rawUserUnit = m_oAnnotation.Page.UserUnit;
			m_oAnnotation.Page.UserUnit = pAnnotation.UserUnit;
            m_oAnnotation.SetData(tSource, false, true);
			m_oAnnotation.Page.UserUnit = rawUserUnit;

            if (m_oAnnotation is AnnotationMarkup)
            {
                (m_oAnnotation as AnnotationMarkup).BuildNestedGroupStructure(null);
            }

            // Normalizes with the source page's rotation, so m_sData keeps the same rotation-free
            // form the constructor produces.
            m_oAnnotation.Normalize(pAnnotation.Page.Rotate, true);

			m_sData = m_oAnnotation.GetData();
			m_oGlobalResList = m_oAnnotation.GlobalResList;

			if (m_oAnnotation is AnnotationPolyBase)
			{
				m_oAnnotation.MoveTo(BBPointF.Empty, true, true);
			}
		}

		/// <summary>
		/// Recomputes the offset after the source or the selection's bounding box has moved.
		/// </summary>
		public void UpdateOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
		{
			m_oOffset = BuildOffset(pAnnotation, pBoundingBox).ToGDI();
		}

		/// <summary>
		/// For translatable annotations, measures how far the normalized position has moved since
		/// SaveCloud9OffsetAndPosition, reverts that move on the annotation and adds it to the
		/// original offset instead.
		/// </summary>
		public void UpdateNormalizedCloud9Offsets(Annotation pAnnotation)
		{
			if (pAnnotation is ITranslatable cloud9Part)
			{
				BBPointF updateDisplacement = GetUpdateDisplacement(GetNormalizedPosition(cloud9Part));
                RevertNormalizedPosition(cloud9Part, updateDisplacement);
                UpdateNormalizedCloud9Offset(updateDisplacement);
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
            // For example, an original offset of (3, 4) and a displacement of (5, -2) give (8, 2);
            // the offset is rebuilt from the original each time rather than accumulating.
            m_oOffset.X = _originalOffset.X + pDisplacement.X;
            m_oOffset.Y = _originalOffset.Y + pDisplacement.Y;
        }

        /// <summary>
        /// With a zero offset, every rotation case in Paste gives pPoint itself.
        /// </summary>
        public void ClearOffset()
		{
			m_oOffset = PointF.Empty;
		}

		/// <summary>
		/// Both comparisons call the annotation's CompareData and differ only in the boolean
		/// passed: true here, false in CompareDataProperties.
		/// </summary>
		internal bool CompareData(BBCopyItemItem pBBCopyItemItem)
		{
			return m_oAnnotation.CompareData(pBBCopyItemItem.Annotation, true);
		}

		internal bool CompareDataProperties(BBCopyItemItem pBBCopyItemItem)
		{
			return m_oAnnotation.CompareData(pBBCopyItemItem.Annotation, false);
		}

		/// <summary>
		/// Size is the character count of m_sData plus, when requested, the size of each listed
		/// global resource. For example, 1200 characters and two resources of 300 give 1800, and a
		/// key listed twice is counted twice.
		/// </summary>
		internal long ComputeSize(bool pIncludeResources)
		{
			long tSize = m_sData.Length;

			if (pIncludeResources && m_oGlobalResList != null)
			{
				GlobalPDFRes lGlobalPDFRes = Redline.Core.Documents.GlobalPDFRes;
				foreach (String key in m_oGlobalResList)
				{
					tSize += lGlobalPDFRes.GetSize(key);
				}
			}

			return tSize;
		}
		#endregion

		/// <summary>
		/// Returns the stored data as last captured, which UpdateItem may have replaced.
		/// </summary>
		public string getData()
		{
			return m_sData;
		}

	}
}
