/*
 * Handles a ResetForm action: SetUnselectedFields stores a field list together with the exclude
 * bit in Flags, and Execute resets the fields chosen by that list and bit. Calculation is
 * suppressed during the reset and run once over the whole form afterwards, with update
 * notifications around it.
 */
using System.Collections.Generic;
using DradeZa.Forms;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;

namespace DradeZa.Actions;

public class ActionResetForm : ActionFormFields
{
	private const string KEY_FLAGS = "Flags";

	private const int FLAGS_EXCLUDE = 1;

	internal ActionResetForm(Document pDoc)
		: base(pDoc, "ResetForm")
	{
	}

	internal ActionResetForm(Document pDoc, PDFDictionary pDict)
		: base(pDoc, pDict)
	{
	}

	public void SetUnselectedFields(List<string> fieldNames)
	{
		if (m_bAdded)
		{
			m_oDoc.Edit(m_oDict.PDFXRefPtr);
		}
		m_oDoc.Edit(m_oDict);
		if (fieldNames == null)
		{
			fieldNames = new List<string>();
		}
		m_oDoc.GetXRefItem(m_oDict["Flags"]);
		// Flags is always overwritten with the exclude bit, so the stored list always names fields
		// to keep rather than fields to reset.
		m_oDict["Flags"] = new PDFNumberInt(1);
		PDFArray pDFArray = new PDFArray();
		foreach (string item in fieldNames)
		{
			pDFArray.Add(item);
		}
		m_oDict[KEY_FIELDS] = pDFArray;
		if (!m_bAdded)
		{
			m_oDoc.Add(m_oDict);
			m_bAdded = true;
		}
	}

	/// <summary>
	/// Collects full names of top-level fields that are not pushbuttons; an empty list results when
	/// the document has no form.
	/// </summary>
	public List<string> GetFieldNames()
	{
		List<string> list = new List<string>();
		AcroForm acroForm = m_oDoc.DocCatalog.AcroForm;
		if (acroForm == null)
		{
			return list;
		}
		foreach (AcroFormField item in acroForm)
		{
			if (!(item is AcroFormFieldButtonPushbutton) && item.Parent == null)
			{
				list.Add(item.NameFull);
			}
		}
		return list;
	}

	public bool IsExclusion()
	{
		bool result = false;
		if (m_oDoc.GetXRefItem(m_oDict["Flags"]) is PDFNumber pDFNumber)
		{
			result = (pDFNumber.ValueInt & 1) > 0;
		}
		return result;
	}

	public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
	{
		AcroForm acroForm = m_oDoc.DocCatalog.AcroForm;
		bool result;
		if (acroForm != null)
		{
			bool calculate = m_oDoc.Calculate;
			try
			{
				m_oDoc.Calculate = false;
				m_oDoc.Documents.DoFormFieldBeforeUpdate(m_oDoc, "Reset", pCalculate: false);
				bool flag = false;
				List<string> fieldNamesLimitList = GetFieldNamesLimitList();
				// The exclude bit is read only when a limit list exists; with no list every field
				// is reset regardless of Flags.
				if (fieldNamesLimitList != null && m_oDict.ContainsKey("Flags") && m_oDoc.GetXRefItem(m_oDict["Flags"]) is PDFNumber pDFNumber)
				{
					flag = (pDFNumber.ValueInt & 1) > 0;
				}
				List<string> list = new List<string>();
				foreach (AcroFormField item in acroForm)
				{
					// A null list resets all fields; without the bit only listed names reset, and
					// with it only unlisted ones, so list ["a"] with the bit resets b and c but
					// keeps a. A name seen twice is reset only once.
					if (fieldNamesLimitList == null || (!flag && fieldNamesLimitList.Contains(item.NameFull)) || (flag && !fieldNamesLimitList.Contains(item.NameFull)))
					{
						if (!list.Contains(item.NameFull))
						{
							item.ResetData();
							list.Add(item.NameFull);
						}
					}
				}
				result = true;
			}
			finally
			{
				// Runs even if a reset throws: the previous Calculate setting is restored, the
				// whole form is recalculated, and the update notification is raised.
				m_oDoc.Calculate = calculate;
				acroForm.ProcessCalculate(null);
				m_oDoc.Documents.DoFormFieldUpdate(m_oDoc);
			}
		}
		else
		{
			result = false;
		}
		return result;
	}
}
