using System;
using System.IO;
using System.Security.AccessControl;
using System.Text;

namespace Mirilix.Core.Utilities.IO
{
	/// <summary>
	/// File operations go through this interface instead of System.IO, so that each implementation
	/// decides how paths are reached.
	/// </summary>
	public interface IFileSource
	{
		string FilePath { get; }
		bool IsPDF { get; }

		string GetFullPath();
		/// <summary>
		/// Returns a separate source, so a caller can change the copy without affecting the
		/// original.
		/// </summary>
		IFileSource Clone();
		Stream CreateFile();
		void DeleteFile();
		/// <summary>
		/// Kept apart from DeleteFile for cases where a plain delete is not enough.
		/// </summary>
		void ForceDeleteFile();
		bool IsInInternetCache();
		bool FileExists();
		void MoveFile(IFileSource pMoveTo);
		Stream OpenFile(BBFileMode pFileMode);
		Stream OpenFile(BBFileMode pFileMode, BBFileAccess pFileAccess);
		Stream OpenFile(BBFileMode pFileMode, BBFileAccess pFileAccess, BBFileShare pFileShare);
		/// <summary>
		/// Same arguments as the three-argument OpenFile; only the buffering of the returned stream
		/// differs.
		/// </summary>
		Stream OpenFileBuffered(BBFileMode pFileMode, BBFileAccess pFileAccess, BBFileShare pFileShare);
		StreamReader OpenText();
		/// <summary>
		/// With the defaults the writer overwrites the file and shares it with no other handle.
		/// </summary>
		StreamWriter CreateStreamWriter(bool pAppend = false, BBFileShare pFileShare = BBFileShare.None);
		void WriteAllBytes(byte[] pBuffer);
		void WriteAllText(System.String pText, Encoding pEncoding);
		System.String GetFileExtension();
		void CopyFile(IFileSource pDestination, bool pOverwrite);
		BBFileAttributes GetAttributes();
		void SetAttributes(BBFileAttributes pFileAttributes);
		/// <summary>
		/// pSetValue chooses whether the given flags are switched on or off.
		/// </summary>
		void SetAttributes(BBFileAttributes pFileAttributes, bool pSetValue);
		IDirectorySource GetDirectorySource();
		System.String GetFileName();
		System.String GetDirectoryName();
		System.String GetFileNameWithoutExtension();
		bool IsPathRooted();
		System.DateTime GetCreationTime();
		System.DateTime GetCreationTimeUtc();
		System.DateTime GetLastAccessTime();
		System.DateTime GetLastAccessTimeUtc();
		System.DateTime GetLastWriteTime();
		System.DateTime GetLastWriteTimeUtc();
		long GetFileSize();
		void SetCreationTime(System.DateTime pDateTime);
		void SetCreationTimeUtc(System.DateTime pDateTime);
		void SetLastAccessTime(System.DateTime pDateTime);
		void SetLastAccessTimeUtc(System.DateTime pDateTime);
		void SetLastWriteTime(System.DateTime pDateTime);
		void SetLastWriteTimeUtc(System.DateTime pDateTime);
		bool IsOnMappedDrive();
		bool IsPathLocal();
		/// <summary>
		/// Returns a new source for the UNC form of the path, for use with mapped drives.
		/// </summary>
		IFileSource GetUNCPath();
		void ProcessStart(string pAgruments);
		BBFileAccessResult CheckFileAccess();

		bool StartWith(string pPath);
		/// <summary>
		/// Both CompareTo overloads are declared so the interface can serve generic and non-generic
		/// comparisons.
		/// </summary>
		int CompareTo(IFileSource pFileSource);
		int CompareTo(object obj);
		/// <summary>
		/// Provide a nicely formated sting reperesenting the path and other information
		/// For debug purpose.
		/// </summary>
		/// <returns>A object representing object's state.</returns>
		string ToString();

		/// <summary>
		/// For a given object, Check if the this FileSource represent the same path and user of a given object
		/// </summary>
		/// <param name="obj"></param>
		/// <returns>True if the object is of type IFileSource and the path and user are the same;false otherwise.</returns>
		bool Equals(object obj);
		/// <summary>
		/// Declared next to Equals so that equal sources also give equal hash codes.
		/// </summary>
		int GetHashCode();

		byte[] ReadAllBytes();
		string ReadAllText();
	}
}
