using System;

namespace Mirilix.Core.Utilities.IO;
/// <summary>
/// Bit values match Win32 file attributes and System.IO.FileAttributes, so casting between them
/// keeps each bit.
/// </summary>
[Flags]
public enum BBFileAttributes : uint
{
    Readonly = 1,
    Hidden = 2,
    System = 4,
    Directory = 0x10,
    Archive = 0x20,
    Device = 0x40,
    Normal = 0x80,
    Temporary = 0x100,
    SparseFile = 0x200,
    ReparsePoint = 0x400,
    Compressed = 0x800,
    Offline = 0x1000,
    NotContentIndexed = 0x2000,
    Encrypted = 0x4000,
    Virtual = 0x00010000,
    /// <summary>
    /// AllFlags is 0x17FF7; bit 0x8 has no member and is left out.
    /// </summary>
    AllFlags = Readonly | Hidden | System | Directory | Archive | Device | Normal | Temporary | SparseFile | ReparsePoint | Compressed | Offline | NotContentIndexed | Encrypted | Virtual,
}
