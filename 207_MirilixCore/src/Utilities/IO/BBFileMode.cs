namespace Mirilix.Core.Utilities.IO;
/// <summary>
/// Numbers differ from System.IO.FileMode, which starts CreateNew = 1 and ends Append = 6; convert
/// by name.
/// </summary>
public enum BBFileMode
{
    Append = 0,
    Create = 1,
    CreateNew = 2,
    Open = 3,
    OpenOrCreate = 4,
    Truncate = 5
}
