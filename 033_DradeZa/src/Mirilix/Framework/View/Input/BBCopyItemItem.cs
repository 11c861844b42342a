/*
 * Holds one copied annotation as a working copy on a shared temporary page, together with its
 * serialized data and its offset from the bounding box of the whole copied group. Items are built
 * from a live annotation, from a form-field widget, or from the XML that Save writes. Paste turns
 * the stored data back into an annotation on a target page, and places it so that it keeps the
 * same distance from the paste point that it had from the group's bounding box, with axes swapped
 * or mirrored by the page rotation. Widgets are rebuilt as form fields through CreateWidget
 * instead of from raw annotation data. The temporary page is static and shared by every item, so
 * copies made from different sources all live on that one page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

namespace Mirilix.Framework.View.Input
{
    [Serializable]
    public class BBCopyItemItem
    {
        /// <summary>
        /// Full type name from GetType().ToString(). It is passed back to AddAnnotation and
        /// compared as a string in Paste.
        /// </summary>
        private string m_sType;
        /// <summary>
        /// Serialized annotation data, or for widgets the form-field data, as taken after
        /// normalization. It is kept as a string so Save and Paste can work without a live source
        /// annotation.
        /// </summary>
        private string m_sData;
        /// <summary>
        /// Bounding-box location minus annotation location, in the page's rotated frame. For
        /// example, an annotation at (100,200) in a box at (80,150) on an unrotated page gives
        /// (-20,-50).
        /// </summary>
        private PointF m_oOffset;
        /// <summary>
        /// Position of the source annotation, taken from GetIndex. The XML constructor sets it to
        /// -1 when no Index element is present.
        /// </summary>
        private int m_iIndex;
        /// <summary>
        /// These match the element names Save writes and the XML constructor reads.
        /// </summary>
        internal const string KEY_X = "X";
        internal const string KEY_Y = "Y";
        /// <summary>
        /// Each value equals the short class name (Type.Name) of a form-field class, which is what
        /// the widget constructor stores in m_sFieldType and what CreateWidget switches on.
        /// </summary>
        protected const string FORMFIELD_PUSHBUTTON = "AcroFormFieldButtonPushbutton";
        protected const string FORMFIELD_TEXT = "AcroFormFieldText";
        protected const string FORMFIELD_LISTBOX = "AcroFormFieldChoiceListBox";
        protected const string FORMFIELD_COMBOBOX = "AcroFormFieldChoiceComboBox";
        protected const string FORMFIELD_CHECKBOX = "AcroFormFieldButtonCheckBox";
        protected const string FORMFIELD_SIGNATURE = "AcroFormFieldSignature";
        protected string m_sFieldType;
        protected bool m_bRadioButton;
        /// <summary>
        /// Parent, working annotation and resource list are not serialized, so after binary
        /// deserialization these fields hold null and members that use them, such as Index's
        /// setter, cannot be used.
        /// </summary>
        [NonSerialized]
        private BBCopyItem m_oParent;
        [NonSerialized]
        private DradeZa.Annotations.Annotation m_oAnnotation;
        [NonSerialized]
        private List<string> m_oGlobalResList;
        /// <summary>
        /// Static, so every item of every group shares one temporary page and document.
        /// </summary>
        private static DradeZa.Page s_oTempPage;
        private static DradeZa.Document s_oTempDocument;

        /// <summary>
        /// Falls back to Redline.Core.TempPage until InitTempDocument has created this class's own
        /// temporary document.
        /// </summary>
        private static Page TempPage
        {
            get
            {
                if (BBCopyItemItem.s_oTempPage != null)
                {
                    return BBCopyItemItem.s_oTempPage;
                }
                return Redline.Core.TempPage;
            }
        }
        
        /// <summary>
        /// Creates the temporary document only once; later calls, even with other Documents, keep
        /// the first one. Its first page becomes the shared temporary page.
        /// </summary>
        internal static void InitTempDocument(Documents pDocuments)
        {
            if (BBCopyItemItem.s_oTempDocument == null)
            {
                BBCopyItemItem.s_oTempDocument = pDocuments.CreateTempDocument("Filename.pdf");
                BBCopyItemItem.s_oTempPage = BBCopyItemItem.s_oTempDocument.DocCatalog.Pages[0];
            }
        }
    
        /// <summary>
        /// Copies both drawing data and custom data by default.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, DradeZa.Annotations.Annotation pAnnotation, RectangleF pBoundingBox)
            : this(pParent, pAnnotation, pBoundingBox, GetDataFlgs.IncludeDrawingData | GetDataFlgs.IncludeCustomData)
        {
        }

        /// <summary>
        /// The copy is added to the temporary page with that page's UserUnit set to the source's,
        /// so the data is read at the source scale. Afterwards the UserUnit is set to 1, not back
        /// to its former value.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, DradeZa.Annotations.Annotation pAnnotation, RectangleF pBoundingBox, GetDataFlgs pGetDataFlgs)
        {
            this.m_oParent = pParent;
            this.m_sType = pAnnotation.GetType().ToString();
            Page page = pAnnotation.Page;
            this.m_iIndex = pAnnotation.GetIndex();
            this.m_oOffset = this.CalculateOffset(pAnnotation, pBoundingBox);
            BBCopyItemItem.TempPage.UserUnit = pAnnotation.UserUnit;
            this.m_oAnnotation = BBCopyItemItem.TempPage.AddAnnotation(this.m_sType, pAnnotation.GetData(pGetDataFlgs), false, true);
            BBCopyItemItem.TempPage.UserUnit = 1f;
            // The copy is rebuilt and then normalized against the source page's rotation before
            // its data is read back, so m_sData holds the normalized form and not the raw source
            // data.
            this.m_oAnnotation.Rebuild();
            this.m_oAnnotation.Normalize(page.Rotate, true);
            this.m_sData = this.m_oAnnotation.GetData();
            this.m_oGlobalResList = this.m_oAnnotation.GlobalResList;
            // Poly annotations on the temporary page are moved to the origin; the stored data was
            // already read above, so this only affects the working copy.
            if (this.m_oAnnotation is AnnotationPolyBase)
            {
                this.m_oAnnotation.MoveTo(new PointF(0f, 0f), true, true);
            }
        }

        /// <summary>
        /// Widgets are not copied from raw annotation data; the form field's data is read and a new
        /// field of the same class is built on the temporary page's document.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, DradeZa.Annotations.AnnotationWidget pAnnotation, RectangleF pBoundingBox)
        {
            this.m_oParent = pParent;
            this.m_sType = pAnnotation.GetType().ToString();
            // Short class name, which matches the FORMFIELD_ constants used by CreateWidget.
            this.m_sFieldType = pAnnotation.FormField.GetType().Name;
            if (pAnnotation.FormField is AcroFormFieldButtonCheckBox)
            {
                // Must be read before CreateWidget, whose checkbox branch uses m_bRadioButton to
                // choose between a radio button and a checkbox.
                this.m_bRadioButton = ((AcroFormFieldButtonCheckBox)pAnnotation.FormField).Radio;
            }
            Page page = pAnnotation.Page;
            this.m_iIndex = pAnnotation.GetIndex();
            this.m_oOffset = this.CalculateOffset(pAnnotation, pBoundingBox);
            // CreateAcroForm and EnsureFields are called before a field is added, so that the
            // temporary document has a form with a field collection.
            AcroForm acroForm = BBCopyItemItem.TempPage.Document.DocCatalog.CreateAcroForm();
            acroForm.EnsureFields();
            AnnotationWidget widget = this.CreateWidget(acroForm, BBCopyItemItem.TempPage, this.m_sFieldType, pAnnotation.FormField.GetData());
            this.m_oAnnotation = widget;
            this.m_oAnnotation.Normalize(page.Rotate, true);
            this.m_sData = widget.FormField.GetData();
            this.m_oGlobalResList = this.m_oAnnotation.GlobalResList;
        }

        /// <summary>
        /// Type and Raw must be present, otherwise SelectSingleNode returns null and the
        /// constructor throws. X and Y default to 0 and Index to -1. Floats are parsed with
        /// PDFUtil.NFI, the same format Save uses.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, XmlNode pNode)
        {
            this.m_oParent = pParent;
            this.m_sType = pNode.SelectSingleNode("Type").FirstChild.Value;
            this.m_sData = PDFUtil.ZippedHexStringToString(pNode.SelectSingleNode("Raw").FirstChild.Value);
            XmlNode node = pNode.SelectSingleNode("X");
            float x = (node != null) ? float.Parse(node.FirstChild.Value, PDFUtil.NFI) : 0f;
            node = pNode.SelectSingleNode("Y");
            float y = (node != null) ? float.Parse(node.FirstChild.Value, PDFUtil.NFI) : 0f;
            this.m_oOffset = new PointF(x, y);
            node = pNode.SelectSingleNode("Index");
            this.m_iIndex = ((node != null) ? int.Parse(node.FirstChild.Value) : -1);
            // Unlike the live-annotation constructor, this one does not change UserUnit, and it
            // rebuilds after the poly move rather than before.
            this.m_oAnnotation = BBCopyItemItem.TempPage.AddAnnotation(this.m_sType, this.m_sData, true, false);
            this.m_oGlobalResList = this.m_oAnnotation.GlobalResList;
            if (this.m_oAnnotation is AnnotationPolyBase)
            {
                this.m_oAnnotation.MoveTo(new PointF(0f, 0f), true, true);
            }
            this.m_oAnnotation.Rebuild();
        }

        /// <summary>
        /// Builds the copy on the same page as pItem's working annotation and copies the offset and
        /// index unchanged, so the clone pastes to the same relative place.
        /// </summary>
        private BBCopyItemItem(BBCopyItemItem pItem, BBCopyItem pParent)
        {
            this.m_oParent = pParent;
            this.m_sType = pItem.Annotation.GetType().ToString();
            this.m_sFieldType = pItem.m_sFieldType;
            this.m_bRadioButton = pItem.m_bRadioButton;
            // A widget cannot be added from raw data. It is rebuilt as a form field from its field
            // data, as in the widget constructor, and that data is kept for Paste.
            if (pItem.Annotation is AnnotationWidget)
            {
                AcroForm acroForm = pItem.Annotation.Page.Document.DocCatalog.CreateAcroForm();
                acroForm.EnsureFields();
                this.m_sData = ((AnnotationWidget)pItem.Annotation).FormField.GetData();
                this.m_oAnnotation = this.CreateWidget(acroForm, pItem.Annotation.Page, this.m_sFieldType, this.m_sData);
            }
            else
            {
                this.m_sData = pItem.Annotation.GetData();
                this.m_oAnnotation = pItem.Annotation.Page.AddAnnotation(this.m_sType, this.m_sData, true, false);
            }
            this.m_oAnnotation.Rebuild();
            this.m_oGlobalResList = this.m_oAnnotation.GlobalResList;
            this.m_oOffset = pItem.m_oOffset;
            this.m_iIndex = pItem.m_iIndex;
        }
    
        internal BBCopyItemItem Clone(BBCopyItem pParent)
        {
            return new BBCopyItemItem(this, pParent);
        }
    
        /// <summary>
        /// Measures the gap between the group box and the annotation in the page's rotated frame.
        /// At 0 degrees it is the plain location difference. At 90 degrees, X uses the Y difference
        /// and Y compares the right edges: annotation at x 100 with width 30, box at x 80 with
        /// width 100, gives Y = 130 - 180 = -50. The 180 and 270 cases compare right or top edges
        /// in the same way. A rotation such as -90 stays -90 after % 360 and falls to the default
        /// branch, like any value that is not 0, 90, 180 or 270.
        /// </summary>
        private PointF CalculateOffset(DradeZa.Annotations.Annotation pAnnotation, RectangleF pBoundingBox)
        {
            Page page = pAnnotation.Page;
            PointF tl, tr;
            RectangleF bbox = pAnnotation.Rect;
            tl = bbox.Location;
            tr = pBoundingBox.Location;
            switch (page.Rotate % 360)
            {
                case 0:
                    return new PointF(tr.X - tl.X, tr.Y - tl.Y);
                case 90:
                    return new PointF(tr.Y - tl.Y, -tr.X + (tl.X - pBoundingBox.Width + pAnnotation.Rect.Width));
                case 180:
                    return new PointF(-tr.X + (tl.X - pBoundingBox.Width + pAnnotation.Rect.Width), -tr.Y + (tl.Y - pBoundingBox.Height + pAnnotation.Rect.Height));
                case 270:
                    return new PointF(-tr.Y + (tl.Y - pBoundingBox.Height + pAnnotation.Rect.Height), tr.X - tl.X);
                default:
                    return new PointF(tr.X - tl.X, tr.Y - tl.Y);
            }
        }

        /// <summary>
        /// Writes the elements the XML constructor reads. The data is stored as a zipped hex
        /// string, and X and Y are written with PDFUtil.NFI so they parse back the same way.
        /// </summary>
        public void Save(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("Type", this.m_sType);
            pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(this.m_sData));
            pXmlTextWriter.WriteElementString("X", this.m_oOffset.X.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Y", this.m_oOffset.Y.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Index", this.m_iIndex.ToString());
        }
    
        /// <summary>
        /// Adds a new field of the given class to pAcroForm on pPage, applies pData to both the
        /// field and its widget, files the field into a group and rebuilds the widget. Any field
        /// type not listed, including a null one, returns null without adding anything.
        /// </summary>
        private AnnotationWidget CreateWidget(AcroForm pAcroForm, Page pPage, string pFieldType, string pData)
        {
            int num = 0;
            string text = string.Empty;
            AnnotationWidget annotationWidget = null;
            switch (pFieldType)
            {
                case FORMFIELD_PUSHBUTTON:
                {
                    AcroFormFieldButtonPushbutton acroFormFieldButtonPushbutton = pAcroForm.AddField(FormFieldTypeEnu.Pushbutton, pPage) as AcroFormFieldButtonPushbutton;
                    text = acroFormFieldButtonPushbutton.NameFull;
                    annotationWidget = acroFormFieldButtonPushbutton.Widget;
                    acroFormFieldButtonPushbutton.SetData(pData);
                    annotationWidget.Edit();
                    annotationWidget.SetData(pData, false, false);
                    acroFormFieldButtonPushbutton.MoveFieldToGroup(pAcroForm, text, out num);
                    annotationWidget.Rebuild();
                    return annotationWidget;
                }
                case FORMFIELD_TEXT:
                {
                    // The text branch calls Edit before the field's SetData; the other branches
                    // call it after.
                    AcroFormFieldText acroFormFieldText = pAcroForm.AddField(FormFieldTypeEnu.Text, pPage) as AcroFormFieldText;
                    text = acroFormFieldText.NameFull;
                    annotationWidget = acroFormFieldText.Widget;
                    annotationWidget.Edit();
                    acroFormFieldText.SetData(pData);
                    annotationWidget.SetData(pData, false, false);
                    acroFormFieldText.MoveFieldToGroup(pAcroForm, text, out num);
                    annotationWidget.Rebuild();
                    return annotationWidget;
                }
                case FORMFIELD_LISTBOX:
                {
                    AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = pAcroForm.AddField(FormFieldTypeEnu.Listbox, pPage) as AcroFormFieldChoiceListBox;
                    text = acroFormFieldChoiceListBox.NameFull;
                    annotationWidget = acroFormFieldChoiceListBox.Widget;
                    acroFormFieldChoiceListBox.SetData(pData);
                    annotationWidget.Edit();
                    annotationWidget.SetData(pData, false, false);
                    acroFormFieldChoiceListBox.MoveFieldToGroup(pAcroForm, text, out num);
                    annotationWidget.Rebuild();
                    return annotationWidget;
                }
                case FORMFIELD_COMBOBOX:
                {
                    AcroFormFieldChoiceComboBox acroFormFieldChoiceComboBox = pAcroForm.AddField(FormFieldTypeEnu.Combobox, pPage) as AcroFormFieldChoiceComboBox;
                    text = acroFormFieldChoiceComboBox.NameFull;
                    annotationWidget = acroFormFieldChoiceComboBox.Widget;
                    acroFormFieldChoiceComboBox.SetData(pData);
                    annotationWidget.Edit();
                    annotationWidget.SetData(pData, false, false);
                    acroFormFieldChoiceComboBox.MoveFieldToGroup(pAcroForm, text, out num);
                    annotationWidget.Rebuild();
                    return annotationWidget;
                }
                case FORMFIELD_CHECKBOX:
                {
                    // A radio button gets a generated choice name, which becomes its export value,
                    // and it is grouped under its own full name after SetData. A checkbox is
                    // grouped under the full name taken before SetData.
                    string groupName = null;
                    AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = null;
                    if (this.m_bRadioButton)
                    {
                        acroFormFieldButtonCheckBox = (pAcroForm.AddField(FormFieldTypeEnu.Radiobutton, pPage) as AcroFormFieldButtonCheckBox);
                        text = pAcroForm.GenerateChoice(pAcroForm.Fields, Mirilix.Properties.Resources.StrAcroformRadioButtonChoiceName);
                    }
                    else
                    {
                        acroFormFieldButtonCheckBox = (pAcroForm.AddField(FormFieldTypeEnu.Checkbox, pPage) as AcroFormFieldButtonCheckBox);
                        groupName = acroFormFieldButtonCheckBox.NameFull;
                    }
                    annotationWidget = acroFormFieldButtonCheckBox.Widget;
                    acroFormFieldButtonCheckBox.SetData(pData);
                    annotationWidget.Edit();
                    annotationWidget.SetData(pData, false, false);
                    if (acroFormFieldButtonCheckBox.Radio)
                    {
                        annotationWidget.ExportValue = text;
                        groupName = acroFormFieldButtonCheckBox.NameFull;
                    }
                    acroFormFieldButtonCheckBox.MoveFieldToGroup(pAcroForm, groupName, out num);
                    // When MoveFieldToGroup reports a count above zero through num, the widget is
                    // edited again before it is rebuilt.
                    if (num > 0)
                    {
                        annotationWidget.Edit();
                    }
                    annotationWidget.Rebuild();
                    return annotationWidget;
                }
                case FORMFIELD_SIGNATURE:
                {
                    AcroFormFieldSignature acroFormFieldSignature = pAcroForm.AddField(FormFieldTypeEnu.Signature, pPage) as AcroFormFieldSignature;
                    text = acroFormFieldSignature.NameFull;
                    annotationWidget = acroFormFieldSignature.Widget;
                    acroFormFieldSignature.SetData(pData);
                    annotationWidget.Edit();
                    annotationWidget.SetData(pData, false, false);
                    acroFormFieldSignature.MoveFieldToGroup(pAcroForm, text, out num);
                    annotationWidget.Rebuild();
                    return annotationWidget;
                }
                default:
                    return annotationWidget;
            }
        }
    
        /// <summary>
        /// Recreates the stored annotation and positions it from pPoint by undoing the offset for
        /// pPage's rotation, so the annotation lands where it sat relative to the copied group's
        /// box. At 0 degrees an offset of (-20,-50) and a point of (300,400) give an origin of
        /// (320,450).
        /// </summary>
        public DradeZa.Annotations.Annotation Paste(Page pPage, PointF pPoint)
        {
            DradeZa.Annotations.Annotation annotation = null;
            // Matches the string GetType().ToString() gives for a widget in the constructors.
            if (this.m_sType == "DradeZa.Annotations.AnnotationWidget")
            {
                // The widget branch adds the field to the active document's form on its active
                // page, not to pPage, while the rotation used below still comes from pPage.
                DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                AcroForm acroForm = activeDocumentContext.Document.DocCatalog.CreateAcroForm();
                Page activePage = activeDocumentContext.ActivePage;
                AnnotationWidget annotationWidget = null;
                annotationWidget = this.CreateWidget(acroForm, activePage, this.m_sFieldType, this.m_sData);
                annotation = annotationWidget;
            }
            else
            {
                annotation = pPage.AddAnnotation(this.m_sType, this.m_sData, false, false);
                // Raw data is added without the flags the XML and clone paths pass, so it is
                // normalized and rebuilt before it is positioned.
                annotation.PreRebuildNormalize();
                annotation.Rebuild();
            }
            PointF pOrigin = PointF.Empty;
            switch (pPage.Rotate % 360)
            {
                case 0:
                    pOrigin = new PointF(pPoint.X - this.m_oOffset.X, pPoint.Y - this.m_oOffset.Y);
                    break;
                case 90:
                    pOrigin = new PointF(pPoint.X + this.m_oOffset.Y, pPoint.Y - this.m_oOffset.X);
                    break;
                case 180:
                    pOrigin = new PointF(pPoint.X + this.m_oOffset.X, pPoint.Y + this.m_oOffset.Y);
                    break;
                case 270:
                    pOrigin = new PointF(pPoint.X - this.m_oOffset.Y, pPoint.Y + this.m_oOffset.X);
                    break;
                default:
                    pOrigin = new PointF(pPoint.X - this.m_oOffset.X, pPoint.Y - this.m_oOffset.Y);
                    break;
            }
            // CreateWidget returns null for an unknown field type; then nothing is positioned and
            // null is returned.
            if (annotation != null)
            {
                annotation.PositionNormalized(pOrigin, true);
            }
            return annotation;
        }
    
        public DradeZa.Annotations.Annotation Annotation
        {
            get
            {
                return this.m_oAnnotation;
            }
        }
    
        /// <summary>
        /// Annotation's rectangle relative to the group box's origin: the negated offset gives the
        /// position, and the working copy's current rect gives the size.
        /// </summary>
        public RectangleF BBox
        {
            get
            {
                return new RectangleF(-1f * this.m_oOffset.X, -1f * this.m_oOffset.Y, this.m_oAnnotation.Rect.Width, this.m_oAnnotation.Rect.Height);
            }
        }
        public List<string> GlobalResList
        {
            get
            {
                return this.m_oGlobalResList;
            }
        }

        public int Index
        {
            get
            {
                return this.m_iIndex;
            }
            // Setting the index makes the parent re-sort its items, so m_oParent must be set.
            set
            {
                this.m_iIndex = value;
                this.m_oParent.SortAnnotations();
            }
        }
        public string Type
        {
            get
            {
                return this.m_sType;
            }
        }
        /// <summary>
        /// Removes the working copy from the page it was added to, which is normally the temporary
        /// page.
        /// </summary>
        internal void Delete()
        {
            this.m_oAnnotation.Page.DeleteAnnotation(this.m_oAnnotation);
        }
        /// <summary>
        /// Shifts the graphics by the negated offset so the annotation draws at its place in the
        /// group, then restores the saved transform even though Draw has changed nothing else on
        /// it.
        /// </summary>
        internal void Draw(APDFGraphics pGraphics, float pScaleX, float pScaleY)
        {
            Matrix transform = pGraphics.Transform;
            pGraphics.TranslateTransform(-1f * this.m_oOffset.X, -1f * this.m_oOffset.Y);
            this.m_oAnnotation.Draw(pGraphics, Rectangle.Empty, 0, pScaleX, pScaleY, false, false, false);
            pGraphics.Transform = transform;
        }
        /// <summary>
        /// Replaces the working copy's content with pAnnotation's data, read at pAnnotation's
        /// UserUnit. The temporary page's UserUnit is restored afterwards. NameID is captured first
        /// and assigned after SetData so the copy carries the source's identifier. The offset is
        /// left as it was; UpdateOffset recomputes it separately.
        /// </summary>
        public void UpdateItem(DradeZa.Annotations.Annotation pAnnotation)
        {
            string nameID = pAnnotation.NameID;
            string data = pAnnotation.GetData();
            float userUnit = this.m_oAnnotation.Page.UserUnit;
            this.m_oAnnotation.Page.UserUnit = pAnnotation.UserUnit;
            this.m_oAnnotation.SetData(data, false, true);
            this.m_oAnnotation.Page.UserUnit = userUnit;
            this.m_oAnnotation.NameID = nameID;
            this.m_oAnnotation.Normalize(pAnnotation.Page.Rotate, true);
            this.m_sData = this.m_oAnnotation.GetData();
            this.m_oGlobalResList = this.m_oAnnotation.GlobalResList;
            if (this.m_oAnnotation is AnnotationPolyBase)
            {
                this.m_oAnnotation.MoveTo(new PointF(0f, 0f), true, true);
            }
        }
        public void UpdateOffset(DradeZa.Annotations.Annotation pAnnotation, RectangleF pBoundingBox)
        {
            this.m_oOffset = this.CalculateOffset(pAnnotation, pBoundingBox);
        }
        /// <summary>
        /// IsSameAs and IsSimilarTo differ only in the flag passed to CompareData.
        /// </summary>
        internal bool IsSameAs(BBCopyItemItem pItem)
        {
            return this.m_oAnnotation.CompareData(pItem.Annotation, true);
        }
        internal bool IsSimilarTo(BBCopyItemItem pItem)
        {
            return this.m_oAnnotation.CompareData(pItem.Annotation, false);
        }
        /// <summary>
        /// Counts the characters of the stored data and, when asked, adds the size of each global
        /// resource key listed by the annotation. A key listed twice is counted twice, and a null
        /// list adds nothing.
        /// </summary>
        internal long GetSize(bool pIncludeResources)
        {
            long num = (long)this.m_sData.Length;
            if (pIncludeResources && this.m_oGlobalResList != null)
            {
                GlobalPDFRes globalPDFRes = Redline.Core.Documents.GlobalPDFRes;
                foreach (string key in this.m_oGlobalResList)
                {
                    num += globalPDFRes.GetSize(key);
                }
            }
            return num;
        }
    }
}
