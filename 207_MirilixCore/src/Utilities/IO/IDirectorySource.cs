using System;
using System.Collections.Generic;
namespace Mirilix.Core.Utilities.IO;
/// <summary>
/// Wraps one folder path. Delete is non-recursive unless pRecursive is true.
/// </summary>
public interface IDirectorySource
{
    string DirectoryPath { get; }

    bool CreateDirectory();

    void Delete(bool pRecursive = false);

    bool Exists();

    IEnumerable<IFileSource> EnumerateFileSources();

    IDirectorySource[] GetDirectorySources();

    DateTime GetLastAccessTime();

    string GetDirectoryName();

    string[] GetFiles(string pSearchPattern);
}
