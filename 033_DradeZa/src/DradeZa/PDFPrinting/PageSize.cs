using System;
using System.Drawing;

namespace DradeZa.PDFPrinting
{
	/// <summary>
	/// Stores page size information
	/// </summary>
	public class PageSize : IComparable<PageSize>
	{
		/// <summary>
		/// Initialize none page size.
		/// </summary>
		public static readonly PageSize NONE = new PageSize("", -1000, 1, 1, false);

		/// <summary>
		/// Paper size number
		/// </summary>
		internal Int16 paperNumber;
		/// <summary>
		/// Width in hundredths of an inch
		/// </summary>
		internal Int32 paperWidth;
		/// <summary>
		/// Height in hundredths of an inch
		/// </summary>
		internal Int32 paperHeight;
		/// <summary>
		/// Paper size name
		/// </summary>
		internal String paperName;

		private Boolean isCustom;

		/// <summary>
		/// Only the custom flag is set here; callers fill in the number, name and size fields
		/// later.
		/// </summary>
		internal PageSize(Boolean custom)
		{
			isCustom = custom;
		}

		/// <summary>
		/// Initialize page size objects
		/// </summary>
		/// <param name="pName">Paper size name</param>
		/// <param name="pNumber">Paper size number</param>
		/// <param name="pWidth">Width of the Paper</param>
		/// <param name="pHeight">Height of the Paper</param>
		/// <param name="custom">whether is custom paper size</param>
		public PageSize(string pName, Int16 pNumber, Int32 pWidth, Int32 pHeight, Boolean custom)
			: this(custom)
		{
			// The inputs are in tenths of a millimetre and are converted to hundredths of an inch
			// with rounding, for example 2159 / 2.54 + 0.5 gives 850.
			paperWidth = (int) (pWidth/2.54f + 0.5f);
			paperHeight = (int) (pHeight/2.54f + 0.5f);
			paperName = pName;
			paperNumber = pNumber;
		}

		/// <summary>
		/// Gets the Paper Name
		/// </summary>
		public string Name
		{
			get { return paperName; }
		}

		/// <summary>
		/// Gets the Paper Number
		/// </summary>
		public Int16 Number
		{
			get { return paperNumber; }
		}

		/// <summary>
		/// Gets the page width in hundredths of an inch
		/// </summary>
		public Int32 Width
		{
			get { return paperWidth; }
		}

		/// <summary>
		/// Gets the page height in hundredths of an inch
		/// </summary>
		public Int32 Height
		{
			get { return paperHeight; }
		}

		/// <summary>
		/// Gets whether paper size is custom
		/// </summary>
		public Boolean Custom
		{
			get { return isCustom; }
		}

		/// <summary>
		/// Converts the Paper Size to a string, essentailly returns the name.
		/// </summary>
		/// <returns>A string representation of the Paper Size Object.</returns>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Tests if the supplied Page compares equal to this object or not
		/// </summary>
		/// <param name="obj">Page to compare against</param>
		/// <returns>True if the two objects are equal</returns>
		public override Boolean Equals(object obj)
		{
			// Two sizes are equal only when name, number, width, height and custom flag all match.
			var ps = obj as PageSize;
			if (ps == null)
			{
				return false;
			}

			// compare this to another page. this will need to change if 
			// paper sizes were to become readable (&write able?) via this class
			return ps.Name == Name && ps.Number == Number && ps.Height == Height &&
				   ps.Width == Width && ps.Custom == Custom;
		}

		/// <summary>
		/// Gets the hashcode for this object.
		/// </summary>
		/// <returns>The int32 hascode.</returns>
		public override Int32 GetHashCode()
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

		/// <summary>
		/// Compares the page to another PageSize object
		/// </summary>
		/// <param name="other">PageSize to compare this page to</param>
		/// <returns>int from 1 to -1 for sorting comparison</returns>
		public Int32 CompareTo(PageSize other)
		{
			if (other == null)
			{
				return 1;
			}
			// Sorting is by name only. A null argument sorts before this one, and a null paperName
			// on this side throws.
			return paperName.CompareTo(other.paperName);
		}
	}
}
