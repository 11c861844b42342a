// DirectorySourceFactory and FileSource.GetDirectorySource create it; one folder path over
// System.IO.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mirilix.Core.Utilities.IO;

public class DirectorySource : IDirectorySource
{
    public DirectorySource(string pDirectoryPath)
    {
        DirectoryPath = pDirectoryPath;
    }

    public string DirectoryPath { get; }

    /// <summary>
    /// Creates the folder and any missing parents; true when it exists afterwards.
    /// </summary>
    public bool CreateDirectory()
    {
        Directory.CreateDirectory(DirectoryPath);
        return Directory.Exists(DirectoryPath);
    }

    public void Delete(bool pRecursive = false)
    {
        Directory.Delete(DirectoryPath, pRecursive);
    }

    public bool Exists()
    {
        return Directory.Exists(DirectoryPath);
    }

    /// <summary>
    /// The files directly in this folder.
    /// </summary>
    public IEnumerable<IFileSource> EnumerateFileSources()
    {
        return Directory.EnumerateFiles(DirectoryPath).Select(f => (IFileSource)new FileSource(f));
    }

    /// <summary>
    /// The folders directly in this folder.
    /// </summary>
    public IDirectorySource[] GetDirectorySources()
    {
        return Directory.GetDirectories(DirectoryPath).Select(d => (IDirectorySource)new DirectorySource(d)).ToArray();
    }

    public DateTime GetLastAccessTime()
    {
        return Directory.GetLastAccessTime(DirectoryPath);
    }

    /// <summary>
    /// The folder's own name (the last part of the path), a trailing separator ignored.
    /// </summary>
    public string GetDirectoryName()
    {
        return System.IO.Path.GetFileName(DirectoryPath.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar));
    }

    public string[] GetFiles(string pSearchPattern)
    {
        return Directory.GetFiles(DirectoryPath, pSearchPattern);
    }

    public override string ToString()
    {
        return DirectoryPath;
    }
}
