/*
 * Keeps a page's annotations in memory and mirrors every change into the page's Annots PDF array.
 * Non-popup annotations live in one list, popups in a second list, and a NameID lookup covers the
 * non-popups. Load walks the array once under the page write lock, builds fresh collections and
 * publishes them together under m_oSyncRoot. Background tasks then delete entries that could not
 * be read, delete orphaned popups and repair markups inside one document transaction. Add, remove
 * and reorder install new lists instead of editing the old ones, and methods that take both write
 * locks take the document lock before the page lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Actions;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa
{
	/// <summary>
	/// Read-only list view over the page's non-popup annotations. The indexer, Count and the
	/// enumerator all read the current m_oAnnots snapshot, so popups are reachable only through
	/// Popups, the Find overloads and the combined index from GetIndex.
	/// </summary>
	public class PageAnnotations :
		IReadOnlyList<DradeZa.Annotations.Annotation>,
		IReadOnlyCollection<DradeZa.Annotations.Annotation>,
		IEnumerable<DradeZa.Annotations.Annotation>,
		IEnumerable
	{
		private DradeZa.Document m_oDocument;
		private DradeZa.Page m_oPage;
		/// <summary>
		/// Non-popup annotations in the order they had in the Annots array at load time. Every
		/// change replaces this list with a new one, so a reference taken under the lock stays a
		/// consistent snapshot while another thread adds or removes items.
		/// </summary>
		protected List<DradeZa.Annotations.Annotation> m_oAnnots;
		/// <summary>
		/// Maps NameID to a non-popup annotation. Entries are set by indexer assignment, so when
		/// two annotations share a NameID the one added last owns the key. Unlike the lists, this
		/// dictionary is edited in place.
		/// </summary>
		private Dictionary<string, DradeZa.Annotations.Annotation> m_oAnnotationNameLookup;
		/// <summary>
		/// Popups are kept apart from m_oAnnots, so Count, the indexer, IndexOf and enumeration
		/// never include them.
		/// </summary>
		protected List<DradeZa.Annotations.AnnotationPopup> m_oAnnotsPopup;
		/// <summary>
		/// Set when a 3D annotation is loaded or added. Load never clears it; removal clears it
		/// only when no Annotation3D remains in the list, and Unload always resets it.
		/// </summary>
		private bool m_bHas3DAnnots;
		protected bool m_bAnnotationsLoaded;
		/// <summary>
		/// True only while Load is inside its work block. Both checks in Load test it under
		/// LoadSyncRoot, so a second load started during a load returns at once.
		/// </summary>
		private bool m_bAnnotationsLoading;
		/// <summary>
		/// Guards the swapping of the three collections and is held only briefly. Where both are
		/// taken, it is nested inside the page write lock and LoadSyncRoot, never the other way
		/// round.
		/// </summary>
		private object m_oSyncRoot = new object();
		/// <summary>
		/// Filled by PopulateBakedInNameIDs with the NameIDs present at the time of that call;
		/// nothing else in this class writes to it.
		/// </summary>
		public readonly HashSet<string> BakedInNameIDs = new HashSet<string>();

		/// <summary>
		/// Starts empty and unloaded; nothing is read from the page until Load runs.
		/// </summary>
		internal PageAnnotations(DradeZa.Page pPage)
		{
			m_oPage = pPage;
			m_oDocument = pPage.Document;
			m_oAnnots = new List<DradeZa.Annotations.Annotation>();
			m_oAnnotationNameLookup = new Dictionary<string, DradeZa.Annotations.Annotation>();
			m_oAnnotsPopup = new List<DradeZa.Annotations.AnnotationPopup>();
			m_bHas3DAnnots = false;
			m_bAnnotationsLoaded = false;
			m_bAnnotationsLoading = false;
		}

		/// <summary>
		/// Releases the annotations' resources before replacing the collections, because
		/// ProcessReleaseResources walks the current list. The loaded flag is cleared afterwards so
		/// a later Load reads the PDF again. Unlike Unload, this takes no page lock and leaves
		/// m_bHas3DAnnots as it was.
		/// </summary>
		internal void Dispose()
		{
			lock (m_oSyncRoot)
			{
				ProcessReleaseResources();
				m_oAnnots = new List<DradeZa.Annotations.Annotation>();
				m_oAnnotationNameLookup = new Dictionary<string, DradeZa.Annotations.Annotation>();
				m_oAnnotsPopup = new List<DradeZa.Annotations.AnnotationPopup>();
			}
			m_bAnnotationsLoaded = false;
		}

		/// <summary>
		/// Walks the non-popup snapshot only, so popups are not asked to load their resources here.
		/// </summary>
		internal void LoadResources()
		{
			foreach (DradeZa.Annotations.Annotation oAnnotation in Annotations)
			{
				oAnnotation.ProcessLoadResources();
			}
		}

		/// <summary>
		/// Returns the current reference under the lock, and callers then iterate it without the
		/// lock. This works because writers always install a new list instead of changing the one a
		/// reader may hold.
		/// </summary>
		List<DradeZa.Annotations.Annotation> Annotations
		{
			get
			{
				lock (m_oSyncRoot)
				{
					return m_oAnnots;
				}
			}
		}

		/// <summary>
		/// Same snapshot pattern as Annotations, for the popup list.
		/// </summary>
		List<DradeZa.Annotations.AnnotationPopup> AnnotationsPopup
		{
			get
			{
				lock (m_oSyncRoot)
				{
					return m_oAnnotsPopup;
				}
			}
		}

		#region IReadOnlyList, IReadOnlyCollection, IEnumerable Members

		public IEnumerator<DradeZa.Annotations.Annotation> GetEnumerator()
		{
			return Annotations.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return Annotations.GetEnumerator();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the page.
		/// </summary>
		/// <value>The page.</value>
		public DradeZa.Page Page { get { return m_oPage; } }
		/// <summary>
		/// Gets the at.
		/// </summary>
		/// <value>The at.</value>
		public DradeZa.Annotations.Annotation this[int pIndex] { get { return Annotations[pIndex]; } }
		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>The count.</value>
		public int Count { get { return Annotations.Count; } }
		/// <summary>
		/// Gets a value indicating whether this instance is loaded.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is loaded; otherwise, <c>false</c>.
		/// </value>
		public bool IsLoaded { get { return m_bAnnotationsLoaded; } }
		/// <summary>
		/// Gets a value indicating whether this instance is loading.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is loading; otherwise, <c>false</c>.
		/// </value>
		internal bool Loading { get { return m_bAnnotationsLoading; } }

		#endregion

		/// <summary>
		/// Loads the annotations of the page without rebuilding the annots array.
		/// </summary>
		public void Load()
		{
			Load(false);
		}

		/// <summary>
		/// Loads the annotations of the page.
		/// </summary>
		/// <param name="pAnnotsRebuild">if set to <c>true</c> the annots array is rebuilt.</param>
		public void Load(bool pAnnotsRebuild, bool pBuildReplyStructure = true)
		{
			// an operation on a page is to load the page which loads the annotations which might
			// cause an operation on the document. This could then lead to a dead lock if document loads
			// are allowed to block. We do this to check without a read lock in hopes that the check will
			// succeed. The check itself is not meant to be safe.

			lock (m_oPage.LoadSyncRoot)
			{
				// First, a cheap check under LoadSyncRoot alone, before any page write lock is
				// requested. An instance that is already loaded or loading, a disposed page or a
				// closing document returns here without blocking.
				if (m_bAnnotationsLoaded || m_bAnnotationsLoading || m_oPage.Disposed || m_oDocument.IsClosing)
				{
					return;
				}
			}


			// The page write lock is held for the whole load, so no writer can change the Annots
			// array while it is being walked.
			m_oPage.EnterWriteLock();
			try
			{
				lock (m_oPage.LoadSyncRoot)
				{
					// Checked again after the write lock is acquired, since another thread may
					// have finished loading while this one waited. The closing flag is not checked
					// again here; it is tested after each array element instead.
					if (m_bAnnotationsLoaded || m_bAnnotationsLoading || m_oPage.Disposed)
					{
						return;
					}

					// Set before any work and cleared in the finally block. If an exception
					// escapes, m_bAnnotationsLoaded stays false and a later Load can try again.
					m_bAnnotationsLoading = true;

					try
					{
						// Results are built in local collections and published only at the end, so
						// a reader never sees a half-built list.
						List<DradeZa.Annotations.Annotation> oAnnots = new List<DradeZa.Annotations.Annotation>();
						List<DradeZa.Annotations.AnnotationPopup> oAnnotsPopup = new List<DradeZa.Annotations.AnnotationPopup>();
						Dictionary<string, DradeZa.Annotations.Annotation> oAnnotationNameLookup = new Dictionary<string, DradeZa.Annotations.Annotation>();
						// Records indirect references already turned into annotations, so an
						// object listed twice in the Annots array yields one annotation. Direct
						// dictionaries in the array are not deduplicated.
						HashSet<DradeZa.PDFTypes.PDFXRefPtr> loadedXRefPtrs = new HashSet<DradeZa.PDFTypes.PDFXRefPtr>();

						PDFUtil.Report.TimerStart("LoadAnnotations");

						// pAnnotsRebuild is passed on to the page. A null array means the page has
						// no annotations, and the instance is still marked as loaded in the else
						// branch.
						DradeZa.PDFTypes.PDFArray oArray = m_oPage.GetAnnotsArray(pAnnotsRebuild, true);
						if (oArray != null)
						{
							List<DradeZa.PDFTypes.PDFXRefPtr> oCorruptAnnotations = new List<DradeZa.PDFTypes.PDFXRefPtr>();
							foreach (DradeZa.PDFTypes.PDFObject oObject in oArray)
							{
								DradeZa.PDFTypes.PDFDictionary oAnnot = null;
								try
								{
									// Any element that does not resolve to a dictionary is
									// skipped. If that element was an indirect reference, it is
									// also queued as a lost annotation for deletion.
									oAnnot = m_oDocument.GetXRefItem(oObject) as DradeZa.PDFTypes.PDFDictionary;
									if (oAnnot == null)
									{
										if (oObject as DradeZa.PDFTypes.PDFXRefPtr != null)
										{
											oCorruptAnnotations.Add(oObject as DradeZa.PDFTypes.PDFXRefPtr);
											PDFUtil.Report.Msg("Deleting Lost Annotation " + oObject);
										}
										continue;
									}

									DradeZa.PDFTypes.PDFXRefPtr oXref = oObject as DradeZa.PDFTypes.PDFXRefPtr;
									if (oXref != null)
									{
										if (loadedXRefPtrs.Contains(oXref)) continue;

										loadedXRefPtrs.Add(oXref);
									}

									// FromPDFObject can return null. Such entries are skipped
									// silently and, unlike unresolvable references, are not queued
									// for deletion.
									DradeZa.Annotations.Annotation oAnnotation = DradeZa.Annotations.Annotation.FromPDFObject(m_oDocument, m_oPage, oAnnot);
									if (oAnnotation != null)
									{
										// Popups go only into their own list. They never enter the
										// name lookup and never set the 3D flag.
										if (oAnnotation is DradeZa.Annotations.AnnotationPopup)
										{
											oAnnotsPopup.Add(oAnnotation as DradeZa.Annotations.AnnotationPopup);
										}
										else
										{
											// Hide certified signatures with 0 area.
											if (oAnnotation is Annotations.AnnotationWidget)
											{
												var signatureField = ((Annotations.AnnotationWidget)oAnnotation).FormField as Forms.AcroFormFieldSignature;
												// A widget is left out of the list when its field is
												// a signature field whose signature is the catalog's
												// DocMDP certification signature and its Rect is
												// empty. Its entry stays in the PDF array.
												if (signatureField != null && signatureField.Signature != null && ReferenceEquals(signatureField.Signature, m_oDocument.DocCatalog.PermsDocMDP) && signatureField.Signature.IsCertification)
												{
													if (oAnnotation.Rect.IsEmpty)
													{
														continue;
													}
												}
											}

											oAnnots.Add(oAnnotation);
											// Indexer assignment means a later annotation with the
											// same NameID replaces the earlier one in the lookup,
											// while both stay in the list.
											oAnnotationNameLookup[oAnnotation.NameID] = oAnnotation;

											if (oAnnotation is DradeZa.Annotations.Annotation3D)
											{
												// Written straight to the field rather than to a
												// local, before the lists are published.
												m_bHas3DAnnots = true;
											}
										}
									}
								}
								catch (Exception oEx)
								{
									// When building an annotation throws, a few subtypes with
									// known bad data are queued for deletion: Highlight, Squiggly,
									// StrikeOut and Underline with an empty QuadPoints array, and
									// Line whose L array holds a PDFNull. Every other failure is
									// only reported, and the entry stays in the array.
									if (oAnnot != null)
									{
										DradeZa.PDFTypes.PDFName eType = oAnnot["Subtype"] as DradeZa.PDFTypes.PDFName;
										if (eType != null)
										{
											switch (eType.Value)
											{
												case "Highlight":
												case "Squiggly":
												case "StrikeOut":
												case "Underline":
													{
														DradeZa.PDFTypes.PDFArray QuadPoints = m_oDocument.GetXRefItem(oAnnot["QuadPoints"]) as DradeZa.PDFTypes.PDFArray;
														if (QuadPoints != null && QuadPoints.Length == 0)
														{
															// oObject as PDFXRefPtr is null when the element was
															// a direct dictionary. That null goes into the list,
															// and Delete(PDFXRefPtr) returns false for it.
															oCorruptAnnotations.Add(oObject as DradeZa.PDFTypes.PDFXRefPtr);
															PDFUtil.Report.Msg("Deleting Lost Annotation of type " + eType.Value);
														}
														break;
													}
												case "Line":
													{
														bool b = false;

														DradeZa.PDFTypes.PDFArray L = m_oDocument.GetXRefItem(oAnnot["L"]) as DradeZa.PDFTypes.PDFArray;
														if (L != null)
														{
															foreach (DradeZa.PDFTypes.PDFObject o in L)
															{
																if (o is DradeZa.PDFTypes.PDFNull)
																{
																	b = true;
																	break;
																}
															}
														}
														//check for 0 length line
														if (b)
														{
															oCorruptAnnotations.Add(oObject as DradeZa.PDFTypes.PDFXRefPtr);
														}
														break;
													}
											}
										}
									}
									PDFUtil.Report.Err(oEx, "Error Loading Annotation");
								}
								// Tested after every element. Returning here skips publication, so
								// the old collections stay, m_bAnnotationsLoaded stays false, and
								// both finally blocks still clear the loading flag and release the
								// page lock.
								if (m_oDocument.IsClosing)
								{
									return;
								}
							}

							// Deletion runs on a background task that takes the document and page
							// write locks, so it cannot finish until this method has released the
							// page write lock.
							if (oCorruptAnnotations.Count > 0)
							{
								DeleteCorruptAnnotations(oCorruptAnnotations);
							}

							lock (m_oSyncRoot)
							{
								// All three collections are swapped together under the sync lock,
								// and the loaded flag is set only after the swap.
								m_oAnnots = oAnnots;
								m_oAnnotsPopup = oAnnotsPopup;
								m_oAnnotationNameLookup = oAnnotationNameLookup;
							}
							m_bAnnotationsLoaded = true;

							// PostLoad still runs inside the page write lock and LoadSyncRoot, and
							// it reads the name lookup that was just published.
							PostLoad(pBuildReplyStructure, oAnnots, oAnnotsPopup);
						}
						else
						{
							m_bAnnotationsLoaded = true;
						}
					}
					finally
					{
						// The Reset collection event is raised only when loading succeeded, which
						// includes a page with no Annots array.
						m_bAnnotationsLoading = false;

						PDFUtil.Report.TimerEnd("LoadAnnotations");
						if (m_bAnnotationsLoaded)
						{
							m_oDocument.Documents.DoDocumentCollectionChanged(m_oDocument, this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
						}
					}
				}
			}
			finally
			{
				m_oPage.ExitWriteLock();
			}
		}


		/// <summary>
		/// Delete corrupt annotations that we can't load.
		/// Since we are using Task.Run, Exceptions thrown will be caught
		/// in the scheduler and ignored by default.
		/// </summary>
		/// <param name="pCorruptAnnotations"></param>
		private void DeleteCorruptAnnotations(List<PDFXRefPtr> pCorruptAnnotations)
		{
			// The work runs later on a thread-pool thread, taking the document write lock and then
			// the page write lock. If the document has started closing by then, nothing is
			// deleted. All deletions share one transaction, which is cancelled if any exception
			// occurs.
			if (pCorruptAnnotations.Count > 0)
			{
				Task.Run(() =>
				{
					try
					{
						m_oDocument.EnterWriteLock();
						m_oPage.EnterWriteLock();
						if (!m_oDocument.IsClosing)
						{
							m_oDocument.TransactionStart(
								"*"
								+ Properties.Resources.StrRebuildMarkups, DocTransRebuildEnum.annot);
							foreach (DradeZa.PDFTypes.PDFXRefPtr oCorruptAnnotation in pCorruptAnnotations)
							{
								// Each pointer goes through Delete(PDFXRefPtr). A pointer that
								// matches a loaded annotation gets a full Delete; any other
								// pointer is removed from the Annots array and its object is
								// deleted from the document.
								Delete(oCorruptAnnotation);
							}
							m_oDocument.TransactionEnd();
						}
					}
					catch (Exception ex)
					{
						m_oDocument.TransactionCancel(true);
						PDFUtil.Report.Err(ex);
					}
					finally
					{
						m_oPage.ExitWriteLock();
						m_oDocument.ExitWriteLock();
					}
				});
			}
		}


		/// <summary>
		/// Assigns negative, increasing SortKey values in list order, so these annotations sort
		/// ahead of any with non-negative keys when AnnotationsWithRemote merges in the phantom
		/// page. With 3 annotations the keys become -3, -2 and -1. An exception is only reported,
		/// and the set may then be partly filled.
		/// </summary>
		public void PopulateBakedInNameIDs()
		{
			try
			{
				BakedInNameIDs.Clear();
				var annots = Annotations;
				if (annots != null)
				{
					float sortKey = -1 * annots.Count;
					foreach (var ann in annots)
					{
						ann.SortKey = sortKey++;
						BakedInNameIDs.Add(ann.NameID);
					}
				}
			}
			catch
			{
				PDFUtil.Report.Msg("Error reading baked in annot name ids");
			}
		}

		/// <summary>
		/// When reply structure is wanted, first builds a map from pointer to annotation. Every
		/// markup then builds its 3D markup data and, optionally, its reply and group structure.
		/// Popups whose BuildPopupStructure leaves no parent are collected so that a background
		/// task can delete them.
		/// </summary>
		private void PostLoad(bool pBuildReplyStructure, List<Annotations.Annotation> annots, List<Annotations.AnnotationPopup> annotationPopups)
		{
			// Build Move To Front structure.
			Dictionary<PDFXRefPtr, Annotations.Annotation> oPtrToAnnotationLookup = new Dictionary<PDFXRefPtr, Annotations.Annotation>();

			//first find all the xrefs->annotation pairs
			if (pBuildReplyStructure)
			{
				foreach (Annotations.Annotation oItem in annots)
				{
					if (oItem.PDFXRefPtr != null)
					{
						// Only non-popup annotations with a pointer enter this map; popups are
						// never looked up through it.
						oPtrToAnnotationLookup[oItem.PDFXRefPtr] = oItem;
					}
				}
			}

			// And build the reply to relationships

			foreach (Annotations.AnnotationMarkup oMarkup in annots.OfType<Annotations.AnnotationMarkup>())
			{
				oMarkup.Build3DMarkupExData();
				if (pBuildReplyStructure)
				{
					// The name lookup passed here is the one Load has just published, so reply
					// links resolve against the annotations from this load.
					oMarkup.BuildReplyStructure(m_oAnnotationNameLookup, oPtrToAnnotationLookup);
					oMarkup.VerifyGroupStructure();

				}
			}
			//Fix Popup OBJs so that we know what annotation they correlate to
			List<DradeZa.Annotations.Annotation> oRemoveList = null;
			foreach (DradeZa.Annotations.AnnotationPopup oPopup in annotationPopups)
			{
				//popups don't need a name id. They are not importable. Only their parent is importable.

				oPopup.BuildPopupStructure();
				if (oPopup.PopupParent == null)
				{
					if (oRemoveList == null)
					{
						oRemoveList = new List<Annotations.Annotation>();
					}
					oRemoveList.Add(oPopup);
					PDFUtil.Report.Msg("Deleting Lost Popup Annotation " + oPopup.DisplayText);
				}
			}

			// Called even when no popup is lost, because the background pass also removes
			// temporary group info and runs markup validation.
			DoAsyncPostLoadTransactions(oRemoveList, annots);
		}

		/// <summary>
		/// The locks and a single transaction are taken lazily, on the first change that is
		/// actually needed; if nothing needs changing, no lock is taken. The finally block ends the
		/// transaction and releases both locks only when a transaction was started. The markups
		/// processed are those in the list passed in by Load, not ones added later.
		/// </summary>
		private void DoAsyncPostLoadTransactions(List<DradeZa.Annotations.Annotation> removeList, List<Annotations.Annotation> annots)
		{
			//(Markups created with nearly 3D version of Revu will not have the Trace 
			//and OriginalTraceDeltas so we cannot just leave them detached.
			//So as a work around we will just delete them.
			Task.Run(() =>
			{
				DocumentTransaction transaction = null;
				try
				{
					// Lost popups are deleted with pWillReAdd false, and nothing is deleted once
					// the document is closing.
					if (removeList != null && removeList.Count > 0 && !m_oDocument.IsClosing)
					{
						m_oDocument.EnterWriteLock();
						m_oPage.EnterWriteLock();
						transaction = m_oDocument.TransactionStart("*" + Properties.Resources.StrRebuildMarkups, DocTransRebuildEnum.annot);
						foreach (DradeZa.Annotations.Annotation oLostAnnot in removeList)
						{
							Delete(oLostAnnot, false);
						}
					}

					// Some markups need to adjust their size based on the type of markup they are. In older
					// versions of Revu (Before get outline was re-written), more markups would be saved out
					// with the wrong dims.
					foreach (Annotations.AnnotationMarkup oMarkup in annots.OfType<Annotations.AnnotationMarkup>())
					{
						// Temporary group info is removed inside the transaction, and the
						// transaction is opened first if none exists yet.
						if (oMarkup.HasTempGroupInfo)
						{
							if (transaction == null)
							{
								m_oDocument.EnterWriteLock();
								m_oPage.EnterWriteLock();
								transaction = m_oDocument.TransactionStart(
									"*"
									+ Properties.Resources.StrRebuildMarkups, DocTransRebuildEnum.annot);
							}
							oMarkup.RemoveTempGroupInfo();
						}
						// A markup that fails Validate gets ValidateCleanup inside the same
						// transaction.
						if (!oMarkup.Validate())
						{
							if (transaction == null)
							{
								m_oDocument.EnterWriteLock();
								m_oPage.EnterWriteLock();
								transaction = m_oDocument.TransactionStart(
									"*"
									+ Properties.Resources.StrRebuildMarkups, DocTransRebuildEnum.annot);
							}
							oMarkup.ValidateCleanup();
						}
					}
				}
				catch (Exception exception)
				{
					// The transaction is cancelled only when one was opened; the exception is
					// reported in either case.
					if (transaction != null)
						m_oDocument.TransactionCancel(true);
					PDFUtil.Report.Err(exception);
				}
				finally
				{
					if (transaction != null)
					{
						m_oDocument.TransactionEnd();
						m_oPage.ExitWriteLock();
						m_oDocument.ExitWriteLock();
					}
				}
			});
		}

		/// <summary>
		/// Unloads this instance.
		/// </summary>
		public void Unload(bool pForce = false)

		{
			// Same logic as Load.
			lock (m_oPage.LoadSyncRoot)
			{
				// pForce lets an instance that is not loaded still release resources and reset its
				// state. Otherwise there is nothing to undo and the method returns without taking
				// a lock.
				if (!m_bAnnotationsLoaded && !pForce)
				{
					return;
				}
			}

			m_oPage.EnterWriteLock();
			try
			{
				lock (m_oPage.LoadSyncRoot)
				{
					lock (m_oSyncRoot)
					{
						// Resources are released before the collections are replaced, because
						// ProcessReleaseResources walks the current list. The locks are taken page
						// lock first, then LoadSyncRoot, then the sync lock, the same order as
						// Load.
						ProcessReleaseResources();
						m_oAnnots = new List<Annotations.Annotation>();
						m_oAnnotationNameLookup = new Dictionary<string, Annotations.Annotation>();
						m_oAnnotsPopup = new List<Annotations.AnnotationPopup>();

						m_bHas3DAnnots = false;
					}
					m_bAnnotationsLoaded = false;
				}
			}
			finally
			{
				m_oPage.ExitWriteLock();
			}
		}

		/// <summary>
		/// Finds the specified annotation.
		/// </summary>
		/// <param name="pAnnotation">The annotation.</param>
		/// <returns></returns>
		public DradeZa.Annotations.Annotation Find(DradeZa.Annotations.Annotation pAnnotation)
		{
			// Matches by pointer, so the result is the instance this page holds for that object,
			// which need not be the argument itself.
			return Find(pAnnotation.PDFXRefPtr);
		}

		/// <summary>
		/// pXrefPtr must not be null, since Equals is called on it. Non-popups are searched first,
		/// then popups; the first match is returned, or null if none matches.
		/// </summary>
		internal DradeZa.Annotations.Annotation Find(DradeZa.PDFTypes.PDFXRefPtr pXrefPtr)
		{
			foreach (DradeZa.Annotations.Annotation oAnnotation in Annotations)
			{
				if (pXrefPtr.Equals(oAnnotation.PDFXRefPtr))
					return oAnnotation;
			}

			foreach (DradeZa.Annotations.AnnotationPopup oAnnotation in AnnotationsPopup)
			{
				if (pXrefPtr.Equals(oAnnotation.PDFXRefPtr))
					return oAnnotation;
			}

			return null;
		}

		/// <summary>
		/// Finds the annotation with the specified object number.
		/// </summary>
		/// <param name="pID">The object number.</param>
		/// <returns></returns>
		public DradeZa.Annotations.Annotation Find(int pID)
		{
			// Compares only the object number, Index, of each pointer. An annotation without a
			// pointer never matches, and popups are searched after non-popups.
			foreach (DradeZa.Annotations.Annotation oAnnotation in Annotations)
			{
				if (oAnnotation.PDFXRefPtr?.Index == pID)
					return oAnnotation;
			}

			foreach (DradeZa.Annotations.AnnotationPopup oAnnotation in AnnotationsPopup)
			{
				if (oAnnotation.PDFXRefPtr?.Index == pID)
					return oAnnotation;
			}

			return null;
		}

		/// <summary>
		/// Find the best annotation that matches the given rectangle
		/// </summary>
		/// <param name="pLocation"></param>
		/// <returns></returns>
		public DradeZa.Annotations.Annotation FindBest(BBRectangleF pLocation)
		{
			// Among annotations whose Rect intersects pLocation, keeps the one with the smallest
			// Differnce score. Only a strictly smaller score replaces the current best, so on a
			// tie the earlier annotation in list order wins. Popups are not considered.
			DradeZa.Annotations.Annotation oBest = null;

			foreach (DradeZa.Annotations.Annotation oAnnotation in Annotations)
			{
				if (pLocation.IntersectsWith(oAnnotation.Rect))
				{
					if (oBest != null)
					{
						if (BBRectangleF.Differnce(oBest.Rect, pLocation) > BBRectangleF.Differnce(oAnnotation.Rect, pLocation))
							oBest = oAnnotation;
					}
					else
					{
						oBest = oAnnotation;
					}
				}
			}

			return oBest;
		}

		/// <summary>
		/// Finds the annotation with the specified name.
		/// </summary>
		/// <param name="pName">The name id.</param>
		/// <returns></returns>
		public DradeZa.Annotations.Annotation Find(string pName)
		{
			// Fast path through the name lookup. The linear scans after it also reach popups,
			// which are never in the lookup, and any non-popup whose NameID has no entry in the
			// lookup.
			lock (m_oSyncRoot)
			{
				DradeZa.Annotations.Annotation annotation;
				if (m_oAnnotationNameLookup != null && m_oAnnotationNameLookup.TryGetValue(pName, out annotation))
				{
					return annotation;
				}
			}
			foreach (Annotations.Annotation annotation in this.Annotations)
			{
				if (annotation.NameID == pName)
					return annotation;
			}

			foreach (Annotations.AnnotationPopup annotation in AnnotationsPopup)
			{
				if (annotation.NameID == pName)
					return annotation;
			}

			return null;
		}

		/// <summary>
		/// Finds the specified predicate.
		/// </summary>
		/// <param name="pMatch">The predicate.</param>
		/// <returns></returns>
		public Annotations.Annotation Find(Predicate<DradeZa.Annotations.Annotation> pMatch)
		{
			// List.Find over the non-popup snapshot; returns the first match, or null if none
			// matches.
			return Annotations.Find(pMatch);
		}

		/// <summary>
		/// Finds all.
		/// </summary>
		/// <param name="pMatch">The predicate.</param>
		/// <returns></returns>
		public List<DradeZa.Annotations.Annotation> FindAll(Predicate<DradeZa.Annotations.Annotation> pMatch)
		{
			return Annotations.FindAll(pMatch);
		}

		/// <summary>
		/// Speical case to just get the first item contained for easy iterating.
		/// </summary>
		/// <returns></returns>
		public DradeZa.Annotations.Annotation First()
		{
			// Enumerable.First throws InvalidOperationException when the page has no non-popup
			// annotations.
			return Annotations.First();
		}



		public IRemoteAnnotationSource RemoteAnnotations
		{
			get
			{
				if (m_oDocument.RemoteDocument != null)
				{
					return m_oDocument.RemoteDocument.AnnotationSource;
				}
				return null;
			}
		}

		public int AnnotationWithRemoteCount
		{
			get
			{
				// Adds the phantom page's non-popup count when one exists; popups are counted on
				// neither page.
				return m_oPage.PhantomPage != null
					? this.Annotations.Count + m_oPage.PhantomPage.Annotations.Count
					: this.Annotations.Count;
			}
		}

		public IEnumerable<Annotations.Annotation> AnnotationsWithRemote
		{
			get
			{
				if (m_oPage.PhantomPage != null)
				{
					// Union drops references present on both pages, and the merged set is ordered
					// by SortKey. OrderBy is stable, so equal keys keep their union order. Without
					// a phantom page the local list is returned in its own order, without sorting
					// by SortKey.
					return this.Annotations.Union(m_oPage.PhantomPage.Annotations)
						.OrderBy(annotation => annotation.SortKey);
				}
				else
				{
					return this.Annotations;
				}	 
			}
		}

		public IEnumerable<Annotations.Annotation> AnnotationsWithRemoteBackwards
		{
			get
			{
				if (m_oPage.PhantomPage != null)
				{
					// ToList fixes the merged, descending-by-SortKey order when enumeration
					// starts, so later changes do not alter this pass.
					var r = this.Annotations.Union(m_oPage.PhantomPage.Annotations).OrderByDescending(annotation => annotation.SortKey).ToList();

					foreach (var oAnn in r)
					{
						yield return oAnn;
					}

				}
				else
				{
					var annots = Annotations;
					// Without a phantom page the local snapshot is walked from its last entry to
					// its first.
					for (var i = annots.Count - 1; i >= 0; i--)
					{
						yield return annots[i];
					}
				}

				yield break;
			}
		}


		/// <summary>
		/// Gets the index of the p.
		/// </summary>
		/// <param name="pAnnotation">The annotation.</param>
		/// <returns></returns>
		public int IndexOf(DradeZa.Annotations.Annotation pAnnotation)
		{
			// Position in the non-popup list only, so a popup always yields -1.
			return Annotations.IndexOf(pAnnotation);
		}

		public IReadOnlyList<Annotations.AnnotationPopup> Popups
		{
			get
			{
				return AnnotationsPopup;
			}
		}
		public bool HasPopups
		{
			get
			{
				if (AnnotationsPopup.Count > 0)
				{
					return true;
				}
				// Recurses into the phantom page's annotations when this page has no popups of its
				// own.
				return m_oPage.PhantomPage != null && m_oPage.PhantomPage.Annotations.HasPopups;
			}
		}

		public bool Has3DAnnots
		{
			get { return m_bHas3DAnnots; }   
		}

		/// <summary>
		/// Gets the popups with remote.
		/// </summary>
		/// <value>
		/// The popups with remote.
		/// </value>
		public IEnumerable<Annotations.Annotation> PopupsWithRemote
		{
			get
			{
				// Local popups come first, then the phantom page's popups; nothing is
				// deduplicated.
				foreach (Annotations.AnnotationPopup oPopup in AnnotationsPopup)
				{
					yield return oPopup;
				}

				if (m_oPage.PhantomPage != null)
				{
					foreach (Annotations.AnnotationPopup oPopup in m_oPage.PhantomPage.Annotations.Popups)
					{
						yield return oPopup;
					}
				}

				yield break;
			}
		}

		/// <summary>
		/// Gets the popups with remote.
		/// </summary>
		/// <value>
		/// The popups with remote.
		/// </value>
		public IEnumerable<DradeZa.Annotations.AnnotationPopup> PopupsWithRemoteBackwards
		{
			get
			{
				// Phantom popups, reversed, come before local popups, reversed, so this is not the
				// exact reverse of PopupsWithRemote. ProcessPopupTrigger walks popups in this
				// order.
				if (m_oPage.PhantomPage != null)
				{
					var phantomAnnotPopups = m_oPage.PhantomPage.Annotations.Popups;
					for (var i = phantomAnnotPopups.Count - 1; i >= 0; i--)
					{
						yield return phantomAnnotPopups[i];
					}
				}

				var popups = AnnotationsPopup;

				for (var i = popups.Count - 1; i >= 0; i--)
				{
					yield return popups[i];
				}
			}
		}

		/// <summary>
		/// Gets the markups.
		/// </summary>
		/// <value>The markups.</value>
		public List<DradeZa.Annotations.AnnotationMarkup> Markups
		{
			get
			{
				// Builds a new list on every call, holding only top-level markups, those with
				// InReplyTo null; replies and non-markups are left out.
				List<DradeZa.Annotations.AnnotationMarkup> oMarkups = new List<DradeZa.Annotations.AnnotationMarkup>();

				foreach (DradeZa.Annotations.Annotation oAnnotation in Annotations)
				{
					if (oAnnotation is DradeZa.Annotations.AnnotationMarkup && (oAnnotation as DradeZa.Annotations.AnnotationMarkup).InReplyTo == null)
					{
						oMarkups.Add(oAnnotation as DradeZa.Annotations.AnnotationMarkup);
					}
				}

				return oMarkups;
			}
		}

		/// <summary>
		/// Moves forward through Markups and wraps around. An argument that is not in the list,
		/// such as a reply, a non-markup or null, yields the first markup. With three markups, Next
		/// of the third returns the first.
		/// </summary>
		public DradeZa.Annotations.Annotation Next(DradeZa.Annotations.Annotation pAnnotation)
		{
			var oList = Markups;
			if (oList.Count == 0)
			{
				return null;
			}
			int iIndex = oList.IndexOf(pAnnotation as DradeZa.Annotations.AnnotationMarkup);
			if (iIndex == -1 || iIndex + 1 >= oList.Count)
			{
				return oList[0];
			}
			return oList[iIndex + 1];
		}

		/// <summary>
		/// Moves backward and wraps around. An argument that is not found has index -1, and -1 - 1
		/// &lt;= -1 selects the last markup. Previous of the first markup, at index 0, also returns
		/// the last.
		/// </summary>
		public DradeZa.Annotations.Annotation Previous(DradeZa.Annotations.Annotation pAnnotation)
		{
			var oList = Markups;
			if (oList.Count == 0)
			{
				return null;
			}
			int iIndex = oList.IndexOf(pAnnotation as DradeZa.Annotations.AnnotationMarkup);
			if (iIndex - 1 <= -1)
			{
				return oList[oList.Count - 1];
			}
			return oList[iIndex - 1];
		}

		/// <summary>
		/// Adds the widget.
		/// </summary>
		/// <param name="pField">The field.</param>
		/// <returns></returns>
		public Annotations.AnnotationWidget AddWidget(Forms.AcroFormField pField)
		{
			// Annotations are loaded first, so the new widget is appended after the page's
			// existing annotations. Load does nothing when the page is already loaded.
			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				Load(false);
				m_oDocument.Documents.DoAnnotationBeforeAdd(m_oPage);
				// CreateWidget can return null; nothing is added then, and null is returned.
				Annotations.AnnotationWidget oAnnotation = DradeZa.Annotations.Annotation.CreateWidget(m_oPage, pField);
				if (oAnnotation != null)
				{
					Add(oAnnotation);
				}
				return oAnnotation;
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}
		}

		private void AddPopupsToList(IEnumerable<Annotations.AnnotationPopup> popups)
		{
			lock (m_oSyncRoot)
			{
				// Union skips popups already in the list and produces a new list, so readers
				// holding the old one are unaffected.
				m_oAnnotsPopup = m_oAnnotsPopup.Union(popups).ToList();
			}
		}

		private void AddPopupToList(Annotations.AnnotationPopup popup)
		{
			lock (m_oSyncRoot)
			{
				// Copies the list and then appends, so enumerators over the old list keep working.
				// Unlike AddPopupsToList, this does not check for a popup already in the list.
				var popups = new List<Annotations.AnnotationPopup>(m_oAnnotsPopup);
				popups.Add(popup);
				m_oAnnotsPopup = popups;
			}
		}

		/// <summary>
		/// annots is enumerated more than once: in the loop, by OfType and when copied for the
		/// event. A lazy sequence is evaluated again each time and must yield the same items. The
		/// Add event is raised while the sync lock is held.
		/// </summary>
		private void AddAnnotationsToList(IEnumerable<Annotations.Annotation> annots)
		{
			lock (m_oSyncRoot)
			{
				var anns = new List<Annotations.Annotation>(m_oAnnots);
				foreach (var annot in annots)
				{
					anns.Add(annot);

					m_oAnnotationNameLookup[annot.NameID] = annot;
				}
				m_oAnnots = anns;
				
				if (annots.OfType<Annotations.Annotation3D>().Count() > 0)
				{
					m_bHas3DAnnots = true;
				}

				m_oDocument.Documents.DoDocumentCollectionChanged(m_oDocument, this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<Annotations.Annotation>(annots)));
			}
		}

		/// <summary>
		/// Builds a new list with the annotation at the end, updates the 3D flag and the name
		/// lookup, then raises an Add event while still holding the sync lock.
		/// </summary>
		private void AddAnnotationToList(Annotations.Annotation annot)
		{
			lock (m_oSyncRoot)
			{
				var anns = new List<Annotations.Annotation>(m_oAnnots);
				anns.Add(annot);
				m_oAnnots = anns;

				if (annot is Annotations.Annotation3D)
				{
					m_bHas3DAnnots = true;
				}

				m_oAnnotationNameLookup[annot.NameID] = annot;

				m_oDocument.Documents.DoDocumentCollectionChanged(m_oDocument, this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, annot));
			}
		}

		/// <summary>
		/// Filters by reference into a new list, so every occurrence of the popup is removed.
		/// </summary>
		private void RemovePopupFromList(Annotations.AnnotationPopup popup)
		{
			lock (m_oSyncRoot)
			{
				m_oAnnotsPopup = m_oAnnotsPopup.Where(ann => ann != popup).ToList();
			}
		}

		/// <summary>
		/// Rebuilds the list without annot and recounts 3D annotations only while the flag is set.
		/// The lookup entry for annot's NameID is removed even when another annotation with the
		/// same NameID is still in the list.
		/// </summary>
		private void RemoveAnnotationFromList(Annotations.Annotation annot)
		{
			lock (m_oSyncRoot)
			{
				m_oAnnots = m_oAnnots.Where(ann => ann != annot).ToList();

				// if we're not removing an annotation we can't handle, update the 3d annots flag
				if (m_bHas3DAnnots && m_oAnnots.OfType<Annotations.Annotation3D>().Count() == 0)
				{
					m_bHas3DAnnots = false;
				}

				m_oAnnotationNameLookup.Remove(annot.NameID);

				m_oDocument.Documents.DoDocumentCollectionChanged(m_oDocument, this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, annot));
			}
		}
		/// <summary>
		/// Adds the specified an.
		/// </summary>
		/// <param name="pAnnotation">The an.</param>
		public Boolean Add(Annotations.Annotation pAnnotation)
		{
			// EditAnnotsArray returns the editable Annots array and gives the pointer for this
			// annotation through oPtr. A null array makes the add fail without touching the lists.
			// The pointer is appended, so the annotation goes to the end of the z-order, matching
			// its new place at the end of m_oAnnots.
			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				PDFXRefPtr oPtr;
				var oAnnots = m_oPage.EditAnnotsArray(pAnnotation, out oPtr);
				if (oAnnots == null)
				{
					return false;
				}

				// No check is made for an existing entry, so adding the same annotation twice
				// lists it twice in the array.
				oAnnots.Add(oPtr);

				if (pAnnotation is Annotations.AnnotationPopup)
				{
					AddPopupToList(pAnnotation as Annotations.AnnotationPopup);
				}
				else
				{
					AddAnnotationToList(pAnnotation);
				}

				return true;
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}
		}

		public bool Add(IEnumerable<Annotations.Annotation> pAnnotations)
		{
			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				var oAnnots = m_oPage.EditAnnotsArray();
				if (oAnnots == null)
				{
					return false;
				}

				// Uses each annotation's own PDFXRefPtr, whereas the single-item Add takes the
				// pointer from EditAnnotsArray. Pointers are appended in the order given.
				foreach (var xPtr in pAnnotations.Select(ann => ann.PDFXRefPtr))
				{
					oAnnots.Add(xPtr);
				}

				var popups = pAnnotations.OfType<Annotations.AnnotationPopup>();
				AddPopupsToList(popups);
				// Except is a set operation with default equality, so it also drops any annotation
				// repeated in the sequence.
				AddAnnotationsToList(pAnnotations.Except(popups));
				return true;
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}
		}
		/// <summary>
		/// Adds the specified p annotation default.
		/// </summary>
		/// <param name="pAnnotationDefault">The p annotation default.</param>
		/// <returns></returns>
		public DradeZa.Annotations.Annotation Add(
			DradeZa.Annotations.AnnotationTypeEnu pAnnType,
			DradeZa.Annotations.Annotation pAnnotationDefault = null)
		{
			// Widget types are rejected up front; widgets are created only through AddWidget,
			// which takes the form field.
			if (pAnnType == DradeZa.Annotations.AnnotationTypeEnu.Widget)
			{
				throw new Exception("Use AddWidget for creating Widget Annotations");
			}

			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				Load(false);
				m_oDocument.Documents.DoAnnotationBeforeAdd(m_oPage);
				DradeZa.Annotations.Annotation oAnnotation = DradeZa.Annotations.Annotation.CreateAnnotation(
					m_oDocument, m_oPage, pAnnType);

				if (oAnnotation != null)
				{
					// Data is copied from pAnnotationDefault only when it is non-null and its
					// runtime type equals the new annotation's. With a null default the comparison
					// is against null and fails, so the dereference in the next line is never
					// reached.
					if (oAnnotation.GetType() == (pAnnotationDefault != null ? pAnnotationDefault.GetType() : null))
					{
						oAnnotation.SetData(pAnnotationDefault.GetData(false), false, false);
					}
				}

				if (oAnnotation != null)
				{
					// The bool from Add is ignored, so the new annotation is returned even when
					// the Annots array could not be edited.
					Add(oAnnotation);
				}
				return oAnnotation;
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}
		}

		/// <summary>
		/// Adds the specified p AnnotType.
		/// </summary>
		/// <param name="pAnnType">Type of the p ann.</param>
		/// <param name="pData">The p data.</param>
		/// <returns></returns>
		public DradeZa.Annotations.Annotation Add(DradeZa.Annotations.AnnotationTypeEnu pAnnType, string pData, bool pRemoteLoad = false)
		{
			if (pAnnType == DradeZa.Annotations.AnnotationTypeEnu.Widget)
			{
				throw new Exception("Use AddWidget for creating Widget Annotations");
			}

			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				Load(false);
				m_oDocument.Documents.DoAnnotationBeforeAdd(m_oPage);
				DradeZa.Annotations.Annotation oAnnotation =
					DradeZa.Annotations.Annotation.CreateAnnotation(m_oDocument, m_oPage, pAnnType, pData, pRemoteLoad);
				if (oAnnotation != null)
				{
					Add(oAnnotation);
				}
				return oAnnotation;
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}
		}

		/// <summary>
		/// Adds the specified p ann name.
		/// </summary>
		/// <param name="pAnnotName">Name of the p ann.</param>
		/// <param name="pData">The p data.</param>
		/// <returns></returns>
		public DradeZa.Annotations.Annotation Add(string pAnnotName, string pData, bool pCommit, bool pApplyUserUnitScale)
		{
			// The widget check compares the full type name as a string, so only that exact
			// spelling is rejected.
			if (pAnnotName == "DradeZa.Annotations.AnnotationWidget")
			{
				throw new Exception("Use AddWidget for creating Widget Annotations");
			}

			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				Load(false);
				m_oDocument.Documents.DoAnnotationBeforeAdd(m_oPage);
				DradeZa.Annotations.Annotation oAnnotation =
					DradeZa.Annotations.Annotation.CreateAnnotation(m_oDocument, m_oPage, pAnnotName, pData, pCommit, pApplyUserUnitScale);
				if (oAnnotation != null)
				{
					Add(oAnnotation);
				}
				return oAnnotation;
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}
		}

		/// <summary>
		/// Moves an annotation from another page onto this one before adding it, then raises the
		/// add and add-transaction-end notifications. Unlike the creating Add overloads, this does
		/// not call Load first.
		/// </summary>
		public void ReAdd(DradeZa.Annotations.Annotation pAnnotation)
		{
			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				if (pAnnotation.Page != m_oPage)
				{
					pAnnotation.SetPage(m_oPage);
				}

				Add(pAnnotation);

				m_oDocument.Documents.DoAnnotationAdd(pAnnotation);
				m_oDocument.Documents.DoAnnotationAddTransactionEnd(pAnnotation);
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}
		}

		/// <summary>
		/// Only puts the reference back into the Annots array and registers its Flag reference
		/// again; the in-memory lists are not updated here.
		/// </summary>
		internal bool ReAdd(PDFXRefPtr pAnnPtr)
		{
			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				var oAnnots = m_oPage.EditAnnotsArray();
				if (oAnnots == null)
				{
					return false;
				}

				oAnnots.Add(pAnnPtr);

				var oAnnotDict = m_oDocument.GetXRefItem(pAnnPtr) as PDFDictionary;
				if (oAnnotDict != null && oAnnotDict.ContainsKey("Flag"))
				{
					var flagRef = oAnnotDict["Flag"] as PDFXRefPtr;
					// Only an indirect Flag value is added to the catalog's flags; a direct value
					// is ignored.
					if (flagRef != null)
						m_oDocument.DocCatalog.CreateFlags().Add(flagRef);
				}

				return true;
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}
		}
		/// <summary>
		/// Moves all of the hyperlink annotations to the end of the annotation list.
		/// (b/c they sometimes draw background colors we need them to be drawn last)
		/// </summary>
		/// <returns></returns>
		internal bool BringHyperlinksToFront()
		{
			// A stable partition of the array: each hyperlink is removed and appended, i steps
			// back so the entry that moved into slot i is checked, and length shrinks so moved
			// entries are not visited again. [H1, A, H2, B] becomes [A, B, H1, H2]. Only the PDF
			// array changes; m_oAnnots keeps its order.
			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				var oAnnots = m_oPage.EditAnnotsArray();
				if (oAnnots == null)
				{
					return false;
				}

				int length = oAnnots.Length;
				for (int i = 0; i < length; i++)
				{
					PDFXRefPtr o = oAnnots[i] as PDFXRefPtr;
					if (DradeZa.Annotations.Annotation.IsSubtypeHyperlink(m_oDocument, o))
					{
						oAnnots.RemoveAt(i);
						i--;
						oAnnots.Add(o);
						length--;
					}
				}
				return true;
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}
		}

		public void DebugDropAll()
		{
			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				lock (m_oSyncRoot)
				{
					// The foreach reads m_oAnnots once, at the start. RemoveAnnotationFromList
					// installs a new list, so removals do not disturb this loop. Popups are left
					// in place.
					foreach (var oAnnotation in m_oAnnots)
					{
						// The Annots object is fetched again for each annotation, because the
						// array is removed once it becomes empty.
						var oAnnots = m_oPage.GetAnnotationsObject();
						PDFArray oArray = null;
						PDFXRefPtr oArrayPtr = null;
						if (oAnnots != null)
						{
							oAnnotation.DeleteBefore();
							oAnnotation.DeleteAllChildren();
							{

								// An indirect Annots array means the array object is marked for
								// editing; an inline array means the page dictionary that holds it
								// is marked instead.
								if (oAnnots is PDFXRefPtr)
								{
									oArrayPtr = oAnnots as DradeZa.PDFTypes.PDFXRefPtr;
									oArray = m_oDocument.GetXRefItem(oArrayPtr) as DradeZa.PDFTypes.PDFArray;
									m_oDocument.Edit(oAnnots as DradeZa.PDFTypes.PDFXRefPtr);
								}
								else if (oAnnots is PDFArray)
								{
									m_oDocument.Edit(m_oPage.PDFXRefPtr);
									oArray = oAnnots as DradeZa.PDFTypes.PDFArray;
								}

								if (oArray != null)
								{
									var oXref = oAnnotation.PDFXRefPtr;
									if (oXref == null)
									{
										oArray.Remove(oAnnotation.Dict);
									}
									else
									{
										oArray.Remove(oXref);
									}

									// When the array becomes empty, an indirect array object is
									// deleted and the Annots entry is removed from the page.
									if (oArray.Length == 0)
									{
										if (oArrayPtr != null)
										{
											m_oDocument.Edit(m_oPage.PDFXRefPtr);
											m_oDocument.Delete(oArrayPtr);
										}
										m_oPage.RemoveAnnotsArray();
									}
								}
							}
							RemoveAnnotationFromList(oAnnotation);
							oAnnotation.Delete(false);
							oAnnotation.ProcessReleaseResources();
						}
					}

				}

			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}

		}


		/// <summary>
		/// Deletes the specified annotation.
		/// </summary>
		/// <param name="pAnnotation">The annotation.</param>
		/// <param name="pWillReAdd">if set to <c>true</c> the annotation will be re-added.</param>
		public Boolean Delete(Annotations.Annotation pAnnotation, bool pWillReAdd = false)
		{
			// Returns false when the annotation is in neither list, and a markup's popup is
			// deleted first through a recursive call. It then removes the entry from the Annots
			// array, drops the array if it became empty and updates the lists. Last, outside the
			// sync lock, it runs the annotation's own delete, releases its resources and raises
			// the delete notifications, in that order.
			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				lock (m_oSyncRoot)
				{
					if (!m_oAnnots.Contains(pAnnotation))
					{
						// A popup qualifies when it is in the popup list; any other annotation
						// must be in m_oAnnots.
						if (pAnnotation is Annotations.AnnotationPopup)
						{
							if (!m_oAnnotsPopup.Contains(pAnnotation as Annotations.AnnotationPopup))
							{
								return false;
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						Annotations.AnnotationMarkup oAnnotationMarkup = pAnnotation as Annotations.AnnotationMarkup;
						if (oAnnotationMarkup != null)
						{
							if (oAnnotationMarkup.Popup != null)
							{
								// The recursive call runs while m_oSyncRoot is held. A C# lock can
								// be re-entered by the same thread, so this does not block.
								Delete(oAnnotationMarkup.Popup, false);
							}
						}
					}

					var oAnnots = m_oPage.GetAnnotationsObject();
					PDFArray oArray = null;
					PDFXRefPtr oArrayPtr = null;
					if (oAnnots == null)
					{
						return false;
					}

					m_oDocument.Documents.DoAnnotationBeforeDelete(pAnnotation);
					pAnnotation.DeleteBefore();
					pAnnotation.DeleteAllChildren();
					{

						if (oAnnots is PDFXRefPtr)
						{
							oArrayPtr = oAnnots as DradeZa.PDFTypes.PDFXRefPtr;
							oArray = m_oDocument.GetXRefItem(oArrayPtr) as DradeZa.PDFTypes.PDFArray;
							m_oDocument.Edit(oAnnots as DradeZa.PDFTypes.PDFXRefPtr);
						}
						else if (oAnnots is PDFArray)
						{
							m_oDocument.Edit(m_oPage.PDFXRefPtr);
							oArray = oAnnots as DradeZa.PDFTypes.PDFArray;
						}
						// An entry is removed by its pointer, or by dictionary identity when the
						// annotation has no pointer. oArray is null when the Annots object
						// resolved to something other than an array.
						var oXref = pAnnotation.PDFXRefPtr;
						if (oXref == null)
						{
							oArray?.Remove(pAnnotation.Dict);
						}
						else
						{

							oArray?.Remove(oXref);
						}

						if (oArray?.Length == 0)
						{
							if (oArrayPtr != null)
							{
								m_oDocument.Edit(m_oPage.PDFXRefPtr);
								m_oDocument.Delete(oArrayPtr);
							}
							m_oPage.RemoveAnnotsArray();
						}
						if (pAnnotation is Annotations.AnnotationPopup)
						{
							RemovePopupFromList(pAnnotation as Annotations.AnnotationPopup);
						}
						else
						{
							RemoveAnnotationFromList(pAnnotation);
						}
					}
				}

				// pWillReAdd reaches both the annotation's Delete and its DeletePostProcess.
				pAnnotation.Delete(pWillReAdd);
				pAnnotation.ProcessReleaseResources();

				m_oDocument.Documents.DoAnnotationDelete(pAnnotation);
				pAnnotation.DeletePostProcess(pWillReAdd);
				m_oDocument.Documents.DoAnnotationDeleteTransactionEnd(pAnnotation);
				return true;
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}
		}

		/// <summary>
		/// A pointer belonging to a loaded annotation goes through the full Delete. Any other
		/// pointer is removed from the array and its object is deleted from the document. Returns
		/// false for a null pointer or when the page has no Annots object.
		/// </summary>
		internal bool Delete(PDFXRefPtr pXRef)
		{
			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				if (pXRef == null)
				{
					return false;
				}

				lock (m_oSyncRoot)
				{
					Annotations.Annotation oAnnot = Find(pXRef);
					if (oAnnot != null)
						return Delete(oAnnot, false);
				}

				var oAnnots = m_oPage.GetAnnotationsObject();
				PDFArray oArray = null;
				PDFXRefPtr oArrayPtr = null;
				if (oAnnots != null)
				{
					if (oAnnots is PDFXRefPtr)
					{
						oArrayPtr = oAnnots as DradeZa.PDFTypes.PDFXRefPtr;
						oArray = m_oDocument.GetXRefItem(oArrayPtr) as DradeZa.PDFTypes.PDFArray;
						m_oDocument.Edit(oAnnots as DradeZa.PDFTypes.PDFXRefPtr);
					}
					else if (oAnnots is PDFArray)
					{
						m_oDocument.Edit(m_oPage.PDFXRefPtr);
						oArray = oAnnots as DradeZa.PDFTypes.PDFArray;
					}

					oArray?.Remove(pXRef);

					// The object is deleted even when the pointer was not found in the array.
					m_oDocument.Delete(pXRef);

					if (oArray?.Length == 0)
					{
						if (oArrayPtr != null)
						{
							m_oDocument.Edit(m_oPage.PDFXRefPtr);
							m_oDocument.Delete(oArrayPtr);
						}
						m_oPage.RemoveAnnotsArray();
					}


					return true;
				}
				return false;
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}

		}

		/// <summary>
		/// Re-adding after a Delete()
		/// </summary>
		/// <param name="pAnnotation"></param>
		/// <returns></returns>
		internal bool Drop(DradeZa.Annotations.Annotation pAnnotation, bool pRecoverable)
		{
			// Takes an annotation off the page without the DeleteBefore, DeleteAllChildren, Delete
			// and resource-release steps or the delete notifications that Delete performs. A
			// markup's popup is dropped first through a recursive call. Free texts delete their
			// flag and sequence, markups run DropAction with pRecoverable, and the annotation
			// leaves its list.
			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				lock (m_oSyncRoot)
				{
					if (!m_oAnnots.Contains(pAnnotation))
					{
						if (pAnnotation is Annotations.AnnotationPopup)
						{
							if (!m_oAnnotsPopup.Contains(pAnnotation as Annotations.AnnotationPopup))
							{
								return false;
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						Annotations.AnnotationMarkup oAnnotationMarkup = pAnnotation as Annotations.AnnotationMarkup;
						if (oAnnotationMarkup != null)
						{
							if (oAnnotationMarkup.Popup != null)
							{
								Drop(oAnnotationMarkup.Popup, pRecoverable);
							}
						}
					}


					var oAnnots = m_oPage.GetAnnotationsObject();
					PDFArray oArray = null;
					PDFXRefPtr oArrayPtr = null;
					if (oAnnots != null)
					{
						{

							if (oAnnots is PDFXRefPtr)
							{
								oArrayPtr = oAnnots as DradeZa.PDFTypes.PDFXRefPtr;
								oArray = m_oDocument.GetXRefItem(oArrayPtr) as DradeZa.PDFTypes.PDFArray;
								m_oDocument.Edit(oAnnots as DradeZa.PDFTypes.PDFXRefPtr);
							}
							else if (oAnnots is PDFArray)
							{
								m_oDocument.Edit(m_oPage.PDFXRefPtr);
								oArray = oAnnots as DradeZa.PDFTypes.PDFArray;
							}

							//single markup in the annots array, just get rid of the whole array.
							if (oArray?.Length == 1)
							{
								if (oArrayPtr != null)
								{
									m_oDocument.Edit(m_oPage.PDFXRefPtr);
									m_oDocument.Delete(oArrayPtr);
								}
								m_oPage.RemoveAnnotsArray();
							}
							else
							{
								PDFXRefPtr oXref = pAnnotation.PDFXRefPtr;
								if (oXref == null)
								{
									oArray?.Remove(pAnnotation.Dict);
								}
								else
								{
									oArray?.Remove(oXref);
								}
							}
							// A free text deletes its flag and drops its sequence here; a free
							// text is also a markup, so it runs DropAction below as well.
							if (pAnnotation is Annotations.AnnotationFreeText)
							{
								Annotations.AnnotationFreeText oFreeText = pAnnotation as Annotations.AnnotationFreeText;
								oFreeText.DeleteFlag();
								oFreeText.DropSequence();

							}
							if (pAnnotation is Annotations.AnnotationMarkup)
							{
								(pAnnotation as Annotations.AnnotationMarkup).DropAction(pRecoverable);
							}
							if (pAnnotation is Annotations.AnnotationPopup)
							{
								RemovePopupFromList(pAnnotation as Annotations.AnnotationPopup);
							}
							else
							{
								RemoveAnnotationFromList(pAnnotation);
							}
						}




						// Returns true whenever the page has an Annots object, whatever happened
						// to the array.
						return true;
					}
					return false;
				}
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has markups.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has markups; otherwise, <c>false</c>.
		/// </value>
		public Boolean HasMarkups
		{
			get
			{
				// Checks the non-popup list only, and replies count as markups here.
				foreach (var oAnn in Annotations)
				{
					if (oAnn is Annotations.AnnotationMarkup)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Releases the resources.
		/// </summary>
		internal void ProcessReleaseResources()
		{
			// Releases resources for non-popup annotations only; popups are not touched.
			foreach (var oAnnot in Annotations)
			{
				oAnnot.ProcessReleaseResources();
			}
		}

		/// <summary>
		/// Processes the trigger.
		/// </summary>
		/// <param name="pTrigger">The trigger.</param>
		/// <returns></returns>
		public Annotations.Annotation ProcessTrigger(TriggerItem pTrigger,
													  int pDocRotation,
													  float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY,
													  bool pSHIFTDown, bool pCTRLDown, bool pALTDown, List<Annotations.Annotation> pSelectedInGroupAnnotations)
		{
			// Tries open popups first, then activated annotations only, then all annotations; the
			// first pass that returns an annotation decides.
			Annotations.Annotation activeAnnotation = null;
			activeAnnotation = ProcessPopupTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, pSHIFTDown, pCTRLDown, pALTDown);
			if (activeAnnotation != null) return activeAnnotation;
			//Searching by annotation I found an activeAnnotation, and we must
			//then search the open popups to see if the click was actually still in it, no choice

			// search selected first, then the rest

			activeAnnotation = ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, true, pSHIFTDown, pCTRLDown, pALTDown, pSelectedInGroupAnnotations);
			if (activeAnnotation != null) return activeAnnotation;

			activeAnnotation = ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, false, pSHIFTDown, pCTRLDown, pALTDown, pSelectedInGroupAnnotations);
			return activeAnnotation;
		}

		/// <summary>
		/// Returns the annotation activated through searching the popups
		/// </summary>
		/// <param name="pTrigger"></param>
		/// <param name="pDocRotation"></param>
		/// <param name="pScaleX"></param>
		/// <param name="pScaleY"></param>
		/// <param name="pBaseScaleX"></param>
		/// <param name="pBaseScaleY"></param>
		/// <param name="pSHIFTDown"></param>
		/// <param name="pCTRLDown"></param>
		/// <param name="pALTDown"></param>
		/// <returns></returns>
		DradeZa.Annotations.Annotation ProcessPopupTrigger(DradeZa.Actions.TriggerItem pTrigger, int pDocRotation,
													  float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY,
													  bool pSHIFTDown, bool pCTRLDown, bool pALTDown)
		{
			// Closed popups are skipped, as are popups whose parent is hidden, not viewed, or
			// filtered while the dim fraction is zero. Any result other than None counts as a hit,
			// whereas the annotation pass also treats Exit as no hit.
			float fDim = APreferences.Keg.MarkupDimFraction;
			foreach (Annotations.AnnotationPopup item in PopupsWithRemoteBackwards)
			{
				if (item.Open)
				{
					Annotations.Annotation parent = item.PopupParent;
					if (parent != null && (parent.Hidden || parent.NoView || (parent.Filtered && Mirilix.Core.Graphics.BBMath.IsZero(fDim))))
					{
						continue;
					}
					if (item.ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, false, pSHIFTDown, pCTRLDown, pALTDown) != TriggerReturnEnu.None)
					{
						return item;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Processes the trigger.
		/// </summary>
		/// <param name="pTrigger">The trigger.</param>
		/// <param name="pDocRotation">The doc rotation.</param>
		/// <param name="pScaleX">The scale X.</param>
		/// <param name="pScaleY">The scale Y.</param>
		/// <param name="pBaseScaleX">The base scale X.</param>
		/// <param name="pBaseScaleY">The base scale Y.</param>
		/// <param name="pSelectedOnly">if set to <c>true</c> [p selected only].</param>
		/// <param name="pSHIFTDown">if set to <c>true</c> [p SHIFT down].</param>
		/// <param name="pCTRLDown">if set to <c>true</c> [p CTRL down].</param>
		/// <param name="pALTDown">if set to <c>true</c> [p alt down].</param>
		/// <returns></returns>
		private Annotations.Annotation ProcessTrigger(TriggerItem pTrigger,
													  int pDocRotation,
													  float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY,
													  bool pSelectedOnly,
													  bool pSHIFTDown, bool pCTRLDown, bool pALTDown, List<Annotations.Annotation> pSelectedInGroupAnnotations)
		{
			// skipList holds Cloud9 partners that have already been given the trigger in this
			// pass, so each partner is processed at most once.
			HashSet<Annotations.Annotation> skipList =
				new HashSet<Annotations.Annotation>();

			float fDim = APreferences.Keg.MarkupDimFraction;
			foreach (Annotations.Annotation item in AnnotationsWithRemoteBackwards)
			{
				if (!skipList.Contains(item))
				{
					// In the selected-only pass only activated annotations are tried; in the other
					// pass every annotation is.
					if (item.ActivationState == DradeZa.Annotations.Annotation.ActivationStateEnu.Activated || !pSelectedOnly)
					{
						if (item.Hidden || item.NoView)
						{
							continue;
						}
						// Filtered annotations can still be hit only while the dim fraction is
						// positive.
						if (item.Filtered && fDim <= 0f)
						{
							continue;
						}
						bool bALTDown = pALTDown;
						// Annotations in pSelectedInGroupAnnotations are processed as if ALT were
						// held down.
						if (pSelectedInGroupAnnotations != null && pSelectedInGroupAnnotations.Contains(item))
							bALTDown = true;

						TriggerReturnEnu eReturn;
						Annotations.AnnotationFreeText ft = item as Annotations.AnnotationFreeText;
						// A free text with a valid Cloud9 partner lets the partner try first. If
						// the partner does not claim the trigger, the free text itself still gets
						// it.
						if (ft != null && ft.IsValidCloud9() && !skipList.Contains(ft.Cloud9Friend))
						{
							skipList.Add(ft.Cloud9Friend);
							eReturn = ft.Cloud9Friend.ProcessTrigger(pTrigger, pDocRotation,
												 pScaleX, pScaleY, pBaseScaleX, pBaseScaleY,
												 pSelectedOnly,
												 pSHIFTDown, pCTRLDown, bALTDown);
							if (eReturn != TriggerReturnEnu.None
								&& eReturn != TriggerReturnEnu.Exit)
							{
								return ft.Cloud9Friend;
							}
						}

						eReturn = item.ProcessTrigger(pTrigger, pDocRotation,
												 pScaleX, pScaleY, pBaseScaleX, pBaseScaleY,
												 pSelectedOnly,
												 pSHIFTDown, pCTRLDown, bALTDown);
						// Both None and Exit mean not handled, and the search goes on to the next
						// annotation.
						if (eReturn != TriggerReturnEnu.None
							&& eReturn != TriggerReturnEnu.Exit)
						{
							return item;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Overs the annotation.
		/// </summary>
		/// <param name="pPDFPoint">The PDF point.</param>
		/// <returns></returns>
		public Annotations.Annotation OverAnnotation(BBPointF pPDFPoint, int pDocRotation,
													  float pScale, float pBaseScale)
		{
			// The bounds are padded by 4 plus the rotation stem length plus two control-point
			// selection radii, all divided by pScale. At pScale 2, the first term alone adds 2
			// units.
			const float fAddPixels = 4f;
			float fAdd = fAddPixels / pScale + DradeZa.Annotations.ControlPoint.ROTATION_STEM_LENGTH / pScale +
				DradeZa.Annotations.ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 / pScale;

			float fDim = APreferences.Keg.MarkupDimFraction;
			foreach (Annotations.Annotation item in AnnotationsWithRemoteBackwards)
			{
				if (item.Hidden || item.NoView)
				{
					continue;
				}
				if (item.Filtered && fDim <= 0f)
				{
					continue;
				}
				// First test bounds:
				BBRectangleF z = item.GetRect(pDocRotation, pScale, pBaseScale);
				// The padded rectangle is a cheap first test. Only points inside it reach the
				// annotation's own hit tester, and then the hit tester for its control points.
				z.Inflate(fAdd, fAdd);

				// Check for selection rectangle if needed
				if (z.Contains(pPDFPoint))
				{
					// Get hit tester for each annotation's control points
					IHitTester oHitTester = item.GetHitTester(pDocRotation, pScale, pBaseScale);
					if (oHitTester != null && oHitTester.HitTest(pPDFPoint))
					{
						return item;
					}
					else
					{
						IHitTester pointHitTester = item.ControlPointData.GetHitTester(pScale, pScale, false);
						if (pointHitTester != null && pointHitTester.HitTest(pPDFPoint))
						{
							return item;
						}
					}
				}
			}
			return null;
		}

		#region Z-Order/Move Methods
		/// <summary>
		/// In inter-group mode a single annotation moves one step up within its group's z-order,
		/// and lists of any other size do nothing. Otherwise the entry just above the topmost
		/// selected annotation is found, a neighbouring group being skipped as a whole, and the
		/// selection is chained after it.
		/// </summary>
		public void BringForward(List<Annotations.Annotation> pAnnList, bool pInterGroup)
		{
			lock (m_oSyncRoot)
			{
				if (pInterGroup)
				{
					if (pAnnList.Count == 1)
					{
						Annotations.Annotation oAnnot = pAnnList[0];
						List<Annotations.Annotation> oGroup = SortByZOrderGroup(oAnnot);
						if (oGroup != null && oGroup.Count > 0)
						{
							int idx = oGroup.IndexOf(oAnnot);
							if (idx < (oGroup.Count - 1))
							{
								ReorderAnnotation(oAnnot, oGroup[idx + 1]);
							}
						}
					}
				}
				else
				{
					PDFArray oArray = m_oPage.GetAnnotsArray(false, false);
					if (oArray != null)
					{
						List<Annotations.Annotation> oAnnList = SortByZOrder(pAnnList);
						if (oAnnList.Count > 0)
						{
							Annotations.Annotation last = oAnnList[oAnnList.Count - 1];

							int index = oArray.IndexOf(last.PDFXRefPtr);
							int tmp = index;
							Annotations.Annotation nextAnnotation = null;

							Annotations.AnnotationMarkup lastNonGroupedMarkup = null;
							// Walks up the array from the topmost selected entry. A non-grouped
							// neighbour right above becomes the target. A run of one group ends at
							// its last member, found by stepping back from the first entry that
							// leaves the run. In [S, G1, G2, X], with G1 and G2 in one group, the
							// target is G2.
							while (tmp < oArray.Length - 1)
							{
								tmp++;
								nextAnnotation = Find(oArray[tmp].PDFXRefPtr);

								Annotations.AnnotationMarkup currentAnnotationMarkup = nextAnnotation as Annotations.AnnotationMarkup;
								bool bGroupConflict = false;
								if (currentAnnotationMarkup != null && currentAnnotationMarkup.IsGrouped)
								{
									var groupParent = currentAnnotationMarkup.IsGroupedParent ? currentAnnotationMarkup : currentAnnotationMarkup.GroupParent as Annotations.AnnotationMarkup;

									if (lastNonGroupedMarkup == null)
									{
										lastNonGroupedMarkup = groupParent;
									}
									else if (lastNonGroupedMarkup != groupParent)
									{
										bGroupConflict = true;
									}
								}

								if ((currentAnnotationMarkup == null || !currentAnnotationMarkup.IsGrouped) || bGroupConflict)
								{
									if (tmp <= index + 1)
									{
										// we're next to ourselves
										break;
									}
									tmp--;
									nextAnnotation = Find(oArray[tmp].PDFXRefPtr);
									break;
								}
							}

							if (nextAnnotation != null)
							{
								// The selection is sorted bottom to top, and each item is
								// reordered against the one placed before it, so the items keep
								// their relative order as they move.
								for (int i = 0; i < oAnnList.Count; i++)
								{
									ReorderAnnotation(oAnnList[i], nextAnnotation);
									nextAnnotation = oAnnList[i];
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirror of BringForward: moves one step down within a group, or below the neighbour or
		/// group run under the bottommost selected entry.
		/// </summary>
		public void SendBackward(List<Annotations.Annotation> pAnnList, bool pInterGroup)
		{
			if (pAnnList == null)
			{
				return;
			}
			lock (m_oSyncRoot)
			{
				if (pInterGroup)
				{
					if (pAnnList.Count == 1)
					{
						Annotations.Annotation oAnnot = pAnnList[0];
						List<Annotations.Annotation> oGroup = SortByZOrderGroup(oAnnot);
						if (oGroup != null && oGroup.Count > 0)
						{
							int idx = oGroup.IndexOf(oAnnot);
							if (idx > 0)
							{
								ReorderAnnotation(oAnnot, oGroup[idx - 1]);
							}
						}
					}
				}
				else
				{
					var oArray = m_oPage.GetAnnotsArray(false, false);
					if (oArray != null)
					{
						List<Annotations.Annotation> oAnnList = SortByZOrder(pAnnList);
						if (oAnnList.Count > 0)
						{
							Annotations.Annotation first = oAnnList[0];

							int index = oArray.IndexOf(first.PDFXRefPtr);
							int tmp = index;
							Annotations.Annotation nextAnnotation = null;

							Annotations.AnnotationMarkup lastNonGroupedMarkup = null;
							// Walks down the array from the bottommost selected entry, with the
							// same grouping rules as BringForward.
							while (tmp > 0)
							{
								tmp--;
								nextAnnotation = Find(oArray[tmp].PDFXRefPtr);

								Annotations.AnnotationMarkup currentAnnotationMarkup = nextAnnotation as Annotations.AnnotationMarkup;
								bool bGroupConflict = false;
								if (currentAnnotationMarkup != null && currentAnnotationMarkup.IsGrouped)
								{
									var groupParent = currentAnnotationMarkup.IsGroupedParent
										 ? currentAnnotationMarkup
										 : currentAnnotationMarkup.GroupParent as Annotations.AnnotationMarkup;

									if (lastNonGroupedMarkup == null)
									{
										lastNonGroupedMarkup = groupParent;
									}
									else if (lastNonGroupedMarkup != groupParent)
									{
										bGroupConflict = true;
									}
								}

								if ((currentAnnotationMarkup == null || !currentAnnotationMarkup.IsGrouped) || bGroupConflict)
								{
									if (tmp >= index - 1)
									{
										// we're next to ourselves
										break;
									}

									tmp++;
									nextAnnotation = Find(oArray[tmp].PDFXRefPtr);
									break;
								}
							}

							if (nextAnnotation != null)
							{
								// Items are chained from the top down, so the selection keeps its
								// relative order below the target.
								for (int i = oAnnList.Count - 1; i >= 0; i--)
								{
									ReorderAnnotation(oAnnList[i], nextAnnotation);
									nextAnnotation = oAnnList[i];
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// In inter-group mode a single annotation moves to its group's bottom; otherwise every
		/// selected item goes to the back of the page.
		/// </summary>
		public void SendToBack(List<Annotations.Annotation> pAnnList, bool pInterGroup)
		{
			if (pAnnList == null)
			{
				return;
			}
			lock (m_oSyncRoot)
			{
				if (pInterGroup)
				{
					if (pAnnList.Count == 1)
					{
						Annotations.Annotation oAnnot = pAnnList[0];
						List<Annotations.Annotation> oGroup = SortByZOrderGroup(oAnnot);
						if (oGroup != null && oGroup.Count > 0)
						{
							ReorderAnnotation(oAnnot, oGroup[0]);
						}
					}
				}
				else
				{
					List<Annotations.Annotation> oAnnList = SortByZOrder(pAnnList);
					// Items are sent back from the topmost to the bottommost, so each one lands
					// below the previous and the selection keeps its order.
					for (int i = oAnnList.Count - 1; i >= 0; i--)
					{
						SendToBack(oAnnList[i]);
					}
				}
			}
		}

		/// <summary>
		/// Targets the first array entry that is not a popup. Reordering in front of an entry that
		/// sits below moves the annotation ahead of it, and an annotation that is already first is
		/// the target itself and does not move.
		/// </summary>
		private void SendToBack(Annotations.Annotation pAnnotation)
		{
			PDFXRefPtr oPtr;
			var oAnnots = m_oPage.EditAnnotsArray(pAnnotation, out oPtr);
			if (oAnnots == null)
			{
				return;
			}
			if (oAnnots.Length == 0)
			{
				return;
			}

			lock (m_oSyncRoot)
			{
				Annotations.Annotation oTarget = null;
				// An entry Find cannot match returns null, which leaves oTarget null, so the
				// search continues with the next entry.
				for (int i = 0; oTarget == null && i < oAnnots.Length; i++)
				{
					Annotations.Annotation oAnn = Find(oAnnots[i] as PDFXRefPtr);
					if (!(oAnn is DradeZa.Annotations.AnnotationPopup))
					{
						oTarget = oAnn;
					}
				}

				if (oTarget != null)
				{
					ReorderAnnotation(pAnnotation, oTarget);
				}
			}
		}

		/// <summary>
		/// In inter-group mode a single annotation moves to its group's top; otherwise every
		/// selected item goes to the front of the page.
		/// </summary>
		public void BringToFront(List<Annotations.Annotation> pAnnList, bool pInterGroup)
		{
			if (pAnnList == null)
			{
				return;
			}
			lock (m_oSyncRoot)
			{
				if (pInterGroup)
				{
					if (pAnnList.Count == 1)
					{
						Annotations.Annotation oAnnot = pAnnList[0];
						List<Annotations.Annotation> oGroup = SortByZOrderGroup(oAnnot);
						if (oGroup != null && oGroup.Count > 0)
						{
							ReorderAnnotation(oAnnot, oGroup[oGroup.Count - 1]);
						}
					}
				}
				else
				{
					List<DradeZa.Annotations.Annotation> oAnnList = SortByZOrder(pAnnList);
					// Items are brought forward from the bottommost to the topmost, so each one
					// lands above the previous and the selection keeps its order.
					for (int i = 0; i < oAnnList.Count; i++)
					{
						BringToFront(oAnnList[i]);
					}
				}
			}
		}

		/// <summary>
		/// Targets the last array entry that is not a popup. Since the annotation starts below that
		/// entry, ReorderAnnotation leaves it just after it.
		/// </summary>
		public void BringToFront(Annotations.Annotation pAnnotation)
		{
			PDFXRefPtr oPtr;
			var oAnnots = m_oPage.EditAnnotsArray(pAnnotation, out oPtr);
			if (oAnnots == null)
			{
				return;
			}
			if (oAnnots.Length == 0)
			{
				return;
			}

			lock (m_oSyncRoot)
			{
				Annotations.Annotation oTarget = null;
				for (int i = oAnnots.Length - 1; oTarget == null && i >= 0; i--)
				{
					Annotations.Annotation oAnn = Find(oAnnots[i] as PDFXRefPtr);
					if (!(oAnn is DradeZa.Annotations.AnnotationPopup))
					{
						oTarget = oAnn;
					}
				}

				if (oTarget != null)
				{
					ReorderAnnotation(pAnnotation, oTarget);
				}
			}
		}

		/// <summary>
		/// Coordinates are rounded to one decimal. A larger Bottom sorts first, and when Bottom is
		/// equal a smaller Left sorts first. Bottoms of 700.04 and 700.01 both round to 700.0, so
		/// Left decides.
		/// </summary>
		protected int RowSort(BBRectangleF x, BBRectangleF y)
		{
			if (x == y)
				return 0;

			if (Math.Round(x.Bottom, 1) < Math.Round(y.Bottom, 1))
				return 1;

			if (Math.Round(x.Bottom, 1) == Math.Round(y.Bottom, 1))
				if (Math.Round(x.Left, 1) > Math.Round(y.Left, 1))
					return 1;

			return -1;
		}

		/// <summary>
		/// Coordinates are rounded to one decimal. A smaller Left sorts first, and when Left is
		/// equal a larger Top sorts first.
		/// </summary>
		protected int ColumnSort(BBRectangleF x, BBRectangleF y)
		{
			if (x == y)
				return 0;

			if (Math.Round(x.Left, 1) > Math.Round(y.Left, 1))
				return 1;

			if (Math.Round(x.Left, 1) == Math.Round(y.Left, 1))
				if (Math.Round(x.Top, 1) < Math.Round(y.Top, 1))
					return 1;

			return -1;
		}

		/// <summary>
		/// Sort Form Widgets based on using the tab order
		/// Return false if tab order is unknown
		/// </summary>
		/// <returns></returns>
		public bool SortWidgets()
		{
			// Only the page TabOrder values R and C are applied; any other value returns false
			// without changing anything.
			if (m_oPage.TabOrder == "R"
				|| m_oPage.TabOrder == "C")
			{
				SortWidgets(m_oPage.TabOrder);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Sort ROW is the default Form Widget Tab ordering and we should
		/// sort based on this to fix our tab ordering semantics.
		/// </summary>
		public void SortWidgets(string sortOrder)
		{
			// Widgets are sorted and moved ahead of all other annotations, which keep their
			// relative order. The array is then rewritten as widgets, others and popups, in that
			// order. An unknown sortOrder leaves the widgets unsorted but still moves them to the
			// front.
			lock (m_oSyncRoot)
			{
				// early exit if no annotations
				if (m_oAnnots == null || m_oAnnots.Count == 0)
				{
					return;
				}

				PDFArray arr = m_oPage.EditAnnotsArray();
				if (arr == null)
				{
					return;
				}

				List<Annotations.Annotation> widgets = new List<DradeZa.Annotations.Annotation>();
				List<Annotations.Annotation> other = new List<DradeZa.Annotations.Annotation>();

				foreach (Annotations.Annotation ann in m_oAnnots)
				{
					if (ann is Annotations.AnnotationWidget)
					{
						widgets.Add(ann);
					}
					else
					{
						other.Add(ann);
					}
				}

				switch (sortOrder)
				{
					case "R":
						widgets.Sort((x, y) =>
						{
							if (x == null)
							{
								return -1;
							}

							if (y == null)
							{
								return 1;
							}

							return RowSort(x.Rect, y.Rect);
						});
						break;
					case "C":
						widgets.Sort((x, y) =>
				  {
							if (x == null)
							{
								return -1;
							}

							if (y == null)
							{
								return 1;
							}

							return ColumnSort(x.Rect, y.Rect);
						});
						break;
				}

				List<Annotations.Annotation> newStorage = new List<DradeZa.Annotations.Annotation>();
				foreach (Annotations.Annotation ann in widgets)
				{
					newStorage.Add(ann);
				}
				foreach (Annotations.Annotation ann in other)
				{
					newStorage.Add(ann);
				}


				// The Annots array is rebuilt from the list, with the popups written back after
				// the other annotations.
				arr.Clear();
				foreach (Annotations.Annotation ann in newStorage)
				{
					// Entries are written from each annotation's PDFXRefPtr, so the array ends up
					// holding only pointers.
					arr.Add(ann.PDFXRefPtr);
				}
				foreach (Annotations.AnnotationPopup popup in m_oAnnotsPopup)
				{
					arr.Add(popup.PDFXRefPtr);
				}
				m_oAnnots = newStorage;

				m_oDocument.Documents.DoDocumentCollectionChanged(m_oDocument, this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, m_oAnnots, 0, 0));
			}
		}

		/// <summary>
		/// Returns the position in the PDF array, which includes popups and so can differ from
		/// IndexOf. Returns -1 when there is no array or the pointer is not in it.
		/// </summary>
		public int GetPosition(Annotations.Annotation ann)
		{
			var oAnnots = m_oPage.GetAnnotsArray(false, false);
			if (oAnnots == null)
			{
				return -1;
			}
			var oPtr = ann.PDFXRefPtr;
			if (!oAnnots.Contains(oPtr))
			{
				return -1;
			}

			return oAnnots.IndexOf(oPtr);
		}

		/// <summary>
		/// Reorders one annotation to be after another.
		/// Endpoints can overlap or never be a popup.
		/// If pTarget = null, then we move pSource to the beginning of the array
		/// </summary>
		/// <param name="pSource"></param>
		/// <param name="pTarget"></param>
		public void Reorder(Annotations.Annotation pSource, Annotations.Annotation pTarget)
		{
			// In the array, the source is removed and then inserted just after the target's
			// position in the shortened array. A null target, or a target not found (IndexOf gives
			// -1, plus 1 is 0), puts the source at the front. In [A, B, C], Reorder(A, C) gives
			// [B, C, A]. The list is then reordered the same way, on its own.
			if (pSource == null)
			{
				return;
			}

			PDFXRefPtr oSourcePtr;
			var oAnnots = m_oPage.EditAnnotsArray(pSource, out oSourcePtr);
			if (oAnnots == null)
			{
				return;
			}

			int iParentIndex = 0;
			// When the source is not in the array, the array is left untouched but the list is
			// still reordered.
			if (oAnnots.Contains(oSourcePtr))
			{
				oAnnots.Remove(oSourcePtr);
				if (pTarget != null)
				{
					PDFXRefPtr oTargetPtr = pTarget.PDFXRefPtr;
					iParentIndex = oAnnots.IndexOf(oTargetPtr) + 1;
				}
				oAnnots.Insert(iParentIndex, oSourcePtr);
			}

			iParentIndex = 0;
			lock (m_oSyncRoot)
			{
				// Popups are not in m_oAnnots, so for them the list step and its events are
				// skipped.
				int oldIndex = m_oAnnots.IndexOf(pSource);
				if (oldIndex > -1)
				{
					var oList = m_oAnnots.Where(x => x != pSource).ToList();

					if (pTarget != null)
					{
						// The list position is taken from the list itself, just after the
						// target.
						iParentIndex = oList.IndexOf(pTarget) + 1;
					}

					oList.Insert(iParentIndex, pSource);
					m_oAnnots = oList;

					m_oDocument.Documents.DoDocumentCollectionChanged(m_oDocument, this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, pSource, iParentIndex, oldIndex));
					m_oDocument.Documents.DoAnnotationUpdateOrder(iParentIndex, pSource);
				}
			}
		}

		public List<Annotations.Annotation> GetAnnotationsAboveTarget(
			IEnumerable<DradeZa.Annotations.Annotation> targetAnnotations)
		{
			// Returns the slice from the lowest index among the targets to the end of the list.
			// With targets at 5 and 2 in a list of 8, items 2 to 7 are returned; when no target is
			// found, start stays at Count and the result is empty.
			var annotations = Annotations;
			int start = annotations.Count;
			foreach (var targetAnnotation in targetAnnotations)
			{
				var targetIndex = annotations.FindIndex(ann => ann == targetAnnotation);
				if (targetIndex >= 0)
				{
					start = Math.Min(start, targetIndex);
				}
			}

			return annotations.GetRange(start, annotations.Count - start);
		}

		/// <summary>
		/// Reorders one annotation to be after another
		/// </summary>
		/// <param name="pSource"></param>
		/// <param name="pTarget"></param>
		private void ReorderAnnotation(DradeZa.Annotations.Annotation pSource, DradeZa.Annotations.Annotation pTarget)
		{
			// For a markup tied to a 3D annotation, a target at or below that 3D annotation is
			// replaced by the entry right after it, or by the 3D annotation itself when it is
			// last.
			lock (m_oSyncRoot)
			{
				// see if we are a markup, and if we are, make sure we are sorting in 3d context
				if (pSource is DradeZa.Annotations.AnnotationMarkup && (pSource as DradeZa.Annotations.AnnotationMarkup).Annotation3D != null)
				{
					var source3d = (pSource as DradeZa.Annotations.AnnotationMarkup).Annotation3D;
					var targetIndex = GetIndex(pTarget);
					var annot3dindex = GetIndex(source3d);

					if (targetIndex <= annot3dindex)
					{
						// if annotation count is larger than index + 1, add to index + 1
						if (m_oAnnots.Count > annot3dindex + 1)
						{
							pTarget = m_oAnnots[annot3dindex + 1];
						}
						else
						{
							// otherwise, we can't fix this and it shouldn't happen.
							pTarget = m_oAnnots[annot3dindex];
						}
					}
				}
					

				// When source and target are the same, nothing moves.
				if (pTarget != pSource)
				{
					PDFXRefPtr oTargetPtr = pTarget.PDFXRefPtr;
					PDFXRefPtr oSourcePtr;
					var oAnnots = m_oPage.EditAnnotsArray(pSource, out oSourcePtr);
					if (oAnnots == null)
					{
						return;
					}
					if (oAnnots.Contains(oSourcePtr))
					{
						int oldIdx, newIdx;

						// move source before target
						oldIdx = oAnnots.IndexOf(oTargetPtr);
						if (oldIdx >= 0)
						{
							oAnnots.Remove(oSourcePtr);
							oAnnots.Insert(oldIdx, oSourcePtr);
						}
						// A popup source is also moved within the popup list: to a popup target's
						// index, or else to the index of the first popup at or after the target's
						// array position, or 0 if none is.
						Annotations.AnnotationPopup sourcePopup = pSource as Annotations.AnnotationPopup;
						if (sourcePopup != null)
						{
							Annotations.AnnotationPopup pTargetPopup = pTarget as Annotations.AnnotationPopup;
							if (pTargetPopup != null)
							{
								oldIdx = m_oAnnotsPopup.IndexOf(pTargetPopup);
							}
							else
							{
								oldIdx = 0;
								var currentPopupIdx = oAnnots.IndexOf(oTargetPtr);
								for (int i = 0; i < m_oAnnotsPopup.Count; i++)
								{
									var annot = m_oAnnotsPopup[i];
									var annotIndex = oAnnots.IndexOf(annot.PDFXRefPtr);
									if (annotIndex >= currentPopupIdx)
									{
										oldIdx = m_oAnnotsPopup.IndexOf(annot);
										break;
									}
								}
							}
							if (oldIdx >= 0)
							{
								var oList = m_oAnnotsPopup.Where(x => x != sourcePopup).ToList();
								oList.Insert(oldIdx, sourcePopup);
								m_oAnnotsPopup = oList;

								m_oDocument.Documents.DoAnnotationUpdateOrder(oldIdx, sourcePopup);
							}
						}
						else if ((oldIdx = m_oAnnots.IndexOf(pTarget)) > -1)
						{
							int sourceIdx = m_oAnnots.IndexOf(pSource);
							var oList = m_oAnnots.Where(x => x != pSource).ToList();
							oList.Insert(oldIdx, pSource);
							m_oAnnots = oList;

							m_oDocument.Documents.DoDocumentCollectionChanged(m_oDocument, this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, pSource, oldIdx, sourceIdx));
							m_oDocument.Documents.DoAnnotationUpdateOrder(oldIdx, pSource);
						}
					}
				}
			}
		}


		/// <summary>
		/// Filters the current lists down to the members of pAnnList and returns them in list
		/// order, non-popups before popups. Members found in neither list are dropped.
		/// </summary>
		private List<DradeZa.Annotations.Annotation> SortByZOrder(List<DradeZa.Annotations.Annotation> pAnnList)
		{
			List<DradeZa.Annotations.Annotation> oSorted = new List<Annotations.Annotation>(pAnnList.Count);
			foreach (DradeZa.Annotations.Annotation oAnn in Annotations)
			{
				if (pAnnList.Contains(oAnn))
				{
					oSorted.Add(oAnn);
				}
			}

			foreach (DradeZa.Annotations.Annotation oAnn in AnnotationsPopup)
			{
				if (pAnnList.Contains(oAnn))
				{
					oSorted.Add(oAnn);
				}
			}
			return oSorted;
		}

		/// <summary>
		/// Resolves the group parent and returns its group in z-order. A markup that is not
		/// grouped, or an annotation that is not a markup, gives null, and callers then skip the
		/// inter-group move.
		/// </summary>
		private List<DradeZa.Annotations.Annotation> SortByZOrderGroup(DradeZa.Annotations.Annotation pAnnot)
		{
			Annotations.AnnotationMarkup oMarkup = pAnnot as Annotations.AnnotationMarkup;
			if (oMarkup != null && oMarkup.IsGrouped)
			{
				Annotations.AnnotationMarkup oGroupParent = oMarkup;
				if (!oGroupParent.IsGroupedParent)
				{
					oGroupParent = oMarkup.GroupParent as Annotations.AnnotationMarkup;
				}
				List<DradeZa.Annotations.Annotation> oGroup = oGroupParent.GetGroup();
				return SortByZOrder(oGroup);
			}
			return null;
		}
		#endregion


		#region Export / Import Comments

		/// <summary>
		/// Exports the comments.
		/// </summary>
		/// <param name="pXmlTextWriter">The xml writer.</param>
		internal bool ExportComments(XmlWriter pXmlTextWriter, List<string> pGlobalIDs,
											string pByUserID, bool pExcludeFiltered, HashSet<string> pSequenceIDs)
		{
			// Writes one Page element holding its index, label and size, then top-level markups,
			// the whole-page scale, viewports without a measure type and the 3D views the markups
			// refer to. Width and Height use PDFUtil.NFI, the same format ImportComments parses
			// with.
			pXmlTextWriter.WriteStartElement("Page");
			pXmlTextWriter.WriteAttributeString("Index", m_oPage.Index.ToString());
			pXmlTextWriter.WriteElementString("Label", m_oPage.PageLabel(true));
			pXmlTextWriter.WriteElementString("Width", m_oPage.Width.ToString(PDFUtil.NFI));
			pXmlTextWriter.WriteElementString("Height", m_oPage.Height.ToString(PDFUtil.NFI));

			int iExportCount = 0;
			HashSet<DradeZa.PDFGraphics3D.View3D> o3Ds = new HashSet<DradeZa.PDFGraphics3D.View3D>();
			foreach (DradeZa.Annotations.Annotation oAnn in Annotations)
			{
				Annotations.AnnotationMarkup oMarkup = oAnn as Annotations.AnnotationMarkup;
				if (oMarkup != null)
				{
					if (oMarkup.InReplyTo == null)
					{
						bool bSequenceNoUpdated = false;
						// A markup whose sequence is in pSequenceIDs is exported even when it is
						// filtered out.
						if (oMarkup.Sequence != null && pSequenceIDs.Contains(oMarkup.Sequence.InstanceID))
						{
							bSequenceNoUpdated = true;
						}

						// save out views that this markup references
						DradeZa.PDFGraphics3D.View3D o3D = oMarkup.View3D;
						// Views are collected from every top-level markup, including those skipped
						// by the filter or the user check, so their views are still written.
						if (o3D != null)
						{
							if (!o3Ds.Contains(o3D))
							{
								o3Ds.Add(o3D);
							}
						}

						if (!pExcludeFiltered || !oMarkup.Filtered || bSequenceNoUpdated)
						{
							if (pByUserID == null || oMarkup.IsMadeByUserID(pByUserID))
							{
								iExportCount++;

								pXmlTextWriter.WriteStartElement("Annotation");
								oAnn.ExportComments(pXmlTextWriter, pGlobalIDs);
								pXmlTextWriter.WriteEndElement();
							}
						}
					}
				}
			}

			var oWPVP = m_oPage.ViewPortWholePage;
			if (oWPVP != null)
			{
				// The Scale element is skipped only when pByUserID is given and the viewport was
				// not made by that user; with a null user it is always written.
				bool bMadeByUser = false;
				if (pByUserID != null)
				{
					if (!oWPVP.IsMadeByUserID(pByUserID))
					{
						bMadeByUser = true;
					}
				}
				if (!bMadeByUser)
				{
					pXmlTextWriter.WriteStartElement("Scale");
					oWPVP.ExportComments(pXmlTextWriter, pGlobalIDs);
					pXmlTextWriter.WriteEndElement();
				}
			}

			foreach (Measurement.ViewPort oVP in m_oPage.ViewPorts)
			{
				// Only viewports with no Measure, or with measure type None, are exported here.
				if (oVP.Measure == null || oVP.Measure.MeasureType == Measurement.Measure.MeasureTypeEnu.None)
				{
					if (pByUserID == null || oVP.IsMadeByUserID(pByUserID))
					{
						pXmlTextWriter.WriteStartElement("ViewPort");
						oVP.ExportComments(pXmlTextWriter, pGlobalIDs);
						pXmlTextWriter.WriteEndElement();
					}
				}
			}

			// save out views that this markup references
			if (o3Ds.Count > 0)
			{
				foreach (DradeZa.PDFGraphics3D.View3D o3D in o3Ds)
				{
					pXmlTextWriter.WriteStartElement("View3D");
					o3D.ExportComments(pXmlTextWriter);
					pXmlTextWriter.WriteEndElement();
				}
			}

			pXmlTextWriter.WriteEndElement();
			// Returns true only when at least one markup was written; the scale, viewports and
			// views do not count.
			return iExportCount > 0;
		}

		/// <summary>
		/// Imports the comments of a page element.
		/// </summary>
		/// <param name="pElement">The page element.</param>
		internal void ImportComments(XElement pElement, HashSet<string> pAffectedSequenceInstances,
			string pRemoteID, List<string> pIDs)
		{
			// Imports in this order: 3D views, annotations, the whole-page scale, then viewports.
			// A view is added only when an Annotation3D with a matching ID exists and has no view
			// with the same InternalName.
			m_oDocument.EnterWriteLock();
			m_oPage.EnterWriteLock();
			try
			{
				Load(false);


				IEnumerable<XElement> o3Ds = pElement.Elements("View3D");
				if (o3Ds != null)
				{
					foreach (XElement oElement in o3Ds)
					{
						XElement id = oElement.Element("ID");
						// A missing ID element gives -1; int.Parse throws on text that is not a
						// number.
						int oID = id != null && id.Value != null ? int.Parse(id.Value) : -1;

						Annotations.Annotation3D oAnn =
							Annotations.Find(
							x => x is DradeZa.Annotations.Annotation3D && (x as DradeZa.Annotations.Annotation3D).ID == oID)
							as Annotations.Annotation3D;
						if (oAnn != null)
						{
							var oRaw = PDFUtil.ZippedHexStringToString(oElement.Element("Raw").Value);
							var oView3D = new View3D(oAnn, null, oRaw);

							// see if view is added, if not, add it.
							string iid = oView3D.InternalName;
							var o3dView = oAnn.ViewsWithDefault.Find(p => p.InternalName != null && p.InternalName == iid);
							if (o3dView == null)
							{
								m_oDocument.Add(oView3D.Dict);

								oAnn.AddNewView3D(oView3D, false);
							}
						}
					}
				}

				// Load out annotations specified in the annotation element.
				IEnumerable<XElement> elements = pElement.Elements("Annotation");
				if (elements != null)
				{
					Dictionary<int, DradeZa.Annotations.Annotation> oLoaded = new Dictionary<int, Annotations.Annotation>();
					int iMaxKey = 0;
					// New annotations are collected keyed by their Index element and added in
					// ascending key order in one batch. Each markup then rebuilds its reply
					// structure, and every annotation is rebuilt.
					ImportComments(elements, oLoaded, pAffectedSequenceInstances, pRemoteID, pIDs, ref iMaxKey);

					// Add to undo stack and sort by keys.
					List<int> oKeys = new List<int>(oLoaded.Keys);
					oKeys.Sort();
					// Select is lazy and Add enumerates its argument more than once; each pass
					// reads oLoaded with the same sorted keys, so it yields the same items every
					// time.
					Add(oKeys.Select(k => oLoaded[k]));
					foreach (int oKey in oKeys)
					{
						Annotations.Annotation oAnn = oLoaded[oKey];
						Annotations.AnnotationMarkup oMarkup = oAnn as Annotations.AnnotationMarkup;
						if (oMarkup != null)
						{
							oMarkup.BuildReplyStructure(null, null);
						}
						oAnn.Rebuild(false, true);
					}
				}

				{
					XElement oViewport = pElement.Element("Scale");
					if (oViewport != null)
					{
						string oRaw = PDFUtil.ZippedHexStringToString(oViewport.Element("Raw").Value);
						m_oPage.TrySetViewPortWholePage(oRaw);
					}
				}
				IEnumerable<XElement> oElements = pElement.Elements("ViewPort");
				if (oElements != null)
				{
					foreach (XElement oElement in oElements)
					{
						XElement oIDElement = oElement.Element("ID");
						string oID = oIDElement != null && oIDElement.Value != null ? oIDElement.Value : null;
						// A viewport whose ID already exists on the page is skipped. Coordinates
						// are parsed with PDFUtil.NFI, and a missing element throws when its Value
						// is read.
						if (m_oPage.FindViewport(oID) == null)
						{
							string oMeasure = PDFUtil.ZippedHexStringToString(oElement.Element("Raw").Value);
							float oX1 = float.Parse(oElement.Element("X1").Value, PDFUtil.NFI);
							float oY1 = float.Parse(oElement.Element("Y1").Value, PDFUtil.NFI);
							float oX2 = float.Parse(oElement.Element("X2").Value, PDFUtil.NFI);
							float oY2 = float.Parse(oElement.Element("Y2").Value, PDFUtil.NFI);
							m_oPage.TryAddViewport(oMeasure, oX1, oY1, oX2, oY2);
						}

					}
				}
			}
			finally
			{
				m_oPage.ExitWriteLock();
				m_oDocument.ExitWriteLock();
			}
		}

		private void ImportComments(IEnumerable<XElement> pElements, Dictionary<int, DradeZa.Annotations.Annotation> pLoaded,
			HashSet<string> pAffectedSequenceInstances, string pRemoteID, List<string> pIDs, ref int pMaxKey)
		{
			foreach (XElement oElement in pElements)
			{
				ImportComments(oElement, pLoaded, pAffectedSequenceInstances, pRemoteID, pIDs, ref pMaxKey);
			}
		}

		private void ImportComments(XElement pElement, Dictionary<int, DradeZa.Annotations.Annotation> pLoaded,
			HashSet<string> pAffectedSequenceInstances, string pRemoteID, List<string> pIDs, ref int pMaxKey)
		{
			// ID and Raw must be present. A NameID already on the page is updated only when
			// pRemoteID is given and matches that markup's RemoteID; otherwise the existing
			// annotation is left alone. New annotations use TypeInternalNew when present,
			// otherwise TypeInternal.
			string oID = pElement.Element("ID").Value;
			DradeZa.Annotations.Annotation oAnn = Find(oID);
			Annotations.AnnotationMarkup oMarkup = null;
			string oRaw = PDFUtil.ZippedHexStringToString(pElement.Element("Raw").Value);
			if (oAnn == null)
			{
				string oType = pElement.Element("TypeInternal").Value;

				var oTypeNode = pElement.Element("TypeInternalNew");
				if (oTypeNode != null && oTypeNode.Value != null)
				{
					oType = oTypeNode.Value;
				}

				var oIndexNode = pElement.Element("Index");

				// A missing Index element gives key 0.
				int oKey = oIndexNode != null ? int.Parse(oIndexNode.Value) : 0;

				// create and load the on annotation if this comment was not in the page.
				m_oDocument.Documents.DoAnnotationBeforeAdd(m_oPage);
				oAnn = DradeZa.Annotations.Annotation.CreateAnnotation(m_oDocument, m_oPage, oType, oRaw, false, false);
				oAnn.SetNameID(oID);

				// Need to set the IRT here ourselves for new annotations, the created markup should be
				// built during a rebuild call later, but this annotation is about to be added
				// to a temp page, so rebuild will not occur on it, so IRT would never get set.
				var parentIdElem = pElement.Element("Parent");
				if (parentIdElem != null)
				{
					oAnn.Dict["IRT"] = new PDFName(parentIdElem.Value, false);
				}

				if (oAnn is Annotations.AnnotationFreeText)
				{
					Annotations.AnnotationFreeText oFreeText = oAnn as Annotations.AnnotationFreeText;
					if (oFreeText.SequenceNoInherit != null)
					{
						var seqid = oFreeText.SequenceNoInherit.InstanceID;
						if (!pAffectedSequenceInstances.Contains(seqid))
						{
							pAffectedSequenceInstances.Add(seqid);
						}
					}
				}

				// Add to lookup by local key.
				if (!pLoaded.ContainsKey(oKey))
				{
					if (oKey > pMaxKey)
					{
						pMaxKey = oKey;
					}
				}
				else
				{
					oKey = ++pMaxKey;
				}

				pLoaded.Add(oKey, oAnn);
				pIDs.Add(oID);
			}
			else
			{
				if (pRemoteID != null)
				{
					oMarkup = oAnn as Annotations.AnnotationMarkup;
					if (oMarkup != null && oMarkup.RemoteID == pRemoteID)
					{
						oMarkup.Edit();
						oMarkup.SetData(oRaw, true, false);
						pIDs.Add(oID);
					}
				}
			}

			{
				// Replies, status entries and marked children are imported recursively into the
				// same pLoaded, even when the parent already existed, so they join the same batch
				// add.
				XElement oReplies = pElement.Element("Replies");
				if (oReplies != null)
				{
					IEnumerable<XElement> oElements = oReplies.Elements("Reply");
					ImportComments(oElements, pLoaded, pAffectedSequenceInstances, pRemoteID, pIDs, ref pMaxKey);
				}
			}

			{
				XElement oStatusHistory = pElement.Element("StatusHistory");
				if (oStatusHistory != null)
				{
					IEnumerable<XElement> oElements = oStatusHistory.Elements("Status");
					ImportComments(oElements, pLoaded, pAffectedSequenceInstances, pRemoteID, pIDs, ref pMaxKey);
				}
			}

			{
				XElement oMarked = pElement.Element("Marked");
				if (oMarked != null)
				{
					ImportComments(oMarked, pLoaded, pAffectedSequenceInstances, pRemoteID, pIDs, ref pMaxKey);
				}
			}

			{
				XElement oMarked = pElement.Element("GroupChildren");
				if (oMarked != null)
				{
					IEnumerable<XElement> oElements = oMarked.Elements("Child");
					// Group children are first collected in their own dictionary, so every markup
					// child can be marked as a group member before being merged into pLoaded under
					// the same keys.
					Dictionary<int, DradeZa.Annotations.Annotation> oGroupChildren = new Dictionary<int, Annotations.Annotation>();
					ImportComments(oElements, oGroupChildren, pAffectedSequenceInstances, pRemoteID, pIDs, ref pMaxKey);
					foreach (DradeZa.Annotations.Annotation oChildAnn in oGroupChildren.Values)
					{
						Annotations.AnnotationMarkup oChildMarkup = oChildAnn as Annotations.AnnotationMarkup;
						if (oChildMarkup != null)
						{
							oChildMarkup.RT = "Group";
						}

					}
					oAnn.Dict.Remove("TempNameID");

					foreach(var markupKey in oGroupChildren.Keys)
					{
						pLoaded.Add(markupKey, oGroupChildren[markupKey]);
					}
				}
			}

			oMarkup = oAnn as Annotations.AnnotationMarkup;
			if (oMarkup != null)
			{
				XElement oPopup = pElement.Element("Popup");
				if (oPopup != null)
				{
					// The popup is imported into its own dictionary and linked both ways only when
					// exactly one entry results. A popup whose ID already exists on the page is
					// not added, so no link is made.
					Dictionary<int, DradeZa.Annotations.Annotation> oPopups = new Dictionary<int, Annotations.Annotation>();
					ImportComments(oPopup, oPopups, pAffectedSequenceInstances, pRemoteID, pIDs, ref pMaxKey);
					if (oPopups.Count == 1)
					{
						int[] oKeys = new int[1];
						oPopups.Keys.CopyTo(oKeys, 0);
						int oKey = oKeys[0];
						Annotations.AnnotationPopup oPopupObject = oPopups[oKey] as Annotations.AnnotationPopup;
						oMarkup.Popup = oPopupObject;
						oPopupObject.PopupParent = oMarkup;

						// Don't forget to add the popup to the lookup!

						pLoaded.Add(oKey, oPopupObject);
					}
				}
			}
		}

		#endregion


		#region internal misc

		/// <summary>
		/// A combined index with non-popups first and popups after them. With 5 annotations, the
		/// popup at popup index 1 gives 6. A popup not in the popup list falls through to IndexOf
		/// on the non-popup list and gives -1.
		/// </summary>
		internal int GetIndex(DradeZa.Annotations.Annotation annotation)
		{
			int popupIndex = -1;

			if (annotation is DradeZa.Annotations.AnnotationPopup)
			{
				if ((popupIndex = m_oAnnotsPopup.IndexOf(annotation as DradeZa.Annotations.AnnotationPopup)) != -1)
				{
					return Annotations.Count + popupIndex;
				}
			}
			return Annotations.IndexOf(annotation);
		}

		#endregion

		#region Repair Duplicate
		/// <summary>
		/// Repairs the duplicate.
		/// DocumentProcessReport parameter can be null
		/// </summary>
		public bool RepairDuplicate(bool pDeleteDuplicates, bool pUpdateNameIDWhenNotUnque, bool pCleanRemoteUserID, DocumentProcessReport pDocumentProcessReport, int pProgressID)
		{
			// Loads the page and its annotations, strips RemoteUserID when asked and records every
			// annotation used as a group parent, reply target or reply root. Annotations are then
			// grouped by non-empty NameID and each pair in a group is compared through flattened
			// copies. Returns true when a duplicate was counted as removed, even when
			// pDeleteDuplicates is false.
			bool madeChange = false;
			try
			{
				PDFUtil.Report.ActivePageNumber = m_oPage.Index + 1;
				m_oPage.LoadResources();
				Load(false);
				// create sets which store all the annotations which satisfy
				// a certain repair test.
				Dictionary<string, DradeZa.Annotations.Annotation> idSet = new Dictionary<string, DradeZa.Annotations.Annotation>();
				Dictionary<string, List<DradeZa.Annotations.Annotation>> duplicateSet = new Dictionary<string, List<DradeZa.Annotations.Annotation>>();
				HashSet<PDFXRefPtr> oHasParentRefs = new HashSet<DradeZa.PDFTypes.PDFXRefPtr>();
				foreach (DradeZa.Annotations.Annotation ann in Annotations)
				{
					if (pCleanRemoteUserID)
					{
						if (ann.Dict.ContainsKey("RemoteUserID"))
						{
							ann.Edit();
							ann.Dict.Remove("RemoteUserID");
							pDocumentProcessReport?.WriteLn(ann.Document, ann.Page, Properties.Resources.StrRepairReportRemoveRemoteUserID);
							PDFUtil.Report.Msg("Clean Remote User ID", Properties.Resources.StrRepairReportRemoveRemoteUserID);
						}
					}
					Annotations.AnnotationMarkup oMarkupAnn = ann as Annotations.AnnotationMarkup;
					if (oMarkupAnn != null)
					{
						if ((oMarkupAnn.GroupParent != null) && (!oHasParentRefs.Contains(oMarkupAnn.GroupParent.PDFXRefPtr)))
						{
							oHasParentRefs.Add(oMarkupAnn.GroupParent.PDFXRefPtr);
						}
						if ((oMarkupAnn.InReplyTo != null) && (!oHasParentRefs.Contains(oMarkupAnn.InReplyTo.PDFXRefPtr)))
						{
							oHasParentRefs.Add(oMarkupAnn.InReplyTo.PDFXRefPtr);
						}
						if ((oMarkupAnn.InReplyToRoot != null) && (!oHasParentRefs.Contains(oMarkupAnn.InReplyToRoot.PDFXRefPtr)))
						{
							oHasParentRefs.Add(oMarkupAnn.InReplyToRoot.PDFXRefPtr);
						}
					}
					// Correct annotations that have the same id.
					string id = ann.NameID;

					if (!string.IsNullOrEmpty(id))
					{
						// if duplicate str does not contain key, add the second
						if (idSet.ContainsKey(id))
						{
							// the first time we've found an annotation with this same id.
							if (duplicateSet.ContainsKey(id))
							{
								duplicateSet[id].Add(ann);
							}
							else
							{
								// When the second annotation with an ID shows up, the first one is
								// taken from idSet into the new group.
								duplicateSet[id] = new List<Annotations.Annotation>(new DradeZa.Annotations.Annotation[] { idSet[id], ann });
							}
						}
						else
						{
							idSet[id] = ann;
						}
					}
				}

				// find identical markups and remove the duplicate.
				if (duplicateSet.Count > 0)
				{
					foreach (var hid in duplicateSet.Keys)
					{
						var dups = duplicateSet[hid];
						int id_dup_count = dups.Count;
						if (id_dup_count <= 1)
						{
							continue;
						}
						for (int i = 0; i < dups.Count; i++)
						{
							var firstAnnotation = dups[i];
							// The first annotation is flattened once per i and compared with each
							// later annotation in the group.
							PDFDictionary first_annot_flatten = PDFDictionary.CopyFlatten(m_oDocument, firstAnnotation.m_oDict, new HashSet<DradeZa.PDFTypes.PDFXRefPtr>(), false);
							for (int j = i + 1; j < dups.Count; j++)
							{
								try
								{
									var secondAnnotation = dups[j];
									PDFDictionary second_annot_flatten = PDFDictionary.CopyFlatten(m_oDocument, secondAnnotation.m_oDict, new HashSet<DradeZa.PDFTypes.PDFXRefPtr>(), false);
									if (first_annot_flatten.CompareData(second_annot_flatten))
									{
										// An identical copy that other annotations refer to is
										// kept and only reported.
										if (oHasParentRefs.Contains(secondAnnotation.PDFXRefPtr))
										{
											//because we have no real way to validate the
											//disruption that deleting this will cause to annotations that still reference this object
											pDocumentProcessReport?.WriteLn(secondAnnotation.Document, secondAnnotation.Page, Properties.Resources.StrRepairReportDuplcateParentMessage);
											PDFUtil.Report.Msg("Repair Duplicate Annotations", Properties.Resources.StrRepairReportDuplcateParentMessage);
											continue;
										}
										else
										{
											// The removed copy is taken out of dups and j steps
											// back, so the next entry is not skipped and later
											// rounds do not compare it again.
											dups.RemoveAt(j);
											j--;
											if (pDeleteDuplicates)
											{
												Delete(secondAnnotation, false);
											}
											pDocumentProcessReport?.WriteLn(secondAnnotation.Document, secondAnnotation.Page, Properties.Resources.StrRepairReportSuccessfullyRemovedDupicate);
											PDFUtil.Report.Msg("Repair Duplicate Annotations", Properties.Resources.StrRepairReportSuccessfullyRemovedDupicate);
											madeChange |= true;
										}
									}
									else
									{
										pDocumentProcessReport?.WriteLn(secondAnnotation.Document, secondAnnotation.Page, Properties.Resources.StrRepairReportFoundSimilarMarkup);
										PDFUtil.Report.Msg("Repair Duplicate Annotations", Properties.Resources.StrRepairReportFoundSimilarMarkup);
										if (pUpdateNameIDWhenNotUnque == true)
										{
											secondAnnotation.Edit();
											// Only the second annotation gets a new unique NameID;
											// the first keeps its ID.
											secondAnnotation.SetNameID(PDFUtil.BuildUniqueID());
										}

									}
								}
								catch (Exception exception)
								{
									pDocumentProcessReport?.WriteLn(firstAnnotation.Document, firstAnnotation.Page, Properties.Resources.StrError + exception.Message);
									PDFUtil.Report.Err(exception, "Error removing duplicate markups!");
								}
							}
						}
					}
				}
			}
			catch (Exception exception)
			{
				PDFUtil.Report.Err(exception);
			}
			return madeChange;
		}
		#endregion
		#region Flatten/Consolidate

		/// <summary>
		/// Flattens all annotations.
		/// </summary>
		/// <param name="pFlattenMarkupOptions"></param>
		/// <param name="pProgressID"></param>
		internal void Flatten(FlattenMarkupOptions pFlattenMarkupOptions, int pProgressID, bool pCreateLayer, string pLayerName, FlattenMarkupPopup pPopup, ref FlattenPageResults results)
		{
			// results.CurrAnnCount is reset to 0 and doubles as the loop index, so the caller can
			// read how far flattening got.
			List<Annotations.Annotation> flattenAnnotation = Annotations;

			results.CurrAnnCount = 0;
			while (results.CurrAnnCount < Count)
			{
				flattenAnnotation[results.CurrAnnCount].Flatten(pFlattenMarkupOptions, pProgressID, pCreateLayer, pLayerName, pPopup, ref results);

				results.CurrAnnCount++;
			}
		}

		/// <summary>
		/// Migrates all typewritten text comments to forms.
		/// </summary>
		/// <param name="pInvokeControl"> the control used to invoke on the foreground thread</param>
		/// <param name="pMigrateOptions">the options used to determine how typewritten text should be migrated back to forms</param>
		/// <param name="pProgressID">the progress ID</param>
		public int MigrateTypewrittenText(IMainThreadInvoker pInvokeControl, MigrateTypewrittenTextOptions pMigrateOptions, int pProgressID)
		{
			// Resources are loaded first because annotations are dropped below. The method returns
			// the number of typewriter free texts that were not migrated, including those whose
			// field update returned false.
			this.LoadResources(); //needed for deleting annotations
			this.Load(false);

			int retval = 0;
			lock (m_oSyncRoot)
			{
				for (int c = 0; c < m_oAnnots.Count; c++)
				{
					Annotations.AnnotationFreeText freeTextAnnotation = m_oAnnots[c] as Annotations.AnnotationFreeText;
					if (freeTextAnnotation != null && freeTextAnnotation.FreeTextType == DradeZa.Annotations.AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter)
					{
						bool migrated = false;
						for (int d = 0; d < m_oAnnots.Count; d++)
						{
							if (c == d)
								continue;

							Annotations.AnnotationWidget widget = m_oAnnots[d] as Annotations.AnnotationWidget;

							if (widget != null)
							{
								var fieldToMigrate = widget.FormField;
								if (pMigrateOptions.CheckFormField(fieldToMigrate))
								{
									BBRectangleF fTextRect = freeTextAnnotation.Rect;
									BBRectangleF widgetRect = widget.Rect;
									// A widget qualifies when either rectangle contains the other,
									// or when their intersection covers more than a third of the
									// free text's area. A 100 by 20 free text (area 2000)
									// overlapped by 40 by 20 (area 800) gives 0.4 and qualifies.
									bool bIsMigrationCandidate = widgetRect.Contains(fTextRect) || fTextRect.Contains(widgetRect);
									if (!bIsMigrationCandidate)
									{
										widgetRect.Intersect(fTextRect);
										var totalArea = (fTextRect.Width * fTextRect.Height);
										bIsMigrationCandidate = ((widgetRect.Width * widgetRect.Height) / totalArea) > 0.33f;
									}

									if (bIsMigrationCandidate)
									{
										//migrate!
										var contents = freeTextAnnotation.Contents;
										// The field update runs on the main thread through
										// pInvokeControl, and its object result is cast to bool.
										// The first qualifying widget ends the search whether or
										// not the update succeeded.
										migrated = (bool)pInvokeControl.Invoke(new MigrateTypewrittenTextHandler(MigrateTypewrittenTextUpdateFormField), new object[] { fieldToMigrate, contents });
										if (migrated)
										{
											// Drop installs a new list without the free text, and
											// the loop reads m_oAnnots again on each step, so c--
											// keeps the entry that shifted into slot c from being
											// skipped.
											Drop(freeTextAnnotation, false);
											c--;
											freeTextAnnotation.ProcessReleaseResources();
										}
										break;
									}
								}
							}
						}

						if (!migrated)
						{
							retval++;
						}
					}
				}
			}

			return retval;
		}

		private delegate bool MigrateTypewrittenTextHandler(DradeZa.Forms.AcroFormField pField, string pText);
		/// <summary>
		/// Text fields get the value with a fixed style string, and combo boxes get a one-item
		/// value list. Check boxes are checked only when the text is exactly one character. Any
		/// other case returns false, so the free text stays on the page.
		/// </summary>
		private bool MigrateTypewrittenTextUpdateFormField(DradeZa.Forms.AcroFormField pField, string pText)
		{
			if (pField is Forms.AcroFormFieldText)
			{
				(pField as Forms.AcroFormFieldText).SetValue(JavaScript.CommitKeyEnu.CommittedMouse, pText, null, "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#000000");
				return true;
			}
			else if (pField is Forms.AcroFormFieldChoiceComboBox)
			{
				Forms.AcroFormFieldChoiceComboBox comboBox = pField as Forms.AcroFormFieldChoiceComboBox;
				List<String> values = new List<String>();
				values.Add(pText);
				comboBox.SetValue(JavaScript.CommitKeyEnu.CommittedMouse, values, true, false);
				return true;
			}
			else if (pField is Forms.AcroFormFieldButtonCheckBox)
			{
				Forms.AcroFormFieldButtonCheckBox checkBox = pField as Forms.AcroFormFieldButtonCheckBox;
				if (pText != null && pText.Length == 1)
				{
					checkBox.Checked = true;
					return true;
				}
			}

			return false;
		}

		#endregion
	}
}
