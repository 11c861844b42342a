/*
 * Runs an import-data action: it reads the file spec in F when the action is built and imports
 * that FDF file into this document when the action runs.
 */
#region Namespaces
using System.IO;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Dependencies;
using DradeZa.FDF;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
#endregion

namespace DradeZa.Actions
{
  public class ActionImportData : AAction
  {
    //------------------------------------------------------------------------
    #region Constants

    private const string KEY_F = "F";
    #endregion

    //------------------------------------------------------------------------
    #region Private Vars

    private IFileSource m_oFileSource;

    #endregion

    //------------------------------------------------------------------------
    #region Public Methods

    internal ActionImportData(Document pDoc, PDFDictionary pDict) : base(pDoc, pDict) 
    {
      // The file spec is resolved once, here, so later changes to the F entry do not affect this
      // action.
      PDFFileSpec pSpec = new PDFFileSpec(new WinMIMETypeResolver(), pDoc, pDict[KEY_F]);
      m_oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pSpec.Value, false);
    }

    #endregion

    //------------------------------------------------------------------------
    #region Overridden Methods

    public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
    {
      // The file's existence is checked at run time; a missing file returns false without trying
      // the import.
      if (m_oFileSource.FileExists())
      {
        FDFDocument oFDF = new FDFDocument(m_oDoc, m_oFileSource.FilePath);
        // The result of the FDF import becomes the action's result.
        return oFDF.Import();
      }
      return false;
    }

    #endregion
  }
}
