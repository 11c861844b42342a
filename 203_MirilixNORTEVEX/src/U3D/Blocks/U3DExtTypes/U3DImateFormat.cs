/*
 * Holds an image's width, height and pixel format, read from or written to a block as two unsigned
 * 32-bit values followed by one byte, nine bytes in all. The parameterless constructor gives an 8
 * by 8 RGB image.
 */
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// There is no headers pointing to the raw image data. Users need to be able to parse the images.
    /// </summary>
    public class U3DImateFormat
    {
        private uint width;
        private uint height;
        private ImageFormatType imageType;

        public uint Width
        {
            get { return this.width; }
            private set { this.width = value; }
        }
        public uint Height
        {
            get { return this.height; }
            private set { this.height = value; }
        }
        public ImageFormatType ImageType
        {
            get { return this.imageType; }
            private set { this.imageType = value; }
        }

        public void Write(IU3DWriter writer)
        {
            writer.WriteU32(this.Width);
            writer.WriteU32(this.Height);
            writer.WriteU8((byte)this.ImageType);
        }

        public U3DImateFormat(U3DBlock pU3DBlock)
        {
            this.Width = pU3DBlock.ReadU32();
            this.Height = pU3DBlock.ReadU32();
            this.ImageType = (ImageFormatType)pU3DBlock.ReadU8();
        }

        public U3DImateFormat()
        {
            this.Width = 8;
            this.Height = 8;
            this.ImageType = ImageFormatType.rgb;
        }

        /// <summary>
        /// These values line up with the channel flags of U3DImageCompressionFormat: rgb is 0xE
        /// (red, green, blue), rgba adds alpha to make 0xF, and luminanceApha is luminance 0x10
        /// plus alpha 0x01.
        /// </summary>
        public enum ImageFormatType : byte
        {
            luminance = (0x10),
            luminanceApha = (0x11),
            alpha = (0x01),
            rgb = (0xE),
            rgba = (0xF),
        }

    }
}
