/*
 * Holds one annotation copied into a copy/paste group: its type name, its stored data, its offset
 * from the group's bounding box and its index, plus a live annotation kept on the parent's context
 * page or on a shared temporary page for drawing, comparison and sizing. Items come from a live
 * annotation, a form widget, a cutout of an area measurement, an XML node, a tool set item or
 * another item. Each path sets type and data first, then builds or skips the live annotation. Save
 * writes the elements that the XML constructor reads back. Paste adds a fresh annotation to a page
 * from the stored data and places it at the paste point shifted by the offset for the page's
 * rotation, while cutouts are pasted into existing area measurements by PasteCutout.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace Mirilix.Framework.View.Input
{
  /// <summary>
  /// The parent, the live annotation, the resource names and the kept original offset and position
  /// are not serialized, so a deserialized item has them unset; CheckAnnotation restores the parent
  /// and rebuilds the annotation from the stored fields.
  /// </summary>
  [Serializable]
  public class BBCopyItemItem
  {
    /// <summary>
    /// These match the element names that Save writes and that the XML constructor reads as
    /// literals.
    /// </summary>
    internal const string KEY_X = "X";
    internal const string KEY_Y = "Y";
    /// <summary>
    /// The values equal FormField.GetType().Name of each field class, and CreateWidget switches on
    /// the same literals to choose the field kind.
    /// </summary>
    protected const string FORMFIELD_PUSHBUTTON = "AcroFormFieldButtonPushbutton";
    protected const string FORMFIELD_TEXT = "AcroFormFieldText";
    protected const string FORMFIELD_LISTBOX = "AcroFormFieldChoiceListBox";
    protected const string FORMFIELD_COMBOBOX = "AcroFormFieldChoiceComboBox";
    protected const string FORMFIELD_CHECKBOX = "AcroFormFieldButtonCheckBox";
    protected const string FORMFIELD_SIGNATURE = "AcroFormFieldSignature";
    /// <summary>The type of an item that holds a copied cutout of an area measurement.</summary>
    internal const string TYPE_CUTOUT = "Mirilix.Cutout";
    /// <summary>
    /// A full type name from GetType().ToString(), or TYPE_CUTOUT; it is the type key for
    /// Annotations.Add and is compared with the widget type name in Paste and CheckAnnotation.
    /// </summary>
    private string m_sType;
    /// <summary>
    /// Annotation data for most items, form field data for widgets and cutout copy data for
    /// cutouts; Save zips it as hex.
    /// </summary>
    private string m_sData;
    /// <summary>
    /// Paste shifts the paste point by it, while Draw and BBox use it negated.
    /// </summary>
    private PointF m_oOffset;
    /// <summary>
    /// It is -1 when an XML node has no Index element, and 0 when a tool set cannot give one.
    /// </summary>
    private int m_iIndex;
    [NonSerialized]
    private BBCopyItem m_oParent;
    /// <summary>
    /// Only the widget constructor and the copy constructor set it; it selects the branch in
    /// CreateWidget.
    /// </summary>
    protected string m_sFieldType;
    /// <summary>
    /// When true, CreateWidget adds a radio button instead of a check box.
    /// </summary>
    protected bool m_bRadioButton;
    [NonSerialized]
    private Annotation m_oAnnotation;
    [NonSerialized]
    private List<string> m_lResNames;
    /// <summary>
    /// Static, so every item in the process shares one temporary page and document.
    /// </summary>
    private static Page s_oTempPage;
    private static Document s_oTempDocument;

    /// <summary>
    /// Until SetPage has run, items are built on Redline.Core.TempPage.
    /// </summary>
    private static Page TempPage
    {
      get
      {
        if (BBCopyItemItem.s_oTempPage != null)
          return BBCopyItemItem.s_oTempPage;
        else
          return Redline.Core.TempPage;
      }
    }

    /// <summary>
    /// Runs once: later calls return at once, so the first document collection given wins.
    /// </summary>
    internal static void SetPage(Documents documents)
    {
      if (BBCopyItemItem.s_oTempDocument != null)
        return;
      BBCopyItemItem.s_oTempDocument = documents.CreateTempDocument("Filename.pdf");
      // The temporary document gets a single blank 10 by 10 page, which holds every item's live
      // annotation when no context page is set.
      BBCopyItemItem.s_oTempDocument.DocCatalog.Pages.Insert(0, 10f, 10f, 1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
      BBCopyItemItem.s_oTempPage = BBCopyItemItem.s_oTempDocument.DocCatalog.Pages[0];
    }

    /// <summary>
    /// Passes the flags value as given to the full constructor.
    /// </summary>
    public BBCopyItemItem(BBCopyItem pParent, Annotation pAnnotation, BBRectangleF pBoundingBox)
      : this(pParent, pAnnotation, pBoundingBox, (GetDataFlgs) 9)
    {
    }

    /// <summary>
    /// Copies the source annotation onto the item page through its data, normalizes it to the
    /// source page's rotation, and then stores the normalized data rather than the source's own
    /// data.
    /// </summary>
    public BBCopyItemItem(BBCopyItem pParent, Annotation pAnnotation, BBRectangleF pBoundingBox, GetDataFlgs pGetDataFlgs)
    {
      this.m_oParent = pParent;
      this.m_sType = pAnnotation.GetType().ToString();
      Page page = pAnnotation.Page;
      this.m_iIndex = pAnnotation.GetIndex();
      this.m_oOffset = this.CalculateOffset(pAnnotation, pBoundingBox).ToGDI();
      // When the source's user unit is not 1, the item page takes that unit while the data is
      // added, so the data is read in the same unit; the page then goes back to 1 and the
      // annotation is rebuilt in that unit.
      bool flag = (double) pAnnotation.UserUnit != 1.0;
      if (flag)
        this.ItemPage.UserUnit = pAnnotation.UserUnit;
      this.m_oAnnotation = this.ItemPage.Annotations.Add(this.m_sType, pAnnotation.GetData(pGetDataFlgs), false, true);
      if (flag)
      {
        this.ItemPage.UserUnit = 1f;
        this.m_oAnnotation.Rebuild();
      }
      // Normalizing with the source page's rotation makes the stored data independent of how that
      // page is turned; CalculateOffset and Paste handle the rotation on their side.
      this.m_oAnnotation.Normalize(page.Rotate, true);
      this.m_sData = this.m_oAnnotation.GetData(pGetDataFlgs);
      this.m_lResNames = this.m_oAnnotation.GlobalResList;
      // The data was read first, so only the live copy moves to the origin and the stored data
      // keeps its position.
      if (this.m_oAnnotation is AnnotationPolyBase)
        this.m_oAnnotation.MoveTo(BBPointF.Empty, true, true);
    }

    /// <summary>
    /// Widgets cannot be copied through plain annotation data, so the field kind and radio flag are
    /// kept and the widget is rebuilt as a new form field on the item page from the field data.
    /// </summary>
    public BBCopyItemItem(BBCopyItem pParent, AnnotationWidget pAnnotation, BBRectangleF pBoundingBox)
    {
      this.m_oParent = pParent;
      this.m_sType = pAnnotation.GetType().ToString();
      this.m_sFieldType = pAnnotation.FormField.GetType().Name;
      if (pAnnotation.FormField is AcroFormFieldButtonCheckBox)
        this.m_bRadioButton = ((AcroFormFieldButtonCheckBox) pAnnotation.FormField).Radio;
      Page page = ((Annotation) pAnnotation).Page;
      this.m_iIndex = ((Annotation) pAnnotation).GetIndex();
      this.m_oOffset = this.CalculateOffset((Annotation) pAnnotation, pBoundingBox).ToGDI();
      // The item page's document gets a form with its fields ensured before CreateWidget adds a
      // field to it.
      AcroForm acroForm = this.ItemPage.Document.DocCatalog.CreateAcroForm();
      acroForm.EnsureFields();
      AnnotationWidget widget = this.CreateWidget(acroForm, this.ItemPage, this.m_sFieldType, pAnnotation.FormField.GetData());
      this.m_oAnnotation = (Annotation) widget;
      this.m_oAnnotation.Normalize(page.Rotate, true);
      // For widgets the stored data is the form field's data, which Paste and CheckAnnotation pass
      // back to CreateWidget.
      this.m_sData = widget.FormField.GetData();
      this.m_lResNames = this.m_oAnnotation.GlobalResList;
    }

    /// <summary>
    /// The selected cutout of an area measurement, kept as its cutout copy data. The item has no
    /// annotation of its own and no offset: it is pasted into the area measurements it falls on.
    /// </summary>
    public BBCopyItemItem(BBCopyItem pParent, Annotation pAnnotation, int pSelectedCutoutIndex)
    {
      // The live annotation stays null and the offset empty, so Draw returns early, BBox is a
      // zero-sized box at the origin and CheckAnnotation builds nothing; the resource names come
      // from the source measurement.
      this.m_oParent = pParent;
      this.m_sData = pAnnotation.GetCutoutCopyItem(pSelectedCutoutIndex);
      this.m_sType = TYPE_CUTOUT;
      this.m_iIndex = pAnnotation.GetIndex();
      this.m_lResNames = pAnnotation.GlobalResList;
    }

    /// <summary>Whether the item holds a copied cutout</summary>
    public bool IsCutout
    {
      // Also true for an XML or tool set item whose stored type is this string, which keeps
      // CheckAnnotation from building an annotation for it.
      get { return this.m_sType == TYPE_CUTOUT; }
    }

    /// <summary>
    /// The area measurements of the page that a cutout pasted at pPastePoint falls on: unlocked,
    /// editable, shown and not dimmed by layer visibility (markup dimming aside). A measurement the
    /// cutout only partly covers empties the list, so the cutout goes nowhere.
    /// </summary>
    public List<AnnotationMeasureArea> FindCutoutPasteTargets(Page pPage, string pData, BBPointF pPastePoint, Mirilix.Windows.View.IPDFDragCutoutPoints pDragCutoutPoints)
    {
      List<AnnotationMeasureArea> cutoutTargets = new List<AnnotationMeasureArea>();
      // Without a drag provider both drag points stay empty.
      BBPointF dragStart = BBPointF.Empty;
      BBPointF dragEnd = BBPointF.Empty;
      if (pDragCutoutPoints != null)
        pDragCutoutPoints.GetPDFDragCutoutPoints(out dragStart, out dragEnd);
      foreach (Annotation ann in pPage.Annotations)
      {
        AnnotationMeasureArea areaAnn = ann as AnnotationMeasureArea;
        if (areaAnn == null || ann.Locked || ann.ReadOnly || ann.Hidden || ann.NoView)
          continue;
        // A measurement dimmed by a filter stays a target only while the dim fraction is above 0;
        // at 0 or below it is skipped.
        if (ann.Filtered && APreferences.Keg.MarkupDimFraction <= 0f)
          continue;
        bool isFullyIncluded;
        if (ann.IntersectsCopyPasteCutout(pData, pPastePoint, dragStart, dragEnd, out isFullyIncluded))
        {
          if (!isFullyIncluded)
          {
            // The scan stops at the first partly covered measurement and drops earlier matches
            // too: with A fully covered, B partly covered and C fully covered, A is added, B
            // empties the list and C is never checked.
            cutoutTargets.Clear();
            break;
          }
          cutoutTargets.Add(areaAnn);
        }
      }
      return cutoutTargets;
    }

    /// <summary>
    /// Pastes the item's cutout into every area measurement it falls on, in one transaction of the
    /// page's document, kept when any of them took it; each is reformatted and rebuilt.
    /// </summary>
    internal bool PasteCutout(Page pPage, BBPointF pPoint, Mirilix.Windows.View.IPDFDragCutoutPoints pDragCutoutPoints)
    {
      // The stored cutout data is passed as the data to test, so targets are found by the same
      // rule the preview uses.
      List<AnnotationMeasureArea> cutoutTargets = this.FindCutoutPasteTargets(pPage, this.m_sData, pPoint, pDragCutoutPoints);
      Document doc = pPage.Document;
      // With no target or no document, nothing is edited and no transaction starts.
      if (cutoutTargets.Count == 0 || doc == null)
        return false;
      BBPointF dragStart = BBPointF.Empty;
      BBPointF dragEnd = BBPointF.Empty;
      // The drag points are fetched again from the same provider so the paste uses the points the
      // targets were found with.
      if (pDragCutoutPoints != null)
        pDragCutoutPoints.GetPDFDragCutoutPoints(out dragStart, out dragEnd);
      bool pasteSuccess = false;
      doc.TransactionStart("Paste");
      foreach (AnnotationMeasureArea target in cutoutTargets)
      {
        target.Edit();
        // The OR never skips a call, so every target is pasted into, and one success keeps the
        // whole transaction.
        pasteSuccess |= target.PasteCutout(this.m_sData, pPoint, dragStart, dragEnd);
        // Every target is reformatted and rebuilt even when its own paste returned false.
        target.ReformatMeasure(false, true);
        target.Rebuild();
      }
      if (pasteSuccess)
        doc.TransactionEnd();
      else
        doc.TransactionCancel(true);
      return pasteSuccess;
    }

    /// <summary>
    /// Type and Raw must be present; X and Y default to 0 and Index to -1 when their elements are
    /// missing.
    /// </summary>
    public BBCopyItemItem(BBCopyItem pParent, XmlNode pNode)
    {
      this.m_oParent = pParent;
      this.m_sType = pNode.SelectSingleNode("Type").FirstChild.Value;
      // The inverse of the zipping in Save.
      this.m_sData = PDFUtil.ZippedHexStringToString(pNode.SelectSingleNode("Raw").FirstChild.Value);
      XmlNode xmlNode1 = pNode.SelectSingleNode("X");
      // Parsing with the same format provider Save writes with keeps the decimal separator the
      // same whatever the current culture is.
      float x = xmlNode1 != null ? float.Parse(xmlNode1.FirstChild.Value, (IFormatProvider) PDFUtil.NFI) : 0.0f;
      XmlNode xmlNode2 = pNode.SelectSingleNode("Y");
      float y = xmlNode2 != null ? float.Parse(xmlNode2.FirstChild.Value, (IFormatProvider) PDFUtil.NFI) : 0.0f;
      this.m_oOffset = new PointF(x, y);
      XmlNode xmlNode3 = pNode.SelectSingleNode("Index");
      this.m_iIndex = xmlNode3 != null ? int.Parse(xmlNode3.FirstChild.Value) : -1;
      // The annotation is built on the item page, as in the other constructors.
      this.m_oAnnotation = this.ItemPage.Annotations.Add(this.m_sType, this.m_sData, true, false);
      this.m_lResNames = this.m_oAnnotation.GlobalResList;
      // A grouped parent read without its nesting gets that structure from the temporary group
      // data.
      if (this.m_oAnnotation.IsGroupedParent && this.m_oAnnotation is AnnotationMarkup && ((AnnotationMarkup) this.m_oAnnotation).GroupNesting == null)
        ((AnnotationMarkup) this.m_oAnnotation).BuildNestedGroupStructureFromTemp();
      if (this.m_oAnnotation is AnnotationPolyBase)
        this.m_oAnnotation.MoveTo(BBPointF.Empty, true, true);
      this.m_oAnnotation.Rebuild();
      // Runs after Rebuild so the kept normalized position belongs to the rebuilt annotation.
      this.SaveCloud9OffsetAndPosition();
    }

    /// <summary>
    /// The copy lives on the new parent's context page, or else on the source annotation's page,
    /// and its data is read again from the source's live annotation rather than from its stored
    /// string.
    /// </summary>
    private BBCopyItemItem(BBCopyItemItem pItem, BBCopyItem pParent)
    {
      this.m_oParent = pParent;
      this.m_sType = pItem.Annotation.GetType().ToString();
      this.m_sFieldType = pItem.m_sFieldType;
      this.m_bRadioButton = pItem.m_bRadioButton;
      Page page = pParent.ContextPage ?? pItem.Annotation.Page;
      // A widget cannot be added from raw data. It is rebuilt as a form field from its field data,
      // as in the widget constructor, and that data is kept for Paste.
      if (pItem.Annotation is AnnotationWidget)
      {
        AcroForm acroForm = page.Document.DocCatalog.CreateAcroForm();
        acroForm.EnsureFields();
        this.m_sData = ((AnnotationWidget) pItem.Annotation).FormField.GetData();
        this.m_oAnnotation = (Annotation) this.CreateWidget(acroForm, page, this.m_sFieldType, this.m_sData);
      }
      else
      {
        this.m_sData = pItem.Annotation.GetData();
        this.m_oAnnotation = page.Annotations.Add(this.m_sType, this.m_sData, true, false);
      }
      this.m_oAnnotation.Rebuild();
      this.m_lResNames = this.m_oAnnotation.GlobalResList;
      // Offset and index are taken over unchanged, so the copy pastes at the same place and in the
      // same order.
      this.m_oOffset = pItem.m_oOffset;
      this.m_iIndex = pItem.m_iIndex;
    }

    internal BBCopyItemItem Copy(BBCopyItem pParent)
    {
      return new BBCopyItemItem(this, pParent);
    }

    /// <summary>
    /// Gives the bounding box's position relative to the annotation, in the frame of the unturned
    /// page, before conversion with ToGDI. Unrotated, with the box at (100,200) and the annotation
    /// at (130,250), it is (-30,-50). At 90, with box width 80 and annotation width 20, it is
    /// (200-250, -100+130-80+20) = (-50,-30).
    /// </summary>
    private BBPointF CalculateOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
    {
      Page page = pAnnotation.Page;
      BBPointF location1 = pAnnotation.Rect.Location;
      BBPointF location2 = pBoundingBox.Location;
      // Only 90, 180 and 270 after the remainder get their own branch; every other value, 0
      // included, takes the unrotated formula.
      switch (page.Rotate % 360)
      {
        case 90:
          return new BBPointF(location2.Y - location1.Y, -location2.X + (location1.X - pBoundingBox.Width + pAnnotation.Rect.Width));
        case 180:
          return new BBPointF(-location2.X + (location1.X - pBoundingBox.Width + pAnnotation.Rect.Width), -location2.Y + (location1.Y - pBoundingBox.Height + pAnnotation.Rect.Height));
        case 270:
          return new BBPointF(-location2.Y + (location1.Y - pBoundingBox.Height + pAnnotation.Rect.Height), location2.X - location1.X);
        default:
          return new BBPointF(location2.X - location1.X, location2.Y - location1.Y);
      }
    }

    /// <summary>
    /// Writes child elements into the element the caller has open; the field kind and radio flag
    /// are not written.
    /// </summary>
    public void Save(XmlTextWriter pXmlTextWriter)
    {
      pXmlTextWriter.WriteElementString("Type", this.m_sType);
      pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(this.m_sData));
      pXmlTextWriter.WriteElementString("X", this.m_oOffset.X.ToString((IFormatProvider) PDFUtil.NFI));
      pXmlTextWriter.WriteElementString("Y", this.m_oOffset.Y.ToString((IFormatProvider) PDFUtil.NFI));
      pXmlTextWriter.WriteElementString("Index", this.m_iIndex.ToString());
    }

    /// <summary>
    /// Adds a new field of the kind named by pType to the form on pPage, applies the data to both
    /// the field and its widget, moves the field into the group named by its full name and rebuilds
    /// the widget. A kind that matches no case returns null.
    /// </summary>
    private AnnotationWidget CreateWidget(AcroForm pAcroForm, Page pPage, string pType, string pData)
    {
      int disposition = 0;
      string pChoiceName = string.Empty;
      AnnotationWidget pAnnotationWidget = null;
      switch (pType)
      {
        case "AcroFormFieldButtonPushbutton":
          AcroFormFieldButtonPushbutton buttonPushbutton = pAcroForm.AddField(DradeZa.Forms.FormFieldTypeEnu.Pushbutton, pPage) as AcroFormFieldButtonPushbutton;
          pChoiceName = ((AcroFormField) buttonPushbutton).NameFull;
          pAnnotationWidget = ((AcroFormField) buttonPushbutton).Widget;
          ((AcroFormField) buttonPushbutton).SetData(pData);
          ((Annotation) pAnnotationWidget).Edit();
          ((Annotation) pAnnotationWidget).SetData(pData, false, false);
          ((AcroFormField) buttonPushbutton).MoveFieldToGroup(pAcroForm, pChoiceName, out disposition);
          ((Annotation) pAnnotationWidget).Rebuild();
          break;
        case "AcroFormFieldText":
          AcroFormFieldText acroFormFieldText = pAcroForm.AddField(DradeZa.Forms.FormFieldTypeEnu.Text, pPage) as AcroFormFieldText;
          pChoiceName = ((AcroFormField) acroFormFieldText).NameFull;
          pAnnotationWidget = ((AcroFormField) acroFormFieldText).Widget;
          ((Annotation) pAnnotationWidget).Edit();
          ((AcroFormField) acroFormFieldText).SetData(pData);
          ((Annotation) pAnnotationWidget).SetData(pData, false, false);
          ((AcroFormField) acroFormFieldText).MoveFieldToGroup(pAcroForm, pChoiceName, out disposition);
          ((Annotation) pAnnotationWidget).Rebuild();
          break;
        case "AcroFormFieldChoiceListBox":
          AcroFormFieldChoiceListBox choiceListBox = pAcroForm.AddField(DradeZa.Forms.FormFieldTypeEnu.Listbox, pPage) as AcroFormFieldChoiceListBox;
          pChoiceName = ((AcroFormField) choiceListBox).NameFull;
          pAnnotationWidget = ((AcroFormField) choiceListBox).Widget;
          ((AcroFormField) choiceListBox).SetData(pData);
          ((Annotation) pAnnotationWidget).Edit();
          ((Annotation) pAnnotationWidget).SetData(pData, false, false);
          ((AcroFormField) choiceListBox).MoveFieldToGroup(pAcroForm, pChoiceName, out disposition);
          ((Annotation) pAnnotationWidget).Rebuild();
          break;
        case "AcroFormFieldChoiceComboBox":
          AcroFormFieldChoiceComboBox choiceComboBox = pAcroForm.AddField(DradeZa.Forms.FormFieldTypeEnu.Combobox, pPage) as AcroFormFieldChoiceComboBox;
          pChoiceName = ((AcroFormField) choiceComboBox).NameFull;
          pAnnotationWidget = ((AcroFormField) choiceComboBox).Widget;
          ((AcroFormField) choiceComboBox).SetData(pData);
          ((Annotation) pAnnotationWidget).Edit();
          ((Annotation) pAnnotationWidget).SetData(pData, false, false);
          ((AcroFormField) choiceComboBox).MoveFieldToGroup(pAcroForm, pChoiceName, out disposition);
          ((Annotation) pAnnotationWidget).Rebuild();
          break;
        case "AcroFormFieldButtonCheckBox":
          string pFullName = (string) null;
          AcroFormFieldButtonCheckBox formFieldButtonCheckBox;
          // A check box is grouped under its own full name.
          if (!this.m_bRadioButton)
          {
            formFieldButtonCheckBox = pAcroForm.AddField(DradeZa.Forms.FormFieldTypeEnu.Checkbox, pPage) as AcroFormFieldButtonCheckBox;
            pFullName = ((AcroFormField) formFieldButtonCheckBox).NameFull;
          }
          else
          {
            formFieldButtonCheckBox = pAcroForm.AddField(DradeZa.Forms.FormFieldTypeEnu.Radiobutton, pPage) as AcroFormFieldButtonCheckBox;
            // A radio button gets a fresh choice name built from the form's fields and the
            // resource string, so each pasted button has its own export value.
            pChoiceName = pAcroForm.GenerateChoice(pAcroForm.Fields, Mirilix.Properties.Resources.StrAcroformRadioButtonChoiceName);
          }
          pAnnotationWidget = ((AcroFormField) formFieldButtonCheckBox).Widget;
          ((AcroFormField) formFieldButtonCheckBox).SetData(pData);
          ((Annotation) pAnnotationWidget).Edit();
          ((Annotation) pAnnotationWidget).SetData(pData, false, false);
          // Checked after SetData, so the field's data decides the radio handling here; the
          // radio's full name is also read after SetData.
          if (formFieldButtonCheckBox.Radio)
          {
            pAnnotationWidget.ExportValue = pChoiceName;
            pFullName = ((AcroFormField) formFieldButtonCheckBox).NameFull;
          }
          ((AcroFormField) formFieldButtonCheckBox).MoveFieldToGroup(pAcroForm, pFullName, out disposition);
          // A positive disposition from the group move makes the widget editable again before it
          // is rebuilt.
          if (disposition > 0)
            ((Annotation) pAnnotationWidget).Edit();
          ((Annotation) pAnnotationWidget).Rebuild();
          break;
        case "AcroFormFieldSignature":
          AcroFormFieldSignature acroFormFieldSignature = pAcroForm.AddField(DradeZa.Forms.FormFieldTypeEnu.Signature, pPage) as AcroFormFieldSignature;
          pChoiceName = ((AcroFormField) acroFormFieldSignature).NameFull;
          pAnnotationWidget = ((AcroFormField) acroFormFieldSignature).Widget;
          ((AcroFormField) acroFormFieldSignature).SetData(pData);
          ((Annotation) pAnnotationWidget).Edit();
          ((Annotation) pAnnotationWidget).SetData(pData, false, false);
          ((AcroFormField) acroFormFieldSignature).MoveFieldToGroup(pAcroForm, pChoiceName, out disposition);
          ((Annotation) pAnnotationWidget).Rebuild();
          break;
      }
      return pAnnotationWidget;
    }

    /// <summary>
    /// A widget is added to the active page of the active document context, while the position is
    /// always computed from pPage's rotation. Unrotated, the paste point (300,400) with offset
    /// (-30,-50) gives (330,450); at 90 with offset (-50,-30) it gives (300-30, 400+50) =
    /// (270,450).
    /// </summary>
    public Annotation Paste(Page pPage, BBPointF pPoint)
    {
      Annotation annotation = (Annotation) null;
      if (this.m_sType == "DradeZa.Annotations.AnnotationWidget")
      {
        DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
        AcroForm pAcroForm = activeDocumentContext.Document.DocCatalog.CreateAcroForm();
        Page activePage = activeDocumentContext.ActivePage;
        AnnotationWidget pAnnotationWidget = this.CreateWidget(pAcroForm, activePage, this.m_sFieldType, this.m_sData);
        annotation = (Annotation) pAnnotationWidget;
      }
      else
      {
        // The stored data was normalized when copied, so it is normalized again for the target
        // before the rebuild.
        annotation = pPage.Annotations.Add(this.m_sType, this.m_sData, false, false);
        annotation.PreRebuildNormalize();
        annotation.Rebuild();
      }
      BBPointF bbPointF = BBPointF.Empty;
      switch (pPage.Rotate % 360)
      {
        case 90:
          bbPointF = new BBPointF(pPoint.X + this.m_oOffset.Y, pPoint.Y - this.m_oOffset.X);
          break;
        case 180:
          bbPointF = new BBPointF(pPoint.X + this.m_oOffset.X, pPoint.Y + this.m_oOffset.Y);
          break;
        case 270:
          bbPointF = new BBPointF(pPoint.X - this.m_oOffset.Y, pPoint.Y + this.m_oOffset.X);
          break;
        default:
          bbPointF = new BBPointF(pPoint.X - this.m_oOffset.X, pPoint.Y - this.m_oOffset.Y);
          break;
      }
      // CreateWidget returns null for an unknown field kind, and then nothing is positioned and
      // null is returned.
      if (annotation != null)
        annotation.PositionNormalized(bbPointF, true);
      return annotation;
    }

    public Annotation Annotation
    {
      get
      {
        return this.m_oAnnotation;
      }
    }

    public BBRectangleF BBox
    {
      get
      {
        // The box sits at the negated offset with the annotation's own size, in the group's
        // coordinates; a cutout item has no annotation and no size.
        if (this.m_oAnnotation == null)
          return new BBRectangleF(-this.m_oOffset.X, -this.m_oOffset.Y, 0f, 0f);
        return new BBRectangleF(-this.m_oOffset.X, -this.m_oOffset.Y, this.m_oAnnotation.Rect.Width, this.m_oAnnotation.Rect.Height);
      }
    }

    public List<string> GlobalResList
    {
      get
      {
        return this.m_lResNames;
      }
    }

    public int Index
    {
      get
      {
        return this.m_iIndex;
      }
      set
      {
        this.m_iIndex = value;
        // Each set re-sorts the parent's items, so the parent must be set.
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

    internal void RemoveFromPage()
    {
      // Deletes from whichever page the live annotation lives on, the context page or the
      // temporary page.
      this.m_oAnnotation.Page.Annotations.Delete(this.m_oAnnotation);
    }

    internal void Draw(APDFGraphics pGraphics, float pPageBrightness, float pPageContrast)
    {
      if (this.m_oAnnotation == null)
        return;
      // The transform is restored afterwards so the offset does not carry over to the next item
      // drawn.
      BBMatrix transform = pGraphics.Transform;
      pGraphics.TranslateTransform(-this.m_oOffset.X, -this.m_oOffset.Y);
      this.m_oAnnotation.Draw(pGraphics, (BBRectangleF) BBRectangle.Empty, 0, pPageBrightness, pPageContrast, false, false, false);
      pGraphics.Transform = transform;
    }

    /// <summary>
    /// Takes an edited annotation's data into the live copy and then repeats the constructor's
    /// normalization, so the stored data again matches the normalized live copy.
    /// </summary>
    public void UpdateItem(Annotation pAnnotation)
    {
      string data = pAnnotation.GetData();
      float userUnit = this.m_oAnnotation.Page.UserUnit;
      // The item page takes the source's user unit only while the data is applied, and is then
      // given back its own.
      this.m_oAnnotation.Page.UserUnit = pAnnotation.UserUnit;
      this.m_oAnnotation.SetData(data, false, true);
      this.m_oAnnotation.Page.UserUnit = userUnit;
      if (this.m_oAnnotation is AnnotationMarkup)
        (this.m_oAnnotation as AnnotationMarkup).BuildNestedGroupStructure((Dictionary<string, Annotation>) null, (Dictionary<PDFXRefPtr, Annotation>) null);
      this.m_oAnnotation.Normalize(pAnnotation.Page.Rotate, true);
      // Read before the poly move below, so the stored data keeps its position, as in the
      // constructor.
      this.m_sData = this.m_oAnnotation.GetData();
      this.m_lResNames = this.m_oAnnotation.GlobalResList;
      if (!(this.m_oAnnotation is AnnotationPolyBase))
        return;
      this.m_oAnnotation.MoveTo(BBPointF.Empty, true, true);
    }

    public void UpdateOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
    {
      // Recomputes the offset as the constructor does, for a new source position or bounding box.
      this.m_oOffset = this.CalculateOffset(pAnnotation, pBoundingBox).ToGDI();
    }

    public PointF GetOffset()
    {
      return this.m_oOffset;
    }

    internal bool CompareData(BBCopyItemItem pItem)
    {
      // Both comparisons use the live annotations, not the stored data strings, and differ only in
      // the flag passed.
      return this.m_oAnnotation.CompareData(pItem.Annotation, true);
    }

    internal bool CompareDataString(BBCopyItemItem pItem)
    {
      return this.m_oAnnotation.CompareData(pItem.Annotation, false);
    }

    /// <summary>
    /// Length counts characters of the raw data. Resources add their global sizes only when
    /// requested and when a name list exists.
    /// </summary>
    /// <summary>
    /// The item is placed at the paste point itself, with no offset from it.
    /// </summary>
    public void ClearOffset()
    {
      this.m_oOffset = PointF.Empty;
    }

    /// <summary>
    /// The annotation's data as copied.
    /// </summary>
    public string getData()
    {
      return this.m_sData;
    }

    internal long GetLength(bool bIncludeResources)
    {
      // Counts characters, not bytes.
      long length = (long) this.m_sData.Length;
      if (bIncludeResources && this.m_lResNames != null)
      {
        GlobalPDFRes globalPdfRes = Redline.Core.Documents.GlobalPDFRes;
        // Each name adds its global size, once for every time it appears in the list: 1000
        // characters of data and resources of 500 and 200 give 1700.
        foreach (string vBName in this.m_lResNames)
          length += (long) globalPdfRes.GetSize(vBName);
      }
      return length;
    }

    /// <summary>
    /// The page the item's annotation is kept on: the page of its copy item's own context, else the
    /// temporary page.
    /// </summary>
    private Page ItemPage
    {
      get { return this.m_oParent.ContextPage ?? BBCopyItemItem.TempPage; }
    }

    /// <summary>Whether the item's annotation is a flag</summary>
    public bool IsFlag
    {
      get { return this.m_oAnnotation != null && this.m_oAnnotation.IsFlag; }
    }

    /// <summary>Takes the item's stored data from its annotation again, with the given flags.</summary>
    internal void RefreshData(GetDataFlgs pGetDataFlgs)
    {
      this.m_sData = this.m_oAnnotation.GetData(pGetDataFlgs);
    }

    /// <summary>
    /// Builds the item's annotation from its stored data when it has none, as the XML constructor
    /// does; the copy item becomes its parent when it has lost it.
    /// </summary>
    internal void CheckAnnotation(BBCopyItem pParent)
    {
      if (this.m_oParent == null)
        this.m_oParent = pParent;
      // Items that already have an annotation return here, so repeated calls keep the same
      // annotation.
      if (this.m_oAnnotation != null || this.IsCutout)
        return;
      if (this.m_sType == "DradeZa.Annotations.AnnotationWidget")
      {
        AcroForm acroForm = this.ItemPage.Document.DocCatalog.CreateAcroForm();
        acroForm.EnsureFields();
        this.m_oAnnotation = (Annotation) this.CreateWidget(acroForm, this.ItemPage, this.m_sFieldType, this.m_sData);
      }
      else
        this.m_oAnnotation = this.ItemPage.Annotations.Add(this.m_sType, this.m_sData, true, false);
      this.m_lResNames = this.m_oAnnotation.GlobalResList;
      if (this.m_oAnnotation.IsGroupedParent && this.m_oAnnotation is AnnotationMarkup && ((AnnotationMarkup) this.m_oAnnotation).GroupNesting == null)
        ((AnnotationMarkup) this.m_oAnnotation).BuildNestedGroupStructureFromTemp();
      if (this.m_oAnnotation is AnnotationPolyBase)
        this.m_oAnnotation.MoveTo(BBPointF.Empty, true, true);
      this.m_oAnnotation.Rebuild();
      this.SaveCloud9OffsetAndPosition();
    }

    /// <summary>The item read from a tool set's item: its type, data, offset and index, then its annotation.</summary>
    public BBCopyItemItem(BBCopyItem pParent, SelviDex.Toolchest.ToolSetItem pItem)
      : this(pParent, pItem.ToolType(), pItem.Raw(), () => pItem.X(), () => pItem.Y(), () => pItem.Index())
    {
    }

    /// <summary>The item read from a child of a tool set's item.</summary>
    public BBCopyItemItem(BBCopyItem pParent, SelviDex.Toolchest.ToolSetItemChild pItem)
      : this(pParent, pItem.ToolType(), pItem.Raw(), () => pItem.X(), () => pItem.Y(), () => pItem.Index())
    {
    }

    /// <summary>
    /// A coordinate or index that the tool set cannot give stays 0.
    /// </summary>
    private BBCopyItemItem(BBCopyItem pParent, string pType, string pData, Func<float> pX, Func<float> pY, Func<uint> pIndex)
    {
      // Each getter runs on its own, so one failing value leaves only that value at 0; the index
      // is cast from uint without a check.
      this.m_oParent = pParent;
      this.m_sType = pType;
      this.m_sData = pData;
      float x = 0.0f;
      float y = 0.0f;
      try { x = pX(); } catch { }
      try { y = pY(); } catch { }
      this.m_oOffset = new PointF(x, y);
      try { this.m_iIndex = (int) pIndex(); } catch { }
      // The annotation is built at once from the type and data just set.
      this.CheckAnnotation(pParent);
    }

    /// <summary>
    /// Set only by SaveCloud9OffsetAndPosition, and read by its offset handler and by
    /// UpdateNormalizedCloud9Offsets.
    /// </summary>
    [NonSerialized]
    private PointF m_oOriginalOffset;
    [NonSerialized]
    private BBPointF m_oOriginalNormalizedPosition;

    /// <summary>
    /// For an item read into a temporary document: keeps its offset and the normalized position of
    /// its Cloud9 part (a grouped free text parent or grouped polygon child), whose translator then
    /// takes the kept offset, negated.
    /// </summary>
    private void SaveCloud9OffsetAndPosition()
    {
      // Items on a normal document keep no original offset or position.
      if (!this.m_oAnnotation.Document.IsTemp)
        return;
      this.m_oOriginalOffset = this.m_oOffset;
      ITranslatable cloud9Part = null;
      if (this.m_oAnnotation is AnnotationFreeText && this.m_oAnnotation.IsGroupedParent)
        cloud9Part = (ITranslatable) this.m_oAnnotation;
      else if (this.m_oAnnotation is AnnotationPolygon && ((AnnotationPolygon) this.m_oAnnotation).IsGroupedChild)
        cloud9Part = (ITranslatable) this.m_oAnnotation;
      if (cloud9Part == null)
        return;
      // The handler reads the kept offset each time it runs, so it follows any later change to
      // that field.
      cloud9Part.Cloud9Translator.OnOffsetRequest += () => new BBPointF(-this.m_oOriginalOffset.X, -this.m_oOriginalOffset.Y);
      this.m_oOriginalNormalizedPosition = cloud9Part.GetNormalizedPosition();
    }

    /// <summary>
    /// After a Cloud9 part of the item has been moved: moves the part back by its displacement from
    /// the kept normalized position and takes that displacement into the item's offset instead, so
    /// the preview stays in place.
    /// </summary>
    public void UpdateNormalizedCloud9Offsets(Annotation pAnnotation)
    {
      // The new offset is the kept offset plus the displacement, so repeated calls do not add up.
      // With a kept offset of (10,20) and the part moved from (100,100) to (105,97), the
      // displacement is (5,-3), the part moves back by it and the offset becomes (15,17).
      ITranslatable cloud9Part = pAnnotation as ITranslatable;
      if (cloud9Part == null)
        return;
      BBPointF position = cloud9Part.GetNormalizedPosition();
      BBPointF displacement = new BBPointF(position.X - this.m_oOriginalNormalizedPosition.X, position.Y - this.m_oOriginalNormalizedPosition.Y);
      cloud9Part.RevertNormalizedPosition(displacement);
      this.m_oOffset.X = this.m_oOriginalOffset.X + displacement.X;
      this.m_oOffset.Y = this.m_oOriginalOffset.Y + displacement.Y;
    }
  }
}
