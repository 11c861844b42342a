/*
 * Bit flags for opening an SQLite database, combined with bitwise OR.
 */
using System;

namespace Mirilix.Studio.Client.SDK.SQLite
{
    [Flags]
	public enum SQLiteOpenFlags
    {
        ReadOnly = 1,
        ReadWrite = 2,
        Create = 4,

        NoMutex = 0x8000,
        FullMutex = 0x10000,

        SharedCache = 0x0002_0000,
        PrivateCache = 0x0004_0000,

        ProtectionComplete = 0x0010_0000,
        ProtectionCompleteUnlessOpen = 0x0020_0000,
        /// <summary>
        /// 0x0030_0000 equals ProtectionComplete | ProtectionCompleteUnlessOpen, so
        /// HasFlag(ProtectionComplete) is also true for this value.
        /// </summary>
        ProtectionCompleteUntilFirstUserAuthentication = 0x0030_0000,
        ProtectionNone = 0x0040_0000,
    }
}
