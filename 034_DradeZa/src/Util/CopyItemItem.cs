/*
 * Holds one annotation or form-field widget captured for copy/paste or drag/drop: its type name,
 * serialized data, offset from the selection's bounding box and index. The capturing constructors
 * replay the source onto the parent's temporary page so its resources are gathered. They then
 * normalize it to the source page rotation and keep the normalized data and the list of global
 * resource keys it uses. An item can be written to XML with Save and rebuilt from that XML,
 * cloned, or pasted onto another page, where Paste turns the stored offset back into a position
 * using that page's rotation. The parent CopyItem supplies the temporary page and the global
 * resource store, and it re-sorts its items whenever Index is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Properties;
using Mirilix.Core.Utilities;

namespace DradeZa.Util
{
    /// <summary>
    /// -----------------------------------------------------------------------------
    /// class :  CopyItemItem
    /// description:    Used in the copy/paste subsystem, maintains a single instance of an object being
    /// copied via copy/paste, drag/drop
    /// -----------------------------------------------------------------------------
    /// </summary>
    [System.Serializable]
    public class CopyItemItem
    {
        /// <summary>
        /// These match the X and Y element names written by Save and read by the XML constructor,
        /// which use the literal strings directly.
        /// </summary>
        internal const string KEY_X = "X";
        internal const string KEY_Y = "Y";

        /// <summary>
        /// Full type name from GetType().ToString(), passed back to Annotations.Add to recreate the
        /// annotation.
        /// </summary>
        protected string m_sType;
        /// <summary>
        /// Serialized annotation data, or the field data for form fields, always captured after
        /// normalization; Save writes it as the Raw element.
        /// </summary>
        protected string m_sData;
        /// <summary>
        /// Bounding-box location minus annotation location, in the rotation-dependent axes chosen
        /// by BuildOffset; Paste applies the reverse mapping.
        /// </summary>
        protected PointF m_oOffset;
        /// <summary>
        /// Index of the source annotation; -1 when read from XML that has no Index element.
        /// </summary>
        protected int m_iIndex;
        /// <summary>
        /// Short class name of the source form field, set only by the form-field constructor and
        /// matched against the FORMFIELD_ constants.
        /// </summary>
        protected string m_sFieldType;
        /// <summary>
        /// Radio flag of a source checkbox field; it must be set before ProcessApplyFormFieldData
        /// runs, because its checkbox branch reads it.
        /// </summary>
        protected bool m_bRadioButton;

        /// <summary>
        /// The parent, annotation and resource list are excluded from binary serialization, so a
        /// deserialized instance has them null and carries only the fields above.
        /// </summary>
        [NonSerialized]
        protected CopyItem m_oParent;
        [NonSerialized]
        protected Annotation m_oAnnotation;
        [NonSerialized]
        protected List<string> m_oGlobalResList;

        // Non-serialized constants
        protected const string FORMFIELD_PUSHBUTTON     = "AcroFormFieldButtonPushbutton";
        /// <summary>
        /// Each value must equal a form field class name exactly, since ProcessApplyFormFieldData
        /// switches on FormField.GetType().Name.
        /// </summary>
        protected const string FORMFIELD_TEXT           = "AcroFormFieldText";
        protected const string FORMFIELD_LISTBOX        = "AcroFormFieldChoiceListBox";
        protected const string FORMFIELD_COMBOBOX       = "AcroFormFieldChoiceComboBox";
        protected const string FORMFIELD_CHECKBOX       = "AcroFormFieldButtonCheckBox";
        protected const string FORMFIELD_SIGNATURE      = "AcroFormFieldSignature";

        /// <summary>
        /// Copy constructor, shares the underlying annotation of the supplied item
        /// </summary>
        public CopyItemItem(CopyItemItem pItem)
        {
            // Member-wise copy: the parent, annotation and resource list are the same instances as
            // in pItem, so a change to one item's annotation shows in both.
            m_sType = pItem.m_sType;
            m_sData = pItem.m_sData;
            m_oOffset = pItem.m_oOffset;
            m_iIndex = pItem.m_iIndex;
            m_sFieldType = pItem.m_sFieldType;
            m_bRadioButton = pItem.m_bRadioButton;
            m_oParent = pItem.m_oParent;
            m_oAnnotation = pItem.m_oAnnotation;
            m_oGlobalResList = pItem.m_oGlobalResList;
        }


        /// <summary>
        /// Constructor for annotations
        /// </summary>
        /// <param name="pParent"></param>
        /// <param name="pAnnotation"></param>
        /// <param name="pBoundingBox"></param>
        public CopyItemItem(CopyItem pParent, Annotation pAnnotation, BBRectangleF pBoundingBox)
            : this(pParent, pAnnotation, pBoundingBox, GetDataFlgs.IncludeDrawingData | GetDataFlgs.IncludeCustomData)
        {
            // Empty
        }

        /// <summary>
        /// Constructor for annotations
        /// </summary>
        /// <param name="pParent"></param>
        /// <param name="pAnnotation"></param>
        /// <param name="pBoundingBox"></param>
        /// <param name="pGetDataFlgs">Data flags</param>
        public CopyItemItem(CopyItem pParent, Annotation pAnnotation, BBRectangleF pBoundingBox, GetDataFlgs pGetDataFlgs)
        {
            m_oParent = pParent;
            m_sType = pAnnotation.GetType().ToString();
            Page pPage = pAnnotation.Page;
            m_iIndex = pAnnotation.GetIndex();
            // The offset is computed from the source annotation on its own page, before any
            // normalization.
            BBPointF pPoint = BuildOffset(pAnnotation, pBoundingBox);
            m_oOffset = new PointF(pPoint.X, pPoint.Y);
            //Add a temporary annotation to the temp page to insure resources are 
            //collected and tracked correctly.

            //If the annotation uses a user unit, set the UserUnit of m_oParent.TempPage accordingly;
            bool userUnitUsed = pAnnotation.UserUnit != 1.0f;
            // The temp page takes the annotation's user unit only for the Add call, so the data is
            // read in matching units; it is then put back to 1 and the copy rebuilt under that
            // unit.
            if (userUnitUsed)
                m_oParent.TempPage.UserUnit = pAnnotation.UserUnit;

            m_oAnnotation = m_oParent.TempPage.Annotations.Add(m_sType, pAnnotation.GetData(pGetDataFlgs), false, true);

            if (userUnitUsed)
            {
                m_oParent.TempPage.UserUnit = 1.0f;
                m_oAnnotation.Rebuild();
            }

            // Normalizing against the source page rotation leaves the stored data rotation-free;
            // the target page's rotation is applied later in Paste through the offset.
            m_oAnnotation.Normalize(pPage.Rotate, true);
            //Obtain the normalized serialized data from the annoation
            m_sData = m_oAnnotation.GetData(pGetDataFlgs);
            //Store collected GR's
            m_oGlobalResList = m_oAnnotation.GlobalResList;
        }

        /// <summary>
        /// Construtor for form fields
        /// </summary>
        /// <param name="pParent"></param>
        /// <param name="pAnnotation"></param>
        /// <param name="pBoundingBox"></param>
        public CopyItemItem(CopyItem pParent, AnnotationWidget pAnnotation, BBRectangleF pBoundingBox)        
        {
            m_oParent = pParent;
            m_sType = pAnnotation.GetType().ToString();
            // Short class name, for example AcroFormFieldText, which selects the branch in
            // ProcessApplyFormFieldData.
            m_sFieldType = pAnnotation.FormField.GetType().Name;

            // Only checkbox-class fields set the radio flag; every other field leaves it false.
            AcroFormFieldButtonCheckBox _aFormFieldCheckbox = pAnnotation.FormField as AcroFormFieldButtonCheckBox;
            if (_aFormFieldCheckbox != null)
            {
                m_bRadioButton = _aFormFieldCheckbox.Radio;
            }

            Page pPage = pAnnotation.Page;
            m_iIndex = pAnnotation.GetIndex();
            BBPointF pPoint = BuildOffset(pAnnotation, pBoundingBox);
            m_oOffset = new PointF(pPoint.X, pPoint.Y);

            // The temp document needs a form with its field collection in place before AddField
            // can create the temporary field.
            AcroForm pAcroForm = m_oParent.TempPage.Document.DocCatalog.CreateAcroForm();
            pAcroForm.EnsureFields();

            //Add a temporary field to the temp page to insure resources are collected and tracked correctly.
            AnnotationWidget tempWidget = ProcessApplyFormFieldData(pAcroForm, m_oParent.TempPage, m_sFieldType, pAnnotation.FormField.GetData());
            // The temporary widget becomes this item's annotation; it is null when the field type
            // matched none of the constants.
            m_oAnnotation = tempWidget;
            m_oAnnotation.Normalize(pPage.Rotate, true);
            // Unlike the annotation constructor, the stored data here is the field's data, read
            // after normalization, not the widget annotation's data.
            m_sData = tempWidget.FormField.GetData();
            //Store collected GR's
            m_oGlobalResList = m_oAnnotation.GlobalResList;
        }
        #region Constructor
        /// <summary>
        /// Constructor from serialized data
        /// </summary>
        /// <param name="pParent"></param>
        /// <param name="pNode"></param>
        public CopyItemItem(CopyItem pParent, XmlNode pNode)
        {
            m_oParent = pParent;
            // The Type and Raw elements must be present with a text child; X, Y and Index are
            // optional.
            m_sType = pNode.SelectSingleNode("Type").FirstChild.Value;

            m_sData = PDFUtil.ZippedHexStringToString(pNode.SelectSingleNode("Raw").FirstChild.Value);

            XmlNode x = pNode.SelectSingleNode("X");
            // Offsets are parsed with the same number format Save writes them with, so the values
            // round-trip; a missing X or Y gives 0.
            float fX = x != null ? float.Parse(x.FirstChild.Value, PDFUtil.NFI) : 0f;
            XmlNode y = pNode.SelectSingleNode("Y");
            float fY = y != null ? float.Parse(y.FirstChild.Value, PDFUtil.NFI) : 0f;

            m_oOffset = new PointF(fX, fY);
            XmlNode n = pNode.SelectSingleNode("Index");
            m_iIndex = n != null ? int.Parse(n.FirstChild.Value) : -1;

            // The data is replayed onto the temp page, and the resource keys are read from the new
            // annotation because the XML does not carry them.
            m_oAnnotation = m_oParent.TempPage.Annotations.Add(m_sType, m_sData, true, false);
            m_oGlobalResList = m_oAnnotation.GlobalResList;

            //Check to see if the annotation is a grouped parent, if true then we need to add the markup children to the appropriate markup group structures.
            if (m_oAnnotation.IsGroupedParent && m_oAnnotation is AnnotationMarkup && ((AnnotationMarkup)m_oAnnotation).GroupNesting == null)
            {
                ((AnnotationMarkup)m_oAnnotation).BuildNestedGroupStructureFromTemp();
            }

            //PDF-2011 Check if the annotation is a poly(line) and ensure we normalize its points before rebuilding.
            if (m_oAnnotation is AnnotationPolyBase)
            {
                m_oAnnotation.MoveTo(BBPointF.Empty, true, true);
            }

            // The rebuild runs last, after the group structure and the poly points have been set
            // up.
            m_oAnnotation.Rebuild();
        }
        #endregion

        /// <summary>
        /// Full clone constructor, used to cheaply copy an underlying annotation and populate a new item with it
        /// </summary>
        /// <param name="pItem"></param>
        /// <param name="pParent"></param>
        protected CopyItemItem(CopyItemItem pItem, CopyItem pParent)
        {
            m_oParent = pParent;
            m_sData = pItem.Annotation.GetData();
            m_sType = pItem.Annotation.GetType().ToString();
            // Unlike the copy constructor, this creates a new annotation: the data is re-read from
            // the source without flags and added to the page that source annotation lives on, not
            // to the parent's temp page.
            m_oAnnotation = pItem.Annotation.Page.Annotations.Add(m_sType, m_sData, true, false);
            m_oAnnotation.Rebuild();
            m_oGlobalResList = m_oAnnotation.GlobalResList;
            m_oOffset = pItem.m_oOffset;
            m_iIndex = pItem.m_iIndex;
        }

        /// <summary>
        /// Clones the annotation stored in this class along with the annotation itseld, and populates 
        /// the supplied CopyItem with it
        /// </summary>
        /// <param name="pParent"></param>
        /// <returns></returns>
        internal CopyItemItem Clone(CopyItem pParent)
        {
            return new CopyItemItem(this, pParent);
        }

        // Needed for rotation
        protected BBPointF BuildOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
        {
            Page pPage = pAnnotation.Page;
            
            BBPointF bbRectMove;
            BBPointF bbBoundingBoxMove;

            BBRectangleF _r = pAnnotation.Rect;
            bbRectMove = _r.Location;
            bbBoundingBoxMove = pBoundingBox.Location;

            // Rotate is reduced modulo 360; any remainder other than 90, 180 or 270, including a
            // negative one, uses the unrotated formula.
            int _rotate = pPage.Rotate % 360;
            if (_rotate == 90)
            {
                // At 90 the axes swap: X is a plain Y difference, and Y compares the X + Width
                // edges of the annotation and the bounding box.
                return new BBPointF(bbBoundingBoxMove.Y - bbRectMove.Y, -bbBoundingBoxMove.X + (bbRectMove.X - pBoundingBox.Width + pAnnotation.Rect.Width));
            }
            else if (_rotate == 180)
            {
                // At 180 both terms compare far edges: box (100, 200, 300, 400) and annotation
                // (150, 260, 50, 40) give X = -100 + (150 - 300 + 50) = -200 and Y = -200 + (260 -
                // 400 + 40) = -300.
                return new BBPointF(-bbBoundingBoxMove.X + (bbRectMove.X - pBoundingBox.Width + pAnnotation.Rect.Width), -bbBoundingBoxMove.Y + (bbRectMove.Y - pBoundingBox.Height + pAnnotation.Rect.Height));
            }
            else if (_rotate == 270)
            {
                // At 270 the axes swap the other way: X compares the Y + Height edges, and Y is a
                // plain X difference.
                return new BBPointF(-bbBoundingBoxMove.Y + (bbRectMove.Y - pBoundingBox.Height + pAnnotation.Rect.Height),bbBoundingBoxMove.X - bbRectMove.X);
            }
            else
            {
                // Unrotated example: a bounding box at (100, 200) and an annotation at (150, 260)
                // give an offset of (-50, -60).
                return new BBPointF(bbBoundingBoxMove.X - bbRectMove.X, bbBoundingBoxMove.Y - bbRectMove.Y);
            }
        }

        public PointF Offset
        {
            get { return m_oOffset; }
        }

        public void Save(XmlWriter pXmlTextWriter)
        {
            // Raw holds m_sData after PDFUtil.StringToZippedHexString; the XML constructor reads
            // it back through ZippedHexStringToString.
            pXmlTextWriter.WriteElementString("Type", m_sType);
            pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(m_sData));
            pXmlTextWriter.WriteElementString("X", m_oOffset.X.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Y", m_oOffset.Y.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Index", m_iIndex.ToString());
        }

        protected AnnotationWidget ProcessApplyFormFieldData(AcroForm pAcroForm, Page pPage, string pFieldType, string pData)
        {
            // MoveFieldToGroup fills this insert index, but only the checkbox branch reads it.
            int _FieldInsertIdx = 0;
            string _FieldNameFull = string.Empty;
            AnnotationWidget _AnnotWidget = null;

            // A field type that matches no constant falls to default, and the method returns null.
            switch (pFieldType)
            {
                case FORMFIELD_PUSHBUTTON:
                    // Each branch follows the same steps: add an empty field of the matching kind
                    // to the page, note its full name and widget, and apply the data to both field
                    // and widget in edit mode. It then moves the field into its group by name and
                    // rebuilds the widget.
                    AcroFormFieldButtonPushbutton _AcroPushbuttonField = pAcroForm.AddField(FormFieldTypeEnu.Pushbutton, pPage) as AcroFormFieldButtonPushbutton;
                    _FieldNameFull = _AcroPushbuttonField.NameFull;
                    _AnnotWidget = _AcroPushbuttonField.Widget;
                    _AcroPushbuttonField.SetData(pData);
                    _AnnotWidget.Edit();
                    _AnnotWidget.SetData(pData, false, false);
                    _AcroPushbuttonField.MoveFieldToGroup(pAcroForm, _FieldNameFull, out _FieldInsertIdx);
                    _AnnotWidget.Rebuild();
                    break;
                case FORMFIELD_TEXT:
                    AcroFormFieldText _AcroTextField = pAcroForm.AddField(FormFieldTypeEnu.Text, pPage) as AcroFormFieldText;
                    _FieldNameFull = _AcroTextField.NameFull;
                    _AnnotWidget = _AcroTextField.Widget;
                    // In the text branch Edit is called before the field data is applied, while
                    // the other branches apply the field data first.
                    _AnnotWidget.Edit();
                    _AcroTextField.SetData(pData);
                    _AnnotWidget.SetData(pData, false, false);
                    _AcroTextField.MoveFieldToGroup(pAcroForm, _FieldNameFull, out _FieldInsertIdx);
                    _AnnotWidget.Rebuild();
                    break;
                case FORMFIELD_LISTBOX:
                    AcroFormFieldChoiceListBox _AcroListboxField = pAcroForm.AddField(FormFieldTypeEnu.Listbox, pPage) as AcroFormFieldChoiceListBox;
                    _FieldNameFull = _AcroListboxField.NameFull;
                    _AnnotWidget = _AcroListboxField.Widget;
                    _AcroListboxField.SetData(pData);
                    _AnnotWidget.Edit();
                    _AnnotWidget.SetData(pData, false, false);
                    _AcroListboxField.MoveFieldToGroup(pAcroForm, _FieldNameFull, out _FieldInsertIdx);
                    _AnnotWidget.Rebuild();
                    break;
                case FORMFIELD_COMBOBOX:
                    AcroFormFieldChoiceComboBox _AcroComboboxField = pAcroForm.AddField(FormFieldTypeEnu.Combobox, pPage) as AcroFormFieldChoiceComboBox;
                    _FieldNameFull = _AcroComboboxField.NameFull;
                    _AnnotWidget = _AcroComboboxField.Widget;
                    _AcroComboboxField.SetData(pData);
                    _AnnotWidget.Edit();
                    _AnnotWidget.SetData(pData, false, false);
                    _AcroComboboxField.MoveFieldToGroup(pAcroForm, _FieldNameFull, out _FieldInsertIdx);
                    _AnnotWidget.Rebuild();
                    break;
                case FORMFIELD_CHECKBOX:
                    string _ParentFieldName = null;
                    AcroFormFieldButtonCheckBox _AcroFormFieldCheckbox = null;

                    // The stored radio flag chooses which kind of field to create; a plain
                    // checkbox is grouped under its own full name.
                    if (!m_bRadioButton)
                    {
                        _AcroFormFieldCheckbox = pAcroForm.AddField(FormFieldTypeEnu.Checkbox, pPage) as AcroFormFieldButtonCheckBox;
                        _ParentFieldName = _AcroFormFieldCheckbox.NameFull;
                    }
                    else
                    {
                        _AcroFormFieldCheckbox = pAcroForm.AddField(FormFieldTypeEnu.Radiobutton, pPage) as AcroFormFieldButtonCheckBox;
                        // A radio button gets a choice name generated from the current fields, and
                        // that name later becomes the widget's export value.
                        _FieldNameFull = pAcroForm.GenerateChoice(pAcroForm.Fields, Resources.StrAcroformRadioButtonChoiceName);
                    }

                    _AnnotWidget = _AcroFormFieldCheckbox.Widget;
                    _AcroFormFieldCheckbox.SetData(pData);
                    _AnnotWidget.Edit();
                    _AnnotWidget.SetData(pData, false, false);
                    
                    // This test reads the field's Radio after SetData, so it follows the applied
                    // data rather than m_bRadioButton; the group name is also taken after the data
                    // is applied.
                    if (_AcroFormFieldCheckbox.Radio)
                    {
                        _AnnotWidget.ExportValue = _FieldNameFull;
                        _ParentFieldName = _AcroFormFieldCheckbox.NameFull;
                    }

                    _AcroFormFieldCheckbox.MoveFieldToGroup(pAcroForm, _ParentFieldName, out _FieldInsertIdx);

                    // A positive insert index from the move leads to a second Edit on the widget
                    // before the rebuild.
                    if (_FieldInsertIdx > 0)
                    {
                        _AnnotWidget.Edit();
                    }

                    _AnnotWidget.Rebuild();
                    break;
                case FORMFIELD_SIGNATURE:
                    AcroFormFieldSignature _AcroSignatureField = pAcroForm.AddField(FormFieldTypeEnu.Signature, pPage) as AcroFormFieldSignature;
                    _FieldNameFull = _AcroSignatureField.NameFull;
                    _AnnotWidget = _AcroSignatureField.Widget;
                    _AcroSignatureField.SetData(pData);
                    _AnnotWidget.Edit();
                    _AnnotWidget.SetData(pData, false, false);
                    _AcroSignatureField.MoveFieldToGroup(pAcroForm, _FieldNameFull, out _FieldInsertIdx);
                    _AnnotWidget.Rebuild();
                    break;
                default:
                    break;
            }

            return _AnnotWidget;
        }

        /// <summary>
        /// Pastes the underlying annot to a new page
        /// </summary>
        /// <param name="pPage">The page to paste the annot to</param>
        /// <param name="pPoint">The coordinates of the annot after the paste</param>
        /// <returns></returns>
        public virtual Annotation Paste(Page pPage, BBPointF pPoint)
        {
            Annotation _Annot = null;

            // The stored normalized data is added to the target page, then normalized and rebuilt
            // there before it is positioned.
            _Annot = pPage.Annotations.Add(m_sType, m_sData, false, false);
            _Annot.PreRebuildNormalize();
            _Annot.Rebuild();
            
            BBPointF _bbPoint =  BBPointF.Empty;
            // The same modulo rule as BuildOffset applies: only the remainders 90, 180 and 270
            // choose a rotated formula.
            int _rotate = pPage.Rotate % 360;
            if (_rotate == 90)
            {
                // At 90 the offset's Y feeds the page X and its X feeds the page Y, matching the
                // axis swap in BuildOffset.
                _bbPoint = new BBPointF(pPoint.X + m_oOffset.Y, pPoint.Y - m_oOffset.X);
            }
            else if (_rotate == 180)
            {
                // At 180 the offset is added, because BuildOffset negated the bounding-box terms
                // for that rotation.
                _bbPoint = new BBPointF(pPoint.X + m_oOffset.X, pPoint.Y + m_oOffset.Y);
            }
            else if (_rotate == 270)
            {
                _bbPoint = new BBPointF(pPoint.X - m_oOffset.Y, pPoint.Y + m_oOffset.X);
            }
            else
            {
                // Unrotated example: offset (-50, -60) and paste point (10, 20) place the
                // annotation at (60, 80), keeping its place relative to the selection.
                _bbPoint = new BBPointF(pPoint.X - m_oOffset.X, pPoint.Y - m_oOffset.Y);
            }

            if (_Annot != null)
            {
                // The position is applied in normalized coordinates, after the rebuild.
                _Annot.PositionNormalized(_bbPoint, true);
            }

            return _Annot;
        }

            

        public Annotation Annotation
        {
            get { return m_oAnnotation; }
        }

        public BBRectangleF BBox
        {
            // Gives the annotation's rectangle relative to the selection origin: offset (-50, -60)
            // and a 50 by 40 annotation give (50, 60, 50, 40). It needs the annotation to be set.
            get { return new BBRectangleF(-m_oOffset.X, -m_oOffset.Y, m_oAnnotation.Rect.Width, m_oAnnotation.Rect.Height); }
        }

        public List<string> GlobalResList
        {
            get { return m_oGlobalResList; }
        }

        public int Index
        {
            get { return m_iIndex; }
            set
            {
                m_iIndex = value;
                // Every set re-sorts the parent's items, even when the value is unchanged.
                m_oParent.SortAnnotations();
            }
        }

        public string Type
        {
            get { return m_sType; }
        }

        internal void Delete()
        {
            // Removes the annotation from whatever page holds it: the temp page, or for a clone,
            // the source annotation's page.
            m_oAnnotation.Page.Annotations.Delete(m_oAnnotation, false);
        }

        /// <summary>
        /// Resets the internal anotation with the supplied annotation
        /// </summary>
        /// <param name="pAnnotation"></param>
        public void UpdateItem(Annotation pAnnotation)
        {
            string sData = pAnnotation.GetData();
            float oldUnit = m_oAnnotation.Page.UserUnit;
            // The holder page takes the incoming annotation's user unit only while the data is
            // applied, and is then restored.
            m_oAnnotation.Page.UserUnit = pAnnotation.UserUnit;
            m_oAnnotation.SetData(sData, false, true);
            m_oAnnotation.Page.UserUnit = oldUnit;

            // After new data is applied, a markup annotation rebuilds its nested group structure
            // from scratch.
            if (m_oAnnotation is AnnotationMarkup)
            {
                (m_oAnnotation as AnnotationMarkup).BuildNestedGroupStructure(null, null);
            }

            // Normalizes with the incoming annotation's page rotation, then refreshes the stored
            // data and resource keys from the result.
            m_oAnnotation.Normalize(pAnnotation.Page.Rotate, true);
            m_sData = m_oAnnotation.GetData();
            m_oGlobalResList = m_oAnnotation.GlobalResList;


            //PDF-2011 Check to see if the annotation is a poly(line) and ensure we normalize its points.
            if (m_oAnnotation is AnnotationPolyBase)
            {
                m_oAnnotation.MoveTo(BBPointF.Empty,true,true);
            }
        }

        /// <summary>
        /// This base version ignores its arguments, so the offset stays as it was set at
        /// construction.
        /// </summary>
        public virtual void UpdateOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
        {
            // no-op
        }

        /// <summary>
        /// Compares this annotations data to another Items data
        /// </summary>
        /// <param name="pCopyItemItem"></param>
        /// <returns></returns>
        internal bool CompareData(CopyItemItem pCopyItemItem)
        {
            // Both comparisons delegate to the annotation's CompareData and differ only in the
            // boolean they pass.
            return m_oAnnotation.CompareData(pCopyItemItem.Annotation, true);
        }

        internal bool CompareDataProperties(CopyItemItem pCopyItemItem)
        {
            //Controls to make sure that the specific properties of the annotations match. 
            //For example, markup annotations need to match their shape colors, trasnparencies, etc.
            return m_oAnnotation.CompareData(pCopyItemItem.Annotation, false);
        }

        //Computes the size of the annot including the size of all the global resources each annot uses
        //since that data is not stored with the annot and resources can be shared with other annots it
        //is the best approximation of the size of the annot. 
        internal long ComputeSize(bool pIncludeResources)
        {
            // The size counts characters of the stored data, not bytes.
            long length = m_sData.Length;

            if (pIncludeResources)
            {
                // A resource shared between items is counted once for each item that uses it, so
                // totals across items can exceed the real size; a null list adds nothing.
                if (m_oGlobalResList != null)
                {
                    //Compute the size of the data for each GR
                    GlobalPDFRes gr = m_oParent.GlobalPDFRes;
                    foreach (string resKey in m_oGlobalResList)
                    {
                        length += gr.GetSize(resKey);
                    }
                }
            }
            return length;
        }
    }
}
