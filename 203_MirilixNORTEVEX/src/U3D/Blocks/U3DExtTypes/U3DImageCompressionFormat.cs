/*
 * Describes how one image is stored: its compression type, which color channels it carries, and
 * either the byte count of inline data or a list of URL strings. The stream constructor and Write
 * share one layout: a byte for the type, a byte for the channel flags, and a 16-bit attributes
 * value that selects which tail follows. The parameterless constructor prepares an inline PNG with
 * red, green and blue channels.
 */
using System;
using Mirilix.Core.Utilities;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DImageCompressionFormat
    {
        private ImageDecodeType compressionType;
        private ImageChannelsType textureImageChannels;
        private ushort imageAttributes;
        private uint imageDataByteCount;
        private uint imageURLCount;
        private string imageURL;
        /// <summary>
        /// Holds every URL read from the stream, of which ImageURL exposes only the first; it stays
        /// null when no URL list was read.
        /// </summary>
        private string[] imageURLs;

        public ImageDecodeType CompressionType
        {
            get { return this.compressionType; }
            private set { this.compressionType = value; }
        }
        public ImageChannelsType TextureImageChannels
        {
            get { return this.textureImageChannels; }
            private set { this.textureImageChannels = value; }
        }
        /// <summary>
        /// If ImageAttributes is set to 1 then it means image URL reference is present.
        /// </summary>
        public ushort ImageAttributes
        {
            get { return this.imageAttributes; }
            private set { this.imageAttributes = value; }
        }
        public uint ImageDataByteCount
        {
            get { return this.imageDataByteCount; }
            private set { this.imageDataByteCount = value; }
        }
        public uint ImageURLCount
        {
            get { return this.imageURLCount; }
            private set { this.imageURLCount = value; }
        }
        public string ImageURL
        {
            get { return this.imageURL; }
            private set { this.imageURL = value; }
        }

        public U3DImageCompressionFormat()
        {
            this.CompressionType = ImageDecodeType.png;
            // With the flag values declared below, this combination is 0x8 | 0x4 | 0x2, that is
            // 0x0E.
            this.TextureImageChannels = ImageChannelsType.red | ImageChannelsType.green | ImageChannelsType.blue;
            this.ImageAttributes = 0;
            this.ImageDataByteCount = 192;
        }

        public U3DImageCompressionFormat(U3DBlock pU3DBlock)
        {
            this.CompressionType = (ImageDecodeType)pU3DBlock.ReadU8();
            this.TextureImageChannels = (ImageChannelsType)pU3DBlock.ReadU8();
            this.ImageAttributes = pU3DBlock.ReadU16();

            // Attributes 0 means inline data and 1 means a URL list; any other value reads nothing
            // more, leaving both the byte count and the URL fields at their defaults.
            if (this.ImageAttributes == 0)
            {
                this.ImageDataByteCount = pU3DBlock.ReadU32();
            }
            else if (this.ImageAttributes == 1)
            {
                this.ImageURLCount = pU3DBlock.ReadU32();
                // The array is sized from the count in the stream before each string is read in
                // order, and ImageURL is set only when at least one URL exists.
                this.imageURLs = new string[this.ImageURLCount];
                for (uint i = 0; i < this.ImageURLCount; i++)
                    this.imageURLs[i] = pU3DBlock.ReadString();
                if (this.ImageURLCount > 0)
                    this.ImageURL = this.imageURLs[0];
            }
        }

        public void Write(IU3DWriter writer)
        {
            writer.WriteU8((byte)this.CompressionType);
            writer.WriteU8((byte)this.TextureImageChannels);
            writer.WriteU16(this.ImageAttributes);

            // Chooses the tail by the same attributes value the reader used, so an object built
            // from a stream writes back the layout it came from.
            if (ImageAttributes == 0)
            {
                writer.WriteU32(this.ImageDataByteCount);
            }
            else if (ImageAttributes == 1)
            {
                writer.WriteU32(this.ImageURLCount);
                for (uint i = 0; i < this.ImageURLCount; i++)
                    writer.WriteString(this.imageURLs[i]);
            }
        }

        [Flags]
        public enum ImageChannelsType : byte
        {
            alpha = 0x1,
            blue = 0x2,
            green = 0x4,
            red = 0x8,
            lumninace = 0x10,
        }
        public enum ImageDecodeType : byte
        {
            jpeg = 1,
            png = 2,
            jpeg8 = 3,
            tiff = 4,
        }
    }
}
