using System;
using Mirilix.Core.Utilities.IO;
using System.IO;

namespace Mirilix.Core.Utilities.PathResolvers
{
	public static class DefaultPathResolver
	{
		private static string _SourceRootDirectory;

		/// <summary>
		/// Gets the source root directory.
		/// </summary>
		/// <param name="pSuffix">The suffix.  If passing in a suffix remember to use back slashes on Windows</param>
		/// <returns>Returns the path to the source root directory with the passed in suffix path appended (if a path was passed in)</returns>
		public static string GetSourceRootDirectory(string pSuffix = null)
		{
			string sourceRootDirectory = null;
			try
			{
				//Check if we need to populate the _SourceRootDirectory
				if (string.IsNullOrEmpty(_SourceRootDirectory))
				{
					//Initialize the path to where this code file resides
					string path = System.Reflection.Assembly.GetExecutingAssembly().Location;

					//Keep walking up until we find the Source directory
					do
					{
						if (string.IsNullOrEmpty(path))
							return null;

						path = System.IO.Path.GetDirectoryName(path);
					}
					while (System.IO.Path.GetFileName(path) != "Source");

					_SourceRootDirectory = System.IO.Path.GetDirectoryName(path);
					if (string.IsNullOrEmpty(_SourceRootDirectory))
						return null;
				}

				if (string.IsNullOrEmpty(pSuffix))
				{
					//Nothing to append so just return the source path
					sourceRootDirectory = _SourceRootDirectory;
				}
				else
				{
					// A rooted pSuffix makes Path.Combine ignore the root directory and return
					// pSuffix.
					sourceRootDirectory = System.IO.Path.Combine(_SourceRootDirectory, pSuffix);
				}
			}
			catch (Exception)
			{
				//Eat the exception
			}

			return sourceRootDirectory;
		}
	}
}
