/*
 * Restores documents from recovery files kept in the temp folder and links undo documents to their
 * recovery records. Initialize publishes the instance and opens both recovery files; if both
 * already exist it then runs RecoverDocuments, and otherwise it creates new ones. RecoverDocuments
 * lets the user confirm recovery, opens or creates each document, replays its stored transaction
 * items and activates it. During that run, currentRecoverDocument and recoveredDocuments let
 * AddUndoDocument and GetRecoverDocument match documents to records; both are cleared afterwards.
 * Close closes the files only if no document was skipped.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Mirilix.Redline;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Support.Undo;
using Mirilix.Redline.Support.Undo.Recovery;

using DradeZa;
using DradeZa.Documents;

namespace Mirilix.Redline.Support.Undo.Recovery
{
	internal class RecoverManager
	{
		/// <summary>
		/// Set by Initialize so other code can reach the manager without holding a reference.
		/// </summary>
		internal static RecoverManager Instance;

		private Redline redline;

		private UndoManager undoManager;

		private RecoverDocument currentRecoverDocument;

		private System.Collections.Generic.Dictionary<int, RecoverDocument> recoveredDocuments;

		/// <summary>
		/// Turns false once any document is skipped or fails to open, and Close then does not close
		/// the recovery files.
		/// </summary>
		private bool canClearRecovery;

		#region Constructors

		internal RecoverManager(Redline pRedline, UndoManager pUndoManager)
		{
			redline = pRedline;
			undoManager = pUndoManager;
			currentRecoverDocument = null;
			recoveredDocuments = null;
			canClearRecovery = true;
		}

		#endregion

		#region Private Methods

		internal Redline Redline
		{
			get { return redline; }
		}

		#region Recover Logic

		internal void Initialize()
		{
			Instance = this;

			string tempLocalPath = Path.Combine(Path.GetTempPath(), @"Mirilix Software\Revu\Recovery");
			if (!Directory.Exists(tempLocalPath))
				Directory.CreateDirectory(tempLocalPath);

			string pathRcvr = Path.Combine(tempLocalPath, "RcvrDoc.brf");
			string pathItem = Path.Combine(tempLocalPath, "RcvrItem.brf");
			// Both files must exist to recover. If only one exists, both are reopened with
			// FileMode.Create, which empties the existing one.
			if (File.Exists(pathRcvr) && File.Exists(pathItem))
			{
				RecoverDocument.OpenFile(pathRcvr, FileMode.Open);
				RecoverTransactionItem.OpenFile(pathItem, FileMode.Open);
				RecoverDocuments();
			}
			else
			{
				RecoverDocument.OpenFile(pathRcvr, FileMode.Create);
				RecoverTransactionItem.OpenFile(pathItem, FileMode.Create);
			}
		}

		internal void Close()
		{
			if (canClearRecovery)
			{
				RecoverDocument.CloseFile();
				RecoverTransactionItem.CloseFile();
			}
		}

		private void RecoverDocuments()
		{
			try
			{
				System.Collections.Generic.List<RecoverDocument> recoverDocumentList
					= RecoverDocument.LoadDocuments();
				if (recoverDocumentList != null && recoverDocumentList.Count > 0)
				{
					DialogRecoverDocuments dialog = new DialogRecoverDocuments();
					// Recovery goes ahead only if the dialog accepts the list and the user
					// confirms with OK.
					if (dialog.Initialize(recoverDocumentList) && dialog.ShowDialog(redline)
						== DialogResult.OK)
					{
						recoveredDocuments = new System.Collections.Generic.Dictionary<int, RecoverDocument>();

						PDF.Documents.DocumentOpenResultEnu openResult;

						DradeZa.Document pdfDocument;

						// Open/Create the documents that need recovery.
						foreach (RecoverDocument rDoc in recoverDocumentList)
						{
							// Set before the document is opened, so an AddUndoDocument call made
							// while it opens links to this record.
							currentRecoverDocument = rDoc;

							switch (rDoc.Status)
							{
								case RecoverDocument.RecoverDocumentStatus.Found:
									pdfDocument = redline.Documents.Open(rDoc.FilePath,
										true, out openResult);

									DocumentOpenResultEnu docOpenResult = openResult;
									switch (docOpenResult)
									{
										case DocumentOpenResultEnu.Canceled:
										case DocumentOpenResultEnu.Error:
											// A canceled or failed open skips the record: it never
											// enters recoveredDocuments, and none of its items are
											// replayed.
											canClearRecovery = false;
											// Do not recover this document, it produced an error when opening.
											continue;

										default:
											pdfDocument.RecoverSetup();
											undoManager.AddDocument(pdfDocument);
											break;
									}
									break;

								case RecoverDocument.RecoverDocumentStatus.New:
									pdfDocument = redline.Documents.CreateNewDocument(
										rDoc.FilePath.Substring(5));
									pdfDocument.RecoverSetup();
									undoManager.AddDocument(pdfDocument);
									break;

								case RecoverDocument.RecoverDocumentStatus.NotFound:
								case RecoverDocument.RecoverDocumentStatus.Later:
									canClearRecovery = false;
									// Do not recover this document now.
									continue;

								default:
									continue;
							}

							// Only documents that were opened or created get here. Dictionary.Add
							// throws if two records share an ID.
							recoveredDocuments.Add(rDoc.ID, rDoc);
						}

						System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<RecoverTransactionItem>>
							transDict = RecoverTransactionItem.LoadItems(redline);
						// Apply the recovery items to the recovering documents.
						foreach (RecoverDocument rDocument in recoveredDocuments.Values)
						{
							System.Collections.Generic.List<RecoverTransactionItem>
								transItems = null;
							// Documents with no stored items are neither replayed nor activated.
							if (transDict.TryGetValue(rDocument.ID, out transItems))
							{
								int witSequence = 0;
								int witCount = 0;

								PDF.DocumentTransaction dt = PDF.DocumentTransaction.Recover(
									rDocument.Document, DocTransRebuildEnum.Lazy);

								int itemIndexStop = transItems.Count;
								int transactionOffset = rDocument.TransactionOffset;
								int lastIndex = transItems[itemIndexStop - 1].Index;
								// A negative offset drops whole groups of trailing items that
								// share an Index. Example: indexes [0,0,1,1,2] with offset -1 stop
								// at 4, so only the group with Index 2 is dropped; with offset -2
								// they stop at 2.
								while (transactionOffset < 0 && itemIndexStop > 0)
								{
									itemIndexStop--;
									if (lastIndex != transItems[itemIndexStop].Index)
									{
										lastIndex = transItems[itemIndexStop].Index;
										transactionOffset++;
										itemIndexStop++;
									}
								}

								for (int i = 0; i < itemIndexStop; i++)
								{
									// Increment the sequence since recovered items wont have one.
									RecoverTransactionItem rti = transItems[i];

									// Both values end as one past the highest replayed Index; for
									// indexes [0,0,1,1] they are 2.
									witSequence = Math.Max(witSequence, rti.Index + 1);
									witCount = Math.Max(witCount, rti.Index + 1);

									dt.TransItemRecoverItem(
										rti.DocumentTransactionItem);
								}

								rDocument.SetTransactionSequence(witSequence, witCount);

								rDocument.UndoDocument.AddTransaction(dt);
								// Redo applies the replayed transaction after it joins the undo
								// history; Rebuild then runs before the document is activated.
								rDocument.UndoDocument.Redo();
								rDocument.Document.Rebuild();

								redline.Documents.ActivateNewDocument(rDocument.Document);
							}
						}
					}
				}
			}
			finally
			{
				// Cleared even when recovery throws, so GetRecoverDocument returns null outside a
				// run.
				recoveredDocuments = null;
				currentRecoverDocument = null;
			}
		}

		#endregion

		#endregion

		#region Internal Methods

		internal void AddUndoDocument(UndoDocument a)
		{
			if (a != null)
			{
				DradeZa.Document pdfDocument = a.Document;
				if (!pdfDocument.IsTemp && !pdfDocument.IsRemote)
				{
					if (currentRecoverDocument != null)
					{
						// && binds tighter than ||, so a match is either a new document whose
						// shortened path equals the file name, or any record whose full path
						// equals it. A match is consumed, so a later document with the same name
						// gets its own record.
						if (currentRecoverDocument.Status == RecoverDocument.RecoverDocumentStatus.New &&
							currentRecoverDocument.FilePath.Substring(5) == pdfDocument.FullFileName ||
							currentRecoverDocument.FilePath == pdfDocument.FullFileName)
						{
							a.RecoverDocument = currentRecoverDocument;
							currentRecoverDocument.UndoDocument = a;
							currentRecoverDocument = null;
							return;
						}
					}

					// Create a new RecoverDocument instance to use for saving document.
					RecoverDocument rDocument = new RecoverDocument(a);
					a.RecoverDocument = rDocument;
				}
			}
		}

		/// <summary>
		/// Finds a record by document ID only while RecoverDocuments is running; at any other time
		/// it returns null.
		/// </summary>
		internal RecoverDocument GetRecoverDocument(int a)
		{
			RecoverDocument recoverDocument = null;
			if (recoveredDocuments != null && recoveredDocuments.TryGetValue(a, out recoverDocument))
				return recoverDocument;
			return null;
		}

		#endregion
	}
}
