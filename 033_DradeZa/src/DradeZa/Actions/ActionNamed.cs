/*
 * Wraps a PDF Named action dictionary: the Name property reads its N entry as a PDF name and maps
 * the recognised action names onto ActionNamedEnu, and DoSendMail mails a saved copy of the owning
 * document.
 */
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.JavaScript;
using DradeZa.Util;
using DradeZa;
using System.IO;

namespace DradeZa.Actions
{
    public class ActionNamed : AAction
    {
        #region Constructors

        internal ActionNamed(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
        {
        }

        internal ActionNamed(Document pDoc)
            : base(pDoc, "Named")
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Unsupported is the fallback for any N value the Name switch does not match, so callers
        /// can branch on the enum without handling raw strings.
        /// </summary>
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

        public ActionNamedEnu Name
        {
            get
            {
                PDFName oName = m_oPDFDictionary[PDFKey.N] as PDFName;
                // Matching is exact and case-sensitive; for example a value of nextpage falls to
                // the default branch and yields Unsupported.
                switch (oName.Value)
                {
                    case @"NextPage":
                        return ActionNamedEnu.NextPage;
                    case @"PrevPage":
                        return ActionNamedEnu.PrevPage;
                    case @"FirstPage":
                        return ActionNamedEnu.FirstPage;
                    case @"LastPage":
                        return ActionNamedEnu.LastPage;
                    case @"Print":
                        return ActionNamedEnu.Print;
                    case @"SaveAs":
                        return ActionNamedEnu.SaveAs;
                    case @"GoBack":
                        return ActionNamedEnu.GoBack;
                    // The mail action is recognised only under its prefixed name, so a bare
                    // SendMail value maps to Unsupported.
                    case @"AcroSendMail:SendMail":
                        return ActionNamedEnu.SendMail;
                    case @"DeletePages":
                        return ActionNamedEnu.DeletePages;
                    case @"GoToPage":
                        return ActionNamedEnu.GoToPage;
                    default:
                        return ActionNamedEnu.Unsupported;
                }
            }
        }

        #endregion

        #region Methods

        public void DoSendMail()
        {
            // Otherwise, can't send the modified version
            string sTempFile = PDFUtil.GetTempFile(m_oDoc.FileName);
            // Mail is sent only when saving the temporary copy succeeds; on failure the method
            // returns without notice. The attachment is named after the document's own file name,
            // not the temporary one.
            if (m_oDoc.SaveAsTempFile(sTempFile, Document.SaveTypeEnum.Publish))
            {
                m_oDoc.Documents.SendMail(null, System.IO.Path.GetFileName(m_oDoc.FileName), "", sTempFile);
            }
        }
        #endregion
    }
}
