using System.IO;
using System;
using System.Text;
namespace Mirilix.Brewery
{
	/// <summary>
	/// This class holds information about a PostScript file
	/// </summary>
	public class PsFile          
	{
		int m_Index;
		public int Index { get { return m_Index; } set { m_Index = value; } }
		string m_FileName;
		public string FileName { get { return m_FileName; } set { m_FileName = value; } }
		JobOptions m_JobOptions;
		public JobOptions JobOptions { get { return m_JobOptions; } set { m_JobOptions = value; } }
		pbPsFileTypeEnu m_SpecialType;
		public pbPsFileTypeEnu SpecialType { get { return m_SpecialType; } set { m_SpecialType = value; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="PsFile"/> class.
		/// </summary>
		/// <param name="pFileName">Name of the file.</param>
		/// <param name="pIndex">The index.</param>
		/// <param name="pJobOptions">The job options.</param>
		/// <param name="pSpecialType">Type of the special.</param>
		public PsFile(string pFileName, int pIndex, JobOptions pJobOptions, pbPsFileTypeEnu pSpecialType)
		{
			m_Index = pIndex;
			m_FileName = pFileName;
			m_SpecialType = pSpecialType;
			m_JobOptions = pJobOptions;
		}

		/// <summary>
		/// Appends the job options.
		/// </summary>
		/// <param name="TargetPsSW">The target PS sw.</param>
		/// <returns></returns>
		public bool AppendJobOptionsPostScript(StreamWriter TargetPsSW)
		{
			if (m_JobOptions != null) return m_JobOptions.AppendPostScript(TargetPsSW);
			return true;
		}

		/// <summary>
		/// Appends the post script.
		/// </summary>
		/// <param name="TargetPsSW">The target PS sw.</param>
		/// <returns></returns>
		public bool AppendPostScript(StreamWriter TargetPsSW)
		{
			string line = null;
			StreamReader srSource = null;
			try
			{
				srSource = new StreamReader(FileName, Encoding.ASCII);
				if (srSource == null)
				{
					return false;
				}
				TargetPsSW.WriteLine("%%BBCOMMENT: dradeza post script target:  Beginning PS source file use order == index");
				TargetPsSW.WriteLine("%%FileName: {0}", FileName);
				TargetPsSW.WriteLine("%%BBCOMMENT: dradeza post script target:  Beginning PS source file");
				if (SpecialType == pbPsFileTypeEnu.AcadPsFile)
				{
					TargetPsSW.WriteLine("%%Note: removing leading and trailing /showpage comment from special type file");
					TargetPsSW.WriteLine("%%Note: removing leading setpagedevice(from statement from special type file");
					TargetPsSW.WriteLine("%%Note: autocad leaves the landscape property off, thus we send the prolog on to generate the bits");
					TargetPsSW.WriteLine("%%Note: send a data eof marker when we are leaving the section");
					while ((line = srSource.ReadLine()) != null)
					{
						if (line.IndexOf("showpage") > -1) break;
					}
					line = "showpage";
					while ((line = srSource.ReadLine()) != null)
					{
						if (!line.StartsWith(@"showpage")) break;
					}
				}
				if (m_JobOptions != null)
				{
					m_JobOptions.AppendTransparentcyPostScript(TargetPsSW);
				}
				if (line != null)
				{
					TargetPsSW.WriteLine(line);
				}

				// going to  copy the entire file
				char[] bytes = new char[4194304];
				int count = 0;
				do
				{
					count = srSource.Read(bytes, 0, 4194304);
					TargetPsSW.Write(bytes, 0, count);
				}
				while (count > 0);
				srSource.Close();

				TargetPsSW.WriteLine("%%BBCOMMENT: dradeza post script target:  Ending PS source file");
				TargetPsSW.WriteLine("%%FileName: {0}", FileName);
				return true;
			}
			catch (Exception ex)
			{
				// catch any exception
				// may be locked, whatever
				PsDoc.Log.Err("", null, ex);
				if (srSource != null)
					srSource.Close();
			}

			return false;
		}
	}
}
