/*
 * Holds one 3D view of a remote session and attaches it to the matching 3D annotation in a
 * document. The view data is read lazily from a zipped cache file unless it is set directly. The
 * file path is built from the server URL, the session ID and the view ID. ApplyView looks up the
 * page by index, loads its annotations and finds the Annotation3D whose ID equals the stored XRef.
 * It then builds a View3D and adds it only when no view with the same internal name exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa.Annotations;
using DradeZa.Util;

namespace DradeZa.Remote
{
   public class StudioRemoteView
   {
      private int m_iPageIndex;
      private int m_iAnnotationXRef;
      protected int m_iViewID;
      private string m_sViewData;
      protected string m_sSessionID;
      /// <summary>
      /// The cache file path, set by subclasses that keep their own download folder (QdioRemoteView).
      /// </summary>
      protected string m_sLocalFilePath;
      private int m_iDocumentID;
      private int m_iSize;

      /// <summary>
      /// Builds the path SessionCacheRoot/lowercased server URL/session ID/&lt;viewID&gt;.btv, so
      /// view 7 maps to "7.btv". Because of the lowercasing, URLs that differ only in case share
      /// one folder, and a null pServerURL throws.
      /// </summary>
      public static string GetLocalFileName(string pServerURL, string pSessionID, int pViewID)
      {
         string sessionPath = Path.Combine(StudioRemoteMarkup.SessionCacheRoot, pServerURL.ToLower(), pSessionID);
         return Path.Combine(sessionPath, string.Format("{0}.btv", pViewID));
      }

      /// <summary>
      /// This view's cache file under the current server preference; subclasses with their own
      /// download folder override it.
      /// </summary>
      public virtual string GetLocalFileName()
      {
         // Reads the StudioURL preference at call time, so changing that preference changes which
         // file ViewData reads.
         return GetLocalFileName(APreferences.Keg.StudioURL, m_sSessionID, m_iViewID);
      }

      public StudioRemoteView(int pPageIndex, int pAnnotationXRef, int pViewID, string pSessionID, int pDocumentID, int pSize)
      {
         m_iPageIndex = pPageIndex;
         m_iAnnotationXRef = pAnnotationXRef;
         m_iViewID = pViewID;
         m_sSessionID = pSessionID;
         m_iDocumentID = pDocumentID;
         m_iSize = pSize;
      }

      public int ViewID
      {
         get { return m_iViewID; }
         set { m_iViewID = value; }
      }

      public int Size
      {
         get { return m_iSize; }
      }

      public int DocumentID
      {
         get { return m_iDocumentID; }
      }

      public string ViewData
      {
         get
         {
            // The file is read only while no data is cached, and setting ViewData skips the file
            // entirely. If the read returns null, the next get reads the file again.
            if (m_sViewData == null)
            {
               m_sViewData = PDFUtil.ZippedFileToString(GetLocalFileName());
            }
            return m_sViewData;
         }
         set
         {
            m_sViewData = value;
         }
      }

      public bool ApplyView(Document pDocument)
      {
         try
         {
            Page ownerPage = pDocument.DocCatalog.Pages[m_iPageIndex];
            if (ownerPage != null)
            {
               ownerPage.Annotations.Load(false);

               List<Annotation3D> list = ownerPage.Annotations.OfType<Annotation3D>().ToList();
               // Matches the annotation ID against the stored XRef. When nothing matches, the
               // method returns false without adding a view.
               Annotation3D annot = list.Find(p => p.ID == m_iAnnotationXRef);
               if (annot == null) { return false; }
               var view = new PDFGraphics3D.View3D(annot, m_iViewID, ViewData);
               // Adds the view only when no view with the same internal name exists, so repeated
               // calls don't add duplicates but still return true.
               if (annot.FindViewByName(view.InternalName, view.InternalName) == null)
               {
                  annot.AddNewView3D(view, false);
               }
               return true;
            }
            else
            {
               return false;
            }
         }
         catch (Exception e)
         {
            // Any exception is reported as an error, and the method then falls through to return
            // false.
            PDFUtil.Report.Err(e.ToString());
         }
         return false;
      }
   }
}
