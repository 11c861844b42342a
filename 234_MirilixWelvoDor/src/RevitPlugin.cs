/*
 * Connects a Revit application to the PDF publishing base plugin. Initialize stores the
 * UIApplication and subscribes to document close and save events; the save handlers keep a ".bvl"
 * sidecar file next to the model path, and the closing handler drops the cached wrapper for that
 * document. ConvertToPDF runs one conversion: it checks the license, raises the printer DPI,
 * resolves the views or sheets to plot, picks an output name, then runs DoProcessPlotSheets on a
 * progress dialog's worker, which calls PlotSheets to fill the PubDoc before SaveAs writes the
 * file. The worker reads PubDoc, job options, XML writer and output file from fields that
 * ConvertToPDF sets first, so PlotSheets depends on that order. GetActiveDoc keeps one
 * RevitNativeDoc per path or title, and the dialogs and sheet lookups reuse it.
 */
using System;

#pragma warning disable 1591

namespace Mirilix.WelvoDor
{
  using System.Collections;
  using System.Collections.Generic;
  using System.IO;
  using System.Windows.Forms;
  using System.Xml;

  using Autodesk.Revit;
  using Autodesk.Revit.Attributes;
  using Autodesk.Revit.DB;
  using Autodesk.Revit.DB.Events;
  using Autodesk.Revit.UI;
  using Autodesk.Revit.UI.Events;

  using SelviDex;
  using Mirilix.Windows.Utilities;
  using Mirilix.Windows.Utilities.UI;
  using Mirilix.Brewery;
  using Brand = Mirilix.Windows.Utilities.Brand.BrandManager;
  using View = Autodesk.Revit.DB.View;
  using Units = SelviDex.Units;

  /// <summary>
  /// Revit-specific plugin. Members used but not declared here, such as m_oNativeApp,
  /// m_oNativeDocs, m_oGlobalConversionSettings, Hwnd and GetDocByName, are inherited from APlugin.
  /// </summary>
  public class RevitPlugin : APlugin
  {
    private const string CLASS_NAME = "WelvoDor.RevitPlugin.";
    /// <summary>
    /// Registry path under HKEY_LOCAL_MACHINE from which GetHelpFile reads the HelpFile value.
    /// </summary>
    public const string APP_REG_KEY = @"Software\Mirilix Software\2018\Pushbutton PDF\Revit";

    /// <summary>
    /// Set only by Initialize when it gets a non-null host. ConvertToPDF, GetActiveDoc,
    /// GetSheetsToPlot and CloseActiveDoc dereference it, so they assume Initialize already ran.
    /// </summary>
    private UIApplication m_oRevitApp = null;
    /// <summary>
    /// SetPrintQuality(true) saves the printer DPI here and SetPrintQuality(false) restores it. The
    /// 600 is used only if a restore happens before any save.
    /// </summary>
    private int m_origDPI = 600;

    public UIApplication RevitApp
    {
      get
      {
        return m_oRevitApp;
      }
    }

    /// <summary>
    /// ConvertToPDF writes this per-conversion state on the UI thread, and PlotSheets reads it on
    /// the progress worker. The fields keep the last conversion's values afterwards.
    /// </summary>
    private PubDoc m_oPubDoc = null;
    private System.Xml.XmlTextWriter m_oXmlWriter = null;
    private JobOpts m_oJobOpts = null;
    private string m_sOutputFile = null;
    /// <summary>
    /// Active view captured when a conversion starts. GetSheetsToPlot falls back to it when the
    /// document reports no active view.
    /// </summary>
    private Autodesk.Revit.DB.View m_ActiveView = null;
    /// <summary>
    /// Names of views that could not be found during plotting, collected through AddNotFoundView
    /// and shown as a warning after a successful save. ConvertToPDF replaces it with an empty list
    /// on each run.
    /// </summary>
    private List<string> m_ViewsNotFound = null;

    /// <summary>
    /// Opens the plugin log first, with the Revit version, this DLL's Version() and the serial
    /// number for the product codes, so every later call can log.
    /// </summary>
    public RevitPlugin( int[] pProductCodes )
      : base( pProductCodes )
    {
      // Initialize log file
      PushbuttonPub.log.Open( "WelvoDorPlugin.log", "Revit v" + PushbuttonPub.GetVersion() + " dll:" + Version(), PushbuttonPub.GetSerialNumber( ProductCodes ) );

      // Explicit resets. These fields already start as null from their initializers.
      m_oPubDoc = null;
      m_oXmlWriter = null;
      m_oJobOpts = null;
      m_sOutputFile = null;
      m_ActiveView = null;
    }

    /// <summary>
    /// Only records the call in the log and reports success. Nothing is set up without a Revit
    /// application.
    /// </summary>
    public override bool InitializeNoApp()
    {
      bool retVal = true;

      try
      {
        PushbuttonPub.log.Begin( "WelvoDor.RevitPlugin.InitializeNoApp()" );
      }
      finally
      {
        PushbuttonPub.log.End( retVal.ToString() );
      }

      return true;
    }

    /// <summary>
    /// Revit output is built from views and sheets, so no layout list is offered and callers get
    /// null.
    /// </summary>
    public override string[] GetPlotLayoutList( ANativeDoc pNativeDoc )
    {
      return null;
    }

    /// <summary>
    /// Creates the list on first use, so this works even before a conversion has created it.
    /// Duplicates are kept, so a view reported twice appears twice in the warning.
    /// </summary>
    public void AddNotFoundView( string viewName )
    {
      if (null == m_ViewsNotFound)
      {
        m_ViewsNotFound = new List<string>();
      }
      m_ViewsNotFound.Add( viewName );
    }

    /// <summary>
    /// Subscribed but does nothing. Cache cleanup happens in DocumentClosing, while the Document is
    /// still available.
    /// </summary>
    private void DocumentClosed( Object obj, DocumentClosedEventArgs ev )
    {
    }

    private void DocumentClosing( Object obj, DocumentClosingEventArgs ev )
    {
      // Forgets the cached native doc so a document reopened later under the same path, or title
      // when unsaved, gets a fresh wrapper from GetActiveDoc.
      RevitNativeDoc doc = GetDocByName( RevitNativeDoc.GetTheDocName( ev.Document ), false ) as RevitNativeDoc;
      // A document that GetActiveDoc never wrapped is not in the cache, so nothing is removed.
      if (null != doc)
      {
        m_oNativeDocs.Remove( doc );
      }
    }

    /// <summary>
    /// Moves a markup sidecar from its temporary location to sit beside the saved model, so markup
    /// made before the file had a path follows it. An existing "&lt;path&gt;.bvl" wins: the handler
    /// returns early and leaves the temp file in place. Example: saving C:\p\a.rvt when there is no
    /// C:\p\a.rvt.bvl but a temp "&lt;GetTempXMLFileName(title)&gt;.bvl" exists moves that file to
    /// C:\p\a.rvt.bvl.
    /// </summary>
    private void DocumentSaved( Object obj, DocumentSavedEventArgs ev )
    {
      string orig = ev.Document.PathName;
      orig += ".bvl";

      if (File.Exists( orig ))
      {
        return;
      }

      // Treats the active document as the one just saved, and its wrapper supplies the temp name
      // for the title.
      RevitNativeDoc doc = (RevitNativeDoc)GetActiveDoc();
      string mytemp = doc.GetTempXMLFileName( ev.Document.Title );
      mytemp += ".bvl";
      if (File.Exists( mytemp ))
      {
        if (File.Exists( orig ))
        {
          File.Delete( orig );
        }
        File.Move( mytemp, orig );
      }
    }

    /// <summary>
    /// Copies the sidecar when a model is saved under a new path, so the old and new model files
    /// each keep their markup. No copy is needed when the path is unchanged or the source had no
    /// path; DocumentSavingAs handles the no-path case before the save.
    /// </summary>
    private void DocumentSavedAs( Object obj, DocumentSavedAsEventArgs ev )
    {
      if (ev.OriginalPath == ev.Document.PathName)
        return;

      if (ev.OriginalPath == string.Empty)
        return;

      string origSavedNameExt = ev.OriginalPath + ".bvl";
      string newSavedNameExt = ev.Document.PathName + ".bvl";
      if (File.Exists( origSavedNameExt ))
      {
        // Any existing "<new path>.bvl" is overwritten with the original markup.
        File.Copy( origSavedNameExt, newSavedNameExt, true );
      }
    }

    /// <summary>
    /// Runs before a document that has no path yet is saved. The temp sidecar is moved to the
    /// target path plus ".bvl", replacing any file already there. Documents that already have a
    /// path are left to DocumentSavedAs.
    /// </summary>
    private void DocumentSavingAs( Object obj, DocumentSavingAsEventArgs ev )
    {
      if (ev.Document.PathName == string.Empty)
      {
        // New File
        RevitNativeDoc doc = (RevitNativeDoc)GetActiveDoc();
        string tempName = doc.GetTempXMLFileName( ev.Document.Title );
        tempName += ".bvl";
        // No markup exists for the unsaved document, so there is nothing to move and any sidecar
        // already at the target is kept.
        if (!File.Exists( tempName ))
          return;
        string newSavedNameExt = ev.PathName + ".bvl";
        if (File.Exists( newSavedNameExt ))
        {
          File.Delete( newSavedNameExt );
        }
        if (File.Exists( tempName ))
        {
          File.Move( tempName, newSavedNameExt );
        }
      }
    }

    /// <summary>
    /// The host object must be a UIApplication, or the cast throws. A null host leaves everything
    /// unset, and the method still returns true.
    /// </summary>
    public override bool Initialize( object pNativeApp )
    {
      bool retVal = true;

      try
      {
        PushbuttonPub.log.Begin( "WelvoDor.RevitPlugin.Initialize()" );

        if (null != pNativeApp)
        {
          m_oNativeApp = pNativeApp;
          m_oRevitApp = (UIApplication)pNativeApp;

          // A fresh settings object on each call. Later reads of WhatToPlot, PromptForFileName,
          // the DPI values and the folder options go through it.
          m_oGlobalConversionSettings = new RevitConversionSettings();

          // Each call to Initialize adds these handlers again. Nothing in this class unsubscribes
          // them.
          m_oRevitApp.Application.DocumentClosed += new
            EventHandler<DocumentClosedEventArgs>( DocumentClosed );

          m_oRevitApp.Application.DocumentClosing += new
            EventHandler<DocumentClosingEventArgs>( DocumentClosing );

          m_oRevitApp.Application.DocumentSaved += new
            EventHandler<DocumentSavedEventArgs>( DocumentSaved );

          m_oRevitApp.Application.DocumentSavingAs += new
            EventHandler<DocumentSavingAsEventArgs>( DocumentSavingAs );

          m_oRevitApp.Application.DocumentSavedAs += new
            EventHandler<DocumentSavedAsEventArgs>( DocumentSavedAs );

          // Update our revit version number for correct resources
          string revitVer = m_oRevitApp.Application.VersionNumber;
          // VersionNumber is a year string such as "2019", which parses directly. Anything
          // unparsable falls back to 2014, so resource selection still has a value.
          try
          {
            AConversionSettings.RevitVersionNumber = int.Parse( revitVer );
          }
          catch
          {
            AConversionSettings.RevitVersionNumber = 2014;
          }
        }
      }
      finally
      {
        PushbuttonPub.log.End( retVal.ToString() );
      }

      return true;
    }

    protected void _OnDocumentOpening( Document doc )
    {
    }

    protected void _OnDocumentOpened( Document doc )
    {
    }

    public override bool VisibleGetPoint
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Interactive entry point. It passes no XML writer, output path or file name, so
    /// GeneratePDFFileName picks the name, and the PromptForFileName setting decides whether the
    /// save-as dialog appears.
    /// </summary>
    public override bool ConvertToPDF( IntPtr pHwnd )
    {
      bool bPromptForFileName = m_oGlobalConversionSettings.GetBool( "PromptForFileName" );
      return ConvertToPDF( pHwnd, null, null, null, bPromptForFileName );
    }

    /// <summary>
    /// Runs one full conversion. It returns true only when a PDF was saved, or when the
    /// one-PDF-per-page dialog closes without cancel. Every exit, including early returns and
    /// exceptions, passes through the finally block, which restores the printer DPI and releases
    /// the license. That is why SetPrintQuality(true) is the first step inside the try.
    /// </summary>
    public override bool ConvertToPDF( IntPtr pHwnd,
      XmlTextWriter pXw, string pOutputPath, string pOutputFilename, bool pPromtFileName )
    {
      bool retVal = false;

      try
      {
        SetPrintQuality( true );

        PushbuttonPub.log.Log( string.Empty, string.Empty );
        PushbuttonPub.log.Begin( "WelvoDor.RevitPlugin.ConvertToPDF" );
        // Verify license
        if (PushbuttonPub.ShowRegister( pHwnd, ProductCodes, false,
            Brand.SubProductRevitPlugin + "-" + m_oRevitApp.Application.VersionName ))
        {
          // Reached only when ShowRegister returns true. Otherwise the whole body is skipped,
          // retVal stays false, and only the finally block runs.
          PushbuttonPub.log.Log( null, "------------------------------" );
          PushbuttonPub.log.Log( null, "-- Begin PDF Creation       --" );
          PushbuttonPub.log.Log( null, "------------------------------" );
          // Stored for the message boxes shown later, including the one in the catch block.
          Hwnd = pHwnd;

          // If GetActiveDoc returns null, the next line throws and the catch block reports it as
          // an unknown error.
          RevitNativeDoc doc = (RevitNativeDoc)GetActiveDoc();
          Document revitDoc = doc.RevitDoc;

          string revitFileName = doc.FullName;
          if (string.Empty == revitFileName)
          {
            PushbuttonPub.log.Err( null, "Invalid file name!", null );
            // The file name is empty or the user canceled the file dialog box
            return false;
          }

          string[] sheetNames = null; // Sheets in the document to open

          // ScopeBox mode plots a view set chosen by the user. Every other mode resolves its list
          // through GetSheetsToPlot.
          int whatToPlot = m_oGlobalConversionSettings.GetInt( "WhatToPlot" );
          if (whatToPlot == ((int)WhatToPlot.ScopeBox))
          {
            // An existing custom selection is reused without showing the dialog. The dialog
            // appears only when there is none.
            if (null != doc.ViewNamesToPlotCustom &&
              doc.ViewNamesToPlotCustom.Length > 0)
            {
              doc.ViewsToPlot = doc.ViewsToPlotCustom;
              doc.ViewNamesToPlot = doc.ViewNamesToPlotCustom;
            }
            else
            {
              SelectViewsDialog dlg = new SelectViewsDialog(
                doc.SelectedViewTypes, doc );
              dlg.RevitNativeDoc = doc;
              dlg.SelectedViewNames = doc.ViewNamesToPlotCustom;
              dlg.GenerateTree();
              System.Windows.Forms.DialogResult result = dlg.ShowDialog();
              if (result == System.Windows.Forms.DialogResult.Cancel)
              {
                PushbuttonPub.log.Err( null, "Operation canceled by user!", null );
                return false;
              }
              // The selected types are kept on the wrapper, so the dialog opens with them next
              // time.
              doc.SelectedViewTypes = dlg.SelectedViewTypes;
              ArrayList selectedViewNames = null;
              // GetSelectedViews fills selectedViewNames through the ref argument, and the next
              // lines convert it to the string array stored on the wrapper.
              List<View> selectedViews = dlg.GetSelectedViews( ref selectedViewNames );

              doc.ViewsToPlot = selectedViews;
              doc.ViewNamesToPlot = (string[])selectedViewNames.ToArray( typeof( string ) );
            }

            // Both branches can still end with no views, for example when the user presses OK with
            // nothing checked. That case stops with a message.
            if (null == doc.ViewsToPlot || doc.ViewsToPlot.Count == 0)
            {
              string msg = Properties.Resources.MSG_ERR_NO_VIEWS_SHEETS_SELECTED;
              PushbuttonPub.log.Err( null, msg, null );
              PushbuttonPub.MsgBox( Hwnd, Properties.Resources.MSG_ERR_NO_VIEWS_SHEETS_SELECTED );
              return false;
            }
          }
          else
          {
            // reset all selected views
            doc.ResetViewsToPlot();

            // In modes other than AllViews and ActiveView, GetSheetsToPlot returns
            // doc.ViewNamesToPlot unchanged whenever it is non-null. The reset just before this
            // line is what lets it build a fresh list.
            sheetNames = GetSheetsToPlot();

            if (null == sheetNames || sheetNames.Length == 0)
            {
              string msg = Properties.Resources.MSG_ERR_NO_SHEETS_AVAILABLE;
              PushbuttonPub.log.Err( null, msg, null );
              PushbuttonPub.MsgBox( Hwnd, Properties.Resources.MSG_ERR_NO_SHEETS_AVAILABLE );
              return false;
            }
          }

          // A new list on each run, so warnings from an earlier conversion are not shown again.
          m_ViewsNotFound = new List<string>();

          // Create a PubDoc object
          PubDoc pubDoc = new PubDoc();
          m_oPubDoc = pubDoc;

          // PlotSheets passes m_oJobOpts.Copy() onward, not the stored object itself.
          JobOpts jobOpts = m_oGlobalConversionSettings.GetJobOptsCopy();
          m_oJobOpts = jobOpts;
          m_oXmlWriter = pXw;

          // Captured here on the UI thread for the fallback in GetSheetsToPlot, which runs again
          // on the worker.
          m_ActiveView = revitDoc.ActiveView;

          bool onePDFPerPage = m_oGlobalConversionSettings.GetBool( "OnePDFPerPage" );

          string outputFile = GeneratePDFFileName( pOutputPath, revitFileName );
          if (string.Empty == outputFile)
          {
            // The file name is empty or the user canceled the file dialog box
            PushbuttonPub.log.Err( null, "Invalid file name!", null );
            return false;
          }

          // ShowSaveAs will set the folder and file
          if (pPromtFileName || Path.GetDirectoryName( outputFile ).Length == 0)
          {
            // The save dialog runs when prompting is requested or when the generated name has no
            // folder, for example when the Revit name has no directory, so Path.GetDirectoryName
            // returns "". In one-PDF-per-page mode no prompt appears here, because that mode's own
            // dialog handles the names.
            if (!onePDFPerPage)
            {
              outputFile = pubDoc.ShowSaveAs( pHwnd, outputFile, m_oGlobalConversionSettings.AppName, jobOpts );
              if (string.IsNullOrEmpty( outputFile ))
              {
                // Bad filename or user canceled
                PushbuttonPub.log.Err( null, "File name is empty or user canceled the operation!", null );
                return false;
              }
            }
          }

          // Set it to be read again
          m_sOutputFile = outputFile;

          // One-PDF-per-page mode gives the sheet list and base file name to its own dialog and
          // returns from there. It skips the progress worker and the SaveAs step below.
          if (onePDFPerPage)
          {
            string[] sheets = GetSheetsToPlot();
            OnePDFPerPageDialog dlg = new OnePDFPerPageDialog( m_sOutputFile, sheets, this, pHwnd );
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.Cancel)
            {
              // Cancel out
              return false;
            }
            return true;
          }

          OnSaveAsBeginStub( outputFile );

          PushbuttonPub.log.Log( null, "PLUGIN STARTING PDF FILE: " + outputFile );

          //threaded operation posted to progress dialog
          FormProgress dlg2 = FormProgress.ProgressShow( new WinWrapper( pHwnd ),
            new System.Threading.WaitCallback(
              DoProcessPlotSheets ), Properties.Resources.ProgressPlotProgress );
          // DoProcessPlotSheets writes its result to the progress dialog: below zero means
          // failure, 1 means cancel, and any other value continues. The value comes straight from
          // PlotSheets' plot call, so a code of 1 from that call is also treated as a cancel.
          if (dlg2.Result < 0)   // results below zero indicate error
          {
            PushbuttonPub.log.Err( null, "PlotLayoutToPubDoc Failure Code: " + dlg2.Result.ToString(), null );
            return false;
          }
          else if (dlg2.Result == 1)
          {
            // Result of 1 indicates user cancelled
            PushbuttonPub.log.Log( "", "User Cancelled" );

            return false;
          }

          OnSaveAsNotifyStub( pubDoc );

          // A failed rooms/spaces export is only a warning. The flag is cleared so the warning is
          // not repeated on the next run.
          if (true == doc.RoomsExportFailed)
          {
            string msg = Properties.Resources.StrErrorSpaces;
            MessageBox.Show( msg, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
            doc.RoomsExportFailed = false;
          }

          // SaveAs is called only when the PubDoc has pages. With none, the no-PS-files error is
          // used instead.
          PbSaveAsResultEnu res = 0;
          if (pubDoc.GetPageCount() > 0)
          {
            res = pubDoc.SaveAs( pHwnd, ProductCodes,
            outputFile,
            m_oGlobalConversionSettings.AppName );
          }
          else
          {
            res = PbSaveAsResultEnu.PbSaveAsErr_NoPSFiles;
          }

          // Cancel and the two known errors get their own handling. Any other negative code falls
          // to the generic branch, and zero or positive counts as saved.
          if (PbSaveAsResultEnu.PbSaveAs_UserCanceled == res)
          {
            PushbuttonPub.log.Log( string.Empty, "User Cancelled" );
          }
          else if (PbSaveAsResultEnu.PbSaveAsErr_ReaderNotInstalled == res)
          {
            PushbuttonPub.log.Err( null, "ERROR: READER NOT INSTALLED", null );

            string msg = string.Format(
              Properties.Resources.MSG_ERR_READER_NOT_INSTALLED,
              Path.GetExtension( outputFile ) );
            PushbuttonPub.MsgBox( Hwnd, msg );
          }
          else if (PbSaveAsResultEnu.PbSaveAsErr_NoPSFiles == res)
          {
            PushbuttonPub.log.Err( null, "ERROR: NO PS FILES", null );
            PushbuttonPub.MsgBox( Hwnd, Properties.Resources.MSG_ERR_NO_PS_FILES );
          }
          else if (res < 0)
          {
            PushbuttonPub.log.Err( null, "ERROR SAVING PDF FILE: " + ((int)res).ToString() +
              " : " + res.ToString() + ", " + pubDoc.ConverterErrorDescription, null );
            string msg = string.Format(
              Properties.Resources.MSG_ERR_UNKNOWN_ERROR, Brand.ErrorUnknown );
            // Answering Yes shows the log.
            DialogResult yesno = PushbuttonPub.MsgBox( Hwnd, msg );
            if (yesno == DialogResult.Yes)
            {
              PushbuttonPub.log.Show( "" );
            }
          }
          else
          {
            OnSaveAsEndStub( outputFile );
            retVal = true;
            PushbuttonPub.log.Log( null, "PDF FILE SAVED" );

            // Saved so that GeneratePDFFileName can reuse this folder when UseLastPDFFolder is
            // "1".
            m_oGlobalConversionSettings.SetString( "LastPDFFolder",
              Path.GetDirectoryName( outputFile ) );
            m_oGlobalConversionSettings.Update();

            // If any views/sheets were not found, show a warning
            if (null != m_ViewsNotFound && m_ViewsNotFound.Count > 0)
            {
              // Builds one name per line. For example, missing views A and B give "A\nB\n", placed
              // after the resource text and a blank line.
              string messageTitle = string.Empty;

              foreach (string viewName in m_ViewsNotFound)
              {
                messageTitle += viewName + "\n";
              }

              messageTitle = Properties.Resources.MSG_ERR_MISSING_VIEWS + "\n\n" + messageTitle;
              MessageBox.Show( messageTitle, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning );
            }
          }
        }
      }
      catch (Exception e)
      {
        // Any exception in the body ends up here, including a failed cast of the active document
        // or of the host window's progress object.
        PushbuttonPub.log.Err( null, null, e );
        string msg = string.Format(
          Properties.Resources.MSG_ERR_UNKNOWN_ERROR, Brand.ErrorUnknown );
        DialogResult yesno = PushbuttonPub.MsgBox( Hwnd, msg );
        if (yesno == DialogResult.Yes)
        {
          PushbuttonPub.log.Show( "" );
        }
        return false;
      }
      finally
      {
        // Restores the DPI saved at the start and releases the license, on success, failure and
        // exception alike.
        SetPrintQuality( false );
        PushbuttonPub.ReleaseLicense();
        PushbuttonPub.log.Log( null, "------------------------------" );
        PushbuttonPub.log.Log( null, "-- End PDF Creation         --" );
        PushbuttonPub.log.Log( null, "------------------------------" );
        PushbuttonPub.log.End( null );
        PushbuttonPub.log.Log( string.Empty, string.Empty );
      }
      return retVal;
    }


    /// <summary>
    /// With true, saves the printer's current DPI and sets PrintDPI, or DraftDPI when LineQuality
    /// is 1. With false, restores the saved value. Calls must pair true then false, because a
    /// second true would overwrite the saved DPI with the raised one. Example: a printer at 300,
    /// LineQuality 1 and DraftDPI 200 prints at 200, then goes back to 300.
    /// </summary>
    private void SetPrintQuality( bool bSet )
    {
      SystemPrinter printer = new SystemPrinter();
      if (false == bSet)
      {
        printer.SetDriverName( "MirilixPSDriver" );
        printer.SetDPI( m_origDPI );
        return;
      }
      printer.SetDriverName( "MirilixPSDriver" );

      m_origDPI = printer.GetDPI();

      int lineQuality = m_oGlobalConversionSettings.GetInt( "LineQuality" );
      int dpi = m_oGlobalConversionSettings.GetInt( "PrintDPI" );
      if (1 == lineQuality)
      {
        dpi = m_oGlobalConversionSettings.GetInt( "DraftDPI" );
      }
      printer.SetDPI( dpi );
    }

    /// <summary>
    /// Appears in the log header written by the constructor.
    /// </summary>
    public override string Version()
    {
      return "1.0";
    }
    public override void QuitApp()
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Factory that GetActiveDoc calls for a document not yet in the cache.
    /// </summary>
    protected override ANativeDoc CreateNativeDoc()
    {
      return new RevitNativeDoc( this );
    }

    /// <summary>
    /// Normalizes a numeric text box. It parses the text, lets the Units object attached to the box
    /// format it, then stores the reformatted value in Data. Any failure, such as empty or
    /// non-numeric text, an attachment that is not Units, or formatted text that no longer parses,
    /// sets both to zero. Example: "2.50" is rewritten as "2.5" before unit formatting.
    /// </summary>
    public override void OnTextFormat( object sender )
    {
      PushbuttonTextBox textBox = (PushbuttonTextBox)sender;

      try
      {
        double val = double.Parse( textBox.Text );
        textBox.Text = val.ToString();
        Units unit = (Units)textBox.Attachment;
        // FormatTextBox takes a TextBox by ref, so the derived box is passed through a local typed
        // as the base class.
        System.Windows.Forms.TextBox formatBox = textBox;
        unit.FormatTextBox( ref formatBox );
        textBox.Data = double.Parse( textBox.Text );
      }
      catch (Exception)
      {
        textBox.Text = "0";
        textBox.Data = (double)0.0;
      }
    }

    /// <summary>
    /// Returns the cached wrapper for the active Revit document, keyed by path name. On a miss it
    /// creates and initializes a wrapper and inserts it at the front of the cache. It returns null
    /// when the document is null or any step throws, for example when there is no active UI
    /// document; the error is logged.
    /// </summary>
    public override ANativeDoc GetActiveDoc()
    {
      ANativeDoc ret = null;

      try
      {
        var doc = m_oRevitApp.ActiveUIDocument.Document;
        if (null != doc)
        {
          string docName = doc.PathName;
          // An unsaved document has an empty PathName, so its title serves as the key instead.
          if (string.IsNullOrEmpty( docName ))
          {
            // No Files
            docName = doc.Title;
          }
          ret = GetDocByName( docName, false );
          if (null == ret)
          {
            ret = CreateNativeDoc();
            ret.Initialize( doc );
            m_oNativeDocs.Insert( 0, ret );
          }
        }
      }
      catch (Exception e)
      {
        PushbuttonPub.log.Err( null, null, e );
      }
      return ret;
    }

    /// <summary>
    /// Returns null when the key is absent or has no HelpFile value.
    /// </summary>
    public override string GetHelpFile()
    {
      string p = null;

      string key = APP_REG_KEY;

      Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( key );
      if (rkey != null)
      {
        p = (String)rkey.GetValue( "HelpFile" );
        rkey.Close();
      }

      return p;
    }

    public override bool SetBatchEnabled()
    {
      return true;
    }

    public override bool ResetBatchEnabled()
    {
      throw new NotImplementedException();
    }

    public override string GetProductName()
    {
      return "Revit";
    }

    public override List<string> SupportedFileTypes
    {
      get
      {
        List<string> list = new List<string>();
        // Filter entry in the open-file dialog format "description|pattern".
        list.Add( "Revit Drawing (*.rvt)|*.rvt" );
        return list;
      }
    }

    public override List<string> SupportedFileExtensions
    {
      get
      {
        List<string> list = new List<string>();
        list.Add( ".rvt" );
        return list;
      }
    }

    public override List<string> BatchSupportedWhatToPlot
    {
      get
      {
        List<string> list = new List<string>();
        list.Add( "All Sheets" );
        list.Add( "All Sheets with Views" );
        return list;
      }
    }

    public override string PageDescriptor
    {
      get
      {
        return "View";
      }
    }

    /// <summary>
    /// Insertion sort by display name. Each sheet goes before the first placed name that it
    /// compares less than, and sortNames and sortedList stay at matching indices. A name equal to a
    /// placed one goes after it, so equal names keep input order. Example: B, A, B2 gives A, B, B2.
    /// A null input returns null, and an empty list returns an empty list.
    /// </summary>
    private List<ViewSheet> SortSheetsAlphabetically( List<ViewSheet> inputCollection )
    {
      if (null == inputCollection)
        return null;

      List<ViewSheet> sortedList = new List<ViewSheet>();
      List<string> sortNames = new List<string>();        // local sort function vars
      List<string> nameList = new List<string>();
      // GetNameFromView comes from the active document's wrapper, so the sheets are expected to
      // belong to that document.
      RevitNativeDoc doc = (RevitNativeDoc)GetActiveDoc();
      int i, j;
      int limit = inputCollection.Count;
      for (i = 0; i < limit; i++)
      {
        string newName = doc.GetNameFromView( inputCollection[i] );
        int len = sortNames.Count;
        for (j = 0; j < len; j++)
        {
          if (0 > string.Compare( newName, sortNames[j] ))
          {
            break;
          }
        }
        // J is either the end of the list or 
        // the correct place to insert
        sortNames.Insert( j, newName );
        sortedList.Insert( j, inputCollection[i] ); // add to final list
      }
      return sortedList;
    }

    /// <summary>
    /// Resolves the names and views to plot for the current WhatToPlot mode and stores both on the
    /// active wrapper. In modes other than AllViews and ActiveView, an existing ViewNamesToPlot is
    /// returned unchanged, as are the custom names in ScopeBox mode; in that case nothing is
    /// stored. AllSheets collects printable sheets in name order. ActiveView and AllViews use the
    /// active view. Any other mode with nothing cached stores and returns null.
    /// </summary>
    public string[] GetSheetsToPlot()
    {
      RevitNativeDoc doc = (RevitNativeDoc)GetActiveDoc();
      Document revitDoc = doc.RevitDoc;
      int whatToPlot = m_oGlobalConversionSettings.GetInt( "WhatToPlot" );

      switch (whatToPlot)
      {
        case ((int)WhatToPlot.AllViews):
        case ((int)WhatToPlot.ActiveView):
          break;
        default:
          {
            // These early returns leave doc.ViewsToPlot as it was, so names and views match only
            // if they were last set together.
            if (null != doc.ViewNamesToPlot)
              return doc.ViewNamesToPlot;

            if (null != doc.ViewNamesToPlotCustom &&
              ((int)WhatToPlot.ScopeBox == whatToPlot))
              return doc.ViewNamesToPlotCustom;
          }
          break;
      }

      string[] sheetNames = null;
      List<View> viewsToPlot = null;

      if (whatToPlot == ((int)WhatToPlot.AllSheets))
      {
        viewsToPlot = new List<View>();
        ArrayList viewNamesToPlot = new ArrayList();

        // Collects every ViewSheet element in the document. The type check below filters the
        // collector result a second time.
        FilteredElementCollector a = new FilteredElementCollector( revitDoc );
        a.OfClass( typeof( ViewSheet ) );

        IList<Autodesk.Revit.DB.Element> viewsCollector = a.ToElements();

        List<ViewSheet> allSheets = new List<ViewSheet>();

        foreach (Autodesk.Revit.DB.Element e in viewsCollector)
        {
          if (e is ViewSheet)
          {
            allSheets.Add( (ViewSheet)e );
          }
        }

        // Sorting happens before the printable filter, so the output follows sheet-name order.
        List<ViewSheet> allSheetsInOrder = SortSheetsAlphabetically( allSheets );

        for (int sIter = 0, sLimit = allSheetsInOrder.Count; sIter < sLimit; sIter++)
        {
          ViewSheet viewSheet = allSheetsInOrder[sIter];
          {
            // A sheet that cannot be printed is skipped, along with its placed views.
            if (viewSheet.CanBePrinted) //only plot printable sheets
            {
              viewsToPlot.Add( viewSheet );
              string sheetName = doc.GetNameFromView( viewSheet );
              viewNamesToPlot.Add( sheetName );
              // AddViewsForSheets places each sheet's views right after it, in the order its
              // ViewSet yields them. Example: sheet A with views V1 and V2 gives A, V1, V2, then
              // the next sheet.
              if (true == m_oGlobalConversionSettings.GetBool( "AddViewsForSheets" ))
              {
                ViewSet views = viewSheet.Views;
                if (null != views)
                {
                  foreach (View view in views)
                  {
                    viewsToPlot.Add( view );
                    sheetName = doc.GetNameFromView( view );
                    viewNamesToPlot.Add( sheetName );
                  }
                }
              }
            }
          }
        }
        sheetNames = viewNamesToPlot.ToArray( typeof( string ) ) as string[];
      }
      else if (whatToPlot == ((int)WhatToPlot.ActiveView) ||
        whatToPlot == ((int)WhatToPlot.AllViews))
      {
        // A null ActiveView falls back to the view that ConvertToPDF captured at the start. If
        // both are null, null is stored and returned.
        View activeView = revitDoc.ActiveView;
        if (null == activeView)
        {
          activeView = m_ActiveView;
        }
        if (null != activeView)
        {
          // When ActiveViewName is set and differs from the active view's name, the first view in
          // the active UI document with that ViewName replaces it. If no view matches, the active
          // view is kept.
          if (RevitPlugin.ActiveViewName != null)  // We got a new active view name
          {
            if (RevitPlugin.ActiveViewName != activeView.Name)
            {
              // Switch the documents
              Document doc1 = m_oRevitApp.ActiveUIDocument.Document;
              FilteredElementCollector a1 = new FilteredElementCollector( doc1 );
              a1.OfClass( typeof( View ) );
              // Use the selected view to print out
              foreach (View view in a1)
              {
                if (view.ViewName == RevitPlugin.ActiveViewName)
                {
                  activeView = view;
                  break;
                }
              }
            }
          }

          viewsToPlot = new List<View>();
          ArrayList viewNamesToPlot = new ArrayList();
          viewsToPlot.Add( activeView );
          string sheetName = doc.GetNameFromView( activeView );
          viewNamesToPlot.Add( sheetName );

          // If this is a sheet and we somehow say Add Children
          if (true == m_oGlobalConversionSettings.GetBool( "AddChildViews" ))
          {
            // This branch reads AddChildViews, not the AddViewsForSheets setting used for
            // AllSheets. Child views are added only when the view is a sheet.
            if (activeView is ViewSheet)
            {
              ViewSet views = (activeView as ViewSheet).Views;
              if (null != views && views.Size > 0)
              {
                foreach (View view in views)
                {
                  viewsToPlot.Add( view );
                  sheetName = doc.GetNameFromView( view );
                  viewNamesToPlot.Add( sheetName );
                }
              }
            }
          }
          sheetNames = viewNamesToPlot.ToArray( typeof( string ) ) as string[];
        }
      }

      // Views and names are built in parallel, so index i in one matches index i in the other.
      doc.ViewsToPlot = viewsToPlot;
      doc.ViewNamesToPlot = sheetNames;
      return sheetNames;
    }

    /// <summary>
    /// Generate PDF File Name
    /// </summary>
    /// <param name="pOutputPath"></param>
    /// <param name="sRevitFileName"></param>
    /// <returns></returns>
    private string GeneratePDFFileName( string pOutputPath, string sRevitFileName )
    {
      //INITIAL CONDITION
      string sPDFFile = string.Empty;

      //GET THE DEFAULT FILE TYPE
      string ext = m_oGlobalConversionSettings.GetString( "DefaultFileType" );
      // A missing or empty setting falls back to ".pdf". The value is appended directly, so it
      // must include the leading dot.
      if (null == ext || ext.Length == 0)
      {
        ext = ".pdf";
      }

      //BUILD THE PDF FILE NAME
      string dateStr = string.Empty;

      // Starts from the Revit file's folder and base name plus the extension, so C:\p\a.rvt with
      // ".pdf" gives C:\p\a.pdf. dateStr is empty and adds nothing.
      sPDFFile = Path.GetDirectoryName( sRevitFileName ) +
        "\\" + Path.GetFileNameWithoutExtension( sRevitFileName ) +
        dateStr +
                ext;

      // An explicit output path takes priority over the folder settings. For example, C:\out gives
      // C:\out\a.pdf.
      if (!string.IsNullOrEmpty( pOutputPath ))
      {
        sPDFFile = Path.Combine( pOutputPath, Path.GetFileNameWithoutExtension( sPDFFile ) + ext );
      }
      else
      {
        //based on the useFile folder option
        string sCheckField = m_oGlobalConversionSettings.GetString( "UseLastPDFFolder" );
        // "1" uses the last saved folder and "2" uses the ProjectsFolder setting, each only when
        // it is non-empty. Any other value keeps the model's folder. Both branches read Length
        // directly, so they rely on GetString returning a non-null string.
        switch (sCheckField)
        {
          case ("1"):
            {
              string lastFolder = m_oGlobalConversionSettings.GetString( "LastPDFFolder" );
              if (lastFolder.Length > 0)
              {
                sPDFFile = lastFolder +
                  "\\" + Path.GetFileNameWithoutExtension( sPDFFile ) + ext;
              }
              break;
            }
          case ("2"):
            {
              string sFolder = m_oGlobalConversionSettings.GetString(
                "ProjectsFolder" );

              if (sFolder.Length > 0)
              {
                sPDFFile = sFolder + "\\" +
                  Path.GetFileNameWithoutExtension( sPDFFile ) + ext;
              }
              break;
            }
        }
      }
      return sPDFFile;
    }

    public void CloseActiveDoc()
    {
      // Close(true) asks Revit to save changes before it closes the document.
      bool del = m_oRevitApp.ActiveUIDocument.Document.Close( true );
    }

    /// <summary>
    /// Worker callback for FormProgress. The progress object arrives as the state argument,
    /// PlotSheets' result is written to it for ConvertToPDF to read, and End runs in the finally
    /// block so the dialog can close.
    /// </summary>
    internal void DoProcessPlotSheets( Object status )
    {
      Mirilix.Core.Utilities.GUI.IProgressCallback callback =
        status as Mirilix.Core.Utilities.GUI.IProgressCallback;

      try
      {
        if (null != callback)
        {
          // Progress range is 0 to 100.
          callback.Begin( 0, 100 );
        }

        callback.Result = PlotSheets( callback );

        System.Threading.Thread.Sleep( 100 );
      }
      catch (Exception e)
      {
        // An exception on the worker is reported as a negative result, which ConvertToPDF treats
        // as an error.
        callback.Result = -1;
        PushbuttonPub.log.Err( "WelvoDor.RevitPlugin.DoProcessPlotSheets", null, e );
      }
      finally
      {
        if (null != callback)
        {
          callback.End();
        }
      }
    }

    /// <summary>
    /// Rebuilds the sheet list for the active document; GetSheetsToPlot also stores it on the
    /// wrapper. The list is plotted into the PubDoc that ConvertToPDF prepared, using a copy of its
    /// job options, its XML writer and its output file. The callback is also cast to Form for the
    /// plot call, so it must be a Form. The returned code becomes the progress result.
    /// </summary>
    internal int PlotSheets( Mirilix.Core.Utilities.GUI.IProgressCallback callback )
    {
      RevitNativeDoc doc = (RevitNativeDoc)GetActiveDoc();
      string[] sheets = GetSheetsToPlot();
      int retVal = 0;

      retVal = (int)doc.PlotLayoutToPubDocStub(
        m_oPubDoc, sheets, m_oJobOpts.Copy(), false, false, m_oXmlWriter,
        m_sOutputFile, (System.Windows.Forms.Form)callback );

      if (null != callback)
      {
        // we finished up - tell the progress dialog we are shutting down.
        callback.SetText( Properties.Resources.ProgressDonePlotting );
      }
      return retVal;
    }

    /// <summary>
    /// Shows the view selection dialog outside a conversion. On OK, only SelectedViewTypes is
    /// copied back here; on cancel, nothing is copied.
    /// </summary>
    public override void ShowSelectViewsDialog()
    {
      RevitNativeDoc doc = (RevitNativeDoc)GetActiveDoc();
      SelectViewsDialog dlg = new SelectViewsDialog( doc.SelectedViewTypes, doc );
      dlg.SelectedViewNames = doc.ViewNamesToPlotCustom;
      dlg.RevitNativeDoc = doc;
      dlg.GenerateTree();
      System.Windows.Forms.DialogResult result = dlg.ShowDialog();
      if (result == System.Windows.Forms.DialogResult.OK)
      {
        doc.SelectedViewTypes = dlg.SelectedViewTypes;
      }
    }

    public override void ClearSelectedViews()
    {
      // GetActiveDoc returns null when there is no active document, and then nothing is reset.
      RevitNativeDoc doc = (RevitNativeDoc)GetActiveDoc();
      if (null != doc)
      {
        doc.ResetViewsToPlot();
      }
    }

    /// <summary>
    /// Unit string of the active document, or an empty string when there is none.
    /// </summary>
    public override string ActiveUnit()
    {
      RevitNativeDoc doc = (RevitNativeDoc)GetActiveDoc();

      if (null != doc)
      {
        return doc.Unit();
      }
      return string.Empty;

    }
  }





}
