using System;
using System.Collections.Generic;
using System.Diagnostics;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Redline;
using DradeZa.Util;

namespace DradeZa.Dependencies {
	/// <summary>
	/// Check and handle pipes for preview/multi-thread data sync
	/// </summary>
	public class WinPreviewClientPipeChecker : IPreviewClientPipeChecker {
		/// <summary>
		/// Path of the file this instance is opening; preview instances are asked to release
		/// exactly this path and later reopen it.
		/// </summary>
		private readonly string _fileName;
		private readonly HashSet<PipeClient> _successPipes;
		private readonly List<PreviewFileData> _previewData;
		private readonly Dictionary<string, string> _data;
		/// <summary>
		/// Create an instance of the <see cref="WinPreviewClientPipeChecker"/> class
		/// </summary>
		/// <param name="pFileSource">The FileSource to check pipes for</param>
		public WinPreviewClientPipeChecker(IFileSource pFileSource) {
			_fileName = pFileSource.FilePath;
			_successPipes = new HashSet<PipeClient>();
			_previewData = PreviewShareFile.CheckPreview(pFileSource.FilePath);
			_data = new Dictionary<string, string>();
		}
		/// <summary>
		/// Check preview pipes
		/// </summary>
		/// <returns>True is a pipe is available, meaning the document has
		/// already been opened by an instance of this process</returns>
		public bool CheckPipes() {
			try {
				// Backslashes are doubled before the path is sent, so a path like C:\a\b goes out
				// as C:\\a\\b.
				_data["File"] = _fileName.Replace("\\", "\\\\");
				foreach (PreviewFileData pp in _previewData) {
					// One client per preview instance found for this file, named after this
					// process id and the preview's ID.
					PipeClient pc = new PipeClient(Process.GetCurrentProcess().Id.ToString(), pp.ID, "RevuPreviewIPC.", null);
					try {
						pc.ExceptionEvent += ReportException;
						Dictionary<string, string> d = pc.SendWaitForResponse("CloseFile", "CloseFileResponse", _data);
						// Only pipes that released the file are kept, so FinializePipes asks only
						// those to reopen it; all others are closed at once.
						if (d["Return"] == "Success")
							_successPipes.Add(pc);
						else
							pc.Close();
					} catch {
						pc.Close();
						throw;
					}
				}
				// Any exception, including a reply without a "Return" key, is reported and makes
				// the check return false.
				return _successPipes.Count > 0;
			} catch (Exception e) {
				PDFUtil.Report.Err(e);
			}
			return false;
		}
		/// <summary>
		/// Cleans up currently open pipe connections
		/// </summary>
		public void FinializePipes() {
			try {
				// Each kept pipe is told to reopen the same path it released, then closed; a
				// failure on one pipe is reported and the rest are still handled.
				foreach (PipeClient pc in _successPipes) {
					try {
						pc.Send("OpenFile", _data);
					} catch (Exception e) {
						PDFUtil.Report.Err(e);
					} finally {
						pc.Close();
					}
				}
			} catch (Exception e) {
				PDFUtil.Report.Err(e);
			}
		}
		private void ReportException(object sender, Exception e) {
			PDFUtil.Report.Err(e);
		}
	}
}
