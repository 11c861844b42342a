using System;
using System.IO;
using System.Text;
namespace Mirilix.Core.Utilities.IO;

/// <summary>
/// Streams, readers and writers returned by the Open and Create members belong to the caller, who
/// must dispose them to release the file.
/// </summary>
public interface IFileSource
{
    string FilePath { get; }

    bool IsPDF { get; }

    string GetFullPath();

    IFileSource Clone();

    Stream CreateFile();

    void DeleteFile();
    void ForceDeleteFile();
    bool FileExists();

    void MoveFile(IFileSource pMoveTo);

    Stream OpenFile(BBFileMode pFileMode);

    Stream OpenFile(BBFileMode pFileMode, BBFileAccess pFileAccess);

    Stream OpenFile(BBFileMode pFileMode, BBFileAccess pFileAccess, BBFileShare pFileShare);

    Stream OpenFileBuffered(BBFileMode pFileMode, BBFileAccess pFileAccess, BBFileShare pFileShare);

    StreamReader OpenText();

    /// <summary>
    /// pFileShare defaults to None, so no other handle can open the file while this writer is open.
    /// </summary>
    StreamWriter CreateStreamWriter(bool pAppend = false, BBFileShare pFileShare = BBFileShare.None);

    void WriteAllBytes(byte[] pBuffer);

    void WriteAllText(string pText, Encoding pEncoding);

    bool IsInInternetCache();

    string GetFileExtension();

    void CopyFile(IFileSource pDestination, bool pOverwrite);

    BBFileAttributes GetAttributes();

    void SetAttributes(BBFileAttributes pFileAttributes);

    void SetAttributes(BBFileAttributes pFileAttributes, bool pSetValue);

    IDirectorySource GetDirectorySource();

    string GetFileName();

    string GetDirectoryName();

    string GetFileNameWithoutExtension();

    bool IsPathRooted();

    DateTime GetCreationTime();

    DateTime GetCreationTimeUtc();

    DateTime GetLastAccessTime();

    DateTime GetLastAccessTimeUtc();

    DateTime GetLastWriteTime();

    DateTime GetLastWriteTimeUtc();

    long GetFileSize();

    void SetCreationTime(DateTime pDateTime);

    void SetCreationTimeUtc(DateTime pDateTime);

    void SetLastAccessTime(DateTime pDateTime);

    void SetLastAccessTimeUtc(DateTime pDateTime);

    void SetLastWriteTime(DateTime pDateTime);

    void SetLastWriteTimeUtc(DateTime pDateTime);

    bool IsOnMappedDrive();

    bool IsPathLocal();

    IFileSource GetUNCPath();

    void ProcessStart(string pAgruments);

    BBFileAccessResult CheckFileAccess();

    byte[] ReadAllBytes();

    string ReadAllText();

    /// <summary>
    /// CompareTo, Equals and GetHashCode are restated here; Equals and GetHashCode must agree for
    /// instances used as dictionary or set keys.
    /// </summary>
    int CompareTo(IFileSource pFileSource);

    int CompareTo(object obj);

    string ToString();

    bool Equals(object obj);

    int GetHashCode();

    bool StartWith(string pPath);
}
