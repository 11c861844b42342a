using System;
namespace Mirilix.Core.Utilities.IO;

/// <summary>
/// Same bit values as System.IO.FileShare; ReadWrite is Read | Write, so test sharing with bit
/// masks.
/// </summary>
[Flags]
public enum BBFileShare
{
    None = 0,
    Read = 1,
    Write = 2,
    ReadWrite = 3,
    Delete = 4,
    Inheritable = 16,
}
