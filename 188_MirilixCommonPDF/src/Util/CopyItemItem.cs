using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Forms;
using DradeZa.Util;
using Mirilix.Common.PDF.Properties;

namespace Mirilix.Common.PDF.Util
{
    //..Internal object that represents a Copy Item's single item
    //..Keeps track of annotation and index on page
    //..Used for copying or creating PDF objects
    [Serializable]
    public class CopyItemItem
    {
        //..constants
        internal const string KEY_X = "X";
        internal const string KEY_Y = "Y";

        //..variables
        [NonSerialized]
        protected CopyItem m_oParent = null;
        [NonSerialized]
        protected Annotation m_oAnnotation = null;
        protected string m_sType = null;
        protected string m_sData = null;
        protected PointF m_oOffset = PointF.Empty;
        protected int m_iIndex = -1;
        [NonSerialized]
        protected List<string> m_oGlobalResList = null;
        protected string m_sFieldType = null;
        protected bool m_bRadioButton = false;

        protected const string FORMFIELD_PUSHBUTTON = "AcroFormFieldButtonPushbutton";
        protected const string FORMFIELD_TEXT = "AcroFormFieldText";
        protected const string FORMFIELD_LISTBOX = "AcroFormFieldChoiceListBox";
        protected const string FORMFIELD_COMBOBOX = "AcroFormFieldChoiceComboBox";
        protected const string FORMFIELD_CHECKBOX = "AcroFormFieldButtonCheckBox";
        protected const string FORMFIELD_SIGNATURE = "AcroFormFieldSignature";

        //..constructors
        //..copy constructor
        public CopyItemItem(CopyItemItem pItem)
        {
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

        //..Constructor: Builds item object with specific offset and calculated
        //               offset using BBox given
        public CopyItemItem(CopyItem pParent, Annotation pAnnotation, BBRectangleF pBoundingBox) :
            this(pParent, pAnnotation, pBoundingBox, GetDataFlgs.Selectable)
        {
        }

        public CopyItemItem(CopyItem pParent, Annotation pAnnotation, BBRectangleF pBoundingBox, GetDataFlgs pGetDataFlgs)
        {
            m_oParent = pParent;

            try
            {
                m_sType = pAnnotation.GetType().ToString();

                Page page = pAnnotation.Page;
                m_iIndex = pAnnotation.GetIndex();
                BBPointF unrotatedOffset = BuildOffset(pAnnotation, pBoundingBox);
                m_oOffset = new PointF(unrotatedOffset.X, unrotatedOffset.Y);

                // The annotation is built on the shared temp page, so that page borrows the
                // source's user unit for the Add call. Otherwise the data would be read at the
                // wrong scale.
                bool adjustUserUnit = pAnnotation.UserUnit != 1.0f;
                if (adjustUserUnit)
                {
                    // set page user unit of temp page to be the same as the annotation
                    m_oParent.TempPage.UserUnit = pAnnotation.UserUnit;
                }

                m_oAnnotation = m_oParent.TempPage.Annotations.Add(m_sType, pAnnotation.GetData(pGetDataFlgs), false, true);

                if (adjustUserUnit)
                {
                    // set page user unit back
                    m_oParent.TempPage.UserUnit = 1.0f;
                    m_oAnnotation.Rebuild();
                }

                // normalize the annotation to the page space 0:north rotation
                m_oAnnotation.Normalize(page.Rotate, true);

                // asking for data after temp rebuild
                m_sData = m_oAnnotation.GetData(pGetDataFlgs);

                m_oGlobalResList = m_oAnnotation.GlobalResList;
            }
            catch
            {
                throw;
            }
        }

        public CopyItemItem(CopyItem pParent, AnnotationWidget pAnnotation, BBRectangleF pBoundingBox)
        {
            m_oParent = pParent;

            try
            {
                m_sType = pAnnotation.GetType().ToString();
                m_sFieldType = pAnnotation.FormField.GetType().Name;

                // The radio flag is recorded before the field is rebuilt, because
                // ProcessApplyFormFieldData reads it to choose between the radio-button and
                // check-box field types.
                if (pAnnotation.FormField is AcroFormFieldButtonCheckBox)
                    m_bRadioButton = ((AcroFormFieldButtonCheckBox)pAnnotation.FormField).Radio;

                Page page = pAnnotation.Page;
                m_iIndex = pAnnotation.GetIndex();
                BBPointF unrotatedOffset = BuildOffset(pAnnotation, pBoundingBox);
                m_oOffset = new PointF(unrotatedOffset.X, unrotatedOffset.Y);

                // Form fields need an AcroForm in the temp page's document before a field can be
                // added.
                AcroForm acroForm = m_oParent.TempPage.Document.DocCatalog.CreateAcroForm();
                acroForm.EnsureFields();

                // The widget is rebuilt from the field's data on the temp page, not copied
                // straight from the source annotation.
                m_oAnnotation = ProcessApplyFormFieldData(acroForm, m_oParent.TempPage, m_sFieldType, pAnnotation.FormField.GetData());

                // normalize the annotation to the page space 0:north rotation
                m_oAnnotation.Normalize(page.Rotate, true);

                // asking for data after temp rebuild
                m_sData = ((AnnotationWidget)m_oAnnotation).FormField.GetData();

                m_oGlobalResList = m_oAnnotation.GlobalResList;
            }
            catch
            {
                throw;
            }
        }

        //..Constructor: Builds item object from xml node
        //..Input(s): Xml Node
        public CopyItemItem(CopyItem pParent, XmlNode pNode)
        {
            m_oParent = pParent;

            m_sType = pNode.SelectSingleNode("Type").FirstChild.Value;
            m_sData = PDFUtil.ZippedHexStringToString(pNode.SelectSingleNode("Raw").FirstChild.Value);

            XmlNode xmlNode = pNode.SelectSingleNode(KEY_X);
            // A missing X or Y element reads as 0, and a missing Index reads as -1, which is the
            // same value as an unset index. Numbers are parsed with PDFUtil.NFI, the same format
            // that Save writes.
            float x = (xmlNode == null) ? 0 : float.Parse(xmlNode.FirstChild.Value, PDFUtil.NFI);

            xmlNode = pNode.SelectSingleNode(KEY_Y);
            float y = (xmlNode == null) ? 0 : float.Parse(xmlNode.FirstChild.Value, PDFUtil.NFI);

            m_oOffset = new PointF(x, y);

            xmlNode = pNode.SelectSingleNode("Index");

            m_iIndex = (xmlNode == null) ? -1 : int.Parse(xmlNode.FirstChild.Value);

            try
            {
                m_oAnnotation = m_oParent.TempPage.Annotations.Add(m_sType, m_sData, true, false);
                m_oGlobalResList = m_oAnnotation.GlobalResList;

                // A grouped parent loaded from XML may lack its nesting; the nesting is rebuilt
                // from the temp data before the annotation is used.
                if (m_oAnnotation.IsGroupedParent && m_oAnnotation is AnnotationMarkup && ((AnnotationMarkup)m_oAnnotation).GroupNesting == null)
                {
                    ((AnnotationMarkup)m_oAnnotation).BuildNestedGroupStructureFromTemp();
                }

                // Poly annotations are moved to the origin so their points line up with the stored
                // offset, which carries the real position.
                if (m_oAnnotation is AnnotationPolyBase)
                {
                    m_oAnnotation.MoveTo(BBPointF.Empty, true, true);
                }

                m_oAnnotation.Rebuild();
            }
            catch
            {
                throw;
            }
        }

        //..Copy constructor: Builds item from another
        //..Input(s): CopyItemItem          - object to clone and add to parent
        //            CopyItem              - parent (which has the temp page and offset specified by CopyItem
        protected CopyItemItem(CopyItemItem pItem, CopyItem pParent)
        {
            m_oParent = pParent;

            // The clone re-reads data from the live annotation instead of copying m_sData, so
            // edits made since the copy are carried over. The new annotation goes on the source
            // annotation's page.
            m_sData = pItem.Annotation.GetData();
            m_sType = pItem.Annotation.GetType().ToString();
            m_oAnnotation = pItem.Annotation.Page.Annotations.Add(m_sType, m_sData, true, false);
            m_oAnnotation.Rebuild();

            m_oGlobalResList = m_oAnnotation.GlobalResList;
            m_oOffset = pItem.m_oOffset;
            m_iIndex = pItem.m_iIndex;
        }

        //..Desc: Clones current CopyItemItem object to a new copy item
        //..Input(s): CopyItem   - parent (which has the new temp page and offset specified by CopyItem
        internal CopyItemItem Clone(CopyItem pParent)
        {
            return new CopyItemItem(this, pParent);
        }

        //..Desc: Builds the offset according to the page's current rotation for unrotated data, i.e. the copy object
        //..Input(s): Annotation    - annotation to grab offset from
        //            BBRectangleF  - total bouding box used to calculated offset from annotation
        protected BBPointF BuildOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
        {
            Page page = pAnnotation.Page;
            BBPointF locationPointF = pAnnotation.Rect.Location;
            BBPointF boundingPointF = pBoundingBox.Location;

            // Rotations other than 0, 90, 180 or 270 after the modulo fall to the default branch
            // and are treated as unrotated.
            switch (page.Rotate % 360)
            {
                default:
                case 0:
                    // The offset is the box origin minus the annotation origin, so it is zero or
                    // negative for items inside the box. With the box at (10,20) and the
                    // annotation at (40,50), the offset is (-30,-30).
                    return new BBPointF(boundingPointF.X - locationPointF.X, boundingPointF.Y - locationPointF.Y);
                case 90:
                    // At 90 degrees the axes swap: the new X comes from the Y distance, and the
                    // new Y is measured from the far (right) edge of the bounding box, which is
                    // why the box width is subtracted and the annotation width added back.
                    return new BBPointF(boundingPointF.Y - locationPointF.Y, (0 - boundingPointF.X) + (locationPointF.X - pBoundingBox.Width + pAnnotation.Rect.Width));
                case 180:
                    // At 180 degrees both axes are measured from the far edges: box width and
                    // height are subtracted and the annotation's own width and height added back,
                    // so the item keeps its place relative to the flipped selection.
                    return new BBPointF((0 - boundingPointF.X) + (locationPointF.X - pBoundingBox.Width + pAnnotation.Rect.Width), (0 - boundingPointF.Y) + (locationPointF.Y - pBoundingBox.Height + pAnnotation.Rect.Height));
                case 270:
                    // At 270 degrees the axes swap the other way: X is measured from the top edge
                    // using heights, and Y is the plain X distance.
                    return new BBPointF((0 - boundingPointF.Y) + (locationPointF.Y - pBoundingBox.Height + pAnnotation.Rect.Height), boundingPointF.X - locationPointF.X);
            }
        }

        //..public properties
        //..Desc: Returns offset of copy object
        public PointF Offset
        {
            get
            {
                return m_oOffset;
            }
        }

        //..Desc: Save copy item to xml tag
        //..Input(s): XmlTextWriter
        public void Save(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("Type", m_sType);
            // Raw data is zipped and hex-encoded here; the XML constructor reverses this with
            // ZippedHexStringToString.
            pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(m_sData));
            pXmlTextWriter.WriteElementString(KEY_X, m_oOffset.X.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_Y, m_oOffset.Y.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Index", m_iIndex.ToString());
        }

        //..Build the form field annotation type and determine if a new choice needs to be made in the case of a radiobutton
        protected AnnotationWidget ProcessApplyFormFieldData(AcroForm pAcroForm, Page pPage, string pFieldType, string pData)
        {
            int status = 0;
            string rbName = string.Empty;
            AnnotationWidget retAnnot = null;

            // An unmatched field type falls through every case and returns null.
            switch(pFieldType)
            {
                case FORMFIELD_PUSHBUTTON:
                    AcroFormFieldButtonPushbutton pushBtn = (pAcroForm.AddField(FormFieldTypeEnu.FormPushButton, pPage) as AcroFormFieldButtonPushbutton);
                    rbName = pushBtn.NameFull;
                    retAnnot = pushBtn.Widget;
                    pushBtn.SetData(pData);

                    retAnnot.Edit();
                    retAnnot.SetData(pData, false, false);
                    
                    pushBtn.MoveFieldToGroup(pAcroForm, rbName, ref status);

                    retAnnot.Rebuild();
                    
                    break;
                case FORMFIELD_TEXT:
                    AcroFormFieldText formText = (pAcroForm.AddField(FormFieldTypeEnu.FormText, pPage) as AcroFormFieldText);
                    rbName = formText.NameFull;
                    retAnnot = formText.Widget;

                    retAnnot.Edit();
                    formText.SetData(pData);
                    retAnnot.SetData(pData, false, false);

                    formText.MoveFieldToGroup(pAcroForm, rbName, ref status);

                    retAnnot.Rebuild();

                    break;
                case FORMFIELD_LISTBOX:
                    AcroFormFieldChoiceListBox listBox = (pAcroForm.AddField(FormFieldTypeEnu.FormListBox, pPage) as AcroFormFieldChoiceListBox);
                    rbName = listBox.NameFull;
                    retAnnot = listBox.Widget;
                    listBox.SetData(pData);

                    retAnnot.Edit();
                    retAnnot.SetData(pData, false, false);
                    
                    listBox.MoveFieldToGroup(pAcroForm, rbName, ref status);

                    retAnnot.Rebuild();

                    break;
                case FORMFIELD_COMBOBOX:
                    AcroFormFieldChoiceComboBox comboBox = (pAcroForm.AddField(FormFieldTypeEnu.FormComboBox, pPage) as AcroFormFieldChoiceComboBox);
                    rbName = comboBox.NameFull;
                    retAnnot = comboBox.Widget;
                    comboBox.SetData(pData);
                    
                    retAnnot.Edit();
                    retAnnot.SetData(pData, false, false);
                    
                    comboBox.MoveFieldToGroup(pAcroForm, rbName, ref status);

                    retAnnot.Rebuild();

                    break;
                case FORMFIELD_CHECKBOX:
                    string rbChoice = null;
                    AcroFormFieldButtonCheckBox checkBox = null;

                    // A radio button gets a newly generated choice name, so the pasted button does
                    // not share an export value with existing buttons in the form.
                    if (m_bRadioButton)
                    {
                        checkBox = (pAcroForm.AddField(FormFieldTypeEnu.FormRadioButton, pPage) as AcroFormFieldButtonCheckBox);
                        rbChoice = pAcroForm.GenerateChoice(pAcroForm.Fields, Mirilix.Common.PDF.Properties.Resources.StrAcroformRadioButtonChoiceName);
                    }
                    else
                    {
                        checkBox = (pAcroForm.AddField(FormFieldTypeEnu.FormCheckBox, pPage) as AcroFormFieldButtonCheckBox);
                        rbName = checkBox.NameFull;
                    }

                    retAnnot = checkBox.Widget;
                    checkBox.SetData(pData);
                    
                    retAnnot.Edit();
                    retAnnot.SetData(pData, false, false);
                    // Checked against the new field rather than m_bRadioButton, so the export
                    // value is only set if the created field really is a radio button.
                    if (checkBox.Radio)
                    {
                        retAnnot.ExportValue = rbChoice;
                        // For radio buttons the group name is read only after the export value is
                        // set, just before the field is moved into its group.
                        rbName = checkBox.NameFull;
                    }

                    checkBox.MoveFieldToGroup(pAcroForm, rbName, ref status);

                    // A positive status from MoveFieldToGroup puts the widget back into edit
                    // before the final rebuild.
                    if (status > 0)
                        retAnnot.Edit();

                    retAnnot.Rebuild();
                    
                    break;
                case FORMFIELD_SIGNATURE:
                    AcroFormFieldSignature signature = (pAcroForm.AddField(FormFieldTypeEnu.FormSignature,pPage) as AcroFormFieldSignature);
                    rbName = signature.NameFull;
                    retAnnot = signature.Widget;
                    signature.SetData(pData);
                    retAnnot.Edit();
                    retAnnot.SetData(pData, false, false);
                    signature.MoveFieldToGroup(pAcroForm, rbName, ref status);

                    retAnnot.Rebuild();

                    break;
            }

            return retAnnot;
        }

        public virtual Annotation Paste(Page pPage, BBPointF pPoint)
        {
            Annotation annotation = null;

            // add the annotation to the given page
            annotation = pPage.Annotations.Add(m_sType, m_sData, false, false);

            // trigger a pre-rebuild normalize broadcast. This will normalize flipped/rotated markups
            annotation.PreRebuildNormalize();
            annotation.Rebuild(); 

            //Adjust for double rotations. Annotation was copied by north facing 0 so it
            //needs to be adjusted into the current page rotation
            //  NOTE: Rotate is in degrees here, so we mod by 360
            BBPointF unrotatedOffset = BBPointF.Empty;

            // Each case here must stay the mirror of the matching case in BuildOffset. Changing
            // one without the other shifts pasted items on rotated pages.
            switch (pPage.Rotate % 360)
            {
                default:
                case 0:
                    // This undoes the stored offset. Pasting at (100,100) with an offset of
                    // (-30,-30) places the item at (130,130), matching where it sat relative to
                    // the copied selection.
                    unrotatedOffset = new BBPointF(pPoint.X - m_oOffset.X, pPoint.Y - m_oOffset.Y);
                    break;
                case 90:
                    // At 90 degrees the stored X and Y swap and one sign flips, because the stored
                    // offset was taken in north-facing space.
                    unrotatedOffset = new BBPointF(pPoint.X + m_oOffset.Y, pPoint.Y - m_oOffset.X);
                    break;
                case 180:
                    unrotatedOffset = new BBPointF(pPoint.X + m_oOffset.X, pPoint.Y + m_oOffset.Y);
                    break;
                case 270:
                    unrotatedOffset = new BBPointF(pPoint.X - m_oOffset.Y, pPoint.Y + m_oOffset.X);
                    break;
            }

            if(annotation != null)
            {
                // Positioning happens after the rebuild, so the final rect size is known when the
                // item is moved.
                annotation.PositionNormalized(unrotatedOffset, true);
            }

            return annotation;
        }

        //properties
        //..Desc: Returns copyitem's annotation
        public Annotation Annotation
        {
            get
            {
                return m_oAnnotation;
            }
        }

        //..Desc: Returns new bounding box for copy item given offset
        public BBRectangleF BBox
        {
            get
            {
                // The box origin is the negated offset. An offset of (-30,-30) gives a box at
                // (30,30) with the annotation's size.
                return new BBRectangleF(-m_oOffset.X, -m_oOffset.Y, m_oAnnotation.Rect.Width, m_oAnnotation.Rect.Height);
            }
        }

        //..Desc: Returns the global pdfres list
        public List<string> GlobalResList
        {
            get
            {
                return m_oGlobalResList;
            }
        }

        //..Desc: Returns or sets index of annotation on page, re-sorts the parent's annotations
        public int Index
        {
            get
            {
                return m_iIndex;
            }
            set
            {
                m_iIndex = value;

                // Setting the index always re-sorts the parent, so m_oParent must be set. Items
                // made by the first copy constructor share the source item's parent.
                m_oParent.SortAnnotations();
            }
        }

        //..Desc: Returns type of copy item
        public string Type
        {
            get
            {
                return m_sType;
            }
        }

        //methods
        //..Desc: Deletes annotation
        internal void Delete()
        {
            m_oAnnotation.Page.Annotations.Delete(m_oAnnotation, false);
        }

        //..Desc: Draws CopyItem to graphics given and offsets by -offset so that all annotations fit relative to the bounding box
        //..Input(s): APDFGraphics          - graphics to draw annotation on
        //            float                 - scale of the drawn object
        //            float                 - base scale of the drawn object
        internal void Draw(APDFGraphics pGraphics, float pScale, float pBaseScale)
        {
            BBMatrix matrix = pGraphics.Transform;

            // The translation is applied around this one draw and the saved transform is restored
            // afterward, so items drawn in sequence do not accumulate offsets.
            pGraphics.TranslateTransform(-m_oOffset.X, -m_oOffset.Y);
            m_oAnnotation.Draw(pGraphics, (BBRectangleF)BBRectangle.Empty, 0, pScale, pBaseScale, false, false, false);
            pGraphics.Transform = matrix;
        }

        public void UpdateItem(Annotation pAnnotation)
        {
            string data = pAnnotation.GetData();
            // The item's page borrows the source's user unit only for SetData and is restored
            // afterward, the same pattern as in the constructor.
            float oldUnit = m_oAnnotation.Page.UserUnit;
            m_oAnnotation.Page.UserUnit = pAnnotation.UserUnit;
            m_oAnnotation.SetData(data, false, true);

            m_oAnnotation.Page.UserUnit = oldUnit;

            if (m_oAnnotation is AnnotationMarkup)
                (m_oAnnotation as AnnotationMarkup).BuildNestedGroupStructure(null, null);

            m_oAnnotation.Normalize(pAnnotation.Page.Rotate, true);
            m_sData = m_oAnnotation.GetData();
            m_oGlobalResList = m_oAnnotation.GlobalResList;

            // As on load, poly annotations are moved back to the origin after updating.
            if (m_oAnnotation is AnnotationPolyBase)
            {
                m_oAnnotation.MoveTo(BBPointF.Empty, true, true);
            }
        }

        //..Desc: Updates offset of Annotation in derived items
        //..Input(s): Annotation          - annotation to update from
        //            BBRectangleF        - page rectangle of original annotation
        public virtual void UpdateOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
        {
        }

        //..Desc: Compare the base data of 2 copy item's together i.e. this doesn't compare properties of the same type
        //..Input(s): CopyItemItem          - copy item to compare to the current copy item
        internal bool CompareData(CopyItemItem pCopyItemItem)
        {
            //..compare data with page id to ensure transformations aren't off
            return m_oAnnotation.CompareData(pCopyItemItem.Annotation, true);
        }

        //..Desc: Compare the base data of 2 copy item's together i.e. this doesn't compare properties of the same type
        //..Input(s): CopyItemItem          - copy item to compare to the current copy item
        internal bool CompareDataProperties(CopyItemItem pCopyItemItem)
        {
            //..compare data excluding page id to compare properties of the objects
            return m_oAnnotation.CompareData(pCopyItemItem.Annotation, false);
        }

        //..Desc: Returns the size of the data in bytes
        //..Input(s): pIncludeResources - bool flag to inclide pdfres data
        internal long ComputeSize(bool pIncludeResources)
        {
            // The size counts the characters of the serialized data, plus each referenced global
            // resource when requested.
            long retValue = m_sData.Length;

            // A null resource list adds nothing to the size.
            if (pIncludeResources && m_oGlobalResList != null)
            {
                GlobalPDFRes globalResources = m_oParent.GlobalPDFRes;

                foreach (string guid in m_oGlobalResList)
                {
                    retValue += globalResources.GetSize(guid);
                }
            }

            return retValue;
        }
    }
}
