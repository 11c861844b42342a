/*
 * Handles a source that is not copied into the generated PostScript. GetBrewFiles opens a temp .ps
 * file through GetTempFile and writes only the job-options PostScript into it. It closes the file
 * and returns the temp file name, if one was recorded, followed by the source file name.
 * AppendPostScript writes nothing and reports success, so the source is only passed along by name.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Brewery
{
    public class BrewPDF : ABrewFile
    {
        #region private consts
        private const string CLASS_NAME = "BrewPDF.";
        #endregion

        //-----------------------------------------------------------------------
        
        #region Constructor
        public BrewPDF(int pIndex, int pPageCount, IFileSource pFileSource, JobOptions pJobOptions)
            : base(pIndex, pPageCount, pFileSource, pJobOptions)
        {
           // The source file is marked as not deletable.
           m_bSourceDeletable = false;
        }
        #endregion

        //-----------------------------------------------------------------------

        #region protected functions
        protected override bool AppendPostScript(StreamWriter TargetPsSW)
        {
            // Nothing is appended; returning true keeps any caller that checks this result on its
            // success path.
            return true;
        }
        #endregion

        //-----------------------------------------------------------------------

        #region public functions

        public override string[] GetBrewFiles()
        {
            StreamWriter TargetPsSW = null;
            try
            {
                TargetPsSW = GetTempFile(".ps");
                if (TargetPsSW == null)
                    throw new SaveAsResultException(PbSaveAsResultEnu.CreateTempTargetPsFailed);

                if (!AppendJobOptionsPostScript(TargetPsSW))
                    throw new SaveAsResultException(PbSaveAsResultEnu.AddingJobOptionsFailed);
            }
            catch(SaveAsResultException Ex)
            {
                throw Ex;
            }
            catch (Exception Ex)
            {
                // Any other exception is logged and reported as CreateTempTargetPsFailed, even if
                // it came while writing the job options.
                PsDoc.Log.Err(CLASS_NAME + "GetBrewFiles", null, Ex);
                throw new SaveAsResultException(PbSaveAsResultEnu.CreateTempTargetPsFailed);
            }
            finally
            {
                // The writer is closed on every path, so the temp file is complete before its name
                // is returned.
                if (TargetPsSW != null)
                    TargetPsSW.Close();
            }

            string[] rgFiles = null;
            // With no temp file name only the source is returned; otherwise the temp file is
            // listed first, ahead of the source.
            if (m_sTempFileName == null)
            {
                rgFiles = new string[1];
                rgFiles[0] = m_sFileName;
            }
            else
            {
                rgFiles = new string[2];
                rgFiles[0] = m_sTempFileName;
                rgFiles[1] = m_sFileName;
            }

            return rgFiles;
        }
        #endregion
    }
}
