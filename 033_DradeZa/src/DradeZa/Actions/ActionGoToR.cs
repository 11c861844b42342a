using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Mirilix.Utilities;

namespace DradeZa.Actions
{
   ///<summary>GoToR actions.  Changes the view to a destination in a remote document.</summary>
   public class ActionGoToR : AAction
   {
      private Documents.Document m_oRemoteDoc;

      ///<summary>Creates a GoToActionR from an existing PDFDictionary</summary>
      internal ActionGoToR(Documents.Document pDoc, PDFTypes.PDFDictionary pDict)
         : base(pDoc, pDict)
      {
         m_oRemoteDoc = null;
      }

      ///<summary>Creates a GoToActionR.</summary>
      internal ActionGoToR(Documents.Document pDoc)
         : base(pDoc, "GoToR")
      {
      }

      /// <summary>
      /// Sets the current action to a Fit page destination action.
      /// </summary>
      /// <param name="pPage">The destination page.</param>
      /// <param name="pRelative">If TRUE, sets to a relative path in the local filesystem or  DMS (must be a child of the current location).</param>
      public void EditFit(Page pPage, bool pRelative)
      {
         // A remote action must point outside its own document. A page from the same document is
         // rejected.
         if (pPage.Document == m_oDoc)
            throw new Exception("Page must be in remote document");

         // The dictionary is removed from the document before it is edited and added back
         // afterwards. The same remove, edit, re-add order is used by every Edit method.
         if (m_bAdded)
            m_oDoc.RemoveObject(m_oDict.Ref());

         m_oDict["D"] = Destination.Create(m_oDoc, pPage);
         UpdateNewWindowFlag(); // Clean up "NewWindow" flag
         // The file spec is written after "D", from the page's own document. That document's
         // BaseFileName, or its DMS URI, becomes the target path.
         SetFileSpec(pPage.Document, pRelative);  // Set the "F" key.

         if (!m_bAdded)
         {
            m_oDoc.AddObject(m_oDict);
            m_bAdded = true;
         }
      }

      /// <summary>
      /// Sets the current action to the specified fit XYZ page destination.
      /// </summary>
      /// <param name="pPage">The destination page.</param>
      /// <param name="pPoint">The point in the destination page.</param>
      /// <param name="pZoom">The zoom value.</param>
      /// <param name="pRelative">If TRUE, sets to a relative path in the local filesystem or  DMS (must be a child of the current location). </param>
      public void EditXYZ(Page pPage, PointF pPoint, float pZoom, bool pRelative)
      {
         if (pPage.Document == m_oDoc)
            throw new Exception("Page must be in remote document");

         if (m_bAdded)
            m_oDoc.RemoveObject(m_oDict.Ref());

         m_oDict["D"] = Destination.Create(m_oDoc, pPage, pPoint.X, pPoint.Y, pZoom);
         UpdateNewWindowFlag(); // Clean up "NewWindow" flag
         SetFileSpec(pPage.Document, pRelative);  // Set the "F" key.

         if (!m_bAdded)
         {
            m_oDoc.AddObject(m_oDict);
            m_bAdded = true;
         }
      }

      /// <summary>
      /// Sets the current action to the specified fit horizontal page destination.
      /// </summary>
      /// <param name="pPage">The destination page.</param>
      /// <param name="pTop">The XYZ point along the Y axis where the document will be scrolled.</param>
      /// <param name="pRelative">If TRUE, sets to a relative path in the local filesystem or  DMS (must be a child of the current location).</param>
      public void EditFitH(Page pPage, float pTop, bool pRelative)
      {
         if (pPage.Document == m_oDoc)
            throw new Exception("Page must be in remote document");

         if (m_bAdded)
            m_oDoc.RemoveObject(m_oDict.Ref());

         m_oDict["D"] = Destination.CreateFitH(m_oDoc, pPage, pTop);
         UpdateNewWindowFlag(); // Clean up "NewWindow" flag
         SetFileSpec(pPage.Document, pRelative);  // Set the "F" key.

         if (!m_bAdded)
         {
            m_oDoc.AddObject(m_oDict);
            m_bAdded = true;
         }
      }

      /// <summary>
      /// Sets the current action to the specified fit vertical page destination.
      /// </summary>
      /// <param name="pPage">The destination page.</param>
      /// <param name="pTop">The XYZ point along the X axis where the document will be scrolled.</param>
      /// <param name="pRelative">If TRUE, sets to a relative path in the local filesystem or  DMS (must be a child of the current location).</param>      
      public void EditFitV(Page pPage, float pTop, bool pRelative)
      {
         if (pPage.Document == m_oDoc)
            throw new Exception("Page must be in remote document");

         if (m_bAdded)
            m_oDoc.RemoveObject(m_oDict.Ref());

         m_oDict["D"] = Destination.CreateFitV(m_oDoc, pPage, pTop);
         UpdateNewWindowFlag(); // Clean up "NewWindow" flag
         SetFileSpec(pPage.Document, pRelative);  // Set the "F" key.

         if (!m_bAdded)
         {
            m_oDoc.AddObject(m_oDict);
            m_bAdded = true;
         }
      }

      /// <summary>
      /// Sets the current action to the specified fit rectangle page destination.
      /// </summary>
      /// <param name="pPage">The destination page</param>
      /// <param name="pRect">The destination rectangle.</param>
      /// <param name="pRelative">If TRUE, sets to a relative path in the local filesystem or  DMS (must be a child of the current location).</param>      
      public void EditFitR(Page pPage, RectangleF pRect, bool pRelative)
      {
         if (pPage.Document == m_oDoc)
            throw new Exception("Page must be in remote document");

         if (m_bAdded)
            m_oDoc.RemoveObject(m_oDict.Ref());

         m_oDict["D"] = Destination.Create(m_oDoc, pPage, pRect);
         UpdateNewWindowFlag(); // Clean up "NewWindow" flag
         SetFileSpec(pPage.Document, pRelative);  // Set the "F" key.

         if (!m_bAdded)
         {
            m_oDoc.AddObject(m_oDict);
            m_bAdded = true;
         }
      }

      /// <summary>
      /// Sets the current action to the string destination.
      /// </summary>
      /// <param name="pDocument">The remote document.</param>
      /// <param name="pName">The name to set.</param>
      /// <param name="pRelative">If TRUE, sets to a relative path in the local filesystem or  DMS (must be a child of the current location).</param>
      public void EditString(Documents.Document pDocument, string pName, bool pRelative)
      {
         if (pDocument == m_oDoc)
            throw new Exception("Document must be remote");

         if (m_bAdded)
            m_oDoc.RemoveObject(m_oDict.Ref());

         m_oDict["D"] = new PDFTypes.Extended.PDFTextString(pName).Encode();
         UpdateNewWindowFlag(); // Clean up "NewWindow" flag
         SetFileSpec(pDocument, pRelative);  // Set the "F" key.

         if (!m_bAdded)
         {
            m_oDoc.AddObject(m_oDict);
            m_bAdded = true;
         }
      }

      /// <summary>
      /// Sets the action with a raw destination
      /// </summary>
      /// <param name="pPageIndex">The remote page index.</param>      
      /// <param name="pDocument">The remote document.</param>
      /// <param name="pRelative">If TRUE, sets to a relative path in the local filesystem or DMS (must be a child of the current location).</param>
      /// <param name="pDestination">The destination type.</param>
      /// <param name="pParams">The destination params.</param>
      public void EditRaw(int pPageIndex, Documents.Document pDocument, bool pRelative, Destination.DestinationTypeEnu pDestination, float[] pParams)
      {
         if (m_bAdded)
            m_oDoc.RemoveObject(m_oDict.Ref());

         // This overload has no same-document check, and the page is given as an index into the
         // remote file, not as a Page object.
         m_oDict["D"] = Destination.Create(pPageIndex, pDestination, pParams);
         UpdateNewWindowFlag(); // Clean up "NewWindow" flag
         SetFileSpec(pDocument, pRelative);  // Set the "F" key.

         if (!m_bAdded)
         {
            m_oDoc.AddObject(m_oDict);
            m_bAdded = true;
         }
      }

      ///<summary>
      /// Sets the current action at a destination in a remote document.
      ///</summary>
      ///<param name="pPageIndex">The remote page index.</param>
      ///<param name="pPath">The remote file path.</param>
      ///<param name="pRelative">If TRUE, sets to a relative path in the local filesystem or DMS (must be a child of the current location).</param>
      ///<param name="pDestination">The destination type.</param>
      ///<param name="pParams">The destination params.</param>
      ///<param name="pProcessPath">Indicates whether to process URI path</param>
      public void EditRaw(int pPageIndex, string pPath, bool pRelative, Destination.DestinationTypeEnu pDestination, float[] pParams, bool pProcessPath = true)
      {
         if (m_bAdded)
            m_oDoc.RemoveObject(m_oDict.Ref());

         m_oDict["D"] = Destination.Create(pPageIndex, pDestination, pParams);
         UpdateNewWindowFlag(); // Clean up "NewWindow" flag

         // When pProcessPath is false, the path is stored exactly as given, without making it
         // relative and without DMS handling.
         if (pProcessPath)
            SetFileSpec(pPath, pRelative);  // Set the "F" key.
         else
            SetFileSpecRaw(pPath);  // Set the "F" key.

         if (!m_bAdded)
         {
            m_oDoc.AddObject(m_oDict);
            m_bAdded = true;
         }
      }

      ///<summary>
      /// Sets the current action at a named destination in a remote document.
      ///</summary>
      ///<param name="pName">The named destination.</param>
      ///<param name="pPath">The remote file path.</param>
      ///<param name="pRelative">If TRUE, sets to a relative path in the local filesystem or DMS (must be a child of the current location).</param>
      public void EditRaw(string pName, string pPath, bool pRelative)
      {
         if (m_bAdded)
            m_oDoc.RemoveObject(m_oDict.Ref());

         // A named destination is stored as an encoded text string, not as a page destination
         // array.
         m_oDict["D"] = new PDFTypes.Extended.PDFTextString(pName).Encode();
         UpdateNewWindowFlag(); // Clean up "NewWindow" flag
         SetFileSpec(pPath, pRelative);  // Set the "F" key.

         if (!m_bAdded)
         {
            m_oDoc.AddObject(m_oDict);
            m_bAdded = true;
         }
      }

      /// <summary>
      /// Gets the named destination, if one exists.
      /// </summary>
      /// <param name="pName">The named destination.</param>
      public bool TryGetNamedDestination(out string pName)
      {
         pName = null;

         // "D" may be stored directly or by reference, so it is resolved first. Both string and
         // name forms count as named destinations, and an array returns false.
         var des = m_oDoc.ResolveReference(m_oDict["D"]);

         var pdfString = des as PDFTypes.PDFString;
         if(pdfString != null)
         {
            pName = new PDFTypes.Extended.PDFTextString(pdfString).Value;
            return true;
         }

         var pdfName = des as PDFTypes.PDFName;
         if (pdfName != null)
         {
            pName = pdfName.Value;
            return true;
         }
         return false;
      }

      /// <summary>
      /// edit whether the file path in GoToR action is relative
      /// </summary>
      /// <param name="pRelative">true if make the file path relative</param>
      /// <returns> false if the file path doesn't need changing </returns>
      public bool EditRelative(bool pRelative)
      {
         var f = m_oDoc.ResolveReference(m_oDict["F"]);
         var d = new PDFTypes.Extended.PDFFileSpec(m_oDoc, f);
         if (d != null)
         {
            var originalUri = false;
            var isUri = d.IsUri;
            //Do not decode
            var value = d.Value;
            var val = value;
            if (m_oDoc.DMSDocument != null)
            {
               // In a DMS document, "relative" means the value is not an absolute URI. The value
               // is then resolved against the DMS location and decoded, and the result is treated
               // as a URI.
               var outUri = new Uri(value, UriKind.RelativeOrAbsolute);
               originalUri = !outUri.IsAbsoluteUri;
               if (originalUri)
               {
                  var baseUri = new Uri(Mirilix.Framework.Redline.Core.DMSManager.GetURI(m_oDoc.DMSDocument.RemoteFilePath));
                  var uri = new Uri(value, UriKind.Relative);
                  Uri absoluteUri = new Uri(baseUri, uri);
                  //decode
                  val = DradeZa.Util.WebUtil.BBUrlDecode(absoluteUri.AbsoluteUri);
                  isUri = true;
               }
            }
            else if (!isUri)
            {
               // Outside a DMS, only a non-URI value can be a relative file path. Its absolute
               // form is built from this document's folder so it can be made relative again or
               // written back as absolute.
               originalUri = Win32Util.IsRelative(value);
               if (originalUri)
               {
                  var baseFile = Path.GetDirectoryName(m_oDoc.BaseFileName);
                  // baseFile could be empty string when the doc is in memory
                  if (string.IsNullOrEmpty(baseFile))
                     baseFile = Directory.GetCurrentDirectory();
                  val = Win32Util.GetFullPath(baseFile, value);
               }
            }

            // If the stored form (relative or absolute) already matches the request, nothing is
            // edited and false is returned. Only a real change touches the dictionary.
            if (originalUri == pRelative)
               return false;

            if (m_bAdded)
               m_oDoc.RemoveObject(m_oDict.Ref());

            if (pRelative)
            {
               if (m_oDoc.DMSDocument != null)
               {
                  var baseUri = new Uri(Mirilix.Framework.Redline.Core.DMSManager.GetURI(m_oDoc.DMSDocument.RemoteFilePath));
                  // The stored absolute value is made relative to the DMS location and then
                  // decoded. The result is no longer an absolute URI, so the URI flag is cleared.
                  var relativeUri = baseUri.MakeRelativeUri(new Uri(val));
                  //decode the special chars
                  val = DradeZa.Util.WebUtil.BBUrlDecode(relativeUri.ToString());
                  // if the uri is relative now, becareful!
                  isUri = false;
               }
               else if (!isUri)
               {
                  var baseFile = Path.GetDirectoryName(m_oDoc.BaseFileName);
                  // baseFile could be empty string when the doc is in memory
                  if (string.IsNullOrEmpty(baseFile))
                     baseFile = Directory.GetCurrentDirectory();
                  // If no relative path can be built, for example when the files are on different
                  // drives, val keeps its absolute form, so the spec is still written, just not as
                  // a relative path.
                  try
                  {
                     val = Win32Util.GetRelativePath(baseFile, val);
                  }
                  catch 
                  {
                     // When the two files are on different drive, the above function will throw exception
                  }
               }
            }
            // The path and the URI flag are written together so the spec stays consistent with how
            // IsRelative and RemoteFullFileName read it back.
            d.Edit(val);
            d.SetUri(isUri);
               
            if (!m_bAdded)
            {
               m_oDoc.AddObject(m_oDict);
               m_bAdded = true;
            }
            return true;
         }
         return false;
      }

      /// <summary>
      /// Every edit makes "NewWindow" match the current preference: true when the preference is
      /// set, otherwise the key is removed.
      /// </summary>
      private void UpdateNewWindowFlag()
      {
         if (PreferenceKeg.ActionSetNewWindow)
         {
            m_oDict["NewWindow"] = new PDFTypes.PDFBool(true);
         }
         else
         {
            m_oDict.Remove("NewWindow");
         }
      }
      /// <summary>
      /// Whether a new window will be opened.
      /// </summary>
      public bool NewWinodwFlag
      {
         // True only when "NewWindow" is present and holds true. A missing key reads as false.
         get { return m_oDict.ContainsKey("NewWindow") && (m_oDict["NewWindow"] as PDFTypes.PDFBool).Value; }
      }

      /// <summary>
      /// Builds the "F" entry from an open document. A DMS document gives a URI, otherwise its base
      /// file name is used. With pRelative the result is made relative to this document; it stays
      /// flagged as a URI only when this document is not in a DMS.
      /// </summary>
      private void SetFileSpec(Documents.Document pRef, bool pRelative)
      {
         bool newIsUri = false;
         string val = pRef.BaseFileName;
         if (pRef.DMSDocument != null)
         {
            val = Mirilix.Framework.Redline.Core.DMSManager.GetURI(pRef.DMSDocument.RemoteFilePath);
            newIsUri = true;
         }
         if (pRelative)
         {
            if (m_oDoc.DMSDocument != null)
            {
               var localUri = new Uri(Mirilix.Framework.Redline.Core.DMSManager.GetURI(m_oDoc.DMSDocument.RemoteFilePath));
               var relativeUri = localUri.MakeRelativeUri(new Uri(val));
               // Unlike the string overload, this decode also turns plus signs back into spaces.
               val = DradeZa.Util.WebUtil.BBUrlDecode(relativeUri.ToString(), decodePlus: true);
               // if the uri is relative now, becareful!
            }
            else if (!newIsUri)
            {
               var baseFile = Path.GetDirectoryName(m_oDoc.BaseFileName);
               // baseFile could be empty string when the doc is in memory
               if (string.IsNullOrEmpty(baseFile))
                  baseFile = Directory.GetCurrentDirectory();
               try
               {
                  val = Win32Util.GetRelativePath(baseFile, val);
               }
               catch 
               {
                  // When the two files are on different drive, the above function will throw exception
               }
            }
            // A value made relative to this DMS document is not flagged as a URI; an absolute
            // DMS URI keeps the flag.
            newIsUri = newIsUri && m_oDoc.DMSDocument == null;
         }

         // An existing "F" dictionary is edited in place so other references to it stay valid.
         // Otherwise a new spec is created and "F" points to it.
         PDFTypes.PDFDictionary f = m_oDict["F"] as PDFTypes.PDFDictionary;
         if (f != null)
         {
            var fileSpec = new PDFTypes.Extended.PDFFileSpec(m_oDoc, f);
            fileSpec.Edit(val);
            fileSpec.SetUri(newIsUri);
         }
         else
         {
            var fileSpec = new PDFTypes.Extended.PDFFileSpec(m_oDoc, val, true, false);
            if (newIsUri)
               fileSpec.SetUri(true);
            m_oDict["F"] = fileSpec.PDFXrefPtr;
         }
      }

      /// <summary>
      /// Backslashes are normalised to slashes only for URI detection. A file: URI still counts as
      /// a path, not a URI, and the stored value keeps its original separators.
      /// </summary>
      private void SetFileSpec(string pPath, bool pRelative)
      {
         string val = pPath;
         string urlPath = pPath.Replace('\\', '/');
         Uri uri;
         bool isUri = Uri.TryCreate(urlPath, UriKind.Absolute, out uri) && !uri.IsFile;
         //we only build a dm style fileprot when allowRelative is true
         if (m_oDoc.DMSDocument != null)
         {
            // In a DMS document, a relative path is only produced when the DMS allows relative
            // paths. Otherwise pRelative is ignored.
            pRelative &= m_oDoc.DMSDocument.AllowRelativePath;
         }

         if (pRelative)
         {
            if (m_oDoc.DMSDocument != null)
            {
               var localUri = new Uri(Mirilix.Framework.Redline.Core.DMSManager.GetURI(m_oDoc.DMSDocument.RemoteFilePath));
               // Both this document's location and the given path are turned into DMS URIs before
               // the relative URI is taken.
               var remoteUri = new Uri(Mirilix.Framework.Redline.Core.DMSManager.GetURI(val));
               var relativeUri = localUri.MakeRelativeUri(remoteUri);
               val = DradeZa.Util.WebUtil.BBUrlDecode(relativeUri.ToString());
            }
            else if (!isUri)
            {
               var baseFile = Path.GetDirectoryName(m_oDoc.BaseFileName);
               // baseFile could be empty string when the doc is in memory
               if (string.IsNullOrEmpty(baseFile))
                  baseFile = Directory.GetCurrentDirectory();
               try
               {
                  val = Win32Util.GetRelativePath(baseFile, pPath);
               }
               catch 
               {
                  // When the two files are on different drive, the above function will throw exception
               }
            }
         }

         PDFTypes.PDFDictionary f = m_oDict["F"] as PDFTypes.PDFDictionary;
         if (f != null)
         {
            var fileSpec = new PDFTypes.Extended.PDFFileSpec(m_oDoc, f);
            fileSpec.Edit(val);
            fileSpec.SetUri(isUri);
         }
         else
         {
            var fileSpec = new PDFTypes.Extended.PDFFileSpec(m_oDoc, val, true, false);
            if (isUri)
               fileSpec.SetUri(true);
            m_oDict["F"] = fileSpec.PDFXrefPtr;
         }
      }

      private void SetFileSpecRaw(string pPath)
      {
         string urlPath = pPath.Replace('\\', '/');
         Uri uri;
         bool isUri = Uri.TryCreate(urlPath, UriKind.Absolute, out uri) && !uri.IsFile;

         PDFTypes.PDFDictionary f = m_oDict["F"] as PDFTypes.PDFDictionary;
         if (f != null)
         {
            var fileSpec = new PDFTypes.Extended.PDFFileSpec(m_oDoc, f);
            fileSpec.Edit(pPath);
            fileSpec.SetUri(isUri);
         }
         else
         {
            var fileSpec = new PDFTypes.Extended.PDFFileSpec(m_oDoc, pPath, true, false);
            if (isUri)
               fileSpec.SetUri(true);
            m_oDict["F"] = fileSpec.PDFXrefPtr;
         }
      }

      ///<summary>
      /// Executes the GoToAction, as in sets the current view to a destination within the PDF
      /// file or to new window if the destination is within another PDF file.
      ///</summary> 
      ///<returns>TRUE if the remote document is loaded.</returns>
      public override bool Execute(JavaScript.JavaScriptEvent pEvent, bool pIsOpenAction)
      {
         string name = RemoteFullFileName;
         if (name == null)
            return false;

         // An already open document, active or inactive, is reused before anything new is opened.
         RemoteDocument = m_oDoc.Documents.GetActiveAndInactiveDocument(name);
         if (RemoteDocument == null)
         {
            try
            {
               // A relative name in a DMS document must be expanded to a full DMS path before it
               // can be opened.
               if (IsRelative && m_oDoc.DMSDocument != null)
               {
                  name = m_oDoc.DMSDocument.DMS.BuildFullPath(name);
               }

               Documents.DocumentOpenResultEnu result;
               RemoteDocument = Framework.Redline.Core.DMSManager.Open(name, true, false, out result, null, false);
            }
            catch (PDFTypes.PDFFileFormateException ex)
            {
               DradeZa.Util.PDFUtil.Report.Err(ex);
               m_oDoc.Documents.DoDocError(m_oDoc, ex.Message);
            }
         }

         return RemoteDocument != null;
      }

      ///<summary> is the remote file is based on a relative path. </summary>
      public bool IsRelative
      {
         get
         {
            var f = m_oDoc.ResolveReference(m_oDict["F"]);
            var d = new PDFTypes.Extended.PDFFileSpec(m_oDoc, f);
            if (d != null)
            {
               string val = d.Value;
               if (m_oDoc.DMSDocument != null)
               {
                  Uri outUri = new Uri(val, UriKind.RelativeOrAbsolute);
                  return !outUri.IsAbsoluteUri;
               }

               return Win32Util.IsRelative(val);
            }

            return false;
         }
      }

      ///<summary>Returns the full file name of the remote file.</summary>
      public string RemoteFullFileName
      {
         get
         {
            var f = m_oDoc.ResolveReference(m_oDict["F"]);
            var d = new PDFTypes.Extended.PDFFileSpec(m_oDoc, f);
            if (d != null)
            {
               string val = d.Value;
               if (m_oDoc.DMSDocument != null)
               {
                  Uri outUri = new Uri(val, UriKind.RelativeOrAbsolute);
                  bool originalUri = !outUri.IsAbsoluteUri;
                  if (originalUri)
                  {
                     if (Mirilix.Framework.Redline.Core.DMSManager.IsProjectWise(m_oDoc.DMSDocument.RemoteFilePath))
                     {
                        var fileName = m_oDoc.DMSDocument.FileNameOnly;
                        int length = fileName.Length;
                        var basePath = Mirilix.Framework.Redline.Core.DMSManager.GetURI(m_oDoc.DMSDocument.RemoteFilePath);
                        // Drops the trailing file-name length from the base URI and appends the
                        // relative value directly, without URI resolution or decoding. Example: a
                        // base ending in "/Plans/A.pdf" with a 5-character file name "A.pdf"
                        // becomes "/Plans/" plus the stored value.
                        basePath = basePath.Substring(0, basePath.Length - length);
                        val = basePath + val;
                     }
                     else
                     {
                        var baseUri = new Uri(Mirilix.Framework.Redline.Core.DMSManager.GetURI(m_oDoc.DMSDocument.RemoteFilePath));
                        var uri = new Uri(val, UriKind.Relative);
                        Uri absoluteUri = new Uri(baseUri, uri);
                        // The relative value is resolved against the URI of this document's DMS
                        // location, then decoded with plus signs also decoded, so the result is a
                        // readable path and not an escaped URI.
                        val = DradeZa.Util.WebUtil.BBUrlDecode(absoluteUri.AbsoluteUri, decodePlus: true);
                     }
                  }
               }
               else
               {
                  if (!d.IsUri)
                  {
                     // An existing absolute path is used as it is. Any other value is resolved
                     // against this document's folder, and the property gives null when that file
                     // does not exist either.
                     if (!(File.Exists(val) && !Win32Util.IsRelative(val)))
                     {
                        val = Win32Util.GetFullPath(Path.GetDirectoryName(m_oDoc.BaseFileName), val);
                        if (!File.Exists(val))
                           return null;
                     }
                  }
               }

               // Whatever the path source, only names with a ".pdf" extension are returned. Any
               // other extension makes the result null, so Execute and TryLoadRemoteDocument stop
               // early.
               var ext = Path.GetExtension(val).ToLower();
               if (ext != ".pdf") // Only allow pdf!
                  return null;

               return val;
            }
            return null;
         }
      }

      ///<summary>Returns the file name found in the action.</summary>
      public string RemoteFileName
      {
         get
         {
            var f = m_oDoc.ResolveReference(m_oDict["F"]);
            var d = new PDFTypes.Extended.PDFFileSpec(m_oDoc, f);
            if (d != null)
            {
               return d.Value;
            }
            return null;
         }
      }

      /// <summary>
      /// Gets the remote document, maybe null.
      /// </summary>
      /// <param name="pDoc">The remote document, or null.</param>
      /// <returns>TRUE if the remote document was found.</returns>
      public bool TryLoadRemoteDocument(out Documents.Document pDoc)
      {
         string fullName = RemoteFullFileName;
         if(fullName == null)
         {
            pDoc = null;
            return false;
         }

         // This only looks up documents that are already open. It never opens the file.
         pDoc = m_oDoc.Documents[fullName];
         RemoteDocument = pDoc;

         return RemoteDocument != null;
      }

      ///<summary>Returns the document loaded by TryLoadRemoteDocument(), or Execute().</summary>
      public Documents.Document RemoteDocument
      {
         get
         {
            // The cached document is dropped once it is closed, so callers never get a closed
            // document back.
            if (m_oRemoteDoc != null && m_oRemoteDoc.IsClosed)
               m_oRemoteDoc = null; // Can happen if document is closed while Document Timer Tick is paused.
            return m_oRemoteDoc;
         }
         internal set { m_oRemoteDoc = value; }
      }

      ///<summary>Returns the remote destination.</summary>
      ///<returns>The destination or NULL if the document is not loaded.</returns>
      public Destination RemoteDestination
      {
         get
         {
            var des = m_oDoc.ResolveReference(m_oDict["D"]);
            // The destination needs the loaded remote document to resolve pages. It is null until
            // Execute or TryLoadRemoteDocument has found that document.
            if (des == null || RemoteDocument == null)
               return null;
            return Destination.Create(RemoteDocument, des);
         }
      }

      ///<summary>Gets a short description of the action.</summary>
      public override string TextDescription
      {
         get
         {
            var d = RemoteDestination;
            // we need the original 'D' item only when RemoteDestination is null.
            var des = m_oDoc.ResolveReference(m_oDict["D"]);
            return AAction.DescribeDestination(d, des, RemoteFileName);
         }
      }

      protected override bool CanCopy
      {
         get { return true; }
      }

      internal override void GetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFTypes.PDFDictionary pDict)
      {
         base.GetData(pGlobalResIDTable, pResPrefix, pDict);

         // Copying includes both the file spec and the destination, so a pasted action points to
         // the same remote place.
         ExportEntry(pGlobalResIDTable, pResPrefix, pDict, "F");
         ExportEntry(pGlobalResIDTable, pResPrefix, pDict, "D");
      }

      internal override bool SetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFTypes.PDFDictionary pDict)
      {
         ImportEntry(pGlobalResIDTable, pResPrefix, pDict, "F");
         ImportEntry(pGlobalResIDTable, pResPrefix, pDict, "D");

         // Entries are imported before the base class runs, which is the reverse of the order used
         // by GetData.
         return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
      }
   }
}
