/*
 * Copies a PostScript source file into a temp PostScript target. GetBrewFiles opens the temp .ps
 * file through GetTempFile, writes the job options, then calls AppendPostScript, and returns only
 * the temp file name. Any failure becomes a SaveAsResultException. AppendPostScript wraps the
 * source between start and EOF marker comments. It then writes transparency settings, an optional
 * page-label pdfmark and the source text copied in chunks. For the AcadPsFile type it first writes
 * a small text prologue and skips the source's header.
 */
using System;
using System.Text;
using System.IO;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Brewery
{
    public class BrewPS : ABrewFile
    {
        #region private consts
        private const string CLASS_NAME = "BrewPS.";
        #endregion

        #region private members
        /// <summary>
        /// Decides whether the header-skipping branch in AppendPostScript runs.
        /// </summary>
        private PbPsFileTypeEnu m_eSpecialType;
        /// <summary>
        /// Null or empty means no page-label pdfmark is written.
        /// </summary>
        private string m_sPageLabel = null;
        #endregion
        
        #region Constructor
        public BrewPS(   
                        int pIndex, 
                        int pPageCount, 
                        IFileSource pFileSource, 
                        JobOptions pJobOptions,
                        PbPsFileTypeEnu pSpecialType,
                        string pPageLabel) : base(pIndex, pPageCount, pFileSource, pJobOptions)
        {
           m_eSpecialType = pSpecialType;
           m_sPageLabel = pPageLabel;
        }
        #endregion

        #region Properties

        public PbPsFileTypeEnu SpecialType
        {
            get
            {
                return m_eSpecialType;
            }
            set
            {
                m_eSpecialType = value;
            }
        }
        #endregion

        #region protected functions

        protected override bool AppendPostScript(StreamWriter TargetPsSW)
        {
            StreamReader FilenameSR = null;
            try
            {
                FilenameSR = new StreamReader(
                                                                FileName,
                                                                Encoding.ASCII
                                                          );
                if (FilenameSR == null)
                    return false;

                TargetPsSW.WriteLine("");
                TargetPsSW.WriteLine("%Start File: '{0}'", FileName);
                TargetPsSW.WriteLine("");
                // Stays null unless the AcadPsFile branch runs, so nothing extra is written before
                // the copied text in the other case.
                string LastLine = null;
                
                // For AcadPsFile the first non-comment line after the setup section has already
                // been consumed by the reader, so LastLine holds it and it is written separately
                // before the bulk copy.
                if (SpecialType == PbPsFileTypeEnu.AcadPsFile)
                {
                    // Shows a single space in Helvetica at the origin before any source content.
                    TargetPsSW.WriteLine("/Helvetica findfont setfont");
                    TargetPsSW.WriteLine("0 0 moveto");
                    TargetPsSW.WriteLine("( ) show");
                    TargetPsSW.WriteLine("");

                    // Discards every line up to and including the first containing %%EndSetup. If
                    // no such line exists the reader reaches the end, LastLine ends up null and no
                    // source text is copied at all.
                    while ((LastLine = FilenameSR.ReadLine()) != null)
                    {
                        if (LastLine.IndexOf("%%EndSetup") > -1)
                            break;
                    }

                    LastLine = "";
                    // Skips the comment lines that follow the setup section and stops at the first
                    // line not starting with '%'.
                    while ((LastLine = FilenameSR.ReadLine()) != null)
                    {
                        if (!LastLine.StartsWith("%"))
                            break;
                    }
                }

                //
                //  SetTransparentcies
                //
                if(m_oJobOptions != null)
                    m_oJobOptions.AppendTransparentcyPostScript(TargetPsSW);

                //
                // Write Last ReadLine to File
                //
                if(LastLine != null)
                    TargetPsSW.WriteLine(LastLine);
                //
                // Append Page-label
                //
                if (m_sPageLabel != null && m_sPageLabel.Length > 0)
                {
                    // The label is converted with ToPDFTextString and emitted as a PAGELABEL
                    // pdfmark.
                    TargetPsSW.WriteLine("[/Label " + DradeZa.Util.PDFUtil.ToPDFTextString(m_sPageLabel) + " /PAGELABEL pdfmark");
                }

                //
                // Loop through the file adding it to the new PostScript file
                //
                int iBufferSize;
                // Sizing uses the whole stream's byte length, which equals its char count under
                // ASCII. A 5000-byte file gets a 5000-char buffer, and files of 1 MiB or more use
                // BUFFER_SIZE. An empty file gets a zero-length buffer, and the first Read returns
                // 0.
                long lStreamLength = FilenameSR.BaseStream.Length;
                if (lStreamLength >= int.MaxValue)
                    iBufferSize = BUFFER_SIZE;
                else if (lStreamLength < (1024 * 1024))
                    iBufferSize  = (int)lStreamLength;
                else
                    iBufferSize = BUFFER_SIZE;

                char[] Buffer = new char[iBufferSize];
                int CharsRead = 0;
                do
                {
                    // The loop ends when Read returns 0; writing that final zero-length chunk adds
                    // nothing.
                    CharsRead = FilenameSR.Read(Buffer, 0, iBufferSize);
                    TargetPsSW.Write(Buffer, 0, CharsRead);
                } while(CharsRead > 0);

                // The reader is closed before the trailer is written, since it is no longer
                // needed.
                FilenameSR.Close();

                //
                // Add spaces and reset to the target-file
                //
                TargetPsSW.WriteLine("");
                TargetPsSW.WriteLine("%EOF: '{0}'", FileName);

                return true;
            }
            catch(Exception Ex)
            {
                // On any exception the error is logged, the reader is closed and false is
                // returned. The target writer is left open for GetBrewFiles' finally block, which
                // maps the false result to AddingPsFileFailed.
                PsDoc.Log.Err(CLASS_NAME + "AppendPostScript",null,Ex);
                if (FilenameSR != null)
                    FilenameSR.Close();
            }

            return false;
        }
        #endregion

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

                // The order matters: job options are written ahead of the source content in the
                // same temp file.
                if (!AppendPostScript(TargetPsSW))
                    throw new SaveAsResultException(PbSaveAsResultEnu.AddingPsFileFailed);

                string[] rgFiles = new string[1];
                rgFiles[0] = m_sTempFileName;

                return rgFiles;
            }
            catch (SaveAsResultException)
            {
                // Errors already classified pass through unchanged. Other exceptions are logged
                // and reported as CreateTempTargetPsFailed.
                throw;
            }
            catch (Exception Ex)
            {
                PsDoc.Log.Err(CLASS_NAME + "GetBrewFiles", null, Ex);
                throw new SaveAsResultException(PbSaveAsResultEnu.CreateTempTargetPsFailed);
            }
            finally
            {
                // Closing here flushes the temp file on both the success and failure paths.
                if (TargetPsSW != null)
                    TargetPsSW.Close();
            }
        }
        #endregion
    }
}
