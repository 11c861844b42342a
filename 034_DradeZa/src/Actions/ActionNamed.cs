/*
 * Represents a Named action, mapping its N name to ActionNamedEnu; any name outside the listed set
 * maps to Unsupported. DoSendMail saves the document to a temporary PDF and passes it to the
 * document collection's e-mail submission.
 */
using System.IO;
using Mirilix.Core.Utilities.IO;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;

namespace DradeZa.Actions;

public class ActionNamed : AAction
{
	public enum ActionNamedEnu
	{
		NextPage,
		PrevPage,
		FirstPage,
		LastPage,
		Print,
		SaveAs,
		GoBack,
		SendMail,
		DeletePages,
		GoToPage,
		Unsupported
	}

	private const string NEXT_PAGE = "NextPage";

	private const string PREV_PAGE = "PrevPage";

	private const string FIRST_PAGE = "FirstPage";

	private const string LAST_PAGE = "LastPage";

	private const string PRINT = "Print";

	private const string SAVEAS = "SaveAs";

	private const string GO_BACK = "GoBack";

	private const string SEND_MAIL = "AcroSendMail:SendMail";

	private const string DELETE_PAGES = "DeletePages";

	private const string GOTO_PAGE = "GoToPage";

	private const string KEY_N = "N";

	public ActionNamedEnu Name
	{
		get
		{
			// N is read as a PDFName; the mail entry carries the AcroSendMail: prefix, so a bare
			// SendMail maps to Unsupported.
			switch ((m_oDict["N"] as PDFName).Value)
			{
			case "NextPage":
				return ActionNamedEnu.NextPage;
			case "PrevPage":
				return ActionNamedEnu.PrevPage;
			case "FirstPage":
				return ActionNamedEnu.FirstPage;
			case "LastPage":
				return ActionNamedEnu.LastPage;
			case "Print":
				return ActionNamedEnu.Print;
			case "SaveAs":
				return ActionNamedEnu.SaveAs;
			case "GoBack":
				return ActionNamedEnu.GoBack;
			case "AcroSendMail:SendMail":
				return ActionNamedEnu.SendMail;
			case "DeletePages":
				return ActionNamedEnu.DeletePages;
			case "GoToPage":
				return ActionNamedEnu.GoToPage;
			default:
				return ActionNamedEnu.Unsupported;
			}
		}
	}

	internal ActionNamed(Document pDoc, PDFDictionary pDict)
		: base(pDoc, pDict)
	{
	}

	internal ActionNamed(Document pDoc)
		: base(pDoc, "Named")
	{
	}

	public void DoSendMail()
	{
		// The temporary file is derived from the document file name with a .pdf extension; mail is
		// sent only if saving succeeds, and the attachment is named after the original file.
		string tempFile = AFileSource.GetTempFile(m_oDoc.FileName, ".pdf");
		if (m_oDoc.SaveAsTempFile(tempFile, Document.SaveTypeEnum.Publish))
		{
			m_oDoc.Documents.DoSubmitEmailPost(null, null, null, Path.GetFileName(m_oDoc.FileName), "", tempFile);
		}
	}
}
