/*
 * Base for brew files that each carry an index, page count, file source and job options, and that
 * write PostScript into a writer supplied by the caller. Subclasses supply the body through
 * AppendPostScript and list their output files through GetBrewFiles. The base adds the job options
 * text, temporary ASCII files and source deletion. The static AppendFiles joins files into one
 * target through a single buffer allocated once in the static constructor.
 */
using System;
using System.Text;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Logger;

namespace Mirilix.Brewery
{
    public abstract class ABrewFile
    {
        protected const int BUFFER_SIZE = 1048576;// 0x100000
        protected const string CLASS_NAME = "ABrewFile.";
        protected int m_iIndex;
        protected int m_iPageCount;
        protected IFileSource _fileSource;
        protected string m_sFileName;
        protected JobOptions m_oJobOptions;
        /// <summary>
        /// Starts true, and DeleteSourceFiles removes the source only while this stays set.
        /// </summary>
        protected bool m_bSourceDeletable = true;
        protected string m_sTempFileName;
        /// <summary>
        /// One 1 MiB copy buffer shared by every AppendFiles call.
        /// </summary>
        private static byte[] m_oBuf;

        protected abstract bool AppendPostScript(StreamWriter TargetPsSW);

        public abstract string[] GetBrewFiles();

        static ABrewFile()
        {
            m_oBuf = new byte[1048576];
        }

        internal ABrewFile(int pIndex, int pPageCount, IFileSource pFileSource, JobOptions pJobOptions)
        {
            m_iIndex = pIndex;
            m_iPageCount = pPageCount;
            _fileSource = pFileSource;
            // FileName is null when no source is given.
            m_sFileName = pFileSource?.FilePath;
            m_oJobOptions = pJobOptions;
        }

        public int GetIndex()
        {
            return Index;
        }

        public int Index { get => m_iIndex; set => m_iIndex = value; }

        public int PageCount { get => m_iPageCount; set => m_iPageCount = value; }

        public string GetFileName()
        {
            return FileName;
        }

        public IFileSource FileSource { get => _fileSource; set => _fileSource = value; }

        public string FileName { get => m_sFileName; set => m_sFileName = value; }

        public JobOptions GetJobOptions()
        {
            return JobOptions;
        }

        public JobOptions JobOptions { get => m_oJobOptions; set => m_oJobOptions = value; }

        protected virtual bool AppendJobOptionsPostScript(StreamWriter TargetPsSW)
        {
            // Without job options nothing is written, and the step counts as success.
            if (m_oJobOptions != null)
                return m_oJobOptions.AppendPostScript(TargetPsSW);
            return true;
        }

        protected StreamWriter GetTempFile(string pExt)
        {
            // Each call replaces the stored temp name, so only the latest temp file is tracked.
            // The writer truncates any existing file, and the caller must close it.
            m_sTempFileName = Utilities.GetTempFile() + pExt;
            return new StreamWriter(m_sTempFileName, false, Encoding.ASCII);
        }

        public void DeleteSourceFiles()
        {
            try
            {
                // Failures are logged under the file name and not rethrown, so the caller carries
                // on.
                if (m_bSourceDeletable && _fileSource.FileExists())
                {
                    _fileSource.DeleteFile();
                }
            }
            catch (Exception ex)
            {
                PsDoc.Log.Err("ABrewFile.DeleteSourceFiles", m_sFileName, ex);
            }
        }

        public static void AppendFiles(string[] pSourceFiles, string pTargetFile, bool pAppend, bool pDeleteSource)
        {
            FileStream fileStream1 = null;
            FileStream fileStream2 = null;
            try
            {
                // When appending, any existing target is deleted first so that CreateNew can open
                // it. Without appending, no target is opened and the loop only deletes sources if
                // asked.
                if (pAppend)
                {
                    if (File.Exists(pTargetFile))
                        File.Delete(pTargetFile);
                    fileStream2 = new FileStream(pTargetFile, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1048576); // 0x00100000
                }
                foreach (string path in pSourceFiles)
                {
                    // Missing files and files ending in .pdf, in any case, are neither copied nor
                    // deleted.
                    if (File.Exists(path) && Path.GetExtension(path).ToLower() != ".pdf")
                    {
                        if (pAppend)
                        {
                            try
                            {
                                fileStream1 = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 1048576); // 0x00100000
                                int count;
                                // Copying stops at the first read shorter than the buffer. For
                                // example, a 2.5 MiB file reads 1 MiB, then 1 MiB, then 0.5 MiB,
                                // and the loop ends.
                                do
                                {
                                    count = fileStream1.Read(m_oBuf, 0, 1048576);
                                    fileStream2.Write(m_oBuf, 0, count);
                                }
                                while (count == 1048576);
                            }
                            finally
                            {
                                if (fileStream1 != null)
                                    fileStream1.Close();
                                fileStream1 = null;
                            }
                        }
                        // Deletion follows the copy, so a source whose copy threw stays in place.
                        if (pDeleteSource)
                            File.Delete(path);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown. The remaining sources are then skipped, and the
                // target may hold only part of the data.
                PsDoc.Log.Err("ABrewFile.AppendFiles", null, ex);
                throw;
            }
            finally
            {
                // The target is closed on success and on error alike.
                if (fileStream2 != null)
                    fileStream2.Close();
            }
        }
    }
}
