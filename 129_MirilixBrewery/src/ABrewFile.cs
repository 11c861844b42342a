using System;
using System.IO;
using Mirilix.Core.SharedUtilities.IO;

namespace Mirilix.Brewery
{
	/// <summary>
	/// Summary description for ABrewFile.
	/// </summary>
	public abstract class ABrewFile
	{
		#region "Members"
		/// <summary>
		/// One megabyte, used as the stream buffer size for reads and writes and as the upper bound
		/// on the char buffer in BrewPS.
		/// </summary>
		protected const int BUFFER_SIZE = 1024 * 1024;
		protected int m_iIndex;
		protected int m_iPageCount;
		protected IFileSource _fileSource;
		protected string m_sFileName;
		protected JobOptions m_oJobOptions;
		protected bool m_bSourceDeletable = true;
		protected string m_sTempFileName = null;

        protected const string CLASS_NAME = "ABrewFile.";
		protected abstract bool AppendPostScript(StreamWriter TargetPsSW);

		/// <summary>
		/// Shared by every call to AppendFiles, so two concurrent calls would overwrite each
		/// other's data in this buffer.
		/// </summary>
		static byte[] m_oBuf = new byte[BUFFER_SIZE];

		#endregion

		#region "Interface Methods"

		public abstract string[] GetBrewFiles();

		#endregion

		#region "Constructors"
		/// <summary>
		/// FileName is taken from the source's FilePath and stays null when no source is given.
		/// </summary>
		internal ABrewFile(int pIndex, int pPageCount, IFileSource pFileSource, JobOptions pJobOptions)
		{
			m_iIndex  = pIndex;
			m_iPageCount = pPageCount;
			_fileSource = pFileSource;
			m_sFileName = (pFileSource != null) ? pFileSource.FilePath : null;
			m_oJobOptions = pJobOptions;
		}

		#endregion

		#region "Public Accessor Methods"
		/// <summary>
		/// Get index [read only]
		/// </summary>
		public int GetIndex()
		{
			return Index;
		}
		/// <summary>
		/// Get/set Index
		/// </summary>
		public int Index
		{
			get { return m_iIndex; }
			set { m_iIndex = value; }
		}

		/// <summary>
		/// Get/Set Page Count - not valid for all sources
		/// </summary>
		public int PageCount
		{
			get { return m_iPageCount; }
			set { m_iPageCount = value; }
		}

		/// <summary>
		/// Get file name [read only]
		/// </summary>
		public string GetFileName()
		{
			return FileName;
		}

		public IFileSource FileSource
		{
			get { return _fileSource; }
			set { _fileSource = value; }
		}
		/// <summary>
		/// Get/Set file name
		/// </summary>
		public string FileName
		{
			get { return m_sFileName; }
			set { m_sFileName = value; }
		}
		/// <summary>
		/// Get Job Options [read only]
		/// </summary>
		public JobOptions GetJobOptions()
		{
			return JobOptions;
		}
		/// <summary>
		/// Get/Set Job Options
		/// </summary>
		public JobOptions JobOptions
		{
			get { return m_oJobOptions; }
			set { m_oJobOptions = value; }
		}
		#endregion

		#region "Protected Utility Methods"
		protected virtual bool AppendJobOptionsPostScript(StreamWriter TargetPsSW)
		{
			if (m_oJobOptions != null)
				return m_oJobOptions.AppendPostScript(TargetPsSW);
			else
				return true;
		}

		/// <summary>
		/// Records the path in m_sTempFileName so GetBrewFiles can return it; the file is written
		/// in ASCII and replaces any existing file.
		/// </summary>
		protected StreamWriter GetTempFile(string pExt)
		{
			m_sTempFileName = Mirilix.Brewery.Utilities.GetTempFile() + pExt;
			return new StreamWriter(m_sTempFileName, false, System.Text.Encoding.ASCII);
		}
		#endregion

		#region "Public Utility Methods"
		/// <summary>
		/// Errors, including a null _fileSource, are logged and not thrown, so cleanup cannot stop
		/// the caller.
		/// </summary>
		public void DeleteSourceFiles()
		{
			try
			{
				if (m_bSourceDeletable && _fileSource.FileExists())
				{
					_fileSource.DeleteFile();
				}
			}
			catch(Exception pExp)
			{
				PsDoc.Log.Err(CLASS_NAME + "DeleteSourceFiles", m_sFileName, pExp);
			}
		}
		#endregion

		#region "Public, Static Utility Methods"
		/// <summary>
		/// Append source files to a target
		/// </summary>
		/// <param name="pSourceFiles"></param>
		/// <param name="pTargetFile"></param>
		/// <param name="pAppend"></param>
		/// <param name="pDeleteSource"></param>
		public static void AppendFiles(string[] pSourceFiles, string pTargetFile, bool pAppend, bool pDeleteSource)
		{
			FileStream lTargetFs = null, lSourceFs = null;
			try
			{
				// With pAppend false, no target is opened and the loop only deletes the sources
				// when pDeleteSource is set.
				if (pAppend)
				{
					if (File.Exists(pTargetFile))
					{
						File.Delete(pTargetFile);
					}
					// we want sequential read and write and no pagging, we are submitting to printer
					lTargetFs = new FileStream(pTargetFile, FileMode.CreateNew, FileAccess.Write, FileShare.None, ABrewFile.BUFFER_SIZE);
				}

				foreach (string filename in pSourceFiles)
				{
					// PDF sources and paths that do not exist are skipped entirely, so they are
					// never copied or deleted here.
					if (File.Exists(filename) && Path.GetExtension(filename).ToLower() != ".pdf")
					{
						if (pAppend)
						{
							try
							{
								lSourceFs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read, ABrewFile.BUFFER_SIZE);
								int lRetVal = 0;
								do
								{
									// Copying stops at the first read shorter than the buffer, so
									// a short read in the middle of a file would end that file's
									// copy early.
									lRetVal = lSourceFs.Read(m_oBuf, 0, ABrewFile.BUFFER_SIZE);
									lTargetFs.Write(m_oBuf, 0, lRetVal);
								}
								while(lRetVal == ABrewFile.BUFFER_SIZE);
							}
							finally
							{
								if (lSourceFs != null)
									lSourceFs.Close();
								lSourceFs = null;
							}
						}
						if (pDeleteSource)
						{
							File.Delete(filename);
						}
					}
				}
			}
			catch (Exception pExp)
			{
				// Any failure is logged and then rethrown to the caller.
				PsDoc.Log.Err(CLASS_NAME + "AppendFiles", null, pExp);
				throw;
			}
			finally
			{
				if (lTargetFs != null)
					lTargetFs.Close();
			}

		}
		#endregion
	}
}
