using System;
using System.Linq;

namespace Mirilix.PRC.Types.Graphics
{
    /// <summary>
    /// Picture in jpg, png, or bitmap formats.
    /// </summary>
    public class PRCPicture : PRCDataType
    {
        #region Constants

        /// <summary>
        /// Picture is of PNG format.
        /// </summary>
        public const int KEPRCPicture_PNG = 0;
        
        /// <summary>
        /// Picture is of JPG format.
        /// </summary>
        public const int KEPRCPicture_JPG = 1;
        
        /// <summary>
        /// Picture is uncompressed TGA or BMP RGB format (3 bytes per pixel).
        /// Dimensions are pixel width and height.
        /// Image is stored from left to right, bottom to top.
        /// </summary>
        public const int KEPRCPicture_BITMAP_RGB_BYTE = 2;
        
        /// <summary>
        /// Picture is uncompressed TGA or BMP RGBA format (4 bytes per pixel).
        /// Dimensions are pixel width and height.
        /// Image is stored from left to right, bottom to top.
        /// </summary>
        public const int KEPRCPicture_BITMAP_RGBA_BYTE = 3;

        /// <summary>
        /// Picture is uncompressed gray scale format (1 byte per pixel).
        /// Dimensions are pixel width and height.
        /// </summary>
        public const int KEPRCPicture_BITMAP_GREY_BYTE = 4;

        /// <summary>
        /// Picture is uncompressed gray scale + alpha format (2 bytes per pixel).
        /// Dimensions are pixel width and height.
        /// </summary>
        public const int KEPRCPicture_BITMAP_GREYA_BYTE = 5;
        #endregion

        #region Public properties

        /// <summary>
        /// The content of PRC_Type4_ContentPRCBase
        /// </summary>
        public PRCContentPRCBase ContentPRCBase { get { return _contentPRCBase; } private set { _contentPRCBase = value; } }
        
        /// <summary>
        /// The storage format of the picutre.  
        /// Either JPG, PNG, RGB, RGBA, BITMAP_RGB_BYTE, or BITMAP_RGBA_BYTE.  
        /// </summary>
        public int Format { get { return _format; } private set { _format = value; } }
        
        /// <summary>
        /// Index into global file structure's uncompressed files array for the raw bitmap data.
        /// </summary>
        public int UncompressedFileIndex { get { return _uncompressedFileIndex; } private set { _uncompressedFileIndex = value; } }
        
        /// <summary>
        /// Pixel width of the image
        /// </summary>
        public uint PixelWidth { get { return _pixelWidth; } private set { _pixelWidth = value; } }
        
        /// <summary>
        /// Pixel height of the image
        /// </summary>
        public uint PixelHeight { get { return _pixelHeight; } private set { _pixelHeight = value; } }
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// Sets all properties to their defaults.
        /// </summary>
        public PRCPicture()
            : base(703, false)
        {
            ContentPRCBase = null;
            Format = KEPRCPicture_PNG;
            UncompressedFileIndex = 0;
            PixelWidth = 0;
            PixelHeight = 0;
        }
        #endregion

        #region Private members

        private PRCContentPRCBase _contentPRCBase;
        private int _format;
        private int _uncompressedFileIndex;
        private uint _pixelWidth;
        private uint _pixelHeight;

        #endregion

        #region Reader

        internal static PRCPicture Read(PRCReader pReader)
        {
            if (pReader.ReadUnsignedInteger() != (uint)PRCTypes.PRC_TYPE_GRAPH_Picture)
                return null;

            pReader.Indent("Picture");

            PRCPicture pPicture = new PRCPicture();

            pPicture.ContentPRCBase = PRCContentPRCBase.Read(pReader, pPicture.IsReferenceable, pPicture);
            pPicture.Format = pReader.ReadInteger("Format");
            pPicture.UncompressedFileIndex = (int)pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("UncompressedFileIndex: " + pPicture.UncompressedFileIndex);
            pPicture.PixelWidth = pReader.ReadUnsignedInteger("PixelWidth");
            pPicture.PixelHeight = pReader.ReadUnsignedInteger("PixelHeight");

            pReader.Dedent("Picture");

            return pPicture;
        }
        #endregion
    }
}
