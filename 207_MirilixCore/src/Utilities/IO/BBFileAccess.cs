namespace Mirilix.Core.Utilities.IO;
/// <summary>
/// Not numerically equal to System.IO.FileAccess, where Read is 1 and ReadWrite 3; map by name,
/// never cast.
/// </summary>
public enum BBFileAccess
{
    Read = 0,
    ReadWrite = 1,
    Write = 2
}
