/*
 * Defines the small records that U3D blocks embed: bounding volumes, resolution limits, colors,
 * face updates, image headers, quantization factors, joints, key frames, light attenuation and
 * line descriptions. Each reading constructor pulls fields from a U3DBlock in a fixed order, and
 * the matching Write pushes the same fields in the same order through an IU3DWriter, so the two
 * sides must change together. Several members use quantized difference coding: a predicted value
 * is subtracted, the difference is divided by an inverse-quantization step, signs are packed into
 * one byte, and magnitudes are written as compressed integers under separate contexts; reading
 * reverses this. The line description reads into and writes from its owning line set's Positions
 * and LineInfo arrays and bumps PositionCount and LineCount, so positions must be handled in
 * increasing index order.
 */
using System;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    #region BoundingBox, BoundingSphere

    /// <summary>
    /// Axis-aligned box held as six 32-bit floats, minimum corner then maximum corner, in the same
    /// order for reading and writing.
    /// </summary>
    public class U3DBoundingBox
    {
        public float MinX { get; private set; }
        public float MinY { get; private set; }
        public float MinZ { get; private set; }
        public float MaxX { get; private set; }
        public float MaxY { get; private set; }
        public float MaxZ { get; private set; }

        /// <summary>
        /// Consumes exactly 24 bytes' worth of floats (6 × 4); nothing checks that each minimum is
        /// below its maximum.
        /// </summary>
        internal U3DBoundingBox(U3DBlock pU3DBlock)
        {
            MinX = pU3DBlock.ReadF32();
            MinY = pU3DBlock.ReadF32();
            MinZ = pU3DBlock.ReadF32();
            MaxX = pU3DBlock.ReadF32();
            MaxY = pU3DBlock.ReadF32();
            MaxZ = pU3DBlock.ReadF32();
        }

        public void Write(IU3DWriter writer)
        {
            writer.WriteF32(MinX);
            writer.WriteF32(MinY);
            writer.WriteF32(MinZ);
            writer.WriteF32(MaxX);
            writer.WriteF32(MaxY);
            writer.WriteF32(MaxZ);
        }
    }

    /// <summary>
    /// Sphere held as a center point followed by a radius, four floats in both directions; the
    /// radius is taken as read, with no sign check.
    /// </summary>
    public class U3DBoundingSphere
    {
        public float CenterX { get; private set; }
        public float CenterY { get; private set; }
        public float CenterZ { get; private set; }
        public float Radius { get; private set; }

        internal U3DBoundingSphere(U3DBlock pU3DBlock)
        {
            CenterX = pU3DBlock.ReadF32();
            CenterY = pU3DBlock.ReadF32();
            CenterZ = pU3DBlock.ReadF32();
            Radius = pU3DBlock.ReadF32();
        }

        public void Write(IU3DWriter writer)
        {
            writer.WriteF32(CenterX);
            writer.WriteF32(CenterY);
            writer.WriteF32(CenterZ);
            writer.WriteF32(Radius);
        }
    }

    #endregion



    #region CLODDescription

    public class U3DCLODDescription
    {
        /// <summary>
        /// Gets or sets the minimum resolution.
        /// </summary>
        /// <value>The minimum resolution.</value>
        public uint MinimumResolution { get; set; }

        /// <summary>
        /// Gets or sets the final maximum resolution.
        /// </summary>
        /// <value>The final maximum resolution.</value>
        public uint FinalMaximumResolution { get; set; }

        /// <summary>
        /// Read class from the file
        /// </summary>
        /// <param name="pU3DBlock"></param>
        public U3DCLODDescription(U3DBlock pU3DBlock)
        {
            // Minimum resolution comes first in the stream, then the final maximum, matching the
            // order Write uses.
            MinimumResolution = pU3DBlock.ReadU32();
            FinalMaximumResolution = pU3DBlock.ReadU32();
        }

        /// <summary>
        /// Returns 8, two unsigned 32-bit fields of 4 bytes each; keep this in step with Write if a
        /// field is added.
        /// </summary>
        public int GetSize()
        {
            int dSize = 0;
            dSize += 2 * 4;
            return dSize;
        }

        /// <summary>
        /// Simply zero out this block
        /// </summary>
        public U3DCLODDescription()
        {
            MinimumResolution = 0;
            FinalMaximumResolution = 0;
        }

        #region IWriter Members

        public void Write(IU3DWriter writer)
        {
            writer.WriteU32(MinimumResolution);
            writer.WriteU32(FinalMaximumResolution);
        }

        #endregion

    }

    #endregion

    #region ColorR, RGBA, RGBX, U


    /// <summary>
    /// Stateless helpers that move Color4 values to and from blocks, either as plain floats or as
    /// quantized differences against a predicted color.
    /// </summary>
    public static class U3DColor
    {
        /// <summary>
        /// Return the default material color.
        /// </summary>
        public static Color4 GetDefault()
        {
            return new Color4(.75f, .75f, .75f);
        }

        /// <summary>
        /// Reads an RGB uncompressed color (12 bytes) from a block.
        /// </summary>
        public static Color4 ReadRGB(U3DBlock pU3DBlock)
        {
            // Reads exactly three floats (12 bytes) and no alpha, so the stream position advances
            // by three values only.
            float dRed = pU3DBlock.ReadF32();
            float dGreen = pU3DBlock.ReadF32();
            float dBlue = pU3DBlock.ReadF32();
            Color4 dReturn = new Color4(dRed, dGreen, dBlue);
            return dReturn;
        }

        /// <summary>
        /// Writes only red, green and blue; any alpha in the color is dropped, matching ReadRGB.
        /// </summary>
        public static void WriteRGB(Color4 color, IU3DWriter writer)
        {
            writer.WriteF32(color.Red);
            writer.WriteF32(color.Green);
            writer.WriteF32(color.Blue);
        }

        public static void WriteRGBA(Color4 color, IU3DWriter writer)
        {
            writer.WriteF32(color.Red);
            writer.WriteF32(color.Green);
            writer.WriteF32(color.Blue);
            writer.WriteF32(color.Alpha);
        }

        /// <summary>
        /// The stream holds red, green, blue, alpha in that order.
        /// </summary>
        public static Color4 ReadRGBA(U3DBlock pU3DBlock)
        {
            float dRed = pU3DBlock.ReadF32();
            float dGreen = pU3DBlock.ReadF32();
            float dBlue = pU3DBlock.ReadF32();
            float dAlpha = pU3DBlock.ReadF32();

            // The four-argument Color4 constructor takes alpha first, which is why the values are
            // reordered here rather than passed in reading order.
            return new Color4(dAlpha, dRed, dGreen, dBlue);
        }

        /// <summary>
        /// Encodes each channel as the number of quantization steps between the color and its
        /// prediction. Example with pInverseQuant 0.1: red 0.1 against a predicted 0.4 gives -3, so
        /// bit 1 of the sign byte is set and magnitude 3 is written; green 0.5 against 0.2 gives
        /// +3, sign bit clear, magnitude 3.
        /// </summary>
        public static void WriteRGBA(U3DBlock pU3DBlock, Color4 color, Color4 pPrediction, float pInverseQuant,
            Mirilix.U3D.Blocks.Compression.U3DContexts pCxSign, Mirilix.U3D.Blocks.Compression.U3DContexts pCxR,
            Mirilix.U3D.Blocks.Compression.U3DContexts pCxG, Mirilix.U3D.Blocks.Compression.U3DContexts pCxB, Mirilix.U3D.Blocks.Compression.U3DContexts pCxA)
        {
            byte dSign = 0;
            float dDifferenceR = 0;
            float dDifferenceG = 0;
            float dDifferenceB = 0;
            float dDifferenceA = 0;

            // Dividing by the step size turns the float difference into a count of steps; the
            // remainder is lost at the rounding below.
            dDifferenceR = (color.Red - pPrediction.Red) / pInverseQuant;
            dDifferenceG = (color.Green - pPrediction.Green) / pInverseQuant;
            dDifferenceB = (color.Blue - pPrediction.Blue) / pInverseQuant;
            dDifferenceA = (color.Alpha - pPrediction.Alpha) / pInverseQuant;

            // Sign bits are 1 for red, 2 for green, 4 for blue and 8 for alpha; each negative
            // difference is flipped so only a non-negative magnitude is stored.
            if (dDifferenceR < 0)
            {
                dSign = (byte)(dSign | 1);
                dDifferenceR *= -1;
            }
            if (dDifferenceG < 0)
            {
                dSign = (byte)(dSign | 2);
                dDifferenceG *= -1;
            }
            if (dDifferenceB < 0)
            {
                dSign = (byte)(dSign | 4);
                dDifferenceB *= -1;
            }
            if (dDifferenceA < 0)
            {
                dSign = (byte)(dSign | 8);
                dDifferenceA *= -1;
            }

            // The sign byte must precede the four magnitudes and the channels must stay in R, G,
            // B, A order, because ReadRGBA consumes them in exactly that sequence.
            pU3DBlock.WriteCompressedU8(pCxSign, dSign);
            // Math.Round on a double uses round-half-to-even by default, so 2.5 steps become 2 and
            // 3.5 become 4.
            pU3DBlock.WriteCompressedU32(pCxR, (uint)Math.Round(dDifferenceR));
            pU3DBlock.WriteCompressedU32(pCxG, (uint)Math.Round(dDifferenceG));
            pU3DBlock.WriteCompressedU32(pCxB, (uint)Math.Round(dDifferenceB));
            pU3DBlock.WriteCompressedU32(pCxA, (uint)Math.Round(dDifferenceA));
        }

        /// <summary>
        /// Inverse of the compressed WriteRGBA: reads the sign byte, then four magnitudes, and
        /// rebuilds each channel as prediction plus signed steps times pInverseQuant. Example: sign
        /// 1, red magnitude 3, step 0.1, predicted red 0.4 gives 0.4 − 0.3 = 0.1.
        /// </summary>
        public static Color4 ReadRGBA(U3DBlock pU3DBlock, Color4 pPrediction, float pInverseQuant,
            Mirilix.U3D.Blocks.Compression.U3DContexts pCxSign, Mirilix.U3D.Blocks.Compression.U3DContexts pCxR, Mirilix.U3D.Blocks.Compression.U3DContexts pCxG,
            Mirilix.U3D.Blocks.Compression.U3DContexts pCxB, Mirilix.U3D.Blocks.Compression.U3DContexts pCxA)
        {
            byte dSign = pU3DBlock.ReadCompressedU8(pCxSign);
            uint dDifferenceR = pU3DBlock.ReadCompressedU32(pCxR);
            uint dDifferenceG = pU3DBlock.ReadCompressedU32(pCxG);
            uint dDifferenceB = pU3DBlock.ReadCompressedU32(pCxB);
            uint dDifferenceA = pU3DBlock.ReadCompressedU32(pCxA);

            // Casting to long before negating keeps a magnitude of 3 as −3 instead of letting
            // unsigned arithmetic wrap it to a huge positive value.
            float dRed = pPrediction.Red + ((dSign & 1) > 0 ? (-(long)dDifferenceR) : dDifferenceR) * pInverseQuant;
            float dGreen = pPrediction.Green + ((dSign & 2) > 0 ? (-(long)dDifferenceG) : dDifferenceG) * pInverseQuant;
            float dBlue = pPrediction.Blue + ((dSign & 4) > 0 ? (-(long)dDifferenceB) : dDifferenceB) * pInverseQuant;
            float dAlpha = pPrediction.Alpha + ((dSign & 8) > 0 ? (-(long)dDifferenceA) : dDifferenceA) * pInverseQuant;
            // Alpha is passed first to match the Color4 constructor, the same as in the plain
            // ReadRGBA.
            return new Color4(dAlpha, dRed, dGreen, dBlue);
        }

        /// <summary>
        /// Fills the fourth slot with alpha, but ReadRGBX discards that slot, so alpha does not
        /// survive a write-then-read round trip.
        /// </summary>
        public static void WriteRGBX(Color4 color, IU3DWriter writer)
        {
            writer.WriteF32(color.Red);
            writer.WriteF32(color.Green);
            writer.WriteF32(color.Blue);
            writer.WriteF32(color.Alpha);
        }

        public static Color4 ReadRGBX(U3DBlock pU3DBlock)
        {
            float dRed = pU3DBlock.ReadF32();
            float dGreen = pU3DBlock.ReadF32();
            float dBlue = pU3DBlock.ReadF32();
            // The fourth float is still consumed so the stream stays positioned at the next field.
            pU3DBlock.ReadF32(); //reserved

            return new Color4(dRed, dGreen, dBlue);
        }
    }

    #endregion

    #region FaceUpdate

    /// <summary>
    /// Plain data holder with public fields and no reading or writing logic of its own; the
    /// existing field comments describe how each value is encoded.
    /// </summary>
    public class U3DFaceUpdate
    {
        public uint FaceIndex; // Compressed 32-bit unsigned integer with static context
        public uint CornerIndex; // Compressed 32-bit unsigned integer with static context
        public U3DFaceUpdateAttributeType Attribute; // Compressed 32-bit unsigned integer with static context, 0=undefined, 1=position, 2=normal, 3=diffuse, 4=specular, 5=texture 0
        public uint IncrValue; // Compressed 32-bit unsigned integer (Context = cUpdateresolution)
        public uint DecrValue; // Compressed 32-bit unsigned integer (Context = cUpdateresolution)

        public enum U3DFaceUpdateAttributeType : uint
        {
            Undefined = 0,
            Position = 1,
            Normal = 2,
            Diffuse = 3,
            Specular = 4,
            Tex0 = 5
        }
    }

    #endregion

    #region Image

    /// <summary>
    /// Header that says how one image is stored: compression type, channel set, an attributes
    /// selector, and then either an inline byte count or a list of URL strings depending on that
    /// selector.
    /// </summary>
    public class U3DImageCompressionFormat
    {
        /// <summary>
        /// Only the values 1 to 4 are named; any other byte is cast without a check.
        /// </summary>
        public ImageDecodeType CompressionType { get; private set; }
        /// <summary>
        /// Relevant only for type PNG_IMAGE
        /// </summary>
        public ImageChannelsType TextureImageChannels { get; private set; }
        public ushort ImageAttributes { get; private set; }
        public uint ImageDataByteCount { get; private set; }
        public uint ImageURLCount { get; private set; }
        public string ImageURL { get; private set; }
        /// <summary>
        /// Holds every URL read when ImageAttributes is 1; ImageURL exposes only the first, while
        /// Write emits all of them from this array.
        /// </summary>
        private string[] imageURLs;

        public enum ImageDecodeType : byte
        {
            jpeg = 1,
            png = 2,
            jpeg8 = 3,
            tiff = 4
        }

        [Flags()]
        public enum ImageChannelsType : byte
        {
            alpha = 0x01,
            blue = 0x02,
            green = 0x04,
            red = 0x08,
            lumninace = 0x10
        }

        /// <summary>
        /// Default header: PNG with red, green and blue channels, inline data (attributes 0) and a
        /// byte count of 192.
        /// </summary>
        public U3DImageCompressionFormat()
        {
            this.CompressionType = ImageDecodeType.png;
            this.TextureImageChannels = ImageChannelsType.blue | ImageChannelsType.green | ImageChannelsType.red;
            this.ImageAttributes = 0;
            this.ImageDataByteCount = 192;
        }

        public U3DImageCompressionFormat(U3DBlock pU3DBlock)
        {
            this.CompressionType = (ImageDecodeType)pU3DBlock.ReadU8();
            this.TextureImageChannels = (ImageChannelsType)pU3DBlock.ReadU8();
            this.ImageAttributes = pU3DBlock.ReadU16();
            // Attributes 0 means the data is inline and only its byte count follows; 1 means a
            // count of URL strings follows. Any other value reads nothing more, leaving
            // ImageDataByteCount at 0 and the URL fields unset.
            switch (this.ImageAttributes)
            {
                case 0:
                    this.ImageDataByteCount = pU3DBlock.ReadU32();
                    break;

                case 1:
                    this.ImageURLCount = pU3DBlock.ReadU32();
                    this.imageURLs = new string[this.ImageURLCount];
                    for (uint i = 0; i < this.ImageURLCount; i++)
                        this.imageURLs[i] = pU3DBlock.ReadString();
                    // With a count of zero the array is empty and ImageURL stays null.
                    if (this.ImageURLCount > 0)
                        this.ImageURL = this.imageURLs[0];
                    break;
            }
        }

        public void Write(IU3DWriter writer)
        {
            writer.WriteU8((byte)this.CompressionType);
            writer.WriteU8((byte)this.TextureImageChannels);
            writer.WriteU16((ushort)this.ImageAttributes);

            // Uses the same selector as the reading constructor, so a read-then-write round trip
            // emits the same sequence of fields.
            switch (this.ImageAttributes)
            {
                case 0:
                    writer.WriteU32(this.ImageDataByteCount);
                    break;

                case 1:
                    writer.WriteU32(this.ImageURLCount);
                    for (uint i = 0; i < this.ImageURLCount; i++)
                        writer.WriteString(this.imageURLs[i]);
                    break;
            }
        }
    }
    #endregion

    #region ImageFormat

    /// <summary>
    /// Image dimensions as two unsigned 32-bit values followed by a one-byte type code.
    /// </summary>
    public class U3DImateFormat
    {
        public uint Width { get; private set; }
        public uint Height { get; private set; }
        public ImageFormatType ImageType { get; private set; }

        /// <summary>
        /// The codes combine the ImageChannelsType bits: rgb 0x0E is red|green|blue
        /// (0x08|0x04|0x02), rgba 0x0F adds alpha 0x01, and luminanceApha 0x11 is luminance 0x10
        /// plus alpha.
        /// </summary>
        public enum ImageFormatType : byte
        {
            luminance = 0x10,
            luminanceApha = 0x11,
            alpha = 0x01,
            rgb = 0x0E,
            rgba = 0x0F
        }

        public void Write(IU3DWriter writer)
        {
            writer.WriteU32(Width);
            writer.WriteU32(Height);
            writer.WriteU8((byte)ImageType);
        }

        /// <summary>
        /// Reads width, height and type in the same order Write emits them; the type byte is cast
        /// without validation.
        /// </summary>
        public U3DImateFormat(U3DBlock pU3DBlock)
        {
            Width = pU3DBlock.ReadU32();
            Height = pU3DBlock.ReadU32();
            ImageType = (ImageFormatType)pU3DBlock.ReadU8();
        }

        /// <summary>
        /// Create an 8x8 RGB default image format.
        /// </summary>
        public U3DImateFormat()
        {
            Width = 8;
            Height = 8;
            ImageType = ImageFormatType.rgb;
        }
    }

    #endregion

    #region InverseQuantization

    /// <summary>
    /// Step sizes used to turn quantized step counts back into floats for positions, normals,
    /// texture coordinates and the two color kinds.
    /// </summary>
    public class U3DInverseQuantization
    {
        public float PositionInverseQuant { get; set; }
        public float NormalInverseQuant { get; set; }
        public float TextureCoordInverseQuant { get; set; }
        public float DiffuseColorInverseQuant { get; set; }
        public float SpecularColorInverseQuant { get; set; }

        public U3DInverseQuantization(U3DBlock pU3DBlock)
        {
            PositionInverseQuant = pU3DBlock.ReadF32();
            NormalInverseQuant = pU3DBlock.ReadF32();
            TextureCoordInverseQuant = pU3DBlock.ReadF32();
            DiffuseColorInverseQuant = pU3DBlock.ReadF32();
            SpecularColorInverseQuant = pU3DBlock.ReadF32();
            // A NaN position step is replaced by the normal step, so later position decoding never
            // multiplies by NaN from this field.
            if (float.IsNaN(this.PositionInverseQuant)) this.PositionInverseQuant = this.NormalInverseQuant;
        }

        /// <summary>
        /// Returns 20, five 4-byte floats, matching what Write emits.
        /// </summary>
        public int GetSize()
        {
            int dSize = 0;
            dSize += 5 * 4;
            return dSize;
        }

        /// <summary>
        /// Simply zero out this block
        /// </summary>
        public U3DInverseQuantization()
        {
            PositionInverseQuant = 0;
            NormalInverseQuant = 0;
            TextureCoordInverseQuant = 0;
            DiffuseColorInverseQuant = 0;
            SpecularColorInverseQuant = 0;
        }

        #region IWriter Members

        public void Write(IU3DWriter writer)
        {
            writer.WriteF32(this.PositionInverseQuant);
            writer.WriteF32(this.NormalInverseQuant);
            writer.WriteF32(this.TextureCoordInverseQuant);
            writer.WriteF32(this.DiffuseColorInverseQuant);
            writer.WriteF32(this.SpecularColorInverseQuant);
        }

        #endregion
    }

    #endregion

    #region Joint Type

    /// <summary>
    /// Joint used in (navigation resource and auxiliary geometry)
    /// </summary>
    public class U3DJoint
    {
        public float CenterU { get; set; } //Float 32-bit little-endian IEEE floating point value that specifies the U value of the center of the joint
        public float CenterV { get; set; } //Float 32-bit little-endian IEEE floating point value that specifies the V value of the center of the joint
        public float ScaleU { get; set; } //Float 32-bit little-endian IEEE floating point value that specifies the scale factor applied to U relative to the center
        public float ScaleV { get; set; } //Float 32-bit little-endian IEEE floating point value that specifies the scale factor applied to V relative to the center

        /// <summary>
        /// Reads center U, center V, scale U and scale V as four floats in that order; the class
        /// has no matching Write.
        /// </summary>
        public U3DJoint(U3DBlock pU3DBlock)
        {
            CenterU = pU3DBlock.ReadF32();
            CenterV = pU3DBlock.ReadF32();
            ScaleU = pU3DBlock.ReadF32();
            ScaleV = pU3DBlock.ReadF32();
        }
    }

    #endregion

    #region KeyFrame - For motion

    /// <summary>
    /// One motion key frame of time, displacement, rotation and scale, read either as absolute
    /// values or as differences from the previous frame.
    /// </summary>
    public class U3DKeyFrame
    {
        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        /// <value>The time.</value>
        public float Time { get; private set; }

        /// <summary>
        /// Gets or sets the displacement.
        /// </summary>
        /// <value>The displacement.</value>
        public Vector3 Displacement { get; private set; }

        /// <summary>
        /// Gets or sets the rotation.
        /// </summary>
        /// <value>The rotation.</value>
        public U3DRotationQuaternion Rotation { get; private set; }

        /// <summary>
        /// Gets or sets the scale.
        /// </summary>
        /// <value>The scale.</value>
        public Vector3 Scale { get; private set; }


        /// <summary>
        /// Associates with the motion resource description block 
        /// </summary>
        /// <param name="pU3DBlock"></param>
        public U3DKeyFrame(U3DBlock pU3DBlock)
        {
            // Absolute form: four fields read in sequence, with the vector and quaternion helpers
            // consuming their own components.
            Time = pU3DBlock.ReadF32();
            Displacement = U3DVector.ReadVector3(pU3DBlock);
            Rotation = new U3DRotationQuaternion(pU3DBlock);
            Scale = U3DVector.ReadVector3(pU3DBlock);
        }

        /// <summary>
        /// Associates with the motion resource description block, uses previous key frame for differential
        /// calculations as well as applying some inverse quantization
        /// </summary>
        /// <param name="pU3DBlock"></param>
        public U3DKeyFrame(U3DBlockMotionResource pU3DBlock, U3DMotionTrack pMotionTrack, U3DKeyFrame pKeyFrame)
        {
            // Differential form: pKeyFrame must be the previously decoded frame and must not be
            // null, since its time, displacement and scale serve as the predictions.
            byte dSign = pU3DBlock.ReadCompressedU8(Mirilix.U3D.Blocks.Compression.U3DContexts.cMotionSignTime);
            uint dDifferenceTime = pU3DBlock.ReadCompressedU32(Mirilix.U3D.Blocks.Compression.U3DContexts.cMotionDiffTime);
            // The sign and step count read above, together with the previous frame's time and the
            // block's time step, go to the block's InverseQuantization to rebuild this frame's
            // time.
            Time = pU3DBlock.InverseQuantization(pKeyFrame.Time, dSign, dDifferenceTime, pU3DBlock.TimeInverseQuant);
            Displacement = U3DVector.ReadVector3(pU3DBlock, pKeyFrame.Displacement, pMotionTrack.DisplacementInverseQuant,
                Mirilix.U3D.Blocks.Compression.U3DContexts.cMotionSignDisplacement, Mirilix.U3D.Blocks.Compression.U3DContexts.cMotionDiffDisplacement);
            // Rotation takes no value from pKeyFrame and uses the block-level rotation step,
            // unlike displacement and scale, which use per-track steps and the previous frame's
            // values.
            Rotation = new U3DRotationQuaternion(pU3DBlock, pU3DBlock.RotationInverseQuant, Mirilix.U3D.Blocks.Compression.U3DContexts.cMotionSignRotation, Mirilix.U3D.Blocks.Compression.U3DContexts.cMotionDiffRotation);
            Scale = U3DVector.ReadVector3(pU3DBlock, pKeyFrame.Scale, pMotionTrack.ScaleInverseQuant,
                Mirilix.U3D.Blocks.Compression.U3DContexts.cMotionSignScale, Mirilix.U3D.Blocks.Compression.U3DContexts.cMotionDiffScale);
        }
    }

    #endregion

    #region LightAttenuation

    /// <summary>
    /// Attenuation factors stored as three floats: constant, linear and quadratic.
    /// </summary>
    public class U3DLightAttenuation
    {
        /// <summary>
        /// Gets or sets the distance.
        /// </summary>
        /// <value>The distance.</value>
        public float Distance { get; private set; }

        /// <summary>
        /// Gets or sets the constant.
        /// </summary>
        /// <value>The constant.</value>
        public float Constant { get; private set; }

        /// <summary>
        /// Gets or sets the linear factor.
        /// </summary>
        /// <value>The linear factor.</value>
        public float LinearFactor { get; private set; }

        /// <summary>
        /// Gets or sets the quadratic factor.
        /// </summary>
        /// <value>The quadratic factor.</value>
        public float QuadraticFactor { get; private set; }

        /// <summary>
        /// Read class from the file
        /// </summary>
        /// <param name="pU3DBlock"></param>
        public U3DLightAttenuation(U3DBlock pU3DBlock)
        {
            // Reads constant, linear and quadratic in that order, the same order Write uses;
            // Distance is not part of the stream here.
            Constant = pU3DBlock.ReadF32();
            LinearFactor = pU3DBlock.ReadF32();
            QuadraticFactor = pU3DBlock.ReadF32();
        }

        #region IWriter Members

        public void Write(IU3DWriter writer)
        {
            writer.WriteF32(Constant);
            writer.WriteF32(LinearFactor);
            writer.WriteF32(QuadraticFactor);
        }

        #endregion
    }

    #endregion

    #region LineDescription
    /// <summary>
    /// One vertex of a line set, encoded as a position predicted from an earlier "split" position,
    /// plus an optional line record.
    /// </summary>
    public class U3DLineDescription
    {
        /// <summary>
        /// Gets or sets the split position count.
        /// </summary>
        /// <value>The split position count.</value>
        public uint SplitPositionCount { get; private set; }

        /// <summary>
        /// Creates a new line with the given position index
        /// </summary>
        /// <param name="position"></param>
        public U3DLineDescription(uint position)
        {
            // Points at the position just before the given index, clamped at 0: index 0 or 1 gives
            // 0, index 5 gives 4.
            this.SplitPositionCount = position < 2 ? 0 : (position - 1);
        }

        /// <summary>
        /// Write out the line description
        /// </summary>
        /// <param name="pU3DBlock"></param>
        /// <param name="pCurPos"></param>
        public void Write(U3DBlockLineSetContinuation pU3DBlock, uint pCurPos)
        {
            // Emits, in order: the split index, this position as a quantized difference from the
            // split position, a zero local-normal count, and a flag with an optional line record.
            // The reading constructor consumes the same sequence.
            try
            {
                Vector3 dZero = Vector3.Zero;
                U3DBlockLineSet dLineBlock = pU3DBlock.Owner;

                uint dTempPos = pCurPos;
                // Position 0 has no earlier point, so it is predicted from the zero vector and its
                // split index is coded against 1 instead of 0.
                if (pCurPos != 0)
                {
                    dZero = pU3DBlock.Owner.Positions[this.SplitPositionCount];
                }
                else
                {
                    dTempPos = 1;
                }
                // The first argument must equal what the reader passes to ReadCompressedStaticU32:
                // 1 at position 0, otherwise pCurPos.
                pU3DBlock.WriteCompressedStaticU32(dTempPos, this.SplitPositionCount);
                U3DVector.WriteVector3(pU3DBlock.Owner.Positions[pCurPos], pU3DBlock, dZero, dLineBlock.InverseQuantizationValues.PositionInverseQuant,
                    Mirilix.U3D.Blocks.Compression.U3DContexts.cPositionDiffSigns, Mirilix.U3D.Blocks.Compression.U3DContexts.cPositionDiffMagX, Mirilix.U3D.Blocks.Compression.U3DContexts.cPositionDiffMagY,
                    Mirilix.U3D.Blocks.Compression.U3DContexts.cPositionDiffMagZ);
                // No local normals are ever written; the reader would skip any that were present.
                pU3DBlock.WriteCompressedU32(Mirilix.U3D.Blocks.Compression.U3DContexts.cNumLocalNormals, 0);
                uint dOneLine = 0;
                if (pCurPos % 2 != 0)
                {
                    dOneLine = 1;
                }
                // The flag is coded with the cMotionSignTime context, and the reader uses that
                // same context for its line-record count.
                pU3DBlock.WriteCompressedU32(Mirilix.U3D.Blocks.Compression.U3DContexts.cMotionSignTime, dOneLine);
                if (dOneLine == 1)
                {
                    pU3DBlock.Owner.LineInfo[pCurPos / 2].Write(pU3DBlock, pCurPos, this.SplitPositionCount);
                }
            }
            catch (Exception dException)
            {
                throw dException;
            }
        }

        /// <summary>
        /// Read from input file
        /// </summary>
        /// <param name="pU3DBlock"></param>
        /// <param name="pCurPos"></param>
        internal U3DLineDescription(U3DBlockLineSetContinuation pU3DBlock, uint pCurPos)
        {
            // Decodes one position into Owner.Positions[pCurPos] and appends any line records.
            // Positions must be preallocated and read in increasing index order, because the
            // prediction reads an earlier slot.
            Vector3 dPrevious = Vector3.Zero;
            U3DBlockLineSet dLineBlock = pU3DBlock.Owner;

            if (pCurPos == 0)
            {
                // At position 0 the split index is coded against 1 and the prediction stays the
                // zero vector, mirroring Write.
                SplitPositionCount = pU3DBlock.ReadCompressedStaticU32(1);
            }
            else
            {
                SplitPositionCount = pU3DBlock.ReadCompressedStaticU32(pCurPos);
                dPrevious = pU3DBlock.Owner.Positions[SplitPositionCount];
            }

            pU3DBlock.Owner.Positions[pCurPos] = U3DVector.ReadVector3(pU3DBlock, dPrevious,
                dLineBlock.InverseQuantizationValues.PositionInverseQuant,
                Mirilix.U3D.Blocks.Compression.U3DContexts.cPositionDiffSigns, Mirilix.U3D.Blocks.Compression.U3DContexts.cPositionDiffMagX, Mirilix.U3D.Blocks.Compression.U3DContexts.cPositionDiffMagY,
                Mirilix.U3D.Blocks.Compression.U3DContexts.cPositionDiffMagZ);

            // Counts each decoded position, so PositionCount reaches pCurPos + 1 once positions
            // are read in order from 0.
            pU3DBlock.Owner.PositionCount++;

            uint dNumNormal = pU3DBlock.ReadCompressedU32(Mirilix.U3D.Blocks.Compression.U3DContexts.cNumLocalNormals);

            // Local normals are decoded only to move the stream past them; their values are
            // discarded.
            for (int i = 0; i < dNumNormal; i++)
            {
                //Advance passed these because they aren't supported yet
                U3DVector.ReadVector3(pU3DBlock, dPrevious,
                    dLineBlock.InverseQuantizationValues.NormalInverseQuant,
                    Mirilix.U3D.Blocks.Compression.U3DContexts.cNormalDiffSigns, Mirilix.U3D.Blocks.Compression.U3DContexts.cNormalDiffMagX, Mirilix.U3D.Blocks.Compression.U3DContexts.cNormalDiffMagY,
                    Mirilix.U3D.Blocks.Compression.U3DContexts.cNormalDiffMagZ);
            }

            uint dLineAttr = pU3DBlock.ReadCompressedU32(Mirilix.U3D.Blocks.Compression.U3DContexts.cMotionSignTime);

            // Each record is appended after those already stored, at LineInfo[LineCount + i];
            // LineCount is advanced once after the loop, so the indexes in this loop stay based on
            // the old count.
            for (int i = 0; i < dLineAttr; i++)
            {
                //Advance past the attribute
                pU3DBlock.Owner.LineInfo[pU3DBlock.Owner.LineCount + i] = new U3DNewLineInfo(pU3DBlock, pCurPos, SplitPositionCount);
            }

            pU3DBlock.Owner.LineCount += dLineAttr;
        }
    }

    #endregion
}
