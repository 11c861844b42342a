using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Tests.CoreAnalytics
{
    // Test doubles for what the program's Windows layer hands the analytics writer and the recents
    // database: folder and file sources over plain System.IO. Only what they use does work; the
    // rest refuses.
    internal sealed class LocalDirectory : IDirectorySource
    {
        public LocalDirectory(string path) { DirectoryPath = path; }
        public string DirectoryPath { get; }
        public bool CreateDirectory() { Directory.CreateDirectory(DirectoryPath); return true; }
        public void Delete(bool pRecursive = false) => Directory.Delete(DirectoryPath, pRecursive);
        public bool Exists() => Directory.Exists(DirectoryPath);
        public string[] GetFiles(string pSearchPattern) => Directory.GetFiles(DirectoryPath, pSearchPattern);
        public IEnumerable<IFileSource> EnumerateFileSources() => GetFiles("*").Select(f => (IFileSource)new LocalFileSource(f));
        public IDirectorySource[] GetDirectorySources() => Directory.GetDirectories(DirectoryPath).Select(d => (IDirectorySource)new LocalDirectory(d)).ToArray();
        public DateTime GetLastAccessTime() => Directory.GetLastAccessTime(DirectoryPath);
        public string GetDirectoryName() => Path.GetFileName(DirectoryPath);
    }

    internal sealed class LocalFileSourceFactory : IFileSourceFactory
    {
        public IFileSource Create(string pFilePath, bool pGetFullPath = false) => new LocalFileSource(pGetFullPath ? Path.GetFullPath(pFilePath) : pFilePath);
        public IFileSource Create(params string[] pFilePathParts) => new LocalFileSource(Path.Combine(pFilePathParts));
        public IFileSource CreateTempFile() => new LocalFileSource(Path.GetTempFileName());
    }

    internal sealed class LocalFileSource : IFileSource
    {
        public LocalFileSource(string path) { FilePath = path; }
        public string FilePath { get; }
        public bool IsPDF => string.Equals(Path.GetExtension(FilePath), ".pdf", StringComparison.OrdinalIgnoreCase);
        public string GetFullPath() => Path.GetFullPath(FilePath);
        public IFileSource Clone() => new LocalFileSource(FilePath);
        public Stream CreateFile() => File.Create(FilePath);
        public void DeleteFile() => File.Delete(FilePath);
        public void ForceDeleteFile() { File.SetAttributes(FilePath, FileAttributes.Normal); File.Delete(FilePath); }
        public bool FileExists() => File.Exists(FilePath);
        public void MoveFile(IFileSource pMoveTo) => File.Move(FilePath, pMoveTo.FilePath);
        public Stream OpenFile(BBFileMode pFileMode) => File.Open(FilePath, Mode(pFileMode));
        public Stream OpenFile(BBFileMode pFileMode, BBFileAccess pFileAccess) => File.Open(FilePath, Mode(pFileMode), Access(pFileAccess));
        public Stream OpenFile(BBFileMode pFileMode, BBFileAccess pFileAccess, BBFileShare pFileShare) => File.Open(FilePath, Mode(pFileMode), Access(pFileAccess), (FileShare)pFileShare);
        public Stream OpenFileBuffered(BBFileMode pFileMode, BBFileAccess pFileAccess, BBFileShare pFileShare) => OpenFile(pFileMode, pFileAccess, pFileShare);
        public StreamReader OpenText() => File.OpenText(FilePath);
        public System.IO.StreamWriter CreateStreamWriter(bool pAppend = false, BBFileShare pFileShare = BBFileShare.None) => new System.IO.StreamWriter(FilePath, pAppend);
        public void WriteAllBytes(byte[] pBuffer) => File.WriteAllBytes(FilePath, pBuffer);
        public void WriteAllText(string pText, Encoding pEncoding) => File.WriteAllText(FilePath, pText, pEncoding);
        public byte[] ReadAllBytes() => File.ReadAllBytes(FilePath);
        public string ReadAllText() => File.ReadAllText(FilePath);
        public string GetFileExtension() => Path.GetExtension(FilePath);
        public void CopyFile(IFileSource pDestination, bool pOverwrite) => File.Copy(FilePath, pDestination.FilePath, pOverwrite);
        public string GetFileName() => Path.GetFileName(FilePath);
        public string GetDirectoryName() => Path.GetDirectoryName(FilePath);
        public string GetFileNameWithoutExtension() => Path.GetFileNameWithoutExtension(FilePath);
        public bool IsPathRooted() => Path.IsPathRooted(FilePath);
        public long GetFileSize() => new FileInfo(FilePath).Length;
        public bool StartWith(string pPath) => FilePath.StartsWith(pPath, StringComparison.Ordinal);
        public int CompareTo(IFileSource pFileSource) => string.CompareOrdinal(FilePath, pFileSource?.FilePath);
        public int CompareTo(object obj) => CompareTo(obj as IFileSource);
        public override string ToString() => FilePath;

        private static FileMode Mode(BBFileMode mode)
        {
            switch (mode)
            {
                case BBFileMode.Append: return FileMode.Append;
                case BBFileMode.Create: return FileMode.Create;
                case BBFileMode.CreateNew: return FileMode.CreateNew;
                case BBFileMode.Open: return FileMode.Open;
                case BBFileMode.OpenOrCreate: return FileMode.OpenOrCreate;
                default: return FileMode.Truncate;
            }
        }

        private static FileAccess Access(BBFileAccess access) =>
            access == BBFileAccess.Read ? FileAccess.Read : access == BBFileAccess.Write ? FileAccess.Write : FileAccess.ReadWrite;

        private static Exception Unused() => new NotSupportedException("not used by these tests");
        public bool IsInInternetCache() => throw Unused();
        public BBFileAttributes GetAttributes() => throw Unused();
        public void SetAttributes(BBFileAttributes pFileAttributes) => throw Unused();
        public void SetAttributes(BBFileAttributes pFileAttributes, bool pSetValue) => throw Unused();
        public IDirectorySource GetDirectorySource() => throw Unused();
        public DateTime GetCreationTime() => throw Unused();
        public DateTime GetCreationTimeUtc() => throw Unused();
        public DateTime GetLastAccessTime() => throw Unused();
        public DateTime GetLastAccessTimeUtc() => throw Unused();
        public DateTime GetLastWriteTime() => throw Unused();
        public DateTime GetLastWriteTimeUtc() => throw Unused();
        public void SetCreationTime(DateTime pDateTime) => throw Unused();
        public void SetCreationTimeUtc(DateTime pDateTime) => throw Unused();
        public void SetLastAccessTime(DateTime pDateTime) => throw Unused();
        public void SetLastAccessTimeUtc(DateTime pDateTime) => throw Unused();
        public void SetLastWriteTime(DateTime pDateTime) => throw Unused();
        public void SetLastWriteTimeUtc(DateTime pDateTime) => throw Unused();
        public bool IsOnMappedDrive() => throw Unused();
        public bool IsPathLocal() => throw Unused();
        public IFileSource GetUNCPath() => throw Unused();
        public void ProcessStart(string pAgruments) => throw Unused();
        public BBFileAccessResult CheckFileAccess() => throw Unused();
    }
}
