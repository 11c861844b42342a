/*
 * Sets the hidden flag on a set of annotations when the hide action runs. Execute reads the target
 * entry T (a reference, a field name, or an array of these) and passes each target to an
 * overloaded helper that collects matching annotations into one shared list. References are found
 * by scanning pages. Names are resolved through the interactive form to a field, whose widget and
 * all descendant widgets are gathered. The collected annotations are then updated in one pass.
 */
namespace DradeZa.Actions;
using System.Collections.Generic;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Forms;
using Mirilix.JavaScript;

public class ActionHide : AAction
{
    internal ActionHide(Document pDoc, PDFDictionary pDict) : base(pDoc, pDict) { }

    public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
    {
        // Get hide flag.  
        PDFBool visible = m_oDoc.pvoGetPDFObject(m_oActionDictionary["H"]) as PDFBool;
        // A missing or non-boolean H entry counts as true, and that value is what the hidden flag
        // is set to.
        bool bVisible = visible != null ? visible.Value : true;
        var pObj = m_oActionDictionary["T"];
        List<Annotation> lAnnotListToHide = new List<Annotation>();
        // A T value of any other type leaves the list empty, so nothing changes.
        if (pObj is PDFXRefPtr)
        {
            GetAssociatedAnnotHelper(lAnnotListToHide, pObj as PDFXRefPtr);
        }
        else if (pObj is PDFString)
        {
            GetAssociatedAnnotHelper(lAnnotListToHide, pObj as PDFString);
        }
        else if (pObj is PDFArray)
        {
            var pArray = pObj as PDFArray;
            foreach (PDFObject p in pArray)
            {
                if (p is PDFXRefPtr)
                {
                    GetAssociatedAnnotHelper(lAnnotListToHide, p as PDFXRefPtr);
                }
                else if (p is PDFString)
                {
                    GetAssociatedAnnotHelper(lAnnotListToHide, p as PDFString);
                }
            }
        }

        if (lAnnotListToHide.Count > 0)
        {
            foreach (var a in lAnnotListToHide)
            {
                // Only annotations whose flag differs are touched, so unchanged ones are not
                // rebuilt; Edit comes before the change and Rebuild after it.
                if (a.HiddenFlag != bVisible)
                {
                    a.Edit();
                    a.HiddenFlag = bVisible;
                    a.Rebuild();
                }
            }
        }
        // Reports success even when no target was found.
        return true;
    }

    private void GetAssociatedAnnotHelper(List<Annotation> lAnnotList, PDFXRefPtr oImplicitAnnotReference)
    {
        Annotation foundAnnot = null;
        // Pages are searched in order, and the search stops at the first page holding the
        // reference, so at most one annotation is added.
        foreach (Page p in m_oDoc.DocCatalog.Pages)
        {
            p.LoadAnnotations(false);
            foundAnnot = p.FindAnnotation(oImplicitAnnotReference);
            if (foundAnnot != null)
            {
                lAnnotList.Add(foundAnnot);
                return;
            }
        }
    }

    private void GetAssociatedAnnotHelper(List<Annotation> lAnnotList, PDFString sName)
    {
        var acroForm = m_oDoc.DocCatalog.AcroForm;
        if (acroForm != null)
        {
            // The raw string is converted to text first so it can be compared with the form's
            // field names.
            PDFTextString oTextString = new PDFTextString(sName);
            var formField = acroForm.GetFormField(oTextString.Value);
            if (formField != null)
            {
                GetAssociatedAnnotHelper(lAnnotList, formField);
            }
        }
    }

    /// <summary>
    /// Recurses through the field tree depth-first, adding the widget of a field before those of
    /// its kids.
    /// </summary>
    private void GetAssociatedAnnotHelper(List<Annotation> lAnnotList, AcroFormField formField)
    {
        Annotation formAnnot = formField.Widget;
        if (formAnnot != null)
        {
            lAnnotList.Add(formAnnot);
        }
        foreach (AcroFormField kid in formField.Kids)
        {
            GetAssociatedAnnotHelper(lAnnotList, kid);
        }
    }
}
