using Mirilix.Core.Utilities;
using System;
using System.IO;
using System.Linq;

using Mirilix;
using Mirilix.Fonts;
using DradeZa.Util;
using ICSharpCode.SharpZipLib.Zip;
using DradeZa.Fonts;
using Mirilix.Core.SharedUtilities;
using BBMutex = Mirilix.Core.Utilities.BBMutex;
using Mirilix.Core.Utilities.Redline;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// Serves CMap streams from a shared folder under the program data location. The first caller
    /// unpacks the bundled zip into that folder.
    /// </summary>
    class FontServiceProvider : IFontServiceProvider
    {
        private readonly System.Lazy<WinFontNameProvider> _fontNameProvider = new System.Lazy<WinFontNameProvider>(() =>
        {
            return new WinFontNameProvider();
        });
        /// <summary>
        /// Screen DPI is read once, when the class is first used, so later DPI changes are not
        /// seen.
        /// </summary>
        private static float RESOLUTION = Mirilix.Core.Utilities.UI.Support.FormsUtil.ScreenDPI.Width;
        private const string FONT_CACHE_LOCATION_SUFFIX = @"\FontCache.xml";
        private const string CMAP_LOCATION_SUFFIX = @"\CMap_3";


        private static string CMAP_LOCATION = PreferenceCan.PROGRAMDATA_FILES_LOCATION + CMAP_LOCATION_SUFFIX;
        /// <summary>
        /// Named mutex shared across processes, so only one process at a time checks or unpacks the
        /// CMap folder.
        /// </summary>
        private static BBMutex _cmapDeploymentMutex = new BBMutex(@"BBCMapDeployment", true);

        private PDFGlyphBuilder m_oGlyphBuilderCached;


        /// <summary>
        /// Constructor
        /// </summary>
        public FontServiceProvider()
        {

        }

        /// <summary>
        /// Requests an stream to the CMap
        /// </summary>
        /// <param name="pName">The CMap</param>
        /// <returns>An stream</returns>
        public Stream LoadCMap(string pName)
        {
            // A null return means the CMaps could not be deployed or the named map is not there.
            // Callers must handle null.
            if (CheckCMapDeployment() == false)
                return null;

            string destFile = Path.Combine(CMAP_LOCATION, pName);
            Stream oStream;

            if (System.IO.File.Exists(destFile))
            {
                try
                {
                    // FileShare.Read lets other readers open the same CMap at the same time. The
                    // caller gives the stream back through CloseStream.
                    oStream = new FileStream(destFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (Exception e)
                {
                    PDFUtil.Report.ErrSilent(e);
                    oStream = null;
                }

                return oStream;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Deploys only when the folder is missing or empty. A folder that holds any entry counts
        /// as deployed, even if files are missing.
        /// </summary>
        private static bool CheckCMapDeployment()
        {
            try
            {
                // Held until the finally block, so a second process waits and then finds the
                // folder already filled.
                _cmapDeploymentMutex.WaitOneIgnoreExitState();

                var dirExists = Directory.Exists(CMAP_LOCATION);
                if (dirExists == false || IsDirectoryEmpty(CMAP_LOCATION))
                {
                    if (dirExists == false)
                        Directory.CreateDirectory(CMAP_LOCATION);

                    FileStream dest = null;
                    try
                    {
                        var memStream = new MemoryStream(DradeZa.Properties.Resources.CMap);
                        var inputStream = new ZipInputStream(memStream);
                        ZipEntry entry;
                        while ((entry = inputStream.GetNextEntry()) != null)
                        {
                            // Only the file name of each entry is kept, so zip subfolders are
                            // flattened and a repeated name overwrites the earlier file.
                            dest = new FileStream(
                                Path.Combine(CMAP_LOCATION, Path.GetFileName(entry.Name)),
                                FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                int count = inputStream.Read(data, 0, data.Length);
                                if (count > 0)
                                {
                                    dest.Write(data, 0, count);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            dest.Close();
                        }
                        memStream.Close();

                        // Version Control - Get rid of old files
                        try
                        {
                            // Removes sibling folders whose name contains "CMap" but is not the
                            // current folder. A failure here is only logged and deployment still
                            // counts as done.
                            foreach (var dir in Directory.GetDirectories(
                                Path.GetDirectoryName(CMAP_LOCATION)))
                            {
                                // If old deployment - delete it
                                if (dir.Contains(@"CMap") && dir != CMAP_LOCATION)
                                {
                                    Directory.Delete(dir, true);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            PDFUtil.Report.ErrSilent(e);
                        }

                    }
                    catch (Exception ex)
                    {
                        // A missing archive or a failed unpack returns false. Files already
                        // written are removed, so a later call unpacks again.
                        PDFUtil.Report.ErrSilent(ex);
                        try
                        {
                            dest?.Close();
                            foreach (var file in Directory.GetFiles(CMAP_LOCATION))
                            {
                                File.Delete(file);
                            }
                        }
                        catch (Exception e)
                        {
                            PDFUtil.Report.ErrSilent(e);
                        }
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                _cmapDeploymentMutex.ReleaseMutex();
            }
        }


        /// <summary>
        /// Notifies you when a Stream is no longer being used.
        /// </summary>
        /// <param name="pStream">stream we are done with, dispose if need be.</param>
        public void CloseStream(Stream pStream)
        {
            pStream.Close();
        }

        /// <summary>
        /// Gets the glyph builder
        /// </summary>
        /// <returns></returns>
        public IGlyphBuilder GetGlyphBuilder()
        {
            // Not locked. Two threads that call this at the same time may each build their own
            // glyph builder.
            if (m_oGlyphBuilderCached == null)
                m_oGlyphBuilderCached = new PDFGlyphBuilder();
            return m_oGlyphBuilderCached;
        }


        /// <summary>
        /// Current DPI Setting.  Used for text to path conversions as it is the target
        /// resolution for the converted paths to draw on screen.
        /// </summary>
        public float DPI { get { return RESOLUTION; } }

        /// <summary>
        /// Gets the FlagValue for the source that we are using to call the font service.
        /// 1 = non symbolic, 0 = symbolic, 2 don't know
        /// </summary>
        public virtual SymbolFlagEnum SourceSymbolFlag
        {
            get { return SymbolFlagEnum.Unknown; }
        }

        /// <summary>
        /// Since each providersource will have it's own cache.  This require the 
        /// FontCache filename.
        /// </summary>
        public string FontCacheFileName
        {
            // Returns only the file-name suffix with a leading backslash. Callers add the folder
            // in front.
            get { return FONT_CACHE_LOCATION_SUFFIX; }
        }

        public IFontNameProvider FontNameProvider
        {
            get { return _fontNameProvider.Value; }
        }

        private static bool IsDirectoryEmpty(string path)
        {
            return !Directory.EnumerateFileSystemEntries(path).Any();
        }

    }
}
