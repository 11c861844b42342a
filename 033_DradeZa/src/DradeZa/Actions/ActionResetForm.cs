/*
 * Resets interactive form fields to their default data, either all fields or only those a field
 * list selects. The action dictionary's Fields entry holds the names, and bit 1 of its Flags entry
 * says whether they are the fields to reset or the fields to skip. SetUnselectedFields writes such
 * an exclusion list, while IsExclusion and GetFieldNames let callers inspect the flag and the
 * candidate names. Execute walks every field and resets each selected full name once. It brackets
 * the work with begin and end reset notifications and turns off calculation while it runs.
 */
namespace DradeZa.Actions;

using System.Collections.Generic;
using DradeZa.PDFTypes;
using DradeZa.Forms;
using Mirilix.JavaScript;

public class ActionResetForm : ActionFormFields
{
    internal ActionResetForm(Document pDoc) : base(pDoc, "ResetForm")
    {
    }

    internal ActionResetForm(Document pDoc, PDFDictionary pDict) : base(pDoc, pDict)
    {
    }

    public void SetUnselectedFields(List<string> fieldNames)
    {
        // The dictionary is taken out of the document before it is edited and added back
        // afterwards.
        if (m_bAdded)
        {
            m_oDoc.RemovePDFObject(m_oActionDictionary.Dereference());
            m_bAdded = false;
        }
        m_oDoc.RemovePDFObject(m_oActionDictionary);

        // A null list becomes an empty exclusion list, which excludes nothing, so every field gets
        // reset.
        if (fieldNames == null) fieldNames = new List<string>();

        m_oDoc.pvoGetPDFObject(m_oActionDictionary["Flags"]);
        m_oActionDictionary["Flags"] = new PDFNumber(1);   // Flag 1 means that this is an exclusion list
        var pArr = new PDFArray();
        foreach (string name in fieldNames) pArr.Add(name);
        m_oActionDictionary[KEY_FIELDS] = pArr;

        if (!m_bAdded)
        {
            m_oDoc.AddPDFObject((PDFObject)m_oActionDictionary);
            m_bAdded = true;
        }
    }

    public List<string> GetFieldNames()
    {
        var l = new List<string>();
        var pForm = m_oDoc.DocCatalog.AcroForm;
        if (pForm == null)
        {
            return l;
        }
        foreach (AcroFormField f in pForm)
        {
            // Only top-level fields other than push buttons are listed, by full name.
            if (f is AcroFormFieldButtonPushbutton) continue;
            if (f.Parent != null) continue;
            l.Add(f.NameFull);
        }
        return l;
    }

    public bool IsExclusion()
    {
        bool isExclusionList = false;
        var pNum = m_oDoc.pvoGetPDFObject(m_oActionDictionary["Flags"]) as PDFNumber;
        if (pNum != null)
        {
            // Bit 1 is tested alone, so a Flags value of 3 also counts as exclusion.
            isExclusionList = (pNum.ValueInt & 1) > 0;
        }
        return isExclusionList;
    }

    public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
    {
        AcroForm pForm = m_oDoc.DocCatalog.AcroForm;

        if (pForm != null)
        {
            bool calculate = m_oDoc.Calculate;
            try
            {
                m_oDoc.Calculate = false;
                m_oDoc.Documents.OnBeginWillReset(m_oDoc, "Reset", false);

                bool flagExclude = false;
                List<string> objList = GetFieldNamesLimitList();
                // Without a field list the Flags entry is ignored and every field is reset.
                if (objList != null && m_oActionDictionary.ContainsKey("Flags"))
                {
                    var pNum = m_oDoc.pvoGetPDFObject(m_oActionDictionary["Flags"]) as PDFNumber;
                    if (pNum != null)
                    {
                        flagExclude = (pNum.ValueInt & 1) > 0;  // Value = 1 means that this is an exclusion list
                    }
                }

                List<string> lNamesHandled = new List<string>();

                foreach (AcroFormField field in pForm)
                {
                    // With Flags 1 and Fields ["a"], every field except "a" is reset; with Flags
                    // 0, only "a" is reset.
                    if (objList == null ||
                        (!flagExclude && objList.Contains(field.NameFull)) ||
                        ( flagExclude && !objList.Contains(field.NameFull)))
                    {
                        // Fields that share a full name are reset only once.
                        if (!lNamesHandled.Contains(field.NameFull))
                        {
                            field.ResetData();
                            lNamesHandled.Add(field.NameFull);
                        }
                    }
                }

                return true;
            }
            finally
            {
                // The finally block runs even if a reset throws, so the saved Calculate setting is
                // restored and the end notification is sent.
                m_oDoc.Calculate = calculate;
                pForm.SendAllChangesToField((AcroFormField)null);
                m_oDoc.Documents.OnEndWillReset(m_oDoc);
            }
        }
        // Without an interactive form, nothing is reset and the action reports failure.
        return false;
    }
}
