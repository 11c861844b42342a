/*
 * Evaluates a sampled function: the constructor calls Parse once, which reads domain, range,
 * sizes, bits per sample, order, encode and decode from the stream dictionary and loads the sample
 * table from the decompressed stream data. Calculate later reads those fields without changing
 * them. Calculate sends one-input or order-3 functions to CalculateSimple. Other functions go
 * through multilinear interpolation over the corners of the grid cell around the input, reading
 * samples through ReadSample. Both paths map samples through Decode and clip to Range, and
 * SampleByte yields zero past the table's end, so a short stream reads as zero samples.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using DradeZa.Properties;

namespace DradeZa.PDFTypes.Functions
{
    /// <summary>
    /// One sampled function; every field is filled by Parse during construction and only read
    /// afterwards.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    internal class FuncSample : AFunction
    {
        #region Public Constants

        /// <summary>
        /// Key for Size.
        /// </summary>
        public const string KEY_SIZE = "Size";

        /// <summary>
        /// Key for BitsPerSample.
        /// </summary>
        public const string KEY_BITSPERSAMPLE = "BitsPerSample";

        /// <summary>
        /// Key for Order.
        /// </summary>
        public const string KEY_ORDER = "Order";

        /// <summary>
        /// Key for Encode.
        /// </summary>
        public const string KEY_ENCODE = "Encode";

        /// <summary>
        /// Key for Decode.
        /// </summary>
        public const string KEY_DECODE = "Decode";

        #endregion // Public Constants

        #region Private Variables
        /// <summary>
        /// The stream instance.
        /// </summary>
        private PDFStream m_oStream;

        /// <summary>
        /// The domain.
        /// </summary>
        private float[] m_fDomain;

        /// <summary>
        /// The range.
        /// </summary>
        private float[] m_fRange;
        /// <summary>
        /// Number of returns.
        /// </summary>
        private int m_iN;
        /// <summary>
        /// Number of inputs.
        /// </summary>
        private int m_iM;

        /// <summary>
        /// Array of sizes.
        /// </summary>
        private int[] m_iSize;

        /// <summary>
        /// Bits per sample.
        /// </summary>
        private int m_iBitsPerSample;

        /// <summary>
        /// Interpolation Order.
        /// </summary>
        private int m_iOrder;

        /// <summary>
        /// Array of Encode values.
        /// </summary>
        private float[] m_fEncode;

        /// <summary>
        /// Array of Decode values.
        /// </summary>
        private float[] m_fDecode;

        /// <summary>
        /// Array of sample values.
        /// </summary>
        private byte[] m_iBuffer;
        #endregion // Private Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FuncSample"/> class.
        /// </summary>
        /// <param name="pPtrResolver">The ptr resolver.</param>
        /// <param name="pStream">The Function stream.</param>
        public FuncSample(IXRefPtrResolver pPtrResolver, PDFStream pStream)
            : base(pPtrResolver, (PDFDictionary)pStream)
        {
            // Must be set before Parse, which reads every dictionary entry and the sample data
            // from m_oStream rather than from the base dictionary.
            m_oStream = pStream;
            Parse();
        }

        #endregion // Constructors

        #region Private Operations

        /// <summary>
        /// Parse the PDF function into internal variables.
        /// </summary>
        private void Parse()
        {
            /* Function Dictionary :
             * Required :
             *      Domain      : 2 * m Array of Number
             *      Range      : 2 * n Array of Number                               <NULL>
             *      Size        : m Array of Integer
             *      BitsPerSample: 1 Integer
             * Optional :
             *      Order       : 1 Integer                                             1
             *      Encode      : 2 * m Array of Number                        [0 m-1]
             *      Decode      : 2 * n Array of Number                              Range
             */
            PDFArray domainArray = (PDFArray)m_oStream[KEY_DOMAIN];
            // Domain holds a min/max pair per input, so input i uses entries 2i and 2i+1.
            int domainLength = domainArray.Length;
            m_fDomain = new float[domainLength];
            for (int i = 0; i < domainLength; i++)
            {
                m_fDomain[i] = ((PDFNumber)domainArray[i]).ValueFloat;
            }

            PDFArray rangeArray = (PDFArray)m_oStream[KEY_RANGE];
            int rangeLength = rangeArray.Length;
            // The output count n is half the Range length, e.g. 6 entries give 3 outputs; an odd
            // length drops the last entry.
            m_iN = rangeLength / 2;
            m_fRange = new float[rangeLength];
            for (int i = 0; i < rangeLength; i++)
            {
                m_fRange[i] = ((PDFNumber)rangeArray[i]).ValueFloat;
            }

            PDFArray sizeArray = (PDFArray)m_oStream[KEY_SIZE];
            // The input count m comes from the length of Size, not from Domain.
            m_iM = sizeArray.Length;
            m_iSize = new int[m_iM];
            for (int i = 0; i < m_iM; i++)
            {
                m_iSize[i] = ((PDFNumber)sizeArray[i]).ValueInt;
            }

            PDFNumber pdfn = (PDFNumber)m_oStream[KEY_BITSPERSAMPLE];

            m_iBitsPerSample = pdfn.ValueInt;

            pdfn = (PDFNumber)m_oStream[KEY_ORDER];
            // A missing Order falls back to 1; Calculate treats only the value 3 differently.
            if (pdfn != null)
            {
                m_iOrder = pdfn.ValueInt;
            }
            else
            {
                m_iOrder = 1;
            }

            PDFArray encodeArray = (PDFArray)m_oStream[KEY_ENCODE];
            if (encodeArray != null)
            {
                int encodeLength = encodeArray.Length;
                m_fEncode = new float[encodeLength];
                for (int i = 0; i < encodeLength; i++)
                {
                    m_fEncode[i] = ((PDFNumber)encodeArray[i]).ValueFloat;
                }
            }
            else
            {
                // Default Encode maps each input onto its whole grid, 0 to Size-1; Size [4 3]
                // gives Encode [0 3 0 2].
                int encodeLength = 2 * m_iM;
                m_fEncode = new float[encodeLength];
                for (int i = 0; i < encodeLength; i += 2)
                {
                    m_fEncode[i] = 0;
                    m_fEncode[i + 1] = m_iSize[i / 2] - 1;
                }
            }

            PDFArray decodeArray = (PDFArray)m_oStream[KEY_DECODE];
            if (decodeArray != null)
            {
                int decodeLength = decodeArray.Length;
                m_fDecode = new float[decodeLength];
                for (int i = 0; i < decodeLength; i++)
                {
                    m_fDecode[i] = ((PDFNumber)decodeArray[i]).ValueFloat;
                }
            }
            else
            {
                // Default Decode is a copy of Range, so samples map straight onto the output
                // range.
                int decodeLength = rangeLength;
                m_fDecode = new float[decodeLength];
                for (int i = 0; i < decodeLength; i++)
                {
                    m_fDecode[i] = m_fRange[i];
                }
            }

            Stream sStream = m_oStream.DeCompress(m_oPtrResolver);
            // ReadSample can read any width from 1 to 32 bits, while CalculateSimple decodes only
            // the widths in its switch.
            if (m_iBitsPerSample < 1 || m_iBitsPerSample > 32)
            {
                throw new InvalidDataException("Invalid BitsPerSample in sampled function.");
            }

            // Holds the number of grid points, the product of all sizes; checked arithmetic throws
            // OverflowException instead of wrapping.
            long totalBitsPerSizeCycle = 1;
            for (int i = 0; i < m_iSize.Length; i++)
            {
                if (m_iSize[i] < 1)
                {
                    throw new InvalidDataException("Invalid Size in sampled function.");
                }
                totalBitsPerSizeCycle = checked(totalBitsPerSizeCycle * m_iSize[i]);
            }

            // Bytes the table needs, rounded up: Size [2 2], 8 bits, 3 outputs gives 4*8*3 = 96
            // bits = 12 bytes; Size [3], 12 bits, 1 output gives (36+7)/8 = 5 bytes.
            long streamLength = checked((totalBitsPerSizeCycle * m_iBitsPerSample * m_iN + 7) / 8);

            // read no more than the sample table needs and no more than the stream holds
            MemoryStream sampleStream = new MemoryStream();
            byte[] chunk = new byte[4096];
            long remaining = streamLength;
            int read;
            // Stops at the needed length or at the end of the stream, whichever comes first; the
            // int cast is bounded by the 4096-byte chunk.
            while (remaining > 0 && (read = sStream.Read(chunk, 0, (int)Math.Min(chunk.Length, remaining))) > 0)
            {
                sampleStream.Write(chunk, 0, read);
                remaining -= read;
            }
            m_iBuffer = sampleStream.ToArray();
        }

        /// <summary>
        /// Gets a byte of the sample table, or zero beyond its end.
        /// </summary>
        /// <param name="pIndex">The byte index.</param>
        /// <returns>The byte value.</returns>
        private int SampleByte(long pIndex)
        {
            // Indices outside the buffer read as zero, so sample reads past a short table return
            // zero bits instead of throwing.
            return pIndex >= 0 && pIndex < m_iBuffer.Length ? m_iBuffer[pIndex] : 0;
        }

        /// <summary>
        /// Gets a whole sample of the sample table by its sample index.
        /// </summary>
        /// <param name="pSampleIndex">The sample index.</param>
        /// <returns>The sample value.</returns>
        private long ReadSample(long pSampleIndex)
        {
            // Samples are packed back to back, most significant bit first, with no padding between
            // them.
            long bitPos = pSampleIndex * m_iBitsPerSample;
            long value = 0;
            for (int b = 0; b < m_iBitsPerSample; b++, bitPos++)
            {
                // Bit b of byte bitPos>>3 is taken from the top: for 12 bits and sample index 1,
                // bits 12 to 23 are read, which are the low nibble of byte 1 followed by all of
                // byte 2.
                value = (value << 1) | (long)((SampleByte(bitPos >> 3) >> (7 - (int)(bitPos & 7))) & 1);
            }
            return value;
        }

        #endregion // Private Operations

        #region Operations

        /// <summary>
        /// Executes this function upon the given inputs.
        /// </summary>
        /// <param name="pInputs">The inputs.</param>
        /// <returns>Array of result value.</returns>
        public override float[] Calculate(params float[] pInputs)
        {
            // Inputs is m, so a single input, or Order 3, takes the lookup path.
            if (Inputs == 1 || m_iOrder == 3)
            {
                return CalculateSimple(pInputs);
            }

            float[] output = new float[m_iN];
            // One corner per combination of left/right neighbours across the m inputs, e.g. 4
            // corners for 2 inputs.
            int average = 1 << m_iM;
            float[] weights = new float[average];
            uint[] indices = new uint[average];
            for (int i = 0; i < average; i++)
            {
                weights[i] = 1;
            }

            // Each grid point stores n samples in a row, so the stride of input i is n times the
            // product of the earlier sizes; Size [4 3] with n = 3 gives strides 3 and 12.
            int indexMulti = m_iN;
            int indexPower = 1;
            for (int i = 0; i < m_iM; i++)
            {
                float domain0 = m_fDomain[2 * i];
                float domain1 = m_fDomain[2 * i + 1];
                float input = Math.Min(Math.Max(pInputs[i], domain0), domain1);
                float fidx = Interpolate(input, domain0, domain1, m_fEncode[2 * i], m_fEncode[2 * i + 1]);

                int maxBits = m_iSize[i];
                fidx = Math.Min(Math.Max(fidx, 0f), maxBits - 1); // clip

                // v is the left grid index; at the top edge it steps back one so the right
                // neighbour stays in the grid: Size 4, fidx 3 gives v = 2 and weightLeft = 1.
                float v = fidx < (maxBits - 1) ? (float)Math.Floor(fidx) : fidx - 1;

                // For fidx 1.25 and v = 1, the left sample weighs 0.75 and the right 0.25;
                // weightLeft is the factor for the right-hand sample.
                float weightRight = v + 1 - fidx;
                float weightLeft = fidx - v;

                float sampleIndexLeft = v * indexMulti;
                float sampleIndexRight = sampleIndexLeft + indexMulti;


                for (int k = 0; k < average; k++)
                {
                    // Bit i of k picks the right neighbour along input i, so with 2 inputs k = 3
                    // uses the right neighbour in both and the product of both right weights.
                    if ((k & indexPower) != 0)
                    {
                        weights[k] *= weightLeft;
                        indices[k] += (uint)sampleIndexRight;
                    }
                    else
                    {
                        weights[k] *= weightRight;
                        indices[k] += (uint)sampleIndexLeft;
                    }
                }


                indexMulti *= maxBits;
                indexPower <<= 1;

            }

            // Output i sits at offset i inside each corner's block of n samples; the weighted
            // corner sum is the interpolated raw value.
            for (int i = 0; i < m_iN; i++)
            {
                float v = 0;
                for (int k = 0; k < average; k++)
                {
                    v += ReadSample((long)indices[k] + i) * weights[k];
                }
                // The raw value is passed to Interpolate with source range 0 to 2^bits-1 and the
                // output's Decode pair as target, then clipped to Range.
                v = Interpolate(v, 0f, ((1L << m_iBitsPerSample) - 1), m_fDecode[i * 2], m_fDecode[i * 2 + 1]);
                output[i] = Math.Min(Math.Max(v, Range[i * 2]), Range[i * 2 + 1]);
            }

            return output;
        }

        /// <summary>
        /// Calculates the given inputs as a simple order 0 function (simple lookup).
        /// </summary>
        /// <returns>Array of result value.</returns>
        public float[] CalculateSimple(params float[] pInputs)
        {
            // Only this path checks the input count; Calculate's multilinear path reads pInputs by
            // m without a check.
            if (pInputs.Length != m_iM)
            {
                throw new ArgumentException(Resources.ErrMsgInputCountDoesNotMatch);
            }

            float[] output = new float[m_iN];
            float[] encodedIdxs = new float[m_iM];
            for (int i = 0; i < m_iM; i++)
            {
                encodedIdxs[i] = Math.Min(Math.Max(pInputs[i], m_fDomain[2 * i]), m_fDomain[2 * i + 1]);
            }

            // Interpolation algo per pdf reference
            for (int i = 0; i < m_iM; i++)
            {
                encodedIdxs[i] = Interpolate(encodedIdxs[i], m_fDomain[2 * i], m_fDomain[2 * i + 1], m_fEncode[2 * i], m_fEncode[2 * i + 1]);
                // The encoded index is clipped to the grid, 0 to Size-1, before building the flat
                // index.
                encodedIdxs[i] = Math.Min(Math.Max(encodedIdxs[i], 0), m_iSize[i] - 1);
            }

            float idx = 0;
            int sizeMultiplier = 1;
            // The first input keeps its fraction, later inputs round to the nearest grid point and
            // are scaled by the earlier sizes: Size [4 3] with encoded [1.5 1.6] gives 1.5 + 4*2 =
            // 9.5.
            for (int i = 0; i < m_iM; i++)
            {
                if (i == 0)
                {
                    idx += encodedIdxs[i];
                }
                else
                {
                    idx += sizeMultiplier * (float)Math.Round(encodedIdxs[i]);
                }
                sizeMultiplier *= m_iSize[i];
            }

            // Neighbouring grid points along the first input: 9.5 gives i1 = 9, i2 = 10 and weight
            // 0.5; a whole index gives i1 = i2 and weight 0.
            int i1 = (int)idx;
            int i2 = (int)Math.Ceiling(idx);
            float wi = idx - i1;
            // Sub-byte depths address bits, 2-bit units or nibbles; 12 bits addresses nibbles
            int unit = (m_iBitsPerSample == 12) ? 4 : Math.Min(m_iBitsPerSample, 8);
            i1 = (int)((long)i1 * m_iBitsPerSample * m_iN / unit);
            i2 = (int)((long)i2 * m_iBitsPerSample * m_iN / unit);
            for (int i = 0; i < m_iN; i++)
            {
                long s1 = 0;
                long s2 = 0;
                switch (m_iBitsPerSample)
                {
                    case 1:
                        // One-bit samples are addressed by bit, most significant bit of each byte
                        // first.
                        s1 = (SampleByte(i1 / 8) >> (7 - (i1 % 8))) & 1;
                        s2 = (SampleByte(i2 / 8) >> (7 - (i2 % 8))) & 1;
                        break;
                    case 2:
                        // Four samples per byte, highest pair first: position 5 reads byte 1
                        // shifted right by 4, masked to two bits.
                        s1 = (SampleByte(i1 / 4) >> (3 - (i1 % 4)) * 2) & 3;
                        s2 = (SampleByte(i2 / 4) >> (3 - (i2 % 4)) * 2) & 3;
                        break;
                    case 4:
                        s1 = (SampleByte(i1 / 2) >> (1 - (i1 % 2)) * 4) & 15;
                        s2 = (SampleByte(i2 / 2) >> (1 - (i2 % 2)) * 4) & 15;
                        break;
                    case 8:
                        s1 = SampleByte(i1);
                        s2 = SampleByte(i2);
                        break;
                    case 12:
                        // Twelve-bit samples are three nibbles, high to low, each step moving both
                        // positions on one nibble.
                        s1 = ((SampleByte(i1 / 2) >> (1 - (i1 % 2)) * 4) & 15) << 8;
                        s2 = ((SampleByte(i2 / 2) >> (1 - (i2 % 2)) * 4) & 15) << 8;
                        i1++;
                        i2++;
                        s1 += ((SampleByte(i1 / 2) >> (1 - (i1 % 2)) * 4) & 15) << 4;
                        s2 += ((SampleByte(i2 / 2) >> (1 - (i2 % 2)) * 4) & 15) << 4;
                        i1++;
                        i2++;
                        s1 += ((SampleByte(i1 / 2) >> (1 - (i1 % 2)) * 4) & 15);
                        s2 += ((SampleByte(i2 / 2) >> (1 - (i2 % 2)) * 4) & 15);
                        break;
                    case 16:
                        // Multi-byte samples are big-endian: the first byte is the most
                        // significant.
                        s1 = SampleByte(i1) << 8;
                        s2 = SampleByte(i2) << 8;
                        i1++;
                        i2++;
                        s1 += SampleByte(i1);
                        s2 += SampleByte(i2);
                        break;
                    case 24:
                        s1 = SampleByte(i1) << 16;
                        s2 = SampleByte(i2) << 16;
                        i1++;
                        i2++;
                        s1 += SampleByte(i1) << 8;
                        s2 += SampleByte(i2) << 8;
                        i1++;
                        i2++;
                        s1 += SampleByte(i1);
                        s2 += SampleByte(i2);
                        break;
                    case 32:
                        // Widened to long before the 24-bit shift so a top byte of 128 or more
                        // does not turn negative.
                        s1 = (long)SampleByte(i1) << 24;
                        s2 = (long)SampleByte(i2) << 24;
                        i1++;
                        i2++;
                        s1 += SampleByte(i1) << 16;
                        s2 += SampleByte(i2) << 16;
                        i1++;
                        i2++;
                        s1 += SampleByte(i1) << 8;
                        s2 += SampleByte(i2) << 8;
                        i1++;
                        i2++;
                        s1 += SampleByte(i1);
                        s2 += SampleByte(i2);
                        break;
                }
                // Blends the two neighbours by the fraction and rounds to nearest: s1 = 10, s2 =
                // 20, wi = 0.75 gives 10 + 7.5 + 0.5 = 18.
                long s = (long)(s1 + ((s2 - s1) * wi) + 0.5f);
                // The multi-unit cases already moved forward by all but one unit of their sample,
                // so this single step puts both positions on the next output's sample.
                i1++;
                i2++;

                // Same Decode mapping and Range clipping as the multilinear path.
                output[i] = Interpolate(s, 0f, (1L << m_iBitsPerSample) - 1, m_fDecode[2 * i], m_fDecode[2 * i + 1]);
                output[i] = Math.Min(Math.Max(output[i], m_fRange[2 * i]), m_fRange[2 * i + 1]);
            }

            return output;
        }

        #endregion // Operations

        #region Properties

        /// <summary>
        /// Gets the number of inputs to the function.
        /// </summary>
        /// <value>The number of inputs to the function.</value>
        public override int Inputs
        {
            get
            {
                // The input count taken from the length of Size.
                return m_iM;
            }
        }

        /// <summary>
        /// Gets the number of outputs.
        /// </summary>
        /// <value>The number of outputs.</value>
        public override int Outputs
        {
            get
            {
                // The output count taken from half the Range length.
                return m_iN;
            }
        }

        /// <summary>
        /// Gets the range.
        /// </summary>
        /// <value>The range.</value>
        public override float[] Range
        {
            get
            {
                // Returns the internal array itself, so a caller writing into it changes the
                // clipping that both Calculate paths apply.
                return m_fRange;
            }
        }

        #endregion // Properties
    }
}
