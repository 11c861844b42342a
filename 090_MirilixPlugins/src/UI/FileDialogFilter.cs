using System;

namespace Mirilix.Plugins.UI
{
    /// <summary>
    /// Represents a single filter for a File Open or Save dialog.
    /// </summary>
    public class FileDialogFilter
    {
        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="pName">Friendly name for a list of represented extensions.</param>
        /// <param name="pExtensions">The extensions, prefixed with a period.</param>
        public FileDialogFilter(string pName, params string[] pExtensions)
        {
            // Each extension has to start with a period; a null element throws
            // NullReferenceException, not ArgumentException.
            if (pName == null)
            {
                throw new ArgumentNullException("pName");
            }

            if (pExtensions == null)
            {
                throw new ArgumentNullException("pExtensions");
            }

            if (pExtensions.Length == 0)
            {
                throw new ArgumentException("pExtensions cannot be empty.");
            }

            foreach (string extension in pExtensions)
            {
                if (!extension.StartsWith(".", StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("Extensions must be prefixed with a \".\".");
                }
            }

            Name = pName;
            Extensions = pExtensions;
        }

        /// <summary>
        /// Creates zero or more <see cref="FileDialogFilter"/> objects from a 
        /// pipe-separated string, compatible with WinForms/WPF established standards.
        /// </summary>
        /// <param name="pCompositeFilter">The compound filter string.</param>
        public static FileDialogFilter[] Create(string pCompositeFilter)
        {
            if (pCompositeFilter == null)
            {
                throw new ArgumentNullException("pCompositeFilter");
            }

            // The input is expected to follow the standard "Name|*.a;*.b|Name2|*.c" layout, in
            // name and pattern pairs.
            char[] pipe = { '|' };
            string[] parts = pCompositeFilter.Split(pipe);
            if (parts.Length < 2)
            {
                throw new ArgumentException("pCompositeFilter must have pipe char(s).");
            }

            // The parts have to pair up evenly, which means the string has an odd number of pipes.
            // "Text|*.txt" gives two parts and one filter.
            if ((parts.Length & 1) != 0)
            {
                throw new ArgumentException("pCompositeFilter must have an odd number of pipe chars.");
            }

            FileDialogFilter[] result = new FileDialogFilter[parts.Length / 2];

            char[] semicolon = { ';' };
            for (int i = 0; i < parts.Length; i += 2)
            {
                string name = parts[i];

                // Strip star chars (asterisks).
                string[] exts = parts[i + 1].Replace("*", "").Split(semicolon);

                result[i / 2] = new FileDialogFilter(name, exts);
            }

            return result;
        }

        /// <summary>
        /// Returns the friendly name of the filter.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Returns the array of file extensions that this filter supports.
        /// </summary>
        public string[] Extensions { get; }
    }
}
