using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Describes how an image is stored: the codec, the channels, and either an embedded data
    /// length or an external URL.
    /// </summary>
    public class U3DImageCompressionFormat
    {
        #region image decode type
        /// <summary>
        /// Compression types for images inside u3d files
        /// </summary>
        public enum ImageDecodeType : byte
        {
            /// <summary>
            /// jpeg
            /// </summary>
            jpeg = 0x01,
            /// <summary>
            /// Png
            /// </summary>
            png = 0x02,
            /// <summary>
            /// jpeg8
            /// </summary>
            jpeg8 = 0x03,
            /// <summary>
            /// tiff
            /// </summary>
            tiff = 0x04
        }

        #endregion
        #region image channel type
        /// <summary>
        /// Available channels for an image
        /// </summary>
        [Flags]
        public enum ImageChannelsType : byte
        {
            /// <summary>
            /// alpha
            /// </summary>
            alpha = 0x01,
            /// <summary>
            /// blue
            /// </summary>
            blue = 0x02,
            /// <summary>
            /// green
            /// </summary>
            green = 0x04,
            /// <summary>
            /// red
            /// </summary>
            red = 0x08,
            /// <summary>
            /// lumninace
            /// </summary>
            lumninace = 0x10
        }
        #endregion
        #region Image Attributes

        /// <summary>
        /// With attribute 0 the image data is embedded and only its byte count follows.
        /// </summary>
        private const ushort IMAGE_ATTRIBUTE_DEFAULT  = 0x0000;
        /// <summary>
        /// With attribute 1 the image is external, and a URL count and that many URL strings follow
        /// in place of the byte count.
        /// </summary>
        private const ushort IMAGE_ATTRIBUTE_EXTERNAL = 0x0001;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the type of the compression.
        /// </summary>
        /// <value>The type of the compression.</value>
        public ImageDecodeType CompressionType { get; private set; }
        /// <summary>
        /// Gets the texture image channels.
        /// </summary>
        /// <value>The texture image channels.</value>
        public ImageChannelsType TextureImageChannels { get; private set; }
        /// <summary>
        /// Gets the image attributes.
        /// </summary>
        /// <value>The image attributes.</value>
        public ushort ImageAttributes { get; private set; }
        /// <summary>
        /// Gets the image data byte count.
        /// </summary>
        /// <value>The image data byte count.</value>
        public uint ImageDataByteCount { get; private set; }
        /// <summary>
        /// Gets the image URL count.
        /// </summary>
        /// <value>The image URL count.</value>
        public uint ImageURLCount { get; private set; }
        /// <summary>
        /// Gets the image URL.
        /// </summary>
        /// <value>The image URL.</value>
        public string ImageURL { get; private set; }

        private string[] m_aImageURLs;
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="U3DImageCompressionFormat"/> class.
        /// </summary>
        public U3DImageCompressionFormat()
        {
            this.CompressionType = ImageDecodeType.png;
            this.TextureImageChannels = ImageChannelsType.red | ImageChannelsType.green | ImageChannelsType.blue;
            this.ImageAttributes = 0x0000;
            // 8 × 8 pixels × 3 bytes = 192.
            this.ImageDataByteCount = 192; // In the case of an uncompressed 8x8 RGB24 texture.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DImageCompressionFormat"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        public U3DImageCompressionFormat( ImageDecodeType type )
        {
            this.CompressionType = type;
            this.TextureImageChannels = ImageChannelsType.red | ImageChannelsType.green | ImageChannelsType.blue;
            this.ImageAttributes = 0x0000;
            this.ImageDataByteCount = 192; // In the case of an uncompressed 8x8 RGB24 texture.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DImageCompressionFormat"/> class.
        /// </summary>
        /// <param name="pU3DBlock">The p U3D block.</param>
        public U3DImageCompressionFormat( U3DBlock pU3DBlock )
        {
            this.CompressionType = (ImageDecodeType) pU3DBlock.ReadU8();
            this.TextureImageChannels = (ImageChannelsType) pU3DBlock.ReadU8();

            this.ImageAttributes = pU3DBlock.ReadU16();
            // Any other attribute value reads no further fields, and Write and ToJSON likewise
            // skip them, so the stream stays consistent.
            switch ( this.ImageAttributes )
            {
                case IMAGE_ATTRIBUTE_DEFAULT:
                    this.ImageDataByteCount = pU3DBlock.ReadU32();
                    break;
                case IMAGE_ATTRIBUTE_EXTERNAL:
                    this.ImageURLCount = pU3DBlock.ReadU32();
                    m_aImageURLs = new string[ this.ImageURLCount ];
                    for ( int i = 0; i < m_aImageURLs.Length; i++ )
                    {
                        m_aImageURLs[ i ] = pU3DBlock.ReadString();
                    }
                    if ( m_aImageURLs.Length > 0 )
                    {
                        this.ImageURL = m_aImageURLs[ 0 ];
                    }
                    break;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Write( IU3DWriter writer )
        {
            writer.WriteU8( (byte) this.CompressionType );
            writer.WriteU8( (byte) this.TextureImageChannels );
            writer.WriteU16( this.ImageAttributes );

            switch ( this.ImageAttributes )
            {
                case IMAGE_ATTRIBUTE_DEFAULT:
                    writer.WriteU32( this.ImageDataByteCount );
                    break;
                case IMAGE_ATTRIBUTE_EXTERNAL:
                    writer.WriteU32( this.ImageURLCount );
                    if ( m_aImageURLs != null )
                    {
                        foreach ( string url in m_aImageURLs )
                        {
                            writer.WriteString( url );
                        }
                    }
                    else
                    {
                        writer.WriteString( this.ImageURL );
                    }
                    break;
            }
        }

        #endregion
        #region JSON

        /// <summary>
        /// To the JSON.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void ToJSON( JsonTextWriter writer )
        {
            writer.WriteStartObject();
            // The enum values are written here; ParseJson reads them back through a uint cast, so
            // they have to be stored as numbers in the JSON.
            writer.WritePropertyValue( "Compression Type" , this.CompressionType );
            writer.WritePropertyValue( "Texture Image Channels" , this.TextureImageChannels );
            writer.WritePropertyValue( "Image Attributes" , this.ImageAttributes );

            switch ( this.ImageAttributes )
            {
                case IMAGE_ATTRIBUTE_DEFAULT:
                    writer.WritePropertyValue( "Image Data Byte Count" , this.ImageDataByteCount );
                    break;
                case IMAGE_ATTRIBUTE_EXTERNAL:
                    writer.WritePropertyValue( "Image URL Count" , this.ImageURLCount );
                    writer.WritePropertyValue( "Image URL" , this.ImageURL );
                    break;
            }
            writer.WriteEndObject();
        }


        /// <summary>
        /// Parses the json.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void ParseJson( JObject obj )
        {
            // The value is read as uint and then narrowed to byte; anything above 255 keeps only
            // its low byte.
            this.CompressionType = (ImageDecodeType) (byte) (uint) obj[ "Compression Type" ];
            this.TextureImageChannels = (ImageChannelsType) (byte) (uint) obj[ "Texture Image Channels" ];
            this.ImageAttributes = (ushort) obj[ "Image Attributes" ];

            switch ( this.ImageAttributes )
            {
                case IMAGE_ATTRIBUTE_DEFAULT:
                    this.ImageDataByteCount = (uint) obj[ "Image Data Byte Count" ];
                    break;
                case IMAGE_ATTRIBUTE_EXTERNAL:
                    this.ImageURLCount = (uint) obj[ "Image URL Count" ];
                    this.ImageURL = (string) obj[ "Image URL" ];
                    break;
            }
        }
        #endregion JSON

    }
}
