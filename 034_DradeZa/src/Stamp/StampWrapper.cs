using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Text;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System.Windows.Forms;
using System.Linq;
using DradeZa;

namespace DradeZa.Stamp
{
  /// <summary>
  /// Used for converting old .brx stamps to typed pdf stamps.
  /// Implementation uses out of process call to Mirilix.Stamp.Processor.exe to do this work.
  /// This scopes the opening and writing of the brx files to the base revu run space, rather than the plugin runspace.
  /// </summary>
  public static class BrxToPdfConverter
  {
    /// <summary>
    /// Converts a brx stamp to typed pdf stamp
    /// </summary>
    /// <param name="pBRXFilename">The .brx file to convert</param>
    /// <param name="pOutputFile">The output pdf filename</param>
    /// <param name="pFileNameField">The file field name</param>
    /// <param name="pPathNameField">The path field name</param>
    /// <param name="pUserNameField">The user field name</param>
    /// <param name="pCustomFields">List of custom fields to be translated</param>
    /// <returns>True if the stamp is converted, or false if the stamp cannot be converted or an error occurs</returns>
    public static bool MigrateBRXToPDF(string pBRXFilename, string pOutputFile, string pFileNameField, string pPathNameField, string pUserNameField, Dictionary<string, string> pCustomFields)
    {
      //sample json data
      //{"brxfile":"SomeTestFile\"New.brx",
              //"outputfile":"SomeTestFile\\New2.pdf",
              //"filename":"FileName",
              //"pathname":"PathName",
              //"username":"FirstLastName",
              //"custom":{"BarcodeImageTag": "BarcodeImageTag Value", "BarcodeTextTag":"BarcodeText Value"}
              //}
      StringBuilder sb = new StringBuilder();
      // The JSON is built by hand, so every key and value must go through WriteJSONString to keep
      // quotes and backslashes escaped.
      sb.Append("{");
      WriteJSONKeyValue(sb, "brxfile", pBRXFilename); sb.Append(',');
      WriteJSONKeyValue(sb, "outputfile", pOutputFile); sb.Append(',');
      WriteJSONKeyValue(sb, "filename", pFileNameField); sb.Append(',');
      WriteJSONKeyValue(sb, "pathname", pPathNameField); sb.Append(',');
      WriteJSONKeyValue(sb, "username", pUserNameField);
      // The "custom" object is left out entirely when there are no custom fields. A null
      // dictionary throws here, so callers pass an empty one.
      if (pCustomFields.Count > 0)
      {
        sb.Append(',');
        WriteJSONString(sb, "custom");
        sb.Append(':');
        sb.Append("{");
        List<string> keys = new List<string>(pCustomFields.Keys);
        // The comma goes between entries only, so the last pair has no trailing comma; e.g. 3 keys
        // give 2 commas.
        for (int i = 0; i < keys.Count; i++)
        {
          string key = keys[i];
          WriteJSONKeyValue(sb, key, pCustomFields[key]);
          if (i < keys.Count - 1)
          {
            sb.Append(",");
          }
        }
        sb.Append("}");
      }
      sb.Append("}");

      string json = sb.ToString();
      // The helper reports 1 for success; any other code, including failure to start, gives false.
      return RunStampProcessorProcess(GetStampProcessorPath(), json) == 1;
    }

    private static void WriteJSONKeyValue(StringBuilder pSB, string pKey, string pValue)
    {
      WriteJSONString(pSB, pKey);
      pSB.Append(":");
      WriteJSONString(pSB, pValue);
    }

    private static void WriteJSONString(StringBuilder pSB, string pStr)
    {
      pSB.Append("\"");
      string str = pStr;
      for (int i = 0; i < str.Length; i++)
      {
        char c = str[i];
        // Only quotes and backslashes are escaped. Newlines become spaces because the whole
        // request is sent as one line that the helper reads line by line. Other control characters
        // pass through unchanged.
        switch (c) 
        {
          case '"':
            pSB.Append("\\\"");
            break;
          case '\\':
            pSB.Append("\\\\");
            break;
          case '\n':
          case '\r':
            pSB.Append(' ');
            break;
          default:
            pSB.Append(c);
            break;
        }
      }
      pSB.Append("\"");
    }


    private static string GetStampProcessorPath()
    {
      string stampProcessorPath = String.Empty;
      // The helper's folder comes from the machine-wide registry key for the current product year.
      // If the key or value is missing, an empty path is returned and the process start fails.
      Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Revu");
      if (regKey != null)
      {
        string stampLibPath = regKey.GetValue("StampLib") as string;
        regKey.Close();
        if (!String.IsNullOrEmpty(stampLibPath))
        {
          stampProcessorPath = Path.Combine(stampLibPath, "Mirilix.Stamp.Processor.exe");
        }
      }

      return stampProcessorPath;
    }

    private static readonly object m_oStampProcessorLock = new object();
    private static Process m_oStampProcessor;

    private static int RunStampProcessorProcess(string pExePath, string pJsonData)
    {
      string result = null;
      // One long-lived helper process is shared, and the lock keeps each request's write and its
      // matching reply paired across threads.
      lock (m_oStampProcessorLock) //ensure single process since brx conversion is duplicated in many places
      {
        // The process is started on first use, or again after it has exited and the Exited handler
        // cleared the field.
        if (m_oStampProcessor == null)
        {
          ProcessStartInfo startInfo = new ProcessStartInfo(pExePath);
          startInfo.UseShellExecute = false;
          startInfo.CreateNoWindow = true;
          startInfo.RedirectStandardInput = true;
          startInfo.RedirectStandardOutput = true;
          m_oStampProcessor = new Process();
          // EnableRaisingEvents is needed for Exited to fire, which lets a dead helper be
          // restarted on the next call.
          m_oStampProcessor.EnableRaisingEvents = true;
          m_oStampProcessor.StartInfo = startInfo;
          m_oStampProcessor.Exited += m_oStampProcessor_Exited;
          try
          {
            m_oStampProcessor.Start();
          }
          catch
          {
            m_oStampProcessor = null;
            return 0;
          }
          //ignore the ready part!~
          m_oStampProcessor.StandardOutput.ReadLine();
        }
        m_oStampProcessor.StandardInput.WriteLine(pJsonData);
        m_oStampProcessor.StandardInput.Flush();
        // Other output lines are skipped until the result line appears. If the helper closes its
        // output, ReadLine returns null and the call gives false.
        do
        {
          result = m_oStampProcessor.StandardOutput.ReadLine();
        }
        while (result != null && !result.StartsWith("stamp.processor.code"));
        if (result == null)
        {
          return 0;
        }
      }
      //stamp.processor.code|1
      string[] res = result.Split(new char[] { '|' });
      // Expects "stamp.processor.code|N"; a missing or non-numeric part throws rather than
      // returning false.
      return int.Parse(res[1]);
    }

    private static void m_oStampProcessor_Exited(object sender, EventArgs e)
    {
      lock (m_oStampProcessorLock)
      {
        m_oStampProcessor = null;
      }
    }
  }

  public class StampWrapper : IDisposable
  {
    #region Nested Classes

    private enum StampTypeEnum { PDF, BRX, Unknown }

    #endregion

    #region Private Fields

    private Documents m_oStampDocuments;
    private StampTypeEnum m_eStampType;
    private string m_sTempFile;
    private string m_sFileName;
    private DradeZa.Document m_oDoc;
    private string m_sAuthor;
    private string m_sName;
    private BlendModeEnum m_eBlendMode;
    private string m_sStampID;
    private float m_fWidth;
    private float m_fHeight;
    private float m_fOpacity;
    private float m_fRotation;

    #endregion

    #region Constructors

    public StampWrapper(string pFileName, HandlerDocumentPassword pOnPromptPassword = null)
    {
      m_sFileName = pFileName;

      // Only the extension sets the type here; an unknown extension is resolved later in Open by
      // sniffing the content.
      switch (Path.GetExtension(pFileName).ToLower())
      {
        case ".brx":
          m_eStampType = StampTypeEnum.BRX;
          break;
        case ".pdf":
          m_eStampType = StampTypeEnum.PDF;
          break;
        default:
          m_eStampType = StampTypeEnum.Unknown;
          break;
      }

      m_oStampDocuments = new Documents(null);
      m_oStampDocuments.OnFileAttachmentPDFOpen += new HandlerFileAttachmentPDFOpen(m_oStampDocuments_OnFileAttachmentPDFOpen);
      m_oStampDocuments.OnPromptPassword += pOnPromptPassword;

      m_oDoc = null;
      m_sAuthor = string.Empty;
      m_sName = string.Empty;
      m_eBlendMode = BlendModeEnum.Normal;
      m_sStampID = string.Empty;
      m_fWidth = 0.0f;
      m_fHeight = 0.0f;
      m_fOpacity = 1.0f;
      m_fRotation = 0.0f;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Embedded PDF attachments are extracted to a temp file and opened in the owning document's
    /// collection. A document already open under that temp name is reused rather than extracted
    /// again.
    /// </summary>
    private DradeZa.Document m_oStampDocuments_OnFileAttachmentPDFOpen(FileAttachment pFileAttachment)
    {
      if (string.Compare(Path.GetExtension(pFileAttachment.FileName), ".pdf", StringComparison.CurrentCultureIgnoreCase) == 0)
      {
        try
        {
          string sTempFile = pFileAttachment.GetTempFileName();

          DradeZa.Document retval = pFileAttachment.Document.Documents[sTempFile];
          if (retval != null) return retval;

          IFileSource tempFile = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(sTempFile, false);
          if (pFileAttachment.ExtractFileTo(sTempFile) && tempFile.FileExists())
          {
            Documents.DocumentOpenResultEnu openResult;
            retval = pFileAttachment.Document.Documents.Open(sTempFile, true, out openResult);

            PackageDocument pkgDoc = pFileAttachment.Document.PackageDocument;
            if (pkgDoc != null)
            {
              pkgDoc.AddAttachedDocument(pFileAttachment, retval);
            }

            return retval;
          }
        }
        catch (Exception ex)
        {
          Util.PDFUtil.Report.Err(ex);
        }
      }

      return null;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Filename containing stamp data.
    /// </summary>
    public string FileName
    {
      get { return m_sFileName; }
    }

    #endregion

    #region Public Methods

    public bool Open()
    {
      Documents.DocumentOpenResultEnu res;
      return this.Open(out res);
    }

    public bool Open(out Documents.DocumentOpenResultEnu pResult)
    {
      return this.Open(string.Empty, string.Empty, string.Empty, new Dictionary<string, string>(), out pResult);
    }

    public bool Open(string pFileNameField, string pPathNameField, string pUserNameField, Dictionary<string, string> pCustomFields, out Documents.DocumentOpenResultEnu res)
    {
      res = Documents.DocumentOpenResultEnu.FileNotFound;
      // Open is idempotent: once a document is loaded, later calls return true without
      // reprocessing fields.
      if (m_oDoc == null)
      {
        string filename = m_sFileName;

        bool bIsBrx = m_eStampType == StampTypeEnum.BRX;
        if (m_eStampType == StampTypeEnum.Unknown)
        {
          // A file of unknown extension that is not a PDF is treated as BRX and sent through
          // conversion.
          bIsBrx = !DradeZa.Document.IsPDF(m_sFileName);
        }

        if (bIsBrx)
        {
          // Conversion writes to a fresh temp PDF that Close deletes later. The conversion result
          // is ignored, and a failure shows up as a failed open below.
          filename = AFileSource.GetTempFile(Guid.NewGuid().ToString(), ".pdf");
          m_sTempFile = filename;
          BrxToPdfConverter.MigrateBRXToPDF(m_sFileName, filename, pFileNameField, pPathNameField, pUserNameField, pCustomFields);
        }

        m_oDoc = m_oStampDocuments.Open(filename, false, out res);
        if (res == Documents.DocumentOpenResultEnu.Success)
        {

          foreach (Page pg in m_oDoc.DocCatalog.Pages)
          {
            // set the art box to the media box so that we draw the entire page
            pg.UpdatePageSetup(pg.MediaBox, pg.ArtBox, pg.TrimBox, pg.BleedBox, pg.ArtBox, 1.0f, 0.0f, BBPointF.Empty, false);
            pg.Annotations.Load(false, true);
          }

          // Only the first page supplies the size, the fields and the name.
          Page page = m_oDoc.DocCatalog.Pages[0];
          m_fWidth = page.Width;
          m_fHeight = page.Height;
          
          //stamp dynamic field processsing
          if (!bIsBrx) //brx have already been dynamically replaced
          {
            try
            {
              // The translator holds the overrides in shared state, so the finally block must
              // clear them even when translation throws.
              DynamicTextTranslater.SetCustomFields(pCustomFields);
              DynamicTextTranslater.SetUserOverride(pUserNameField);
              foreach (var anno in page.Annotations)
              {
                //process only FreeText annotations...these are the only user visible stamp artifacts
                //unless they're converted from a BRX.  But we block conversion of dynamic fields from
                //a BRX...an acceptable compromise to something that only very few people will ever do.
                AnnotationFreeText ft = anno as AnnotationFreeText;
                if (ft == null)
                  continue;
                
                string strContents = ft.Contents;
                //rebuild freetext appearances if there are dynamic text fields
                if (!string.IsNullOrEmpty(strContents))
                {
                  if (ft.RichText != null)
                  {
                    if (DynamicTextTranslater.Translate(pFileNameField, 
                                                        pPathNameField, 
                                                        ft.RichText))
                    {
                      ft.Edit();
                      // Plain contents are kept in step with the translated rich text before the
                      // appearance is rebuilt.
                      ft.Contents = ft.RichText.GetFlatText();
                      ft.Rebuild();
                    }                    
                  }
                  else
                  {
                    string newAnnoContents = DynamicTextTranslater.Translate(strContents, pFileNameField, pPathNameField);
                    // The appearance is rebuilt only when the text actually changed, which avoids
                    // needless edits.
                    if (newAnnoContents != strContents)
                    {
                      ft.Edit();
                      ft.Contents = newAnnoContents;
                      ft.Rebuild();
                    }
                  }
                }
              }
            }
            finally
            {
              DynamicTextTranslater.ClearCustomFields();
              DynamicTextTranslater.ClearUserOverride();
            }
          }
          //end stamp dynamic field processsing

          Dictionary<string, string> dicBuiltInInfo = m_oDoc.DocumentInfo.GetBuiltAllInInfo();

          string tmpval;

          // Get the author of the stamp
          if (dicBuiltInInfo.TryGetValue("Author", out tmpval))
          {
            m_sAuthor = tmpval;
          }

          if (dicBuiltInInfo.TryGetValue("BlendMode", out tmpval))
          {
            try
            {
              m_eBlendMode = (BlendModeEnum)Enum.Parse(typeof(BlendModeEnum), tmpval);
            }
            catch
            {
              // that's ok
            }
          }

          float tmpFloat;
          if (dicBuiltInInfo.TryGetValue("Opacity", out tmpval))
          {
            if (float.TryParse(tmpval, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out tmpFloat))
            {
              m_fOpacity = tmpFloat;
            }
          }

          if (dicBuiltInInfo.TryGetValue("Rotation", out tmpval))
          {
            if (float.TryParse(tmpval, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out tmpFloat))
            {
              m_fRotation = tmpFloat;
            }
          }
          // Older stamps store their name as a "id=name" key in the Pages name tree that points at
          // this page.
          Dictionary<string, PDFObject> namedPages = m_oDoc.DocCatalog.NameDictionaryBulkLookup("Pages");
          if (namedPages != null)
          {
            foreach (string key in namedPages.Keys)
            {

              PDFXRefPtr xrefPage = namedPages[key] as PDFXRefPtr;
              if (xrefPage != null && page.PDFXRefPtr.Equals(xrefPage))
              {
                // so we have a winner, get the named pointer
                string[] keys = key.Split('=');
                // A matching key without exactly one '=' stops the search and leaves the id and
                // name empty.
                if (keys.Length != 2) break;
                m_sStampID = keys[0];
                m_sName = keys[1];
                break;
              }
            }
          }

          // Look for the name in the title of the info dictionary.
          // this is the new way to name stamps
          if (dicBuiltInInfo.TryGetValue("Title", out tmpval))
          {
            m_sName = tmpval;
          }

          return true;
        }

        return false;
      }
      else
      {
        return true;
      }
    }

    /// <summary>
    /// This keeps the stamp's id and renames it in both places, the info Title and the Pages name
    /// tree.
    /// </summary>
    public static void EmbedStampName(string pName, Page pPage)
    {
      // for a pdf stamp, lop off the old name and replace it with the new one
      pPage.Document.DocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Title, pName);

      string id = null;
      string oldkey = null;
      Dictionary<string, PDFObject> namedPages = pPage.Document.DocCatalog.NameDictionaryBulkLookup("Pages");
      if (namedPages != null)
      {
        foreach (string key in namedPages.Keys)
        {
          PDFXRefPtr xrefPage = namedPages[key] as PDFXRefPtr;
          if (xrefPage != null && pPage.PDFXRefPtr.Equals(xrefPage))
          {
            // so we have a winner, get the named pointer
            string[] keys = key.Split('=');
            // If a key has no '=', the id stays null and the re-added key becomes "=" plus the
            // name.
            if (keys.Length == 2)
            {
              id = keys[0];
            }
            oldkey = key;
            break;
          }
        }

        if (!string.IsNullOrEmpty(oldkey))
        {
          // delete the old name
          pPage.Document.DocCatalog.DeleteNamedDictionaryItem("Pages", oldkey);

          // now embed it again
          oldkey = id + "=" + pName;

          pPage.Document.DocCatalog.AddNamedDictionaryItem("Pages", oldkey, pPage.PDFXRefPtr);

          return;
        }
      }
      // we can morph stamps... this one was (at one point) either a BRX or PDF stamp and is now a polygon stamp, I need a name.
      // create a new id
      // this also means that we need to embed the page reference
      id = "#" + PDFUtil.BuildUniqueID();
      oldkey = id + "=" + pName;
      pPage.Document.DocCatalog.AddNamedDictionaryItem("Pages", oldkey, pPage.PDFXRefPtr);

      pPage.Document.DocumentInfo.SetInfo("ID", id);
    }
    #endregion

    #region Public Properties

    public Documents Documents
    {
      get { return m_oStampDocuments; }
    }

    public DradeZa.Document Document
    {
      get { return m_oDoc; }
    }

    public BlendModeEnum DefaultBlendMode
    {
      get { return m_eBlendMode; }
    }

    public float DefaultOpacity
    {
      get { return m_fOpacity; }
    }

    public float DefaultRotation
    {
      get { return m_fRotation; }
    }

    public float StampWidth
    {
      get { return m_fWidth; }
    }

    public float StampHeight
    {
      get { return m_fHeight; }
    }

    public string StampName
    {
      get { return m_sName; }
    }

    public string StampAuthor
    {
      get { return m_sAuthor; }
    }

    #endregion

    #region Public Methods

    public void Dispose()
    {
      Close();
    }

    public void Close()
    {
      // The document is closed before its temp file is deleted, since the file may still be held
      // open otherwise.
      if (m_oDoc != null)
      {
        this.m_oStampDocuments.Close(m_oDoc, false, false, false);
        m_oDoc = null;
      }

      try
      {
        if (!String.IsNullOrEmpty(m_sTempFile))
        {
          IFileSource temp = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(m_sTempFile, false);
          if (temp.FileExists())
          {
            temp.DeleteFile();
          }
        }
      }
      catch { }
    }

    public void RunJavaScript(DradeZa.Document pTarget)
    {
      // Calculation scripts run only against non-temporary targets. It requires Open to have
      // succeeded, since m_oDoc must be set.
      if (pTarget.IsTemp) return;

      if (m_oDoc.DocCatalog.AcroForm != null)
      {
        m_oDoc.DocCatalog.AcroForm.ProcessCalculateStamp(true, m_sStampID, pTarget);
      }
    }

    internal void Flatten(Document pTarget)
    {
      FlattenMarkupOptions flattenOpt = new FlattenMarkupOptions(pTarget.Documents, false);
      flattenOpt.FlattenFormFields = true;
      flattenOpt.FlattenSignatures = true;
      flattenOpt.FlattenFlag = true;
      // A rotation of -1 keeps each annotation's original rotation.
      m_oDoc.Annotations.Flatten(flattenOpt, -1, false, null); // rotation == -1 = use original
    }

    public string ConvertBrxStampToPdf()
    {
      string ext = ".pdf";
      string fbase = Path.Combine(Path.GetDirectoryName(m_sFileName), Path.GetFileNameWithoutExtension(m_sFileName));
      string outputFile = fbase + ext;

      IFileSourceFactory factory = UtilitiesFactory.Worker.CreateFileSourceFactory();
      IFileSource test = factory.Create(outputFile, false);

      int count = 0;
      // A free output name is found by adding a counter; e.g. with stamp.pdf and stamp(1).pdf both
      // taken, it picks stamp(2).pdf.
      while (test.FileExists())
      {
        count++;
        outputFile = string.Format("{0}({1}){2}", fbase, count, ext);
        test = factory.Create(outputFile, false);
      }

      // ok, it doesn't exist
      outputFile = Path.Combine(Path.GetDirectoryName(m_sFileName), outputFile);
      bool bConverted = BrxToPdfConverter.MigrateBRXToPDF(m_sFileName, outputFile, string.Empty, string.Empty, string.Empty, new Dictionary<string, string>());
      // Output under 1000 bytes is treated as a failed conversion and retried once. A missing
      // output file throws here, before the source is deleted.
      if (File.ReadAllBytes(outputFile).Length < 1000)
      {
        //try once more in case of failure
        bConverted = BrxToPdfConverter.MigrateBRXToPDF(m_sFileName, outputFile, string.Empty, string.Empty, string.Empty, new Dictionary<string, string>());
      }
      // delete the brx now
      if (bConverted && File.ReadAllBytes(outputFile).Length >= 1000)
      {
        File.Delete(m_sFileName);
      }
      return outputFile;
    }
    #endregion

    #region Private Methods

    #endregion
  }
}
