/*
 * Reads and writes one mesh block: a name, a list of shading descriptions, a header of presence
 * flags and counts, then the position, normal, diffuse, specular and texture-coordinate arrays,
 * and finally per-face index arrays that point into those arrays. Each array is kept together with
 * the encoding it was read with, or the default chosen at construction, so WriteData can re-emit
 * parsed data with the same quantization and packer family. Floats are stored raw or quantized
 * against a range, and normals are stored as two angles. Every integer stream has a one-byte type
 * header followed by a fixed-width, RH39, arithmetic or UICI1 payload, and new arrays keep the
 * shortest of four candidates. ParseData and WriteData must visit fields in the same order,
 * because float arrays carry no length of their own and are sized only by the counts in the
 * header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Newtonsoft.Json;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    /// <summary>
    /// The block is its own reader and writer: ParseData and WriteData pass this to the nested
    /// encoders. Every encoded byte therefore goes through the block's own IU3DReader and
    /// IU3DWriter members.
    /// </summary>
    public class U3DBlockRightHemisphere : U3DBlock
    {
        public static bool round2 = false;
        public static int debugIndex = -1;
        public static bool export = false;

        /// <summary>
        /// Each field pairs a decoded array with its encoding. A null field means the block has no
        /// such array, and the accessors further down turn that into an empty array or null.
        /// </summary>
        private EncodedVectorArray _encodedPositions;
        private EncodedVectorArray _encodedNormals;
        private EncodedColorArray _encodedDiffuse;
        private EncodedColorArray _encodedSpecular;
        private EncodedColorArray _encodedTexCoords;
        private EncodedUIntArray _encodedFaceMaterialIDs;
        /// <summary>
        /// Face index arrays hold three entries per face in corner order, and each entry indexes
        /// the matching value array. The texture index array holds three entries per face per
        /// texture layer.
        /// </summary>
        private EncodedUIntArray _encodedPositionFaceIndices;
        private EncodedUIntArray _encodedNormalFaceIndices;
        private EncodedUIntArray _encodedDiffuseFaceIndices;
        private EncodedUIntArray _encodedSpecularFaceIndices;
        private EncodedUIntArray _encodedTexCoordFaceIndices;

        #region Helper Classes

        /// <summary>
        /// A Vector-Array with the information needed to encode the array.
        /// </summary>
        internal class EncodedVectorArray
        {
            public BBVector3[] Array;
            public AVectorArrayEncoding Encoding;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="array">The vector array values.</param>
            /// <param name="encoding">The vector array encoding.</param>
            public EncodedVectorArray(BBVector3[] array, AVectorArrayEncoding encoding)
            {
                Array = array;
                Encoding = encoding;
            }

            /// <summary>
            /// Writes the vector array to the file.
            /// </summary>
            /// <param name="writer">The 3D writer.</param>
            public void Write(U3DBlockRightHemisphere writer)
            {
                // The encoding writes its own type byte first, and AVectorArrayEncoding.ReadArray
                // dispatches on that byte.
                Encoding.Encode(writer, Array);
            }
        }

        /// <summary>
        /// A single encoding of a vector array.
        /// </summary>
        internal abstract class AVectorArrayEncoding
        {
            /// <summary>
            /// Implementations write a one-byte type tag before their data, and ReadArray below
            /// chooses the decoder from that same tag.
            /// </summary>
            public abstract void Encode(IU3DWriter writer, BBVector3[] array);
            /// <summary>
            /// Reads the type byte and decodes count vectors with the matching float scheme. It
            /// returns them with an encoding object built from what was read, so a later write
            /// reproduces the same per-axis quant counts and integer packers.
            /// </summary>
            internal static EncodedVectorArray ReadArray(IU3DReader reader, uint count)
            {
                var values = new BBVector3[count];
                AVectorArrayEncoding encoding = null;

                var encodingType = reader.ReadU8();
                switch(encodingType)
                {
                    case 0:
                        // Types 0 and 2 store the axes planar: all X values, then all Y, then all
                        // Z, each as its own float array of count entries.
                        var x0 = FloatArrayEncodingType0.ReadArray(reader, count);
                        var y0 = FloatArrayEncodingType0.ReadArray(reader, count);
                        var z0 = FloatArrayEncodingType0.ReadArray(reader, count);
                        for(var n = 0; n < count; ++n)
                            values[n] = new BBVector3(x0.Array[n], y0.Array[n], z0.Array[n]);
                        encoding = new VectorArrayEncodingType0();
                        break;
                    case 2:
                        var x2 = FloatArrayEncodingType2.ReadArray(reader, count);
                        var y2 = FloatArrayEncodingType2.ReadArray(reader, count);
                        var z2 = FloatArrayEncodingType2.ReadArray(reader, count);
                        for(var n = 0; n < count; ++n)
                            values[n] = new BBVector3(x2.Array[n], y2.Array[n], z2.Array[n]);
                        // Keeps the three per-axis encodings, with the quant counts and packers
                        // found in the stream, for rewriting.
                        encoding = new VectorArrayEncodingType2(x2.Encoding, y2.Encoding, z2.Encoding);
                        break;
                    case 3:
                        const int valuesPerVector = 2;
                        // Type 3 stores one angle stream of 2 × count values. The first count
                        // entries are azimuths φ and the next count entries are polar angles θ,
                        // the same layout VectorArrayEncodingType3.Encode writes.
                        var sphericalValues = FloatArrayEncodingType3.ReadArray(reader, valuesPerVector * count);
                        var halfCount = (int)count;
                        for(var n = 0; n < count; ++n)
                        {
                            // Converts spherical to Cartesian coordinates: x = sin θ cos φ, y =
                            // sin θ sin φ, z = cos θ. For φ = 0 and θ = π/2 this gives (1, 0, 0).
                            // No length is stored, so decoded vectors have length one.
                            values[n] = new BBVector3(
                                Math.Sin(sphericalValues.Array[halfCount + n]) * Math.Cos(sphericalValues.Array[n]),
                                Math.Sin(sphericalValues.Array[halfCount + n]) * Math.Sin(sphericalValues.Array[n]),
                                Math.Cos(sphericalValues.Array[halfCount + n]));
                        }
                        encoding = new VectorArrayEncodingType3(sphericalValues.Encoding);
                        break;
                }

                return new EncodedVectorArray(values, encoding);
            }
        }
        /// <summary>
        /// Writes vectors as uncompressed 32-bit floats, casting each component to float.
        /// </summary>
        private class VectorArrayEncodingType0 : AVectorArrayEncoding
        {
            private FloatArrayEncodingType0 encoding = new FloatArrayEncodingType0();
            public override void Encode(IU3DWriter writer, BBVector3[] array)
            {
                var xs = new float[array.Length];
                var ys = new float[array.Length];
                var zs = new float[array.Length];
                for(var index = 0; index < array.Length; ++index)
                {
                    xs[index] = (float)array[index].X;
                    ys[index] = (float)array[index].Y;
                    zs[index] = (float)array[index].Z;
                }

                // Type tag 0 in a single byte, read back by ReadU8 in
                // AVectorArrayEncoding.ReadArray.
                writer.WriteUIntWithByteCount(0, 1);
                this.encoding.Encode(writer, xs);
                this.encoding.Encode(writer, ys);
                this.encoding.Encode(writer, zs);
            }
        }
        /// <summary>
        /// Quantizes each axis separately against its own min and max. The parameterless
        /// constructor is the default for newly built positions: 10000 quants per axis with best-of
        /// integer packing.
        /// </summary>
        private class VectorArrayEncodingType2 : AVectorArrayEncoding
        {
            private FloatArrayEncodingType2 _encodingX;
            private FloatArrayEncodingType2 _encodingY;
            private FloatArrayEncodingType2 _encodingZ;
            public VectorArrayEncodingType2()
            {
                _encodingX = new FloatArrayEncodingType2();
                _encodingY = new FloatArrayEncodingType2();
                _encodingZ = new FloatArrayEncodingType2();
            }
            /// <summary>
            /// Used after parsing, so each axis keeps the quant count and packer it was read with.
            /// </summary>
            public VectorArrayEncodingType2(AFloatArrayEncoding x, AFloatArrayEncoding y, AFloatArrayEncoding z)
            {
                _encodingX = x as FloatArrayEncodingType2;
                _encodingY = y as FloatArrayEncodingType2;
                _encodingZ = z as FloatArrayEncodingType2;
            }
            public override void Encode(IU3DWriter writer, BBVector3[] array)
            {
                var xs = new float[array.Length];
                var ys = new float[array.Length];
                var zs = new float[array.Length];
                for(var index = 0; index < array.Length; ++index)
                {
                    xs[index] = (float)array[index].X;
                    ys[index] = (float)array[index].Y;
                    zs[index] = (float)array[index].Z;
                }

                // Writes tag 2, then the X, Y and Z streams in the order ReadArray consumes them.
                writer.WriteUIntWithByteCount(2, 1);
                _encodingX.Encode(writer, xs);
                _encodingY.Encode(writer, ys);
                _encodingZ.Encode(writer, zs);
            }
        }
        /// <summary>
        /// Stores unit vectors as two quantized angles that share one stream. New normals are
        /// written this way.
        /// </summary>
        internal class VectorArrayEncodingType3 : AVectorArrayEncoding
        {
            private FloatArrayEncodingType3 _encoding;
            public VectorArrayEncodingType3()
            {
                // The default uses 10000 quants over a full turn and a null packer, which
                // FloatArrayEncodingType3 replaces with best-of.
                _encoding = new FloatArrayEncodingType3(AFloatArrayEncoding.DefaultNumQuants, null);
            }
            public VectorArrayEncodingType3(AFloatArrayEncoding encoding)
            {
                _encoding = encoding as FloatArrayEncodingType3;
            }
            public override void Encode(IU3DWriter writer, BBVector3[] array)
            {
                var count = array.Length;
                // Planar layout: φ values occupy [0, count) and θ values occupy [count, 2 ×
                // count).
                var floatArray = new float[array.Length * 2];
                var doublePI = 2 * Math.PI;
                for(var n = 0; n < array.Length; ++n)
                {
                    var v = array[n];
                    // θ is the angle from +Z. Math.Acos yields [0, π] and returns NaN when |Z|
                    // exceeds 1, so input vectors must be normalized.
                    var θ = Math.Acos(v.Z);
                    // Atan2 gives (−π, π], and negative results are shifted by 2π so every stored
                    // φ lies in [0, 2π) as FloatArrayEncodingType3 expects. Example: (0, −1, 0)
                    // gives −π/2, which is stored as 3π/2.
                    var φ = Math.Atan2(v.Y, v.X);
                    if(φ < 0)
                        φ += doublePI;
                    if(θ < 0)
                        θ += doublePI;
                    floatArray[n] = (float)φ;
                    floatArray[count + n] = (float)θ;
                }

                // Writes tag 3, followed by a single angle stream holding both halves.
                writer.WriteUIntWithByteCount(3, 1);
                _encoding.Encode(writer, floatArray);
            }
        }

        /// <summary>
        /// A Color-Array with the information needed to encode the array.
        /// </summary>
        private class EncodedColorArray
        {
            public BBColor4[] Array;
            public AColorArrayEncoding Encoding;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="array">The color array values.</param>
            /// <param name="encoding">The color array encoding.</param>
            public EncodedColorArray(BBColor4[] array, AColorArrayEncoding encoding = null)
            {
                Array = array;
                Encoding = encoding ?? new ColorArrayEncodingType2();
            }

            /// <summary>
            /// Writes the color array to the file.
            /// </summary>
            /// <param name="writer">The 3D writer.</param>
            public void Write(U3DBlockRightHemisphere writer)
            {
                Encoding.Encode(writer, Array);
            }
        }
        private abstract class AColorArrayEncoding
        {
            public abstract void Encode(U3DBlockRightHemisphere writer, BBColor4[] array);
            /// <summary>
            /// Uses the same tag scheme as vectors, with four planar channel arrays. An
            /// unrecognised tag reads nothing more and leaves the colors at default. The
            /// EncodedColorArray constructor then falls back to type 2 encoding.
            /// </summary>
            internal static EncodedColorArray ReadArray(IU3DReader reader, uint count)
            {
                var colors = new BBColor4[count];
                AColorArrayEncoding encoding = null;

                var encodingType = reader.ReadU8();
                switch(encodingType)
                {
                    case 0:
                        var r0 = FloatArrayEncodingType0.ReadArray(reader, count);
                        var g0 = FloatArrayEncodingType0.ReadArray(reader, count);
                        var b0 = FloatArrayEncodingType0.ReadArray(reader, count);
                        var a0 = FloatArrayEncodingType0.ReadArray(reader, count);
                        for(var n = 0; n < count; ++n)
                            colors[n] = new BBColor4(a0.Array[n], r0.Array[n], g0.Array[n], b0.Array[n]);
                        encoding = new ColorArrayEncodingType0();
                        break;
                    case 2:
                        var r2 = FloatArrayEncodingType2.ReadArray(reader, count);
                        var g2 = FloatArrayEncodingType2.ReadArray(reader, count);
                        var b2 = FloatArrayEncodingType2.ReadArray(reader, count);
                        var a2 = FloatArrayEncodingType2.ReadArray(reader, count);
                        for(var n = 0; n < count; ++n)
                            colors[n] = new BBColor4(a2.Array[n], r2.Array[n], g2.Array[n], b2.Array[n]);
                        // Keeps the four channel encodings as read, for rewriting.
                        encoding = new ColorArrayEncodingType2(r2.Encoding, g2.Encoding, b2.Encoding, a2.Encoding);
                        break;
                }

                return new EncodedColorArray(colors, encoding);
            }
        }
        /// <summary>
        /// Writes colors as four planar arrays of raw 32-bit floats under tag 0.
        /// </summary>
        class ColorArrayEncodingType0 : AColorArrayEncoding
        {
            private FloatArrayEncodingType0 encoding = new FloatArrayEncodingType0();
            public override void Encode(U3DBlockRightHemisphere writer, BBColor4[] array)
            {
                var reds = new float[array.Length];
                var greens = new float[array.Length];
                var blues = new float[array.Length];
                var alphas = new float[array.Length];

                for(var index = 0; index < array.Length; ++index)
                {
                    reds[index] = (float)array[index].Red;
                    greens[index] = (float)array[index].Green;
                    blues[index] = (float)array[index].Blue;
                    alphas[index] = (float)array[index].Alpha;
                }

                writer.WriteUIntWithByteCount(0, 1);
                this.encoding.Encode(writer, reds);
                this.encoding.Encode(writer, greens);
                this.encoding.Encode(writer, blues);
                this.encoding.Encode(writer, alphas);
            }
        }
        /// <summary>
        /// Per-channel min/max quantization under tag 2. This is the default for new diffuse,
        /// specular and texture-coordinate arrays.
        /// </summary>
        private class ColorArrayEncodingType2 : AColorArrayEncoding
        {
            private AFloatArrayEncoding _encodingR;
            private AFloatArrayEncoding _encodingG;
            private AFloatArrayEncoding _encodingB;
            private AFloatArrayEncoding _encodingA;
            public ColorArrayEncodingType2()
            {
                _encodingR = new FloatArrayEncodingType2();
                _encodingG = new FloatArrayEncodingType2();
                _encodingB = new FloatArrayEncodingType2();
                _encodingA = new FloatArrayEncodingType2();
            }
            public ColorArrayEncodingType2(AFloatArrayEncoding r, AFloatArrayEncoding g, AFloatArrayEncoding b, AFloatArrayEncoding a)
            {
                _encodingR = r;
                _encodingG = g;
                _encodingB = b;
                _encodingA = a;
            }
            public override void Encode(U3DBlockRightHemisphere writer, BBColor4[] array)
            {
                var reds = new float[array.Length];
                var greens = new float[array.Length];
                var blues = new float[array.Length];
                var alphas = new float[array.Length];

                for(var index = 0; index < array.Length; ++index)
                {
                    reds[index] = (float)array[index].Red;
                    greens[index] = (float)array[index].Green;
                    blues[index] = (float)array[index].Blue;
                    alphas[index] = (float)array[index].Alpha;
                }
                // The tag byte precedes the four channel streams. The order must stay R, G, B, A
                // to match ReadArray.
                writer.WriteUIntWithByteCount(2, 1);

                _encodingR.Encode(writer, reds);
                _encodingG.Encode(writer, greens);
                _encodingB.Encode(writer, blues);
                _encodingA.Encode(writer, alphas);
            }
        }

        /// <summary>
        /// A Float-Array with the information needed to encode the array.
        /// </summary>
        private class EncodedFloatArray
        {
            public float[] Array;
            public AFloatArrayEncoding Encoding;
            public EncodedFloatArray()
            {
            }
            public EncodedFloatArray(float[] array, AFloatArrayEncoding encoding)
            {
                Array = array;
                Encoding = encoding;
            }
        }

        internal abstract class AFloatArrayEncoding
        {
            /// <summary>
            /// Quant count for new arrays: a quantized value is an integer from 0 to 10000, so the
            /// packers see 10001 possible symbols.
            /// </summary>
            public const int DefaultNumQuants = 10000;
            public readonly int EncodingType;
            public abstract void Encode(IU3DWriter writer, float[] array);
        }
        class FloatArrayEncodingType0 : AFloatArrayEncoding
        {
            /// <summary>
            /// No header is written: the reader knows the length from the block's counts, so
            /// exactly array.Length floats follow.
            /// </summary>
            public override void Encode(IU3DWriter writer, float[] array)
            {
                foreach(var value in array)
                    writer.WriteF32(value);
            }
            public static EncodedFloatArray ReadArray(IU3DReader reader, uint count)
            {
                var array = new float[count];
                for(var n = 0; n < count; ++n)
                    array[n] = reader.ReadF32();
                return new EncodedFloatArray(array, new FloatArrayEncodingType0());
            }
        }
        private class FloatArrayEncodingType2 : AFloatArrayEncoding
        {
            public uint NumQuants;
            public readonly AUIntArrayEncoding UIntEncoding;
            /// <summary>
            /// A null packer becomes best-of, which tries four integer encodings and keeps the
            /// shortest.
            /// </summary>
            public FloatArrayEncodingType2(uint numQuants = DefaultNumQuants, AUIntArrayEncoding uIntEncoding = null)
            {
                NumQuants = numQuants;
                UIntEncoding = uIntEncoding ?? new UIntArrayEncodingBestOf();
            }

            /// <summary>
            /// Writes min and max, then, unless all values are equal, the quant count and each
            /// value's bucket (f − min) × NumQuants / diff, truncated. Example: min 0, max 2,
            /// NumQuants 10000 and f = 0.5 give 2500. f = max gives 10000, hence NumQuants + 1
            /// symbols.
            /// </summary>
            public override void Encode(IU3DWriter writer, float[] array)
            {
                // An empty array leaves min at Single.MaxValue and max at Single.MinValue. Because
                // they differ, a quant count and an empty integer stream still follow.
                var min = Single.MaxValue;
                var max = Single.MinValue;
                foreach(var value in array)
                {
                    min = Math.Min(min, value);
                    max = Math.Max(max, value);
                }

                writer.WriteF32(min);
                writer.WriteF32(max);

                // A constant array is fully described by min and max. ReadArray stops at the same
                // point and fills every slot with min.
                if(min == max)
                    return;

                var diff = max - min;
                writer.WriteU32(NumQuants);
                var uints = array.Select(f => (uint)(((f - min) * NumQuants) / diff)).ToArray();
                UIntEncoding.Encode(writer, uints, NumQuants + 1U);
            }

            /// <summary>
            /// Reverses Encode: value = min + q × (max − min) / numQuants. With min 0, max 2 and
            /// numQuants 10000, q = 2500 gives 0.5. Precision is one bucket, (max − min) /
            /// numQuants.
            /// </summary>
            public static EncodedFloatArray ReadArray(IU3DReader reader, uint count)
            {
                // This encoding survives only when the array is constant, and it keeps the default
                // quant count for rewriting.
                var encoding = new FloatArrayEncodingType2(DefaultNumQuants, new UIntArrayEncodingStandard());
                var array = new float[count];
                var min = reader.ReadF32();
                var max = reader.ReadF32();

                if(min == max)
                {
                    for(var n = 0; n < count; ++n)
                        array[n] = min;
                }
                else
                {
                    var diff = max - min;
                    var numQuants = reader.ReadU32();

                    // numQuants + 1 is the symbol range passed to the packer, matching the
                    // indexedCount Encode used.
                    var encodedUints = AUIntArrayEncoding.ReadUIntArray(reader, count, numQuants + 1U);

                    for(uint n = 0; n < count; ++n)
                        array[n] = min + (encodedUints.Array[n] * diff) / numQuants;
                    encoding = new FloatArrayEncodingType2(numQuants, encodedUints.Encoding);
                }

                return new EncodedFloatArray(array, encoding);
            }
        }
        /// <summary>
        /// Quantizes angles over the fixed range [0, 2π) rather than a min/max. No bounds are
        /// written, only the quant count.
        /// </summary>
        class FloatArrayEncodingType3 : AFloatArrayEncoding
        {
            public readonly uint NumQuants;
            public readonly AUIntArrayEncoding UIntEncoding;
            public FloatArrayEncodingType3(uint numQuants, AUIntArrayEncoding uIntEncoding)
            {
                NumQuants = numQuants;
                UIntEncoding = uIntEncoding ?? new UIntArrayEncodingBestOf();
            }

            public override void Encode(IU3DWriter writer, float[] array)
            {
                writer.WriteU32(NumQuants);
                // bucket = f × NumQuants / 2π, truncated. Example: NumQuants 10000 and f = π give
                // 5000. Angles stay below 2π, so buckets stay within the NumQuants + 1 symbols
                // passed on.
                var uints = array.Select(f => (uint)((f * NumQuants) / (2 * Math.PI))).ToArray();
                UIntEncoding.Encode(writer, uints, NumQuants + 1U);
            }

            public static EncodedFloatArray ReadArray(IU3DReader reader, uint count)
            {
                var array = new float[count];
                var numQuants = reader.ReadU32();

                var encodedUints = AUIntArrayEncoding.ReadUIntArray(reader, count, numQuants + 1U);

                for(var n = 0; n < count; ++n)
                    array[n] = (encodedUints.Array[n] * 2.0f * (float)Math.PI) / numQuants;

                return new EncodedFloatArray(array, new FloatArrayEncodingType3(numQuants, encodedUints.Encoding));
            }
        }

        /// <summary>
        /// A UInt-Array with the information needed to encode the array.
        /// </summary>
        internal class EncodedUIntArray
        {
            public readonly uint[] Array;
            /// <summary>
            /// Number of values an entry may refer to, which is the length of the referenced array.
            /// The arithmetic packers derive their symbol width and stream parameter from it, so
            /// reader and writer must use the same value.
            /// </summary>
            public readonly uint IndexedCount;
            public readonly AUIntArrayEncoding Encoding;

            /// <summary>
            /// New arrays default to best-of packing.
            /// </summary>
            public EncodedUIntArray(uint[] array, uint indexedCount)
            {
                Array = array;
                IndexedCount = indexedCount;
                Encoding = new UIntArrayEncodingBestOf();
            }

            public EncodedUIntArray(uint[] array, uint indexedCount, AUIntArrayEncoding encoding)
            {
                Array = array;
                IndexedCount = indexedCount;
                Encoding = encoding;
            }

            /// <summary>
            /// Writes the UInt array to the file.
            /// </summary>
            /// <param name="writer">The 3D writer.</param>
            public void Write(U3DBlockRightHemisphere writer)
            {
                Encoding.Encode(writer, Array, IndexedCount);
            }
        }
        internal abstract class AUIntArrayEncoding
        {
            /// <summary>
            /// Type tags for the packers beyond the fixed-width ones; tags 0 to 6 are produced by
            /// UIntArrayEncodingStandard.
            /// </summary>
            public const int RH39 = 7;
            public const int ArithmeticStatic = 8;
            public const int ArithmeticDynamic = 9;
            public const int UICI1 = 10;

            /// <summary>
            /// Returns the packer's type tag and payload; Encode wraps them in the common header.
            /// </summary>
            internal abstract UIntEncodingResult EncodeToByteArray(uint[] array, uint indexedCount);
            public void Encode(IU3DWriter writer, uint[] array, uint indexedCount)
            {
                var encodingResult = EncodeToByteArray(array, indexedCount);

                var encodingType = encodingResult.Type;
                var bytes = encodingResult.EncodedBytes;

                // Header byte: the low six bits hold the type tag and the top two bits hold the
                // width of the byte count minus one. Example: tag 7 with 300 payload bytes needs a
                // 2-byte count, giving 0x47 followed by 300 in two bytes.
                byte typeAndByteCount = 0;
                typeAndByteCount |= (byte)((encodingType & 0x3F));
                var byteCount = (uint)bytes.Length;
                // ComputeRequiredByteCount returns 1, 2 or 4, so the top bits are 0, 1 or 3, and a
                // 3-byte count is never written.
                var sizeOfByteCount = U3DBlockRightHemisphere.ComputeRequiredByteCount(byteCount);
                typeAndByteCount |= (byte)(((sizeOfByteCount - 1) & 0x3) << 6);
                writer.WriteU8(typeAndByteCount);

                writer.WriteUIntWithByteCount(byteCount, sizeOfByteCount);

                // Tag 0 means all zeros with an empty payload. Its count field (0) is still
                // written, and ReadUIntArray reads it before checking the tag.
                if(encodingType == 0)
                    return;
                writer.WriteBytes(bytes);
            }
            
            /// <summary>
            /// Decodes count integers after the common header. indexedCount must equal the value
            /// the writer used, because the arithmetic packers choose symbol width and stream
            /// parameter from it.
            /// </summary>
            internal static EncodedUIntArray ReadUIntArray(IU3DReader reader, uint count, uint indexedCount)
            {
                var uints = new uint[count];

                var typeAndByteCount = reader.ReadU8();
                var encodingType = typeAndByteCount & 0x3F;
                // Width of the byte-count field, 1 to 4 bytes. Knowing the payload length lets
                // tags 2 and above load exactly that many bytes into a separate stream.
                var byteCount = (typeAndByteCount & 0xC0) >> 6;
                byteCount++;
                var numBytes = reader.ReadUIntFromBytes(byteCount);
                switch(encodingType)
                {
                    case 0:
                        // Tag 0: all zeros, and nothing else to read.
                        return new EncodedUIntArray(uints, indexedCount, new UIntArrayEncodingStandard());
                    case 1:
                        // Tag 1: one 32-bit value repeated count times. Its four bytes are the
                        // payload, read here directly rather than through numBytes.
                        var uniformValue = reader.ReadU32();
                        for(var n = 0; n < count; ++n)
                            uints[n] = uniformValue;
                        return new EncodedUIntArray(uints, indexedCount, new UIntArrayEncodingStandard());
                    default:
                        AUIntArrayEncoding encoding = null;
                        // The payload is read whole, so the outer stream ends up at the next field
                        // however much of the payload a packer consumes.
                        var bytes = reader.ReadBytes((int)numBytes);
                        var arrayReader = new BinaryReader(new MemoryStream(bytes));
                        switch(encodingType)
                        {
                            case 2:
                                encoding = new UIntArrayEncodingStandard();
                                byte temp1 = 0;
                                // Tag 2: two 4-bit values per byte, low nibble first. Byte 0x5A
                                // yields 10 then 5, and an odd count ignores the final high
                                // nibble.
                                for(var n = 0; n < count; ++n)
                                {
                                    if(n % 2 == 0)
                                        temp1 = arrayReader.ReadByte();
                                    else
                                        temp1 >>= 4;
                                    uints[n] = (uint)(temp1 & 0xF);
                                }
                                break;
                            case 3:
                                encoding = new UIntArrayEncodingStandard();
                                for(var n = 0; n < count; ++n)
                                {
                                    uints[n] = arrayReader.ReadByte();
                                }
                                break;
                            case 4:
                                encoding = new UIntArrayEncodingStandard();
                                for(var n = 0; n < count; ++n)
                                {
                                    // BinaryReader reads little-endian on any host, matching the
                                    // BinaryWriter used by the Standard packer.
                                    uints[n] = arrayReader.ReadUInt16();
                                }
                                break;
                            case 5:
                                encoding = new UIntArrayEncodingStandard();
                                var temp = new byte[4];
                                for(var n = 0; n < count; ++n)
                                {
                                    // Tag 5: three bytes per value, padded with a zero fourth byte
                                    // before conversion. BitConverter uses host byte order, so on
                                    // little-endian machines the first byte is the least
                                    // significant.
                                    arrayReader.ReadBytes(3).CopyTo(temp, 0);
                                    uints[n] = BitConverter.ToUInt32(temp, 0);
                                }
                                break;
                            case 6:
                                encoding = new UIntArrayEncodingStandard();
                                for(var n = 0; n < count; ++n)
                                {
                                    uints[n] = arrayReader.ReadUInt32();
                                }
                                break;
                            case AUIntArrayEncoding.RH39:
                                UIntArrayEncodingRH39.FillArray(uints, arrayReader);
                                encoding = new UIntArrayEncodingRH39();
                                break;
                            case AUIntArrayEncoding.ArithmeticStatic:
                                // The arithmetic decoders take the raw payload, not the stream,
                                // plus indexedCount.
                                UIntArrayEncodingArithmeticStatic.FillArray(uints, bytes, indexedCount);
                                encoding = new UIntArrayEncodingArithmeticStatic();
                                break;
                            case AUIntArrayEncoding.ArithmeticDynamic:
                                UIntArrayEncodingArithmeticDynamic.FillArray(uints, bytes, indexedCount);
                                encoding = new UIntArrayEncodingArithmeticDynamic();
                                break;
                            case AUIntArrayEncoding.UICI1:
                                encoding = new UIntArrayEncodingUICI1();
                                UIntArrayEncodingUICI1.FillArray(uints, arrayReader);
                                break;
                        }
                        arrayReader.Dispose();
                        return new EncodedUIntArray(uints, indexedCount, encoding);
                }
            }
        }
        class UIntArrayEncodingBestOf : AUIntArrayEncoding
        {
            private List<AUIntArrayEncoding> _encodings;
            /// <summary>
            /// The four candidates tried for every new integer array.
            /// </summary>
            public UIntArrayEncodingBestOf()
            {
                _encodings = new List<AUIntArrayEncoding>();
                _encodings.Add(new UIntArrayEncodingStandard());
                _encodings.Add(new UIntArrayEncodingRH39());
                _encodings.Add(new UIntArrayEncodingArithmeticStatic());
                _encodings.Add(new UIntArrayEncodingUICI1());
            }

            internal override UIntEncodingResult EncodeToByteArray(uint[] array, uint indexedCount)
            {
                // Each candidate encodes the full array in parallel, so the work is done once per
                // candidate.
                var results = _encodings.AsParallel()
                    .Select(encoding => encoding.EncodeToByteArray(array, indexedCount)).ToList();

                // The shortest payload wins. List.Sort is not stable and PLINQ does not keep order
                // without AsOrdered, so which of two equal-length results is kept can vary between
                // runs. Both decode to the same values.
                results.Sort((a, b) => a.EncodedBytes.Length.CompareTo(b.EncodedBytes.Length));
                return results.First();
            }
        }
        /// <summary>
        /// Type tag plus payload, which AUIntArrayEncoding.Encode combines into the header.
        /// </summary>
        internal class UIntEncodingResult
        {
            public int Type;
            public byte[] EncodedBytes;
        }
        internal class UIntArrayEncodingStandard : AUIntArrayEncoding
        {
            /// <summary>
            /// Picks the narrowest fixed width that holds the largest value. A uniform array
            /// becomes tag 0 (all zeros, no bytes) or tag 1 (one 4-byte value), and an empty array
            /// counts as uniform zero. Example: [3, 17, 9] has max 17, above 15, so it uses tag 3
            /// with bytes 03 11 09.
            /// </summary>
            internal override UIntEncodingResult EncodeToByteArray(uint[] array, uint indexedCount)
            {
                int encodingType;
                uint maxValue = 0;
                var isUniform = true;
                var firstValue = array.FirstOrDefault();
                foreach(var value in array)
                {
                    maxValue = Math.Max(maxValue, value);
                    isUniform &= firstValue == value;
                }

                byte[] encodedBytes;
                if(isUniform)
                {
                    if(firstValue == 0)
                    {
                        encodingType = 0;
                        encodedBytes = new byte[0];
                    }
                    else
                    {
                        encodingType = 1;
                        encodedBytes = BitConverter.GetBytes(firstValue);
                    }
                }
                else
                {
                    // Nibble packing mirrors the tag 2 reader: element 2k goes in the low nibble
                    // and element 2k+1 in the high nibble of byte k. An odd length leaves the last
                    // high nibble zero.
                    if(maxValue <= Math.Pow(2, 4) - 1)
                    {
                        encodingType = 2;
                        encodedBytes = new byte[(array.Length + 1) / 2];
                        for(var index = 0; index < array.Length; index += 2)
                        {
                            var firstByte = (byte)(array[index]);
                            byte secondByte = 0;
                            if(index + 1 < array.Length)
                                secondByte = (byte)(array[index + 1]);

                            encodedBytes[index / 2] = (byte)((secondByte << 4) | firstByte);
                        }
                    }
                    else if(maxValue <= byte.MaxValue)
                    {
                        encodingType = 3;
                        encodedBytes = array.Select(v => (byte)v).ToArray();
                    }
                    else if(maxValue <= UInt16.MaxValue)
                    {
                        encodingType = 4;
                        encodedBytes = new byte[array.Length * sizeof(UInt16)];
                        // BinaryWriter emits little-endian, matching BinaryReader in
                        // ReadUIntArray.
                        var arrayWriter = new BinaryWriter(new MemoryStream(encodedBytes));
                        foreach(var value in array)
                        {
                            arrayWriter.Write((ushort)value);
                        }
                        arrayWriter.Dispose();
                    }
                    else if(maxValue <= Math.Pow(2, 24) - 1)
                    {
                        encodingType = 5;
                        encodedBytes = new byte[array.Length * 3];
                        var arrayWriter = new BinaryWriter(new MemoryStream(encodedBytes));
                        foreach(var value in array)
                        {
                            // Keeps the first three bytes of the host-order representation, the
                            // same three bytes ReadUIntArray pads back to four.
                            var temp = BitConverter.GetBytes(value);
                            arrayWriter.Write(temp, 0, 3);
                        }
                        arrayWriter.Dispose();
                    }
                    else
                    {
                        encodingType = 6;
                        encodedBytes = new byte[array.Length * sizeof(UInt32)];
                        var arrayWriter = new BinaryWriter(new MemoryStream(encodedBytes));
                        foreach(var value in array)
                        {
                            arrayWriter.Write(value);
                        }
                        arrayWriter.Dispose();
                    }
                }

                return new UIntEncodingResult() {Type = encodingType, EncodedBytes = encodedBytes};
            }
        }
        internal class UIntArrayEncodingArithmeticStatic : AUIntArrayEncoding
        {
            /// <summary>
            /// Codes each value through the bit stream with parameter 1024 + indexedCount. Symbol
            /// width comes from indexedCount − 1: up to 255 uses 8-bit symbols, up to 65535 uses
            /// 16-bit, and anything larger uses 32-bit. An indexedCount of 0 wraps to uint.MaxValue
            /// in this unsigned subtraction and takes the 32-bit path.
            /// </summary>
            internal override UIntEncodingResult EncodeToByteArray(uint[] array, uint indexedCount)
            {
                var bs = new BitStreamWrite(new ContextManager());
                if(indexedCount - 1 <= byte.MaxValue)
                {
                    for(var n = 0; n < array.Length; ++n)
                        bs.WriteCompressedU8(1024 + indexedCount, (byte)array[n]);
                }
                else if(indexedCount - 1 <= ushort.MaxValue)
                {
                    for(var n = 0; n < array.Length; ++n)
                        bs.WriteCompressedU16(1024 + indexedCount, (ushort)array[n]);
                }
                else
                {
                    for(var n = 0; n < array.Length; ++n)
                        bs.WriteCompressedU32(1024 + indexedCount, array[n]);
                }

                var bytes = bs.GetDataBlock();
                return new UIntEncodingResult()
                {
                    EncodedBytes = bytes,
                    Type = ArithmeticStatic
                };
            }
            /// <summary>
            /// Must mirror EncodeToByteArray exactly: the same width test and the same 1024 +
            /// indexedCount parameter, reading uints.Length symbols.
            /// </summary>
            internal static void FillArray(uint[] uints, byte[] bytes, uint pIndexedCount)
            {
                var readStream = new BitStreamRead(bytes, new ContextManager());
                if(pIndexedCount - 1 <= byte.MaxValue)
                {
                    for(var n = 0; n < uints.Length; ++n)
                    {
                        uints[n] = readStream.ReadCompressedU8(1024 + pIndexedCount);
                    }
                }
                else if(pIndexedCount - 1 <= ushort.MaxValue)
                {
                    for(var n = 0; n < uints.Length; ++n)
                    {
                        uints[n] = readStream.ReadCompressedU16(1024 + pIndexedCount);
                    }
                }
                else
                {
                    for(var n = 0; n < uints.Length; ++n)
                        uints[n] = readStream.ReadCompressedU32(1024 + pIndexedCount);
                }
            }
        }
        internal class UIntArrayEncodingArithmeticDynamic : AUIntArrayEncoding
        {
            /// <summary>
            /// Uses the same width selection as the static form, but every symbol uses parameter 1
            /// instead of one derived from indexedCount.
            /// </summary>
            internal override UIntEncodingResult EncodeToByteArray(uint[] array, uint indexedCount)
            {
                var bs = new BitStreamWrite(new ContextManager());
                if(indexedCount - 1 <= byte.MaxValue)
                {
                    for(var n = 0; n < array.Length; ++n)
                        bs.WriteCompressedU8(1, (byte)array[n]);
                }
                else if(indexedCount - 1 <= ushort.MaxValue)
                {
                    for(var n = 0; n < array.Length; ++n)
                        bs.WriteCompressedU16(1, (ushort)array[n]);
                }
                else
                {
                    for(var n = 0; n < array.Length; ++n)
                        bs.WriteCompressedU32(1, array[n]);
                }

                var bytes = bs.GetDataBlock();
                return new UIntEncodingResult()
                {
                    EncodedBytes = bytes,
                    Type = ArithmeticDynamic
                };
            }
            internal static void FillArray(uint[] uints, byte[] bytes, uint pIndexedCount)
            {
                var readStream = new BitStreamRead(bytes, new ContextManager());
                if(pIndexedCount - 1 <= byte.MaxValue)
                {
                    for(var n = 0; n < uints.Length; ++n)
                    {
                        uints[n] = readStream.ReadCompressedU8(1);
                    }
                }
                else if(pIndexedCount - 1 <= ushort.MaxValue)
                {
                    for(var n = 0; n < uints.Length; ++n)
                    {
                        uints[n] = readStream.ReadCompressedU16(1);
                    }
                }
                else
                {
                    for(var n = 0; n < uints.Length; ++n)
                        uints[n] = readStream.ReadCompressedU32(1);
                }
            }
        }
        internal class UIntArrayEncodingUICI1 : AUIntArrayEncoding
        {
            /// <summary>
            /// Decodes one command-driven value per slot. The vertical reference is the value three
            /// slots back, which in the three-per-face index arrays is the same corner of the
            /// previous face. It is 0 for the first three slots, as in the encoder.
            /// </summary>
            internal static void FillArray(uint[] pUInts, BinaryReader pArrayReader)
            {
                int n = 0;
                uint vertical = 0;
                uint prevValue = 0;
                var decoder = new UICI1Decoder(pArrayReader);
                for(; n < pUInts.Length; ++n)
                {
                    if(n >= 3)
                        vertical = pUInts[n - 3];
                    pUInts[n] = decoder.ReadValue(prevValue, vertical);
                    prevValue = pUInts[n];
                }
            }
            /// <summary>
            /// Feeds every value through a single encoder so its history rings advance in the order
            /// the decoder will replay them. Flush emits any pending run of repeats, without which
            /// trailing duplicates would not be written.
            /// </summary>
            internal override UIntEncodingResult EncodeToByteArray(uint[] array, uint indexedCount)
            {
                var arrayWriterStream = new MemoryStream();
                var arrayWriter = new BinaryWriter(arrayWriterStream);

                var encoder = new UICI1Encoder(arrayWriter);

                for(var n = 0; n < array.Length; n++)
                {
                    var value = array[n];
                    encoder.WriteValue(value);
                }
                encoder.Flush();

                var encodedBytes = arrayWriterStream.ToArray();
                arrayWriter.Dispose();

                return new UIntEncodingResult()
                {
                    Type = 10,
                    EncodedBytes = encodedBytes
                };
            }
        }
        internal class UIntArrayEncodingRH39 : AUIntArrayEncoding
        {
            /// <summary>
            /// Reads control bytes until all values are filled. Bits 4–6 give the op and the low
            /// nibble a length: without bit 7 the length is nibble + 1 (1 to 16); with bit 7 a
            /// second byte follows and the length is 17 + (nibble &lt;&lt; 8) + byte. Example:
            /// 0x83, 0x05 gives 17 + 768 + 5 = 790.
            /// </summary>
            internal static void FillArray(uint[] pUInts, BinaryReader pArrayReader)
            {
                var nCount = pUInts.Length;
                byte nOp = 0;
                int nLength = 0;
                uint uOffset = 0;

                int n = 0;
                while(n < nCount)
                {
                    var ctrl = pArrayReader.ReadByte();
                    nOp = (byte)((ctrl & 0x70) >> 4);
                    nLength = (ctrl & 0x0F);
                    bool lengthContinues = (ctrl & 0x80u) > 0;
                    if(lengthContinues)
                        nLength = 17 + (nLength << 8) + pArrayReader.ReadByte();
                    else
                        nLength++;

                    // Ops 1, 2, 3 and 5 add the running offset, while ops 0, 4 and 6 store values
                    // directly. Op 7 sets the offset from a 1- to 4-byte value whose width is the
                    // decoded length, and it produces no values.
                    switch(nOp)
                    {
                        case 0:
                            for(var i = 0; i < nLength; i++)
                            {
                                pUInts[n + i] = pArrayReader.ReadUInt32();
                            }

                            n += nLength;
                            break;
                        case 1:
                            byte temp1 = 0;
                            for(var i = 0; i < nLength; i++)
                            {
                                if(i % 2 == 0)
                                    temp1 = pArrayReader.ReadByte();
                                else
                                    temp1 >>= 4;
                                pUInts[n + i] = (uint)(uOffset + (temp1 & 0xF));
                            }

                            n += nLength;
                            break;
                        case 2:
                            for(var i = 0; i < nLength; i++)
                            {
                                pUInts[n + i] = uOffset + pArrayReader.ReadByte();
                            }

                            n += nLength;
                            break;
                        case 3:
                            for(var i = 0; i < nLength; i++)
                            {
                                pUInts[n + i] = uOffset + pArrayReader.ReadUInt16();
                            }

                            n += nLength;
                            break;
                        case 4:
                            for(var i = 0; i < nLength; i++)
                            {
                                pUInts[n + i] = pArrayReader.ReadUInt16();
                            }

                            n += nLength;
                            break;
                        case 5:
                            for(var i = 0; i < nLength; i++)
                            {
                                pUInts[n + i] = uOffset;
                            }

                            n += nLength;
                            break;
                        case 6:
                            for(var i = 0; i < nLength; i++)
                            {
                                pUInts[n + i] = pArrayReader.ReadByte();
                            }

                            n += nLength;
                            break;
                        case 7:
                            switch(nLength)
                            {
                                case 1:
                                    uOffset = pArrayReader.ReadByte();
                                    // continue re-enters the while loop without advancing n.
                                    continue;
                                case 2:
                                    uOffset = pArrayReader.ReadUInt16();
                                    continue;
                                case 3:
                                    var temp = new byte[4];
                                    pArrayReader.ReadBytes(3).CopyTo(temp, 0);
                                    uOffset = BitConverter.ToUInt32(temp, 0);
                                    continue;
                                case 4:
                                    uOffset = pArrayReader.ReadUInt32();
                                    continue;
                                default:
                                    continue;
                            }
                    }
                }
            }

            /// <summary>
            /// Grows one run at a time. For each next value it compares the cost of widening the
            /// current run to include it against closing the run and starting a new one, and it
            /// splits only when that saves more than four bytes.
            /// </summary>
            internal override UIntEncodingResult EncodeToByteArray(uint[] array, uint indexedCount)
            {
                var arrayWriterStream = new MemoryStream();
                var arrayWriter = new BinaryWriter(arrayWriterStream);

                var uOffset = 0U;

                // An empty array produces an empty tag 7 payload, which FillArray reads as zero
                // values.
                if(array.Length == 0)
                    return new UIntEncodingResult() { Type = 7, EncodedBytes = new byte[0] };

                // The first run covers array[0] alone and is costed against offset 0.
                var reng = new RangeEncoding(uOffset, array[0], array[0], 0, 1U);

                for(var i = 1; i < array.Length; i++)
                {
                    var value = array[i];

                    // 4112 is the longest length one control pair can encode: 17 + (15 << 8) +
                    // 255.
                    if(reng.Length < 16 + 4096)
                    {
                        var minRange1 = Math.Min(reng.MinRange, value);
                        var maxRange1 = Math.Max(reng.MaxRange, value);
                        var reng1 = new RangeEncoding(uOffset, minRange1, maxRange1, reng.StartIndex, reng.Length + 1);
                        // The alternative run is costed against the offset the current run leaves
                        // behind, because the current run's own offset op, if any, is written
                        // first.
                        var reng2 = new RangeEncoding(reng.NewOffset ?? uOffset, value, value, i, 1U);
                        var combinedSize = reng1.EncodedByteCount;
                        var splitSize = reng.EncodedByteCount + reng2.EncodedByteCount;
                        // Fixed allowance that favours longer runs: splitting is chosen only if it
                        // beats widening by more than these four bytes.
                        const int splitCost = 1 + 1 + 1 + 1;
                        if(combinedSize <= splitSize + splitCost)
                            reng = reng1;
                        else
                        {
                            // EncodeRange returns the offset in effect after the run, and the next
                            // run's cost and relative values are measured against it.
                            uOffset = reng.EncodeRange(arrayWriter, uOffset, array);
                            reng = reng2;
                        }
                    }
                    else
                    {
                        uOffset = reng.EncodeRange(arrayWriter, uOffset, array);
                        reng = new RangeEncoding(uOffset, value, value, i, 1U);
                    }
                }
                // Writes the final run; its returned offset is not needed.
                reng.EncodeRange(arrayWriter, uOffset, array);

                var encodedBytes = arrayWriterStream.ToArray();
                arrayWriter.Dispose();

                return new UIntEncodingResult()
                {
                    Type = 7,
                    EncodedBytes = encodedBytes
                };
            }
            /// <summary>
            /// One candidate run: its start and length in the input, its value range, the chosen op
            /// and its total encoded size.
            /// </summary>
            private class RangeEncoding
            {
                public readonly int StartIndex;
                public readonly uint Length;
                public readonly uint MinRange;
                public readonly uint MaxRange;
                /// <summary>
                /// Set when the op is offset-relative and needs an offset different from the
                /// current one; EncodeRange then writes an op 7 first.
                /// </summary>
                public readonly uint? NewOffset;
                public readonly byte OpCode;
                public readonly int EncodedByteCount;
                /// <summary>
                /// Precomputes the op and its total size. The size is the control bytes (1, or 2
                /// for 17 or more values), plus the op's data bytes, plus an offset op of 1 + width
                /// bytes when one is needed. Example: 5 values from 100 to 110 at offset 0 give op
                /// 1 and 1 + 3 + 2 = 6 bytes.
                /// </summary>
                public RangeEncoding(uint currentOffset, uint minRange, uint maxRange, int startIndex, uint rangeLength)
                {
                    StartIndex = startIndex;
                    Length = rangeLength;
                    MinRange = minRange;
                    MaxRange = maxRange;
                    OpCode = GetRangeDataOpCode(minRange, maxRange);
                    var byteCount = ComputeOpSize(rangeLength) +
                                    (int)GetRangeByteCount(OpCode, rangeLength);
                    if(minRange != currentOffset && OpCodeRequiresOffset(OpCode))
                    {
                        NewOffset = minRange;
                        byteCount += 1 + U3DBlockRightHemisphere.ComputeRequiredByteCount(minRange);
                    }
                    EncodedByteCount = byteCount;
                }
                /// <summary>
                /// Only ops 1, 2, 3 and 5 store values relative to the offset.
                /// </summary>
                private static bool OpCodeRequiresOffset(byte opCode)
                {
                    return opCode != 0 && opCode != 4 && opCode != 6 && opCode != 7;
                }
                /// <summary>
                /// Writes the optional offset op, then the control byte or two, then the data, in
                /// the order FillArray consumes them. Returns the offset now in effect.
                /// </summary>
                public uint EncodeRange(BinaryWriter writer, uint currentOffset, uint[] array)
                {
                    if(NewOffset != null)
                    {
                        var sizeOfOffset = U3DBlockRightHemisphere.ComputeRequiredByteCount(NewOffset.Value);
                        // Op 7 with the width minus one in the low nibble; FillArray adds one back
                        // and reads that many bytes. The width is 1, 2 or 4, since
                        // ComputeRequiredByteCount never returns 3.
                        var opShift = (byte)(0x70 | ((sizeOfOffset - 1) & 0xF));
                        writer.Write(opShift);
                        switch(sizeOfOffset)
                        {
                            case 1:
                                writer.Write((byte)NewOffset.Value);
                                break;
                            case 2:
                                writer.Write((ushort)NewOffset.Value);
                                break;
                            case 3:
                                var temp = BitConverter.GetBytes(NewOffset.Value);
                                writer.Write(temp, 0, 3);
                                break;
                            case 4:
                                writer.Write(NewOffset.Value);
                                break;
                        }

                        currentOffset = NewOffset.Value;
                    }

                    byte ctrl = 0;
                    byte? extCount = null;
                    ctrl |= (byte)((OpCode & 7) << 4);
                    // Lengths of 17 or more set bit 7 and split length − 17 into a high nibble in
                    // the control byte and a low byte after it. Example: 790 gives 773 = 0x305, so
                    // the control's low nibble is 3 and the extra byte is 0x05.
                    if(Length >= 17)
                    {
                        ctrl |= (1 << 7);
                        extCount = (byte)(((Length - 17) & 0xFF));
                        ctrl |= (byte)((((Length - 17) >> 8) & 0x0F));
                    }
                    else
                    {
                        ctrl |= (byte)(((Length - 1) & 0xF));
                    }

                    writer.Write(ctrl);
                    if(extCount != null)
                        writer.Write(extCount.Value);


                    switch(OpCode)
                    {
                        case 0:
                            for(var n = 0; n < Length; ++n)
                            {
                                writer.Write(array[StartIndex + n]);
                            }
                            break;
                        case 1:
                            // Pairs of offset-relative values share one byte, with the first value
                            // in the low nibble. An odd length writes its last half byte alone.
                            byte? wroteValue = null;
                            for(var n = 0; n < Length; ++n)
                            {
                                var valueHalf = array[StartIndex + n] - currentOffset;
                                if(n % 2 == 0)
                                    wroteValue = (byte)((valueHalf) & 0xF);
                                else
                                {
                                    wroteValue = (byte)((wroteValue ?? 0) | ((valueHalf & 0xF) << 4));
                                    writer.Write(wroteValue.Value);
                                    wroteValue = null;
                                }
                            }
                            if(wroteValue != null)
                                writer.Write(wroteValue.Value);
                            break;
                        case 2:
                            for(var n = 0; n < Length; ++n)
                            {
                                writer.Write((byte)(array[StartIndex + n] - currentOffset));
                            }
                            break;
                        case 3:
                            for(var n = 0; n < Length; ++n)
                            {
                                writer.Write((ushort)(array[StartIndex + n] - currentOffset));
                            }
                            break;
                        case 4:
                            for(var n = 0; n < Length; ++n)
                            {
                                writer.Write((ushort)(array[StartIndex + n]));
                            }
                            break;
                        // Every value equals the offset, so there is no data.
                        case 5:
                            break;
                        case 6:
                            for(var n = 0; n < Length; ++n)
                            {
                                writer.Write((byte)(array[StartIndex + n]));
                            }
                            break;
                    }

                    return currentOffset;
                }
            }
            private static int ComputeOpSize(uint rangeLength)
            {
                return rangeLength >= 17 ? 2 : 1;
            }
            /// <summary>
            /// Picks the narrowest op for the run's spread. A spread of 0 means all values are
            /// equal (op 5), under 16 fits nibbles (op 1), up to 255 fits one byte (op 2), up to
            /// 65535 fits two bytes (op 3), and anything wider is raw 32-bit (op 0). Example: 100
            /// to 300 spans 200, so op 2.
            /// </summary>
            private static byte GetRangeDataOpCode(uint minRange, uint maxRange)
            {
                var diff = maxRange - minRange;
                if(diff == 0)
                    return 5;
                if(diff < 16)
                    return 1;
                switch(U3DBlockRightHemisphere.ComputeRequiredByteCount(diff))
                {
                    case 1:
                        return 2;
                    case 2:
                        return 3;
                }
                return 0;
            }
            /// <summary>
            /// Data bytes per op, excluding control and offset bytes. This must match what
            /// EncodeRange writes, or the split decisions are made on wrong sizes.
            /// </summary>
            private static uint GetRangeByteCount(byte opcode, uint length)
            {
                switch(opcode)
                {
                    case 0:
                        return length * 4U;
                    case 1:
                        return (length + 1) / 2;
                    case 2:
                        return length;
                    case 3:
                        return length * 2;
                    case 4:
                        return length * 2;
                    case 5:
                        return 0;
                    case 6:
                        return length;
                }
                return length * 4;
            }
        }

        /// <summary>
        /// Decoder state: the last 32 values and the last 32 recorded deltas in ring buffers, plus
        /// a count of pending repeats queued by commands 13, 14 and 15 with argument 13.
        /// </summary>
        class UICI1Decoder
        {
            private uint[] previous = new uint[32];
            private int previousIndex;
            private int[] delta = new int[32];
            private int deltaIndex = 31;
            private BinaryReader arrayReader;
            private int valueQueueCount;
            private byte queueValue;
            /// <summary>
            /// The value history is seeded so the value k steps back is k: previousIndex is 31 and
            /// previous[31 − k] = k. The encoder seeds identically, so back references to 0 through
            /// 31 are usable before any real value has been seen.
            /// </summary>
            public UICI1Decoder(BinaryReader pArrayReader)
            {
                for(var n = 0; n < 32; ++n)
                {
                    previous[n] = (uint)(31 - n);
                }
                previousIndex = 31;
                arrayReader = pArrayReader;
            }
            /// <summary>
            /// pIndex counts back from the newest entry (0 is the most recent) and wraps around the
            /// 32-slot ring; the valid range is 0 to 31.
            /// </summary>
            private uint GetBackValue(int pIndex)
            {
                return previous[(previousIndex >= pIndex) ? (previousIndex - pIndex) : (32 + previousIndex - pIndex)];
            }

            private int GetBackDelta(int pIndex)
            {
                return delta[(deltaIndex >= pIndex) ? (deltaIndex - pIndex) : (32 + deltaIndex - pIndex)];
            }

            private void AddBackValue(uint pValue)
            {
                ++previousIndex;
                if(previousIndex == 32)
                    previousIndex = 0;
                previous[previousIndex] = pValue;
            }

            private void AddBackDelta(int pDelta)
            {
                ++deltaIndex;
                if(deltaIndex == 32)
                    deltaIndex = 0;
                delta[deltaIndex] = pDelta;
            }

            /// <summary>
            /// Either consumes a queued repeat or reads a command byte, with the command in the low
            /// nibble and a 4-bit argument in the high nibble. The result is then recorded in the
            /// history exactly as the encoder's finally block does.
            /// </summary>
            public uint ReadValue(uint pPrevValue, uint pPrevVertical)
            {
                uint value = 0;
                uint inbetweenCache = 0;
                if(valueQueueCount > 0)
                {
                    --valueQueueCount;
                    value = GetBackValue(queueValue);
                }
                else
                {
                    var cmdByte = arrayReader.ReadByte();
                    var cmd = (byte)(cmdByte & 0x0F);
                    var cmdShift = (byte)(cmdByte >> 4);
                    switch(cmd)
                    {
                        case 0:
                            value = GetBackValue(cmdShift);
                            break;
                        case 1:
                            // Bit 0 of the argument is the sign (1 adds) and the remaining bits
                            // hold the magnitude minus one. Argument 5 adds 3, and argument 4
                            // subtracts 3.
                            if((cmdShift & 0x1) > 0)
                                value = pPrevValue + (uint)((cmdShift >> 1) + 1);
                            else
                                value = pPrevValue - (uint)((cmdShift >> 1) + 1);
                            break;
                        // Command 2 yields 0.
                        case 2:
                            break;
                        case 3:
                            value = pPrevVertical + cmdShift + 1;
                            break;
                        case 4:
                            value = pPrevVertical - (cmdShift + 1U);
                            break;
                        case 5:
                            value = GetBackValue(16 + cmdShift);
                            break;
                        case 6:
                            // Applies one of the 16 most recent deltas, selected by the argument,
                            // to the previous value.
                            var backDelta = GetBackDelta(cmdShift);
                            if(backDelta < 0)
                                value = pPrevValue - (uint)(-backDelta);
                            else
                                value = pPrevValue + (uint)backDelta;
                            break;
                        case 7:
                            value = pPrevVertical + cmdShift + 17;
                            break;
                        case 8:
                            value = pPrevVertical - (cmdShift + 17U);
                            break;
                        case 9:
                            // Commands 9 and 10 carry a 12-bit magnitude minus 3: the low 4 bits
                            // in the argument and the high 8 in the next byte. Example: argument 1
                            // and byte 6 give 1 + 96 + 3 = 100.
                            inbetweenCache = (uint)arrayReader.ReadByte() << 4;
                            value = pPrevValue + cmdShift + inbetweenCache + 3;
                            break;
                        case 10:
                            inbetweenCache = (uint)arrayReader.ReadByte() << 4;
                            value = pPrevValue - cmdShift - inbetweenCache - 3U;
                            break;
                        case 11:
                            // Absolute values with the low nibble in the argument: command 11
                            // covers up to 0xFFF and command 12 up to 0xFFFFF.
                            inbetweenCache = (uint)arrayReader.ReadByte() << 4;
                            value = cmdShift + inbetweenCache;
                            break;
                        case 12:
                            inbetweenCache = (uint)arrayReader.ReadUInt16() << 4;
                            value = cmdShift + inbetweenCache;
                            break;
                        case 13:
                            // Two back references in one byte: the upper two argument bits give
                            // the first and the lower two give the queued second.
                            value = GetBackValue(cmdShift >> 2);
                            queueValue = (byte)(cmdShift & 0x3);
                            valueQueueCount = 1;
                            break;
                        case 14:
                            value = GetBackValue(0);
                            queueValue = 0;
                            // Emits the newest value and queues argument + 2 more copies, a run of
                            // 3 to 18.
                            valueQueueCount = cmdShift + 2;
                            break;
                        case 15:
                            switch(cmdShift)
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                    // Fixed constants and literal values. Argument 11 reads a
                                    // 24-bit literal low byte first, 12 reads a full 32-bit value,
                                    // and 13 starts a long run of count + 37 copies.
                                    value = cmdShift;
                                    break;
                                case 5:
                                    value = 0xFF;
                                    break;
                                case 6:
                                    value = 0xFF00;
                                    break;
                                case 7:
                                    value = 0xFF0000;
                                    break;
                                case 8:
                                    value = 0xFF000000U;
                                    break;
                                case 9:
                                    value = 0xFFFFFF;
                                    break;
                                case 10:
                                    value = 0xFFFFFFFF;
                                    break;
                                case 11:
                                    uint temp8 = (uint)arrayReader.ReadByte();
                                    value = ((uint)arrayReader.ReadUInt16() << 8) + temp8;
                                    break;
                                case 12:
                                    value = arrayReader.ReadUInt32();
                                    break;
                                case 13:
                                    value = GetBackValue(0);
                                    queueValue = 0;
                                    valueQueueCount = arrayReader.ReadUInt16() + 36;
                                    break;
                            }
                            break;
                    }
                }
                AddBackValue(value);
                // Only changes are logged as deltas, and only when the magnitude is below
                // int.MaxValue. The encoder applies the same test, which keeps both delta rings
                // aligned.
                if(value != pPrevValue)
                {
                    if(value > pPrevValue)
                    {
                        var futureDelta = value - pPrevValue;
                        if(futureDelta < int.MaxValue)
                            AddBackDelta((int)futureDelta);
                    }
                    else
                    {
                        var futureDelta = pPrevValue - value;
                        if(futureDelta < int.MaxValue)
                            AddBackDelta(-(int)futureDelta);
                    }
                }
                return value;
            }
        }
        /// <summary>
        /// Mirror of UICI1Decoder: the same rings, seeded the same way. It also holds encoder-only
        /// state for deferring runs of repeats and for merging two consecutive short back
        /// references into one byte.
        /// </summary>
        class UICI1Encoder
        {
            private uint[] _previous = new uint[32];
            private const int InvalidBackPtr = -1;
            private int previousIndex;
            private int[] _delta = new int[32];
            private int deltaIndex = 31;
            private BinaryWriter arrayWriter;
            /// <summary>
            /// prevValue, prevInBetweenStage and prevVertical shift by one on every write. When a
            /// value is encoded, prevVertical therefore holds the value three writes earlier (0
            /// before that), the same reference the decoder uses.
            /// </summary>
            private uint prevValue = 0;
            private uint prevInBetweenStage = 0;
            private uint prevVertical = 0;
            /// <summary>
            /// A repeat of prevValue only increments _replicationCount. The run is written by
            /// FlushReplication at the next different value or at Flush.
            /// </summary>
            private bool _isReplicating;
            private int _replicationCount;
            /// <summary>
            /// Back index (0 to 3) of the previous value if it was found among the last four, else
            /// -1. A match lets the previous value be merged with the current one via command 13.
            /// </summary>
            private int _previousBackPtr = InvalidBackPtr;

            public UICI1Encoder(BinaryWriter pArrayWriter)
            {
                for(var n = 0; n < 32; ++n)
                {
                    _previous[n] = (uint)(31 - n);
                }

                previousIndex = 31;
                arrayWriter = pArrayWriter;
            }

            private uint GetBackValue(int pIndex)
            {
                return _previous[(previousIndex >= pIndex) ? (previousIndex - pIndex) : (32 + previousIndex - pIndex)];
            }

            private int GetBackDelta(int pIndex)
            {
                return _delta[(deltaIndex >= pIndex) ? (deltaIndex - pIndex) : (32 + deltaIndex - pIndex)];
            }

            private void AddBackValue(uint pValue)
            {
                ++previousIndex;
                if(previousIndex == 32)
                    previousIndex = 0;
                _previous[previousIndex] = pValue;
            }

            private void AddBackDelta(int pDelta)
            {
                ++deltaIndex;
                if(deltaIndex == 32)
                    deltaIndex = 0;
                _delta[deltaIndex] = pDelta;
            }

            public void Flush()
            {
                FlushReplication();
            }

            /// <summary>
            /// Tries the encodings roughly from cheapest to most expensive and writes the first
            /// that fits. The finally block updates the history on every path, including repeats,
            /// so encoder and decoder states stay aligned.
            /// </summary>
            public void WriteValue(uint value)
            {
                var backDelta = ComputeBackDelta(value, prevValue);

                try
                {
                    // Repeats are counted, not written. Resetting _previousBackPtr keeps the next
                    // value from merging into a byte that is not a single back reference.
                    if(value == prevValue)
                    {
                        _previousBackPtr = InvalidBackPtr;
                        _isReplicating = true;
                        ++_replicationCount;
                        return;
                    }

                    // Pending repeats must be written before this value's command, so the decoder
                    // expands them first.
                    FlushReplication();

                    //Check whether the BackPtr is reading the correct value.
                    var backPtr = Enumerable.Range(1, 4)
                        .FirstOrDefault(i => GetBackValue(i - 1) == value) - 1;

                    // FirstOrDefault returns 0 when nothing matches, so the minus one turns a miss
                    // into -1 and a hit on candidate i into back index i − 1. When both this value
                    // and the previous one were found, the previous command is replaced by command
                    // 13 carrying both indices. That command is always one byte, since a found
                    // value is written by command 15, 1, 3, 4 or 0 before any longer form.
                    if(backPtr > InvalidBackPtr && _previousBackPtr > InvalidBackPtr)
                    {
                        arrayWriter.Seek(-1, SeekOrigin.Current);

                        byte cmd = 13;
                        var cmdShift = (byte)((_previousBackPtr << 2) | (backPtr & 3));
                        WriteCmd(cmd, cmdShift);
                        _previousBackPtr = InvalidBackPtr;
                        return;
                    }

                    // Records whether this value can be the first half of a merge, even if it ends
                    // up encoded another way below.
                    _previousBackPtr = backPtr;

                    // Fixed constants cost one byte and are tried before any delta.
                    if(IsPredefinedConstant(value))
                    {
                        byte cmd = 15;
                        var cmdShift = PredefinedConstantToCmdShift(value);
                        WriteCmd(cmd, cmdShift);
                        return;
                    }

                    var delta = (int)value - (int)prevValue;
                    var absDelta = Math.Abs(delta);
                    var isDeltaNegative = delta < 0;
                    // Steps of 1 to 6 use command 1 with argument ((|d| − 1) << 1) | (1 if
                    // increasing). Example: going from 7 to 10 gives (2 << 1) | 1 = 5.
                    if(absDelta > 0 && absDelta < 7)
                    {
                        byte cmd = 1;
                        var cmdShiftNibble = (byte)(absDelta - 1);
                        cmdShiftNibble <<= 1;
                        cmdShiftNibble |= (byte)(isDeltaNegative ? 0 : 1);

                        WriteCmd(cmd, cmdShiftNibble);
                        return;
                    }

                    var prevVerticalDelta = (int)value - (int)prevVertical;
                    var absPrevVerticalDelta = Math.Abs(prevVerticalDelta);
                    // Distance to the value three writes back: 1 to 16 uses commands 3/4 with
                    // argument |d| − 1, and 17 to 31 uses commands 7/8 with argument |d| − 17.
                    if(absPrevVerticalDelta > 0 && absPrevVerticalDelta < 32)
                    {
                        var isVerticalNegative = prevVerticalDelta < 0;
                        if(absPrevVerticalDelta <= 16)
                        {
                            var cmd = (byte)(isVerticalNegative ? 4 : 3);
                            var cmdShift = (byte)(absPrevVerticalDelta - 1);
                            WriteCmd(cmd, cmdShift);
                            return;
                        }
                        {
                            var cmd = (byte)(isVerticalNegative ? 8 : 7);
                            var cmdShift = (byte)(absPrevVerticalDelta - 17);
                            WriteCmd(cmd, cmdShift);
                            return;
                        }
                    }

                    // Extends the search to back indices 4 to 31 only if the short search failed;
                    // the same 0-on-miss trick yields -1.
                    if(backPtr == InvalidBackPtr)
                    {
                        backPtr = Enumerable.Range(5, 28)
                            .FirstOrDefault(i => GetBackValue(i - 1) == value) - 1;
                    }

                    if(backPtr > InvalidBackPtr)
                    {
                        // Indices below 16 fit command 0; indices 16 to 31 use command 5 with 16
                        // subtracted.
                        if(backPtr < 16)
                        {
                            byte cmd = 0;
                            var cmdShift = (byte)backPtr;
                            WriteCmd(cmd, cmdShift);
                            return;
                        }
                        else
                        {
                            byte cmd = 5;
                            var cmdShift = (byte)(backPtr - 16);
                            WriteCmd(cmd, cmdShift);
                            return;
                        }
                    }

                    // Looks for this exact delta among the last 16 recorded. A hit costs one byte
                    // via command 6.
                    if(backDelta != null)
                    {
                        var backDeltaPtr = Enumerable.Range(1, 16)
                            .FirstOrDefault(i => GetBackDelta(i - 1) == backDelta) - 1;
                        if(backDeltaPtr > InvalidBackPtr)
                        {
                            byte cmd = 6;
                            var cmdShift = (byte)backDeltaPtr;
                            WriteCmd(cmd, cmdShift);
                            return;
                        }

                    }

                    // Larger steps up to 4098 store |d| − 3 in 12 bits. Example: a step of 100
                    // stores 97 = 0x61, as argument 1 and extra byte 6.
                    if(absDelta > 3 && absDelta <= 4098)
                    {
                        byte cmd = (byte)(isDeltaNegative ? 10 : 9);

                        var delta2 = absDelta - 3;
                        var cmdShift = (byte)(delta2 & 0xF);
                        WriteCmd(cmd, cmdShift);
                        var secondCmdShift = (byte)(delta2 >> 4);
                        arrayWriter.Write(secondCmdShift);
                        return;
                    }

                    // Absolute forms by size: under 0x1000 uses command 11 plus a byte, under
                    // 0x100000 command 12 plus a ushort, under 0x1000000 a 24-bit literal, and
                    // anything larger 32 bits. Example: 0xABC gives argument 0xC and byte 0xAB.
                    if(value < 0x1000)
                    {
                        byte cmd = 11;
                        var cmdShift = (byte)(value & 0xF);
                        WriteCmd(cmd, cmdShift);
                        byte temp2 = (byte)(value >> 4);
                        arrayWriter.Write(temp2);
                        return;
                    }

                    if(value < 0x100000)
                    {
                        byte cmd = 12;
                        var cmdShift = (byte)(value & 0xF);
                        WriteCmd(cmd, cmdShift);
                        ushort temp3 = (ushort)(value >> 4);
                        arrayWriter.Write(temp3);
                        return;
                    }

                    if(value < 0x1000000)
                    {
                        byte cmd = 15;
                        byte cmdShift = 11;
                        WriteCmd(cmd, cmdShift);
                        byte temp1 = (byte)(value & 0xFF);
                        arrayWriter.Write(temp1);
                        ushort temp2 = (ushort)(value >> 8);
                        arrayWriter.Write(temp2);
                        return;
                    }
                    {
                        byte cmd = 15;
                        byte cmdShift = 12;
                        WriteCmd(cmd, cmdShift);
                        arrayWriter.Write(value);
                    }
                }
                finally
                {
                    // Same update order as ReadValue: the value ring, then the delta ring when a
                    // delta exists, then the vertical chain.
                    AddBackValue(value);
                    if(backDelta != null)
                        AddBackDelta(backDelta.Value);
                    prevVertical = prevInBetweenStage;
                    prevInBetweenStage = prevValue;
                    prevValue = value;
                }
            }

            /// <summary>
            /// Turns r pending repeats into commands that expand to exactly r values. 1 gives
            /// command 0, 2 gives command 13, and 3 to 18 give command 14 with r − 3. 19 to 36
            /// write a full command 14 (18 values) and loop, up to 65572 uses command 15/13 with r
            /// − 37, and larger runs go in chunks of 65572. Example: r = 40 writes 3, which decodes
            /// to 3 + 36 + 1 = 40.
            /// </summary>
            private void FlushReplication()
            {
                if(_isReplicating)
                {
                    while(_replicationCount > 0)
                    {
                        if(_replicationCount == 1)
                        {
                            byte cmd1 = 0;
                            byte cmdShift = 0;
                            WriteCmd(cmd1, cmdShift);
                            _replicationCount = 0;
                        }
                        else if(_replicationCount == 2)
                        {
                            byte cmd1 = 13;
                            byte cmdShift = 0;
                            WriteCmd(cmd1, cmdShift);
                            // Resetting _previousBackPtr keeps the next value from overwriting
                            // this byte as a merged pair, which would drop the repeats.
                            _previousBackPtr = InvalidBackPtr;
                            _replicationCount = 0;
                        }
                        else if(_replicationCount <= 18)
                        {
                            byte cmd = 14;
                            var cmdShift = (byte)(_replicationCount - 3);
                            WriteCmd(cmd, cmdShift);
                            _replicationCount = 0;
                        }
                        else if(_replicationCount <= 36)
                        {
                            byte cmd = 14;
                            byte cmdShift = 15;
                            WriteCmd(cmd, cmdShift);
                            _replicationCount -= 18;
                        }
                        else if(_replicationCount <= 65572)
                        {
                            byte cmd1 = 15;
                            byte cmdShift1 = 13;
                            WriteCmd(cmd1, cmdShift1);

                            var temp = (ushort)(_replicationCount - 36 - 1);
                            arrayWriter.Write(temp);
                            _replicationCount = 0;
                        }
                        else
                        {
                            byte cmd1 = 15;
                            byte cmdShift1 = 13;
                            WriteCmd(cmd1, cmdShift1);
                            arrayWriter.Write((ushort)65535);
                            _replicationCount -= 65572;
                        }
                    }
                    _isReplicating = false;
                }
            }

            /// <summary>
            /// Signed change from prevValue, or null when there is no change or its magnitude is
            /// int.MaxValue or more. This matches the decoder's delta rule.
            /// </summary>
            private int? ComputeBackDelta(uint value, uint u)
            {
                if(value != prevValue)
                {
                    if(value > prevValue)
                    {
                        var futureDelta = value - prevValue;
                        if(futureDelta < int.MaxValue)
                            return (int)futureDelta;
                    }
                    else
                    {
                        var futureDelta = prevValue - value;
                        if(futureDelta < int.MaxValue)
                            return -(int)futureDelta;
                    }
                }
                return null;
            }

            private bool IsPredefinedConstant(uint value)
            {
                return PredefinedConstantToCmdShift(value) != 0xFF;
            }
            /// <summary>
            /// Argument for command 15, or 0xFF when the value is not one of its fixed constants.
            /// </summary>
            private byte PredefinedConstantToCmdShift(uint value)
            {
                switch(value)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        return (byte)value;
                    case 0x000000FF:
                        return 5;
                    case 0x0000FF00:
                        return 6;
                    case 0x00FF0000:
                        return 7;
                    case 0xFF000000:
                        return 8;
                    case 0xFFFFFF:
                        return 9;
                    case 0xFFFFFFFF:
                        return 10;
                }
                return 0xFF;
            }

            /// <summary>
            /// Command in the low nibble, argument in the high nibble; arguments must fit in 4
            /// bits.
            /// </summary>
            private void WriteCmd(byte cmd, byte cmdshift)
            {
                var val = (byte)(cmd | (cmdshift << 4));
                arrayWriter.Write(val);
            }
        }

        #endregion Helper Classes


        #region Constructors

        public U3DBlockRightHemisphere(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }


        /// <summary>
        /// Builds a block from in-memory geometry. Name and ShadingDescriptions must be set before
        /// SetContent, which reads the description count and the texture layer count.
        /// </summary>
        public U3DBlockRightHemisphere(U3DFile file, string name, List<U3DShadingDescription> shadingDescriptions, BBVector3[] positions, BBVector3[] normals, U3DBaseFace[] baseFaces, BBColor4[] diffuseColors, BBColor4[] specularColors, U3DTextureCoord[] textureCoords) : base(file.RightHemisphereType)
        {
            m_oU3DFile = file;
            Name = name;
            ShadingDescriptions = shadingDescriptions;
            SetContent(positions, normals, baseFaces, diffuseColors, specularColors, textureCoords);
        }

        /// <summary>
        /// Wraps the value arrays with default encodings and flattens each face's three corners
        /// into parallel index arrays. An optional index array is created only when its value array
        /// is non-empty.
        /// </summary>
        private void SetContent(BBVector3[] positions, BBVector3[] normals, U3DBaseFace[] baseFaces, BBColor4[] diffuseColors, BBColor4[] specularColors, U3DTextureCoord[] textureCoords)
        {
            ClearArrays();
            // Positions are always stored, and Positions.Length below depends on this field being
            // set first.
            _encodedPositions = new EncodedVectorArray(positions, new VectorArrayEncodingType2());
            if(normals != null && normals.Length > 0)
            {
                _encodedNormals = new EncodedVectorArray(normals, new VectorArrayEncodingType3());
            }
            if(diffuseColors != null && diffuseColors.Length > 0)
            {
                _encodedDiffuse = new EncodedColorArray(diffuseColors);
            }
            if(specularColors != null && specularColors.Length > 0)
            {
                _encodedSpecular = new EncodedColorArray(specularColors);
            }
            if(textureCoords != null && textureCoords.Length > 0)
            {
                // Texture coordinates travel as four-float colors so they share the color
                // encoders; the components are passed in the order T, U, V, S.
                _encodedTexCoords = new EncodedColorArray(textureCoords.Select(tc => new BBColor4((float)tc.T, (float)tc.U, (float)tc.V, (float)tc.S)).ToArray());
            }


            FaceCount = (uint)baseFaces.Length;
            // Material IDs index the shading descriptions, so their symbol range is the
            // description count.
            _encodedFaceMaterialIDs = new EncodedUIntArray(new uint[FaceCount], (uint)ShadingDescriptions.Count);
            _encodedPositionFaceIndices = new EncodedUIntArray(new uint[FaceCount * 3], (uint)Positions.Length);
            if(_encodedNormals != null)
            {
                _encodedNormalFaceIndices = new EncodedUIntArray(new uint[FaceCount * 3], (uint)Normals.Length);
            }
            if(_encodedDiffuse != null)
            {
                _encodedDiffuseFaceIndices = new EncodedUIntArray(new uint[FaceCount * 3], (uint)Diffuse.Length);
            }
            if(_encodedSpecular != null)
            {
                _encodedSpecularFaceIndices = new EncodedUIntArray(new uint[FaceCount * 3], (uint)Specular.Length);
            }

            // Layer count from TexCoordDimensions. Every face corner must supply at least this
            // many texture indices.
            int texCoordDimenzions = this.TexCoordDimensions.Count;
            if(TexCoords.Length > 0)
            {
                // TexCoords returns an empty array when absent, so this test covers both null and
                // empty input.
                _encodedTexCoordFaceIndices = new EncodedUIntArray(new uint[FaceCount * 3 * (uint)texCoordDimenzions], (uint)TexCoords.Length);
            }

            for(int n = 0; n < baseFaces.Length; n++)
            {
                var face = baseFaces[n];
                FaceMaterialIDs[n] = face.ShadingID;
                for(int m = 0; m < 3; ++m)
                {
                    PositionFaceIndices[n * 3 + m] = face.CornerInfoArr[m].PositionIndex;
                    if(_encodedNormalFaceIndices != null)
                    {
                        _encodedNormalFaceIndices.Array[n * 3 + m] = face.CornerInfoArr[m].NormalIndex;
                    }
                    if(_encodedDiffuseFaceIndices != null)
                    {
                        _encodedDiffuseFaceIndices.Array[n * 3 + m] = face.CornerInfoArr[m].DiffuseColorIndex;
                    }
                    if(_encodedSpecularFaceIndices != null)
                    {
                        _encodedSpecularFaceIndices.Array[n * 3 + m] = face.CornerInfoArr[m].SpecularColorIndex;
                    }
                    if(_encodedTexCoordFaceIndices != null)
                    {
                        // Layout is face, then corner, then layer. With 2 layers, face 1 corner 2
                        // layer 1 lands at 1·6 + 2·2 + 1 = 11.
                        int index = n * 3 * texCoordDimenzions + m * texCoordDimenzions;
                        for(int i = 0; i < texCoordDimenzions; i++)
                        {
                            _encodedTexCoordFaceIndices.Array[index + i] = face.CornerInfoArr[m].TextureCoordIndex[i];
                        }
                    }
                }
            }
        }

        private void ClearArrays()
        {
            _encodedPositions = null;
            _encodedNormals = null;
            _encodedDiffuse = null;
            _encodedSpecular = null;
            _encodedTexCoords = null;
            _encodedFaceMaterialIDs = null;
            _encodedPositionFaceIndices = null;
            _encodedNormalFaceIndices = null;
            _encodedDiffuseFaceIndices = null;
            _encodedSpecularFaceIndices = null;
            _encodedTexCoordFaceIndices = null;
        }

        #endregion Constructors

        #region Accessors
        public BBVector3[] Positions
        {
            get
            {
                return _encodedPositions.Array;
            }
        }
        /// <summary>
        /// Optional value arrays read as empty when absent, while the optional index arrays further
        /// down read as null.
        /// </summary>
        public BBVector3[] Normals
        {
            get
            {
                if(_encodedNormals != null)
                    return _encodedNormals.Array;
                return new BBVector3[0] { };
            }
        }
        public BBColor4[] Diffuse
        {
            get
            {
                if(_encodedDiffuse != null)
                    return _encodedDiffuse.Array;
                return new BBColor4[0] { };
            }
        }
        public BBColor4[] Specular
        {
            get
            {
                if(_encodedSpecular != null)
                    return _encodedSpecular.Array;
                return new BBColor4[0] { };
            }
        }
        public BBColor4[] TexCoords
        {
            get
            {
                if(_encodedTexCoords != null)
                    return _encodedTexCoords.Array;
                return new BBColor4[0] { };
            }
        }
        public uint FaceCount { get; private set; }
        public uint[] FaceMaterialIDs
        {
            get
            {
                return _encodedFaceMaterialIDs.Array;
            }
        }
        public uint[] PositionFaceIndices
        {
            get
            {
                return _encodedPositionFaceIndices.Array;
            }
        }
        public uint[] NormalFaceIndices
        {
            get
            {
                if(_encodedNormalFaceIndices != null)
                    return _encodedNormalFaceIndices.Array;
                return null;
            }
        }
        public uint[] DiffuseFaceIndices
        {
            get
            {
                if(_encodedDiffuseFaceIndices != null)
                    return _encodedDiffuseFaceIndices.Array;
                return null;
            }
        }
        public uint[] SpecularFaceIndices
        {
            get
            {
                if(_encodedSpecularFaceIndices != null)
                    return _encodedSpecularFaceIndices.Array;
                return null;
            }
        }
        public uint[] TexCoordFaceIndices
        {
            get
            {
                if(_encodedTexCoordFaceIndices != null)
                    return _encodedTexCoordFaceIndices.Array;
                return null;
            }
        }
        public List<U3DShadingDescription> ShadingDescriptions { get; private set; }
        /// <summary>
        /// Per-layer dimensions of the first shading description that has any layers, or else of
        /// the first description. Indexing [0] throws on an empty list.
        /// </summary>
        public List<uint> TexCoordDimensions
        {
            get
            {
                var shadingDesc = ShadingDescriptions.FirstOrDefault(desc => desc.TextureCoordDimensions.Count > 0);
                if(shadingDesc == null)
                    shadingDesc = ShadingDescriptions[0];
                return shadingDesc.TextureCoordDimensions;
            }
        }

        #endregion Accessors

        /// <summary>
        /// Drops both color arrays and their index arrays, and sets every shading description's
        /// attributes to None. WriteData then neither flags nor writes vertex colors.
        /// </summary>
        public void RemoveVertexColors()
        {
            _encodedDiffuse = null;
            _encodedDiffuseFaceIndices = null;
            _encodedSpecular = null;
            _encodedSpecularFaceIndices = null;
            foreach(var shadingDesc in ShadingDescriptions)
            {
                shadingDesc.Attributes = U3DShadingDescription.ShadingFlags.None;
            }
        }

        #region Parse

        /// <summary>
        /// Reads the block in the order WriteData writes it: name, shading descriptions, array
        /// counts, the value arrays, then the index arrays.
        /// </summary>
        protected override void ParseData()
        {
            Name = ReadString();

            byte attributesInfo = ReadU8();

            // The top two bits give how the description count is stored: 0 means exactly one, 1 a
            // byte, 2 a ushort, 3 a uint.
            int shadingDescriptionsEncodingType = (attributesInfo & 0xC0) >> 6;
            uint shadingDescriptionCount = 0;
            switch(shadingDescriptionsEncodingType)
            {
                case 0:
                    shadingDescriptionCount = 1;
                    break;
                case 1:
                    shadingDescriptionCount = ReadU8();
                    break;
                case 2:
                    shadingDescriptionCount = ReadU16();
                    break;
                case 3:
                    shadingDescriptionCount = ReadU32();
                    break;
            }

            ShadingDescriptions = new List<U3DShadingDescription>((int)shadingDescriptionCount);
            for(var n = 0; n < shadingDescriptionCount; ++n)
            {
                var shading = new U3DShadingDescription();
                byte attributesAndDim = ReadU8();
                // Per description, bits 6 and 7 are the diffuse and specular flags and bits 0–1
                // the coordinate dimension. Bits 2–3 and 4–5 hold the byte widths, minus one, of
                // the shading ID and the layer count.
                uint numDimensions = (uint)(attributesAndDim & 0x3);
                if((attributesAndDim & 0x40) > 0)
                    shading.Attributes |= U3DShadingDescription.ShadingFlags.Diffuse;
                if((attributesAndDim & 0x80) > 0)
                    shading.Attributes |= U3DShadingDescription.ShadingFlags.Specular;

                // A nonzero dimension is raised to at least 2, so 1 reads as 2.
                if(numDimensions > 0)
                    numDimensions = Math.Max(2, numDimensions);

                int coordDimComponentSize = ((attributesAndDim & 0x30) >> 4) + 1;
                // Layer count; every layer is given the same dimension.
                uint textureLayerAttributes = ReadUIntFromBytes(coordDimComponentSize);

                shading.TextureCoordDimensions = new List<uint>((int)textureLayerAttributes);
                for(var layer = 0; layer < textureLayerAttributes; ++layer)
                    shading.TextureCoordDimensions.Add(numDimensions);

                int originalShadingIDComponentSize = ((attributesAndDim & 0x0C) >> 2) + 1;
                shading.OriginalShadingID = ReadUIntFromBytes(originalShadingIDComponentSize);

                // Bytes for the layers after the first are skipped, one byte per four extra layers
                // rounded up. Example: 6 layers leave 5 extra, so 2 bytes.
                var additionalTextureLayers = (int)textureLayerAttributes - 1;
                if(textureLayerAttributes > 0 && additionalTextureLayers > 0)
                {
                    var numBytes = additionalTextureLayers / 4;
                    if(additionalTextureLayers % 4 > 0)
                        numBytes++;
                    ReadBytes(numBytes);
                }

                ShadingDescriptions.Add(shading);
            }

            // Bits 0–5 flag which counts follow (faces, positions, normals, diffuse, specular,
            // texture coordinates). Bits 6–7 give their shared byte width minus one.
            byte commonArrayInfo = ReadU8();
            var commonArraySizeComponentSize = ((commonArrayInfo & 0xC0) >> 6) + 1;
            uint positionCount = 0;
            uint normalCount = 0;
            uint diffuseCount = 0;
            uint specularCount = 0;
            uint texCoordCount = 0;

            if((commonArrayInfo & 0x1) > 0)
                FaceCount = ReadUIntFromBytes(commonArraySizeComponentSize);
            if((commonArrayInfo & 0x2) > 0)
                positionCount = ReadUIntFromBytes(commonArraySizeComponentSize);
            if((commonArrayInfo & 0x4) > 0)
                normalCount = ReadUIntFromBytes(commonArraySizeComponentSize);
            if((commonArrayInfo & 0x8) > 0)
                diffuseCount = ReadUIntFromBytes(commonArraySizeComponentSize);
            if((commonArrayInfo & 0x10) > 0)
                specularCount = ReadUIntFromBytes(commonArraySizeComponentSize);
            if((commonArrayInfo & 0x20) > 0)
                texCoordCount = ReadUIntFromBytes(commonArraySizeComponentSize);

            // Value arrays come in fixed order, each sized only by its count here, so a missing or
            // extra array would misalign everything after it.
            ClearArrays();
            if(positionCount > 0)
                _encodedPositions = AVectorArrayEncoding.ReadArray(this, positionCount);
            if(normalCount > 0)
                _encodedNormals = AVectorArrayEncoding.ReadArray(this, normalCount);
            if(diffuseCount > 0)
                _encodedDiffuse = AColorArrayEncoding.ReadArray(this, diffuseCount);
            if(specularCount > 0)
                _encodedSpecular = AColorArrayEncoding.ReadArray(this, specularCount);
            if(texCoordCount > 0)
                _encodedTexCoords = AColorArrayEncoding.ReadArray(this, texCoordCount);

            // With one description, every face uses ID 0 and no array is stored; WriteData skips
            // it under the same condition.
            if(shadingDescriptionCount > 1)
                _encodedFaceMaterialIDs = AUIntArrayEncoding.ReadUIntArray(this, FaceCount, shadingDescriptionCount);
            else
                _encodedFaceMaterialIDs = new EncodedUIntArray(new uint[FaceCount], shadingDescriptionCount);
            // Each index array's symbol range is the length of the array it points into, the same
            // value SetContent passes when building.
            _encodedPositionFaceIndices = AUIntArrayEncoding.ReadUIntArray(this, FaceCount * 3, positionCount);
            if(normalCount > 0)
                _encodedNormalFaceIndices = AUIntArrayEncoding.ReadUIntArray(this, FaceCount * 3, normalCount);
            if(diffuseCount > 0)
                _encodedDiffuseFaceIndices = AUIntArrayEncoding.ReadUIntArray(this, FaceCount * 3, diffuseCount);
            if(specularCount > 0)
                _encodedSpecularFaceIndices = AUIntArrayEncoding.ReadUIntArray(this, FaceCount * 3, specularCount);
            // Texture indices hold FaceCount × 3 × the largest layer count among descriptions. Max
            // throws if there are no descriptions.
            var maxTextureLayerCount = ShadingDescriptions.Max(sd => sd.TextureCoordDimensions.Count);
            if(maxTextureLayerCount > 0 && texCoordCount > 0)
                _encodedTexCoordFaceIndices = AUIntArrayEncoding.ReadUIntArray(this, (FaceCount * 3) * (uint)maxTextureLayerCount, texCoordCount);
        }

        /// <summary>
        /// Reads 1 to 4 bytes into a zero-padded 4-byte buffer. With host little-endian order the
        /// first byte is the least significant.
        /// </summary>
        private uint ReadUIntFromBytes(int pValueByteCount)
        {
            var temp = new byte[4];
            ReadBytes(pValueByteCount).CopyTo(temp, 0);
            return BitConverter.ToUInt32(temp, 0);
        }

        #endregion Parse

        #region Encode

        /// <summary>
        /// Writes the same layout ParseData reads. Any change to the order or condition of a field
        /// here must be matched there.
        /// </summary>
        protected override void WriteData()
        {
            WriteString(Name);
            var shadingDescriptionCount = ShadingDescriptions.Count;
            byte shadingDescriptionsEncodingType;
            // Exactly one description needs no count; zero descriptions are written as a one-byte
            // count of 0.
            if(shadingDescriptionCount == 1)
                shadingDescriptionsEncodingType = 0;
            else if(shadingDescriptionCount <= byte.MaxValue)
                shadingDescriptionsEncodingType = 1;
            else if(shadingDescriptionCount <= ushort.MaxValue)
                shadingDescriptionsEncodingType = 2;
            else
                shadingDescriptionsEncodingType = 3;

            byte attributesInfo = 0;
            attributesInfo |= (byte)(shadingDescriptionsEncodingType << 6);
            WriteU8(attributesInfo);
            switch(shadingDescriptionsEncodingType)
            {
                case 1:
                    WriteU8((byte)shadingDescriptionCount);
                    break;
                case 2:
                    WriteU16((ushort)shadingDescriptionCount);
                    break;
                case 3:
                    WriteU32((uint)shadingDescriptionCount);
                    break;
            }

            foreach(var shading in ShadingDescriptions)
            {
                byte attributesAndDim = 0;
                if(shading.Attributes.HasFlag(U3DShadingDescription.ShadingFlags.Diffuse))
                    attributesAndDim |= 0x40;
                if(shading.Attributes.HasFlag(U3DShadingDescription.ShadingFlags.Specular))
                    attributesAndDim |= 0x80;

                // The layer-count field is always one byte wide (bits 4–5 zero) and holds 1 when
                // the description has layers, 0 otherwise. The dimension bits take the first
                // layer's value masked to two bits.
                uint numDimensions = 0;
                var texCoordDimComponentSize = 1;
                if(shading.TextureCoordDimensions != null && shading.TextureCoordDimensions.Count > 0)
                {
                    attributesAndDim |= (byte)(shading.TextureCoordDimensions[0] & 0x3);
                    numDimensions = 1;
                }

                attributesAndDim |= (byte)(((texCoordDimComponentSize - 1) & 0x3) << 4);
                // The shading ID width is 1, 2 or 4 bytes, stored as width minus one in bits 2–3.
                var originalShadingIDComponentSize = ComputeRequiredByteCount(shading.OriginalShadingID);
                attributesAndDim |= (byte)(((originalShadingIDComponentSize - 1) & 0x3) << 2);

                WriteU8(attributesAndDim);
                this.WriteUIntWithByteCount(numDimensions, texCoordDimComponentSize);
                this.WriteUIntWithByteCount(shading.OriginalShadingID, originalShadingIDComponentSize);
            }

            // Presence bits mirror ParseData, and all counts share the width of the largest.
            // Example: 300 faces and 40 positions both use 2 bytes.
            var commonArrayInfo = 0;
            var commonArraySizeComponentSize = 0;
            if(FaceCount > 0)
            {
                commonArrayInfo |= 0x1;
                var byteCount = ComputeRequiredByteCount(FaceCount);
                if(byteCount > commonArraySizeComponentSize)
                    commonArraySizeComponentSize = byteCount;
            }
            if(_encodedPositions != null)
            {
                commonArrayInfo |= 0x2;
                var byteCount = ComputeRequiredByteCount((uint)Positions.Length);
                if(byteCount > commonArraySizeComponentSize)
                    commonArraySizeComponentSize = byteCount;
            }
            if(_encodedNormals != null)
            {
                commonArrayInfo |= 0x4;
                var byteCount = ComputeRequiredByteCount((uint)Normals.Length);
                if(byteCount > commonArraySizeComponentSize)
                    commonArraySizeComponentSize = byteCount;
            }
            if(_encodedDiffuse != null)
            {
                commonArrayInfo |= 0x8;
                var byteCount = ComputeRequiredByteCount((uint)Diffuse.Length);
                if(byteCount > commonArraySizeComponentSize)
                    commonArraySizeComponentSize = byteCount;
            }
            if(_encodedSpecular != null)
            {
                commonArrayInfo |= 0x10;
                var byteCount = ComputeRequiredByteCount((uint)Specular.Length);
                if(byteCount > commonArraySizeComponentSize)
                    commonArraySizeComponentSize = byteCount;
            }
            if(_encodedTexCoords != null)
            {
                commonArrayInfo |= 0x20;
                var byteCount = ComputeRequiredByteCount((uint)TexCoords.Length);
                if(byteCount > commonArraySizeComponentSize)
                    commonArraySizeComponentSize = byteCount;
            }

            // If nothing is present the width stays 0, and (0 − 1) & 3 stores 3, meaning 4 bytes,
            // though no count follows.
            commonArrayInfo |= ((commonArraySizeComponentSize - 1) & 0x3) << 6;

            WriteU8((byte)commonArrayInfo);
            if((commonArrayInfo & 0x1) > 0)
                this.WriteUIntWithByteCount(FaceCount, commonArraySizeComponentSize);
            if((commonArrayInfo & 0x2) > 0)
                this.WriteUIntWithByteCount((uint)Positions.Length, commonArraySizeComponentSize);
            if((commonArrayInfo & 0x4) > 0)
                this.WriteUIntWithByteCount((uint)Normals.Length, commonArraySizeComponentSize);
            if((commonArrayInfo & 0x8) > 0)
                this.WriteUIntWithByteCount((uint)Diffuse.Length, commonArraySizeComponentSize);
            if((commonArrayInfo & 0x10) > 0)
                this.WriteUIntWithByteCount((uint)Specular.Length, commonArraySizeComponentSize);
            if((commonArrayInfo & 0x20) > 0)
                this.WriteUIntWithByteCount((uint)TexCoords.Length, commonArraySizeComponentSize);


            // Value arrays in ParseData's order; each writes its own encoding tag.
            if(_encodedPositions != null)
                _encodedPositions.Write(this);
            if(_encodedNormals != null)
                _encodedNormals.Write(this);
            if(_encodedDiffuse != null)
                _encodedDiffuse.Write(this);
            if(_encodedSpecular != null)
                _encodedSpecular.Write(this);
            if(_encodedTexCoords != null)
                _encodedTexCoords.Write(this);

            if(shadingDescriptionCount > 1)
                _encodedFaceMaterialIDs.Write(this);

            _encodedPositionFaceIndices.Write(this);
            if(_encodedNormalFaceIndices != null)
                _encodedNormalFaceIndices.Write(this);
            if(_encodedDiffuseFaceIndices != null)
                _encodedDiffuseFaceIndices.Write(this);
            if(_encodedSpecularFaceIndices != null)
                _encodedSpecularFaceIndices.Write(this);
            // Same condition as ParseData, which reads texture indices only when some description
            // has layers and texture coordinates exist.
            var maxTextureLayerCount = ShadingDescriptions.Max(sd => sd.TextureCoordDimensions.Count);
            if(maxTextureLayerCount > 0 && _encodedTexCoordFaceIndices != null)
                _encodedTexCoordFaceIndices.Write(this);
        }
        /// <summary>
        /// Width for a uint: 1 up to 255, 2 up to 65535, else 4. 3 is never returned, so headers
        /// built from it never declare a 3-byte field.
        /// </summary>
        private static int ComputeRequiredByteCount(uint value)
        {
            if(value <= ushort.MaxValue)
            {
                if(value <= byte.MaxValue)
                    return 1;
                return 2;
            }
            return 4;
        }

        #endregion Encode

        public override string ToString()
        {
            return "Block RightHemisphere: " + Name;
        }

        /// <summary>
        /// Dumps the decoded arrays as JSON. Formatting is switched to None inside each array so it
        /// prints on one line, then set to Indented afterwards.
        /// </summary>
        public override void ToJSON(JsonTextWriter writer)
        {
            writer.WriteStartObject();
            writer.WritePropertyValue("Type", GetType().ToString());
            writer.WritePropertyValue("Name", Name);
            if(ShadingDescriptions != null)
            {
                writer.WritePropertyName("Shading Descriptions");
                writer.WriteStartArray();
                foreach(var shadingDesc in ShadingDescriptions)
                    shadingDesc.ToJSON(writer);
                writer.WriteEndArray();
            }

            writer.WritePropertyName("Positions");
            writer.WriteStartArray();
            writer.Formatting = Newtonsoft.Json.Formatting.None;
            foreach(var vector3 in Positions)
                writer.WriteVectorValue(vector3);
            writer.WriteEndArray();
            writer.Formatting = Newtonsoft.Json.Formatting.Indented;

            // Normals, Diffuse, Specular and TexCoords return empty arrays when absent, so these
            // sections always appear. The optional index arrays return null and are omitted.
            if(Normals != null)
            {
                writer.WritePropertyName("Normals");
                writer.WriteStartArray();
                writer.Formatting = Newtonsoft.Json.Formatting.None;
                foreach(var vector3 in Normals)
                    writer.WriteVectorValue(vector3);
                writer.WriteEndArray();
                writer.Formatting = Newtonsoft.Json.Formatting.Indented;
            }
            if(Diffuse != null)
            {
                writer.WritePropertyName("Diffuse");
                writer.WriteStartArray();
                writer.Formatting = Newtonsoft.Json.Formatting.None;
                foreach(var color in Diffuse)
                    writer.WriteColorValue(color);
                writer.WriteEndArray();
                writer.Formatting = Newtonsoft.Json.Formatting.Indented;
            }
            if(Specular != null)
            {
                writer.WritePropertyName("Specular");
                writer.WriteStartArray();
                writer.Formatting = Newtonsoft.Json.Formatting.None;
                foreach(var color in Specular)
                    writer.WriteColorValue(color);
                writer.WriteEndArray();
                writer.Formatting = Newtonsoft.Json.Formatting.Indented;
            }
            if(TexCoords != null)
            {
                writer.WritePropertyName("TexCoords");
                writer.WriteStartArray();
                writer.Formatting = Newtonsoft.Json.Formatting.None;
                foreach(var color in TexCoords)
                    writer.WriteColorValue(color);
                writer.WriteEndArray();
                writer.Formatting = Newtonsoft.Json.Formatting.Indented;
            }
            writer.WritePropertyValue("Face Count", (object)FaceCount);
            writer.WritePropertyArray("FacesMaterialIDs", FaceMaterialIDs);
            if(PositionFaceIndices != null)
                writer.WritePropertyArray("PositionFaceIndices", PositionFaceIndices);
            if(NormalFaceIndices != null)
                writer.WritePropertyArray("NormalFaceIndices", NormalFaceIndices);
            if(DiffuseFaceIndices != null)
                writer.WritePropertyArray("DiffuseFaceIndices", DiffuseFaceIndices);
            if(SpecularFaceIndices != null)
                writer.WritePropertyArray("SpecularFaceIndices", SpecularFaceIndices);
            if(TexCoordFaceIndices != null)
                writer.WritePropertyArray("TexCoordFaceIndices", TexCoordFaceIndices);
            writer.WriteEndObject();
        }
    }
}
