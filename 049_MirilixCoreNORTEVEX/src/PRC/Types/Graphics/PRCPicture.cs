/*
 * Picture entry with type code 703. Read checks the code and returns null on any other value. It
 * then reads the content block, a format value, a file index and the pixel size between Indent and
 * Dedent calls.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
	#region Using directives
	using System;

	using Mirilix.Core.NORTEVEX.PRC.Types;
    #endregion
	
	/// <summary>
	/// Defines the PRCPicture.
	/// </summary>
	public class PRCPicture : PRCDataType
	{
		#region Properties
		/// <summary>
		/// Constants for values Format may take; Read stores the raw integer and does not check it
		/// against them.
		/// </summary>
		public const int KEPRCPicture_PNG = 0;
		public const int KEPRCPicture_JPG = 1;
		public const int KEPRCPicture_BITMAP_RGB_BYTE = 2;
		public const int KEPRCPicture_BITMAP_RGBA_BYTE = 3;
		public const int KEPRCPicture_BITMAP_GREY_BYTE = 4;
		public const int KEPRCPicture_BITMAP_GREYA_BYTE = 5;
		public PRCContentPRCBase ContentPRCBase { get; private set; }

		public int Format { get; private set; }

		public int UncompressedFileIndex { get; private set; }

		public uint PixelWidth { get; private set; }

		public uint PixelHeight { get; private set; }
		#endregion

		#region Base Class

		#region Constructor

		/// <summary>
		/// The base is built with false as its second argument, unlike the other entity types in
		/// this namespace, which pass true.
		/// </summary>
		public PRCPicture()
			: base(703u, false)
		{
			this.ContentPRCBase = null;
			this.Format = 0;
			this.UncompressedFileIndex = 0;
			this.PixelWidth = 0u;
			this.PixelHeight = 0u;
		}
		#endregion

		#region Methods

		#region Internal Methods

		internal static PRCPicture Read(PRCReader prcReader)
		{
			if (prcReader.ReadUnsignedInteger() != 703u)
				return null;

			prcReader.Indent("Picture");
			PRCPicture picture = new PRCPicture();
			picture.ContentPRCBase = PRCContentPRCBase.Read(prcReader, picture.IsReferenceable, picture);
			picture.Format = prcReader.ReadInteger("Format");
			// The stored index is one-based. Casting to Int32 before subtracting lets a stored 0
			// come out as -1; a stored 5 gives 4.
			picture.UncompressedFileIndex = (Int32)prcReader.ReadUnsignedInteger() - 1;
			prcReader.WriteString("UncompressedFileIndex: " + picture.UncompressedFileIndex);
			picture.PixelWidth = prcReader.ReadUnsignedInteger("PixelWidth");
			picture.PixelHeight = prcReader.ReadUnsignedInteger("PixelHeight");
			prcReader.Dedent("Picture");

			return picture;
		}
		#endregion
		#endregion
		#endregion
	
        /// <summary>
        /// This library's PRC writer does not serialize pictures; writing one is refused, as for the
        /// other entity kinds it only reads.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
