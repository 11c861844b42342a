// The core's StampUtil and many parts call BBDirectory.GetFilesSafe.
using System;
using System.IO;

namespace Mirilix.Core.Utilities.IO;

public static class BBDirectory
{
    /// <summary>
    /// Directory.GetFiles that never throws: a missing, unreadable or invalid folder gives an
    /// empty array.
    /// </summary>
    public static string[] GetFilesSafe(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
    {
        try
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return new string[0];
            }
            return Directory.GetFiles(path, searchPattern, searchOption);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
        {
            return new string[0];
        }
    }
}
