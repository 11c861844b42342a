/*
 * Matches LayoutKey values by file name and layout name under current-culture comparison, plus
 * equal occurrence.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Windows.Utilities.Plugin
{
    public class LayoutKeyComparer : IEqualityComparer<LayoutKey>
    {
        public bool Equals(LayoutKey x, LayoutKey y)
        {
            return StringComparer.CurrentCulture.Compare(x.FileName, y.FileName) == 0
            && StringComparer.CurrentCulture.Compare(x.LayoutName, y.LayoutName) == 0
            && x.Occurrence == y.Occurrence;
        }

        public int GetHashCode(LayoutKey obj)
        {
            // Equal keys give equal concatenated strings and so equal hashes, as Equals requires.
            return StringComparer.CurrentCulture.GetHashCode(obj.LayoutName + obj.FileName + obj.Occurrence);
        }
    }
}
