/*
 * Runs a hide action: it collects target annotations from the T entry and sets each one's hidden
 * flag from the H entry. T can be an indirect reference to an annotation, a string naming a form
 * field, or an array mixing both. Pointers are found by scanning the pages, and field names are
 * turned into the widgets of the field and all its descendants. Each is edited only when its flag
 * differs.
 */
#region Namespaces
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
#endregion

namespace DradeZa.Actions
{
  /// <summary>
  /// Hide action which sets the hidden flag of the targeted annotations and form field widgets.
  /// </summary>
  public class ActionHide : AAction
  {
    //------------------------------------------------------------------------
    #region Constants

    private const string KEY_T = "T";
    private const string KEY_H = "H";

    #endregion

    //------------------------------------------------------------------------
    #region Public Methods

    internal ActionHide(Document pDoc, PDFDictionary pDict) : base(pDoc, pDict) { }

    #endregion

    //------------------------------------------------------------------------
    #region Overridden Methods

    /// <summary>
    /// Based on the specifications for the ActionHide a hide or not-hide is performed.
    /// </summary>
    /// <param name="pEvent"></param>
    /// <param name="pIsOpenAction"></param>
    /// <returns>Always true.</returns>
    public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
    {
      PDFBool pBool = m_oDoc.GetXRefItem(m_oDict[KEY_H]) as PDFBool;
      // When H is missing or not a boolean, the value is true, so the targets get their hidden
      // flag set.
      bool bShow = pBool != null ? pBool.Value : true;

      // T is read directly, not through GetXRefItem, so an indirect reference here is taken as a
      // single annotation pointer.
      PDFObject pObj = m_oDict[KEY_T];
      System.Collections.Generic.List<Annotation> annots = new System.Collections.Generic.List<Annotation>();
      if (pObj is PDFXRefPtr)
      {
        LoadAnnotFromPointer(annots, pObj as PDFXRefPtr);
      }
      else if (pObj is PDFString)
      {
        LoadAnnotFromString(annots, pObj as PDFString);
      }
      else if (pObj is PDFArray)
      {
        // Array entries that are neither pointers nor strings are skipped without error.
        foreach (PDFObject obj in pObj as PDFArray)
        {
          if (obj is PDFXRefPtr)
          {
            LoadAnnotFromPointer(annots, obj as PDFXRefPtr);
          }
          else if(obj is PDFString)
          {
            LoadAnnotFromString(annots, obj as PDFString);
          }
        }
      }

      if (annots.Count > 0)
      {
        foreach (Annotation a in annots)
        {
          // If a field is listed twice, its widget is collected twice, but the second pass finds
          // the flag already matching and skips it.
          if (a.HiddenFlag != bShow)
          {
            // Edit comes before the change and Rebuild after it.
            a.Edit();
            a.HiddenFlag = bShow;
            a.Rebuild();
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Searches the pages in the doc catalog for the pointer and adds if found
    /// </summary>
    /// <param name="pAnnots"></param>
    /// <param name="pPointer"></param>
    private void LoadAnnotFromPointer(System.Collections.Generic.List<Annotation> pAnnots, PDFXRefPtr pPointer)
    {
      Annotation annot = null;
      // Pages are loaded one at a time, and the scan stops at the first match, so later pages are
      // not loaded and an unmatched pointer adds nothing.
      foreach (Page p in m_oDoc.DocCatalog.Pages)
      {
        p.Annotations.Load(false, true);
        annot = p.Annotations.Find(pPointer);
        //found
        if (annot != null)
        {
          pAnnots.Add(annot);
          return;
        }
      }
    }
    private void LoadAnnotFromString(System.Collections.Generic.List<Annotation> pAnnots, PDFString pString)
    {
      // Needs to be from form fields
      AcroForm oForm = m_oDoc.DocCatalog.AcroForm;
      if (oForm != null)
      {
        PDFTextString ts = new PDFTextString(pString);
        // The string is decoded as a PDF text string and used as the field name; a missing form or
        // field adds nothing.
        AcroFormField oField = oForm[ts.Value];
        if (oField != null)
          LoadAnnotFromField(pAnnots, oField);
      }
    }
    private void LoadAnnotFromField(System.Collections.Generic.List<Annotation> pAnnots, AcroFormField pField)
    {
      Annotation oWidget = pField.Widget;
      if (oWidget != null)
        pAnnots.Add(oWidget);

      // Recursion collects the widget of every descendant field, so naming a parent field hides
      // all of its child widgets.
      foreach (AcroFormField oKid in pField.Kids)
        LoadAnnotFromField(pAnnots, oKid);
    }
    #endregion
  }
}
