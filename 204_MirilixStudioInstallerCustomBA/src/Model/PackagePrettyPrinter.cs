/*
 * Maps bundle package ids to readable product names for display, and falls back to the id itself
 * when no mapping exists.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Installer.CustomBA.Model
{
    public class PackagePrettyPrinter
    {
        /// <summary>
        /// Keys use the default case-sensitive string comparer, so an id must match exactly,
        /// including case, to get a friendly name.
        /// </summary>
        private readonly IDictionary<String, String> packageHashTable = new Dictionary<String, String>()
        {
            { "NetFx45Web", "Microsoft .NET Framework 4.5" },
            { "vcredist_x64", "Microsoft Visual C++ 2010 Redistributable - 64-bit" },
            { "sqlncli_x64", "Microsoft SQL Server 2012 Native Client - 64-bit" },
            { "SQLSysClrTypes_x86", "Microsoft System CLR Types for SQL Server 2012 - 32-bit" },
            { "SQLSysClrTypes_x64", "Microsoft System CLR Types for SQL Server 2012 - 64-bit" },
            { "sqldom_x86", "Microsoft SQL Server 2012 Transact-SQL ScriptDom - 32-bit" },
            { "sqldom_x64", "Microsoft SQL Server 2012 Transact-SQL ScriptDom - 64-bit" },
            { "dacframework_x86", "Microsoft SQL Server 2012 Data-Tier App Framework - 32-bit" },
            { "dacframework_x64", "Microsoft SQL Server 2012 Data-Tier App Framework - 64-bit" },
            { "Mirilix.Studio.ApplicationTier.Installer", "Mirilix Studio Enterprise" },
        };

        /// <summary>
        /// Returns the mapped name or the input unchanged, so an unknown id such as "Foo" comes
        /// back as "Foo"; a null id makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public String Print(String packageId)
        {
            if (packageHashTable.ContainsKey(packageId))
            {
                return packageHashTable[packageId];
            }

            // not found, so just return the package id
            return packageId;
        }
    }
}
