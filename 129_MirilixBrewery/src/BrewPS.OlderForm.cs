/*
 * Turns one PostScript source into a temp .ps file. GetBrewFiles creates the file, writes
 * job-option PostScript, then calls AppendPostScript to copy the source between start and end
 * marker comments, and returns only the temp path. Sources of type AcadPsFile are written with
 * their setup section dropped, after a short Helvetica preamble. Transparency PostScript and an
 * optional page-label pdfmark go before the body.
 */
using System;
using System.IO;
using Mirilix.Core.SharedUtilities.IO;

namespace Mirilix.Brewery
{
	/// <summary>
	/// Summary description for BrewPS.
	/// </summary>
	public class BrewPS : ABrewFile
	{
        private const string CLASS_NAME = "BrewPS.";

		private PbPsFileTypeEnu m_eSpecialType;
		private string m_sPageLabel;

		public BrewPS(int pIndex, int pPageCount, IFileSource pFileSource, JobOptions pJobOptions, PbPsFileTypeEnu pSpecialType, string pPageLabel) : base(pIndex, pPageCount, pFileSource, pJobOptions)
		{
			m_eSpecialType = pSpecialType;
			m_sPageLabel = pPageLabel;
		}

		public PbPsFileTypeEnu SpecialType
		{
			set { m_eSpecialType = value; }
			get { return m_eSpecialType; }
		}

		#region "implement ABrewFile"
		protected override bool AppendPostScript(StreamWriter TargetPsSW)
		{
			StreamReader sr = null;
			try
			{
				sr = new StreamReader(FileName, System.Text.Encoding.ASCII);
				if (sr == null)
				{
					return false;
				}

				//ASCII is being used to fix character encoding errors
				TargetPsSW.WriteLine("");
				TargetPsSW.WriteLine("%Start File: '{0}'", FileName);
				TargetPsSW.WriteLine("");
				string lsLine = null;

				if (SpecialType == PbPsFileTypeEnu.AcadPsFile)
				{
					TargetPsSW.WriteLine("/Helvetica findfont setfont");
					TargetPsSW.WriteLine("0 0 moveto");
					TargetPsSW.WriteLine("( ) show");
					TargetPsSW.WriteLine("");
					// Discards each line up to and including the first one containing %%EndSetup.
					// If there is none, the whole file is consumed and nothing of it is copied.
					while((lsLine = sr.ReadLine()) != null) 
					{
						if (lsLine.IndexOf("%%EndSetup") > -1)
						{
							break;
						}
					}
					lsLine = "";
					// Comment lines are then discarded. The first line not starting with % is kept
					// in lsLine and written after the transparency PostScript, so it is not lost.
					while((lsLine = sr.ReadLine()) != null) 
					{
						if (!lsLine.StartsWith("%"))
						{
							break;
						}
					}
				}
				if (m_oJobOptions != null)
				{
					m_oJobOptions.AppendTransparentcyPostScript(TargetPsSW);
				}

				// For files that are not AcadPsFile, lsLine is still null here.
				if (lsLine != null)
				{
					TargetPsSW.WriteLine(lsLine);
				}

				if (m_sPageLabel != null && m_sPageLabel.Length > 0)
				{
					TargetPsSW.WriteLine("[/Label " + PDFMark.Mark.ToPDFTextString(m_sPageLabel) + " /PAGELABEL pdfmark");
				}

				int liBufSize;
				// The buffer is the stream length capped at BUFFER_SIZE. For example, a 2,000-byte
				// file gets a 2,000-char buffer. A zero-length file gets a zero-size buffer, so
				// Read returns 0 and nothing is copied.
				long llFileSize = sr.BaseStream.Length;
				if (llFileSize >= Int32.MaxValue)
				{
					llFileSize = Int32.MaxValue;
				}

				if (llFileSize < BUFFER_SIZE)
				{
					liBufSize = (int)llFileSize;
				}
				else
				{
					liBufSize = BUFFER_SIZE;
				}
				char[] lBuf = new char[liBufSize];
				int liRead = 0;

				while((liRead = sr.Read(lBuf, 0, liBufSize)) > 0) 
				{
					TargetPsSW.Write(lBuf, 0, liRead);
				}
				sr.Close();
				TargetPsSW.WriteLine("");
				TargetPsSW.WriteLine("%EOF: '{0}'", FileName);
				return true;
			}
			catch (Exception exp)
			{
				// Failures are logged and returned as false, which GetBrewFiles turns into
				// AddingPsFileFailed.
				PsDoc.Log.Err(CLASS_NAME + "AppendPostScript", null, exp);
				if (sr != null)
				{
					sr.Close();
				}
			}
			return false;
		}

		public override string[] GetBrewFiles()
		{
			StreamWriter sw = null;
			try
			{
				sw = GetTempFile(".ps");
				if (sw == null)
				{
					throw new SaveAsResultException(PbSaveAsResultEnu.CreateTempTargetPsFailed);
				}
				if (!AppendJobOptionsPostScript(sw))
				{
					throw new SaveAsResultException(PbSaveAsResultEnu.AddingJobOptionsFailed);
				}
				if (!AppendPostScript(sw))
				{
					throw new SaveAsResultException(PbSaveAsResultEnu.AddingPsFileFailed);
				}
				string[] lRetStr = { m_sTempFileName };
				return lRetStr;
			}
			catch (SaveAsResultException exp)
			{
				PsDoc.Log.Err(CLASS_NAME + "GetBrewFiles", null, exp);
				throw;
			}
			catch (Exception exp)
			{
				PsDoc.Log.Err(CLASS_NAME + "GetBrewFiles", null, exp);
				throw new SaveAsResultException(PbSaveAsResultEnu.CreateTempTargetPsFailed);
			}
			finally
			{
				if (sw != null)
				{
					sw.Close();
				}
			}
		}
		#endregion
	}
}
