/*
 * Represents a directory by its path, with create, delete and existence operations; its contents
 * come back as IFileSource or IDirectorySource objects, or as file name strings.
 */
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.IO
{
	public interface IDirectorySource
	{
		string DirectoryPath { get; }

		bool CreateDirectory();
		void Delete(bool pRecursive = false);
		bool Exists();
		IEnumerable<IFileSource> EnumerateFileSources();
		IDirectorySource[] GetDirectorySources();
		System.DateTime GetLastAccessTime();
		string GetDirectoryName();
		string[] GetFiles(string pSearchPattern);
	}
}
