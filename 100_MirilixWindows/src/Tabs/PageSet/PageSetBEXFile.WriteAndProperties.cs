/*
 * Writes the page set to a .bex XML file and exposes its settings as properties that set a dirty
 * flag, and adds documents to the set. SaveAs first writes the header settings with an
 * XmlTextWriter into a temp file. It then hands that writer to the document-writing methods
 * through the m_oXmlTextWriter field, and writes the batch search, category, tag-field and drawing
 * log sections. Finally it moves the temp file over the target and runs the optional DMS check-in
 * callback, restoring the old file name and DMS document on most failure paths. AddFiles runs
 * AddFilesProgress_OnProcess under a progress dialog and rebuilds the set unless the user
 * cancelled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows;

using DradeZa;
using DradeZa.Enums;
using DradeZa.Tags;
using DradeZa.Units;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utility;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Markup;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Graviti.Scripts;
using System.Windows.Threading;
using Mirilix.Core.Utilities.IO;
using System.ComponentModel;
using System.Data;
using System.Text.RegularExpressions;
using Mirilix.Windows.UI;
using System.Data.Common;
using Mirilix.Core.Utilities;
using Mirilix.Windows.Tabs.PageSet.Server;
using Mirilix.Core.Utilities.SortableTableSupport;
using Mirilix.Core.Localization;
using Mirilix.Core.RecentsDb;
using Mirilix.Windows.Tabs.PageSet.States;
using Mirilix.Windows.Tabs.PageSet.Models;
using PageSetGridEditorProvider;
using Mirilix.Windows.Markup.Studio.Sessions.Awareness;
using Mirilix.Revu.Models.Concretes.Pages;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Framework.ErrorReporting;
using Mirilix.Windows.UI.Interop;
using Mirilix.Revu.ViewModel.Markup.Core.Interfaces;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Linq;
using Mirilix.Core.XFA.Rendering.Toolbar;
using Mirilix.Windows.Dependencies.ViewBinders;
using Mirilix.Windows.Tabs.PageSet.Services.Interfaces;
using Mirilix.Windows.Tabs.PageSet.Services;

namespace Mirilix.Windows.Tabs.PageSet
{
  #region PageSet BEX File Parsing

  public partial class PageSetBEXFile
  {
   
    #region WriteToXML
    /// <summary>
    /// Writes the drawing log settings as a single element. Booleans are stored as 1 or 0 and enums
    /// as their integer value, each formatted with PDFUtil.NFI.
    /// </summary>
    private void WriteDrawingLogFields(XmlTextWriter pXmlTextWriter)
    {
        // When no drawing log was created, nothing is written, not even an empty element.
        if (DrawingLogCreated)
        {
            pXmlTextWriter.WriteStartElement(KEY_DRAWINGLOG);

            pXmlTextWriter.WriteElementString(KEY_LOG_TYPE, ((int)DrawingLogOptions.SaveAsType).ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_APPEND_DATE, (DrawingLogOptions.AppendDateToTitle ? 1 : 0).ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_PREPEND_SET_NAME, (DrawingLogOptions.PrependSetNameToTitle ? 1 : 0).ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_HYPERLINK_LOG, (DrawingLogOptions.HyperlinkLogToSheets ? 1 : 0).ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_LOG_TITLE, DrawingLogOptions.Title);
            pXmlTextWriter.WriteElementString(KEY_ONLY_REVISIONS, (DrawingLogOptions.OnlyLatestRevisions ? 1 : 0).ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_OPEN_LOG, (DrawingLogOptions.ShouldOpenDocument ? 1 : 0).ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_AUTO_EXPORT, (DrawingLogOptions.AutoExport ? 1 : 0).ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_OVERWRITE_EXISTING, (DrawingLogOptions.OverwriteExisting ? 1 : 0).ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_ADDTOSET, (DrawingLogOptions.AddToSet ? 1 : 0).ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_ORIENTATION, (DrawingLogOptions.Landscape ? 1 : 0).ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString(KEY_PAGESIZEINDEX, DrawingLogOptions.PageSizeIndex.ToString(PDFUtil.NFI));
            // The template is optional; a null or empty template leaves its element out of the
            // file.
            if (!String.IsNullOrEmpty(DrawingLogOptions.Template))
                pXmlTextWriter.WriteElementString(KEY_TEMPLATE, DrawingLogOptions.Template);

            // The Columns element appears only when at least one column exists.
            if (DrawingLogOptions.Columns.Count > 0)
            {
                pXmlTextWriter.WriteStartElement(KEY_COLUMNS);

                foreach (DrawingLog.ColumnInfo column in DrawingLogOptions.Columns )
                {
                    pXmlTextWriter.WriteStartElement(KEY_COLUMN);

                    pXmlTextWriter.WriteAttributeString(KEY_COLUMN_KEY, column.Key);
                    // The title is stored only when it adds something: a column with key "Sheet"
                    // and title "Sheet", or an empty title, gets only the Key attribute.
                    if(!String.IsNullOrEmpty(column.Title) && column.Title != column.Key ) // Remove unneeded information
                        pXmlTextWriter.WriteAttributeString(KEY_COLUMN_TITLE, column.Title);
                    // "Index" and "Type" are written as literal attribute names rather than KEY_
                    // constants; Type is the column type's integer value.
                    pXmlTextWriter.WriteAttributeString("Index", column.Index.ToString(PDFUtil.NFI));
                    pXmlTextWriter.WriteAttributeString(KEY_COLUMN_VISIBLE, (column.IsVisible ? 1 : 0).ToString(PDFUtil.NFI));
                    pXmlTextWriter.WriteAttributeString("Type", ((int)column.Type).ToString(PDFUtil.NFI));
                    
                    pXmlTextWriter.WriteEndElement();
                }

                pXmlTextWriter.WriteEndElement();
            }

            // Closes the drawing log element; the nested Columns and Column elements were closed
            // inside the loop.
            pXmlTextWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one category state element per entry in m_oCategoryItems, holding the name and the
    /// collapsed flag as 1 or 0; an empty list writes nothing.
    /// </summary>
    private void WriteCategoryStates(XmlTextWriter pXmlTextWriter)
    {
      foreach (CategoryItem item in m_oCategoryItems)
      {
        pXmlTextWriter.WriteStartElement(KEY_CATEGORY_STATE);

        pXmlTextWriter.WriteElementString(KEY_CATEGORY, item.Category );
        pXmlTextWriter.WriteElementString(KEY_ISCOLLAPSED, (item.m_bCollapsed ? 1 : 0).ToString(PDFUtil.NFI));

        pXmlTextWriter.WriteEndElement();
      }
    }

    /// <summary>
    /// Exchanges two floats through a temporary; UpdateWidthAndHeight uses it to turn page
    /// dimensions around.
    /// </summary>
    private void swap(ref float pF0, ref float pF1)
    {
      float store = pF0;
      pF0 = pF1;
      pF1 = store;
    }

    /// <summary>
    /// Makes the stored page size follow the thumbnail's orientation. A landscape thumbnail (ratio
    /// above 1) with a portrait page swaps, and so does a portrait thumbnail with a landscape page.
    /// Example: ratio 1.5 with 612 x 792 becomes 792 x 612. A ratio of exactly 1, equal sides or
    /// matching orientations leave both values unchanged.
    /// </summary>
    private void UpdateWidthAndHeight(float pThumbnailAspectRatio, ref float pPageWidth, ref float pPageHeight)
    {
      { // Compenstation to reduce confusion: #65412
        if (pThumbnailAspectRatio > 1 && pPageHeight > pPageWidth)
        {
          swap(ref pPageWidth, ref pPageHeight);
        }
        else if (pThumbnailAspectRatio < 1 && pPageWidth > pPageHeight)
        {
          swap(ref pPageWidth, ref pPageHeight);
        }
      }
    }

    /// <summary>
    /// Asks GetPageSetItem for index 0, 1, 2 and so on (the post-increment passes 0 first) until it
    /// returns null. Each page becomes a Page element with its label, tags, orientation-corrected
    /// size and page index.
    /// </summary>
    private void WritePages(String pPath, XmlTextWriter pXmlTextWriter)
    {
      PageSetItem item = null;
      int i = 0;
      while ((item = GetPageSetItem(pPath, i++, false, null)) != null)
      {
        pXmlTextWriter.WriteStartElement(KEY_PAGE);

        pXmlTextWriter.WriteElementString(KEY_PAGE_LABEL, item.ForcedPageLabel);

        WritePageTagsToXML(pXmlTextWriter, item.Tags);

        float pageWidth = item.PageWidth;
        float pageHeight = item.PageHeight;
        // Both sides are cast to float, so the division is floating point. A zero height gives
        // infinity, which counts as landscape, or NaN for 0/0, which fails both tests in
        // UpdateWidthAndHeight and leaves the size as is.
        float ar = (float)item.ThumbnailBox.Width / (float)item.ThumbnailBox.Height;
        UpdateWidthAndHeight(ar, ref pageWidth, ref pageHeight);

        pXmlTextWriter.WriteElementString(KEY_PAGE_WIDTH, pageWidth.ToString(PDFUtil.NFI));
        pXmlTextWriter.WriteElementString(KEY_PAGE_HEIGHT, pageHeight.ToString(PDFUtil.NFI));
        // The page index goes under the literal name "Index", next to the size elements.
        pXmlTextWriter.WriteElementString("Index", item.PageIndex.ToString(PDFUtil.NFI));

        pXmlTextWriter.WriteEndElement();
      }
    }

    /// <summary>
    /// The tags element is always written, empty when the list has no tags; each tag writes itself
    /// inside it. The list must not be null, because foreach would throw.
    /// </summary>
    private void WritePageTagsToXML(XmlTextWriter pXmlTextWriter, List<Tag> tags)
    {
      pXmlTextWriter.WriteStartElement(KEY_PAGE_TAGS);

      foreach (var tag in tags)
      {
        tag.WriteToXML(pXmlTextWriter);
      }

      pXmlTextWriter.WriteEndElement();
    }


    /// <summary>
    /// Clears the cancel flag, then writes the documents. If no progress dialog is active,
    /// DoProgressDialog runs WriteDocumentsAsXML with the cancel handler. Otherwise the write runs
    /// directly with a null dialog, so no progress is reported.
    /// </summary>
    private void DoWriteDocumentsAsXML()
    {
      // The flag is a field, so it must be reset here; a cancel left over from an earlier save
      // would otherwise stop this write at the first document. SaveAs reads the flag after this
      // returns.
      m_bWriteDocumentsAsXMLCancelled = false;
      if (m_oProgressDialog == null)
        DoProgressDialog(ref m_bWriteDocumentsAsXMLCancelled, WriteDocumentsAsXML, new DialogProgressViewModel.ProgressProcess(WriteDocumentsAsXML_OnCancel));
      else
        WriteDocumentsAsXML(null);
    }

    /// <summary>
    /// Only raises the flag; the write loop checks it before each document, so the document being
    /// written is finished first.
    /// </summary>
    private void WriteDocumentsAsXML_OnCancel(DialogProgressViewModel pDialogProgress)
    {
      m_bWriteDocumentsAsXMLCancelled = true;
    }

    /// <summary>
    /// Finds the first ADMS config whose source path occurs in the file name (an ordinal,
    /// case-sensitive substring test). It returns true if that config's hyperlink mode is nonzero,
    /// and false if no config matches. An exception from one config is swallowed and the loop moves
    /// on to the next config.
    /// </summary>
    public bool IsDMSHyperlinkModeAbsoluteOrRelative(string pFileName)
    {
      bool result = false;
      foreach (ADMSConfig config in _dmsManager.ADMSConfigs)
      {
        try
        {
          if (config.DMS.SourcePath != null && pFileName.Contains(config.DMS.SourcePath))
          {
            result = (DMSDocumentProperties.DMSHyperlinkMode)(config.DMS.HyperlinkMode) != 0;
            break;
          }
        }
        catch { }

      }
      return result;
    }

    /// <summary>
    /// Writes one File element per document through the writer that SaveAs stored in
    /// m_oXmlTextWriter. Each element holds the stored path, the category and the pages.
    /// </summary>
    private void WriteDocumentsAsXML(DialogProgressViewModel pDialogProgress)
    {
      int progress = 0;
      foreach (PageSetDocument fileItem in m_oPageSetDocumentList)
      {
        if (m_bWriteDocumentsAsXMLCancelled)
          break;

        if (pDialogProgress != null)
        {
          // The counter is incremented before the division, so the last document reports 1.0; the
          // third of four reports 0.75.
          m_oProgressDialog.Progress = (float)(
            ++progress
            ) /
            m_oPageSetDocumentList.Count;
          // The message is reassigned only when it differs, so it is not set again for every
          // document.
          if (m_oProgressDialog.Message != CoreLoc.Translated.StrPageSetSaving)
            m_oProgressDialog.Message = CoreLoc.Translated.StrPageSetSaving;
          m_oProgressDialog.SecondaryMessage = Path.GetFileName(fileItem.FileName);
        }

        String pFileName = String.Empty;

        m_oXmlTextWriter.WriteStartElement(KEY_FILE);

        // An ADMS document keeps its full name unless four conditions all hold: relative paths are
        // on, the page set itself lives on ADMS, the document lies under the page set's DMS source
        // path, and the matching config's hyperlink mode is nonzero. Only then is a relative URI
        // stored.
        if (_dmsManager.IsADMS(fileItem.FileName)) //Item ist from ADMS
        {
          pFileName = fileItem.FileName;

          if (m_bUseRelativePaths && m_oDMSDocument != null && fileItem.FileName.Contains(m_oDMSDocument.DMS.SourcePath) && IsDMSHyperlinkModeAbsoluteOrRelative(fileItem.FileName))
          {
            // The path is made relative to the page set's remote file URI. The text of a relative
            // Uri is percent-escaped, and BBUrlDecode turns it back into a readable path.
            Uri baseOb = new Uri(DMSManager.GetURI(m_oDMSDocument.RemoteFilePath));
            pFileName = WebUtil.BBUrlDecode(baseOb.MakeRelativeUri(new Uri(DMSManager.GetURI(pFileName))).ToString(), true);
          }
        }
        else
        {
          pFileName = fileItem.FileName;

          // A local path is made relative to the folder of m_sFileName, which SaveAs has already
          // switched to the new target. If that fails, the absolute path is kept without any
          // message.
          if (m_bUseRelativePaths && m_oDMSDocument == null) // Can't use relative paths if the page set is stored on ADMS.
          {
            try
            {
              pFileName = Win32Util.GetRelativePath(System.IO.Path.GetDirectoryName(m_sFileName), pFileName);
            }
            catch
            {
            }
          }
        }

        // The stored path is written as CDATA both before and after the category and the pages.
        WriteCData(pFileName);
        m_oXmlTextWriter.WriteElementString(KEY_CATEGORY, fileItem.Category );

        // Pages are looked up by the document's full FileName, not by the relative form that was
        // written.
        WritePages(fileItem.FileName, m_oXmlTextWriter);

        WriteCData(pFileName);

        m_oXmlTextWriter.WriteEndElement();
      }
    }

    /// <summary>
    /// Writes the path as CDATA between a line break and indentation text, so it sits on its own
    /// line in the indented output. CDATA keeps characters such as &amp; in the path unescaped.
    /// </summary>
    private void WriteCData(string pPath)
    {
        m_oXmlTextWriter.WriteString("\r\n    ");
        m_oXmlTextWriter.WriteCData(pPath);
        m_oXmlTextWriter.WriteString("\r\n  ");
    }
    #endregion WriteToXML

    #region Save
    /// <summary>
    /// Save the current file.
    /// </summary>
    /// <param name="pFileName">The file path to save as.</param>
    /// <returns>true if succesful, otherwise false.</returns>
    /// <exception cref="Exception">File saving failed.</exception>
    public bool SaveAs( string pFileName, ADMSDocument pDMSDocument, Func<bool> pCheckInAction  )
    {
      // If the last page set rebuild was cancelled, nothing is written and the save reports
      // failure.
      if ( m_bRebuildPageSetListCancelled )
        return false;

      // tmp and bFileMoved are read in the finally block: the first to delete the temp file, the
      // second to decide whether to restore the old name and DMS document.
      string tmp = null;
      bool bFileMoved = false;
      // Save old settings.
      // These are restored if the save fails before the file is moved, or if the check in of the .bex file fails.
      String sOldFileName = m_sFileName;
      ADMSDocument doOld = m_oDMSDocument;

        // Declared outside the try block so the finally block can close the stream on every exit
        // path.
        FileStream tempFileStream = null;        
        try
      {
        // An auto-exported drawing log is built and saved before the page set, and opened if
        // requested. If it fails to save, the page set save still goes on.
        if( DrawingLogCreated && DrawingLogOptions.AutoExport )
        {
            DrawingLog.PageSetDrawingLog drawingLog = DrawingLog.PageSetDrawingLog.CreateDrawingLog(DrawingLogOptions, _dmsManager);
            if (drawingLog != null && drawingLog.Save())
            {
                if (DrawingLogOptions.ShouldOpenDocument)
                    drawingLog.Open();
            }
        }

        // Creates the target folder if it is missing, so the later move has a destination.
        string path = Path.GetDirectoryName(pFileName);
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        // Everything is written to a temp file first, so the existing page set stays intact if
        // writing fails or is cancelled. GetTempFileName creates an empty file, which
        // FileMode.Create truncates and reuses.
        tmp = Path.GetTempFileName();
        tempFileStream = new FileStream(tmp, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
        XmlTextWriter xmlTextWriter = new XmlTextWriter(tempFileStream, System.Text.Encoding.UTF8);

        bool bSettingChanged = false;

        // The comparison ignores case, so saving under the same path in different case is not a
        // change. On a real change, the name and DMS document switch now, because the relative
        // paths written for documents are computed from them. The finally block switches them back
        // if the file is never moved.
        if (m_sFileName.Equals(pFileName, StringComparison.OrdinalIgnoreCase) == false)
        {
          m_sFileName = pFileName;
          m_oDMSDocument = pDMSDocument;
          bSettingChanged = true;
        }
        

        xmlTextWriter.Formatting = Formatting.Indented;
        xmlTextWriter.Indentation = 2;

        xmlTextWriter.WriteStartDocument();

        xmlTextWriter.WriteStartElement(KEY_PAGESET_HEADER);

        // The version is always written as 1.0, and m_dVersion is set to match.
        m_dVersion = 1.0;
        xmlTextWriter.WriteAttributeString(KEY_PAGESET_VERSION, m_dVersion.ToString(PDFUtil.NFI));

        xmlTextWriter.WriteElementString(KEY_PAGE_SORT, ((int)m_ePageSort).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_PAGE_SHOW_SETTING, m_iShowSetting.ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_PAGE_SORT_TYPE, ((int)m_ePageSortType).ToString(PDFUtil.NFI));

        xmlTextWriter.WriteStartElement(KEY_ADDENDUM_KEY);
        // In Binary filter mode the addendum key element holds the auto revision filter; in other
        // modes it holds the addendum key. The wildcard element always holds the addendum key, so
        // outside Binary mode both elements carry the same text.
        String sCaseInsensitiveFilter = m_eRevisionFilter == RevisionFilter.Binary ? m_sAutoRevisionFilter : m_sAddendumKey;
        xmlTextWriter.WriteCData(sCaseInsensitiveFilter);
        xmlTextWriter.WriteEndElement(); // Revision_Filter

        xmlTextWriter.WriteStartElement(KEY_WILDCARD_FILTER);
        xmlTextWriter.WriteCData(m_sAddendumKey);
        xmlTextWriter.WriteEndElement(); // Revision_Filter

        xmlTextWriter.WriteElementString(KEY_ADDENDUM_FIELD, ((int)m_eAddendumField).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_CATEGORY_TYPE, ((int)m_eCategoryType).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_CATEGORIZE_BY, ((int)m_eCategorizeBy).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_PREVIOUS_REVISION_ACTION, ((int)m_ePreviousRevisionAction).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_ADDENDUM_ACTION, ((int)m_eAddendumAction).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_REVISION_FILTER, ((int)m_eRevisionFilter).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_USE_RELATIVE_PATHS, (m_bUseRelativePaths ? 1 : 0).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_COPY_MARKUPS, (m_bCopyMarkups ? 1 : 0).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_UNFLATTEN_MARKUPS, (m_bUnflattenMarkups ? 1 : 0).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_FLATTEN_MARKUPS, (m_bFlattenMarkups ? 1 : 0).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_STAMP_PREVIOUS, (m_bStampPrevious ? 1 : 0).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_SORT_BY_TAG, (m_bSortByTag ? 1 : 0).ToString(PDFUtil.NFI));
        xmlTextWriter.WriteElementString(KEY_STACK_MULTI_PAGE_DOCS, (m_bStackMultiPageDocs ? 1 : 0).ToString(PDFUtil.NFI));


        // Writes one Folder element per folder, in CDATA; a null or empty list writes none.
        if (m_oFolderList != null && m_oFolderList.Count > 0)
        {
          foreach (string path2 in m_oFolderList)
          {
            xmlTextWriter.WriteStartElement(KEY_FOLDER);
            xmlTextWriter.WriteCData(path2);
            xmlTextWriter.WriteEndElement();
          }
        }

        // WriteDocumentsAsXML receives only a progress dialog, so the writer is passed to it
        // through this field.
        if (m_oPageSetDocumentList != null && m_oPageSetDocumentList.Count > 0)
        {
          this.m_oXmlTextWriter = xmlTextWriter;
          DoWriteDocumentsAsXML();
        }

        // A cancelled document write abandons the save. The target file is untouched, and the
        // finally block closes and deletes the temp file and restores the old name.
        if(m_bWriteDocumentsAsXMLCancelled)
          return false;

        // Batch search data is optional and is written only when present.
        if( m_oBatchSearchData != null )
        {
            m_oBatchSearchData.ExportToXMLNode(xmlTextWriter);
        }

        WriteCategoryStates(xmlTextWriter);
        WriteCategories(xmlTextWriter);

        WriteTagFields(_tagFieldManager, xmlTextWriter);
        WriteDrawingLogFields(xmlTextWriter);
        
        // Closing the XmlTextWriter flushes and closes the underlying temp stream. The stream must
        // be closed before File.Move can take the file.
        xmlTextWriter.WriteEndElement(); // End Header
        xmlTextWriter.WriteEndDocument();
        xmlTextWriter.Close();

        string saveFilePath = pFileName;

        // The file goes to the DMS local copy instead when the page set has a DMS document, a
        // check-in callback is given and the local copy's path differs from the requested one.
        // m_sFileName follows that path.
        if ( m_oDMSDocument != null && pCheckInAction != null && !m_oDMSDocument.LocalFileName.Equals( saveFilePath, StringComparison.OrdinalIgnoreCase ) )
        { // This is to handle the case of checking out a .bex file while within a document.
            saveFilePath = m_oDMSDocument.LocalFileName;
            m_sFileName = saveFilePath;
        }

        // An existing target that is read-only, or is an available, valid DMS project file, needs
        // checks first. The DMS update check runs, then the checkout state is read, and the save
        // is refused with a message unless the file is writable and is checked out to this user or
        // rogue.
        if (File.Exists(saveFilePath))
        {
          System.IO.FileInfo fi = new System.IO.FileInfo(saveFilePath);

          if( fi.IsReadOnly || ( m_oDMSDocument != null && m_oDMSDocument.IsProjectFileAndValid() && m_oDMSDocument.IsAvailable(true) ) )
          {
                if (DoCheckForUpdateDMS() == false)
                    return false;

                // With no DMS document the checkout state is only a default. The test below then
                // depends on the read-only attribute alone, because the DMS part requires a
                // document.
                ADMSCheckoutState pageSetCheckOutState = m_oDMSDocument != null ? m_oDMSDocument.GetCheckoutState(true) : default(ADMSCheckoutState);

                bool canOverWriteReadOnly = ( pageSetCheckOutState == ADMSCheckoutState.ToMe || pageSetCheckOutState == ADMSCheckoutState.Rogue );

                // A new FileInfo is created because FileInfo caches attributes from its first
                // read; the fresh one reflects the file after the DMS update check.
                System.IO.FileInfo fi2 = new System.IO.FileInfo(saveFilePath);
                if (fi2.IsReadOnly || (m_oDMSDocument != null && m_oDMSDocument.IsProjectFileAndValid() && ( canOverWriteReadOnly == false ) ) )
                {
                    _messageManager.DoErrorMessage(CoreLoc.Translated.ErrMsgBEXCouldNotBeSaved + " '" + saveFilePath + "' " + CoreLoc.Translated.MsgIsReadOnly);
                    return false;
                }
          }
          // The old file is deleted first because File.Move throws when the destination already
          // exists.
          File.Delete(saveFilePath);
        }

        // Move the temp file to the actual location
        File.Move(tmp, saveFilePath);
        // From here the new file is in place. The finally block no longer restores the old name,
        // and the temp file no longer exists to delete.
        bFileMoved = true;

        // Check-in runs after the move. If it fails, the old name and DMS document come back and
        // false is returned, even though the new file is already written. If it succeeds after a
        // change of target, the previous DMS document is closed when it is a valid project file.
        if( m_oDMSDocument != null && pCheckInAction != null )
        {
          if( pCheckInAction() == false )
          {
            m_sFileName = sOldFileName;
            m_oDMSDocument = doOld;
            return false;
          }
          else if( bSettingChanged && doOld != null )
          {
              if(doOld.IsProjectFileAndValid())
                doOld.CloseDMSDocument();
          }
        }

        // Notifies Redline.Core that the page set was saved.
        if( String.IsNullOrEmpty( saveFilePath ) == false )
          Redline.Core.DoPageSetSaved( this );

        // The dirty flag is cleared only on this full-success path; every failure return leaves it
        // as it was.
        m_bIsDirty = false;

        return true;

      }
      catch (Exception oEx)
      {
       // Any exception is shown to the user, reported and turned into a false result; the finally
       // block still runs.
       _messageManager.DoErrorMessage(oEx.Message);
        PDFUtil.Report.Err(oEx);
        return false;
      }
      finally
      {
        // Runs on every exit, including the early returns for cancel and read-only. It closes the
        // temp stream, restores the name and DMS document if the file was not moved, and deletes
        // any leftover temp file while ignoring errors. Last, it rebuilds the CRC info for
        // whichever file name is now current.
        if (tempFileStream != null) { tempFileStream.Close(); };
        if (!bFileMoved) { m_sFileName = sOldFileName; m_oDMSDocument = doOld; }
        if (tmp != null && File.Exists(tmp)) { try { File.Delete(tmp); } catch { } }
        m_oFileCRCInfo = new FileCRCInfo( m_sFileName, false );
      }
    }

    /// <summary>
    /// Checks the dirty flag.
    /// </summary>
    /// <returns>true if the page set is dirty.</returns>
    public bool IsDirty()
    {
      // A DMS document that can be checked in counts as dirty even when nothing changed locally;
      // otherwise the flag decides.
      if (m_oDMSDocument != null && m_oDMSDocument.CanCheckIn(false))
        return true;
      else
        return m_bIsDirty;
    }
    #endregion Save
    #region Properities

    /// <summary>
    /// Reads and writes the raw flag without the DMS test that IsDirty applies; the setter does not
    /// compare values.
    /// </summary>
    public bool Dirty
    {
      get { return m_bIsDirty; }
      set { m_bIsDirty = value; }
    }

    /// <summary>
    /// Needs the document list to be non-null, unlike DocumentDictionaryCount, which returns 0 for
    /// a missing dictionary.
    /// </summary>
    public int DocumentCount
    {
      get
      {
          return m_oPageSetDocumentList.Count;
      }
    }

    public int DocumentDictionaryCount
    {
      get
      {
          if (m_oDocumentDictionary != null)
            return m_oDocumentDictionary.Count;
          else
            return 0;
      }
    }

    /// <summary>
    /// Like the other setters here, it marks the set dirty only when the value actually changes.
    /// </summary>
    public PageSortBy SortBy
    {
      get { return m_ePageSort; }
      set
      {
        if (m_ePageSort != value)
        {
          m_ePageSort = value;
          m_bIsDirty = true;
        }
      }
    }

    /// <summary>
    /// Maps the label preferences to show-setting codes 0 to 5, and the first match wins. Both
    /// labels give 0, page label only 1, document label only 2, sheet name and number 3, and number
    /// only 4. Everything else gives 5, including sheet name alone or nothing selected.
    /// </summary>
    private int PreferenceShowSetting
    {
      get
      {
        int showSetting;
        if (WinPreferences.Keg.PageSetShowDocumentLabel && WinPreferences.Keg.PageSetShowPageLabel) showSetting = 0;
        else if (WinPreferences.Keg.PageSetShowPageLabel) showSetting = 1;
        else if (WinPreferences.Keg.PageSetShowDocumentLabel) showSetting = 2;
        else if (WinPreferences.Keg.PageSetShowSheetName && WinPreferences.Keg.PageSetShowSheetNumber) showSetting = 3;
        else if (WinPreferences.Keg.PageSetShowSheetNumber) showSetting = 4;
        else showSetting = 5;

        return showSetting;
      }
    }

    public int ShowSetting
    {
      get { return m_iShowSetting; }
      set
      {
        if (m_iShowSetting != value)
        {
          m_iShowSetting = value;
          m_bIsDirty = true;
        }
      }
    }

    /// <summary>
    /// These getters decode ShowSetting. The document label shows for 0 and 2, the page label for 0
    /// and 1, the sheet name for 3 and 5, and the sheet number for 3 and 4.
    /// </summary>
    public bool PageSetShowDocumentLabel
    {
        get { return m_iShowSetting == 0 || m_iShowSetting == 2; }
    }

    public bool PageSetShowPageLabel
    {
        get { return m_iShowSetting == 0 || m_iShowSetting == 1; }
    }

    public bool PageSetShowSheetName
    {
        get { return m_iShowSetting == 3 || m_iShowSetting == 5; }
    }

    public bool PageSetShowSheetNumber
    {
        get { return m_iShowSetting == 3 || m_iShowSetting == 4; }
    }

    public PageSortType SortType
    {
      get { return m_ePageSortType; }
      set
      {
        if (m_ePageSortType != value)
        {
          m_ePageSortType = value;
          m_bIsDirty = true;
        }
      }
    }

    public String AddendumKey
    {
      get { return (m_sAddendumKey); }
      // Runs even for an unchanged value when the set is already dirty. Every run calls
      // UpdateAddendumKey and marks the set dirty.
      set { if (m_sAddendumKey != value || m_bIsDirty) { m_sAddendumKey = value; UpdateAddendumKey(); m_bIsDirty = true; } }
    }

    public AddendumFieldType AddendumField
    {
      get { return (m_eAddendumField); }
      set { if (m_eAddendumField != value) { m_eAddendumField = value; m_bIsDirty = true; } }
    }

    /// <summary>
    /// A stored Default resolves to the user preference. The WDefualt property below returns the
    /// raw value, Default included, which is what SaveAs writes.
    /// </summary>
    public PreviousRevisionAction PreviousRevisionActionValue
    {
      get
      {
        if (m_ePreviousRevisionAction == PreviousRevisionAction.Default)
        {
          return WinPreferences.Keg.PageSetDefaultPreviousRevisionAction;
        }
        else
          return m_ePreviousRevisionAction;
      }
    }

    public PreviousRevisionAction PreviousRevisionActionValueWDefualt
    {
      set
      {
        if (m_ePreviousRevisionAction != value) { m_ePreviousRevisionAction = value; m_bIsDirty = true; }
      }
      get { return (m_ePreviousRevisionAction); }
    }

    /// <summary>
    /// Resolves a stored Default to the preference, like PreviousRevisionActionValue;
    /// AddendumActionValueWDefault exposes the raw value.
    /// </summary>
    public AddendumAction AddendumActionValue
    {
      get
      {
        if (m_eAddendumAction == AddendumAction.Default)
        {
          return WinPreferences.Keg.PageSetDefaultAddendumAction;
        }
        else
          return m_eAddendumAction;
      }
    }

    public AddendumAction AddendumActionValueWDefault
    {
      set { if (m_eAddendumAction != value) { m_eAddendumAction = value; m_bIsDirty = true; } }
      get { return (m_eAddendumAction); }
    }

    /// <summary>
    /// Changing to any mode except Wildcard also runs UpdateAddendumKey before the set is marked
    /// dirty.
    /// </summary>
    public RevisionFilter RevisionFilterValue
    {
      set
      {
        if (m_eRevisionFilter != value)
        {
          m_eRevisionFilter = value;
          if (value != RevisionFilter.Wildcard)
            UpdateAddendumKey();
          m_bIsDirty = true;
        }
      }
      get { return (m_eRevisionFilter); }
    }

    public bool CanBatchMatch
    {
      // Reads false whenever adding files was cancelled, whatever value was stored.
      get { return m_bCanBatchMatch && !FileAddCancelled; }
      set { m_bCanBatchMatch = value; }
    }

    public bool BatchMatchInProgress { get; set; }

    public bool CanCloseDocuments
    {
      get { return m_bCanCloseDocuments; }
      set { m_bCanCloseDocuments = value; }
    }

    public bool CanCloseDocumentsOnActivate { get; private set; }

    #endregion Properities

    #region Rebuild
    /// <summary>
    /// Full rebuild and update of the SetsListView.
    /// </summary>
    private void RebuildAndUpdatePageSet()
    {
      // A full rebuild always marks the page set dirty.
      m_bIsDirty = true;

      // Note the prefernces are not taken into account when updating here, see HyperLink 1254.
      bool bCanCloseDocument = CanCloseDocuments;
      // During the rebuild and update, documents may not be closed, and batch matching is enabled
      // only when a revision filter is active. Afterwards CanBatchMatch is always false and
      // CanCloseDocuments gets its earlier value back.
      CanCloseDocuments = false;
      CanBatchMatch = (m_eRevisionFilter != RevisionFilter.Off); //Non-revision doesn't need Batch Match. It just need grouping.

      RebuildPageSet(softReset: false, updateUI: true); // Full page set rebuild.

      // The batch match type is forced to SlipSheet only around DoPageSetUpdate, and only when
      // copying or stamping markups; it is then restored.
      var lastType = m_eBatchMatchType;
      if (CopyMarkups || StampPrevious)
      {
        // Always compare sheets instead of documents if we are copying or stamping markups from sheet to sheet.
        // There is no point in creating the hidden documents until the user has to input markups
        // at which point the user is then asked the choice between sheets and files.
        m_eBatchMatchType = SetsBatchMatchType.SlipSheet;
      }

      Redline.Core.DoPageSetUpdate(this);

      if (CopyMarkups || StampPrevious)
      {
        m_eBatchMatchType = lastType;
      }

      CanBatchMatch = false;
      CanCloseDocuments = bCanCloseDocument;
    }
    #endregion Rebuild 

    #region Add file

    /// <summary>
    /// Stores the names in a field for the progress callback and runs that callback in a
    /// cancellable progress dialog. It returns true only when the add was not cancelled. In that
    /// case tag fields are marked dirty and the set is fully rebuilt. A failed DMS check, a cancel
    /// or an exception returns false.
    /// </summary>
    public bool AddFiles(String[] pFileNames)
    {
      try
      {
        if (DoCheckForUpdateDMS() == false)
          return false;

        m_sFilesToAdd = pFileNames;


        m_oProgressDialog = new DialogProgressViewModel("", true);
        m_bAddCancelled = false;

        m_oProgressDialog.OnProgressProcess += new DialogProgressViewModel.ProgressProcess(AddFilesProgress_OnProcess);
        m_oProgressDialog.OnProgressCancel += new DialogProgressViewModel.ProgressProcess(AddFilesProgress_OnCancel);

        m_oProgressDialog.RunProgressTask(false);

        CleanUpProgressAddFiles(m_oProgressDialog);
        // Cleared so that a later save sees no active dialog and creates its own progress dialog.
        m_oProgressDialog = null;

        if (m_bAddCancelled == false)
        {
          if (TagFieldMgr != null)
            TagFieldMgr.MarkFieldsAsDirty();

          RebuildAndUpdatePageSet();

          return true;
        }
      }
      catch (Exception oEx)
      {
        PDFUtil.Report.Err(oEx);
      }

      return false;
    }

    private void CleanUpProgressAddFiles(DialogProgressViewModel pDialogProgress)
    {
    }

    private void AddFilesProgress_OnCancel(DialogProgressViewModel pDialogProgress)
    {
      // Only raises the flag; the file loop checks it before each file, and the rollback after the
      // loop undoes the partial add.
      m_bAddCancelled = true;
    }

    /// <summary>
    /// Snapshots the document list and dirty flag so a cancel can roll back. DMS list caching is
    /// switched on for the bulk open, and the finally block always clears the cache and switches
    /// caching off. Only the names that OpenMultipleDMSDocuments returns as valid are processed.
    /// </summary>
    private void AddFilesProgress_OnProcess(DialogProgressViewModel pDialogProgress)
    {
        try
        {
            if (m_sFilesToAdd != null)
            {
                bool bRedirectedProjectFile = false;
                HashSet<String> aDirectoryCache = new HashSet<String>();

                List<String> aFilesToOpen = new List<string>(m_sFilesToAdd);

                List<String> aValidOpenFiles;
                bool oldIsDirty = m_bIsDirty;
                List<PageSetDocument> oldDocuments = GetPageSetDocuments();
                m_oProgressDialog.Message = CoreLoc.Translated.StrRequestionInformationFromServer;
                _dmsManager.SetListCachingFlag(true);
                _dmsManager.OpenMultipleDMSDocuments(aFilesToOpen, out aValidOpenFiles, out bRedirectedProjectFile, false, false, true, true);

                int progress = 0;
                foreach (String sFile in aValidOpenFiles)
                {
                    // checks if cancelling.
                    if (m_bAddCancelled)
                        break;

                    // Progress is divided by the number requested, not the number valid: with 4
                    // requested and 3 valid, the bar stops at 0.75.
                    try
                    {
                        // Increments progress bar.
                        m_oProgressDialog.Progress = (float)(++progress) / (float)m_sFilesToAdd.Length;

                        //Skip already opened files
                        if (ContainsFile(sFile))
                        {
                            // Files already in the set are skipped; the warning appears only when
                            // exactly one valid file was given.
                            if (aValidOpenFiles.Count == 1) // Doing a single file drag onto the application, make user aware it's already opened.
                            {
                                StringBuilder builder = new StringBuilder();
                                builder.AppendFormat(CoreLoc.Translated.StrTheFileIsAlreadyInList, Path.GetFileName(sFile));
                                DialogMessage msg = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, builder.ToString());
                                msg.ShowDialog();
                            }
                            continue;
                        }

                        m_oProgressDialog.Message = String.Format("{0} {1}...", CoreLoc.Translated.StrOpening, Path.GetFileName(sFile));
                        String category = String.Empty;
                        int iIndex = -1;

                        // Auto typing derives the category from the category data set, and its
                        // index is not used here. Manual typing uses m_sCategory, and any other
                        // type leaves the category empty.
                        if (m_eCategoryType == CategoryType.Auto)
                        {
                            DataSet oTablis = GetCategoryDataSet();
                            PageSetUtilities.GetCategoryAndIndex(sFile, oTablis, out category, out iIndex);
                        }
                        else if (m_eCategoryType == CategoryType.Manual)
                            category = m_sCategory;

                        // The first document from a repository folder is created with
                        // isDuplicateDirectory false and later ones with true. The folder is
                        // cached only after a document was actually created.
                        String sRepositoryDirectory = _dmsManager.GetDirectory(sFile);
                        bool isDuplicateDirectory = aDirectoryCache.Contains(sRepositoryDirectory);

                        // A null result from FromFile is skipped without a message.
                        PageSetDocument psDocument = PageSetDocument.FromFile(this, sFile, isDuplicateDirectory, _messageManager, _dmsManager, category);
                        if (psDocument != null)
                        {
                            if (isDuplicateDirectory == false) // Single Directory
                                aDirectoryCache.Add(sRepositoryDirectory);

                            m_oPageSetDocumentList.Add(psDocument);
                        }
                    }
                    catch (PDFFileFormateException oEx)
                    {
                        // Only format errors are handled per file, and the loop goes on. Any other
                        // exception ends the whole add in the outer catch, and documents already
                        // added stay in the list.
                        PDFUtil.Report.Err(oEx);
                        _messageManager.DoErrorMessage(oEx.Message);
                    }
                }


                // On cancel, documents missing from the snapshot are closed. The list and dirty
                // flag are then replaced by the snapshot values.
                if (m_bAddCancelled)
                {
                    // close all newly added documents
                    foreach (PageSetDocument psd in m_oPageSetDocumentList)
                    {
                        if (oldDocuments.Contains(psd) == false)
                            psd.CloseIfNotActivated(true);
                    }

                    // restore old file, dirty flags
                    m_oPageSetDocumentList = oldDocuments;
                    m_bIsDirty = oldIsDirty;
                }
            }
        }
        catch (Exception oEx)
        {
            PDFUtil.Report.Err(oEx);
        }
        finally
        {
            _dmsManager.ClearMultipleDMSDocInformationCache();
            _dmsManager.SetListCachingFlag(false);
        }
    }
    #endregion Add file
  }
  #endregion PageSet Bex File Parsing
}
