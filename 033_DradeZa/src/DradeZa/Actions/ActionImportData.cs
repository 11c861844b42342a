/*
 * Imports form data from an FDF file named by the F file specification. The path is resolved once
 * at construction, and Execute returns false when that file does not exist, otherwise the result
 * of the import.
 */
using System.IO;
using Mirilix.JavaScript;
using DradeZa.FDF;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Actions
{
    public class ActionImportData : AAction
    {
        string m_sTargetPath;

        internal ActionImportData(Document pDoc, PDFDictionary pDict) : base(pDoc, pDict)
        {
            var oTarget = new PDFFileSpec(pDoc, pDict["F"]);
            m_sTargetPath = oTarget.Value;
        }

        public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            if (File.Exists(m_sTargetPath))
            {
                var oFDF = new FDFDocument(m_oDoc, m_sTargetPath);
                return oFDF.Import();
            }
            return false;
        }
    }
}
