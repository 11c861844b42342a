using System;
using System.IO;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// The modes used to blend a stamp into a page.
	/// </summary>
	public enum BlendModeEnum
	{
		None = 0, // None
			Normal = 0, // Normal
			Multiply, // Multiply
			Screen, // Screen
			Overlay, // Overlay
			Darken, // Darken
			Lighten, // Lighten
			ColorDodge, // ColorDodge
			ColorBurn, // ColorBurn
			HardLight, // HardLight
			SoftLight, // SoftLight
			Difference, // Difference
			Exclusion, // Exclusion
				Luminosity, // Luminosity
				Hue, // Hue
				Saturation, // Saturation
				Color // Color
	}
	
	/// <summary>
	/// The origin from which a stamp is placed.
	/// </summary>
	public enum OriginEnum
	{
		BottomLeft = 0, // Bottom-Left
	}

	/// <summary>
	/// This class describes a stamp to be placed on a PDF page.
	/// </summary>
	[Serializable]
	public class Stamp : IStamp
	{
		private string bRXFilename;
		private int rotation;
		private int x;
		private int y;
		private BlendModeEnum blendMode;
		private int opacity;
		private int page;
		private OriginEnum pageOrigin;
		private OriginEnum stampOrigin;

		/// <summary>
		/// Gets or sets the filename for the stamp.
		/// </summary>
		public string BRXFilename
		{
			get
			{
				return bRXFilename;
			}

			set
			{
				bRXFilename = Path.GetFullPath(value);
			}
		}

		/// <summary>
		///    The rotation in degrees to rotate the stamp.
		/// <para />
		///    The rotation occurs around the stamp origin in the same
		///    direction as standard acad rotation: counter-clockwise.
		/// </summary>
		public int Rotation
		{
			get
			{
				return rotation;
			}
			set
			{
				rotation = value;
			}
		}

		/// <summary>
		///  The x-coordinate in pixels of the placed stamp.
		/// </summary>
		public int X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
			}
		}
		
		/// <summary>
		/// The y-coordinate in pixels of the placed stamp.
		/// </summary>
		public int Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
			}
		}

		/// <summary>
		/// The type of raster operation to perform to blend the stamp
		/// into the page.
		/// <see cref="BlendModeEnum" />
		/// </summary>
		public BlendModeEnum BlendMode
		{
			get
			{
				return blendMode;
			}
			set
			{
				blendMode = value;
			}
		}
		
		/// <summary>
		/// The opacity percentage of the stamp.
		/// <para />
		/// Valid values are 0-100.
		/// </summary>
		public int Opacity
		{
			get
			{
				return opacity;
			}
			set
			{
				opacity = value;
			}
		}

		/// <summary>
		/// The number of the PDF page for the stamp to be overlain.
		/// Page numbers start at 1, and a page number of 0 means
		/// all pages, odd pages, or even pages, depending on the
		/// type of conversion.
		/// </summary>
		public int Page
		{
			get
			{
				return page;
			}
			set
			{
				page = value;
			}
		}

		/// <summary>
		/// The origin in the PDF page to start the stamp at.
		/// <see cref="OriginEnum" />
		/// </summary>
		public OriginEnum PageOrigin
		{
			get
			{
				return pageOrigin;
			}
			set
			{
				pageOrigin = value;
			}
		}

		/// <summary>
		/// The origin in the stamp to start the stamp at.
		/// <see cref="OriginEnum" />
		/// </summary>
		public OriginEnum StampOrigin
		{
			get
			{
				return stampOrigin;
			}
			set
			{
				stampOrigin = value;
			}
		}
	}
}
