using System;
using System.Xml.Linq;
using System.Linq;
using System.IO;

using System.Collections.Generic;
using Mirilix.Core.Utilities.IO;
using DradeZa.Util;
using Mirilix.Core.Utilities.Dependencies;

namespace DradeZa
{
   /// <summary>
   /// Pairs a temp file name with the document path it was saved for. It is built from the GuidName
   /// and OriginalPath attributes of one cache entry, and either field may be null when the
   /// attribute is absent.
   /// </summary>
   public class DocumentSaveTempMapping
   {
      //
      // Guid name of the temp file representing the saved version.
      //
      public string GuidName;

      //
      // Original location of the document.
      //
      public string FilePath;

      public DocumentSaveTempMapping(string pGuidName, string pFilePath)
      {
         GuidName = pGuidName;
         FilePath = pFilePath;
      }
   }

   /// <summary>
   /// Owns the SaveTemp folder under AppData, the temp PDFs in it and the Cache.xml file that maps
   /// each temp PDF to its original document. Every public method reports failures silently and
   /// never throws to the caller.
   /// </summary>
   public static class DocumentSaveService
   {
      #region Private Fields

      private static readonly string _appDataSaveDirectory;
      private static readonly string _xmlFile;

      #endregion Private Fields

      /// <summary>
      /// Runs once before first use. It ensures the folder exists, then fixes the cache path and
      /// clears stale PDFs if there is no cache.
      /// </summary>
      static DocumentSaveService()
      {
         string baseDirectory = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(Mirilix.Core.Utilities.IO.BBFolders.ApplicationData), @"SaveTemp");
         if (!Directory.Exists(baseDirectory))
         {
            Directory.CreateDirectory(baseDirectory);
         }

         _appDataSaveDirectory = baseDirectory;

         _xmlFile = Path.Combine(_appDataSaveDirectory, "Cache.xml");

         //
         // The xmlFile is stored in the same folder where the
         // document save files are stored. Cleanup any leftover
         // files in case of a crash.
         //
         if (!UtilitiesFactory.Worker.CreateFileSourceFactory().Create(_xmlFile).FileExists())
            CleanupOrphanedPdfs();
      }

      #region Public Methods

      /// <summary>
      /// Create a unique file in the place allotted.
      /// </summary>
      public static IFileSource CreateUniqueTempFile()
      {
         // Draws a fresh Guid until the name is free, so an existing temp file is never returned.
         // The file itself is not created here.
         IFileSource fileSource;
         var factory = UtilitiesFactory.Worker.CreateFileSourceFactory();
         do
         {
            fileSource = factory.Create(Path.Combine(_appDataSaveDirectory, System.Guid.NewGuid() + ".pdf"));
         } while (fileSource.FileExists());
         return fileSource;
      }

      /// <summary>
      /// Cache into XML in case of a crash. Done for undo functionality.
      /// </summary>
      /// <param name="pTempSource">File source to the temp file that will be
      /// written to disk before the xml is updated.</param>
      /// <param name="pOriginalDocumentSource">File source to the document
      /// source to mapping to.</param>
      public static void CacheTempToXml(IFileSource pTempSource, IFileSource pOriginalDocumentSource)
      {
         IFileSource xmlSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(_xmlFile);
         try
         {
            XDocument xmlDoc = xmlSource.FileExists() ? XDocument.Load(_xmlFile) : new XDocument();

            //
            // Check if Root section exists.
            //
            XElement root = xmlDoc.Element("Root");
            if (root == null)
            {
               root = new XElement("Root");
               xmlDoc.Add(root);
            }

            // AddFirst puts the newest entry at the top, so a reader walking the cache sees the
            // most recent saves first.
            root.AddFirst(
                new XElement("Doc",
                    new XAttribute("GuidName", pTempSource.GetFileName()),
                    new XAttribute("OriginalPath", pOriginalDocumentSource.FilePath)));

            // Create mode truncates the file, so the whole document is rewritten on every change
            // and no stale tail is left behind.
            using (System.IO.Stream strm = xmlSource.OpenFile(BBFileMode.Create, BBFileAccess.ReadWrite))
            {
               xmlDoc.Save(strm);
            }
         }
         catch (Exception ex)
         {
            // Errors only reach the silent reporter. If the write fails, the temp file simply
            // stays unmapped.
            PDFUtil.Report.ErrSilent(ex);
         }
      }

      /// <summary>
      /// Delete element in XML.
      /// </summary>
      /// <param name="pTempSource">Guid name of the temp file as it
      /// was named when saved.</param>
      public static void DeleteTempFromXml(IFileSource pTempSource)
      {
         IFileSource xmlSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(_xmlFile);
         if (!xmlSource.FileExists())
            return;

         try
         {
            XDocument xmlDoc;
            using (System.IO.Stream stream = xmlSource.OpenFile(BBFileMode.Open, BBFileAccess.Read))
            {
               xmlDoc = XDocument.Load(stream);
            }

            XElement root = xmlDoc.Element("Root");
            if (root == null)
               return;

            // Only the first entry with a matching GuidName is removed. The loop breaks straight
            // after the Remove call, which also keeps the enumeration from running over a modified
            // tree.
            foreach (XElement element in root.Descendants())
            {
               //
               // Found the element. Delete it.
               //
               if (element.Attribute("GuidName")?.Value == pTempSource.GetFileName())
               {
                  element.Remove();

                  //
                  // Only write if stuff is in the cache. If not,
                  // just delete the xml.
                  //
                  if (root.Descendants().Any())
                  {
                     using (System.IO.Stream strm = xmlSource.OpenFile(BBFileMode.Create, BBFileAccess.ReadWrite))
                     {
                        xmlDoc.Save(strm);
                     }
                  }
                  else
                  {
                     xmlSource.DeleteFile();
                  }

                  break;
               }
            }
         }
         catch (Exception ex)
         {
            PDFUtil.Report.ErrSilent(ex);
         }
      }

      /// <summary>
      /// Overload that matches the GuidName string directly instead of asking a file source for its
      /// name. It loads by path rather than through the file source.
      /// </summary>
      public static void DeleteTempFromXml(string pGuidName)
      {
         IFileSource xmlSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(_xmlFile);
         if (!xmlSource.FileExists())
            return;

         try
         {
            XDocument xmlDoc = XDocument.Load(_xmlFile);

            XElement root = xmlDoc.Element("Root");
            if (root == null)
               return;

            foreach (XElement element in root.Descendants())
            {
               // Found the element. Delete it.
               if (element.Attribute("GuidName")?.Value == pGuidName)
               {
                  element.Remove();

                  // Only write if stuff is in the cache.
                  // If not, just delete the xml.
                  if (root.Descendants().Any())
                  {
                     using (Stream strm = xmlSource.OpenFile(BBFileMode.Create, BBFileAccess.ReadWrite))
                     {
                        xmlDoc.Save(strm);
                     }
                  }
                  else
                  {
                     xmlSource.DeleteFile();
                  }

                  break;
               }
            }
         }
         catch (Exception ex)
         {
            PDFUtil.Report.ErrSilent(ex);
         }
      }

      /// <summary>
      /// Read in the elements from the XML file.
      /// </summary>
      /// <returns>List of document Ids and associated temp files.</returns>
      /// <remarks>This removes entries whose temp files no longer exist.</remarks>
      public static List<DocumentSaveTempMapping> ReadTempFromXml()
      {
         // The list is empty, never null, when the cache is missing, unreadable or has no Root or
         // no children.
         List<DocumentSaveTempMapping> tempMappingList = new List<DocumentSaveTempMapping>();

         var fileFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
         IFileSource xmlSource = fileFactory.Create(_xmlFile);

         if (!xmlSource.FileExists())
            return tempMappingList;

         try
         {
            XDocument xmlDoc = XDocument.Load(_xmlFile);

            XElement root = xmlDoc.Element("Root");
            if (root == null || root.IsEmpty)
               return tempMappingList;

            // ToList takes a snapshot first, because entries are removed while the loop runs and
            // live Descendants enumeration would be disrupted.
            foreach (XElement subElement in root.Descendants().ToList())
            {
               // An entry whose temp PDF is gone has nothing to recover and is pruned. A missing
               // GuidName attribute makes Path.Combine throw, and the catch then stops the scan
               // and skips the rewrite, returning whatever was gathered up to that point.
               if (fileFactory.Create(Path.Combine(_appDataSaveDirectory,
                       subElement.Attribute("GuidName")?.Value)).FileExists())
               {
                  tempMappingList.Add(new DocumentSaveTempMapping(subElement.Attribute("GuidName")?.Value,
                      subElement.Attribute("OriginalPath")?.Value));
               }
               else
               {
                  subElement.Remove();
               }
            }

            // Only write if stuff is in the cache. If not, just delete the xml.
            if (root.Descendants().Any())
            {
               using (System.IO.Stream strm = xmlSource.OpenFile(BBFileMode.Create, BBFileAccess.ReadWrite))
               {
                  xmlDoc.Save(strm);
               }
            }
            else
            {
               xmlSource.DeleteFile();
            }
         }
         catch (Exception ex)
         {
            PDFUtil.Report.ErrSilent(ex);
         }

         return tempMappingList;
      }

      /// <summary>
      /// Gets the file source to a particular temp file.
      /// </summary>
      /// <param name="pGuidName">Guid name of the temp file.</param>
      /// <returns>File source to the temp.</returns>
      public static IFileSource GetFileSourceToTemp(string pGuidName)
      {
         // Only builds the path under SaveTemp. It does not check that the file exists.
         return UtilitiesFactory.Worker.CreateFileSourceFactory().Create(Path.Combine(_appDataSaveDirectory, pGuidName));
      }

      #endregion Public Methods

      #region Private Methods

      /// <summary>
      /// Deletes every *.pdf in the save folder. This is only called when no cache exists to map
      /// them.
      /// </summary>
      private static void CleanupOrphanedPdfs()
      {
         try
         {
            string[] pdfsToDelete = Directory.GetFiles(_appDataSaveDirectory, "*.pdf");
            foreach (string pdf in pdfsToDelete)
            {
               File.Delete(pdf);
            }
         }
         catch (Exception ex)
         {
            PDFUtil.Report.ErrSilent(ex);
         }
      }

      #endregion Private Methods
   }
}
