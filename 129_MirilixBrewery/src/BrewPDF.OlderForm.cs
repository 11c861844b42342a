/*
 * Builds the file list for a PDF source. GetBrewFiles writes job-option PostScript into a new temp
 * .ps file, closes it, and returns the temp path followed by the PDF path. AppendPostScript writes
 * nothing, so the PDF content never enters the temp file.
 */
using System;
using System.IO;
using Mirilix.Core.SharedUtilities.IO;

namespace Mirilix.Brewery
{
	/// <summary>
	/// Summary description for BrewPDF.
	/// </summary>
	public class BrewPDF : ABrewFile
	{
        private const string CLASS_NAME = "BrewPDF.";

		public BrewPDF(int pIndex, int pPageCount, IFileSource pFileSource, JobOptions pJobOptions) : base(pIndex, pPageCount, pFileSource, pJobOptions)
		{
			// Keeps DeleteSourceFiles from removing the PDF, because the PDF path is returned in
			// the brew list.
			m_bSourceDeletable = false;
		}

		#region "implement ABrewFile"

		protected override bool AppendPostScript(StreamWriter TargetPsSW)
		{
			return true;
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
			}
			catch (SaveAsResultException exp)
			{
				throw exp;
			}
			catch (Exception exp)
			{
				// Any other failure is logged and reported as a failed temp target.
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
			// there is a temp target ps, with post script applied-- we determend about target based on converter
			string[] retStrFiles = null;
			// The temp .ps holding job options comes first and the source PDF second.
			if (m_sTempFileName == null)
			{
				retStrFiles = new string[1];
				retStrFiles[0] = m_sFileName;
			}
			else
			{
				retStrFiles = new string[2];
				retStrFiles[0] = m_sTempFileName;
				retStrFiles[1] = m_sFileName;
			}
			return retStrFiles;
		}
		#endregion
	}
}
