using System;
using System.Collections.Generic;

namespace Mirilix.Utilities.Plugin
{
    /// <summary>
    /// Incldues the filename, the layout name, and the occurrence of the layout
    /// This is used so that a layout can be defined in a unique way when printing a hybrid pdf
    /// </summary>
    public class LayoutKey
    {
        /// <summary>
        /// The filename of the document that the layout belongs to
        /// </summary>
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        /// <summary>
        /// The name of the layout
        /// </summary>
        public string LayoutName
        {
            get { return m_LayoutName; }
            set { m_LayoutName = value; }
        }

        /// <summary>
        /// the occurence of the layout in the batch print job
        /// </summary>
        public int Occurrence
        {
            get { return m_Occurrence; }
            set { m_Occurrence = value; }
        }

        #region Local Variables

        private string m_FileName;
        private string m_LayoutName;
        private int m_Occurrence;

        #endregion Local Variables
    }

    /// <summary>
    /// This helps users with comparisons involving LayoutKey objects because there are multiple variables
    /// within a LayoutKey object
    /// </summary>
    public class LayoutKeyComparer : IEqualityComparer<LayoutKey>
    {
        /// <summary>
        /// The comparison is case-sensitive but uses culture rules, and a null key throws.
        /// </summary>
        public bool Equals(LayoutKey x, LayoutKey y)
        {
            return StringComparer.CurrentCulture.Compare(x.FileName, y.FileName) == 0 &&
                StringComparer.CurrentCulture.Compare(x.LayoutName, y.LayoutName) == 0 &&
                x.Occurrence == y.Occurrence;
        }

        /// <summary>
        /// Hashes the concatenation of layout name, file name and occurrence. Different keys can
        /// share a hash, for example "A"+"B1" and "AB"+""+1, so Equals still decides equality.
        /// </summary>
        public int GetHashCode(LayoutKey obj)
        {
            return StringComparer.CurrentCulture.GetHashCode(obj.LayoutName + obj.FileName + obj.Occurrence);
        }
    }
}
