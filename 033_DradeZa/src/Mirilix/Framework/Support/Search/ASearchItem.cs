/*
 * Defines one contract for items a batch search runs over, with two implementations: one opens a
 * document from a file path and one wraps a document the caller already holds, together with a
 * fixed page list. A caller calls GetDocument first, reads GetPageRange, and finishes with
 * CloseDocument on the same item. GetDocument sets per-item flags: whether the document was
 * already loaded, whether it belongs to the current set in the "Sets" tab, and whether it was
 * already checked out before this item touched it. CloseDocument reads these flags to decide
 * whether to save, check in, release or close the document, and leaves loaded documents alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using DradeZa;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.PDF;
namespace Mirilix.Framework.Support.Search
{
  /// <summary>
  /// Every GetDocument failure returns null, and in most failure paths any checkout or temporary
  /// open the call made is undone first.
  /// </summary>
  public abstract class ASearchItem
  {
    protected ASearchItem()
    {
    }

    public abstract string GetFilename();

    // return PDF document if successful, null otherwise
    public abstract DradeZa.Document GetDocument(DradeZa.Documents pTempDocuments, bool pForEdit = true);

    public abstract List<int> GetPageRange();

    public abstract void CloseDocument(DMSCheckInToken pCheckInToken);
  }

  public class SearchItemFilePath : ASearchItem
  {
    private string mStrFilename;
    /// <summary>
    /// True when the document was found already loaded with a context; CloseDocument then returns
    /// at once, so the item never saves or closes a document it did not open. It starts true, so
    /// CloseDocument does nothing before GetDocument runs.
    /// </summary>
    private bool mBIsActive;
    private DradeZa.Document mDoc;
    private bool mBInCurrentSet = false;
    /// <summary>
    /// Set when editing was allowed without a new checkout, so CloseDocument neither checks in nor
    /// releases a checkout this item did not make.
    /// </summary>
    private bool mBFileAlreadyCheckedOut = false;

    public SearchItemFilePath(string pFilename)
    {
      this.mStrFilename = pFilename;
      this.mBIsActive = true;
      this.mBInCurrentSet = false;
      this.mBFileAlreadyCheckedOut = false;
    }

    public override DradeZa.Document GetDocument(DradeZa.Documents pTempDocuments, bool pForEdit = true)
    {
      // The cached document is reused only for the same temporary collection; with a different
      // collection it is looked up or opened again.
      if (mDoc != null && mDoc.Documents == pTempDocuments)
        return mDoc;

      if (!File.Exists(mStrFilename))
        return null;

      try
      {
        this.mBIsActive = true;
        // Documents already loaded, active or inactive, come first, so the same file is not opened
        // twice.
        this.mDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(this.mStrFilename);

        if (mDoc == null)
        {
          // The item opened this document itself, so CloseDocument may later save and close it.
          this.mBIsActive = false;
          DradeZa.Documents.DocumentOpenResultEnu openResultEnu;
          mDoc = Redline.Core.DMSManager.Open(mStrFilename, false, false, out openResultEnu, pTempDocuments, false);
          if (openResultEnu != DradeZa.Documents.DocumentOpenResultEnu.Success)
            return null;
          // Packages are not searched; the copy just opened is closed only if it went into the
          // temporary collection.
          if (mDoc.IsPackage)
          {
            if (mDoc.Documents == pTempDocuments)
              pTempDocuments.Close(mDoc, false);
            return null;
          }
        }
        else
        {
          // Check to see if it is the current set.
          if (Redline.Core.DockTabs.IsLoaded("Sets"))
          {
            // A document in the current set stays open after CloseDocument, whether or not it was
            // saved.
            Framework.Tabs.DockTabPageSet pageSet = Redline.Core.DockTabs["Sets"] as Mirilix.Framework.Tabs.DockTabPageSet;
            Framework.Tabs.PageSet.PageSetBEXFile pageSetBEXFile = pageSet.PageSetBEXFile;
            if (pageSetBEXFile != null)
              this.mBInCurrentSet = pageSetBEXFile.ContainsDocument(mDoc);
          }
          // Check to see if it is an open/closed document
          this.mBIsActive = !(Redline.Core.FindDocumentContext(mDoc) == null);
        }

        if (mDoc.DMSDocument != null)
        {
          if (pForEdit)
          {
            if (mDoc.DMSDocument.IsAvailable(true))
            {
              // Control.Invoke runs the checkout on the thread that owns the parent control and
              // returns its bool result boxed, hence the cast.
              bool bSuccessfulCheckout = (bool)Redline.Core.Container.ParentControl.Invoke(new HandlerRetBool(delegate { return this.mDoc.DMSDocument.AutomatedCheckout(-1); }));
              if (!bSuccessfulCheckout)
              {
                if (mDoc.Documents == pTempDocuments)
                  pTempDocuments.Close(mDoc, false);
                return null;
              }
            }
            else if (!mDoc.DMSDocument.CanEdit(false))
              return null;
            else
              mBFileAlreadyCheckedOut = true;
          }
        }


        // Needs edit rights both under document security and under a locked archive format; on
        // refusal, only a checkout this call made is released.
        if (mDoc.SecurityEnabled || mDoc.DocCatalog.PDFArchiveFormatIsLocked)
        {
          if (!mDoc.DocSecurityFlags.CanEdit)
          {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat(Properties.Resources.StrTheFileIsProtectedBatch, Path.GetFileName(mDoc.FileName), Properties.Resources.StrBatchLink);
            if (mDoc.DMSDocument != null && pForEdit && !mBFileAlreadyCheckedOut)
              mDoc.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
            if (mDoc.Documents == pTempDocuments)
              pTempDocuments.Close(mDoc, false);
            return null;
          }
        }

        return mDoc;
      }
      catch (Exception)
      {
        // Any exception yields null, and flags and the cached document keep whatever values were
        // set before it.
        return null;
      }
    }

    public override List<int> GetPageRange()
    {
      if (mDoc == null)
        return new List<int>();

      // Returns the Index of each page in catalog order; an item that has no document gives an
      // empty list.
      var pages = mDoc.DocCatalog.Pages;
      var indexes = pages.Select(p => p.Index);
      var retList = indexes.ToList();

      return retList;
    }

    /// <summary>
    /// Example: a document the item opened, changed, outside the set, not checked out before, token
    /// CheckIn: saved, checked in with the token comment, closed. If unchanged with token
    /// UpdateServerCopy, it is closed and its checkout is not released.
    /// </summary>
    public override void CloseDocument(DMSCheckInToken pCheckInToken)
    {
      if (mBIsActive)
        return;

      if (mDoc.IsDirty)
      {
        // Saving happens before any check-in or server update, so those DMS steps follow the saved
        // state.
        mDoc.Save(DradeZa.PreferenceKeg.DocumentSaveMode, -1);

        if (!mBInCurrentSet && !mBFileAlreadyCheckedOut)
        {
          if (mDoc.DMSDocument != null && pCheckInToken != null && mDoc.DMSDocument.CanCheckIn(false))
          {
            switch (pCheckInToken.CheckInMode)
            {
              case CheckInMode.CheckIn:
                mDoc.DMSDocument.AutomatedCheckin(-1, pCheckInToken.Comment);
                break;
              case CheckInMode.UpdateServerCopy:
                mDoc.DMSDocument.AutomatedUpdateCheckout(-1, pCheckInToken.Comment);
                break;
            }
          }
          mDoc.Documents.Close(mDoc, false);
        }
        else if (!mBInCurrentSet)
          mDoc.Documents.Close(mDoc, false);
      }
      else
      {
        if (!mBInCurrentSet)
        {
          mDoc.Documents.Close(mDoc, false);
          // Releasing as unmodified is skipped for UpdateServerCopy, which keeps the checkout, and
          // for checkouts made before this item.
          if (mDoc.DMSDocument != null && pCheckInToken != null && pCheckInToken.CheckInMode != CheckInMode.UpdateServerCopy && !mBFileAlreadyCheckedOut)
            mDoc.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
        }
      }
    }

    public override string GetFilename()
    {
      return mStrFilename;
    }

  }

  /// <summary>
  /// The document is supplied by the caller. Membership in the current set is fixed at
  /// construction, but the loaded flag is recomputed on each GetDocument.
  /// </summary>
  public class SearchItemDocument : ASearchItem
  {
    private DradeZa.Document mDoc;
    private List<int> mPageList;
    private bool mBIsActive;
    private bool mBInCurrentSet = false;
    private bool mBFileOriginallyCheckedOut = false;


    public SearchItemDocument(DradeZa.Document pDocument, IEnumerable<int> pPageRange)
    {
      this.mDoc = pDocument;
      // pPageRange is enumerated once here; later changes to the source do not reach this item.
      this.mPageList = pPageRange.ToList();
      this.mBIsActive = true;
      this.mBInCurrentSet = false;
      this.mBFileOriginallyCheckedOut = false;

      // Check to see if it is the current set.
      if (Redline.Core.DockTabs.IsLoaded("Sets"))
      {
        Framework.Tabs.DockTabPageSet pageSet = Redline.Core.DockTabs["Sets"] as Mirilix.Framework.Tabs.DockTabPageSet;
        Framework.Tabs.PageSet.PageSetBEXFile pageSetBEXFile = pageSet.PageSetBEXFile;
        if (pageSetBEXFile != null)
          this.mBInCurrentSet = pageSetBEXFile.ContainsDocument(pDocument);
      }
    }

    public override DradeZa.Document GetDocument(DradeZa.Documents pTempDocuments, bool pForEdit = true)
    {
      // Check to see if it is an open/closed doc
      this.mBIsActive = !(Redline.Core.FindDocumentContext(mDoc) == null);

      if (mDoc.DMSDocument != null)
      {
        if (pForEdit)
        {
          if (mDoc.DMSDocument.IsAvailable(true))
          {
            bool bSuccessfulCheckout = (bool)Redline.Core.Container.ParentControl.Invoke(new HandlerRetBool(delegate { return this.mDoc.DMSDocument.AutomatedCheckout(-1); }));
            if (!bSuccessfulCheckout)
              return null;
            // Security is checked only right after a new checkout. Release and close happen only
            // when the document is in the temporary collection; otherwise null is returned with
            // the checkout kept.
            if ((mDoc.SecurityEnabled || mDoc.DocCatalog.PDFArchiveFormatIsLocked)
              && !mDoc.DocSecurityFlags.CanEdit)
            {
              var sb = new System.Text.StringBuilder();
              sb.AppendFormat(Properties.Resources.StrTheFileIsProtectedBatch, Path.GetFileName(mDoc.FileName), Properties.Resources.StrBatchLink);
              if (mDoc.Documents == pTempDocuments)
              {
                if (mDoc.DMSDocument != null)
                  mDoc.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
                pTempDocuments.Close(mDoc, false);
              }
              return null;
            }
          }
          else if (!mDoc.DMSDocument.CanEdit(false))
            return null;
          else
            this.mBFileOriginallyCheckedOut = true;
        }
      }

      return mDoc;
    }

    public override List<int> GetPageRange()
    {
      // The stored list itself is returned, so changes a caller makes to it change this item's
      // page range.
      return this.mPageList;
    }

    public override void CloseDocument(DMSCheckInToken pCheckInToken)
    {
      if (mBIsActive)
        return;

      if (mDoc.IsDirty)
      {
        mDoc.Save(DradeZa.PreferenceKeg.DocumentSaveMode, -1);

        if (!this.mBInCurrentSet && !mBFileOriginallyCheckedOut)
        {
          if (mDoc.DMSDocument != null && pCheckInToken != null)
          {
            switch (pCheckInToken.CheckInMode)
            {
              case CheckInMode.CheckIn:
                mDoc.DMSDocument.AutomatedCheckin(-1, pCheckInToken.Comment);
                break;
              case CheckInMode.UpdateServerCopy:
                mDoc.DMSDocument.AutomatedUpdateCheckout(-1, pCheckInToken.Comment);
                break;
            }
          }
          mDoc.Documents.Close(mDoc, false);
        }
        else if (!mBInCurrentSet)
          mDoc.Documents.Close(mDoc, false);
      }
      else
      {
        if (!mBInCurrentSet)
        {
          mDoc.Documents.Close(mDoc, false);
          if (mDoc.DMSDocument != null && pCheckInToken != null && pCheckInToken.CheckInMode != CheckInMode.UpdateServerCopy && !mBFileOriginallyCheckedOut)
            mDoc.DMSDocument.AutomatedReleaseCheckoutNotModified(-1);
        }
      }
    }

    /// <summary>
    /// DMS documents report their remote display path; local ones their base file name.
    /// </summary>
    public override string GetFilename()
    {
      if (mDoc.DMSDocument == null)
      {
        return mDoc.BaseFileName;
      }
      return mDoc.DMSDocument.RemoteFilePathDisplay;
    }
  }
}
