/*
 * Stores large image stripes as files in a LargeImageCache folder under the user profile, each
 * named by process id, image index and stripe index. One lazily created instance creates the
 * folder and starts a background sweep. That sweep deletes .tdl files whose process is no longer
 * running, so several processes can share the folder. IncrementCount hands out image indexes
 * atomically, and GetFileSource builds the path for one stripe.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.IO;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using System.Threading;
using System.Diagnostics;
using System.Threading.Tasks;

#pragma warning disable CA1416

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	/// <summary>
	/// A process-safe disk cache for large images.
	/// </summary>
	public class LargeBitmapDiskCache : ILargeBitmapDiskCache
	{
		/// <summary>
		/// Shared image counter, changed only through Interlocked so that concurrent callers get
		/// distinct indexes.
		/// </summary>
		private static int DRAW_IMAGE_LARGE_INDEX;
		private static string CACHED_FILE_FOLDER;
		private const string CACHED_FILE_SUFIX = ".tdl";
		private const string CACHED_FILE_SUFIX2 = ".tdl2";

		private static LargeBitmapDiskCache _instance;

		public static LargeBitmapDiskCache Instance
		{
			get { return _instance ?? (_instance = new LargeBitmapDiskCache()); }
		}

		private LargeBitmapDiskCache()
		{
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "LargeImageCache"); // the user profile (BBFolders has no such member)
			if (!Directory.Exists(folder))
				Directory.CreateDirectory(folder);

			CACHED_FILE_FOLDER = folder;

			Task.Run(CleanStaleCacheFiles);
		}

		public void CleanStaleCacheFiles()
		{
			try
			{
				var cachedFiles = BBDirectory.GetFilesSafe(CACHED_FILE_FOLDER, "*" + CACHED_FILE_SUFIX);
				if (cachedFiles.Length > 0)
				{
					var pidsInSystem = new HashSet<int>();
					foreach (var p in System.Diagnostics.Process.GetProcesses())
						pidsInSystem.Add(p.Id);

					foreach (var file in cachedFiles)
					{
						// Each file has its own try, so one locked or vanished file does not stop
						// the sweep.
						try
						{
							// A name that yields no id gives -1, which matches no running process,
							// so such files are deleted too.
							var pid = GetPIDFromFilename(file);
							if (!pidsInSystem.Contains(pid))
							{
								File.Delete(file);
							}
						}
						catch
						{
						}
					}
				}
			}
			catch
			{
			}
		}

		private int GetPIDFromFilename(string pFilePath)
		{
			if (string.IsNullOrEmpty(pFilePath))
				return -1;

			var fileName = Path.GetFileName(pFilePath);
			var idx = fileName.IndexOf('-');
			// For example 4120-7-3.tdl gives 4120; a name with no dash after its first character
			// gives -1.
			if (idx > 0 && int.TryParse(fileName.Substring(0, idx), out int pid))
				return pid;
			else
				return -1;
		}

		private int GetProcessID()
		{
			try
			{
				return System.Diagnostics.Process.GetCurrentProcess().Id;
			}
			catch (Exception)
			{
				// Falls back to 0 so that a path can still be built.
				return 0;
			}
		}

		public int IncrementCount()
		{
			return Interlocked.Increment(ref DRAW_IMAGE_LARGE_INDEX);
		}

		/// <summary>
		/// Gets the string path for a large (wide or tall) image drawn by DrawImageTinyWin
		/// </summary>
		public IFileSource GetFileSource(int pImageIndex, int pStripeIndex, bool pIsIndexed)
		{
			var pid = GetProcessID();
			var path = new StringBuilder();
			path.Append(CACHED_FILE_FOLDER);
			path.Append('\\');
			path.Append(pid);
			path.Append('-');
			path.Append(pImageIndex);
			path.Append('-');
			path.Append(pStripeIndex);
			// Indexed stripes get the .tdl2 suffix; for example pid 4120, image 7 and stripe 3
			// give 4120-7-3.tdl2, otherwise 4120-7-3.tdl.
			if (pIsIndexed)
				path.Append(CACHED_FILE_SUFIX2);
			else
				path.Append(CACHED_FILE_SUFIX);

			return UtilitiesFactory.Worker.CreateFileSourceFactory().Create(path.ToString(), false);
		}
	}
}
