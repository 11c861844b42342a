using System;
using System.Linq;

namespace Mirilix.Core.Utilities.DB.Sqlite
{
    // adapted from sqlite3.h Version 3.8.6 - 32 or 64 BIT FLAGS
    [Flags]
    public enum SQLiteOpenFlags
    {
        /// <summary>
        /// ReadOnly and ReadWrite are separate bits; set only one of them, and add Create only
        /// together with ReadWrite.
        /// </summary>
        ReadOnly = 0x00000001,
        ReadWrite = 0x00000002,
        Create = 0x00000004,

        /// <summary>
        /// NoMutex and FullMutex exclude each other, and so do SharedCache and PrivateCache.
        /// </summary>
        NoMutex = 0x00008000,
        FullMutex = 0x00010000,
        SharedCache = 0x00020000,
        PrivateCache = 0x00040000,

        /// <summary>
        /// The Protection values make up a field counted in 0x00100000 steps, not independent bits;
        /// 0x00300000 is 0x00100000 | 0x00200000.
        /// </summary>
        ProtectionComplete = 0x00100000,
        ProtectionCompleteUnlessOpen = 0x00200000,    // Not in the SQLite API Specs
        ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
        ProtectionNone = 0x00400000,
    }
}
