/*
 * Runs crash recovery for documents. At startup it picks this process's recovery directory under
 * the temp folder and opens or creates the document and transaction log files there. After
 * initialization it offers to reopen logged documents and replays their logged transactions. At
 * shutdown it closes the logs, which removes them, unless recovery met a case it could not
 * complete. The primary process may adopt logs from a numbered sibling directory, while other
 * processes each take their own numbered directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using DradeZa;
using DradeZa.Util;
using Mirilix.Properties;
using DocumentOpenResultEnu = DradeZa.Documents.DocumentOpenResultEnu;

namespace Mirilix.Framework.Support.Undo.Recovery
{
	using static Mirilix.Framework.Redline;

	/// <summary>
	/// NOTE: RecoverManager expects to be a single Instantiated Class, presently referenced using static member StaticRecoverManager
	/// (see notes in Undo_Manager.cs and UndoDocument.cs for justification.)
	/// </summary>
	internal class RecoverManager
	{
        #region Fields ========================================================
        /// <summary>
		/// static member of the RecoverManager created - expects only one undo manager;
		/// </summary>
        internal static RecoverManager StaticRecoverManager = null;
		private UndoManager pUndoManager = null;
		/// <summary>
		/// Record waiting to be attached to the undo document of the file being reopened; it is set
		/// per record during replay and cleared after use or when replay ends.
		/// </summary>
		private RecoverDocument pRecoverWriter = null;


		/// <summary>
		/// Holding area for RD's that need review
		/// </summary>
		private Dictionary<int, RecoverDocument> pRecoverDocDictionary = null;


		/// <summary>
		/// Do not Remove Logs unless something impossible happens
		/// </summary>
		private bool pLogsValid = true;


		/// <summary>
		/// use backup directory (primary process only)
		/// </summary>
		private bool pPrimaryProcess = false;

		/// <summary>
		/// Set when both log files already existed at startup; CheckRecoveryDialog acts on it once.
		/// </summary>
		private bool pIsDBInit = false;
        #endregion Fields


		#region Constructors ==================================================
		/// <summary>
		/// constructor
		/// </summary>
		internal RecoverManager(UndoManager pUndoManager, bool pPrimary)
		{
			this.pUndoManager = pUndoManager;
			this.pRecoverWriter = null;
			this.pRecoverDocDictionary = null;
			this.pLogsValid = true;
            pPrimaryProcess = pPrimary;
            pIsDBInit = false;
		}
		#endregion Constructors


		#region Recovery Manager Methods

		/// <summary>
		/// Initialize recovery of previously open documents, etc
		/// </summary>
		internal void Initialize()
		{
		    StaticRecoverManager = this;

		    string appDataDir = Path.Combine(Path.GetTempPath(), @"Mirilix Software\Revu\Recovery");

		    if (!Directory.Exists(appDataDir))
		    {
		        Directory.CreateDirectory(appDataDir);
		    }

		    if (pPrimaryProcess)
		    {
		        // When the primary directory is empty, logs from a sibling such as "Recovery1" are
		        // moved in. The search pattern also matches the primary directory itself, which is
		        // why it is skipped.
		        if (Directory.GetFiles(appDataDir).Length == 0)
		        {
		            var parentCacheDir = Path.Combine(Path.GetTempPath(), @"Mirilix Software\Revu");
		            var oldCacheDirs = Directory.GetDirectories(parentCacheDir, "Recovery*");
		            foreach (var dir in oldCacheDirs)
		            {
		                if (dir == appDataDir)
		                {
		                    continue;
		                }

		                try
		                {
		                    var srcBrf = Path.Combine(dir, "RcvrDoc3.brf");
		                    var srcTrbrf = Path.Combine(dir, "RcvrItem3.brf");
		                    if (File.Exists(srcBrf) && File.Exists(srcTrbrf))
		                    {
		                        // Opening each file for read-write with only read sharing fails if
		                        // another process still holds it, so logs in use throw and are
		                        // left alone.
		                        var stream = File.Open(srcBrf, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		                        stream.Close();

		                        stream = File.Open(srcTrbrf, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
		                        stream.Close();

		                        var dstBrf = Path.Combine(appDataDir, "RcvrDoc3.brf");
		                        var dstTrbrf = Path.Combine(appDataDir, "RcvrItem3.brf");

		                        File.Copy(srcBrf, dstBrf);
		                        File.Copy(srcTrbrf, dstTrbrf);

		                        File.Delete(srcBrf);
		                        File.Delete(srcTrbrf);

		                        Directory.Delete(dir);
		                        // Only the first directory with a complete pair that is not in use
		                        // is adopted; any failure moves on to the next directory.
		                        break;
		                    }
		                }
		                catch
		                {
		                    // Ignored
		                }
		            }
		        }
		    }
		    else
		    {
		        var appCounter = 1;
		        string recoverySubtype;
		        // Takes the first numbered directory that is missing or empty. For example, if
		        // "Recovery1" holds files and "Recovery2" does not exist, this process uses
		        // "Recovery2".
		        do
		        {
		            recoverySubtype = appDataDir + (appCounter++);
		        } while (Directory.Exists(recoverySubtype) && Directory.GetFiles(recoverySubtype).Length != 0);

		        appDataDir = recoverySubtype;

		        if (!Directory.Exists(appDataDir))
		        {
		            Directory.CreateDirectory(appDataDir);
		        }
		    }


		    var cacheFile = Path.Combine(appDataDir, "RcvrDoc3.brf");

		    var transactionCacheFile = Path.Combine(appDataDir, "RcvrItem3.brf");

		    // Both files must exist to resume. If either is missing, both are created with
		    // FileMode.Create, which truncates any file left over.
		    if (File.Exists(cacheFile) && File.Exists(transactionCacheFile))
		    {
		        RecoverDocument.SetFileStream(cacheFile, FileMode.Open);
		        RecoverTransactionItem.OpenFile(transactionCacheFile, FileMode.Open);
		        pIsDBInit = true;
		    }
		    else
		    {
                // Contains info regarding the document itself.
		        RecoverDocument.SetFileStream(cacheFile, FileMode.Create);

                // Contains each transaction.
		        RecoverTransactionItem.OpenFile(transactionCacheFile, FileMode.Create);
		    }
		}

		/// <summary>
		/// Terminate recovery of previously open documents, etc
		/// </summary>
		internal void Terminate()
		{
		    // When pLogsValid is false, the streams are neither closed nor deleted here, so the
		    // logs stay on disk for a later run. Otherwise CloseFileStream also deletes the
		    // document log, and a non-primary process removes its own directory.
		    if (pLogsValid)
		    {
		        string recoveryDir = Path.GetDirectoryName(RecoverDocument.sRecoverFileName);
		        RecoverDocument.CloseFileStream();
		        RecoverTransactionItem.CloseFile();

		        if (!pPrimaryProcess)
		        {
		            Directory.Delete(recoveryDir);
		        }
		    }
		}

		/// <summary>
		/// Check to see if the Recovery process says that we need to recover
		/// documents.
		/// 
		/// If so, it is supposed to handle everything.
		/// 
		/// </summary>
		public void CheckRecoveryDialog()
		{
			// Posted through the invoker so the dialog runs after the current work. The flag is
			// cleared so any later call does nothing.
			if (pIsDBInit)
			{
				//This Check needs to be done after Initialization is completed
				Core.GetInvoker().BeginInvoke(new Handler(DoCheckRecoveryDialog));
			}
            pIsDBInit = false;
		}

		private void DoCheckRecoveryDialog()
		{
			DocumentOpenResultEnu pResult = default(DocumentOpenResultEnu);
			try
			{
				//test on Test RecoverLogs
			List<RecoverDocument> pRecoverList = RecoverDocument.ReadAll();

				if (pRecoverList != null && pRecoverList.Count > 0)
				{
					DialogRecoverDocuments pDialog = new DialogRecoverDocuments();
					if (pDialog.LoadDocuments(pRecoverList) && pDialog.ShowDialog(Core.ParentWindow) == DialogResult.OK)
					{
						pRecoverDocDictionary = new Dictionary<int, RecoverDocument>();

						foreach (RecoverDocument pRD in pRecoverList)
						{
							try
							{
								// Set before opening so that an undo document created for this
								// file can pick up this record through
								// AssociateRecoverDocumentWriterDocument.
								pRecoverWriter = pRD;
								switch (pRD.RecoverStatus)
								{
									default:
										continue;
									case RecoverDocument.RecoverDocumentStatus.Found:
									{
										Document pDoc = null;
										if (!string.IsNullOrEmpty(pRD.RemoteFileName))
										{  
											pDoc = Core.DMSManager.Open(pRD.RemoteFileName, true, false, out pResult);
										}
										else
										{
											pDoc = Core.Documents.Open(pRD.FullFileName, true, out pResult);
										}
										switch (pResult)
										{
											// These open failures keep the logs on disk by
											// clearing pLogsValid.
											case DocumentOpenResultEnu.PasswordFailure:
											case DocumentOpenResultEnu.FileNotFound:
											case DocumentOpenResultEnu.FileLocked:
											case DocumentOpenResultEnu.FileNotAccessible:
												pLogsValid = false;
												continue;
											default:
												if (pDoc == null)
													continue;
												pDoc.RecoverSetup();
												pUndoManager.Add(pDoc);
												break;
										}
									}
										break;
									case RecoverDocument.RecoverDocumentStatus.New:
									{
										// Substring(5) strips the "<new>" prefix stored in the
										// record.
										Document pDoc = Core.Documents.CreateNewDocument(pRD.FullFileName.Substring(5), true);
										pDoc.RecoverSetup();
										pUndoManager.Add(pDoc);
									}
										break;
									case RecoverDocument.RecoverDocumentStatus.NotFound:
									case RecoverDocument.RecoverDocumentStatus.Later:
										pLogsValid = false;
										continue;
								} 
								// Only records whose document was opened or created reach this
								// point. A duplicate index throws, and the catch below turns that
								// into keeping the logs.
								pRecoverDocDictionary.Add(pRD.RecoverPrimaryFileIndex, pRD);
							}
							catch ( Exception pEx )
							{
                                pLogsValid = false;
                                PDFUtil.Report.Err(pEx);
							}
						}

                        // Logged items grouped by record index; each reopened record replays only
                        // its own list.
                        Dictionary<int, List<RecoverTransactionItem>> dictRecoverLog = RecoverTransactionItem.ReadAll();
						foreach (RecoverDocument pRD in pRecoverDocDictionary.Values)
						{
							List<RecoverTransactionItem> listTransItems;
							if (dictRecoverLog.TryGetValue(pRD.RecoverPrimaryFileIndex, out listTransItems))
							{
								int pSaves = 0;
								int pCheck = 0;
								DocumentTransaction pDocTrans = DocumentTransaction.Recover(pRD.RecoverDocumentToWriteTo.Document, 
									DocTransRebuildEnum.doc);
								int pPlayIndex = listTransItems.Count;
							long pSavedIndex = pRD.UnsavedChanges;
							long pSavedIndex1 = listTransItems[pPlayIndex - 1].Index;
							// A negative save-point counter drops that many groups of equal Index
							// from the end. Example: with indexes [1,1,2,2,3] and counter -1,
							// walking back hits the change from 3 to 2 at position 3. That raises
							// the counter to 0 and leaves pPlayIndex at 4, so items 0 to 3 replay.
							// With -2, the walk continues to the change from 2 to 1, and
							// pPlayIndex ends at 2.
							while (pSavedIndex < 0 && pPlayIndex > 0)
							{
								if (pSavedIndex1 != listTransItems[--pPlayIndex].Index)
								{
									pSavedIndex1 = listTransItems[pPlayIndex].Index;
									pSavedIndex++;
									pPlayIndex++;
								}
							}
                           
							for (int i = 0; i < pPlayIndex; i++)
							{
								RecoverTransactionItem pInTransItem = listTransItems[i];
								// Both counters end as one more than the highest Index replayed,
								// so items logged after recovery are numbered past the replayed
								// ones.
								pSaves = Math.Max(pSaves, pInTransItem.Index + 1);
								pCheck = Math.Max(pCheck, pInTransItem.Index + 1);
								pDocTrans.TransItemRecoverItem(pInTransItem.DocumentTransactionItem);
							}

							//Set states
							pRD.SetItemStatus(pSaves, pCheck);
							// The rebuilt transaction is applied by adding it as a redo step and
							// redoing it, after which the document is rebuilt.
							pRD.RecoverDocumentToWriteTo.AddRedoTransaction(pDocTrans);
							pRD.RecoverDocumentToWriteTo.Redo();
							pRD.RecoverDocumentToWriteTo.Document.Rebuild();
							switch (pRD.RecoverStatus)
							{
								case RecoverDocument.RecoverDocumentStatus.New:
									{
										//reset so that save with a &quot;save as&quot; when it's done -- similar to LogRedoActionSituation
										pRD.RecoverDocumentToWriteTo.Clear();
									}
									break;
							}
							Core.Documents.ActivateNewDocument(pRD.RecoverDocumentToWriteTo.Document);
						}
		                }
					}
                }
			}
			finally
			{
				// Cleared on every exit so FindRecoverDocument and
				// AssociateRecoverDocumentWriterDocument see replay state only while replay runs.
				pRecoverDocDictionary = null;
				pRecoverWriter = null;
			}
		}
		#endregion undo Recovery Methods


		// ========================================================
		// Property accessors for RecoverManager
		// ========================================================
		#region Property accessors for RecoverManager

        internal void AssociateRecoverDocumentWriterDocument(UndoDocument pUndo)
        {
            if (pUndo != null)
            {
                Document pDoc = pUndo.Document;
                // Temporary and remote documents get no recovery record.
                if (pDoc.IsTemp == false && pDoc.IsRemote == false)
                {
                    if (pRecoverWriter != null)
                    {
                        // The pending record is reused when its stored name matches: the name
                        // after "<new>" for a new document, otherwise the local file name. It is
                        // then cleared so it attaches only once. When there is no match, the
                        // document gets a fresh record with a new index.
                        if ((pRecoverWriter.RecoverStatus == RecoverDocument.RecoverDocumentStatus.New &&
                             pRecoverWriter.FullFileName.Substring(5) == pDoc.FullFileName) ||
                             pRecoverWriter.FullFileName == pDoc.LocalFileName)
                        {
                            pUndo.SetRecoverDocument(pRecoverWriter);
                            pRecoverWriter.SetUndoDocument(pUndo);
                            pRecoverWriter = null;
                            return;
                        }
                    }
                    RecoverDocument pNewRecoverWriter = new RecoverDocument(pUndo);
                    pUndo.SetRecoverDocument(pNewRecoverWriter);
                }
            }
        }

        /// <summary>
        /// Returns null outside replay, while the dictionary is unset, or for an index not found in
        /// it.
        /// </summary>
        internal RecoverDocument FindRecoverDocument(int pFileIndex)
        {
            RecoverDocument pRD = null;
            if (pRecoverDocDictionary != null && pRecoverDocDictionary.TryGetValue(pFileIndex, out pRD))
            {
                return pRD;
            }
            return null;
        }

        #endregion
    }
}
