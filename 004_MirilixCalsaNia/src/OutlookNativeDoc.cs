/*
 * Renders one Outlook mail, held as a Word document file, into a PubDoc and attaches the mail's
 * files to it. PlotLayoutToPubDocOutlook opens the file, applies the page orientation, then either
 * prints it to a PostScript file and adds pages and hyperlink areas, or saves it straight to PDF;
 * CanFastSave picks the branch, and is true only when both the fast-save flag and the 2007 SP2
 * flag are set. InitPageSetup reads the page setup and margin offsets from m_oWordDoc, and
 * TranslateCoordinates later uses those offsets. On the PostScript branch, page counts build up in
 * m_iPageCount across mails until Clear is called, and DoAddPageStubs adds one stub per counted
 * page. Native data is kept in memory under prefixed keys, with the values joined by a separator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Reflection;
using SelviDex;

#region Automation Global Definitions

using DradeZa;
using WordApp = Microsoft.Office.Interop.Word;
using Outlook = Microsoft.Office.Interop.Outlook;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Utilities.GUI;
using System.Windows.Forms;
using System.Threading;

#endregion

namespace Mirilix.CalsaNia
{
  /// <summary>
  /// Class for the Outlook Native document
  /// </summary>
  public class OutlookNativeDoc : ANativeDoc
  {
    /// <summary>
    /// Prefix for log entries; each method appends its own name and parentheses.
    /// </summary>
    private const string CLASS_NAME = "Mirilix.CalsaNia.OutlookNativeDoc.";

    /// <summary>
    /// Active Word printer saved by DoPageSetup so that RestorePrinter can select it again; empty
    /// until DoPageSetup runs.
    /// </summary>
    private string m_sPrinterPrev;
    /// <summary>
    /// Document being rendered; each plot replaces it with the opened mail file and, at the end,
    /// with a new blank document.
    /// </summary>
    private WordApp.Document m_oWordDoc;
    /// <summary>
    /// Built only on the PostScript branch; while set, SheetCount reads its count instead of asking
    /// Word.
    /// </summary>
    private PageHandler m_oPageHandler;
    /// <summary>
    /// Running total of pages added on the PostScript branch over several mails; Clear resets it
    /// and PageCount can overwrite it.
    /// </summary>
    private int m_iPageCount;
    /// <summary>
    /// Margin offsets taken from the page setup in InitPageSetup and applied in
    /// TranslateCoordinates.
    /// </summary>
    private double m_dOffsetLeft;
    private double m_dOffsetTop;

    /// <summary>
    /// Keys carry the BSI prefix; a value may be null when it was set from data that joined to an
    /// empty string.
    /// </summary>
    private Dictionary<string, string> m_oNativeData;
    /// <summary>
    /// Attachment file name mapped to the box its name occupies on the page, filled by
    /// DoUpdateAttachmentHyperlinkRects.
    /// </summary>
    private Dictionary<string, RectangleF> m_oAttachmentHyperlinkRects;
    private bool m_b2007SP2OrGreater = false;
    private bool m_bCanFastSave = false;
    private bool m_bIsSingleDigest = false;
    /// <summary>
    /// Attachment names are searched from the first occurrence of this marker on, so an earlier
    /// mention of the same name in the body is skipped.
    /// </summary>
    private const string ATTACHMENTS = "Attachments:";
    // Native data keys carry this prefix and their values are joined with this separator, as in the other office plug-ins.
    private const string BSI = "BSI";
    private const char BSI_SEPARATOR = 'þ';
    /// <summary>
    /// Page setup type starts as Mail; the Word document stays null until Initialize or a plot
    /// supplies one.
    /// </summary>
    public OutlookNativeDoc(OutlookPlugin pPlugin)
      : base(pPlugin)
    {
      PushbuttonPub.log.Debug($"{CLASS_NAME}OutlookNativeDoc()", null);

      m_sPrinterPrev = String.Empty;
      m_oWordDoc = null;
      m_oPageHandler = null;
      m_SelectedPageSetupType = pbPageSetupTypeEnu.Mail;
      m_iPageCount = 0;
      m_dOffsetLeft = 0;
      m_dOffsetTop = 0;
      m_oNativeData = new Dictionary<string, string>();
      m_oAttachmentHyperlinkRects = new Dictionary<string, RectangleF>();
    }

    /// <summary>
    /// Both outputs default to Type.Missing, which leaves PrintOut's own paper zoom in place; only
    /// PaperScaleType 0 supplies a page size, after oversize tables and shapes have been shrunk to
    /// it.
    /// </summary>
    private void UpdatePrintZoomPaperSize(out object pPrintZoomPaperWidth, out object pPrintZoomPaperHeight)
    {
      pPrintZoomPaperWidth = Type.Missing;
      pPrintZoomPaperHeight = Type.Missing;

      OutlookPageSetup oPageSetup = (OutlookPageSetup)m_oPageSetup;

      if (oPageSetup.GetInt("PaperScaleType") == 0)
      {
        double dWidth, dHeight;
        oPageSetup.GetPageSize(out dWidth, out dHeight);
        ShrinkUnfittedSections(dWidth);

        // The page size is multiplied by 20 for PrintOut, so 612 × 792 becomes 12240 × 15840.
        pPrintZoomPaperWidth = dWidth * 20;    // Please see Help at  
        pPrintZoomPaperHeight = dHeight * 20;  // http://msdn.microsoft.com/en-us/library/microsoft.office.interop.word.document.printout.aspx  
      }
    }

    /// <summary>
    /// Runs only when CanFastSave is false, which makes it the exclusive counterpart of SaveAsPDF,
    /// so each mail produces exactly one of the two outputs.
    /// </summary>
    private void SaveAsPostScript(WordApp.Document pWordDoc, string pOutFileName)
    {
      if (CanFastSave)
      {
        return;
      }

      object oMissing = Type.Missing;
      // Passed in the Copies slot of PrintOut, so one copy is printed.
      object oPageInfo = "1";
      object oPages = "";

      object oPrintOutRange = WordApp.WdPrintOutRange.wdPrintAllDocument;
      object oPrintOutItem = WordApp.WdPrintOutItem.wdPrintDocumentContent;
      object oPrintOutPages = WordApp.WdPrintOutPages.wdPrintAllPages;
      object oFalse = false;
      object oTrue = true;
      object printZoomPaperWidth, printZoomPaperHeight; UpdatePrintZoomPaperSize(out printZoomPaperWidth, out printZoomPaperHeight);
      object oOutFileName = pOutFileName;
      // Background printing and PrintToFile are both true, so the output file may still be written
      // after this returns; callers wait for its lock to clear before reading it.
      pWordDoc.PrintOut(
        ref oTrue, ref oFalse,
        ref oPrintOutRange, ref oOutFileName,
        ref oMissing, ref oMissing,
        ref oPrintOutItem, ref oPageInfo,
        ref oPages, ref oPrintOutPages,
        ref oTrue, ref oTrue,
        ref oMissing, ref oFalse,
        ref oMissing, ref oMissing,
        ref printZoomPaperWidth, ref printZoomPaperHeight);
    }

    /// <summary>
    /// Runs only when CanFastSave is true; it creates the target folder if needed and narrows wide
    /// content to the document's page width before saving as PDF.
    /// </summary>
    private void SaveAsPDF(WordApp.Document pWordDoc, string pOutFileName)
    {
      if (!CanFastSave)
      {
        return;
      }

      object oMissing = Type.Missing;
      object oPageInfo = "1";
      object oPages = "";

      object oPrintOutRange = WordApp.WdPrintOutRange.wdPrintAllDocument;
      object oPrintOutItem = WordApp.WdPrintOutItem.wdPrintDocumentContent;
      object oPrintOutPages = WordApp.WdPrintOutPages.wdPrintAllPages;
      object oFalse = false;
      object oTrue = true;
      object oPDF = WordApp.WdSaveFormat.wdFormatPDF;
      object fileName = pOutFileName;

      string directory = Path.GetDirectoryName(pOutFileName);
      if (!Directory.Exists(directory))
      {
        Directory.CreateDirectory(directory);
      }

      ShrinkUnfittedSections(pWordDoc.PageSetup.PageWidth);
      pWordDoc.SaveAs(ref fileName, ref oPDF,
            ref oMissing, ref oMissing,
            ref oMissing, ref oMissing,
            ref oMissing, ref oMissing,
            ref oMissing, ref oMissing,
            ref oMissing, ref oMissing,
            ref oMissing, ref oMissing,
            ref oMissing, ref oMissing);
    }

    #region Properties
    public bool Is2007SP2OrGreater
    {
      set { m_b2007SP2OrGreater = value; }
    }
    /// <summary>
    /// Setting this to true alone is not enough; Is2007SP2OrGreater must also have been set to
    /// true, otherwise the PostScript branch is used.
    /// </summary>
    public bool CanFastSave
    {
      get { return m_bCanFastSave && m_b2007SP2OrGreater; }
      set { m_bCanFastSave = value; }
    }

    public bool IsSingleDigest
    {
      set { m_bIsSingleDigest = value; }
    }

    #endregion
    #region Strategy Pattern

    /// <summary>
    /// Tries the native page setup first and falls back to the Mail type when that is not
    /// initialised or its UsePageSetup is off. It then selects the printer, saves the setup into
    /// the job options, reads values back from the document and fetches the margin offsets.
    /// m_oWordDoc must already be set.
    /// </summary>
    public bool InitPageSetup(JobOpts pJobOptions)
    {
      OutlookPageSetup oMailPageSetup = null;
      OutlookPageSetup oNativePageSetup = new OutlookPageSetup();
      oNativePageSetup.Initialize(this);
      oNativePageSetup.Section = 1;
      m_oPageSetup = oNativePageSetup;

      PushbuttonPub.log.Log(null, $"PageSetupType: {oNativePageSetup.PageSetupType}");

      if (!oNativePageSetup.IsInitiallized || !oNativePageSetup.GetBool("UsePageSetup"))
      {
        oMailPageSetup = new OutlookPageSetup();
        oMailPageSetup.Section = 1;
        // Gives up only when Initialize returned false and the setup still reports that it is not
        // initialised.
        if (!oMailPageSetup.Initialize(this, pbPageSetupTypeEnu.Mail)
          && !oMailPageSetup.IsInitiallized)
        {
          return false;
        }
        m_oPageSetup = oMailPageSetup;
        oNativePageSetup = oMailPageSetup;
      }
      // The printer is switched before the setup is saved and read back from the document.
      DoPageSetup(m_oWordDoc);
      oNativePageSetup.SaveNativePageSetup(this, 1, false, 0.0, pJobOptions);
      oNativePageSetup.GetFromDocument(m_oWordDoc, CanFastSave);
      oNativePageSetup.GetPageOffsets(this, out m_dOffsetLeft, out m_dOffsetTop);

      pJobOptions.Save();

      return true;
    }

    /// <summary>
    /// Used only on the PDF branch; on the PostScript branch the sender reaches the PubDoc through
    /// SetDocInfo instead.
    /// </summary>
    private void SetAuthor(string pAuthor)
    {
      if (!CanFastSave)
      {
        return;
      }

      WordApp._Document doc = (WordApp._Document)m_oWordDoc;
      var documentProperties = doc.BuiltInDocumentProperties;
      // The document properties are reached by late binding; the Author entry is read by its
      // built-in id, then written by setting the indexed Item with that id and the new name.
      var documentProperty = documentProperties.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, documentProperties, new object[] { WordApp.WdBuiltInProperty.wdPropertyAuthor });

      Type typeDocumentProperty = documentProperty.GetType();
      typeDocumentProperty.InvokeMember(
          "Item",
          BindingFlags.SetProperty,
          null,
          documentProperties, new object[] { WordApp.WdBuiltInProperty.wdPropertyAuthor, pAuthor });
    }

    /// <summary>
    /// A null subject becomes empty, so the progress text and the document info always receive a
    /// string.
    /// </summary>
    private String GetSubject(Outlook.MailItem mailItem)
    {
      if (mailItem.Subject != null)
      {
        return mailItem.Subject;
      }
      return string.Empty;
    }

    /// <summary>
    /// Steps, in order: report progress (returning pbUserCancelled if the user aborts), close any
    /// held document, open the mail file, apply landscape if requested, render to PostScript or
    /// PDF, add the pages, close the file, attach the files, then leave a blank document open. A
    /// thrown render step or a failed attachment turns the result into pbRuntimeError.
    /// </summary>
    public AddToPubDocResultEnu PlotLayoutToPubDocOutlook(PubDoc pPubDoc, string pDocFileName,
      string pPSFileName, string pPDFFileName, Outlook.MailItem pMailItem, JobOpts pJobOptions,
      WordApp.Application pWordApplication, bool pSilent,
      IProgressCallback pProgressCallback, double pProgressStepTo, string lastFolder)
    {
      PushbuttonPub.log.Begin($"{CLASS_NAME}PlotLayoutToPubDocOutlook()");
      AddToPubDocResultEnu eResult = AddToPubDocResultEnu.pbAddToPubDocSuccessful;

      if (pProgressCallback != null)
      {
        // An empty lastFolder falls back to the translated plotting message; otherwise "Inbox/"
        // and the subject "Hi" give "Inbox/Hi".
        var folder = lastFolder == string.Empty ? CoreLoc.Translated.MsgPlotting : lastFolder;
        pProgressCallback.SetText(folder + GetSubject(pMailItem));
        pProgressCallback.StepTo(pProgressStepTo);

        if (pProgressCallback.IsAborting)
        {
          return AddToPubDocResultEnu.pbUserCancelled;
        }
      }

      // open the native doc
      object missing = Type.Missing;
      object readOnly = false;

      // Usually the blank document left by the previous call; it is closed without saving.
      if (m_oWordDoc != null)
      {
        m_oWordDoc.Close(ref readOnly, ref readOnly, ref readOnly);
      }

      object docFileName = pDocFileName;
      m_oWordDoc = pWordApplication.Documents.Open(ref docFileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);

      //Checks if the user changed the page orientation and adjust accordingly the layout
      OutlookPageSetup oPageSetup = (OutlookPageSetup)m_oPageSetup;
      oPageSetup.SetDocument(m_oWordDoc, CanFastSave);
      // Only a request for landscape on a document that differs is acted on; a portrait request on
      // a landscape document is left as is. The job options orientation is then set to 3.
      if (m_oWordDoc.PageSetup.Orientation != (WordApp.WdOrientation)oPageSetup.GetInt("PageOrientation") && (int)oPageSetup.GetInt("PageOrientation") == (int)WordApp.WdOrientation.wdOrientLandscape)
      {
        m_oWordDoc.PageSetup.Orientation = WordApp.WdOrientation.wdOrientLandscape;
        pJobOptions.Orient = 3;
      }

      // remember the alert level of word to restore it after the pdf generation
      WordApp.WdAlertLevel state = m_oWordDoc.Application.DisplayAlerts;

      // Order matters: names are coloured before printing so the output shows them in blue, and
      // the attachment boxes are measured before the PDF is saved. Each helper checks CanFastSave
      // itself, so only one branch's steps do work.
      try
      {
        ChangeAttachmentTextColor(pMailItem);
        SaveAsPostScript(m_oWordDoc, pPSFileName);
        SetAuthor(pMailItem.SenderName);
        ConvertHyperlinks(pPubDoc);
        DoUpdateAttachmentHyperlinkRects(pMailItem);
        SaveAsPDF(m_oWordDoc, pPDFFileName);
        Application.DoEvents();
      }
      catch (Exception ex)
      {
        PushbuttonPub.log.Err(null, null, ex);
        eResult = AddToPubDocResultEnu.pbRuntimeError;
      }
      finally
      {
        // Runs on success and on failure, so Word keeps the alert level it had before.
        m_oWordDoc.Application.DisplayAlerts = state;
      }

      // PostScript branch only: the mail's subject, sender and sent time become the document info,
      // and the printed file is added as SheetCount pages.
      if (!CanFastSave)
      {
        pPubDoc.SetDocInfo(GetSubject(pMailItem), pMailItem.SenderName, pMailItem.SentOn, pMailItem.SentOn);

        m_oPageHandler = new PageHandler(this);
        m_oPageHandler.BuildSections();
        // Background printing may still hold the file, so adding the pages waits for the lock to
        // clear, for up to ten seconds.
        WaitUntilFileIsUnlocked(pPSFileName);
        pPubDoc.AddPage(pPSFileName, SheetCount, pJobOptions, 0);
      }

      m_oWordDoc.Close(ref readOnly, ref readOnly, ref readOnly);   // close the native doc
      WaitUntilFileIsUnlocked(pPSFileName);

      string pFolderPath = Path.GetDirectoryName(pDocFileName);
      // Attachments are saved next to the mail file; a failure here marks the whole mail as a
      // runtime error, even when rendering succeeded.
      bool hasAddedAttachments = AddAttachments(pPubDoc, pMailItem, pFolderPath, pPDFFileName);

      if (!hasAddedAttachments)
      {
        eResult = AddToPubDocResultEnu.pbRuntimeError;
      }

      if (!CanFastSave)
      {
        // The PageHandler built above is still set, so SheetCount does not touch the now closed
        // Word document.
        m_iPageCount += SheetCount;
      }
      // Keeps m_oWordDoc pointing at an open document for Name, FullName and SheetCount until the
      // next call closes it.
      m_oWordDoc = pWordApplication.Documents.Add(ref missing, ref missing, ref missing, ref missing);

      return eResult;
    }

    /// <summary>
    /// Polls every 100 ms and stops after 10000 ms, so at most 100 checks are made; a timeout
    /// returns silently.
    /// </summary>
    private void WaitUntilFileIsUnlocked(string pFileName)
    {
      int timedOut = 0;
      bool wait = false;
      do
      {
        wait = false;
        if (Brewery.Utilities.IsFileLocked(pFileName, false))
        {
          wait = true;
          System.Threading.Thread.Sleep(100);
          timedOut += 100;
        }
      } while (wait && timedOut < 10000);
    }

    /// <summary>
    /// Returns false and leaves pRectangleF unchanged when no box was recorded for that name.
    /// </summary>
    public bool GetAttachmentHyperlinkRect(string pAttachmentFileName, ref RectangleF pRectangleF)
    {
      if (!m_oAttachmentHyperlinkRects.ContainsKey(pAttachmentFileName))
      {
        return false;
      }

      pRectangleF = m_oAttachmentHyperlinkRects[pAttachmentFileName];
      return true;
    }

    /// <summary>
    /// A font size of 999 or more on the whole range is not used; the method then takes the largest
    /// usable size over the words, descending into characters for words that also report 999 or
    /// more. For a link mixing 10 and 12 point text the result is 12; 0 means no usable size was
    /// found.
    /// </summary>
    private float GetHyperlinkFontSize(WordApp.Hyperlink pHyperlink)
    {
      float fSize = pHyperlink.Range.Font.Size;

      if (fSize < 999)
      {
        return fSize;
      }

      fSize = 0;

      foreach (WordApp.Range range in pHyperlink.Range.Words)
      {
        if (range.Font.Size < 999)
        {
          fSize = Math.Max(fSize, range.Font.Size);
        }
        else
        {
          foreach (WordApp.Range range2 in range.Characters)
          {
            if (range2.Font.Size < 999)
            {
              fSize = Math.Max(fSize, range2.Font.Size);
            }
          }
        }
      }

      return fSize;
    }

    private void ConvertHyperlink(WordApp.Hyperlink pHyperlink, PubDoc pPubDoc)
    {
      if (pHyperlink.TextToDisplay.Contains("www.") || pHyperlink.TextToDisplay.Contains("http") || pHyperlink.TextToDisplay.Contains("@"))
      {
        return;
      }

      WordApp.Range range = pHyperlink.Range.Duplicate;
      WordApp.PageSetup oPageSetup = range.PageSetup;
      WordApp.PageSetup oMainDocPageSetup = m_oWordDoc.PageSetup;
      WordApp.Characters characters = range.Characters;

      float fSize = GetHyperlinkFontSize(pHyperlink);
      if (fSize == 0)
      {
        return;
      }

      int iPageNumber = Convert.ToInt32(range.get_Information(WordApp.WdInformation.wdActiveEndPageNumber));
      float x = (float)range.get_Information(WordApp.WdInformation.wdHorizontalPositionRelativeToPage);
      float y = (float)range.get_Information(WordApp.WdInformation.wdVerticalPositionRelativeToPage);

      int lastIndex = characters.Count - 1;

      // If that character sits at 300 and the size is 10, x2 is 310.
      float x2 = (float)characters[lastIndex].get_Information(WordApp.WdInformation.wdHorizontalPositionRelativeToPage) + fSize;
      float y2 = (float)characters[lastIndex].get_Information(WordApp.WdInformation.wdVerticalPositionRelativeToPage);

      try
      {
        // The "y" position may move to the following line if the space t the end of the line is not available.
        // In this case, set the x2 position to the width of the page.
        if (y2 > y)
        {
          x2 = (float)oPageSetup.PageWidth - (float)oPageSetup.RightMargin;
        }

        // Invert the y-axis
        y2 = (float)oPageSetup.PageHeight - y;
        // With a page height of 792, y at 100 and size 10, y2 becomes 692 and y becomes 682,
        // turning the top-down Word position into a one-line-high, bottom-up box.
        y = y2 - fSize;
      }
      catch (COMException)
      {
        // It works although the exception is raised. For some unknown reason oPageSetup is invalid.
        // Workaround: call the main doc and continue the procedures.
        if (y2 > y)
        {
          x2 = (float)oMainDocPageSetup.PageWidth - (float)oMainDocPageSetup.RightMargin;
        }

        // Invert the y-axis
        y2 = (float)oMainDocPageSetup.PageHeight - y;
        y = y2 - fSize;
      }

      // The link box is added in points on the page found above, pointing at the hyperlink's
      // address.
      pPubDoc.AddHyperLink(iPageNumber, x, y, x2, y2, pHyperlink.Address);
    }

    /// <summary>
    /// PostScript branch only; a failure on one link is ignored so that the remaining links and the
    /// plot still go ahead.
    /// </summary>
    private void ConvertHyperlinks(PubDoc pPubDoc)
    {
      if (CanFastSave)
      {
        return;
      }

      foreach (WordApp.Hyperlink link in m_oWordDoc.Hyperlinks)
      {
        try
        {
          ConvertHyperlink(link, pPubDoc);
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// The map is cleared and refilled only when the mail has attachments, and only with
    /// attachments of type olByValue.
    /// </summary>
    private void DoUpdateAttachmentHyperlinkRects(Outlook.MailItem pMailItem)
    {
      if (pMailItem.Attachments.Count == 0)
      {
        return;
      }

      m_oAttachmentHyperlinkRects.Clear();

      foreach (Outlook.Attachment oAttachement in pMailItem.Attachments)
      {
        if (oAttachement.Type == Outlook.OlAttachmentType.olByValue)
        {
          UpdateAttachmentHyperlinkRects(oAttachement.FileName);
        }
      }
    }

    /// <summary>
    /// The variables named x and x2 hold vertical positions and y and y2 hold horizontal ones. The
    /// rectangle is (y, page height − x − font size, y2 − y, font size); for example y 100, y2 160,
    /// x 200, size 10 on a 792 page gives (100, 582, 60, 10).
    /// </summary>
    private void UpdateAttachmentHyperlinkRects(string pAttachmentFileName)
    {
      int iTextIndex = m_oWordDoc.Content.Text.IndexOf(pAttachmentFileName, GetNonNegativeIndexOfAttachmentsString(m_oWordDoc.Content.Text));

      // A match at index 0 is skipped as well as no match at all.
      if (iTextIndex < 1)
      {
        return;
      }

      int iPastIndex = iTextIndex + pAttachmentFileName.Length;
      object oStart = iTextIndex;
      object oEnd = iPastIndex;
      WordApp.Range range = m_oWordDoc.Range(ref oStart, ref oEnd);
      WordApp.Characters characters = range.Characters;

      // The character indexing below goes up to the name's length, so a shorter range returns
      // without adding a box.
      if (characters.Count < pAttachmentFileName.Length)
      {
        return;
      }

      float x = (float)characters[1].get_Information(WordApp.WdInformation.wdVerticalPositionRelativeToPage);
      float x2 = (float)characters[pAttachmentFileName.Length].get_Information(WordApp.WdInformation.wdVerticalPositionRelativeToPage);
      float y = (float)characters[1].get_Information(WordApp.WdInformation.wdHorizontalPositionRelativeToTextBoundary) + (float)m_oWordDoc.PageSetup.LeftMargin;
      float y2 = (float)characters[pAttachmentFileName.Length].get_Information(WordApp.WdInformation.wdHorizontalPositionRelativeToTextBoundary) + (float)m_oWordDoc.PageSetup.LeftMargin;

      // When the last character sits lower than the first, the name has wrapped, so the box is
      // stretched to the right margin.
      if (x2 > x)
      {
        y2 = (float)m_oWordDoc.PageSetup.PageWidth - (float)m_oWordDoc.PageSetup.RightMargin;
      }

      float cx = y2 - y;
      float cy = (float)m_oWordDoc.PageSetup.PageHeight - x - range.Font.Size;
      RectangleF oRectangleF = new RectangleF(y, cy, cx, range.Font.Size);
      m_oAttachmentHyperlinkRects[pAttachmentFileName] = oRectangleF;
    }

    /// <summary>
    /// Returns 0 when the marker is missing, so the search then starts at the beginning of the
    /// text.
    /// </summary>
    private int GetNonNegativeIndexOfAttachmentsString(string text)
    {
      int index = text.IndexOf(ATTACHMENTS);

      if (index > -1)
      {
        return index;
      }

      return 0;
    }

    /// <summary>
    /// Colours each by-value attachment name that is found after the marker; unlike the box
    /// measurement, a match at index 0 is included here.
    /// </summary>
    private void ChangeAttachmentTextColor(Outlook.MailItem pMailItem)
    {
      foreach (Outlook.Attachment attachment in pMailItem.Attachments)
      {
        if (attachment.Type == Outlook.OlAttachmentType.olByValue)
        {
          int index = m_oWordDoc.Content.Text.IndexOf(attachment.FileName, GetNonNegativeIndexOfAttachmentsString(m_oWordDoc.Content.Text));
          if (index >= 0)
          {
            object start = index;
            object end = index + attachment.FileName.Length;
            WordApp.Range range = m_oWordDoc.Range(ref start, ref end);
            range.Font.Color = WordApp.WdColor.wdColorBlue;
          }
        }
      }
    }

    public WordApp._Document WordDoc
    {
      get { return m_oWordDoc; }
    }

    /// <summary>
    /// Remembers the active printer, then runs Word's print-setup dialog without showing it to
    /// select the configured printer. DoNotSetAsSysDefault keeps the system default printer
    /// unchanged.
    /// </summary>
    private void DoPageSetup(WordApp.Document pWordDoc)
    {
      WordApp.PageSetup oPageSetup = pWordDoc.PageSetup;
      m_sPrinterPrev = pWordDoc.Application.ActivePrinter;

      // use the word dialog
      object oDialog = pWordDoc.Application.Dialogs[WordApp.WdWordDialog.wdDialogFilePrintSetup];

      // set the printer property
      oDialog.GetType().InvokeMember("Printer", BindingFlags.SetProperty, null, oDialog,
                    new object[] { PushbuttonPub.GetPrinterName() });

      oDialog.GetType().InvokeMember("DoNotSetAsSysDefault", BindingFlags.SetProperty, null, oDialog,
                    new object[] { true });

      oDialog.GetType().InvokeMember("Execute", BindingFlags.InvokeMethod, null, oDialog, null);
      PushbuttonPub.log.Log(null, "Printer: " + PushbuttonPub.GetPrinterName());
    }

    /// <summary>
    /// Selects the printer saved by DoPageSetup again; m_sPrinterPrev is empty if DoPageSetup never
    /// ran.
    /// </summary>
    private void RestorePrinter(WordApp.Document pWordDoc)
    {
      // use the word dialog
      object oDialog = pWordDoc.Application.Dialogs[WordApp.WdWordDialog.wdDialogFilePrintSetup];

      // set the printer property
      oDialog.GetType().InvokeMember("Printer", BindingFlags.SetProperty, null, oDialog,
          new object[] { m_sPrinterPrev });
      oDialog.GetType().InvokeMember("DoNotSetAsSysDefault", BindingFlags.SetProperty, null, oDialog,
                    new object[] { true });
      oDialog.GetType().InvokeMember("Execute", BindingFlags.InvokeMethod, null, oDialog, null);
    }
    /// <summary>
    /// PageOffset starts at 1 − count and rises once per stub; for 3 pages it is −2, −1 and 0 while
    /// stubs "Page 1" to "Page 3" are added, and ends at 1.
    /// </summary>
    public void DoAddPageStubs(PubDoc pPubDoc, bool pSilent)
    {
      pPubDoc.PageOffset = -m_iPageCount + 1;
      for (int i = 0; i < m_iPageCount; ++i)
      {
        string str = string.Format("Page {0}", i + 1);
        pPubDoc.StampPage = i + 1;
        m_oPlugin.OnAddPageStub(pPubDoc, str, pSilent, null);
        pPubDoc.PageOffset++;
      }
    }

    /// <summary>
    /// Resets the running page total before a new set of mails.
    /// </summary>
    public void Clear()
    {
      m_iPageCount = 0;
      m_oPageHandler = null;
    }

    /// <summary>
    /// Works only for a single digest whose mail has attachments. On the PDF branch each file is
    /// added to the PDF's catalog, and the PDF is then saved as an incremental update. On the
    /// PostScript branch each file is attached at page m_iPageCount + 1, which is this mail's first
    /// page because the caller adds its pages to the count only afterwards. Returns false only when
    /// the PDF cannot be opened.
    /// </summary>
    private bool AddAttachments(PubDoc pPubDoc, Outlook.MailItem pMailItem, string pFolderPath, string pPDFFileName)
    {
      if (!m_bIsSingleDigest)
      {
        return true;
      }

      if (pMailItem.Attachments.Count == 0)
      {
        return true;
      }

      DradeZa.Document oFastSaveDoc = null;
      Documents mainReferences = null;

      if (CanFastSave)
      {
        mainReferences = new Documents(null);
        Documents.DocumentOpenResultEnu returnCode = Documents.DocumentOpenResultEnu.FileNotAccessible;
        oFastSaveDoc = mainReferences.Open(pPDFFileName, out returnCode);
        if (oFastSaveDoc == null || returnCode != Documents.DocumentOpenResultEnu.Success)
        {
          return (false);
        }
      }

      foreach (Outlook.Attachment oAttachment in pMailItem.Attachments)
      {
        string sAttachmentName = Path.GetFileName(oAttachment.FileName);
        // Empty, "." and ".." names are skipped, so Path.Combine cannot resolve to the folder
        // itself or its parent.
        if (string.IsNullOrEmpty(sAttachmentName) || sAttachmentName == "." || sAttachmentName == "..")
        {
          continue;
        }
        string pFileName = Path.Combine(pFolderPath, sAttachmentName);
        // A file that already exists under that name is neither saved, attached nor deleted.
        if (!File.Exists(pFileName))
        {
          oAttachment.SaveAsFile(pFileName);

          if (CanFastSave)
          {
            oFastSaveDoc.DocCatalog.AddFileAttachment(pFileName);
          }
          else
          {
            pPubDoc.AddFileAttach(m_iPageCount + 1, 0, 0, pFileName, true);
          }
          // The copy saved from the mail is removed right after it has been attached.
          if (File.Exists(pFileName))
          {
            File.Delete(pFileName);
          }
        }
      }

      if (CanFastSave)
      {
        oFastSaveDoc.SaveAs(pPDFFileName, DradeZa.Document.SaveTypeEnum.IncrimentalUpdate, 0);
        mainReferences.Close(oFastSaveDoc, false, false, false);
      }
      return true;
    }

    #endregion

    #region ANativeDoc Overrides
    /// <summary>
    /// Most of these overrides return fixed values; the output itself is produced by
    /// PlotLayoutToPubDocOutlook.
    /// </summary>
    public override bool CloseDoc(bool pSave)
    {
      return true;
    }

    public override string CurrentPageType
    {
      get { return null; }
    }

    public override string CurrentSheetName
    {
      get { return "Page 1"; }
      set { }
    }

    public override bool ExeCmd(string pCmd, string pArgs)
    {
      return false;
    }

    public override List<string> FilterSheets(string pSheetFilter)
    {
      List<string> oSheetList = new List<string>();
      return oSheetList;
    }

    public override string FullName
    {
      // Dereferences m_oWordDoc, which is null until Initialize or a plot has set it.
      get { return m_oWordDoc.FullName; }
    }

    public override bool GetDoc(ref object pNativeApp, ref object pDoc)
    {
      return false;
    }

    public override bool GetPoint(out double pXpos, out double pYpos, string sLayout)
    {
      pXpos = 0;
      pYpos = 0;
      return false;
    }

    public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string sLayout)
    {
      pX1 = 0;
      pY1 = 0;
      pX2 = 0;
      pY2 = 0;
      return false;
    }

    public override string GetSheetName(int pSheetNum)
    {
      return "Page 1";
    }

    /// <summary>
    /// Stores the document and creates a page setup if none exists, then initialises that setup.
    /// Any exception is logged and yields false, except a COMException with HResult 0x80010001,
    /// which is rethrown to the caller. The closing log entry is written in every case.
    /// </summary>
    public override bool Initialize(object pWordDoc)
    {
      bool bResult = true;
      try
      {
        PushbuttonPub.log.Begin($"{CLASS_NAME}Initialize()");

        if (m_oWordDoc != pWordDoc)
        {
          m_oWordDoc = (WordApp.Document)pWordDoc;
        }

        if (m_oPageSetup == null)
        {
          m_oPageSetup = new OutlookPageSetup();
        }

        m_oPageSetup.Initialize(this);
      }
      catch (Exception ex)
      {
        COMException comException = ex as COMException;
        // HResult is a signed int and this code is negative, so it is compared as uint.
        if (comException != null && (uint)comException.HResult == 0x80010001)
        {
          throw;
        }

        PushbuttonPub.log.Err(null, null, ex);
        bResult = (false);
      }
      finally
      {
        PushbuttonPub.log.End(bResult.ToString());
      }
      return bResult;
    }
    public override bool IsActive
    {
      get { return false; }
    }

    public override string Name
    {
      get { return m_oWordDoc.Name; }
    }

    public override bool OpenDoc(ref object pNativeApp, string pFileName)
    {
      return true;
    }

    /// <summary>
    /// This base entry point does nothing and reports success.
    /// </summary>
    public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool pSilent, bool pPlotByView, System.Xml.XmlTextWriter pXw, string pOutFile)
    {
      return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
    }

    public override bool Refresh()
    {
      return Initialize(m_oWordDoc);
    }

    /// <summary>
    /// Closes without saving and ignores errors, but always returns false, and m_oWordDoc keeps its
    /// reference.
    /// </summary>
    public override bool ReleaseDoc()
    {
      object missing = false;
      try
      {
        if (m_oWordDoc != null)
        {
          m_oWordDoc.Close(ref missing, ref missing, ref missing);
        }
      }
      catch (Exception)
      {
      }
      return false;
    }
    #endregion

    #region Native Data Functions
    /// <summary>
    /// The key is prefixed, then the stored value is split. A missing key or a null stored value
    /// throws inside the try and yields null; a stored "aþb" yields ["a", "b"].
    /// </summary>
    public override string[] GetNativeData(string pKey)
    {
      try
      {
        pKey = String.Concat(BSI, pKey);
        string[] rVal = null;
        rVal = m_oNativeData[pKey].Split(BSI_SEPARATOR);
        return rVal;
      }
      catch (Exception)
      {
        // fall through to bad return
      }
      return null;
    }

    /// <summary>
    /// Joins the items with the separator, so ["a", "", "b"] is stored as "aþþb". Only an empty
    /// array or a single empty item joins to an empty string, which is stored as null; ["", ""] is
    /// stored as "þ". A null pData is logged and returns false.
    /// </summary>
    public override bool SetNativeData(string pKey, string[] pData)
    {
      try
      {
        pKey = String.Concat(BSI, pKey);
        object missing = pKey;
        System.Text.StringBuilder oConcat = new System.Text.StringBuilder();
        for (int x = 0; x < pData.Length; ++x)
        {
          oConcat.Append(pData[x]);
          if (x != (pData.Length - 1))
          {
            oConcat.Append(BSI_SEPARATOR);
          }
        }
        if (oConcat.Length == 0)
        {
          m_oNativeData[pKey] = null;
        }
        else
        {
          m_oNativeData[pKey] = oConcat.ToString();
        }

        return true;
      }
      catch (Exception ex)
      {
        PushbuttonPub.log.Err(null, null, ex);
      }
      return false;
    }
    #endregion

    #region Public Properties and Doc Info

    /// <summary>
    /// Uses the PageHandler count while one is set; otherwise asks Word for the page count of the
    /// current document.
    /// </summary>
    public override int SheetCount
    {
      get
      {
        if (m_oPageHandler != null)
        {
          return m_oPageHandler.SheetCount;
        }
        object missing = System.Reflection.Missing.Value;
        return m_oWordDoc.ComputeStatistics(WordApp.WdStatistic.wdStatisticPages, ref missing);
      }
    }

    /// <summary>
    /// Inches become points and then move by the margin offsets, with y measured down from the top
    /// offset: (1, 2) with offsets 36 and 756 gives (108, 612).
    /// </summary>
    public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
    {
      //converts from global inch to global point(72 points per inch)
      pX = pXpos * 72;
      pY = pYpos * 72;

      //sets offset to account for margin left and top in document
      pX += m_dOffsetLeft;
      pY = m_dOffsetTop - pY;

      return true;
    }

    public override PbWindowStateEnu WindowState
    {
      get { return PbWindowStateEnu.pbNorm; }
      set { }
    }

    public int PageCount
    {
      set { m_iPageCount = value; }
    }

    /// <summary>
    /// Compares widths with the full page width but narrows to the width inside the margins; with a
    /// page width of 612 and margins of 72, anything wider than 612 is reduced to 468. FitToPages
    /// runs only if something was changed.
    /// </summary>
    private void ShrinkUnfittedSections(double pageWidth)
    {
      float fDocWidth = (float)pageWidth;
      float maxTableWidth = fDocWidth - m_oWordDoc.PageSetup.RightMargin - m_oWordDoc.PageSetup.LeftMargin;
      bool scale = false;

      if (m_oWordDoc.Tables != null && m_oWordDoc.Tables.Count > 0)
      {
        for (int i = 1; i <= m_oWordDoc.Tables.Count; i++)
        {
          // For some reason tables with streched images in them return a width
          // in the range of thousands of millimeters. Those should not be scaled.
          if (m_oWordDoc.Tables[i].Columns.Width < 9999999 && m_oWordDoc.Tables[i].Columns.Width > fDocWidth)
          {
            // The table and every table nested in it are narrowed level by level.
            SearchForNestedTables(maxTableWidth, new List<WordApp.Table>() { m_oWordDoc.Tables[i] });
            scale = true;
          }
        }
      }

      if (m_oWordDoc.InlineShapes != null && m_oWordDoc.InlineShapes.Count > 0)
      {
        for (int i = 1; i <= m_oWordDoc.InlineShapes.Count; i++)
        {
          // For some reason tables with streched images in them return a width
          // in the range of thousands of millimeters. Those should not be scaled.
          if (m_oWordDoc.InlineShapes[i].Width < 9999999 && m_oWordDoc.InlineShapes[i].Width > fDocWidth)
          {
            try
            {
              // A shape that refuses the new width is left as it is and does not mark the document
              // for fitting.
              m_oWordDoc.InlineShapes[i].Width = maxTableWidth;
              scale = true;
            }
            catch (System.Exception)
            {
            }
          }
        }
      }

      try
      {
        if (scale)
        {
          m_oWordDoc.FitToPages();
        }
      }
      catch (System.Exception)
      {
      }
    }

    /// <summary>
    /// Handles one nesting level per call: each table that is too wide or nested gets a fixed
    /// layout and a preferred width, then the tables inside its cells form the list for the next
    /// call. The width works out to maxTableWidth − 10 × NestingLevel, so 468 at level 1 gives 458.
    /// The passed list is emptied at the end.
    /// </summary>
    private void SearchForNestedTables(float maxTableWidth, List<WordApp.Table> nsTables)
    {
      List<WordApp.Table> newList = new List<WordApp.Table>();
      if (nsTables != null && nsTables.Count > 0)
      {
        foreach (var table in nsTables)
        {
          if (table.PreferredWidth > maxTableWidth || table.NestingLevel > 0)
          {
            table.AutoFitBehavior(WordApp.WdAutoFitBehavior.wdAutoFitFixed);
            table.AllowAutoFit = false;
            float diffWidth = table.Columns.Width - (table.Columns.Width - maxTableWidth);
            table.PreferredWidth = diffWidth - (table.NestingLevel * 10);
          }
          List<WordApp.Table> innerSearch = SearchInCellsForNestedTables(table);
          newList.AddRange(innerSearch);
        }
        if (newList != null && newList.Count > 0)
        {
          SearchForNestedTables(maxTableWidth, newList);
        }

        nsTables.Clear();
      }
    }

    /// <summary>
    /// Walks each row from cell (row, 1) through Next, stopping when Next is null, and collects the
    /// tables found in those cells. Each collected table gets the ID "id", and tables already
    /// carrying that ID are skipped, so a table is collected only once, even in later passes over
    /// the same document.
    /// </summary>
    private List<WordApp.Table> SearchInCellsForNestedTables(WordApp.Table inpuTable)
    {
      List<WordApp.Table> newList = new List<WordApp.Table>();
      WordApp.Cell oCell = null;
      if (inpuTable.Rows != null && inpuTable.Rows.Count > 0)
      {
        for (int i = 1; i <= inpuTable.Rows.Count; i++)
        {
          if (inpuTable.Columns != null && inpuTable.Columns.Count > 0)
          {
            for (int t = 1; t <= inpuTable.Columns.Count; t++)
            {
              if (oCell == null)
              {
                oCell = inpuTable.Cell(i, t);
              }
              else
              {
                if (oCell.Next != null)
                {
                  oCell = oCell.Next;
                }
                else
                {
                  break;
                }
              }

              if (oCell.Tables != null && oCell.Tables.Count > 0)
              {
                for (int t2 = 1; t2 <= oCell.Tables.Count; t2++)
                {
                  if (oCell.Tables[t2].ID != "id")
                  {
                    newList.Add(oCell.Tables[t2]);
                    oCell.Tables[t2].ID = "id";
                  }
                }
              }
            }
            // Resetting the cell makes the next row start again from its first cell instead of
            // continuing through Next.
            oCell = null;
          }
        }
      }
      return newList;
    }
    #endregion
  }
}
