/*
 * Holds one file-dialog filter, a display name with one or more extensions, and builds arrays of
 * them from a pipe-separated filter string. Create passes each name and pattern pair through the
 * constructor, so both routes apply the same validation.
 */
using System;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    public class FileDialogFilter
    {
        public FileDialogFilter(string pName, params string[] pExtensions)
        {
            if (pName == null) throw new ArgumentNullException(nameof(pName));
            if (pExtensions == null) throw new ArgumentNullException(nameof(pExtensions));
            if (pExtensions.Length == 0) throw new ArgumentException($"{nameof(pExtensions)} cannot be empty.");
            foreach (string extension in pExtensions)
            {
                // Each extension must begin with a dot, so "txt" is rejected while ".txt" is kept.
                if (!extension.StartsWith(".", StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("Extensions must be prefixed with a \".\".");
            }

            Name = pName;
            Extensions = pExtensions;
        }

        public string Name { get; }
        public string[] Extensions { get; }

        public static FileDialogFilter[] Create(string pCompositeFilter)
        {
            if (pCompositeFilter == null) throw new ArgumentNullException(nameof(pCompositeFilter));

            string[] splitFilters = pCompositeFilter.Split('|');
            if (splitFilters.Length < 2) throw new ArgumentException($"{nameof(pCompositeFilter)} must have pipe char(s).");
            // Names and patterns alternate, so the split must give an even count;
            // "Text|*.txt|All|*.*" gives four parts and two filters.
            if ((splitFilters.Length & 1) != 0) throw new ArgumentException($"{nameof(pCompositeFilter)} must have an odd number of pipe chars.");

            FileDialogFilter[] result = new FileDialogFilter[splitFilters.Length / 2];
            for (int i = 0; i < splitFilters.Length; i += 2)
            {
                string name = splitFilters[i];
                // Asterisks are removed before splitting on semicolons, so "*.txt;*.md" yields
                // ".txt" and ".md", while a bare "*" becomes an empty string and fails the dot
                // check.
                string[] extensions = splitFilters[i + 1].Replace("*", "").Split(';');
                result[i / 2] = new FileDialogFilter(name, extensions);
            }

            return result;
        }
    }
}
