/*
 * Supplies the font engine with CMap streams, a glyph builder, font-match items, the screen DPI
 * and a symbol-matching flag. CMap files ship as an embedded zip archive. On each LoadCMap call,
 * DeployStandardCMaps takes a named mutex and extracts the archive into a folder under the
 * program-data location when that folder is missing or empty; LoadCMap then opens the requested
 * file from there. The static constructor fixes the DPI, the mutex and the folder path once per
 * process, and every instance shares them. PDFFontServiceProvider changes only the symbol flag,
 * which it picks from whether the given PDF font is marked symbolic.
 */
namespace Mirilix.Windows.PDF.Dependencies
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Mirilix.Fonts;
    using DradeZa.Fonts;
    using DradeZa.Fonts.Cache.FontItem;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Utilities.Redline;
    using ICSharpCode.SharpZipLib.Zip;
    using DradeZa.Util;

    /// <summary>
    /// Each instance keeps its own glyph builder, while the DPI, the mutex and the CMap folder are
    /// static and shared by every instance.
    /// </summary>
    internal class FontServiceProvider : IFontServiceProvider
    {
        /// <summary>
        /// Read once when the type is first used, so DPI does not follow a later change in screen
        /// DPI.
        /// </summary>
        private static float mDotsPerInch;
        private static string CMAP_FOLDER_FILEPATH;
        /// <summary>
        /// A named mutex is shared by every process that opens one under the same name, so two
        /// processes cannot extract into the folder at once; false means the creating thread does
        /// not own it at creation.
        /// </summary>
        private static Mutex mMutex;
        /// <summary>
        /// Built on the first GetGlyphBuilder call and then returned to each later caller of this
        /// instance.
        /// </summary>
        private GPGlyphBuilder mGlyphBuilder;

        static FontServiceProvider()
        {
            mDotsPerInch = FormsUtil.ScreenDPI.Width;
            
            mMutex = new Mutex(false, "BBCMapDeployment");
            
            // The folder name is fixed, and the legacy cleanup deletes sibling folders whose path
            // contains "CMap" while keeping this one, so changing this name changes which folders
            // count as legacy.
            CMAP_FOLDER_FILEPATH = PreferenceCan.PROGRAMDATA_FILES_LOCATION + "\\CMap_3";
        }

        /// <summary>
        /// Deployment runs on every call, but once the folder holds any entry it only checks and
        /// returns true, so after first use the cost is a mutex wait and a directory probe.
        /// </summary>
        public Stream LoadCMap(string pName)
        {
            if (!DeployStandardCMaps())
            {
                // If we can't sucessfully copy the CMaps into ProgramData then return null
                return null;
            }

            // pName is combined as given; Path.Combine returns pName itself when pName is a rooted
            // path.
            string lCMapPath = Path.Combine(CMAP_FOLDER_FILEPATH, pName);
            if (File.Exists(lCMapPath))
            {
                try
                {
                    // The caller owns the returned stream and should pass it back to CloseStream;
                    // FileShare.Read lets other readers open the same CMap in the meantime.
                    FileStream lFileStream = new FileStream(lCMapPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    return lFileStream;
                }
                catch (Exception ex)
                {
                    // Any open failure, such as a locked or unreadable file, is reported silently
                    // and becomes null, the same result as a missing file.
                    PDFUtil.Report.ErrSilent(ex);
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Copys over the standard CMaps to ProgramData. If this fails it will return false.
        /// </summary>
        /// <returns>True if cmaps were succesfully copied over.</returns>
        private static bool DeployStandardCMaps()
        {
            try
            {
                // The mutex is held across the emptiness check and the extraction, so another
                // thread or process cannot see a half-filled folder as non-empty and skip
                // extraction.
                mMutex.WaitOne();
                bool lDirExists = Directory.Exists(CMAP_FOLDER_FILEPATH);
                // If dir exists and IsDirectoryEmpty returns false that means there files in there so we shouldn't overwrite everything
                if (!lDirExists || IsDirectoryEmpty(CMAP_FOLDER_FILEPATH))
                {
                    if (!lDirExists)
                    {
                        // Create the dir
                        Directory.CreateDirectory(CMAP_FOLDER_FILEPATH);
                    }

                    // The embedded archive is read from memory, and the ZipInputStream below reads
                    // from this source.
                    System.IO.Stream source = new System.IO.MemoryStream(Mirilix.Windows.PDF.Properties.Resources.CMAP_3);

                    try
                    {
                        using (ZipInputStream inStream = new ZipInputStream(source))
                        {
                            ZipEntry entry;
                            while ((entry = inStream.GetNextEntry()) != null)
                            {
                                // Path.GetFileName drops any folders in the entry name, so every
                                // file lands flat in the CMap folder: for example, an entry
                                // "maps/X" becomes CMAP_FOLDER_FILEPATH\X. Two entries with the
                                // same file name overwrite each other through FileMode.Create.
                                string tempOutFilePath = Path.Combine(CMAP_FOLDER_FILEPATH, Path.GetFileName(entry.Name));

                                using (FileStream output = new FileStream(tempOutFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                                {
                                    int length;
                                    byte[] buffer = new byte[2048];

                                    // Copies the current entry in 2048-byte chunks; Read returns 0
                                    // at the end of the entry, not of the archive, so the outer
                                    // loop then moves to the next entry.
                                    while ((length = inStream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        output.Write(buffer, 0, length);
                                    }
                                }
                            }
                        }
                        source.Close();

                        // Cleanup the legacy cmaps.
                        try
                        {
                            // Scans the parent of the CMap folder for older CMap folders: for
                            // example, a sibling CMap_2 is deleted with all its contents, while
                            // CMap_3 itself is kept. Contains is case-sensitive and tests the
                            // whole path string.
                            string lBaseDir = System.IO.Path.GetDirectoryName(CMAP_FOLDER_FILEPATH);
                            string[] lDirList = System.IO.Directory.GetDirectories(lBaseDir);
                            foreach (string lLegacyDir in lDirList)
                            {
                                if (lLegacyDir.Contains("CMap") && lLegacyDir != CMAP_FOLDER_FILEPATH)
                                {
                                    System.IO.Directory.Delete(lLegacyDir, true);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A cleanup failure does not undo a good extraction; the method still
                            // returns true.
                            PDFUtil.Report.ErrSilent(ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An extraction failure returns false, so LoadCMap returns null. Files
                        // already written are removed so the next call extracts again.
                        PDFUtil.Report.ErrSilent(ex);
                        try
                        {
                            foreach (string lPartialFile in Directory.GetFiles(CMAP_FOLDER_FILEPATH))
                            {
                                File.Delete(lPartialFile);
                            }
                        }
                        catch (Exception lCleanupEx)
                        {
                            PDFUtil.Report.ErrSilent(lCleanupEx);
                        }
                        return false;
                    }
                }
                // Reached both after a good extraction and when the folder already had entries.
                return true;
            }
            finally
            {
                // Released on every exit path, including the false return after a failed
                // extraction.
                mMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Checks for sub folders or files in path. If none are present this will return true.
        /// </summary>
        /// <param name="path">The directory to check.</param>
        /// <returns>False if directory has files or folders in it.</returns>
        private static bool IsDirectoryEmpty(string path)
        {
            // Any() stops at the first entry found, so a large folder is not listed in full.
            return !Directory.EnumerateFileSystemEntries(path).Any();
        }
        
        public void CloseStream(Stream pStream)
        {
            // Closes whatever stream is passed, including the FileStream from LoadCMap; a null
            // stream throws NullReferenceException.
            pStream.Close();
        }
        
        public IGlyphBuilder GetGlyphBuilder()
        {
            if (mGlyphBuilder == null)
            {
                mGlyphBuilder = new GPGlyphBuilder();
            }
            return mGlyphBuilder;
        }

        public IGlyph EmptyGlyph 
        { 
            // Every provider returns the same shared empty glyph.
            get { return GPGlyph.EMPTY_GLYPH; } 
        }

        public IFontMatchItem CreateFontMatchItem(string pFileName, DateTime pTimeStamp)
        {
            // Both factory methods pass the file name and timestamp straight through; they differ
            // only in returning a single-font item or a collection item.
            return new SystemFontItem(pFileName, pTimeStamp);
        }

        public IFontMatchCollectionItem CreateFontMatchCollectionItem(string pFileName, DateTime pTimeStamp)
        {
            return new SystemFontItemCollection(pFileName, pTimeStamp);
        }

        public float DPI
        {
            get { return mDotsPerInch; }
        }

        public virtual SymbolFlagEnum SourceSymbolFlag
        {
            get 
            { 
                // Base providers match symbolic fonts by Unicode; PDFFontServiceProvider overrides
                // this per font.
                return SymbolFlagEnum.MATCH_SYMBOLIC_UNICODE; 
            }
        }

        public string FontCacheFileName
        {
            get
            {
                // Includes a leading backslash, so it can be appended straight onto a folder path
                // without a separator.
                return "\\FontCache.xml";
            }
        }
    }

    /// <summary>
    /// Ties symbol matching to one PDF font; every other service comes unchanged from the base
    /// provider.
    /// </summary>
    internal class PDFFontServiceProvider : FontServiceProvider
    {
        private PDFFont mPDFFont;

        public PDFFontServiceProvider(PDFFont pPDFFont)
            : base()
        {
            // Not checked for null; SourceSymbolFlag reads it, so a null font makes that getter
            // throw NullReferenceException.
            mPDFFont = pPDFFont;
        }

        public override SymbolFlagEnum SourceSymbolFlag
        {
            get
            {
                // A non-symbolic font asks for non-symbolic candidates, and a symbolic one gets
                // DEFAULT rather than the base Unicode matching.
                if (!mPDFFont.SymbolicFlag)
                {
                    return SymbolFlagEnum.MATCH_IS_NOT_SYMBOLIC;
                }
                return SymbolFlagEnum.DEFAULT;
            }
        }
    }
}
