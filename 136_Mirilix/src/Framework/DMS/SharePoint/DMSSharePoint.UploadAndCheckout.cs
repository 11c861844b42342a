/*
 * Uploads a document's local copy to SharePoint and checks it in, undoes checkouts, runs a checkin
 * followed by a checkout, refreshes the local copy when the server copy differs, and reports
 * checkout state. Network calls run inside DialogSharePointProgress.RunProgress delegates, which
 * pass results back through captured locals that are read after RunProgress returns. Checkout
 * state comes from GetCheckedOutState, which finds the file's DataRow through GetDataRow and
 * GetLibraryCollection. It then compares the row's checked-out-by value with the login
 * (MirilixLoginMatches) and with a real name cached in m_MyRealName by SetRealLoggedOnUser. Most
 * entry points call Login() first and return false if it fails, and most exceptions are reported
 * through PDFUtil.Report.Err rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Net;
using System.Web;
using System.Xml;
using System.Net.Mime;
using System.IO;
using System.Xml.Serialization;
using System.Data;
using System.Security.Cryptography.X509Certificates;

using Mirilix.Core.Utilities;
using Mirilix.Framework;
using Mirilix.Framework.DMS.SharePoint.SoapSupport;
using DradeZa;
using DradeZa.Util;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.DMSDialogs;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Framework.DMS.SharePoint
{
   public partial class DMSSharePoint : ADMS
   {
      #region Private Methods

      /// <summary>
      /// Downloads the remote file into a new temp path inside the progress dialog, then replaces
      /// the local file with it. The checkout state is read first and re-applied to the local file
      /// in the finally block, so the document is re-bound with that state on every path. Returns
      /// true only when the download succeeds and the copy does not throw. A copy failure is caught
      /// below, reported, and turns into a false return.
      /// </summary>
      private bool CheckOutFromProgress( DMSSharePointDocument pSharePointDocument, System.DateTime pOnlineLastModified)
      {
         // Set to None before the try so that the finally block has a value even if
         // GetCheckoutState throws.
         ADMSCheckoutState eState = ADMSCheckoutState.None;
         try
         {
            eState = pSharePointDocument.GetCheckoutState(false);
            string sErrMsg = string.Empty;
            bool bDownloadSuccess = false;

            // A new GUID on each call gives each download its own temp file name.
            string sTempFileName = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(System.Guid.NewGuid().ToString(), ".pdf");
            // The delegate reports back only through the captured bDownloadSuccess and sErrMsg,
            // which are examined after RunProgress returns.
            DialogSharePointProgress.RunProgress(
               delegate()
               {
                  bDownloadSuccess = DownloadFile
                  (
                     pSharePointDocument.LocalFileName
                     , pSharePointDocument.RemoteFileName
                     , pOnlineLastModified
                     , sTempFileName
                     , out sErrMsg
                  );
               }
               , false);

            if (bDownloadSuccess)
            {
               try
               {
                  // Errors from releasing the local file are swallowed, so the overwrite below is
                  // still attempted.
                  pSharePointDocument.ReleaseLocalFile();
               }
               catch { }

               // The overwrite flag replaces the existing local file. The temp file is deleted
               // only after a successful copy, so a throwing copy leaves it on disk.
               System.IO.File.Copy(sTempFileName, pSharePointDocument.LocalFileName, true);
               File.Delete(sTempFileName);
            }
            else
            {
               // A failed download with an empty message shows no dialog and just returns false.
               if (!string.IsNullOrEmpty(sErrMsg))
               {
                  Redline.Core.DoErrorMessage(string.Format(Mirilix.Properties.Resources.ErrStrSharePointFormattedDownloadFailed, sErrMsg));
               }
            }
            return bDownloadSuccess;
         }
         catch (Exception ex)
         {
            DradeZa.Util.PDFUtil.Report.Err(ex);
         }
         finally
         {
            // Runs on every path, including the successful return above.
            pSharePointDocument.UpdateLocalFile(pSharePointDocument.LocalFileName, eState);
         }
         return false;
      }

      /// <summary>
      /// Releases the local file and then restores the checkout state read beforehand. There is no
      /// catch: an exception from GetCheckoutState or ReleaseLocalFile reaches the caller, although
      /// in the second case UpdateLocalFile still runs first.
      /// </summary>
      private void ReleaseLocalForReplaceFileName(DMSSharePointDocument pSharePointDocument)
      {
         ADMSCheckoutState eState = pSharePointDocument.GetCheckoutState(false);
         try
         {
            pSharePointDocument.ReleaseLocalFile();
         }
         finally
         {
            pSharePointDocument.UpdateLocalFile(pSharePointDocument.LocalFileName, eState);
         }
      }

      /// <summary>
      /// Saves a dirty document, uploads the local file, and then checks it in unless
      /// pUploadOnlyNoCheckin is set. It may prompt for required metadata first. Returns true only
      /// when a CheckInFile call returns true and no metadata prompt was cancelled.
      /// pLocalUploadedFlag reports separately whether the upload reached the server, which is the
      /// only success signal in upload-only mode. When the upload fails and MustCheckIn is set, the
      /// checkout is undone through UndoCheckOutFile.
      /// </summary>
      internal bool UploadFile(DMSSharePointDocument pSharePointDocument, string pComments, Boolean bDirtyOnly, out bool pLocalUploadedFlag, bool pUploadOnlyNoCheckin, int iSaveButtonIndex)
      {
         bool bResult = false;
         // Even the early returns below pass through the finally block, which sets this flag from
         // bLocalUploadedFlag and clears MustCheckIn.
         pLocalUploadedFlag = false;
         // A local copy is needed because C# does not allow out parameters to be used inside
         // anonymous methods.
         bool bLocalUploadedFlag = false;
         // Separates a failed checkin from one that was never tried, so that only the first case
         // is logged at the end.
         bool bAttemptedCheckin = false;
         try
         {
            if(!Login())
               return false;

            DradeZa.Document oDocument = pSharePointDocument.Document;
            // The file on disk must contain the edits before it is uploaded. A failed or declined
            // save aborts with false.
            if (oDocument != null && oDocument.IsDirty)
            {
               if (!oDocument.Save(APreferences.Keg.DocumentSaveMode, iSaveButtonIndex))
                  return false;
            }

            if (pComments == null)
               pComments = "";

            // Both values are set inside the delegate and turned into user messages only after the
            // progress dialog returns.
            bool bFileTooLarge = false;
            string sUploadError = string.Empty;
            DialogSharePointProgress.RunProgress
            (
               delegate()
               {
                  // bIsCheckIn is true when required-metadata entry was cancelled (m_bDidShowValidateMarksPrompt) and the
                  // document does not require check-in. While it is true, the check-in call below
                  // is skipped.
                  bool bIsCheckIn = m_bDidShowValidateMarksPrompt && !pSharePointDocument.DMSRequiresCheckInCheckOut;
                  try
                  {
                     if (UploadFileToRemote(pSharePointDocument.LocalFileName, pSharePointDocument.RemoteFileName, out bFileTooLarge, out sUploadError))
                     {
                        bLocalUploadedFlag = true;
                        // In upload-only mode bResult stays false even after a successful upload.
                        // Callers such as CheckInCheckOutUndoCheckOut read pLocalUploadedFlag
                        // instead.
                        if (pUploadOnlyNoCheckin)
                           bResult = false;
                        else
                        {
                           if (pSharePointDocument.CanCheckIn(true))
                           {
                              // m_asDocLibraryTitles maps a library folder to its metadata key. The user is
                              // prompted only when m_asDocLibraries lists that key, and only for new documents
                              // or when bIsCheckIn is already set.
                              string sSharePointMetadataKey = m_asDocLibraryTitles[pSharePointDocument.LibraryFolder];

                              if (!string.IsNullOrEmpty(sSharePointMetadataKey) && m_asDocLibraries.Contains(sSharePointMetadataKey))
                              {
                                 // Existing documents are prompted here only if an earlier prompt
                                 // was already cancelled. For new documents the prompt always
                                 // appears when the library is listed.
                                 if (pSharePointDocument.NewDocument || bIsCheckIn)
                                 {
                                    DradeZa.Util.PDFUtil.Report.Err(Mirilix.Properties.Resources.ErrStrSharePointEmptyRequiredMetadata);
                                    Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointEmptyRequiredMetadata);
                                    Properties(pSharePointDocument);
                                    // bIsCheckIn is recomputed because the prompt may set m_bDidShowValidateMarksPrompt if the
                                    // user cancels.
                                    bIsCheckIn = m_bDidShowValidateMarksPrompt && !pSharePointDocument.DMSRequiresCheckInCheckOut;
                                 }
                              }
                              // A cancelled prompt, with no check-in requirement on the document,
                              // skips the check-in call entirely.
                              if (!bIsCheckIn)
                              {
                                 bAttemptedCheckin = true;
                                 bResult = m_oLockedRequestListsSvc.CheckInFile(pSharePointDocument.RemoteFileName, pComments, "0");
                              }
                           }
                        }
                     }
                     else if (pSharePointDocument.MustCheckIn)
                     {
                        // if we couldn't uplkoad as a note, as the file is still checked
                        // out, we need to undo checkout below.
                        UndoCheckOutFile(pSharePointDocument, true);
                     }
                  }
                  catch (System.Web.Services.Protocols.SoapException spException)
                  {
                     // Any SoapException from the upload or the checkin ends here. Only the
                     // required-properties fault triggers the metadata prompt, but in both cases
                     // one further CheckInFile is attempted unless bIsCheckIn is set.
                     bool bUseRequiredLookup = false;
                     // Detection depends on the fault detail containing this exact English text.
                     if (spException.Detail != null && !string.IsNullOrEmpty(spException.Detail.InnerText))
                     {
                        // "You must fill out all required properties before checking in this document"
                        if (spException.Detail.InnerText.Contains("You must fill out all required properties before checking in this document"))
                        {
                           bUseRequiredLookup = true;
                        }
                     }
                     try
                     {
                        if (bUseRequiredLookup)
                        {
                           DradeZa.Util.PDFUtil.Report.Err(Mirilix.Properties.Resources.ErrStrSharePointEmptyRequiredMetadata);
                           Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointEmptyRequiredMetadata);
                           Properties(pSharePointDocument);
                           bIsCheckIn = m_bDidShowValidateMarksPrompt && !pSharePointDocument.DMSRequiresCheckInCheckOut;
                        }
                        else
                           DradeZa.Util.PDFUtil.Report.Err(spException);

                        if (!bIsCheckIn)
                        {
                           bAttemptedCheckin = true;
                           bResult = m_oLockedRequestListsSvc.CheckInFile(pSharePointDocument.RemoteFileName, pComments, "0");
                        }
                     }
                     catch(Exception ex)
                     {
                        // A failure of the retried checkin is only logged, so bResult keeps its
                        // earlier value.
                        DradeZa.Util.PDFUtil.Report.Err(ex);
                     }
                  }
                  catch (System.Exception ex)
                  {
                     DradeZa.Util.PDFUtil.Report.Err(ex);
                  }
               }
               , false);

            // The too-large message takes precedence, and the generic upload error is shown only
            // when the size flag is clear.
            if (bFileTooLarge)
            {
               Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointFileTooLarge);
            }
            else if (!string.IsNullOrEmpty(sUploadError))
            {
               // sUploadError already comes wrapped in parentheses from UploadFileToRemote, so it
               // is appended as it is.
               Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointUploadFailed + sUploadError);
            }
         }
         catch (Exception ex)
         {
            DradeZa.Util.PDFUtil.Report.Err(ex);
         }
         finally
         {
            pSharePointDocument.MustCheckIn = false;
            pLocalUploadedFlag = bLocalUploadedFlag;
         }
         // Checked after the finally block. A cancelled metadata prompt forces false even when a
         // checkin returned true, and the cached checkout state is then left unchanged.
         if (m_bDidShowValidateMarksPrompt)
         {
            PDFUtil.Report.Err("Required metadata entry cancelled by user.  Aborting checkin attempt for file: " + pSharePointDocument.RemoteFileName);
            return false;
         }

         // After a successful checkin the cached state becomes None, so later local checks see the
         // file as not checked out.
         if (bResult)
            pSharePointDocument.SetCachedCheckedOutState(ADMSCheckoutState.None);
         else if (bAttemptedCheckin)
         {
            PDFUtil.Report.Err("Checkin unsuccessful for file: " + pSharePointDocument.RemoteFileName);
         }
         return bResult;
      }

      /// <summary>
      /// Uploads the local file to the remote URL with WebUtil.UploadFile. The five calls pass the
      /// same positional arguments and differ only in the credential, cookie and certificate
      /// arguments. Returns the upload result, or false when an exception occurs. On an exception,
      /// exactly one of the two out values describes the failure, unless the exception message is
      /// null.
      /// </summary>
      private bool UploadFileToRemote(string sLocalFileName, string sRemoteFileName, out bool pbFileTooLargeForSite, out string pErrorOut)
      {
         pbFileTooLargeForSite = false;
         pErrorOut = string.Empty;
         try
         {
            bool bUploadSucceeded = false;
            // The preference is in seconds and WebUtil takes milliseconds, so a value of 60
            // becomes 60000.
            int nTimeout = APreferences.Keg.DMSWebTimeout * 1000;
            // A null user agent string leaves the default user agent to WebUtil.
            string sUserAgentString = APreferences.Keg.DMSSharePointUseDefaultUserAgent ? null : Mirilix.Utilities.WebUtilInfo.GetUserAgentString(false); // Only get userAgent if not doing a default Upload User Agent settings.
            // Credentials are chosen in this order: m_bFormAuth with m_oClaimsCookieCollection, then proxy certificates, then
            // default credentials, then domain credentials, then plain login and password.
            if (m_bFormAuth && m_oClaimsCookieCollection != null)
            {
               // Forms authentication sends both a NetworkCredential and the claims cookie
               // collection.
               bUploadSucceeded = Mirilix.Core.Utilities.WebUtil.UploadFile(
                  sRemoteFileName,
                  sLocalFileName,
                  nTimeout,
                  3,
                  true,
                  true,
                  false,
                  -1,
                  new NetworkCredential(m_oUserName, m_oPassword),
                  m_oClaimsCookieCollection,
                  null,
                  m_bOpenConnectionDialog,
                  sUserAgentString);
            }
            else if (m_bCertAuth && Certificates != null)
            {
               // Certificate authentication sends no credential and no cookies, only the client
               // certificates.
               bUploadSucceeded = Mirilix.Core.Utilities.WebUtil.UploadFile(
                   sRemoteFileName,
                   sLocalFileName,
                   nTimeout,
                   3,
                   true,
                   true,
                   false,
                   -1,
                   null,
                   null,
                   Certificates,
                   m_bOpenConnectionDialog,
                   sUserAgentString);
            }
            else if (b_oInitialIntegratedLogin)
            {
               // Integrated login uses the credentials of the current process identity, not the
               // stored user name and password.
               bUploadSucceeded = Mirilix.Core.Utilities.WebUtil.UploadFile(
                   sRemoteFileName,
                   sLocalFileName,
                   nTimeout,
                   3,
                   true,
                   true,
                   false,
                   -1,
                   CredentialCache.DefaultCredentials,
                   null,
                   null,
                   m_bOpenConnectionDialog,
                   sUserAgentString);
            }
            else if(!string.IsNullOrEmpty(m_oDomain))
            {
               bUploadSucceeded = Mirilix.Core.Utilities.WebUtil.UploadFile(
                  sRemoteFileName,
                  sLocalFileName,
                  nTimeout,
                  3,
                  true,
                  true,
                  false,
                  -1,
                  new NetworkCredential(m_oUserName, m_oPassword, m_oDomain),
                  null,
                  null,
                  m_bOpenConnectionDialog,
                  sUserAgentString);
            }
            else
            {
               // Fallback used when no other mode applies: user name and password with no domain.
               bUploadSucceeded = Mirilix.Core.Utilities.WebUtil.UploadFile(
                  sRemoteFileName,
                  sLocalFileName,
                  nTimeout,
                  3,
                  true,
                  true,
                  false,
                  -1,
                  new NetworkCredential(m_oUserName, m_oPassword),
                  null,
                  null,
                  m_bOpenConnectionDialog,
                  sUserAgentString);
            }
            return bUploadSucceeded;
         }
         catch (System.Exception ex)
         {
            // The check is case-sensitive, so only messages containing the uppercase text set the
            // too-large flag.
            if (ex.Message != null)
            {
               if(ex.Message.Contains("ENTITY TOO LARGE"))
               {
                  pbFileTooLargeForSite = true;
               }
               else
               {
                  // Other messages are wrapped in parentheses to be appended to the upload-failed
                  // text, so a message X becomes "(X)".
                  pErrorOut = string.Format("({0})", ex.Message);
               }
            }
            DradeZa.Util.PDFUtil.Report.Err(ex);
            return false;
         }
      }

      /// <summary>
      /// Undoes the current user's checkout of the remote file. When bCheckForChanges is true, it
      /// first queries the server state and modified date, and it skips the undo if the file
      /// differs from the local copy or is not checked out to this user. When bCheckForChanges is
      /// false, the state stays ToMe and the undo is always attempted. A successful undo resets the
      /// cached state to None. Returns false on login failure, on a skipped undo and on a failed
      /// undo.
      /// </summary>
      internal bool UndoCheckOutFile(DMSSharePointDocument pSharePointDocument, bool bCheckForChanges)
      {
         bool bResult = false;
         bool bChanged = false;
         try
         {
            if( !Login() )
               return false;

            // The ToMe default lets the gate below pass when no change check is requested.
            ADMSCheckoutState eState = ADMSCheckoutState.ToMe;
            if (bCheckForChanges)
            {
               DateTime dtSharePointLastModified;
               bool bFileFound;
               string sLibraryFolder = GetLibraryFolder(pSharePointDocument.RemoteFileName);
               eState = GetCheckedOutState(pSharePointDocument.RemoteFileName
                                           , sLibraryFolder
                                           , out dtSharePointLastModified
                                           , out bFileFound);
               // The local write time is compared with the server's modified date to decide
               // whether the undo should be skipped.
               DateTime dtLocalLastModifiedDate = System.IO.File.GetLastWriteTime(pSharePointDocument.LocalFileName);
               bChanged = isDifferentFile(dtLocalLastModifiedDate, dtSharePointLastModified, out bFileFound);
            }

            bool bAttemtpedUndo = false;
            // If the local and server files differ, or the checkout belongs to someone else or no
            // one, nothing is sent and the method returns false.
            if (!bChanged && eState == ADMSCheckoutState.ToMe)
               DialogSharePointProgress.RunProgress
               (
                  delegate()
                  {
                     try
                     {
                        bAttemtpedUndo = true;
                        bResult = m_oLockedRequestListsSvc.UndoCheckOut(pSharePointDocument.RemoteFileName);
                     }
                     catch (Exception ex)
                     {
                        PDFUtil.Report.Err(ex);
                     }
                  }
                  , false
               );

            if (bResult)
               pSharePointDocument.SetCachedCheckedOutState(ADMSCheckoutState.None);
            else if (bAttemtpedUndo)
            {
               // Logged only when the undo call was actually made, not when the gate above skipped
               // it.
               PDFUtil.Report.Err("UndoCheckout failed for file: " + pSharePointDocument.RemoteFileName);
            }
         }
         catch (Exception ex)
         {
            DradeZa.Util.PDFUtil.Report.Err(ex);
         }
         return bResult;
      }

      /// <summary>
      /// Queries the server's checkout state and updates the cached state only when the two differ.
      /// Returns true when the file is checked out to anyone. Login failure and "not checked out"
      /// both return false. This method has no try block, so exceptions from Login or
      /// GetLibraryFolder reach the caller, while GetCheckedOutState handles its own.
      /// </summary>
      internal bool CheckForUpdatedCheckoutStateOnThread(DMSSharePointDocument pSharePointDocument)
      {
         if(!Login())
            return false;

         DateTime dtLastModified;
         bool bFileFound;
         string sLibraryFolder = GetLibraryFolder(pSharePointDocument.RemoteFileName);
         ADMSCheckoutState eState = GetCheckedOutState( pSharePointDocument.RemoteFileName
                                                      , sLibraryFolder
                                                      , out dtLastModified
                                                      , out bFileFound );

         if (eState != pSharePointDocument.GetCheckoutState(false))
            pSharePointDocument.SetCachedCheckedOutState(eState);

         return eState != ADMSCheckoutState.None;
      }

      /// <summary>
      /// Flag priority: IsCheckoutToMe wins, so passing both flags as true tests only for a
      /// checkout to the current user. With neither flag set, any checkout counts.
      /// </summary>
      internal bool IsSharePointRemoteFileCheckedOut(string sFilenameOnfull, bool IsCheckoutToMe, bool IsCheckouToOthers)
      {
         if(!Login())
            return false;

         DateTime dtLastModified;
         bool bFileFound;
         string sLibraryFolder = GetLibraryFolder(sFilenameOnfull);
         ADMSCheckoutState eState = GetCheckedOutState(sFilenameOnfull
                                                      , sLibraryFolder
                                                      , out dtLastModified
                                                      , out bFileFound );

         if (IsCheckoutToMe)
            return eState == ADMSCheckoutState.ToMe;
         else if (IsCheckouToOthers)
            return eState == ADMSCheckoutState.NotMe;

         return eState != ADMSCheckoutState.None;
      }

      /// <summary>
      /// It will do a checkin, checkout or undo checkout action.
      /// </summary>
      internal bool CheckInCheckOutUndoCheckOut
      (
         DMSSharePointDocument pSharePointDocument
         , bool bCheckin
         , string pComments
         , bool pUploadOnlyNoCheckin
         , int iSaveButtonIndex // saveprompt
         )
      {
         // Three paths. Checkin without upload-only uses CheckInWithComments, followed by a
         // checkout. Checkin with upload-only uses UploadFile and then a checkout. No checkin
         // uploads without checking in. The first path returns true only when the checkin, the
         // availability check and the checkout all succeed, and the other two return whether the
         // upload reached the server.
         bool bResult = false;

         try
         {
            if(!Login())
               return false;

            if (bCheckin)
            {
               bool bLocalUploadedFlag;
               if (!pUploadOnlyNoCheckin)
               {
                  if (this.CheckInWithComments(pSharePointDocument, true, true, out bLocalUploadedFlag, -1)
                     && pSharePointDocument.IsAvailable(false))
                  {
                     if (this.CheckOutDocument(pSharePointDocument, false, false, false))
                     {
                        bResult = true;
                     }
                     else
                     {
                        PDFUtil.Report.Err("Checkin succeeded, but subsequent Checkout failed for file: " + pSharePointDocument.RemoteFileName);
                     }
                  }
               }
               else
               {
                  // This branch passes false for pUploadOnlyNoCheckin, so UploadFile still
                  // attempts the checkin with pComments.
                  bool bUploadSucceeded = this.UploadFile
                     (
                        pSharePointDocument
                        , pComments
                        , false
                        , out bLocalUploadedFlag
                        , false
                        , -1
                        );

                  if (bUploadSucceeded && pSharePointDocument.IsAvailable(false))
                  {
                     if (this.CheckOutDocument(pSharePointDocument, false, false, false))
                     {
                        bResult = true;
                     }
                     else
                     {
                        PDFUtil.Report.Err("Checkin succeeded, but subsequent Checkout failed for file: " + pSharePointDocument.RemoteFileName);
                     }
                  }
                  // Overwrites the value set by the checkout step, so this branch returns whether
                  // the upload reached the server, whatever the checkout result.
                  bResult = bLocalUploadedFlag;
               }
            }
            else
            {
               bool bLocalCheckedInFlag;
               // Upload only, with empty comments. The returned checkin result is ignored and only
               // the uploaded flag is used.
               this.UploadFile(pSharePointDocument, string.Empty, false, out bLocalCheckedInFlag, true, -1);
               bResult = bLocalCheckedInFlag;
            }
         }
         catch (Exception ex)
         {
            PDFUtil.Report.Err(ex);
         }
         return bResult;
      }

      /// <summary>
      /// Brings the local copy in line with the server. If the document has unsaved edits or the
      /// server copy differs, the user must answer Yes to continue. It then undoes the checkout
      /// without a change check. On success it downloads the server copy when the dates differ, or
      /// releases and re-binds the local file when there are only unsaved edits.
      /// </summary>
      internal bool GetLatestVersion(DMSSharePointDocument pSharePointDocument)
      {
         bool bResult = false;
         bool bChanged = false;
         try
         {
            bool bFileFound = true;
            if (!Login())
               return false;

            DateTime dtLastModified;
            string sLibraryFolder = GetLibraryFolder(pSharePointDocument.RemoteFileName);
            // The returned checkout state is not used here; the call is made only for the server's
            // last-modified date.
            GetCheckedOutState( pSharePointDocument.RemoteFileName
                              , sLibraryFolder
                              , out dtLastModified
                              , out bFileFound );

            DateTime dtLocalLastModifiedDate = System.IO.File.GetLastWriteTime(pSharePointDocument.LocalFileName);
            bChanged = isDifferentFile(dtLocalLastModifiedDate, dtLastModified, out bFileFound);

            // Either local unsaved edits or a server difference can be lost by the steps below, so
            // either one triggers the confirmation.
            if ((pSharePointDocument.Document != null && pSharePointDocument.Document.IsDirty) || bChanged)
            {
               DialogQuestion frm = new DialogQuestion();
               String strMessage = string.Format(Mirilix.Properties.Resources.StrFileHasUnsavedChangesContinue, System.IO.Path.GetFileName(pSharePointDocument.RemoteFileName));
               frm.SetupQuestion(Mirilix.Properties.Resources.StrDocumentHasChanged, strMessage, DialogQuestion.DialogQuestionEnum.Yes_No);
               if (frm.ShowDialog(ParentForm) != System.Windows.Forms.DialogResult.Yes)
               {
                  return false;
               }
            }

            // false skips the change check, because the user has already confirmed above.
            if (UndoCheckOutFile(pSharePointDocument, false))
            {
               if (bChanged)
               {
                  // The server date is passed on to DownloadFile through CheckOutFromProgress.
                  CheckOutFromProgress(pSharePointDocument, dtLastModified);
               }
               else if (pSharePointDocument.Document != null && pSharePointDocument.Document.IsDirty)
               {
                  // When nothing changed on the server, nothing is downloaded; the local file is
                  // only released and re-bound with its prior checkout state.
                  ReleaseLocalForReplaceFileName(pSharePointDocument);
               }
            }
         }
         catch (Exception ex)
         {
            PDFUtil.Report.Err(ex);
         }
         return bResult;
      }

      /// <summary>
      /// Downloads the server copy only when the server row exists, isDifferentFile reports a
      /// difference and its bFileExists output is true. Returns true only when that download is
      /// applied. Unlike GetLatestVersion, it uses the document's LibraryFolder directly and asks
      /// the user nothing.
      /// </summary>
      internal bool DownloadIfChanged(DMSSharePointDocument pSharePointDocument)
      {
         bool bResult = false;
         try
         {
            bool bFileFound = true;
            if (!Login())
               return false;

            DateTime dtLastModified;
            GetCheckedOutState( pSharePointDocument.RemoteFileName
                              , pSharePointDocument.LibraryFolder
                              , out dtLastModified
                              , out bFileFound );

            if (bFileFound)
            {
               DateTime dtLocalLastModifiedDate = System.IO.File.GetLastWriteTime(pSharePointDocument.LocalFileName);
               bool bFileExists;
               if (isDifferentFile(dtLocalLastModifiedDate, dtLastModified, out bFileExists))
               {
                  if (bFileExists && CheckOutFromProgress(pSharePointDocument, dtLastModified))
                  {
                     bResult = true;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            PDFUtil.Report.Err(ex);
         }
         return bResult;
      }

      /// <summary>
      /// Finds the file's row and maps its checkout columns to None, ToMe or NotMe. A checkout is
      /// ToMe when MirilixLoginMatches accepts the row's checked-out-by value or when that value
      /// equals the cached m_MyRealName. Any exception gives None, just as a missing row does,
      /// though pFileFound may already be true at that point.
      /// </summary>
      protected ADMSCheckoutState GetCheckedOutState( string pRemoteFileName
                                                    , string pLibraryFolder
                                                    , out DateTime pLastModifiedDate
                                                    , out bool pFileFound)
      {
         pLastModifiedDate          = new DateTime();
         // Stays at MaxValue when no row is found. When a row is found but its date cannot be
         // parsed, TryParse sets the value to MinValue instead.
         pLastModifiedDate          = DateTime.MaxValue;
         pFileFound                 = false;
         string sLibraryFolderOut;

         try
         {
            // The query is always made with pbIsWebDAV false.
            DataRow oRow = GetDataRow(pRemoteFileName, pLibraryFolder, out sLibraryFolderOut, false);
            if(oRow == null)
            {
               return ADMSCheckoutState.None;
            }
            pFileFound = true;
            // These casts throw InvalidCastException for non-string values such as DBNull, and the
            // catch below then returns None.
            string sLastMod = (string)oRow[SP_DATA_LAST_MODIFIED];
            DateTime.TryParse(sLastMod, out pLastModifiedDate);
            string sCheckedOutBy = null;
            string sBackup = null;
            // This is a case-sensitive ordinal string comparison against SP_DATA_YES.
            if ((string)oRow[SP_DATA_CHECKED_OUT] == SP_DATA_YES)
            {
               sCheckedOutBy = (string)oRow[SP_DATA_CHECKED_OUT_BY];

               // Handle domains here
               if (MirilixLoginMatches(this.m_oUserName, this.m_oDomain, sCheckedOutBy))
                  return ADMSCheckoutState.ToMe;

               // The real user name is resolved only once and cached in m_MyRealName. Every later call
               // reuses it.
               if (string.IsNullOrEmpty(this.m_MyRealName))
               {
                  // sBackup becomes the second argument of SetRealLoggedOnUser, and the login
                  // becomes its first.
                  sBackup = this.m_oDomain;
                  if (string.IsNullOrEmpty(sBackup) && !this.b_oInitialIntegratedLogin)
                     if (((string)oRow[SP_DATA_LAST_MODIFIED_BY]).Contains("\\"))
                        sBackup = System.IO.Path.GetDirectoryName((string)oRow[SP_DATA_LAST_MODIFIED_BY]);
                     else
                        sBackup = string.Empty;

                  // With default credentials and no claims support, the login itself is used as
                  // the real name. Otherwise the site is queried, unless an earlier lookup failed
                  // and set m_bConnectToDesignSpaceCancel.
                  if (this.b_oInitialIntegratedLogin && !this.m_oDMSConfig.ClaimsSupported)
                     m_MyRealName = this.m_oUserName;
                  else
                     if (!this.m_bConnectToDesignSpaceCancel)
                        SetRealLoggedOnUser(this.m_oUserName, sBackup);
               }
               // m_MyRealName is the name resolved from the site's user data. A checkout counts as ours
               // when it equals the checked-out-by value, even though the login form did not
               // match.
               if (sCheckedOutBy == this.m_MyRealName)
                  return ADMSCheckoutState.ToMe;
               // The file is checked out, but neither the login form nor the resolved real name
               // matches.
               return ADMSCheckoutState.NotMe;
            }
            return ADMSCheckoutState.None;
         }
         catch (Exception ex)
         {
            PDFUtil.Report.Err(ex);
         }
         return ADMSCheckoutState.None;
      }

      /// <summary>
      /// Resolves the library that holds pRemoteFilePath and returns the XML nodes for one file,
      /// for all items in the folder, or for the given folder list. Returns null, with
      /// pLibraryFolder null, when Login fails. Exceptions, such as an unknown folder, are left to
      /// the caller.
      /// </summary>
      private List<System.Xml.XmlNode> GetLibraryCollection(string pRemoteFileName, string pRemoteFilePath, out string pLibraryFolder, bool pbIsWebDAV, List<string> pFolders = null)
      {
         pLibraryFolder             = null;
         if (!Login())
            return null;

         XmlElement         sInfo          = GetListCollection(pbIsWebDAV);
         Dictionary<string, string>  oLibraries             = GetProjectList(sInfo, false);
         Dictionary<string, string>  oCaseInsensitiveLookup = new Dictionary<string, string>();
         // Lower-cased keys give a case-insensitive lookup. Two library keys that differ only by
         // case make Add throw.
         foreach (string sKey in oLibraries.Keys)
         {
            oCaseInsensitiveLookup.Add(sKey.ToLower(), sKey);
         }
         // The subfolder path is lower-cased, mapped back to the original key and then to the
         // library value. An unmatched path throws KeyNotFoundException, which GetDataRow catches.
         pLibraryFolder = oLibraries[oCaseInsensitiveLookup[GetSubFolderPath(pRemoteFilePath, DMSConfig.HiddenLibraryStr).ToLower()]];

         Dictionary<string, string> dbo = GetProjectList(sInfo, true);
         this.GetListContentType(pLibraryFolder, pRemoteFilePath, dbo);

         // pFolders takes precedence. Otherwise an empty file name queries the whole folder, and a
         // name queries just that file.
         if (pFolders != null)
            return GetFileFolderInfo(pLibraryFolder, pbIsWebDAV, pRemoteFilePath, null, pFolders, null);
         if (string.IsNullOrEmpty(pRemoteFileName))
         {
            return GetFileFolderInfo(pLibraryFolder, pbIsWebDAV, pRemoteFilePath, null, null, null);
         }
         return GetFileFolderInfo(pLibraryFolder, pbIsWebDAV, pRemoteFilePath, System.IO.Path.GetFileName(pRemoteFileName), null, null);
      }

      /// <summary>
      /// Returns the first row whose document name matches the file name and whose library folder
      /// matches pRemoteFilePath, both case-insensitively. Returns null when there is no match or
      /// the query fails. Callers pass a library folder as pRemoteFilePath.
      /// </summary>
      private DataRow GetDataRow(string pRemoteFileName, string pRemoteFilePath, out string pLibraryFolder, bool pbIsWebDAV)
      {
         pLibraryFolder = string.Empty;
         try
         {
            List<XmlNode> docLibraries = GetLibraryCollection(System.IO.Path.GetFileName(pRemoteFileName), pRemoteFilePath, out pLibraryFolder, pbIsWebDAV);
            if (docLibraries == null)
            {
               PDFUtil.Report.Err("Unable to query information on file: " + pRemoteFileName);
               return null;
            }

            // Rows are built from the returned XML nodes, scoped to the same folder value.
            DataTable dt = GetTableFromDataSet(docLibraries, pRemoteFilePath);
            foreach (DataRow row in dt.Rows)
            {
               string checkoutFile = System.IO.Path.GetFileName(pRemoteFileName);
               if (string.Compare((string)row[SP_DATA_DOCUMENT_NAME], checkoutFile, true) == 0)
               {
                  // Without a folder to compare, a name match is not enough, and the first one
                  // ends the search with null.
                  if (string.IsNullOrEmpty(pRemoteFilePath))
                  {
                     return null;
                  }
                  if (string.Compare((string)row[SP_DATA_LIBRARY_FOLDER], pRemoteFilePath, true) == 0)
                  {
                     return row;
                  }
               }
            }
            return null;
         }
         catch (Exception ex)
         {
            DradeZa.Util.PDFUtil.Report.Err(ex, "Unable to query information on file: " + pRemoteFileName);
            return null;
         }
      }

      /// <summary>
      /// Resolves the site's display name for the login in sDomain, with the domain in sNetBIOS,
      /// and stores it in m_MyRealName. It tries several login forms against the user-group
      /// service, falling back to the site's whole user list. When all lookups fail, it sets
      /// m_bConnectToDesignSpaceCancel and stores the composed login string instead.
      /// </summary>
      internal void SetRealLoggedOnUser(string sDomain, string sNetBIOS)
      {
         string sSPUser = string.Empty;
         try
         {
            // With no login there is nothing to look up, and the cached name is cleared.
            if (string.IsNullOrEmpty(sDomain))
            {
               m_MyRealName = null;
               return;
            }
            string sDomainResolved = string.Empty;
            try
            {
               IPAddress tempIP = null;
               // An IP address is turned into a host name by DNS; any other value, or a DNS
               // failure, is used as it is.
               if (IPAddress.TryParse(sNetBIOS, out tempIP))
               {
                  IPHostEntry oHostEntry = System.Net.Dns.GetHostEntry(sNetBIOS);
                  sDomainResolved = oHostEntry.HostName;
               }
               else
               {
                  sDomainResolved = sNetBIOS;
               }
            }
            catch
            {
               sDomainResolved = sNetBIOS;
            }
            char[] chars = new char[] { '\\' };
            sSPUser = string.Format(@"{0}\{1}", sDomainResolved, sDomain).Trim(chars);
            
            XmlElement oResults = null;
            XmlElement oAltResults = null;
            string strClaimsPrefix = "i:0#.w|";

            // Integrated login on SP_2007 or later asks for the current user directly, with no
            // fallbacks; a failure goes to the outer catch.
            if (b_oInitialIntegratedLogin && m_eVersion >= SharePointVersion.SP_2007 )
            {
               oResults = (XmlElement)m_oLockedRequestUserGroupSvc.GetCurrentUserInfo();
            }
            else
            {
               try
               {
                  // Check LoginName for exact match
                  oResults = (XmlElement)m_oLockedRequestUserGroupSvc.GetUserInfo(sSPUser);
               }
               catch(Exception ex)
               {
                  try
                  {
                     // AD allows email addresses as user ids
                     if (sSPUser.Contains("@"))
                     {
                        try
                        {
                           string sTest = sSPUser.Substring(0, sSPUser.LastIndexOf("@"));
                           oResults = (XmlElement)m_oLockedRequestUserGroupSvc.GetUserInfo(sTest);
                           sSPUser  = sTest;
                        }
                        catch
                        {
                        }
                        // If null, still haven't captured it, try converting @ to _
                        if(oResults == null)
                        {
                           sSPUser   = sSPUser.Replace("@", "_");
                           oResults  = (XmlElement)m_oLockedRequestUserGroupSvc.GetUserInfo(sSPUser);
                        }
                     }
                     else if (sDomainResolved.Contains("."))
                     {
                        sSPUser     = string.Format(@"{0}\{1}", sDomainResolved.Substring(0, sDomainResolved.IndexOf(".")), sDomain);
                        oResults    = (XmlElement)m_oLockedRequestUserGroupSvc.GetUserInfo(sSPUser);
                     }
                     else
                        throw ex;
                  }
                  catch
                  {
                     try
                     {
                        // Last direct lookup: the same login with the claims prefix in front.
                        oResults = (XmlElement)m_oLockedRequestUserGroupSvc.GetUserInfo(strClaimsPrefix + sSPUser);
                     }
                     catch
                     {
                        try
                        {
                           // If this succeeds, oResults stays null and the scan below runs over
                           // the site's whole user list.
                           oAltResults = (XmlElement)m_oLockedRequestUserGroupSvc.GetUserCollectionFromSite();
                        }
                        catch
                        {
                           // When even the user list fails, the original lookup exception goes to
                           // the outer catch.
                           throw ex;
                        }
                     }
                  }
               }
            }

            if (APreferences.Keg.DMSSharePointXmlDebug && oResults != null)
            {
               this.logCache(oResults, "UserGroupOutput", true);
            }

            XmlDocument oXMLDoc = new XmlDocument();
            string sKey = "";
            string sValue = "";
            bool bFromGetUserCollection = (oAltResults != null);

            bool bUserFound = false;
            string sKeyCheck = string.Empty;
            XmlNodeList oNodes = null;

            // The site user list wraps its users in one child element, while a single user-info
            // result has the users as top-level nodes.
            if (bFromGetUserCollection)
            {
               oXMLDoc.LoadXml(oAltResults.InnerXml);
               oNodes = oXMLDoc.ChildNodes[0].ChildNodes;
            }
            else
            {
               oXMLDoc.LoadXml(oResults.InnerXml);
               oNodes = oXMLDoc.ChildNodes;
            }

            string sFlippedName = string.Empty;
            int iMultipleMatches = 0;
            // Each node's LoginName is compared with sSPUser, and its Name attribute is kept in
            // sFlippedName. Because every attribute is read before any decision, the order of the
            // two attributes within a node does not matter.
            for (int i = 0; i < oNodes.Count; i++)
            {
               XmlAttributeCollection xmlAtts = oNodes[i].Attributes;
               bool bAnyMatchFound = false;
               foreach (XmlAttribute oAttribute in xmlAtts)
               {
                  sKeyCheck = oAttribute.Name;
                  switch (sKeyCheck)
                  {
                     case "LoginName":
                        sValue = oAttribute.Value;
                        if (sValue.Contains("|"))
                           sValue = sValue.Substring(sValue.LastIndexOf("|") + 1);
                        if (sValue.Contains(":"))
                           sValue = sValue.Substring(sValue.LastIndexOf(":") + 1);
                        if (string.Compare(sValue, sSPUser, true) == 0)
                        {
                           bUserFound = true;
                        }
                        else if (sValue.EndsWith(sDomain))
                        {
                           bAnyMatchFound = true;
                        }
                        else if (sDomain.Contains("@"))
                        {
                           if (sValue.EndsWith(sDomain.Substring(0, sDomain.LastIndexOf("@"))))
                           {
                              bAnyMatchFound = true;
                           }
                        }
                        break;
                     case "Name":
                        sFlippedName = oAttribute.Value;
                        break;
                     default:
                        break;
                  }
               }
               // An exact match stops the scan, so sFlippedName holds the Name of that node.
               if (bUserFound)
               {
                  break;
               }
               // If we found something that fell through here, set it at this level
               // as we find them.
               else if (bAnyMatchFound)
               {
                  sKey = sFlippedName;
                  iMultipleMatches++;
               }
            }

            // A partial match is accepted only when it is unique. With two or more partial
            // matches, m_MyRealName keeps its previous value.
            if((b_oInitialIntegratedLogin && m_eVersion >=SharePointVersion.SP_2007) || bUserFound)
            {
               // On the integrated path no match is needed, so the Name of the last node scanned
               // is used.
               m_MyRealName = sFlippedName;
            }
            else if (iMultipleMatches == 1)
            {
               m_MyRealName = sKey;
            }
         }
         catch (Exception ex)
         {
            // m_bConnectToDesignSpaceCancel stops GetCheckedOutState from trying this lookup again.
            m_bConnectToDesignSpaceCancel = true;
            DradeZa.Util.PDFUtil.Report.Err("NOTE: some SharePoint files checked out to you may show as locked due to restrictions on querying the site for your RealName attribute.");
            m_MyRealName = sSPUser;
         }
      }

      // Used for resolving the user group data collection's match to the current logged on user.
      internal bool MirilixLoginMatches(string sSPLoginID, string sSPDomain, string sCheckedOutBy)
      {
         // Comparisons are lower-cased, so case never matters. sSPLoginID and sCheckedOutBy must
         // not be null, or ToLower throws.
         string sLoginIDLower = sSPLoginID.ToLower();
         string sCheckedOutByLower = sCheckedOutBy.ToLower();
         // Without a domain, only the bare login can match.
         if (string.IsNullOrEmpty(sSPDomain))
         {
            if (sLoginIDLower == sCheckedOutByLower)
               return true;
            else
               return false;
         }
         string sNetBIOSLower = sSPDomain.ToLower();

         if (string.Format(@"{0}\{1}", sNetBIOSLower, sLoginIDLower) == sCheckedOutByLower)
            return true;
         if (sLoginIDLower.Contains("@"))
         {
            //if we have an email address in our loginname, try one more time with '@' replaced by '_'
            sLoginIDLower = sLoginIDLower.Replace("@", "_");
            if (string.Format(@"{0}\{1}", sNetBIOSLower, sLoginIDLower) == sCheckedOutByLower)
               return true;
         }
         if (sNetBIOSLower.Contains(".") && string.Format(@"{0}\{1}", sNetBIOSLower.Substring(0, sNetBIOSLower.IndexOf(".")), sLoginIDLower) == sCheckedOutByLower)
            return true;

         return false;
      }

      #endregion
   }
}
