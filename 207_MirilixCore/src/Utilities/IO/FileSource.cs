// FileSourceFactory, DirectorySource.EnumerateFileSources and this class's Clone/GetUNCPath create
// it; one file path over System.IO on the local file system (or a mapped/UNC share reached through
// it).
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Mirilix.Core.Utilities.IO;

public class FileSource : IFileSource, IComparable<IFileSource>, IComparable
{
    public FileSource(string pFilePath)
    {
        FilePath = pFilePath;
    }

    public string FilePath { get; }

    public bool IsPDF => string.Equals(GetFileExtension(), ".pdf", StringComparison.OrdinalIgnoreCase);

    public string GetFullPath() => System.IO.Path.GetFullPath(FilePath);

    public IFileSource Clone() => new FileSource(FilePath);

    public Stream CreateFile() => File.Create(FilePath);

    public void DeleteFile() => File.Delete(FilePath);

    /// <summary>
    /// Clears read-only, hidden and system first, which a plain delete refuses.
    /// </summary>
    public void ForceDeleteFile()
    {
        if (File.Exists(FilePath))
        {
            File.SetAttributes(FilePath, FileAttributes.Normal);
        }
        File.Delete(FilePath);
    }

    /// <summary>
    /// True for a file under the user's temporary internet files folder.
    /// </summary>
    public bool IsInInternetCache()
    {
        string cache = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
        return !string.IsNullOrEmpty(cache) && GetFullPath().StartsWith(cache, StringComparison.OrdinalIgnoreCase);
    }

    public bool FileExists() => File.Exists(FilePath);

    public void MoveFile(IFileSource pMoveTo) => File.Move(FilePath, pMoveTo.FilePath);

    public Stream OpenFile(BBFileMode pFileMode) => File.Open(FilePath, ToFileMode(pFileMode));

    public Stream OpenFile(BBFileMode pFileMode, BBFileAccess pFileAccess) =>
        File.Open(FilePath, ToFileMode(pFileMode), ToFileAccess(pFileAccess));

    public Stream OpenFile(BBFileMode pFileMode, BBFileAccess pFileAccess, BBFileShare pFileShare) =>
        File.Open(FilePath, ToFileMode(pFileMode), ToFileAccess(pFileAccess), (FileShare)pFileShare);

    public Stream OpenFileBuffered(BBFileMode pFileMode, BBFileAccess pFileAccess, BBFileShare pFileShare) =>
        new BufferedStream(OpenFile(pFileMode, pFileAccess, pFileShare));

    public StreamReader OpenText() => File.OpenText(FilePath);

    /// <summary>
    /// UTF-8 writer that appends or overwrites, with the given sharing.
    /// </summary>
    public StreamWriter CreateStreamWriter(bool pAppend = false, BBFileShare pFileShare = BBFileShare.None) =>
        new StreamWriter(new FileStream(FilePath, pAppend ? FileMode.Append : FileMode.Create, FileAccess.Write, (FileShare)pFileShare));

    public void WriteAllBytes(byte[] pBuffer) => File.WriteAllBytes(FilePath, pBuffer);

    public void WriteAllText(string pText, Encoding pEncoding) => File.WriteAllText(FilePath, pText, pEncoding);

    public string GetFileExtension() => System.IO.Path.GetExtension(FilePath);

    public void CopyFile(IFileSource pDestination, bool pOverwrite) => File.Copy(FilePath, pDestination.FilePath, pOverwrite);

    /// <summary>
    /// BBFileAttributes has the same flag values as FileAttributes.
    /// </summary>
    public BBFileAttributes GetAttributes() => (BBFileAttributes)(uint)File.GetAttributes(FilePath);

    public void SetAttributes(BBFileAttributes pFileAttributes) => File.SetAttributes(FilePath, (FileAttributes)(uint)pFileAttributes);

    /// <summary>
    /// Switches the given flags on (pSetValue true) or off, leaving the others as they are.
    /// </summary>
    public void SetAttributes(BBFileAttributes pFileAttributes, bool pSetValue)
    {
        BBFileAttributes current = GetAttributes();
        SetAttributes(pSetValue ? current | pFileAttributes : current & ~pFileAttributes);
    }

    public IDirectorySource GetDirectorySource() => new DirectorySource(GetDirectoryName());

    public string GetFileName() => System.IO.Path.GetFileName(FilePath);

    public string GetDirectoryName() => System.IO.Path.GetDirectoryName(FilePath);

    public string GetFileNameWithoutExtension() => System.IO.Path.GetFileNameWithoutExtension(FilePath);

    public bool IsPathRooted() => System.IO.Path.IsPathRooted(FilePath);

    public DateTime GetCreationTime() => File.GetCreationTime(FilePath);

    public DateTime GetCreationTimeUtc() => File.GetCreationTimeUtc(FilePath);

    public DateTime GetLastAccessTime() => File.GetLastAccessTime(FilePath);

    public DateTime GetLastAccessTimeUtc() => File.GetLastAccessTimeUtc(FilePath);

    public DateTime GetLastWriteTime() => File.GetLastWriteTime(FilePath);

    public DateTime GetLastWriteTimeUtc() => File.GetLastWriteTimeUtc(FilePath);

    public long GetFileSize() => new FileInfo(FilePath).Length;

    public void SetCreationTime(DateTime pDateTime) => File.SetCreationTime(FilePath, pDateTime);

    public void SetCreationTimeUtc(DateTime pDateTime) => File.SetCreationTimeUtc(FilePath, pDateTime);

    public void SetLastAccessTime(DateTime pDateTime) => File.SetLastAccessTime(FilePath, pDateTime);

    public void SetLastAccessTimeUtc(DateTime pDateTime) => File.SetLastAccessTimeUtc(FilePath, pDateTime);

    public void SetLastWriteTime(DateTime pDateTime) => File.SetLastWriteTime(FilePath, pDateTime);

    public void SetLastWriteTimeUtc(DateTime pDateTime) => File.SetLastWriteTimeUtc(FilePath, pDateTime);

    /// <summary>
    /// True when the path's drive letter is a network drive.
    /// </summary>
    public bool IsOnMappedDrive()
    {
        string root = System.IO.Path.GetPathRoot(GetFullPath());
        if (string.IsNullOrEmpty(root) || root.Length < 2 || root[1] != ':')
        {
            return false;
        }
        return new DriveInfo(root).DriveType == DriveType.Network;
    }

    /// <summary>
    /// The program's own test (Mirilix.Utilities.BBFileAccess.IsLocal): fixed, removable, CD and
    /// RAM drives are local.
    /// </summary>
    public bool IsPathLocal() => Mirilix.Utilities.BBFileAccess.IsLocal(FilePath);

    /// <summary>
    /// The UNC form of a path on a mapped drive (WebUtilInfo.GetUNCPath); other paths unchanged.
    /// </summary>
    public IFileSource GetUNCPath() => new FileSource(Mirilix.Core.Utilities.WebUtilInfo.GetUNCPath(FilePath));

    /// <summary>
    /// Opens the file with its associated program.
    /// </summary>
    public void ProcessStart(string pAgruments)
    {
        Process.Start(new ProcessStartInfo(FilePath, pAgruments) { UseShellExecute = true });
    }

    /// <summary>
    /// The program's own probe (Mirilix.Utilities.BBFileAccess.GetFileAccess); its results carry
    /// the same names and numbers as BBFileAccessResult.
    /// </summary>
    public BBFileAccessResult CheckFileAccess() => (BBFileAccessResult)(int)Mirilix.Utilities.BBFileAccess.GetFileAccess(FilePath);

    public byte[] ReadAllBytes() => File.ReadAllBytes(FilePath);

    public string ReadAllText() => File.ReadAllText(FilePath);

    /// <summary>
    /// Paths compare without regard to case, as Windows file names do; null sorts first.
    /// </summary>
    public int CompareTo(IFileSource pFileSource) => string.Compare(FilePath, pFileSource?.FilePath, StringComparison.OrdinalIgnoreCase);

    public int CompareTo(object obj) => CompareTo(obj as IFileSource);

    public override string ToString() => FilePath;

    /// <summary>
    /// Equal when the other is a file source for the same full path (case ignored). The local
    /// file system has no user of its own, so the path alone decides.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is IFileSource other && other.FilePath != null && FilePath != null &&
               string.Equals(GetFullPath(), other.GetFullPath(), StringComparison.OrdinalIgnoreCase);
    }

    public override int GetHashCode() => FilePath == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(GetFullPath());

    public bool StartWith(string pPath) => FilePath.StartsWith(pPath, StringComparison.OrdinalIgnoreCase);

    private static FileMode ToFileMode(BBFileMode pFileMode)
    {
        switch (pFileMode)
        {
            case BBFileMode.Append: return FileMode.Append;
            case BBFileMode.Create: return FileMode.Create;
            case BBFileMode.CreateNew: return FileMode.CreateNew;
            case BBFileMode.Open: return FileMode.Open;
            case BBFileMode.OpenOrCreate: return FileMode.OpenOrCreate;
            case BBFileMode.Truncate: return FileMode.Truncate;
            default: throw new ArgumentOutOfRangeException(nameof(pFileMode), pFileMode, null);
        }
    }

    private static FileAccess ToFileAccess(BBFileAccess pFileAccess)
    {
        switch (pFileAccess)
        {
            case BBFileAccess.Read: return FileAccess.Read;
            case BBFileAccess.ReadWrite: return FileAccess.ReadWrite;
            case BBFileAccess.Write: return FileAccess.Write;
            default: throw new ArgumentOutOfRangeException(nameof(pFileAccess), pFileAccess, null);
        }
    }
}
