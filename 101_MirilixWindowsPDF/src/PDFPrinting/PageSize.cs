/*
 * Holds one paper size: an index number, a name, width and height, and a custom flag. The public
 * constructor divides the sizes it receives by 2.54 with rounding. The internal one leaves the
 * fields at their defaults for the caller to fill directly, as PDFDeviceCapabilities does with
 * PaperSize values. Equality and hashing use all five values, whereas sorting uses only the name.
 */
namespace Mirilix.Windows.PDF.PDFPrinting
{
    using System;
    using System.Drawing.Printing;

    public class PageSize : IComparable<PageSize>
    {
        internal short index;
        internal int width;
        internal int height;
        internal string name;
        private bool isCustom;

        /// <summary>
        /// Sentinel for no size: 1 / 2.54 + 0.5 truncates to 0, so its width and height end up 0,
        /// not 1.
        /// </summary>
        public static readonly PageSize NONE = new PageSize("", -1000, 1, 1, false);

        internal PageSize(bool custom)
        {
            isCustom = custom;
        }

        public PageSize(string pName, short pNumber, int pWidth, int pHeight, bool custom)
            : this(custom)
        {
            // Divides by 2.54 and adds .5 before truncating, which rounds to nearest for positive
            // input: 2100 becomes 827 and 2970 becomes 1169.
            width = (int)(pWidth / 2.54f + .5f);
            height = (int)(pHeight / 2.54f + .5f);
            name = pName;
            index = pNumber;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public short Number
        {
            get
            {
                return index;
            }
        }

        public int Width
        {
            get
            {
                return width;
            }
        }

        public int Height
        {
            get
            {
                return height;
            }
        }

        public bool Custom
        {
            get
            {
                return isCustom;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            var item = obj as PageSize;
            if (item == null) return false;

            return item.Name == Name && item.Number == Number && item.Height == Height && item.Width == Width && item.Custom == Custom;
        }

        public override int GetHashCode()
        {
            // Hashes the same values that Equals compares, so equal instances share a hash code.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + (Name == null ? 0 : Name.GetHashCode());
                hash = hash * 31 + Number.GetHashCode();
                hash = hash * 31 + Height.GetHashCode();
                hash = hash * 31 + Width.GetHashCode();
                hash = hash * 31 + Custom.GetHashCode();
                return hash;
            }
        }

        public int CompareTo(PageSize other)
        {
            // A null argument sorts before this instance.
            if (other == null) return 1;

            // Orders by name alone using the culture-sensitive string.CompareTo, so two sizes with
            // the same name but different dimensions sort as equal even though Equals returns
            // false.
            return name.CompareTo(other.name);
        }
    }
}
