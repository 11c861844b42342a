/*
 * Wraps one source file of a page set and resolves it to an open PDF document, taken from the
 * open-document list, from a DMS checkout, or from a local temporary copy when the path starts
 * with a backslash or four slashes, sits on a network drive, or has a drive that cannot be
 * inspected. The static factories pick one of these routes, reject package files and build the
 * wrapper, and the constructor decides whether a temporary copy is made. GetDocument reopens the
 * document on demand and swaps out a stale temp-copy document. CheckTempFile and BuildTempFile
 * re-copy the source when its UTC write time is newer than the recorded one. Document swaps run
 * under one lock object, and the owning PageSetBEXFile is told to add pages, mark changes or mark
 * the document unused.
 */
using System;
using System.Text;

using System.IO;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Documents;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Utilities;
using DradeZa.Util;
using Mirilix.Properties;

namespace Mirilix.Framework.Tabs.PageSet
{
	public class PageSetDocument
	{
		/// <summary>
		/// Avoid explicit constructors for PageSetDocument. Call these static methods instead.
		/// </summary>
		internal static PageSetDocument NewDocument(PageSetBEXFile pPageSetBEXFile, ADMSDocument pDMSDocument)
		{
			// DMS overload. It looks the document up by its remote path first. If the document is
			// already open, it is reused and its checkout info is refreshed from the passed DMS
			// document instead of being opened again.
			DocumentOpenResultEnu ResultOpenDocument;
			PDF.Document lDocument;

            lDocument = Redline.Core.Documents[pDMSDocument.RemoteFilePath];

            // Check if the document is already open
            if (lDocument == null)
            {
                // Opens the local checkout with the DMS document attached. Only a Success result
                // goes on; any other result falls through to the final return null.
                lDocument = Redline.Core.Documents.Open(pDMSDocument.LocalFileName, true, out ResultOpenDocument, false, pDMSDocument);
                if (ResultOpenDocument == DocumentOpenResultEnu.Success)
                {
                    if (lDocument.IsPackage || lDocument.IsPackageAttachment)
                    {
                        Redline.Core.DoErrorMessage(Resources.StrCanNotAddPackageFilesToSet);
                        // This call opened the document, so it closes it again without saving. In
                        // the already-open branch below, the document is left open because it was
                        // open before this call.
                        Redline.Core.Documents.Close(lDocument, false);
                        return null;
                    }

                    // The wrapper is keyed by the remote DMS path, so GetDocument's lookups and
                    // IsADMS checks on mCurrentFile see a DMS path rather than the local file
                    // name.
                    PageSetDocument lDoc = new PageSetDocument(pPageSetBEXFile, lDocument, lDocument.DMSDocument.RemoteFilePath);

                    return lDoc;
                }
            }
            else
            {
                //Check if it's package file -> CR9018
                if (lDocument.IsPackage || lDocument.IsPackageAttachment)
                {
                    Redline.Core.DoErrorMessage(Resources.StrCanNotAddPackageFilesToSet);
                    return null;
                }

                //Check if need to refresh the version number.
                lDocument.DMSDocument.UpdateCheckOut(pDMSDocument);

                PageSetDocument lDoc = new PageSetDocument(pPageSetBEXFile, lDocument, lDocument.DMSDocument.RemoteFilePath);
                return lDoc;
            }
            return null;
		}

		/// <summary>
		/// Path overload. IsADMS picks the DMS route; every other path is treated as a file on
		/// disk.
		/// </summary>
		internal static PageSetDocument NewDocument(PageSetBEXFile pPageSetBEXFile, string pFileName)
		{
			DocumentOpenResultEnu ResultOpenDocument;
			PDF.Document lDocument;

            // Check if it's a DMS file
            if (Redline.Core.DMSManager.IsADMS(pFileName))
            {
                // Whether or not it is cool to DMS or not, just grab the doc out of Redline
                lDocument = Redline.Core.Documents[pFileName];

                if (lDocument == null)
                {
					// If it's not already checked out, check it out
                    ADMSDocument lDMSDocument = Redline.Core.DMSManager.OpenDMSDocument("/dmsreadonly:" + pFileName, false, false, true, out ResultOpenDocument);
                    // A null DMS document or a failed open both fall through to the return null at
                    // the end of the method.
                    if (lDMSDocument != null)
                    {
                        lDocument = Redline.Core.Documents.Open(lDMSDocument.LocalFileName, true, out ResultOpenDocument, false, lDMSDocument);
                        if (ResultOpenDocument == DocumentOpenResultEnu.Success)
                        {
                            if (lDocument.IsPackage || lDocument.IsPackageAttachment)
                            {
                                Redline.Core.DoErrorMessage(Resources.StrCanNotAddPackageFilesToSet);
                                Redline.Core.Documents.Close(lDocument, false);
                                return null;
                            }
                            PageSetDocument lDoc = new PageSetDocument(pPageSetBEXFile, lDocument, lDocument.DMSDocument.RemoteFilePath);

                            return lDoc;
                        }
                    }

                }
                else
                {
					// If it is already checked out, open it up
                    //Check if it's package file -> CR9018
                    if (lDocument.IsPackage || lDocument.IsPackageAttachment)
                    {
                        Redline.Core.DoErrorMessage(Resources.StrCanNotAddPackageFilesToSet);
                        return null;
                    }

                    //Check if need to refresh the version number.
                    lDocument.DMSDocument.UpdateCheckOut(lDocument.DMSDocument);

                    // Unlike the DMS overload, the checkout is refreshed from the document's own
                    // DMS document.
                    PageSetDocument lDoc = new PageSetDocument(pPageSetBEXFile, lDocument, lDocument.DMSDocument.RemoteFilePath);
                    return lDoc;
                }

            }
            else
            {
                lDocument = Redline.Core.Documents[pFileName];
                if (lDocument == null)
                {
                    // A missing local file returns null without an error message.
                    if (!File.Exists(pFileName))
                        return null;

                    // The constructor builds the temporary copy here, and GetDocument(true) then
                    // opens that copy rather than the source path.
                    if (IsFileRequireTemp(pFileName))
                    {
                        //Create temporary document.
                        PageSetDocument lDoc = new PageSetDocument(pPageSetBEXFile, lDocument, pFileName);

                        lDocument = lDoc.GetDocument(true);
                        if (lDocument != null)
                        {
                            if (lDocument.IsPackage || lDocument.IsPackageAttachment)
                            {
                                Redline.Core.DoErrorMessage(Resources.StrCanNotAddPackageFilesToSet);
                                // CloseIfUnused closes the copy only when no document context
                                // refers to it, so a copy the user has in view stays open.
                                lDoc.CloseIfUnused();
                                return null;
                            }
                            return lDoc;
                        }
                        lDoc.CloseIfUnused();
                    }
                    else // Otherwise, open the file directly.
                    {
                        lDocument = Redline.Core.Documents.Open(pFileName, true, out ResultOpenDocument);
                        if (ResultOpenDocument == DocumentOpenResultEnu.Success)
                        {
                            if (lDocument.IsPackage || lDocument.IsPackageAttachment)
                            {
                                Redline.Core.DoErrorMessage(Resources.StrCanNotAddPackageFilesToSet);
                                Redline.Core.Documents.Close(lDocument, false);
                                return null;
                            }

                            PageSetDocument lDoc = new PageSetDocument(pPageSetBEXFile, lDocument, pFileName);
                            return lDoc;
                        }
                    }
                }
                else //Already open
                {
                    //Check if it's package file -> CR9018
                    if (lDocument.IsPackage || lDocument.IsPackageAttachment)
                    {
                        Redline.Core.DoErrorMessage(Resources.StrCanNotAddPackageFilesToSet);
                        return null;
                    }

                    PageSetDocument lDoc = new PageSetDocument(pPageSetBEXFile, lDocument, pFileName);
                    return lDoc;
                }
            }

            return null;
        }

		/// <summary>
		/// Returns false for null or empty, and true for paths starting with a backslash (e.g.
		/// \\server\share\a.pdf) or four forward slashes. For other paths it returns true only when
		/// the root is a network drive, so C:\a.pdf on a fixed disk gives false.
		/// </summary>
		private static bool IsFileRequireTemp( string FileName )
		{
			if( string.IsNullOrEmpty( FileName ) == true  )
				return false;

			if( FileName.StartsWith( @"////" ) == true || FileName.StartsWith( @"\" ) == true )
			{
				return true;
			}

			try
			{
				// A relative path has an empty root, which makes DriveInfo throw. The catch then
				// reports the error and treats the file as needing a copy.
				string lDeviceRoot = Path.GetPathRoot(FileName);
				DriveInfo lDriveInfo = new DriveInfo(lDeviceRoot);

				//return whether this is a network path.
				return (lDriveInfo.DriveType == DriveType.Network);
			}
			catch (Exception lE)
			{
				PDFUtil.Report.Err(lE);
				return true;
			}
		}

		#region Constructors

		/// <summary>
		/// Avoid explicit constructors for PageSetDocument. Call these static methods instead.
		/// </summary>
		private PageSetDocument(PageSetBEXFile pPageSetBEXFile, DradeZa.Document pDocument, string pFileName)
		{
			mPageSetBEXFile = pPageSetBEXFile;
			mDocument = pDocument;
			mCurrentFile = pFileName;

            // DMS paths never get a temp copy. For a path that needs one, any document passed in
            // is dropped, and it is closed only if no document context shows it. The copy is then
            // built from the source file.
            if (!Redline.Core.DMSManager.IsADMS(pFileName) && IsFileRequireTemp(pFileName))
			{
				if( mDocument != null )
				{
					if(Redline.Core != null && Redline.Core.FindDocumentContext(mDocument) == null )
					{
						Redline.Core.Documents.Close( mDocument, false );
					}
					mDocument = null;
				}
				BuildTempFile();
			}
			else
			{
				// With no copy, mTempFile equals mCurrentFile. Other methods test this equality to
				// tell whether a separate temp copy exists.
				mTempFile = pFileName;
				mTempFileTime = DateTime.MinValue;
			}
		}
		#endregion

		#region Public & Private Members:

		public string FileName
		{
			get
			{
				return mCurrentFile;
			}
		}

		/// <summary>
		/// Only looks up a document and never opens one. It clears a closed mDocument but does not
		/// assign the lookup result to it, and it reports a closing or closed document as null.
		/// </summary>
		public PDF.Document GetDocumentIfOpened()
		{
			lock (mDocumentLock)
			{
				PDF.Document lDocument = null;
				if (Redline.Core != null)
				{
					if (this.mDocument != null && this.mDocument.IsClosed)
						this.mDocument = null;

					lDocument = Redline.Core.Documents.GetActiveAndInactiveDocument(mCurrentFile);

					if (lDocument != null && (lDocument.IsClosed || lDocument.IsClosing))
						return null;
				}
				return lDocument;
			}
		}
		/// <summary>
		/// Returns the source's open document if there is one, otherwise a cached or newly opened
		/// document. pAllowTemp lets the temp copy stand in for the source. The lock keeps
		/// mDocument swaps from overlapping with CloseIfUnused, CheckTempFile and BuildTempFile.
		/// </summary>
		public PDF.Document GetDocument(bool pAllowTemp)
		{
			lock (mDocumentLock)
			{
				PDF.Document lDoc = null;
				if (Redline.Core != null)
				{
					if (this.mDocument != null && this.mDocument.IsClosed)
						this.mDocument = null;

					// The lookup is by source path, so a document opened from the temp copy is not
					// found here and is reached through mDocument instead.
					lDoc = Redline.Core.Documents[mCurrentFile];
					if (lDoc == null)
					{
						// if we must use temp but do not have an explicit document,
						// use our pagesetdocument document or the redline document instead of current file
						if (pAllowTemp)
							lDoc = this.mDocument;
						else if ( this.mDocument != null )
						{
							// lCurrentFileIsDMS is true when the source equals mTempFile, i.e.
							// there is no copy. For example, with source \\s\a.pdf, temp
							// C:\t\1F-A-2B.pdf and mDocument open on that copy, the flags are
							// false and true. The cached document is then refused and the source
							// is opened directly.
							bool lCurrentFileIsDMS = mCurrentFile.Equals( this.mTempFile, StringComparison.OrdinalIgnoreCase );

							string lDocumentFileName = this.mDocument.DMSDocument != null ? this.mDocument.DMSDocument.RemoteFilePath : this.mDocument.FullFileName;
							
							bool lDocumentFileIsDMS = lDocumentFileName.Equals( this.mTempFile, StringComparison.OrdinalIgnoreCase );

							if (
								 (  lCurrentFileIsDMS &&  lDocumentFileIsDMS ) ||
								 ( !lCurrentFileIsDMS && !lDocumentFileIsDMS )
							   )
							{
								lDoc = this.mDocument;
							}
						}
					}
					if (lDoc == null || lDoc.IsClosed)
					{
						DocumentOpenResultEnu lResultOpenDocument;

						// DMS files are reopened read-only through the DMS manager. Other files
						// open the temp copy or the source, depending on pAllowTemp.
						if (Redline.Core.DMSManager.IsADMS(mCurrentFile))
						{
							ADMSDocument lDMSDocument = Redline.Core.DMSManager.OpenDMSDocument("/dmsreadonly:" + mCurrentFile, false, false, true, out lResultOpenDocument);
							if (lDMSDocument != null)
							{
								lDoc = Redline.Core.Documents.Open(lDMSDocument.LocalFileName, true, out lResultOpenDocument, false, lDMSDocument);
							}
						}
						else
						{
							lDoc = Redline.Core.Documents.Open(pAllowTemp ? mTempFile : mCurrentFile, true, out lResultOpenDocument);
						}

						if (lResultOpenDocument == DocumentOpenResultEnu.Success)
						{
							// The first time a separate temp copy is opened with nothing cached,
							// the page-set file is asked to add the pages of this document.
							if( this.mDocument == null && 
								!mCurrentFile.Equals( mTempFile , StringComparison.OrdinalIgnoreCase ) && 
								lDoc.FullFileName.Equals( mTempFile , StringComparison.OrdinalIgnoreCase )
							  )
							  {
								  mPageSetBEXFile.AddNewPagesFromDoc();
							  }

							if( this.mDocument != null )
							{
								// A different temp-copy document being replaced is closed without
								// saving, so two documents for the same copy are not left open.
								if( this.mDocument != lDoc &&
									this.mDocument.FullFileName.Equals( mTempFile , StringComparison.OrdinalIgnoreCase )
								  )
								{
									Redline.Core.Documents.Close(this.mDocument,false);
									this.mDocument = null;
								}
							}
							this.mDocument = lDoc;    					                    
						}
						else //Doc is not opened.
							lDoc = null;
						
					}
					else //Document already available.
					{
						if( this.mDocument != null )
						{
							if( this.mDocument != lDoc &&
								this.mDocument.FullFileName.Equals( mTempFile , StringComparison.OrdinalIgnoreCase )
							  )
							{
								Redline.Core.Documents.Close(this.mDocument,false);
								this.mDocument = null;
							}
						}

						this.mDocument = lDoc;    					                    

						// An already open DMS document gets its checkout info refreshed on each
						// call.
						if (lDoc.DMSDocument != null)
							lDoc.DMSDocument.UpdateCheckOut(lDoc.DMSDocument);
					}
				}
				return lDoc;
			}
		}

		/// <summary>
		/// Closes the cached document only when no document context refers to it, and then tells
		/// the page-set file that the document is unused. mDocument itself is kept; GetDocument
		/// clears it later once it reports IsClosed.
		/// </summary>
		internal void CloseIfUnused()
		{
			lock(mDocumentLock)
			{
                if (this.mDocument != null && !this.mDocument.IsClosed)
				{
					bool lDocumentIsOpen = (Redline.Core.FindDocumentContext( this.mDocument ) != null);
					if(!lDocumentIsOpen)
					{
						Redline.Core.Documents.Close(this.mDocument, false);
						mPageSetBEXFile.MarkDocumentUnused();
					}
				}
			}
		}

		/// <summary>
		/// Reacts to a document that was closed elsewhere. The reference is cleared and the
		/// page-set file is notified only when the passed document is this wrapper's own and is
		/// already closed.
		/// </summary>
		internal void CloseIfUnused(PDF.Document pDocument)
		{
			lock (mDocumentLock)
			{
				if (this.mDocument == pDocument && pDocument.IsClosed)
				{
					this.mDocument = null;
					mPageSetBEXFile.MarkDocumentUnused();
				}
			}
		}

		/// <summary>
		/// Builds the name as the hex hash of the directory, the hex length of the directory, then
		/// the hex hash of the file name without extension, plus .pdf. A directory such as C:\x has
		/// length 4, giving a name of the form hash-4-hash.pdf.
		/// </summary>
		public string TempFileName
		{
			get
			{
				string lDirectoryName = Path.GetDirectoryName( mCurrentFile );
				string lFileName      = Path.GetFileNameWithoutExtension( mCurrentFile );

				StringBuilder lTempFileName = new StringBuilder();
				lTempFileName.Append(Mirilix.Utilities.StringUtil.GetHashCode(lDirectoryName).ToString("X"));
				lTempFileName.Append('-');
				lTempFileName.Append(lDirectoryName.Length.ToString("X"));
				lTempFileName.Append('-');
				lTempFileName.Append(Mirilix.Utilities.StringUtil.GetHashCode(lFileName).ToString("X"));
				lTempFileName.Append(".pdf");

				return lTempFileName.ToString();
			}
		}

		/// <summary>
		/// Acts only when mDocument is open on a separate temp copy. In that case it returns true
		/// even when no refresh is needed, and false in every other case or on any error.
		/// </summary>
		public bool CheckTempFile()
		{
			try
			{
				if(mDocument != null
					&& !mCurrentFile.Equals( mTempFile, StringComparison.OrdinalIgnoreCase )
					&& !string.IsNullOrEmpty(mDocument.FullFileName)
					&& mDocument.FullFileName.Equals(mTempFile, StringComparison.OrdinalIgnoreCase))
				{
					DateTime lWriteTime = File.GetLastWriteTimeUtc(mCurrentFile);
					// A newer source closes the copy's document, overwrites the copy and records
					// the new time. MarkDocumentChanged is called after the lock is released.
					if (lWriteTime > mTempFileTime)
					{
						lock (mDocumentLock)
						{
							Redline.Core.Documents.Close(this.mDocument, false);
							this.mDocument = null;
							File.Copy( mCurrentFile, mTempFile, true );
							mTempFileTime = lWriteTime;
						}
						mPageSetBEXFile.MarkDocumentChanged(mCurrentFile);
					}
					return true;
				}
				return false;
			}
			catch (Exception lE)
			{
				PDFUtil.Report.Err(lE);
				return false;
			}
		}

		/// <summary>
		/// Copies the source into the page-set's temp folder when the source exists and is newer
		/// than the recorded time. mTempFileTime starts at the default minimum, so the first call
		/// copies. Errors are reported and swallowed, and the recorded time is left unchanged so a
		/// later call tries again.
		/// </summary>
		public void BuildTempFile()
		{
			try
			{
				lock (mDocumentLock)
				{
					if( File.Exists( mCurrentFile ) )
					{
						DateTime lWriteTime = File.GetLastWriteTimeUtc(mCurrentFile);
						if (lWriteTime > mTempFileTime)
						{
							mTempFile = Path.Combine(mPageSetBEXFile.TempPath, TempFileName);

							// A document open on the old copy is closed first because the copy is
							// about to be overwritten.
							if(this.mDocument != null && this.mDocument.FileName.Equals(mTempFile, StringComparison.OrdinalIgnoreCase))
							{
								Redline.Core.Documents.Close( this.mDocument, false );
								this.mDocument = null;
							}

							File.Copy( mCurrentFile, mTempFile, true );
							mTempFileTime = lWriteTime;
							// The page-set file is asked to add pages from the refreshed copy.
							mPageSetBEXFile.AddNewPagesFromDoc();
						}
					}
				}
			}
			catch( Exception lE )
			{
				PDFUtil.Report.Err(lE);
			}
		}

		internal bool IsLinked()
		{
			return Redline.Core.DMSManager.IsStudioProject(mCurrentFile);
		}

		internal bool IsDocumentLoaded()
		{
			return mDocument != null && !mDocument.IsClosed;
		}
		#endregion

		/// <summary>
		/// Owning page-set file, which receives the add-pages, changed and unused notifications.
		/// </summary>
		private PageSetBEXFile mPageSetBEXFile;
		/// <summary>
		/// Cached document. It may be the source's document or the temp copy's, and it is nulled
		/// once it is seen closed.
		/// </summary>
		private DradeZa.Document mDocument;
		private string mCurrentFile;
		/// <summary>
		/// Path of the temp copy, or the source path itself when no copy is used.
		/// </summary>
		private string mTempFile;
		/// <summary>
		/// UTC write time of the source when it was last copied. The default is the minimum value,
		/// so the first comparison always favours copying.
		/// </summary>
		private DateTime mTempFileTime;

		/// <summary>
		/// Guards every read and swap of mDocument and the temp-copy fields.
		/// </summary>
		private object mDocumentLock = new object();
	}
}
