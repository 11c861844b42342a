/*
 * Converts a dwf file into one or more ps files by writing the input and output paths to a
 * temporary argument file, running an external print program whose path is read from a registry
 * setting, and collecting the numbered page files it leaves beside the output path. PreConvert
 * does the whole conversion and stores the resulting list in the ret field. DoConvert and
 * PostConvert only report on that stored list, so PreConvert must run first. A nonzero exit code
 * becomes a message in job.LastError, and each page file found is also added to the job's temp
 * file list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace Mirilix.Converters
{
	class DWFConverter : MarshalByRefObject, IConverter
	{
		public string ClassName { get { return "DwfConverter"; } }
		/// <summary>
		/// Holds the list produced by the last PreConvert call; it starts empty and is what
		/// PostConvert hands back.
		/// </summary>
		private List<String> ret = new List<String>();

		#region IConverter Members
		internal DWFConverter()
        {
        }

		public List<String> OutputTypes()
		{
			return new List<string>(new String[] { "ps" });
		}

		public List<String> InputTypes()
		{
			return new List<String>(new String[] { "dwf" });
		}

		public bool SupportsOutputType(String type)
		{
			return type == "ps";
		}

		public bool SupportsInputType(String type)
		{
			return type == "dwf";
		}

		public void Dispose()
		{
		}

		public bool PreConvert(string inputFileName, string outputFileName, IJob job, int subJobIndex)
		{
			ret = Convert(inputFileName, outputFileName, job, subJobIndex);
			// True only when at least one page file was found; a failing exit code leaves an empty
			// list, which gives false.
			return ret != null && ret.Count > 0;
		}

		public bool DoConvert()
		{
			// True even after a failed conversion, because Convert returns an empty list on
			// failure rather than null.
			return ret != null;
		}

		public List<String> PostConvert()
		{
			return ret;
		}

		public string Get(string variable)
		{
            return null;
		}

		public bool Set(string variable, string value)
		{
			return false;
		}

		public bool UpdatePluginSettings() 
		{
			return false;
		}

		public String Name
		{
			get { return "DWFConverter"; }
		}

		public List<String> Convert(String inputFileName, String outputFileName, IJob job, int subJobIndex)
		{
			List<String> ret=new List<string>();
			// GetTempFileName creates an empty file with a unique name; the finally block deletes
			// it.
			String argfile = System.IO.Path.GetTempFileName();
			try
			{
				using (System.IO.Stream outStream = System.IO.File.Create(argfile))
				{
					// The argument file holds the input path on its first line and the output path
					// on its second. Closing the writer flushes them before the print program
					// reads the file.
					System.IO.StreamWriter writer = new System.IO.StreamWriter(outStream);
					writer.WriteLine(inputFileName);
					writer.WriteLine(outputFileName);
					writer.Close();
					outStream.Close();
				}

				using (System.Diagnostics.Process runProcess = new System.Diagnostics.Process())
				{
				// Quoting keeps a temp path that contains spaces as a single argument.
				runProcess.StartInfo.Arguments = "\"" + argfile + "\"";

				Mirilix.Configuration.IConfiguration oConfig = Mirilix.Configuration.RegistryConfiguration.Open("Software\\Mirilix Software\\2017\\Pushbutton PDF\\AutoCAD\\DWF", Mirilix.Configuration.RegistryConfiguration.RegistryHive.LocalMachine);
				runProcess.StartInfo.FileName = oConfig.GetString("BBDWFPrint");
				Logger.SysLog.Debug("DWFConverter", "Convert", String.Format("Starting DWF print process ({0}) with command line arg: {1}", runProcess.StartInfo.FileName, argfile));

				if (runProcess.Start())
				{
					// Blocks with no time limit until the print program exits.
					runProcess.WaitForExit();

					job.SubJobs[subJobIndex].ExeName = System.IO.Path.GetFileName(runProcess.StartInfo.FileName);
					job.SubJobs[subJobIndex].SetJobOptions("Printer Driver", "DWF Drawing");
					// Each nonzero exit code sets job.LastError and returns the still-empty list,
					// so PreConvert reports failure. Only 0 goes on to look for output files.
					switch (runProcess.ExitCode)
					{
						case -1:
							job.LastError = "PrintDWF.exe returned error=Invalid arguments.";
							return ret;
						case 2:
							job.LastError = "PrintDWF.exe returned error code=File Not Found.";
							return ret;
						case 3:
							job.LastError = "PrintDWF.exe returned error code=Exception.";
							return ret;
						case 4:
							job.LastError = "PrintDWF.exe returned error code=Page Not Found.";
							return ret;
						case 5:
							job.LastError = "PrintDWF.exe returned error code=Printer Not Found.";
							return ret;
						case 0:
							// Success -- continue processing and determine what the file names were
							break;
						default:
							job.LastError = "PrintDWF.exe returned error code=" + "Unknown error code.";
							return ret;
					}

					// Example: an output of C:\out\doc.ps makes the loop check C:\out\doc_1_0.ps
					// and then C:\out\doc_1_3.ps. If either exists, page 2 is checked next. The
					// scan stops at the first page number with neither file, so a gap ends the
					// list.
					int nPage = 1;
					String tmpFilename = Path.GetDirectoryName(outputFileName) + "\\" + Path.GetFileNameWithoutExtension(outputFileName);
					String ext = Path.GetExtension(outputFileName);
					String fileOut;
					String fileOut2;
					bool fileFound;
					do
					{
						fileFound = false;
						fileOut = tmpFilename + "_" + nPage + "_0" + ext;
						fileOut2 = tmpFilename + "_" + nPage + "_3" + ext;
						if (File.Exists(fileOut))
						{
							ret.Add(fileOut);
							job.TempFileNames.Add(fileOut);
							nPage++;
							fileFound = true;
						}
						else if (File.Exists(fileOut2))
						{
							ret.Add(fileOut2);
							job.TempFileNames.Add(fileOut2);
							nPage++;
							fileFound = true;
						}
					}
					while (fileFound);
				}
				}
			}
			finally
			{
				// Removes the argument file whether the print program failed, threw or succeeded.
				if (File.Exists(argfile))
					File.Delete(argfile);
			}
			return ret;
		}

		public List<String> Convert(List<String> inputFileNames, String outputFileName, IJob job, int subJobIndex)
		{
			// Only single-file input is handled; the list overload always throws.
			throw new NotSupportedException();
		}
		#endregion
	}
}
