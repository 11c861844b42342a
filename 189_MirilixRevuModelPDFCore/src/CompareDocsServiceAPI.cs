using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.PDF.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Mirilix.Revu.Model.PDF.Core
{
	/// <summary>
	/// The service API for the PDFCore service.
	/// </summary>
	public class CompareDocsServiceAPI : ICompareDocsServiceAPI, IDisposable
	{
		#region Fields
		/// <summary>
		/// documents tied to revu
		/// </summary>
		private readonly Documents _documents;

		/// <summary>
		/// documents opened externally
		/// </summary>
		private readonly Documents _externalDocuments;

		/// <summary>
		/// File source factory for PDFCore
		/// </summary>
		private readonly IFileSourceFactory _fileSourceFactory;

		/// <summary>
		/// The PDF graphics factory for the present PDF graphics engine
		/// </summary>
		private readonly IPDFGraphicsFactory _graphicsFactory;

		/// <summary>
		/// Holds the handler used to prompt the user with the password window
		/// </summary>
		private readonly HandlerDocumentPassword _passwordHandler;

		/// <summary>
		/// Dictionary used to cache user entered passwords to avoid constant prompting
		/// </summary>
		private readonly Dictionary<Document, string> _passwordCache;

		/// <summary>
		/// Save remote function, exposed via Inversion of Control
		/// </summary>
		private readonly Func<Document, string, bool> _saveRemote;

		/// <summary>
		/// private field for the mainthread invoker.
		/// </summary>
		private readonly IMainThreadInvoker _mainThreadInvoker;

		/// <summary>
		/// Studio's concrete AStudioDocument class.  Not project-reachable from here, but exposed
		/// to it for use.
		/// </summary>
		private Type _studioRemoteDocumentType;

		#endregion

		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pDocuments"></param>
		/// <param name="pFileSourceFactory"></param>
		/// <param name="pMainThreadInvoker"></param>
		/// <param name="pGraphicsFactory"></param>
		/// <param name="pPasswordHandler">handler for prompting the user for password</param>
		/// <param name="pSaveRemote"></param>
		/// <param name="pStudioRemoteDocumentType"></param>
		public CompareDocsServiceAPI(Documents pDocuments, IFileSourceFactory pFileSourceFactory, IPDFGraphicsFactory pGraphicsFactory,
										IMainThreadInvoker pMainThreadInvoker, HandlerDocumentPassword pPasswordHandler, Func<Document, string, bool> pSaveRemote,
										Type pStudioRemoteDocumentType)
		{
			_documents = pDocuments;
			// Documents opened by this API are kept apart from the host's collection so Dispose
			// can close only these.
			_externalDocuments = new Documents(null);
			// Password prompts for external opens go through the cache-aware handler below.
			_externalDocuments.OnPromptPassword += HandleOnPromptPassword;
			_fileSourceFactory = pFileSourceFactory;
			_graphicsFactory = pGraphicsFactory;
			_mainThreadInvoker = pMainThreadInvoker;
			_passwordHandler = pPasswordHandler;
			_passwordCache = new Dictionary<Document, string>();
			_saveRemote = pSaveRemote;
			_studioRemoteDocumentType = pStudioRemoteDocumentType;
		}
		#endregion

		#region ICompareDocsServiceAPI Implementation

		/// <summary>
		/// Gets the drawables associated with the passed file name. 
		/// If these drawables are reloaded, they will again reflect the representation of the file 
		/// on disk with the same file name.
		/// </summary>
		/// <param name="pFileName">the name of the file in question</param>
		/// <returns>drawables of the file</returns>
		public IDrawable[] GetDrawables(string pFileName)
		{
			IDrawable[] drawables = null;
			Document doc;
			// OpenDocument reopens an external document even if it was already loaded, so the
			// pages reflect the file on disk.
			if(OpenDocument(pFileName, out doc))
			{
				// Returns null, not an empty array, when the file cannot be opened.
				drawables = new PDFPageModel[doc.Pages.Count];
				for(int i = 0; i < doc.Pages.Count; ++i)
				{
					Page docPage = doc.Pages[i];
					drawables[i] = new PDFPageModel(docPage);
				}
			}

			return drawables;
		}

		/// <summary>
		/// Creates a graphics context with the given size and scale.
		/// </summary>
		/// <param name="pWidth">Width of the graphics context</param>
		/// <param name="pHeight">Height of the graphics context</param>
		/// <param name="pScale">scaled factor of the graphics context</param>
		/// <returns></returns>
		public IGraphics CreateGraphicsContext(int pWidth, int pHeight, float pScale)
		{
			return new PDFGraphicsModel(_graphicsFactory, pWidth, pHeight, pScale);
		}

		/// <summary>
		/// Gets the number of pages in the document associated with the given file name.
		/// </summary>
		/// <param name="pFileName">file name of the document in question</param>
		/// <returns>number of pages</returns>
		public int GetPageCount(string pFileName)
		{
			Document doc = GetDocument(pFileName);
			// -1 signals that the document could not be found or opened; GetDocument throws for a
			// null or empty name.
			return doc?.Pages?.Count ?? -1;
		}

		/// <summary>
		/// Gets the annotatables associated with the passed file name. 
		/// If these annotatables are reloaded, they will again reflect the representation of the file 
		/// on disk with the same file name.
		/// </summary>
		/// <param name="pFileName">the name of the file in question</param>
		/// <returns>annotatables of the file</returns>
		public IAnnotatable[] GetAnnotatables(string pFileName)
		{
			IAnnotatable[] annotatables = null;
			Document doc;
			if(OpenDocument(pFileName, out doc))
			{
				annotatables = new PDFPageModel[doc.Pages.Count];
				for(int i = 0; i < doc.Pages.Count; ++i)
				{
					Page docPage = doc.Pages[i];
					annotatables[i] = new PDFPageModel(docPage);
				}
			}

			return annotatables;
		}

		/// <summary>
		/// Gets the names of all the open documents.
		/// </summary>
		/// <returns>string array containing all file name</returns>
		public string[] GetOpenDocumentNames()
		{
			var docs = _documents.GetActiveAndInactiveDocuments();
			// Returns an empty array rather than null when nothing is open.
			var names = docs.Count() > 0 ? docs.Select(arg => arg.FileName).ToArray() : new string[] { };
			return names;
		}

		/// <summary>
		/// Gets the file source associated with the given file name
		/// </summary>
		/// <param name="pFileName"></param>
		/// <returns></returns>
		public IFileSource GetFileSource(string pFileName)
		{
			try
			{
				// Exceptions, including the one for a null or empty name, are swallowed and
				// reported as null.
				var doc = GetDocument(pFileName);
				return doc?.FileSource;
			}
			catch(Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Clean service for comparison.
		/// </summary>
		public void CleanForComparison()
		{
			Dispose();
		}

		/// <summary>
		/// Close all loaded external documents (via OpenDocument function).
		/// </summary>
		public void Dispose()
		{
			if(_externalDocuments != null)
			{
				// Only external documents are closed; documents owned by the host collection are
				// left open.
				_externalDocuments.CloseAll(false, false);
			}
		}

		/// <summary>
		/// Gets a document with the given file name.  If this document does not exists
		/// it will be opened as a new document.
		/// </summary>
		/// <param name="pFileName">Name of the document to be gathered</param>
		/// <param name="pPW">Optional: Password if the document cannot be opened and is secured</param>
		/// <returns></returns>
		private Document GetDocument(string pFileName, string pPW = null)
		{
			if(string.IsNullOrEmpty(pFileName))
			{
				throw new ArgumentException();
			}

			// Is the document currently opened in Revu
			var doc = _documents.GetActiveAndInactiveDocument(pFileName);
			if(doc != null)
			{
				return doc;
			}

			// Is the document currently opened in the api
			doc = _externalDocuments.GetActiveAndInactiveDocument(pFileName);
			if(doc != null)
			{
				return doc;
			}

			// Try opening the document
			Documents.DocumentOpenResultEnu res = default(Documents.DocumentOpenResultEnu);

			// Do we have a password for the document we are trying to open
			doc = pPW != null ? _externalDocuments.Open(pFileName, false, out res, pPW, CancellationToken.None, false, false) : _externalDocuments.Open(pFileName, out res);

			// Any open result other than OpenedNormally yields null, even if a document object was
			// returned.
			return (res == Documents.DocumentOpenResultEnu.Success) ? doc : null;
		}

		/// <summary>
		/// Open a document with a given file name.  A document could already exist if that document is
		/// open in Studio Markup or as an external document (e.g. GetDrawables called earlier).  If this is
		/// the case, the existing document is closed and a new document with the same file name is opened in
		/// its place.
		/// </summary>
		/// <param name="pFileName">File name of the document to open</param>
		/// <returns>true if the file was successfully opened. Otherwise, false.</returns>
		public bool OpenDocument(string pFileName)
		{
			Document doc;
			return OpenDocument(pFileName, out doc);
		}

		/// <summary>
		/// See description for public version of OpenDocument
		/// </summary>
		/// <param name="pFileName"></param>
		/// <param name="pDoc"></param>
		/// <returns></returns>
		private bool OpenDocument(string pFileName, out Document pDoc)
		{
			if(pFileName == null)
			{
				throw new ArgumentNullException(nameof(pFileName));
			}

			// Is the document currently opened in Revu
			pDoc = _documents.GetActiveAndInactiveDocument(pFileName);
			if(pDoc != null)
			{
				return true;
			}

			// Is the document currently opened in the api
			pDoc = _externalDocuments.GetActiveAndInactiveDocument(pFileName);

			// Get rid of the existing document and deal with the cached password if there is one.
			string cachedPW = null;
			if(pDoc != null)
			{
				// The cached password is keyed by the old Document instance, so it is removed
				// before closing and reused for the reopen.
				if(_passwordCache.TryGetValue(pDoc, out cachedPW))
				{
					_passwordCache.Remove(pDoc);
				}
				// Values in pDoc and _externalDocuments can be inconsistent.
				// In this case, the pDoc is valid while the _externalDocuments is potential invalid.
				// For example, when the file is converted from a temporary document to a new document, 
				// pDoc can preserve the existing values and metadata, while its occurrence in _externalDocument 
				// can be directly removed, or disposed.
				// The following Close() has covered the case when pDoc may be invalid that it can be removed.
				_externalDocuments.Close(pDoc, false);
			}

			Document newDoc = null;
			Documents.DocumentOpenResultEnu result = Documents.DocumentOpenResultEnu.Success;
			// The reopen goes into the host collection, not the external one, and must run on the
			// main thread; newDoc and result are read only after this call.
			_mainThreadInvoker.Invoke(() =>
			{
				//open the file again
				newDoc = cachedPW != null ? _documents.Open(pFileName, false, out result, cachedPW, CancellationToken.None, false, false) : _documents.Open(pFileName, out result);
			});
			pDoc = newDoc;
			// Both a normal result and a non-null document are required for success.
			return result == Documents.DocumentOpenResultEnu.Success && pDoc != null;
		}



		/// <summary>
		/// Switch to a document with the given file name
		/// </summary>
		/// <param name="pFileName"></param>
		/// <returns>True if document was present, else false</returns>
		public bool ActivateDocument(string pFileName)
		{
			if(pFileName == null)
			{
				throw new ArgumentNullException(nameof(pFileName));
			}

			var doc = _documents.GetActiveAndInactiveDocument(pFileName);
			if(doc == null)
			{
				return false;
			}

			// Only host documents can be activated; external ones return false.
			_documents.ActivateNewDocument(doc);
			return true;
		}

		/// <summary>
		/// Determines whether the passed in document can open.
		/// </summary>
		/// <param name="pFileName">the name of the file to try to open</param>
		/// <returns>true if the document can be opened, false otherwise</returns>
		public bool CanOpen(string pFileName)
		{
			// Can open the file as an external document as a side effect, and it stays open until
			// Dispose.
			return GetDocument(pFileName) != null;
		}

		/// <summary>
		/// Determines if the passed in document is dirty
		/// </summary>
		/// <param name="pFileName">the name of the file to try to open</param>
		/// <returns>true if the document is dirty, false otherwise</returns>
		public bool IsDirty(string pFileName)
		{
			Document doc = GetDocument(pFileName);

			if(doc == null)
			{
				throw new ArgumentException(pFileName + " does not exist");
			}

			return doc.IsDirty;
		}

		/// <summary>
		/// Determines if the passed in document is new
		/// </summary>
		/// <param name="pFileName">the name of the file to try to open</param>
		/// <returns>true if the document is new, false otherwise</returns>
		public bool IsNew(string pFileName)
		{
			Document doc = GetDocument(pFileName);

			if(doc == null)
			{
				throw new ArgumentException(pFileName + " does not exist");
			}

			return doc.IsNew;
		}

		/// <summary>
		/// Determines if the passed-in document has a remote document that's intended for Studio
		/// </summary>
		/// <param name="pFileName">the full name of the file to query against</param>
		/// <returns>true, if remote document is an Studio type!</returns>
		public bool DocumentHasStudioRemoteDocument(string pFileName)
		{
			Document doc = GetDocument(pFileName);

			if(doc == null)
			{
				throw new ArgumentException(pFileName + " does not exist");
			}

			// A remote document might not be set.  
			if(doc.RemoteDocument == null)
			{
				return false;
			}

			// Exact type match, so a subclass of the Studio document type returns false.
			return doc.RemoteDocument.GetType() == _studioRemoteDocumentType;
		}

		/// <summary>
		/// Determines if the Can Comment No DMS Flag is set to true for the passed in document
		/// </summary>
		/// <param name="pFileName">the name of the file to check</param>
		/// <returns>True, if CanCommentNoDMS is true. Otherwise, false.</returns>
		public bool GetCanCommentNoDMS(string pFileName)
		{
			Document doc = GetDocument(pFileName);

			if(doc == null)
			{
				throw new ArgumentException(pFileName + " does not exist");
			}

			return doc.DocSecurityFlags.CanCommentNoDMS;
		}

		/// <summary>
		/// Skip SaveAs Dialog box and save file. 
		/// If revu document, calls REVU SaveFile.
		/// If API document, calls API SaveFile.
		/// </summary>
		/// <param name="pFileName">the name of the PDF document to save</param>
		/// <returns>True if the save was completed. Otherwise, false.</returns>
		public bool SaveFile(string pFileName)
		{
			Document doc = GetDocument(pFileName);

			if(doc == null)
			{
				throw new ArgumentException(pFileName + " does not exist");
			}

			// Save the document.
			return doc?.Save(Document.SaveTypeEnum.IncrimentalUpdate, -1) ?? false;
		}

		/// <summary>
		/// Trys to create a new file from the given source doc
		/// </summary>
		/// <param name="pSource">The source docs filename</param>
		/// <param name="pDesiredDest">Desired destination, may need real action, null if no desire</param>
		/// <param name="pIndicies">Pages indicies to extract</param>
		/// <returns>The newly created file, null if not successful</returns>
		public string TryExtractPages(string pSource, string pDesiredDest, List<int> pIndicies)
		{
			try
			{
				// A null source flows into the main-thread work, where any exception is caught and
				// turned into a null result.
				var source = GetDocument(pSource);
				string retVal = null;

				_mainThreadInvoker.Invoke(() =>
				{
					var destDoc = _documents.CreateNewDocument(pDesiredDest);
					destDoc.CopyDocDataForExtract(source);

					// Copy over pages, but keep annots
					if(destDoc.DocCatalog.Pages.Insert(0, source, pIndicies, false, false, false, false, false, -1))
					{
						_documents.ActivateNewDocument(destDoc);

						// Saving here ensures that the file is actully on disk.
						var success = SaveFile(destDoc.FullFileName);

						retVal = success ? destDoc.FullFileName : null;
					}
				});

				return retVal;
			}
			catch(Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Save the passed in document at the given target location.
		/// </summary>
		/// <param name="pFileName">file name of the document to save</param>
		/// <param name="pTarget">file name of the target destination</param>
		/// <returns>true if successfully saved, false otherwise</returns>
		public bool SaveFileAs(string pFileName, string pTarget)
		{
			Document doc = GetDocument(pFileName);

			if(doc == null)
			{
				throw new ArgumentException(pFileName + " does not exist");
			}

			var result = doc.SaveAs(pTarget, Document.SaveTypeEnum.IncrimentalUpdate, -1);

			return result;
		}

		/// <summary>
		/// Handles prompting the user with for what password to use to attempt to open a protected document
		/// </summary>
		/// <param name="pDocument">The protected document</param>
		/// <param name="e">Password event args containing the user's chosen password</param>
		private void HandleOnPromptPassword(Document pDocument, Documents.PromptPasswordEventArgs e)
		{
			string cachedPW;
			// A cached password is supplied without prompting, so a wrong cached entry is reused
			// until the document key is removed.
			if(_passwordCache.TryGetValue(pDocument, out cachedPW))
			{
				e.Password = cachedPW;
			}
			else
			{
				_passwordHandler.Invoke(pDocument, e);

				// Only passwords from non-cancelled prompts are cached; Add throws if the document
				// is already a key, which the TryGetValue branch above prevents.
				if(!e.CancelLoad)
				{
					_passwordCache.Add(pDocument, e.Password);
				}
			}
		}
		#endregion
	}
}
