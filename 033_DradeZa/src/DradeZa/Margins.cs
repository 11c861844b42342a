/*
 * Stores four page margins and raises a dirty flag whenever a setter really changes one of them.
 * Clone copies all four values and the flag. IsZero requires PDFNumber.ᐁ to return 0 when each
 * margin is compared with 0f.
 */
using DradeZa.PDFTypes;

namespace DradeZa
{
	public class Margins
	{
		private float top;

		private float bottom;

		private float left;

		private float right;

		private bool isDirty;

		public float Top
		{
			get
			{
				return this.top;
			}
			set
			{
				// Assigning the value already held leaves isDirty untouched, so only an actual
				// change marks the margins dirty.
				if (this.top != value)
				{
					this.isDirty = true;
					this.top = value;
				}
			}
		}

		public float Bottom
		{
			get
			{
				return this.bottom;
			}
			set
			{
				if (this.bottom != value)
				{
					this.isDirty = true;
					this.bottom = value;
				}
			}
		}

		public float Left
		{
			get
			{
				return this.left;
			}
			set
			{
				if (this.left != value)
				{
					this.isDirty = true;
					this.left = value;
				}
			}
		}

		public float Right
		{
			get
			{
				return this.right;
			}
			set
			{
				if (this.right != value)
				{
					this.isDirty = true;
					this.right = value;
				}
			}
		}

		public bool IsDirty
		{
			get
			{
				return this.isDirty;
			}
		}

		/// <summary>
		/// Starts at 36 for top and bottom and 72 for left and right, and starts clean.
		/// </summary>
		public Margins()
		{
			this.top = 36f;
			this.bottom = 36f;
			this.left = 72f;
			this.right = 72f;
			this.isDirty = false;
		}

		/// <summary>
		/// Used only by Clone; copying isDirty means a clone of a changed Margins reports IsDirty
		/// as well.
		/// </summary>
		private Margins(Margins pCopy)
		{
			this.top = pCopy.top;
			this.bottom = pCopy.bottom;
			this.left = pCopy.left;
			this.right = pCopy.right;
			this.isDirty = pCopy.isDirty;
		}

		public Margins Clone()
		{
			return new Margins(this);
		}

		internal bool IsZero()
		{
			return PDFNumber.ᐁ(this.top, 0f) == 0 && PDFNumber.ᐁ(this.left, 0f) == 0 && PDFNumber.ᐁ(this.right, 0f) == 0 && PDFNumber.ᐁ(this.bottom, 0f) == 0;
		}
	}
}
