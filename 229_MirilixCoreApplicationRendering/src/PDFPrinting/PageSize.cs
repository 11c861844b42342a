using System;

namespace Mirilix.Core.Application.Rendering.PDFPrinting {
	/// <summary>
	/// <para>Represents a possible supported page size</para>
	/// </summary>
	public class PageSize : IComparable<PageSize> {
		/// <summary>
		/// Placeholder used when the Page Size of the PDF is not known
		/// </summary>
		public static readonly PageSize NONE = new PageSize("", -1000, 1, 1, false);


		/// <summary>
		/// Driver paper number; the interop path writes it directly after construction, so it is
		/// not recomputed from the other fields.
		/// </summary>
		internal short m_iNumber;

		internal int m_iWidth;

		internal int m_iHeight;

		internal string m_sName;

		private bool m_bCustom;

		/// <summary>
		/// Leaves size and name unset so the capability reader can fill number, name and dimensions
		/// field by field from separate driver queries.
		/// </summary>
		internal PageSize(bool custom) {
			m_bCustom = custom;
		}

		/// <summary>
		/// <para>Create a PageSize object from a given page size number used by the dll's</para>
		/// </summary>
		/// <param name="pName">The name of the Page Size</param>
		/// <param name="pNumber">The number that represents the page size on the pritner driver</param>
		/// <param name="pWidth">Width of the page size in tenths of millimeters</param>
		/// <param name="pHeight">Height of the page size in tenths of millimeters</param>
		public PageSize(string pName, short pNumber, int pWidth, int pHeight, bool custom) : this(custom) {
			// Tenths of a millimetre become hundredths of an inch by dividing by 2.54 and rounding
			// half up, e.g. A4 2100 x 2970 becomes 827 x 1169.
			m_iWidth = (int)(pWidth / 2.54f + 0.5f);
			m_iHeight = (int)(pHeight / 2.54f + 0.5f);
			m_sName = pName;
			m_iNumber = pNumber;
		}

		/// <summary>
		/// <para>The name of the Page Size</para>
		/// </summary>
		public string Name {
			get { return m_sName; }
		}

		/// <summary>
		/// <para>The number that represents the page size on the pritner driver</para>
		/// </summary>
		public short Number {
			get { return m_iNumber; }
		}

		/// <summary>
		/// <para>Width of the page size in hundredths of an inch</para>
		/// </summary>
		public int Width {
			get { return m_iWidth; }
		}

		/// <summary>
		/// <para>Height of the page size in hundredths of an inch</para>
		/// </summary>
		public int Height {
			get { return m_iHeight; }
		}

		public bool Custom {
			get { return m_bCustom; }
		}

		/// <summary>
		/// <para>Return the name of the page size</para>
		/// </summary>
		/// <returns>Name of the page size</returns>
		public override string ToString() {
			return Name;
		}

		/// <summary>
		/// <para>Determines whether the specified object is equal to the current object.</para>
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>Returns true if the specified object is equal to the current object; otherwise, false. </returns>
		public override bool Equals(object obj) {
			PageSize otherSize = obj as PageSize;

			if (otherSize == null)
				return false;

			// Equality covers all five fields, so two sizes with the same name but different
			// driver numbers or dimensions are not equal.
			return otherSize.Name == Name && otherSize.Number == Number &&
				otherSize.Height == Height && otherSize.Width == Width && otherSize.Custom == Custom;
		}

		public override int GetHashCode() {
			// Hashes the same values that Equals compares, so equal instances share a hash code.
			unchecked {
				int hash = 17;
				hash = hash * 31 + (Name == null ? 0 : Name.GetHashCode());
				hash = hash * 31 + Number.GetHashCode();
				hash = hash * 31 + Height.GetHashCode();
				hash = hash * 31 + Width.GetHashCode();
				hash = hash * 31 + Custom.GetHashCode();
				return hash;
			}
		}

		/// <summary>
		/// <para>Compares the sizes based on their names.</para>
		/// </summary>
		/// <param name="other">Other PageSize to compare</param>
		/// <returns>Returns 1 if the specified object is lower alphabetically than the current object, -1 if it is higher, 0 if they are equal</returns>
		public int CompareTo(PageSize other) {
			// A null other sorts this instance after it rather than throwing.
			if (other == null)
				return 1;
			return m_sName.CompareTo(other.m_sName);
		}
	}
}
