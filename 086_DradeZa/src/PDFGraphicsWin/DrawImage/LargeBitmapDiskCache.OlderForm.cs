/*
 * Keeps image stripe files in a LargeImageCache folder under local app data and hands out file
 * sources for them. The singleton's constructor creates the folder and starts a background sweep
 * that deletes .tdl files whose name prefix is not a running process ID. Paths are built as
 * pid-image-stripe plus a suffix, so the sweep can read the owner back from the name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.Text;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	public class LargeBitmapDiskCache : ILargeBitmapDiskCache
	{
		private static int DRAW_IMAGE_LARGE_INDEX = 0;
		/// <summary>
		/// Set only by the constructor; GetFileSource builds every path on it.
		/// </summary>
		private static string CACHED_FILE_FOLDER;

		private const string CACHED_FILE_SUFIX = ".tdl";
		private const string CACHED_FILE_SUFIX2 = ".tdl2";

		static LargeBitmapDiskCache _instance;
		public static LargeBitmapDiskCache Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new LargeBitmapDiskCache();
				}
				return _instance;
			}
		}

		private LargeBitmapDiskCache()
		{
			var dir = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.LocalAppData), "LargeImageCache");
			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
			CACHED_FILE_FOLDER = dir;
			// Runs on the thread pool; the constructor returns without waiting for it.
			Task.Run(() => CleanStaleCacheFiles());
		}

		public void CleanStaleCacheFiles()
		{
			try
			{
				var files = BBDirectory.GetFilesSafe(CACHED_FILE_FOLDER, "*" + CACHED_FILE_SUFIX);

				if (files.Length > 0)
				{
					var processes = new HashSet<int>();
					foreach (var process in Process.GetProcesses())
					{
						processes.Add(process.Id);
					}

					foreach (var f in files)
					{
						try
						{
							// Unparseable names give -1, which is not in the process set, so those
							// files are deleted too.
							var pid = GetPIDFromFilename(f);
							if (!processes.Contains(pid))
							{
								File.Delete(f);
							}
						}
						catch { }

					}
				}
			}
			catch { }
		}

		private int GetPIDFromFilename(string pFilePath)
		{
			if (string.IsNullOrEmpty(pFilePath))
			{
				return -1;
			}

			string filename = Path.GetFileName(pFilePath);

			// For "1234-7-0.tdl" this is 4, and the prefix "1234" parses as the PID.
			int pidEndIndex = filename.IndexOf('-');

			int pid;

			if (pidEndIndex > 0 &&
				int.TryParse(filename.Substring(0, pidEndIndex), out pid))
			{
				return pid;
			}
			else
			{
				return -1;
			}
		}

		private int GetProcessID()
		{
			try
			{
				return Process.GetCurrentProcess().Id;
			}
			catch (Exception)
			{ }

			// A failed lookup names files with prefix 0.
			return 0;
		}

		public int IncrementCount()
		{
			return Interlocked.Increment(ref DRAW_IMAGE_LARGE_INDEX);
		}

		public IFileSource GetFileSource(int pImageIndex, int pStripeIndex, bool pIsIndexed)
		{
			// For PID 1234, image 7, stripe 2, not indexed, the path ends in \1234-7-2.tdl.
			int pid = GetProcessID();
			StringBuilder sb = new StringBuilder();
			sb.Append(CACHED_FILE_FOLDER);
			sb.Append('\\');
			sb.Append(pid);
			sb.Append('-');
			sb.Append(pImageIndex);
			sb.Append('-');
			sb.Append(pStripeIndex);
			if (pIsIndexed)
			{
				sb.Append(CACHED_FILE_SUFIX2);
			}
			else
			{
				sb.Append(CACHED_FILE_SUFIX);
			}

			return UtilitiesFactory.Worker.CreateFileSourceFactory().Create(sb.ToString(), false);
		}
	}
}
