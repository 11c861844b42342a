using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Width, height and a one-byte pixel layout. Write emits them in the same order the block
    /// constructor reads them.
    /// </summary>
    public class U3DImateFormat
    {
        #region Types


        public  enum ImageFormatType : byte
        {
            /// <summary>
            /// Values 0x10, 0x11, 0x01, 0x0e and 0x0f match the luminance, luminance with alpha,
            /// alpha, red-green-blue and red-green-blue-alpha bit combinations in
            /// ImageChannelsType.
            /// </summary>
            luminance = 0x10,
            luminanceApha = 0x11,
            alpha = 0x01,
            rgb = 0x0e,
            rgba = 0x0f
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        public uint Width { get; private set; }
        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        public uint Height { get; private set; }
        /// <summary>
        /// Gets the type of the image.
        /// </summary>
        /// <value>The type of the image.</value>
        public ImageFormatType ImageType { get; private set; }

        #endregion

        #region WRITE

        /// <summary>
        /// Writes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Write( IU3DWriter writer )
        {
            writer.WriteU32( this.Width );
            writer.WriteU32( this.Height );
            writer.WriteU8( (byte) this.ImageType );
        }

        #endregion WRITE

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DImateFormat"/> class.
        /// </summary>
        /// <param name="pU3DBlock">The p U3D block.</param>
        public U3DImateFormat( U3DBlock pU3DBlock )
        {
            Width = pU3DBlock.ReadU32();
            Height = pU3DBlock.ReadU32();
            ImageType = (ImageFormatType) pU3DBlock.ReadU8();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DImateFormat"/> class.
        /// </summary>
        public U3DImateFormat()
        {
            // The default is an 8x8 RGB image, which matches the 192-byte default in
            // U3DImageCompressionFormat.
            this.Width = 8;
            this.Height = 8;
            this.ImageType = ImageFormatType.rgb;
        }
        #region JSON

        /// <summary>
        /// To the JSON.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void ToJSON( JsonTextWriter writer )
        {
            writer.WriteStartObject();
            writer.WritePropertyValue( "Width" , this.Width );
            writer.WritePropertyValue( "Height" , this.Height );
            writer.WritePropertyValue( "Image Type" , this.ImageType );            
            writer.WriteEndObject();
        }


        /// <summary>
        /// Parses the json.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void ParseJson( JObject obj )
        {
            this.Width = (uint) obj[ "Width" ];
            this.Height = (uint) obj[ "Height" ];
            // The value goes through uint to byte, so the JSON must hold the image type as a
            // number.
            this.ImageType = (ImageFormatType) (byte) (uint) obj[ "Image Type" ];
        }

        #endregion JSON

    }
}
