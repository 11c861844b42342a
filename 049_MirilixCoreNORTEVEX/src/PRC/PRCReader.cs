/*
 * Decodes the PRC compressed binary stream bit by bit, keeping one buffered byte and a count of
 * the bits already taken from it. Every read method draws on that single cursor: single bits,
 * 8-bit characters that may straddle byte boundaries, variable-length integers, prefix-coded
 * doubles, strings and Huffman-packed arrays. Constructors wrap a stream, a file or a byte array
 * in a BinaryReader, and Position and PositionToBit move the cursor and reset the bit buffer.
 * Callers chain these reads in the exact order of the stored fields, since each read starts where
 * the previous one stopped. ReadName and ReadGraphicContext keep the last value read, so a later
 * record can reuse it through one flag bit.
 */
using System;
using System.IO;
using System.Text;

using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Double;
using Mirilix.Core.Utilities.IO;

using ICSharpCode.SharpZipLib.BZip2;

namespace Mirilix.Core.NORTEVEX.PRC
{
    public partial class PRCReader
    {
        #region local data members
        /// <summary>
        /// Source of all data. Every constructor sets it once. ReadByte, ReadBytes and ReadUInt32
        /// read from it directly. ReadBits fetches whole bytes from it into uRemainder, and
        /// GetBitPosition and EnsureAvailableBytes inspect its BaseStream to locate the cursor.
        /// Close disposes it.
        /// </summary>
        private readonly BinaryReader m_oBinaryReader = null;

        /// <summary>
        /// Last name returned by ReadName. It starts null and is kept whenever the name flag bit is
        /// set, so a record can repeat the previous record's name without storing it again. A
        /// reader made by CreatePRCReader starts from null again rather than inheriting this value.
        /// </summary>
        protected string m_sCurrentName = null;
        /// <summary>
        /// Graphics returned by ReadGraphicContext. It is replaced only when the "same graphics"
        /// bit is clear. Each constructor fills it with starting values, so a first record that is
        /// flagged as "same" still gets an object rather than null.
        /// </summary>
        protected PRCGraphicsData m_oCurrentGraphics = null;

        /// <summary>
        /// Number of high-order bits already taken from uRemainder, from 0 to 8. A value of 0 tells
        /// ReadBits to fetch a new byte before reading. Position stores 8, which ReadBits treats as
        /// a spent byte: it makes one empty pass and then fetches. GetBitPosition and
        /// EnsureAvailableBytes both use this count to work out how far into the current byte the
        /// cursor sits.
        /// </summary>
        protected int iRemainderBits;
        /// <summary>
        /// Byte most recently fetched by ReadBits, with the bits already consumed masked to zero,
        /// so shifting it right gives exactly the unread bits. Example: after one bit of 0xB4
        /// (10110100) has been read, it holds 0x34 (00110100).
        /// </summary>
        protected byte uRemainder;
        #endregion

        /// <summary>
        /// Type value of table entries whose value is the finished double. ReadDouble returns such
        /// an entry once the sign bit has been applied, and reads no further bits for it.
        /// </summary>
        internal const int VT_double = 0;
        /// <summary>
        /// Type value of table entries whose value is a power of two. For these, ReadDouble reads
        /// one more flag bit and may then read mantissa bytes that are combined with that value.
        /// </summary>
        internal const int VT_exponent = 1;
        internal const int NUMBEROFELEMENTINACOFDOE = 2077;

        /// <summary>
        /// Lookup table for the prefix codes that ReadDouble matches bit by bit: the PRC format's
        /// table of frequent doubles and exponents. Each entry holds a type (VT_double or
        /// VT_exponent), a code length, the code bits and the value (for an exponent entry, the
        /// power of two that carries its exponent). getcofdoe finds entries by binary search with
        /// PRCcofdeComparer, so the entries stand in ascending order of Bits. It also steps to
        /// neighbouring entries with equal Bits, so those stand next to each other.
        /// </summary>
        internal static PRCCodageOfFrequentDoubleOrExponent[] acofdoeReader = new PRCCodageOfFrequentDoubleOrExponent[]
        {
                new PRCCodageOfFrequentDoubleOrExponent( 0, 4, 0, new PRCDouble(1.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 2, 1, new PRCDouble(0.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 5, 3, new PRCDouble(0.25) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 6, 4, new PRCDouble(0.0625) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 5, 5, new PRCDouble(512.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 4, 8, new PRCDouble(0.5) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 6, 8, new PRCDouble(0.015625) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 6, 9, new PRCDouble(0.0008) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 7, 10, new PRCDouble(0.0078125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 6, 12, new PRCDouble(0.125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 6, 14, new PRCDouble(0.03125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 4, 15, new PRCDouble(0.001) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 5, 18, new PRCDouble(8.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 5, 19, new PRCDouble(1.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 5, 20, new PRCDouble(256.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 5, 22, new PRCDouble(0.002) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 8, 22, new PRCDouble(1024.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 5, 23, new PRCDouble(4.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 5, 24, new PRCDouble(64.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 5, 25, new PRCDouble(16.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 5, 26, new PRCDouble(32.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 5, 27, new PRCDouble(2.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 7, 27, new PRCDouble(0.001953125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 5, 28, new PRCDouble(128.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 7, 31, new PRCDouble(12345.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 6, 42, new PRCDouble(999999999.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 8, 53, new PRCDouble(1195.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 8, 60, new PRCDouble(1165.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 10, 93, new PRCDouble(7.62939453125e-06) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 10, 94, new PRCDouble(112.79979705810547) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 10, 95, new PRCDouble(6.103515625e-05) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 7, 118, new PRCDouble(0.00390625) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 8, 172, new PRCDouble(8192.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 8, 174, new PRCDouble(0.0009765625) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 8, 175, new PRCDouble(2.0000000000000004e-07) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 11, 184, new PRCDouble(2.384185791015625e-07) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 11, 185, new PRCDouble(3.552713678800501e-15) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 10, 208, new PRCDouble(0.00065) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 10, 210, new PRCDouble(1164.9999999999998) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 10, 211, new PRCDouble(1194.9999999999998) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 8, 232, new PRCDouble(0.00048828125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 10, 244, new PRCDouble(5e-09) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 9, 346, new PRCDouble(6.283185307179586) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 11, 418, new PRCDouble(8.881784197001252e-16) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 9, 466, new PRCDouble(2.0000000000000003e-06) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 9, 467, new PRCDouble(57.29577951308232) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 9, 469, new PRCDouble(360.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 9, 470, new PRCDouble(0.999999985098839) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 9, 471, new PRCDouble(180.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 9, 478, new PRCDouble(0.000244140625) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 11, 491, new PRCDouble(9.5367431640625e-07) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 11, 493, new PRCDouble(2.220446049250313e-16) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 11, 494, new PRCDouble(3.0517578125e-05) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 10, 694, new PRCDouble(0.0001220703125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 838, new PRCDouble(2.7755575615628914e-17) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 980, new PRCDouble(6.938893903907228e-18) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 984, new PRCDouble(4.76837158203125e-07) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 991, new PRCDouble(4.440892098500626e-16) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 11, 1391, new PRCDouble(1.7763568394002505e-15) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 1679, new PRCDouble(3.469446951953614e-18) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 11, 1873, new PRCDouble(0.11879999999999999) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 11, 1875, new PRCDouble(1165.0000000000002) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 11, 1904, new PRCDouble(1195.0000000000002) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 11, 1908, new PRCDouble(21.93000030517578) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 11, 1911, new PRCDouble(0.5) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 11, 1916, new PRCDouble(1e-08) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 11, 1917, new PRCDouble(1000.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 11, 1918, new PRCDouble(110.79979705810547) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 1963, new PRCDouble(1.4551915228366852e-11) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 1970, new PRCDouble(7.105427357601002e-15) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 1971, new PRCDouble(3.814697265625e-06) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 1981, new PRCDouble(1.4901161193847656e-08) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 3356, new PRCDouble(9.094947017729282e-13) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 3810, new PRCDouble(2048.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 3812, new PRCDouble(4096.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 3814, new PRCDouble(5.684341886080802e-14) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 3815, new PRCDouble(5.551115123125783e-17) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 3818, new PRCDouble(1.1102230246251565e-16) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 3819, new PRCDouble(1.52587890625e-05) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 3821, new PRCDouble(1.1920928955078125e-07) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 3838, new PRCDouble(5.960464477539063e-08) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 3924, new PRCDouble(3.637978807091713e-12) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 3961, new PRCDouble(2.2737367544323206e-13) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 5560, new PRCDouble(1.1368683772161603e-13) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 5561, new PRCDouble(7.275957614183426e-12) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 5562, new PRCDouble(2.842170943040401e-14) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 5563, new PRCDouble(16384.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 6715, new PRCDouble(7.378697629483821e+19) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 7499, new PRCDouble(1.9073486328125e-06) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 7622, new PRCDouble(7.450580596923828e-09) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 7626, new PRCDouble(1.3877787807814457e-17) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 7640, new PRCDouble(1.4210854715202004e-14) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 7679, new PRCDouble(2.9802322387695312e-08) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 7850, new PRCDouble(5.820766091346741e-11) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 7851, new PRCDouble(2.3283064365386963e-10) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 14977, new PRCDouble(4.547473508864641e-13) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 14978, new PRCDouble(8.673617379884035e-19) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 14995, new PRCDouble(3.725290298461914e-09) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 15246, new PRCDouble(4.336808689942018e-19) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 15254, new PRCDouble(1.734723475976807e-18) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 15255, new PRCDouble(4.656612873077393e-10) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 15283, new PRCDouble(2.168404344971009e-19) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 16, 15840, new PRCDouble(2.802596928649634e-45) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 16, 15842, new PRCDouble(2.1382117680737565e-50) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 26856, new PRCDouble(6.776263578034403e-21) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 29952, new PRCDouble(2.9103830456733704e-11) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 29953, new PRCDouble(1.1641532182693481e-10) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 29992, new PRCDouble(2.465190328815662e-32) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 29993, new PRCDouble(4.930380657631324e-32) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 29994, new PRCDouble(9.313225746154785e-10) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 30494, new PRCDouble(2.710505431213761e-20) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 30564, new PRCDouble(3.1554436208840472e-30) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 30565, new PRCDouble(1.8189894035458565e-12) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 30712, new PRCDouble(1.0842021724855044e-19) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 30714, new PRCDouble(1.862645149230957e-09) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 31682, new PRCDouble(8.271806125530277e-25) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 53716, new PRCDouble(6.681911775230489e-52) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 53717, new PRCDouble(6.162975822039155e-33) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 53718, new PRCDouble(5.048709793414476e-29) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 53719, new PRCDouble(5.169878828456423e-26) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 16, 61431, new PRCDouble(2.524354896707238e-29) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 63366, new PRCDouble(1.3552527156068805e-20) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 63367, new PRCDouble(3.3409558876152446e-52) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 63372, new PRCDouble(8.470329472543003e-22) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 19, 107429, new PRCDouble(3.308722450212111e-24) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 19, 107431, new PRCDouble(1.0587911840678754e-22) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 119860, new PRCDouble(1.9721522630525295e-31) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 119861, new PRCDouble(8.077935669463161e-28) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 119864, new PRCDouble(2.6469779601696886e-23) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 119865, new PRCDouble(3.3881317890172014e-21) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 119980, new PRCDouble(6.617444900424222e-24) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 119982, new PRCDouble(2.117582368135751e-22) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 121980, new PRCDouble(2.0679515313825692e-25) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 121982, new PRCDouble(524288.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 122852, new PRCDouble(1.6155871338926322e-27) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 122854, new PRCDouble(5.421010862427522e-20) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 122860, new PRCDouble(1.6940658945086007e-21) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 19, 126746, new PRCDouble(5.345529420184391e-51) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 20, 214857, new PRCDouble(8.96831017167883e-44) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 20, 214861, new PRCDouble(1.793662034335766e-43) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 239719, new PRCDouble(7.888609052210118e-31) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 239726, new PRCDouble(1.3234889800848443e-23) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 239963, new PRCDouble(6.462348535570529e-27) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 239966, new PRCDouble(5.605193857299268e-45) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 239967, new PRCDouble(9.860761315262648e-32) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 243962, new PRCDouble(4.0389678347315804e-28) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 243963, new PRCDouble(2.6727647100921956e-51) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 243967, new PRCDouble(1.0339757656912846e-25) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 245706, new PRCDouble(1.6543612251060553e-24) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 245707, new PRCDouble(5.293955920339377e-23) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 245710, new PRCDouble(4.235164736271502e-22) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 245722, new PRCDouble(1.232595164407831e-32) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 18, 245723, new PRCDouble(1.262177448353619e-29) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 21, 429712, new PRCDouble(4.49423283715579e+307) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 21, 429713, new PRCDouble(8.98846567431158e+307) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 21, 429720, new PRCDouble(0x7ff80000, 0x00000000) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 19, 479437, new PRCDouble(3.944304526105059e-31) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 19, 479448, new PRCDouble(3.2311742677852644e-27) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 19, 479449, new PRCDouble(2.5849394142282115e-26) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 19, 479450, new PRCDouble(4.1359030627651384e-25) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 19, 487933, new PRCDouble(1.5777218104420236e-30) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 19, 491422, new PRCDouble(1.2924697071141057e-26) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 19, 491423, new PRCDouble(1.3363823550460978e-51) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 859442, new PRCDouble(0.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 859443, new PRCDouble(2.2250738585072014e-308) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 20, 975865, new PRCDouble(6.310887241768095e-30) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013976, new PRCDouble(4.450147717014403e-308) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013977, new PRCDouble(8.900295434028806e-308) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013978, new PRCDouble(1.7800590868057611e-307) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013979, new PRCDouble(3.5601181736115222e-307) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013980, new PRCDouble(7.120236347223045e-307) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013981, new PRCDouble(1.424047269444609e-306) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013982, new PRCDouble(2.848094538889218e-306) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013983, new PRCDouble(5.696189077778436e-306) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013984, new PRCDouble(1.1392378155556871e-305) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013985, new PRCDouble(2.2784756311113742e-305) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013986, new PRCDouble(4.5569512622227484e-305) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013987, new PRCDouble(9.113902524445497e-305) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013988, new PRCDouble(1.8227805048890994e-304) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013989, new PRCDouble(3.645561009778199e-304) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013990, new PRCDouble(7.291122019556398e-304) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013991, new PRCDouble(1.4582244039112795e-303) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013992, new PRCDouble(2.916448807822559e-303) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013993, new PRCDouble(5.832897615645118e-303) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013994, new PRCDouble(1.1665795231290236e-302) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013995, new PRCDouble(2.3331590462580472e-302) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013996, new PRCDouble(4.6663180925160944e-302) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013997, new PRCDouble(9.332636185032189e-302) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013998, new PRCDouble(1.8665272370064378e-301) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1013999, new PRCDouble(3.7330544740128755e-301) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014000, new PRCDouble(7.466108948025751e-301) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014001, new PRCDouble(1.4932217896051502e-300) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014002, new PRCDouble(2.9864435792103004e-300) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014003, new PRCDouble(5.972887158420601e-300) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014004, new PRCDouble(1.1945774316841202e-299) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014005, new PRCDouble(2.3891548633682403e-299) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014006, new PRCDouble(4.778309726736481e-299) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014007, new PRCDouble(9.556619453472961e-299) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014008, new PRCDouble(1.9113238906945923e-298) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014009, new PRCDouble(3.8226477813891845e-298) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014010, new PRCDouble(7.645295562778369e-298) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014011, new PRCDouble(1.5290591125556738e-297) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014012, new PRCDouble(3.0581182251113476e-297) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014013, new PRCDouble(6.116236450222695e-297) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014014, new PRCDouble(1.223247290044539e-296) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 1014015, new PRCDouble(2.446494580089078e-296) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 21, 1917717, new PRCDouble(1.0691058840368783e-50) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 21, 1917725, new PRCDouble(3.503246160812043e-46) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 21, 1917727, new PRCDouble(1.1210387714598537e-44) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 21, 1917743, new PRCDouble(1.925929944387236e-34) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 21, 1917746, new PRCDouble(3.0814879110195774e-33) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834624, new PRCDouble(4.892989160178156e-296) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834625, new PRCDouble(9.785978320356312e-296) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834626, new PRCDouble(1.9571956640712625e-295) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834627, new PRCDouble(3.914391328142525e-295) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834628, new PRCDouble(7.82878265628505e-295) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834629, new PRCDouble(1.56575653125701e-294) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834630, new PRCDouble(3.13151306251402e-294) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834631, new PRCDouble(6.26302612502804e-294) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834632, new PRCDouble(1.252605225005608e-293) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834633, new PRCDouble(2.505210450011216e-293) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834634, new PRCDouble(5.010420900022432e-293) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834635, new PRCDouble(1.0020841800044864e-292) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834636, new PRCDouble(2.004168360008973e-292) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834637, new PRCDouble(4.008336720017946e-292) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834638, new PRCDouble(8.016673440035891e-292) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834639, new PRCDouble(1.6033346880071782e-291) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834640, new PRCDouble(3.2066693760143564e-291) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834641, new PRCDouble(6.413338752028713e-291) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834642, new PRCDouble(1.2826677504057426e-290) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834643, new PRCDouble(2.5653355008114852e-290) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834644, new PRCDouble(5.1306710016229703e-290) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834645, new PRCDouble(1.0261342003245941e-289) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834646, new PRCDouble(2.0522684006491881e-289) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834647, new PRCDouble(4.1045368012983762e-289) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834648, new PRCDouble(8.209073602596753e-289) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834649, new PRCDouble(1.6418147205193505e-288) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834650, new PRCDouble(3.283629441038701e-288) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834651, new PRCDouble(6.567258882077402e-288) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834652, new PRCDouble(1.3134517764154804e-287) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834653, new PRCDouble(2.626903552830961e-287) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834654, new PRCDouble(5.253807105661922e-287) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834655, new PRCDouble(1.0507614211323843e-286) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834656, new PRCDouble(2.1015228422647686e-286) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834657, new PRCDouble(4.2030456845295373e-286) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834658, new PRCDouble(8.406091369059075e-286) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834659, new PRCDouble(1.681218273811815e-285) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834660, new PRCDouble(3.36243654762363e-285) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834661, new PRCDouble(6.72487309524726e-285) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834662, new PRCDouble(1.344974619049452e-284) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834663, new PRCDouble(2.689949238098904e-284) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834664, new PRCDouble(5.379898476197808e-284) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834665, new PRCDouble(1.0759796952395615e-283) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834666, new PRCDouble(2.151959390479123e-283) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834667, new PRCDouble(4.303918780958246e-283) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834668, new PRCDouble(8.607837561916492e-283) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834669, new PRCDouble(1.7215675123832985e-282) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834670, new PRCDouble(3.443135024766597e-282) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834671, new PRCDouble(6.886270049533194e-282) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834672, new PRCDouble(1.3772540099066388e-281) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834673, new PRCDouble(2.7545080198132776e-281) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834674, new PRCDouble(5.509016039626555e-281) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834675, new PRCDouble(1.101803207925311e-280) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834676, new PRCDouble(2.203606415850622e-280) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834677, new PRCDouble(4.407212831701244e-280) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834678, new PRCDouble(8.814425663402488e-280) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834679, new PRCDouble(1.7628851326804976e-279) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834680, new PRCDouble(3.5257702653609953e-279) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834681, new PRCDouble(7.051540530721991e-279) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834682, new PRCDouble(1.4103081061443981e-278) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834683, new PRCDouble(2.8206162122887962e-278) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834684, new PRCDouble(5.641232424577593e-278) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834685, new PRCDouble(1.1282464849155185e-277) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834686, new PRCDouble(2.256492969831037e-277) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834687, new PRCDouble(4.512985939662074e-277) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834688, new PRCDouble(9.025971879324148e-277) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834689, new PRCDouble(1.8051943758648296e-276) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834690, new PRCDouble(3.610388751729659e-276) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834691, new PRCDouble(7.220777503459318e-276) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834692, new PRCDouble(1.4441555006918637e-275) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834693, new PRCDouble(2.8883110013837273e-275) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834694, new PRCDouble(5.776622002767455e-275) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834695, new PRCDouble(1.155324400553491e-274) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834696, new PRCDouble(2.310648801106982e-274) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834697, new PRCDouble(4.621297602213964e-274) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834698, new PRCDouble(9.242595204427927e-274) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834699, new PRCDouble(1.8485190408855855e-273) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834700, new PRCDouble(3.697038081771171e-273) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834701, new PRCDouble(7.394076163542342e-273) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834702, new PRCDouble(1.4788152327084684e-272) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834703, new PRCDouble(2.957630465416937e-272) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834704, new PRCDouble(5.915260930833874e-272) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834705, new PRCDouble(1.1830521861667747e-271) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834706, new PRCDouble(2.3661043723335494e-271) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834707, new PRCDouble(4.732208744667099e-271) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834708, new PRCDouble(9.464417489334198e-271) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834709, new PRCDouble(1.8928834978668395e-270) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834710, new PRCDouble(3.785766995733679e-270) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834711, new PRCDouble(7.571533991467358e-270) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834712, new PRCDouble(1.5143067982934716e-269) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834713, new PRCDouble(3.0286135965869433e-269) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834714, new PRCDouble(6.057227193173887e-269) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834715, new PRCDouble(1.2114454386347773e-268) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834716, new PRCDouble(2.4228908772695546e-268) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834717, new PRCDouble(4.845781754539109e-268) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834718, new PRCDouble(9.691563509078218e-268) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834719, new PRCDouble(1.9383127018156437e-267) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834720, new PRCDouble(3.8766254036312874e-267) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834721, new PRCDouble(7.753250807262575e-267) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834722, new PRCDouble(1.550650161452515e-266) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834723, new PRCDouble(3.10130032290503e-266) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834724, new PRCDouble(6.20260064581006e-266) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834725, new PRCDouble(1.240520129162012e-265) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834726, new PRCDouble(2.481040258324024e-265) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834727, new PRCDouble(4.962080516648048e-265) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834728, new PRCDouble(9.924161033296096e-265) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834729, new PRCDouble(1.9848322066592191e-264) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834730, new PRCDouble(3.9696644133184383e-264) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834731, new PRCDouble(7.939328826636877e-264) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834732, new PRCDouble(1.5878657653273753e-263) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834733, new PRCDouble(3.1757315306547506e-263) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834734, new PRCDouble(6.351463061309501e-263) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834735, new PRCDouble(1.2702926122619002e-262) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834736, new PRCDouble(2.5405852245238005e-262) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834737, new PRCDouble(5.081170449047601e-262) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834738, new PRCDouble(1.0162340898095202e-261) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834739, new PRCDouble(2.0324681796190404e-261) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834740, new PRCDouble(4.064936359238081e-261) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834741, new PRCDouble(8.129872718476162e-261) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834742, new PRCDouble(1.6259745436952323e-260) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834743, new PRCDouble(3.2519490873904646e-260) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834744, new PRCDouble(6.503898174780929e-260) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834745, new PRCDouble(1.3007796349561859e-259) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834746, new PRCDouble(2.6015592699123717e-259) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834747, new PRCDouble(5.2031185398247434e-259) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834748, new PRCDouble(1.0406237079649487e-258) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834749, new PRCDouble(2.0812474159298974e-258) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834750, new PRCDouble(4.162494831859795e-258) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834751, new PRCDouble(8.32498966371959e-258) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834752, new PRCDouble(1.664997932743918e-257) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834753, new PRCDouble(3.329995865487836e-257) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834754, new PRCDouble(6.659991730975672e-257) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834755, new PRCDouble(1.3319983461951343e-256) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834756, new PRCDouble(2.6639966923902686e-256) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834757, new PRCDouble(5.327993384780537e-256) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834758, new PRCDouble(1.0655986769561075e-255) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834759, new PRCDouble(2.131197353912215e-255) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834760, new PRCDouble(4.26239470782443e-255) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834761, new PRCDouble(8.52478941564886e-255) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834762, new PRCDouble(1.704957883129772e-254) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834763, new PRCDouble(3.409915766259544e-254) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834764, new PRCDouble(6.819831532519088e-254) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834765, new PRCDouble(1.3639663065038175e-253) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834766, new PRCDouble(2.727932613007635e-253) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834767, new PRCDouble(5.45586522601527e-253) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834768, new PRCDouble(1.091173045203054e-252) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834769, new PRCDouble(2.182346090406108e-252) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834770, new PRCDouble(4.364692180812216e-252) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834771, new PRCDouble(8.729384361624432e-252) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834772, new PRCDouble(1.7458768723248864e-251) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834773, new PRCDouble(3.491753744649773e-251) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834774, new PRCDouble(6.983507489299546e-251) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834775, new PRCDouble(1.3967014978599092e-250) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834776, new PRCDouble(2.7934029957198183e-250) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834777, new PRCDouble(5.586805991439637e-250) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834778, new PRCDouble(1.1173611982879273e-249) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834779, new PRCDouble(2.2347223965758547e-249) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834780, new PRCDouble(4.4694447931517093e-249) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834781, new PRCDouble(8.938889586303419e-249) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834782, new PRCDouble(1.7877779172606837e-248) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834783, new PRCDouble(3.5755558345213674e-248) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834784, new PRCDouble(7.151111669042735e-248) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834785, new PRCDouble(1.430222333808547e-247) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834786, new PRCDouble(2.860444667617094e-247) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834787, new PRCDouble(5.720889335234188e-247) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834788, new PRCDouble(1.1441778670468376e-246) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834789, new PRCDouble(2.2883557340936752e-246) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834790, new PRCDouble(4.5767114681873503e-246) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834791, new PRCDouble(9.153422936374701e-246) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834792, new PRCDouble(1.8306845872749401e-245) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834793, new PRCDouble(3.6613691745498803e-245) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834794, new PRCDouble(7.322738349099761e-245) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834795, new PRCDouble(1.4645476698199521e-244) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834796, new PRCDouble(2.9290953396399042e-244) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834797, new PRCDouble(5.858190679279809e-244) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834798, new PRCDouble(1.1716381358559617e-243) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834799, new PRCDouble(2.3432762717119234e-243) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834800, new PRCDouble(4.686552543423847e-243) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834801, new PRCDouble(9.373105086847693e-243) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834802, new PRCDouble(1.8746210173695387e-242) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834803, new PRCDouble(3.7492420347390774e-242) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834804, new PRCDouble(7.498484069478155e-242) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834805, new PRCDouble(1.499696813895631e-241) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834806, new PRCDouble(2.999393627791262e-241) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834807, new PRCDouble(5.998787255582524e-241) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834808, new PRCDouble(1.1997574511165048e-240) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834809, new PRCDouble(2.3995149022330095e-240) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834810, new PRCDouble(4.799029804466019e-240) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834811, new PRCDouble(9.598059608932038e-240) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834812, new PRCDouble(1.9196119217864076e-239) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834813, new PRCDouble(3.8392238435728152e-239) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834814, new PRCDouble(7.678447687145631e-239) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834815, new PRCDouble(1.5356895374291261e-238) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834816, new PRCDouble(3.0713790748582522e-238) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834817, new PRCDouble(6.142758149716505e-238) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834818, new PRCDouble(1.228551629943301e-237) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834819, new PRCDouble(2.457103259886602e-237) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834820, new PRCDouble(4.914206519773204e-237) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834821, new PRCDouble(9.828413039546407e-237) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834822, new PRCDouble(1.9656826079092814e-236) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834823, new PRCDouble(3.931365215818563e-236) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834824, new PRCDouble(7.862730431637126e-236) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834825, new PRCDouble(1.5725460863274251e-235) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834826, new PRCDouble(3.1450921726548502e-235) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834827, new PRCDouble(6.290184345309701e-235) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834828, new PRCDouble(1.2580368690619401e-234) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834829, new PRCDouble(2.5160737381238802e-234) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834830, new PRCDouble(5.0321474762477604e-234) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834831, new PRCDouble(1.0064294952495521e-233) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834832, new PRCDouble(2.0128589904991042e-233) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834833, new PRCDouble(4.0257179809982083e-233) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834834, new PRCDouble(8.051435961996417e-233) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834835, new PRCDouble(1.6102871923992833e-232) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834836, new PRCDouble(3.220574384798567e-232) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834837, new PRCDouble(6.441148769597133e-232) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834838, new PRCDouble(1.2882297539194267e-231) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834839, new PRCDouble(2.5764595078388533e-231) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834840, new PRCDouble(5.152919015677707e-231) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834841, new PRCDouble(1.0305838031355413e-230) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834842, new PRCDouble(2.0611676062710827e-230) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834843, new PRCDouble(4.1223352125421653e-230) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834844, new PRCDouble(8.244670425084331e-230) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834845, new PRCDouble(1.6489340850168661e-229) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834846, new PRCDouble(3.2978681700337323e-229) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834847, new PRCDouble(6.595736340067465e-229) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834848, new PRCDouble(1.319147268013493e-228) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834849, new PRCDouble(2.638294536026986e-228) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834850, new PRCDouble(5.276589072053972e-228) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834851, new PRCDouble(1.0553178144107943e-227) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834852, new PRCDouble(2.1106356288215886e-227) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834853, new PRCDouble(4.2212712576431773e-227) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834854, new PRCDouble(8.442542515286355e-227) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834855, new PRCDouble(1.688508503057271e-226) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834856, new PRCDouble(3.377017006114542e-226) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834857, new PRCDouble(6.754034012229084e-226) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834858, new PRCDouble(1.3508068024458167e-225) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834859, new PRCDouble(2.7016136048916335e-225) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834860, new PRCDouble(5.403227209783267e-225) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834861, new PRCDouble(1.0806454419566534e-224) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834862, new PRCDouble(2.161290883913307e-224) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834863, new PRCDouble(4.322581767826614e-224) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834864, new PRCDouble(8.645163535653227e-224) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834865, new PRCDouble(1.7290327071306454e-223) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834866, new PRCDouble(3.458065414261291e-223) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834867, new PRCDouble(6.916130828522582e-223) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834868, new PRCDouble(1.3832261657045163e-222) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834869, new PRCDouble(2.7664523314090327e-222) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834870, new PRCDouble(5.5329046628180653e-222) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834871, new PRCDouble(1.1065809325636131e-221) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834872, new PRCDouble(2.2131618651272261e-221) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834873, new PRCDouble(4.4263237302544523e-221) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834874, new PRCDouble(8.852647460508905e-221) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834875, new PRCDouble(1.770529492101781e-220) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834876, new PRCDouble(3.541058984203562e-220) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834877, new PRCDouble(7.082117968407124e-220) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834878, new PRCDouble(1.4164235936814247e-219) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834879, new PRCDouble(2.8328471873628494e-219) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834880, new PRCDouble(5.665694374725699e-219) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834881, new PRCDouble(1.1331388749451398e-218) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834882, new PRCDouble(2.2662777498902796e-218) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834883, new PRCDouble(4.532555499780559e-218) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834884, new PRCDouble(9.065110999561118e-218) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834885, new PRCDouble(1.8130221999122236e-217) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834886, new PRCDouble(3.6260443998244473e-217) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834887, new PRCDouble(7.252088799648895e-217) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834888, new PRCDouble(1.450417759929779e-216) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834889, new PRCDouble(2.900835519859558e-216) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834890, new PRCDouble(5.801671039719116e-216) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834891, new PRCDouble(1.1603342079438231e-215) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834892, new PRCDouble(2.3206684158876463e-215) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834893, new PRCDouble(4.641336831775293e-215) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834894, new PRCDouble(9.282673663550585e-215) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834895, new PRCDouble(1.856534732710117e-214) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834896, new PRCDouble(3.713069465420234e-214) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834897, new PRCDouble(7.426138930840468e-214) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834898, new PRCDouble(1.4852277861680936e-213) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834899, new PRCDouble(2.9704555723361872e-213) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834900, new PRCDouble(5.940911144672375e-213) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834901, new PRCDouble(1.188182228934475e-212) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834902, new PRCDouble(2.37636445786895e-212) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834903, new PRCDouble(4.7527289157379e-212) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834904, new PRCDouble(9.5054578314758e-212) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834905, new PRCDouble(1.90109156629516e-211) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834906, new PRCDouble(3.80218313259032e-211) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834907, new PRCDouble(7.60436626518064e-211) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834908, new PRCDouble(1.520873253036128e-210) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834909, new PRCDouble(3.041746506072256e-210) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834910, new PRCDouble(6.083493012144512e-210) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834911, new PRCDouble(1.2166986024289023e-209) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834912, new PRCDouble(2.4333972048578046e-209) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834913, new PRCDouble(4.866794409715609e-209) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834914, new PRCDouble(9.733588819431218e-209) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834915, new PRCDouble(1.9467177638862437e-208) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834916, new PRCDouble(3.8934355277724873e-208) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834917, new PRCDouble(7.786871055544975e-208) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834918, new PRCDouble(1.557374211108995e-207) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834919, new PRCDouble(3.11474842221799e-207) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834920, new PRCDouble(6.22949684443598e-207) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834921, new PRCDouble(1.245899368887196e-206) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834922, new PRCDouble(2.491798737774392e-206) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834923, new PRCDouble(4.983597475548784e-206) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834924, new PRCDouble(9.967194951097568e-206) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834925, new PRCDouble(1.9934389902195135e-205) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834926, new PRCDouble(3.986877980439027e-205) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834927, new PRCDouble(7.973755960878054e-205) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834928, new PRCDouble(1.5947511921756108e-204) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834929, new PRCDouble(3.1895023843512216e-204) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834930, new PRCDouble(6.379004768702443e-204) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834931, new PRCDouble(1.2758009537404886e-203) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834932, new PRCDouble(2.5516019074809773e-203) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834933, new PRCDouble(5.103203814961955e-203) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834934, new PRCDouble(1.020640762992391e-202) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834935, new PRCDouble(2.041281525984782e-202) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834936, new PRCDouble(4.082563051969564e-202) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834937, new PRCDouble(8.165126103939127e-202) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834938, new PRCDouble(1.6330252207878255e-201) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834939, new PRCDouble(3.266050441575651e-201) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834940, new PRCDouble(6.532100883151302e-201) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834941, new PRCDouble(1.3064201766302604e-200) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834942, new PRCDouble(2.612840353260521e-200) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834943, new PRCDouble(5.225680706521042e-200) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834944, new PRCDouble(1.0451361413042083e-199) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834945, new PRCDouble(2.0902722826084166e-199) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834946, new PRCDouble(4.180544565216833e-199) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834947, new PRCDouble(8.361089130433666e-199) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834948, new PRCDouble(1.6722178260867333e-198) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834949, new PRCDouble(3.3444356521734666e-198) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834950, new PRCDouble(6.688871304346933e-198) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834951, new PRCDouble(1.3377742608693866e-197) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834952, new PRCDouble(2.6755485217387732e-197) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834953, new PRCDouble(5.351097043477547e-197) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834954, new PRCDouble(1.0702194086955093e-196) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834955, new PRCDouble(2.1404388173910186e-196) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834956, new PRCDouble(4.280877634782037e-196) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834957, new PRCDouble(8.561755269564074e-196) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834958, new PRCDouble(1.712351053912815e-195) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834959, new PRCDouble(3.42470210782563e-195) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834960, new PRCDouble(6.84940421565126e-195) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834961, new PRCDouble(1.369880843130252e-194) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834962, new PRCDouble(2.739761686260504e-194) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834963, new PRCDouble(5.479523372521008e-194) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834964, new PRCDouble(1.0959046745042015e-193) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834965, new PRCDouble(2.191809349008403e-193) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834966, new PRCDouble(4.383618698016806e-193) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834967, new PRCDouble(8.767237396033612e-193) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834968, new PRCDouble(1.7534474792067224e-192) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834969, new PRCDouble(3.506894958413445e-192) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834970, new PRCDouble(7.01378991682689e-192) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834971, new PRCDouble(1.402757983365378e-191) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834972, new PRCDouble(2.805515966730756e-191) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834973, new PRCDouble(5.611031933461512e-191) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834974, new PRCDouble(1.1222063866923024e-190) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834975, new PRCDouble(2.2444127733846047e-190) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834976, new PRCDouble(4.4888255467692094e-190) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834977, new PRCDouble(8.977651093538419e-190) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834978, new PRCDouble(1.7955302187076838e-189) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834979, new PRCDouble(3.5910604374153675e-189) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834980, new PRCDouble(7.182120874830735e-189) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834981, new PRCDouble(1.436424174966147e-188) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834982, new PRCDouble(2.872848349932294e-188) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834983, new PRCDouble(5.745696699864588e-188) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834984, new PRCDouble(1.1491393399729176e-187) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834985, new PRCDouble(2.2982786799458352e-187) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834986, new PRCDouble(4.5965573598916705e-187) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834987, new PRCDouble(9.193114719783341e-187) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834988, new PRCDouble(1.8386229439566682e-186) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834989, new PRCDouble(3.6772458879133364e-186) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834990, new PRCDouble(7.354491775826673e-186) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834991, new PRCDouble(1.4708983551653345e-185) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834992, new PRCDouble(2.941796710330669e-185) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834993, new PRCDouble(5.883593420661338e-185) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834994, new PRCDouble(1.1767186841322676e-184) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834995, new PRCDouble(2.3534373682645353e-184) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834996, new PRCDouble(4.706874736529071e-184) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834997, new PRCDouble(9.413749473058141e-184) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834998, new PRCDouble(1.8827498946116282e-183) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3834999, new PRCDouble(3.7654997892232564e-183) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835000, new PRCDouble(7.530999578446513e-183) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835001, new PRCDouble(1.5061999156893026e-182) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835002, new PRCDouble(3.012399831378605e-182) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835003, new PRCDouble(6.02479966275721e-182) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835004, new PRCDouble(1.204959932551442e-181) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835005, new PRCDouble(2.409919865102884e-181) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835006, new PRCDouble(4.819839730205768e-181) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835007, new PRCDouble(9.639679460411536e-181) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835008, new PRCDouble(1.9279358920823073e-180) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835009, new PRCDouble(3.855871784164615e-180) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835010, new PRCDouble(7.71174356832923e-180) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835011, new PRCDouble(1.542348713665846e-179) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835012, new PRCDouble(3.084697427331692e-179) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835013, new PRCDouble(6.169394854663383e-179) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835014, new PRCDouble(1.2338789709326767e-178) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835015, new PRCDouble(2.4677579418653533e-178) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835016, new PRCDouble(4.935515883730707e-178) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835017, new PRCDouble(9.871031767461413e-178) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835018, new PRCDouble(1.9742063534922827e-177) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835019, new PRCDouble(3.9484127069845653e-177) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835020, new PRCDouble(7.896825413969131e-177) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835021, new PRCDouble(1.5793650827938261e-176) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835022, new PRCDouble(3.1587301655876523e-176) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835023, new PRCDouble(6.317460331175305e-176) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835024, new PRCDouble(1.263492066235061e-175) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835025, new PRCDouble(2.526984132470122e-175) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835026, new PRCDouble(5.053968264940244e-175) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835027, new PRCDouble(1.0107936529880487e-174) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835028, new PRCDouble(2.0215873059760975e-174) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835029, new PRCDouble(4.043174611952195e-174) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835030, new PRCDouble(8.08634922390439e-174) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835031, new PRCDouble(1.617269844780878e-173) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835032, new PRCDouble(3.234539689561756e-173) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835033, new PRCDouble(6.469079379123512e-173) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835034, new PRCDouble(1.2938158758247024e-172) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835035, new PRCDouble(2.587631751649405e-172) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835036, new PRCDouble(5.17526350329881e-172) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835037, new PRCDouble(1.035052700659762e-171) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835038, new PRCDouble(2.070105401319524e-171) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835039, new PRCDouble(4.140210802639048e-171) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835040, new PRCDouble(8.280421605278095e-171) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835041, new PRCDouble(1.656084321055619e-170) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835042, new PRCDouble(3.312168642111238e-170) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835043, new PRCDouble(6.624337284222476e-170) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835044, new PRCDouble(1.3248674568444952e-169) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835045, new PRCDouble(2.6497349136889905e-169) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835046, new PRCDouble(5.299469827377981e-169) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835047, new PRCDouble(1.0598939654755962e-168) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835048, new PRCDouble(2.1197879309511924e-168) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835049, new PRCDouble(4.239575861902385e-168) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835050, new PRCDouble(8.47915172380477e-168) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835051, new PRCDouble(1.695830344760954e-167) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835052, new PRCDouble(3.391660689521908e-167) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835053, new PRCDouble(6.783321379043816e-167) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835054, new PRCDouble(1.3566642758087631e-166) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835055, new PRCDouble(2.7133285516175262e-166) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835056, new PRCDouble(5.426657103235053e-166) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835057, new PRCDouble(1.0853314206470105e-165) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835058, new PRCDouble(2.170662841294021e-165) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835059, new PRCDouble(4.341325682588042e-165) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835060, new PRCDouble(8.682651365176084e-165) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835061, new PRCDouble(1.7365302730352168e-164) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835062, new PRCDouble(3.4730605460704336e-164) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835063, new PRCDouble(6.946121092140867e-164) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835064, new PRCDouble(1.3892242184281734e-163) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835065, new PRCDouble(2.778448436856347e-163) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835066, new PRCDouble(5.556896873712694e-163) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835067, new PRCDouble(1.1113793747425387e-162) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835068, new PRCDouble(2.2227587494850775e-162) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835069, new PRCDouble(4.445517498970155e-162) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835070, new PRCDouble(8.89103499794031e-162) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835071, new PRCDouble(1.778206999588062e-161) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835072, new PRCDouble(3.556413999176124e-161) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835073, new PRCDouble(7.112827998352248e-161) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835074, new PRCDouble(1.4225655996704496e-160) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835075, new PRCDouble(2.8451311993408992e-160) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835076, new PRCDouble(5.6902623986817984e-160) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835077, new PRCDouble(1.1380524797363597e-159) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835078, new PRCDouble(2.2761049594727193e-159) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835079, new PRCDouble(4.552209918945439e-159) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835080, new PRCDouble(9.104419837890877e-159) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835081, new PRCDouble(1.8208839675781755e-158) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835082, new PRCDouble(3.641767935156351e-158) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835083, new PRCDouble(7.283535870312702e-158) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835084, new PRCDouble(1.4567071740625404e-157) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835085, new PRCDouble(2.913414348125081e-157) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835086, new PRCDouble(5.826828696250162e-157) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835087, new PRCDouble(1.1653657392500323e-156) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835088, new PRCDouble(2.3307314785000646e-156) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835089, new PRCDouble(4.661462957000129e-156) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835090, new PRCDouble(9.322925914000258e-156) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835091, new PRCDouble(1.8645851828000517e-155) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835092, new PRCDouble(3.7291703656001034e-155) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835093, new PRCDouble(7.458340731200207e-155) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835094, new PRCDouble(1.4916681462400413e-154) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835095, new PRCDouble(2.983336292480083e-154) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835096, new PRCDouble(5.966672584960166e-154) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835097, new PRCDouble(1.1933345169920331e-153) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835098, new PRCDouble(2.3866690339840662e-153) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835099, new PRCDouble(4.7733380679681323e-153) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835100, new PRCDouble(9.546676135936265e-153) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835101, new PRCDouble(1.909335227187253e-152) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835102, new PRCDouble(3.818670454374506e-152) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835103, new PRCDouble(7.637340908749012e-152) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835104, new PRCDouble(1.5274681817498023e-151) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835105, new PRCDouble(3.054936363499605e-151) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835106, new PRCDouble(6.10987272699921e-151) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835107, new PRCDouble(1.221974545399842e-150) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835108, new PRCDouble(2.443949090799684e-150) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835109, new PRCDouble(4.887898181599368e-150) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835110, new PRCDouble(9.775796363198735e-150) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835111, new PRCDouble(1.955159272639747e-149) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835112, new PRCDouble(3.910318545279494e-149) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835113, new PRCDouble(7.820637090558988e-149) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835114, new PRCDouble(1.5641274181117976e-148) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835115, new PRCDouble(3.1282548362235952e-148) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835116, new PRCDouble(6.256509672447191e-148) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835117, new PRCDouble(1.2513019344894381e-147) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835118, new PRCDouble(2.5026038689788762e-147) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835119, new PRCDouble(5.0052077379577523e-147) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835120, new PRCDouble(1.0010415475915505e-146) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835121, new PRCDouble(2.002083095183101e-146) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835122, new PRCDouble(4.004166190366202e-146) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835123, new PRCDouble(8.008332380732404e-146) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835124, new PRCDouble(1.6016664761464807e-145) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835125, new PRCDouble(3.2033329522929615e-145) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835126, new PRCDouble(6.406665904585923e-145) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835127, new PRCDouble(1.2813331809171846e-144) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835128, new PRCDouble(2.5626663618343692e-144) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835129, new PRCDouble(5.1253327236687384e-144) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835130, new PRCDouble(1.0250665447337477e-143) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835131, new PRCDouble(2.0501330894674953e-143) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835132, new PRCDouble(4.100266178934991e-143) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835133, new PRCDouble(8.200532357869981e-143) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835134, new PRCDouble(1.6401064715739963e-142) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835135, new PRCDouble(3.2802129431479926e-142) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835136, new PRCDouble(6.560425886295985e-142) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835137, new PRCDouble(1.312085177259197e-141) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835138, new PRCDouble(2.624170354518394e-141) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835139, new PRCDouble(5.248340709036788e-141) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835140, new PRCDouble(1.0496681418073576e-140) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835141, new PRCDouble(2.0993362836147152e-140) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835142, new PRCDouble(4.1986725672294305e-140) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835143, new PRCDouble(8.397345134458861e-140) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835144, new PRCDouble(1.6794690268917722e-139) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835145, new PRCDouble(3.3589380537835444e-139) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835146, new PRCDouble(6.717876107567089e-139) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835147, new PRCDouble(1.3435752215134178e-138) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835148, new PRCDouble(2.6871504430268355e-138) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835149, new PRCDouble(5.374300886053671e-138) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835150, new PRCDouble(1.0748601772107342e-137) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835151, new PRCDouble(2.1497203544214684e-137) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835152, new PRCDouble(4.299440708842937e-137) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835153, new PRCDouble(8.598881417685874e-137) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835154, new PRCDouble(1.7197762835371747e-136) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835155, new PRCDouble(3.4395525670743494e-136) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835156, new PRCDouble(6.879105134148699e-136) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835157, new PRCDouble(1.3758210268297398e-135) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835158, new PRCDouble(2.7516420536594796e-135) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835159, new PRCDouble(5.503284107318959e-135) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835160, new PRCDouble(1.1006568214637918e-134) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835161, new PRCDouble(2.2013136429275836e-134) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835162, new PRCDouble(4.4026272858551673e-134) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835163, new PRCDouble(8.805254571710335e-134) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835164, new PRCDouble(1.761050914342067e-133) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835165, new PRCDouble(3.522101828684134e-133) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835166, new PRCDouble(7.044203657368268e-133) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835167, new PRCDouble(1.4088407314736535e-132) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835168, new PRCDouble(2.817681462947307e-132) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835169, new PRCDouble(5.635362925894614e-132) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835170, new PRCDouble(1.1270725851789228e-131) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835171, new PRCDouble(2.2541451703578456e-131) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835172, new PRCDouble(4.5082903407156913e-131) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835173, new PRCDouble(9.016580681431383e-131) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835174, new PRCDouble(1.8033161362862765e-130) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835175, new PRCDouble(3.606632272572553e-130) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835176, new PRCDouble(7.213264545145106e-130) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835177, new PRCDouble(1.4426529090290212e-129) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835178, new PRCDouble(2.8853058180580424e-129) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835179, new PRCDouble(5.770611636116085e-129) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835180, new PRCDouble(1.154122327223217e-128) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835181, new PRCDouble(2.308244654446434e-128) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835182, new PRCDouble(4.616489308892868e-128) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835183, new PRCDouble(9.232978617785736e-128) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835184, new PRCDouble(1.8465957235571472e-127) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835185, new PRCDouble(3.6931914471142943e-127) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835186, new PRCDouble(7.386382894228589e-127) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835187, new PRCDouble(1.4772765788457177e-126) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835188, new PRCDouble(2.9545531576914354e-126) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835189, new PRCDouble(5.909106315382871e-126) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835190, new PRCDouble(1.1818212630765742e-125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835191, new PRCDouble(2.3636425261531484e-125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835192, new PRCDouble(4.727285052306297e-125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835193, new PRCDouble(9.454570104612593e-125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835194, new PRCDouble(1.8909140209225187e-124) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835195, new PRCDouble(3.7818280418450374e-124) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835196, new PRCDouble(7.563656083690075e-124) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835197, new PRCDouble(1.512731216738015e-123) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835198, new PRCDouble(3.02546243347603e-123) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835199, new PRCDouble(6.05092486695206e-123) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835200, new PRCDouble(1.210184973390412e-122) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835201, new PRCDouble(2.420369946780824e-122) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835202, new PRCDouble(4.840739893561648e-122) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835203, new PRCDouble(9.681479787123296e-122) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835204, new PRCDouble(1.9362959574246591e-121) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835205, new PRCDouble(3.8725919148493183e-121) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835206, new PRCDouble(7.745183829698637e-121) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835207, new PRCDouble(1.5490367659397273e-120) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835208, new PRCDouble(3.0980735318794546e-120) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835209, new PRCDouble(6.196147063758909e-120) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835210, new PRCDouble(1.2392294127517818e-119) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835211, new PRCDouble(2.4784588255035637e-119) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835212, new PRCDouble(4.9569176510071274e-119) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835213, new PRCDouble(9.913835302014255e-119) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835214, new PRCDouble(1.982767060402851e-118) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835215, new PRCDouble(3.965534120805702e-118) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835216, new PRCDouble(7.931068241611404e-118) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835217, new PRCDouble(1.5862136483222808e-117) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835218, new PRCDouble(3.1724272966445615e-117) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835219, new PRCDouble(6.344854593289123e-117) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835220, new PRCDouble(1.2689709186578246e-116) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835221, new PRCDouble(2.5379418373156492e-116) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835222, new PRCDouble(5.075883674631299e-116) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835223, new PRCDouble(1.0151767349262597e-115) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835224, new PRCDouble(2.0303534698525194e-115) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835225, new PRCDouble(4.060706939705039e-115) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835226, new PRCDouble(8.121413879410078e-115) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835227, new PRCDouble(1.6242827758820155e-114) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835228, new PRCDouble(3.248565551764031e-114) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835229, new PRCDouble(6.497131103528062e-114) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835230, new PRCDouble(1.2994262207056124e-113) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835231, new PRCDouble(2.598852441411225e-113) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835232, new PRCDouble(5.19770488282245e-113) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835233, new PRCDouble(1.03954097656449e-112) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835234, new PRCDouble(2.07908195312898e-112) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835235, new PRCDouble(4.15816390625796e-112) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835236, new PRCDouble(8.31632781251592e-112) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835237, new PRCDouble(1.663265562503184e-111) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835238, new PRCDouble(3.326531125006368e-111) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835239, new PRCDouble(6.653062250012736e-111) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835240, new PRCDouble(1.3306124500025471e-110) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835241, new PRCDouble(2.6612249000050942e-110) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835242, new PRCDouble(5.3224498000101884e-110) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835243, new PRCDouble(1.0644899600020377e-109) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835244, new PRCDouble(2.1289799200040754e-109) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835245, new PRCDouble(4.257959840008151e-109) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835246, new PRCDouble(8.515919680016301e-109) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835247, new PRCDouble(1.7031839360032603e-108) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835248, new PRCDouble(3.4063678720065206e-108) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835249, new PRCDouble(6.812735744013041e-108) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835250, new PRCDouble(1.3625471488026082e-107) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835251, new PRCDouble(2.7250942976052165e-107) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835252, new PRCDouble(5.450188595210433e-107) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835253, new PRCDouble(1.0900377190420866e-106) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835254, new PRCDouble(2.1800754380841732e-106) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835255, new PRCDouble(4.3601508761683463e-106) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835256, new PRCDouble(8.720301752336693e-106) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835257, new PRCDouble(1.7440603504673385e-105) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835258, new PRCDouble(3.488120700934677e-105) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835259, new PRCDouble(6.976241401869354e-105) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835260, new PRCDouble(1.3952482803738708e-104) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835261, new PRCDouble(2.7904965607477417e-104) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835262, new PRCDouble(5.5809931214954833e-104) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835263, new PRCDouble(1.1161986242990967e-103) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835264, new PRCDouble(2.2323972485981933e-103) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835265, new PRCDouble(4.464794497196387e-103) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835266, new PRCDouble(8.929588994392773e-103) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835267, new PRCDouble(1.7859177988785547e-102) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835268, new PRCDouble(3.5718355977571093e-102) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835269, new PRCDouble(7.143671195514219e-102) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835270, new PRCDouble(1.4287342391028437e-101) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835271, new PRCDouble(2.8574684782056875e-101) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835272, new PRCDouble(5.714936956411375e-101) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835273, new PRCDouble(1.142987391282275e-100) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835274, new PRCDouble(2.28597478256455e-100) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835275, new PRCDouble(4.5719495651291e-100) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835276, new PRCDouble(9.1438991302582e-100) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835277, new PRCDouble(1.82877982605164e-99) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835278, new PRCDouble(3.65755965210328e-99) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835279, new PRCDouble(7.31511930420656e-99) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835280, new PRCDouble(1.463023860841312e-98) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835281, new PRCDouble(2.926047721682624e-98) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835282, new PRCDouble(5.852095443365248e-98) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835283, new PRCDouble(1.1704190886730496e-97) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835284, new PRCDouble(2.3408381773460992e-97) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835285, new PRCDouble(4.6816763546921983e-97) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835286, new PRCDouble(9.363352709384397e-97) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835287, new PRCDouble(1.8726705418768793e-96) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835288, new PRCDouble(3.745341083753759e-96) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835289, new PRCDouble(7.490682167507517e-96) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835290, new PRCDouble(1.4981364335015035e-95) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835291, new PRCDouble(2.996272867003007e-95) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835292, new PRCDouble(5.992545734006014e-95) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835293, new PRCDouble(1.1985091468012028e-94) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835294, new PRCDouble(2.3970182936024055e-94) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835295, new PRCDouble(4.794036587204811e-94) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835296, new PRCDouble(9.588073174409622e-94) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835297, new PRCDouble(1.9176146348819244e-93) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835298, new PRCDouble(3.835229269763849e-93) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835299, new PRCDouble(7.670458539527698e-93) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835300, new PRCDouble(1.5340917079055395e-92) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835301, new PRCDouble(3.068183415811079e-92) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835302, new PRCDouble(6.136366831622158e-92) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835303, new PRCDouble(1.2272733663244316e-91) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835304, new PRCDouble(2.4545467326488633e-91) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835305, new PRCDouble(4.909093465297727e-91) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835306, new PRCDouble(9.818186930595453e-91) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835307, new PRCDouble(1.9636373861190906e-90) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835308, new PRCDouble(3.9272747722381812e-90) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835309, new PRCDouble(7.854549544476363e-90) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835310, new PRCDouble(1.5709099088952725e-89) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835311, new PRCDouble(3.141819817790545e-89) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835312, new PRCDouble(6.28363963558109e-89) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835313, new PRCDouble(1.256727927116218e-88) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835314, new PRCDouble(2.513455854232436e-88) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835315, new PRCDouble(5.026911708464872e-88) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835316, new PRCDouble(1.0053823416929744e-87) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835317, new PRCDouble(2.010764683385949e-87) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835318, new PRCDouble(4.021529366771898e-87) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835319, new PRCDouble(8.043058733543795e-87) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835320, new PRCDouble(1.608611746708759e-86) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835321, new PRCDouble(3.217223493417518e-86) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835322, new PRCDouble(6.434446986835036e-86) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835323, new PRCDouble(1.2868893973670072e-85) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835324, new PRCDouble(2.5737787947340145e-85) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835325, new PRCDouble(5.147557589468029e-85) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835326, new PRCDouble(1.0295115178936058e-84) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835327, new PRCDouble(2.0590230357872116e-84) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835328, new PRCDouble(4.118046071574423e-84) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835329, new PRCDouble(8.236092143148846e-84) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835330, new PRCDouble(1.6472184286297693e-83) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835331, new PRCDouble(3.2944368572595385e-83) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835332, new PRCDouble(6.588873714519077e-83) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835333, new PRCDouble(1.3177747429038154e-82) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835334, new PRCDouble(2.635549485807631e-82) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835335, new PRCDouble(5.271098971615262e-82) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835336, new PRCDouble(1.0542197943230523e-81) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835337, new PRCDouble(2.1084395886461046e-81) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835338, new PRCDouble(4.2168791772922093e-81) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835339, new PRCDouble(8.433758354584419e-81) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835340, new PRCDouble(1.6867516709168837e-80) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835341, new PRCDouble(3.3735033418337674e-80) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835342, new PRCDouble(6.747006683667535e-80) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835343, new PRCDouble(1.349401336733507e-79) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835344, new PRCDouble(2.698802673467014e-79) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835345, new PRCDouble(5.397605346934028e-79) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835346, new PRCDouble(1.0795210693868056e-78) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835347, new PRCDouble(2.1590421387736112e-78) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835348, new PRCDouble(4.3180842775472223e-78) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835349, new PRCDouble(8.636168555094445e-78) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835350, new PRCDouble(1.727233711018889e-77) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835351, new PRCDouble(3.454467422037778e-77) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835352, new PRCDouble(6.908934844075556e-77) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835353, new PRCDouble(1.3817869688151111e-76) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835354, new PRCDouble(2.7635739376302223e-76) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835355, new PRCDouble(5.527147875260445e-76) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835356, new PRCDouble(1.105429575052089e-75) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835357, new PRCDouble(2.210859150104178e-75) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835358, new PRCDouble(4.421718300208356e-75) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835359, new PRCDouble(8.843436600416711e-75) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835360, new PRCDouble(1.7686873200833423e-74) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835361, new PRCDouble(3.5373746401666845e-74) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835362, new PRCDouble(7.074749280333369e-74) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835363, new PRCDouble(1.4149498560666738e-73) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835364, new PRCDouble(2.8298997121333476e-73) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835365, new PRCDouble(5.659799424266695e-73) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835366, new PRCDouble(1.131959884853339e-72) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835367, new PRCDouble(2.263919769706678e-72) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835368, new PRCDouble(4.527839539413356e-72) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835369, new PRCDouble(9.055679078826712e-72) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835370, new PRCDouble(1.8111358157653425e-71) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835371, new PRCDouble(3.622271631530685e-71) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835372, new PRCDouble(7.24454326306137e-71) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835373, new PRCDouble(1.448908652612274e-70) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835374, new PRCDouble(2.897817305224548e-70) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835375, new PRCDouble(5.795634610449096e-70) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835376, new PRCDouble(1.1591269220898192e-69) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835377, new PRCDouble(2.3182538441796384e-69) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835378, new PRCDouble(4.636507688359277e-69) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835379, new PRCDouble(9.273015376718553e-69) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835380, new PRCDouble(1.8546030753437107e-68) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835381, new PRCDouble(3.7092061506874214e-68) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835382, new PRCDouble(7.418412301374843e-68) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835383, new PRCDouble(1.4836824602749686e-67) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835384, new PRCDouble(2.967364920549937e-67) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835385, new PRCDouble(5.934729841099874e-67) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835386, new PRCDouble(1.1869459682199748e-66) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835387, new PRCDouble(2.3738919364399497e-66) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835388, new PRCDouble(4.7477838728798994e-66) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835389, new PRCDouble(9.495567745759799e-66) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835390, new PRCDouble(1.8991135491519597e-65) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835391, new PRCDouble(3.7982270983039195e-65) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835392, new PRCDouble(7.596454196607839e-65) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835393, new PRCDouble(1.5192908393215678e-64) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835394, new PRCDouble(3.0385816786431356e-64) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835395, new PRCDouble(6.077163357286271e-64) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835396, new PRCDouble(1.2154326714572542e-63) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835397, new PRCDouble(2.4308653429145085e-63) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835398, new PRCDouble(4.861730685829017e-63) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835399, new PRCDouble(9.723461371658034e-63) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835400, new PRCDouble(1.9446922743316068e-62) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835401, new PRCDouble(3.8893845486632136e-62) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835402, new PRCDouble(7.778769097326427e-62) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835403, new PRCDouble(1.5557538194652854e-61) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835404, new PRCDouble(3.111507638930571e-61) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835405, new PRCDouble(6.223015277861142e-61) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835406, new PRCDouble(1.2446030555722283e-60) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835407, new PRCDouble(2.4892061111444567e-60) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835408, new PRCDouble(4.9784122222889134e-60) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835409, new PRCDouble(9.956824444577827e-60) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835410, new PRCDouble(1.9913648889155653e-59) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835411, new PRCDouble(3.982729777831131e-59) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835412, new PRCDouble(7.965459555662261e-59) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835413, new PRCDouble(1.5930919111324523e-58) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835414, new PRCDouble(3.1861838222649046e-58) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835415, new PRCDouble(6.372367644529809e-58) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835416, new PRCDouble(1.2744735289059618e-57) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835417, new PRCDouble(2.5489470578119236e-57) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835418, new PRCDouble(5.0978941156238473e-57) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835419, new PRCDouble(1.0195788231247695e-56) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835420, new PRCDouble(2.039157646249539e-56) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835421, new PRCDouble(4.078315292499078e-56) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835422, new PRCDouble(8.156630584998156e-56) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835423, new PRCDouble(1.6313261169996311e-55) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835424, new PRCDouble(3.2626522339992623e-55) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835425, new PRCDouble(6.525304467998525e-55) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835426, new PRCDouble(1.305060893599705e-54) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835427, new PRCDouble(2.61012178719941e-54) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835428, new PRCDouble(5.22024357439882e-54) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835429, new PRCDouble(1.044048714879764e-53) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835430, new PRCDouble(2.088097429759528e-53) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835431, new PRCDouble(4.176194859519056e-53) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835432, new PRCDouble(8.352389719038111e-53) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835433, new PRCDouble(1.6704779438076223e-52) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835436, new PRCDouble(4.276423536147513e-50) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835437, new PRCDouble(8.552847072295026e-50) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835438, new PRCDouble(1.7105694144590052e-49) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835439, new PRCDouble(3.4211388289180104e-49) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835440, new PRCDouble(6.842277657836021e-49) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835441, new PRCDouble(1.3684555315672042e-48) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835442, new PRCDouble(2.7369110631344083e-48) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835443, new PRCDouble(5.473822126268817e-48) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835444, new PRCDouble(1.0947644252537633e-47) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835445, new PRCDouble(2.1895288505075267e-47) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835446, new PRCDouble(4.3790577010150533e-47) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835447, new PRCDouble(8.758115402030107e-47) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835448, new PRCDouble(1.7516230804060213e-46) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835449, new PRCDouble(7.006492321624085e-46) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835452, new PRCDouble(1.401298464324817e-45) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835453, new PRCDouble(2.2420775429197073e-44) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835456, new PRCDouble(4.484155085839415e-44) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835457, new PRCDouble(3.587324068671532e-43) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835458, new PRCDouble(7.174648137343064e-43) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835459, new PRCDouble(1.4349296274686127e-42) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835460, new PRCDouble(2.8698592549372254e-42) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835461, new PRCDouble(5.739718509874451e-42) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835462, new PRCDouble(1.1479437019748901e-41) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835463, new PRCDouble(2.2958874039497803e-41) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835464, new PRCDouble(4.591774807899561e-41) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835465, new PRCDouble(9.183549615799121e-41) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835466, new PRCDouble(1.8367099231598242e-40) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835467, new PRCDouble(3.6734198463196485e-40) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835468, new PRCDouble(7.346839692639297e-40) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835469, new PRCDouble(1.4693679385278594e-39) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835470, new PRCDouble(2.938735877055719e-39) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835471, new PRCDouble(5.877471754111438e-39) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835472, new PRCDouble(1.1754943508222875e-38) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835473, new PRCDouble(2.350988701644575e-38) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835474, new PRCDouble(4.70197740328915e-38) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835475, new PRCDouble(9.4039548065783e-38) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835476, new PRCDouble(1.88079096131566e-37) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835477, new PRCDouble(3.76158192263132e-37) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835478, new PRCDouble(7.52316384526264e-37) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835479, new PRCDouble(1.504632769052528e-36) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835480, new PRCDouble(3.009265538105056e-36) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835481, new PRCDouble(6.018531076210112e-36) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835482, new PRCDouble(1.2037062152420224e-35) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835483, new PRCDouble(2.407412430484045e-35) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835484, new PRCDouble(4.81482486096809e-35) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835485, new PRCDouble(9.62964972193618e-35) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835488, new PRCDouble(3.851859888774472e-34) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835489, new PRCDouble(7.703719777548943e-34) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835490, new PRCDouble(1.5407439555097887e-33) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835491, new PRCDouble(1.0097419586828951e-28) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835494, new PRCDouble(2.0194839173657902e-28) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835495, new PRCDouble(32768.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835608, new PRCDouble(65536.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835609, new PRCDouble(131072.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835610, new PRCDouble(262144.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835611, new PRCDouble(1048576.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835612, new PRCDouble(2097152.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835613, new PRCDouble(4194304.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835614, new PRCDouble(8388608.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835615, new PRCDouble(16777216.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835632, new PRCDouble(33554432.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835633, new PRCDouble(67108864.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835634, new PRCDouble(134217728.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835635, new PRCDouble(268435456.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835636, new PRCDouble(536870912.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835637, new PRCDouble(1073741824.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835638, new PRCDouble(2147483648.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835639, new PRCDouble(4294967296.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835640, new PRCDouble(8589934592.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835641, new PRCDouble(17179869184.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835642, new PRCDouble(34359738368.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835643, new PRCDouble(68719476736.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835644, new PRCDouble(137438953472.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835645, new PRCDouble(274877906944.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835646, new PRCDouble(549755813888.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835647, new PRCDouble(1099511627776.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835712, new PRCDouble(2199023255552.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835713, new PRCDouble(4398046511104.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835714, new PRCDouble(8796093022208.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835715, new PRCDouble(17592186044416.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835716, new PRCDouble(35184372088832.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835717, new PRCDouble(70368744177664.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835718, new PRCDouble(140737488355328.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835719, new PRCDouble(281474976710656.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835720, new PRCDouble(562949953421312.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835721, new PRCDouble(1125899906842624.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835722, new PRCDouble(2251799813685248.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835723, new PRCDouble(4503599627370496.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835724, new PRCDouble(9007199254740992.0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835725, new PRCDouble(1.8014398509481984e+16) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835726, new PRCDouble(3.602879701896397e+16) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835727, new PRCDouble(7.205759403792794e+16) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835728, new PRCDouble(1.4411518807585587e+17) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835729, new PRCDouble(2.8823037615171174e+17) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835730, new PRCDouble(5.764607523034235e+17) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835731, new PRCDouble(1.152921504606847e+18) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835732, new PRCDouble(2.305843009213694e+18) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835733, new PRCDouble(4.611686018427388e+18) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835734, new PRCDouble(9.223372036854776e+18) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835735, new PRCDouble(1.8446744073709552e+19) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835736, new PRCDouble(3.6893488147419103e+19) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835737, new PRCDouble(1.4757395258967641e+20) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835738, new PRCDouble(2.9514790517935283e+20) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835739, new PRCDouble(5.902958103587057e+20) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835740, new PRCDouble(1.1805916207174113e+21) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835741, new PRCDouble(2.3611832414348226e+21) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835742, new PRCDouble(4.722366482869645e+21) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835743, new PRCDouble(9.44473296573929e+21) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835744, new PRCDouble(1.888946593147858e+22) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835745, new PRCDouble(3.777893186295716e+22) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835746, new PRCDouble(7.555786372591432e+22) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835747, new PRCDouble(1.5111572745182865e+23) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835748, new PRCDouble(3.022314549036573e+23) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835749, new PRCDouble(6.044629098073146e+23) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835750, new PRCDouble(1.2089258196146292e+24) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835751, new PRCDouble(2.4178516392292583e+24) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835752, new PRCDouble(4.835703278458517e+24) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835753, new PRCDouble(9.671406556917033e+24) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835754, new PRCDouble(1.9342813113834067e+25) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835755, new PRCDouble(3.8685626227668134e+25) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835756, new PRCDouble(7.737125245533627e+25) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835757, new PRCDouble(1.5474250491067253e+26) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835758, new PRCDouble(3.094850098213451e+26) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835759, new PRCDouble(6.189700196426902e+26) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835760, new PRCDouble(1.2379400392853803e+27) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835761, new PRCDouble(2.4758800785707605e+27) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835762, new PRCDouble(4.951760157141521e+27) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835763, new PRCDouble(9.903520314283042e+27) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835764, new PRCDouble(1.9807040628566084e+28) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835765, new PRCDouble(3.961408125713217e+28) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835766, new PRCDouble(7.922816251426434e+28) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835767, new PRCDouble(1.5845632502852868e+29) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835768, new PRCDouble(3.1691265005705735e+29) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835769, new PRCDouble(6.338253001141147e+29) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835770, new PRCDouble(1.2676506002282294e+30) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835771, new PRCDouble(2.535301200456459e+30) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835772, new PRCDouble(5.070602400912918e+30) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835773, new PRCDouble(1.0141204801825835e+31) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835774, new PRCDouble(2.028240960365167e+31) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835775, new PRCDouble(4.056481920730334e+31) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835776, new PRCDouble(8.112963841460668e+31) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835777, new PRCDouble(1.6225927682921336e+32) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835778, new PRCDouble(3.2451855365842673e+32) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835779, new PRCDouble(6.490371073168535e+32) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835780, new PRCDouble(1.298074214633707e+33) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835781, new PRCDouble(2.596148429267414e+33) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835782, new PRCDouble(5.192296858534828e+33) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835783, new PRCDouble(1.0384593717069655e+34) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835784, new PRCDouble(2.076918743413931e+34) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835785, new PRCDouble(4.153837486827862e+34) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835786, new PRCDouble(8.307674973655724e+34) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835787, new PRCDouble(1.661534994731145e+35) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835788, new PRCDouble(3.32306998946229e+35) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835789, new PRCDouble(6.64613997892458e+35) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835790, new PRCDouble(1.329227995784916e+36) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835791, new PRCDouble(2.658455991569832e+36) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835792, new PRCDouble(5.316911983139664e+36) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835793, new PRCDouble(1.0633823966279327e+37) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835794, new PRCDouble(2.1267647932558654e+37) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835795, new PRCDouble(4.253529586511731e+37) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835796, new PRCDouble(8.507059173023462e+37) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835797, new PRCDouble(1.7014118346046923e+38) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835798, new PRCDouble(3.402823669209385e+38) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835799, new PRCDouble(6.80564733841877e+38) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835800, new PRCDouble(1.361129467683754e+39) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835801, new PRCDouble(2.722258935367508e+39) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835802, new PRCDouble(5.444517870735016e+39) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835803, new PRCDouble(1.0889035741470031e+40) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835804, new PRCDouble(2.1778071482940062e+40) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835805, new PRCDouble(4.3556142965880123e+40) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835806, new PRCDouble(8.711228593176025e+40) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835807, new PRCDouble(1.742245718635205e+41) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835808, new PRCDouble(3.48449143727041e+41) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835809, new PRCDouble(6.96898287454082e+41) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835810, new PRCDouble(1.393796574908164e+42) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835811, new PRCDouble(2.787593149816328e+42) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835812, new PRCDouble(5.575186299632656e+42) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835813, new PRCDouble(1.1150372599265312e+43) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835814, new PRCDouble(2.2300745198530623e+43) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835815, new PRCDouble(4.460149039706125e+43) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835816, new PRCDouble(8.92029807941225e+43) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835817, new PRCDouble(1.78405961588245e+44) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835818, new PRCDouble(3.5681192317649e+44) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835819, new PRCDouble(7.1362384635298e+44) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835820, new PRCDouble(1.42724769270596e+45) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835821, new PRCDouble(2.85449538541192e+45) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835822, new PRCDouble(5.70899077082384e+45) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835823, new PRCDouble(1.141798154164768e+46) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835824, new PRCDouble(2.283596308329536e+46) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835825, new PRCDouble(4.567192616659072e+46) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835826, new PRCDouble(9.134385233318143e+46) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835827, new PRCDouble(1.8268770466636286e+47) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835828, new PRCDouble(3.6537540933272573e+47) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835829, new PRCDouble(7.307508186654515e+47) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835830, new PRCDouble(1.461501637330903e+48) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835831, new PRCDouble(2.923003274661806e+48) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835832, new PRCDouble(5.846006549323612e+48) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835833, new PRCDouble(1.1692013098647223e+49) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835834, new PRCDouble(2.3384026197294447e+49) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835835, new PRCDouble(4.6768052394588893e+49) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835836, new PRCDouble(9.353610478917779e+49) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835837, new PRCDouble(1.8707220957835557e+50) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835838, new PRCDouble(3.7414441915671115e+50) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835839, new PRCDouble(7.482888383134223e+50) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835840, new PRCDouble(1.4965776766268446e+51) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835841, new PRCDouble(2.9931553532536892e+51) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835842, new PRCDouble(5.986310706507379e+51) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835843, new PRCDouble(1.1972621413014757e+52) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835844, new PRCDouble(2.3945242826029513e+52) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835845, new PRCDouble(4.789048565205903e+52) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835846, new PRCDouble(9.578097130411805e+52) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835847, new PRCDouble(1.915619426082361e+53) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835848, new PRCDouble(3.831238852164722e+53) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835849, new PRCDouble(7.662477704329444e+53) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835850, new PRCDouble(1.532495540865889e+54) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835851, new PRCDouble(3.064991081731778e+54) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835852, new PRCDouble(6.129982163463556e+54) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835853, new PRCDouble(1.2259964326927111e+55) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835854, new PRCDouble(2.4519928653854222e+55) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835855, new PRCDouble(4.9039857307708443e+55) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835856, new PRCDouble(9.807971461541689e+55) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835857, new PRCDouble(1.9615942923083377e+56) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835858, new PRCDouble(3.9231885846166755e+56) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835859, new PRCDouble(7.846377169233351e+56) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835860, new PRCDouble(1.5692754338466702e+57) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835861, new PRCDouble(3.1385508676933404e+57) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835862, new PRCDouble(6.277101735386681e+57) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835863, new PRCDouble(1.2554203470773362e+58) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835864, new PRCDouble(2.5108406941546723e+58) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835865, new PRCDouble(5.021681388309345e+58) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835866, new PRCDouble(1.004336277661869e+59) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835867, new PRCDouble(2.008672555323738e+59) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835868, new PRCDouble(4.017345110647476e+59) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835869, new PRCDouble(8.034690221294951e+59) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835870, new PRCDouble(1.6069380442589903e+60) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835871, new PRCDouble(3.2138760885179806e+60) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835872, new PRCDouble(6.427752177035961e+60) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835873, new PRCDouble(1.2855504354071922e+61) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835874, new PRCDouble(2.5711008708143844e+61) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835875, new PRCDouble(5.142201741628769e+61) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835876, new PRCDouble(1.0284403483257538e+62) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835877, new PRCDouble(2.0568806966515076e+62) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835878, new PRCDouble(4.113761393303015e+62) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835879, new PRCDouble(8.22752278660603e+62) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835880, new PRCDouble(1.645504557321206e+63) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835881, new PRCDouble(3.291009114642412e+63) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835882, new PRCDouble(6.582018229284824e+63) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835883, new PRCDouble(1.3164036458569648e+64) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835884, new PRCDouble(2.6328072917139297e+64) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835885, new PRCDouble(5.2656145834278593e+64) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835886, new PRCDouble(1.0531229166855719e+65) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835887, new PRCDouble(2.1062458333711437e+65) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835888, new PRCDouble(4.2124916667422875e+65) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835889, new PRCDouble(8.424983333484575e+65) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835890, new PRCDouble(1.684996666696915e+66) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835891, new PRCDouble(3.36999333339383e+66) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835892, new PRCDouble(6.73998666678766e+66) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835893, new PRCDouble(1.347997333357532e+67) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835894, new PRCDouble(2.695994666715064e+67) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835895, new PRCDouble(5.391989333430128e+67) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835896, new PRCDouble(1.0783978666860256e+68) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835897, new PRCDouble(2.1567957333720512e+68) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835898, new PRCDouble(4.3135914667441024e+68) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835899, new PRCDouble(8.627182933488205e+68) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835900, new PRCDouble(1.725436586697641e+69) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835901, new PRCDouble(3.450873173395282e+69) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835902, new PRCDouble(6.901746346790564e+69) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3835903, new PRCDouble(1.3803492693581128e+70) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837952, new PRCDouble(2.7606985387162255e+70) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837953, new PRCDouble(5.521397077432451e+70) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837954, new PRCDouble(1.1042794154864902e+71) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837955, new PRCDouble(2.2085588309729804e+71) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837956, new PRCDouble(4.417117661945961e+71) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837957, new PRCDouble(8.834235323891922e+71) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837958, new PRCDouble(1.7668470647783843e+72) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837959, new PRCDouble(3.533694129556769e+72) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837960, new PRCDouble(7.067388259113537e+72) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837961, new PRCDouble(1.4134776518227075e+73) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837962, new PRCDouble(2.826955303645415e+73) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837963, new PRCDouble(5.65391060729083e+73) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837964, new PRCDouble(1.130782121458166e+74) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837965, new PRCDouble(2.261564242916332e+74) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837966, new PRCDouble(4.523128485832664e+74) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837967, new PRCDouble(9.046256971665328e+74) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837968, new PRCDouble(1.8092513943330656e+75) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837969, new PRCDouble(3.618502788666131e+75) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837970, new PRCDouble(7.237005577332262e+75) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837971, new PRCDouble(1.4474011154664524e+76) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837972, new PRCDouble(2.894802230932905e+76) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837973, new PRCDouble(5.78960446186581e+76) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837974, new PRCDouble(1.157920892373162e+77) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837975, new PRCDouble(2.315841784746324e+77) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837976, new PRCDouble(4.631683569492648e+77) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837977, new PRCDouble(9.263367138985296e+77) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837978, new PRCDouble(1.8526734277970591e+78) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837979, new PRCDouble(3.7053468555941183e+78) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837980, new PRCDouble(7.410693711188237e+78) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837981, new PRCDouble(1.4821387422376473e+79) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837982, new PRCDouble(2.9642774844752946e+79) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837983, new PRCDouble(5.928554968950589e+79) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837984, new PRCDouble(1.1857109937901178e+80) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837985, new PRCDouble(2.3714219875802357e+80) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837986, new PRCDouble(4.7428439751604714e+80) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837987, new PRCDouble(9.485687950320943e+80) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837988, new PRCDouble(1.8971375900641885e+81) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837989, new PRCDouble(3.794275180128377e+81) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837990, new PRCDouble(7.588550360256754e+81) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837991, new PRCDouble(1.517710072051351e+82) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837992, new PRCDouble(3.035420144102702e+82) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837993, new PRCDouble(6.070840288205404e+82) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837994, new PRCDouble(1.2141680576410807e+83) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837995, new PRCDouble(2.4283361152821613e+83) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837996, new PRCDouble(4.856672230564323e+83) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837997, new PRCDouble(9.713344461128645e+83) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837998, new PRCDouble(1.942668892225729e+84) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3837999, new PRCDouble(3.885337784451458e+84) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838000, new PRCDouble(7.770675568902916e+84) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838001, new PRCDouble(1.5541351137805833e+85) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838002, new PRCDouble(3.1082702275611665e+85) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838003, new PRCDouble(6.216540455122333e+85) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838004, new PRCDouble(1.2433080910244666e+86) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838005, new PRCDouble(2.4866161820489332e+86) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838006, new PRCDouble(4.9732323640978664e+86) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838007, new PRCDouble(9.946464728195733e+86) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838008, new PRCDouble(1.9892929456391466e+87) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838009, new PRCDouble(3.978585891278293e+87) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838010, new PRCDouble(7.957171782556586e+87) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838011, new PRCDouble(1.5914343565113173e+88) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838012, new PRCDouble(3.1828687130226345e+88) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838013, new PRCDouble(6.365737426045269e+88) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838014, new PRCDouble(1.2731474852090538e+89) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838015, new PRCDouble(2.5462949704181076e+89) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838016, new PRCDouble(5.092589940836215e+89) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838017, new PRCDouble(1.018517988167243e+90) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838018, new PRCDouble(2.037035976334486e+90) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838019, new PRCDouble(4.074071952668972e+90) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838020, new PRCDouble(8.148143905337944e+90) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838021, new PRCDouble(1.629628781067589e+91) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838022, new PRCDouble(3.259257562135178e+91) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838023, new PRCDouble(6.518515124270356e+91) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838024, new PRCDouble(1.3037030248540711e+92) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838025, new PRCDouble(2.6074060497081422e+92) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838026, new PRCDouble(5.2148120994162844e+92) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838027, new PRCDouble(1.0429624198832569e+93) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838028, new PRCDouble(2.0859248397665138e+93) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838029, new PRCDouble(4.1718496795330275e+93) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838030, new PRCDouble(8.343699359066055e+93) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838031, new PRCDouble(1.668739871813211e+94) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838032, new PRCDouble(3.337479743626422e+94) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838033, new PRCDouble(6.674959487252844e+94) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838034, new PRCDouble(1.3349918974505688e+95) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838035, new PRCDouble(2.6699837949011376e+95) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838036, new PRCDouble(5.339967589802275e+95) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838037, new PRCDouble(1.067993517960455e+96) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838038, new PRCDouble(2.13598703592091e+96) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838039, new PRCDouble(4.27197407184182e+96) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838040, new PRCDouble(8.54394814368364e+96) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838041, new PRCDouble(1.708789628736728e+97) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838042, new PRCDouble(3.417579257473456e+97) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838043, new PRCDouble(6.835158514946912e+97) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838044, new PRCDouble(1.3670317029893825e+98) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838045, new PRCDouble(2.734063405978765e+98) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838046, new PRCDouble(5.46812681195753e+98) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838047, new PRCDouble(1.093625362391506e+99) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838048, new PRCDouble(2.187250724783012e+99) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838049, new PRCDouble(4.374501449566024e+99) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838050, new PRCDouble(8.749002899132048e+99) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838051, new PRCDouble(1.7498005798264095e+100) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838052, new PRCDouble(3.499601159652819e+100) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838053, new PRCDouble(6.999202319305638e+100) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838054, new PRCDouble(1.3998404638611276e+101) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838055, new PRCDouble(2.7996809277222553e+101) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838056, new PRCDouble(5.599361855444511e+101) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838057, new PRCDouble(1.1198723710889021e+102) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838058, new PRCDouble(2.2397447421778042e+102) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838059, new PRCDouble(4.4794894843556084e+102) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838060, new PRCDouble(8.958978968711217e+102) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838061, new PRCDouble(1.7917957937422434e+103) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838062, new PRCDouble(3.583591587484487e+103) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838063, new PRCDouble(7.167183174968974e+103) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838064, new PRCDouble(1.4334366349937947e+104) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838065, new PRCDouble(2.8668732699875894e+104) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838066, new PRCDouble(5.733746539975179e+104) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838067, new PRCDouble(1.1467493079950358e+105) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838068, new PRCDouble(2.2934986159900715e+105) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838069, new PRCDouble(4.586997231980143e+105) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838070, new PRCDouble(9.173994463960286e+105) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838071, new PRCDouble(1.8347988927920572e+106) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838072, new PRCDouble(3.6695977855841144e+106) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838073, new PRCDouble(7.339195571168229e+106) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838074, new PRCDouble(1.4678391142336458e+107) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838075, new PRCDouble(2.9356782284672915e+107) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838076, new PRCDouble(5.871356456934583e+107) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838077, new PRCDouble(1.1742712913869166e+108) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838078, new PRCDouble(2.3485425827738332e+108) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838079, new PRCDouble(4.6970851655476665e+108) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838080, new PRCDouble(9.394170331095333e+108) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838081, new PRCDouble(1.8788340662190666e+109) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838082, new PRCDouble(3.757668132438133e+109) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838083, new PRCDouble(7.515336264876266e+109) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838084, new PRCDouble(1.5030672529752533e+110) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838085, new PRCDouble(3.0061345059505065e+110) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838086, new PRCDouble(6.012269011901013e+110) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838087, new PRCDouble(1.2024538023802026e+111) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838088, new PRCDouble(2.4049076047604052e+111) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838089, new PRCDouble(4.8098152095208105e+111) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838090, new PRCDouble(9.619630419041621e+111) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838091, new PRCDouble(1.9239260838083242e+112) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838092, new PRCDouble(3.8478521676166484e+112) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838093, new PRCDouble(7.695704335233297e+112) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838094, new PRCDouble(1.5391408670466593e+113) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838095, new PRCDouble(3.078281734093319e+113) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838096, new PRCDouble(6.156563468186638e+113) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838097, new PRCDouble(1.2313126936373275e+114) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838098, new PRCDouble(2.462625387274655e+114) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838099, new PRCDouble(4.92525077454931e+114) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838100, new PRCDouble(9.85050154909862e+114) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838101, new PRCDouble(1.970100309819724e+115) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838102, new PRCDouble(3.940200619639448e+115) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838103, new PRCDouble(7.880401239278896e+115) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838104, new PRCDouble(1.5760802478557792e+116) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838105, new PRCDouble(3.1521604957115583e+116) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838106, new PRCDouble(6.304320991423117e+116) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838107, new PRCDouble(1.2608641982846233e+117) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838108, new PRCDouble(2.5217283965692467e+117) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838109, new PRCDouble(5.0434567931384933e+117) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838110, new PRCDouble(1.0086913586276987e+118) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838111, new PRCDouble(2.0173827172553973e+118) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838112, new PRCDouble(4.034765434510795e+118) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838113, new PRCDouble(8.06953086902159e+118) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838114, new PRCDouble(1.613906173804318e+119) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838115, new PRCDouble(3.227812347608636e+119) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838116, new PRCDouble(6.455624695217272e+119) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838117, new PRCDouble(1.2911249390434543e+120) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838118, new PRCDouble(2.5822498780869086e+120) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838119, new PRCDouble(5.164499756173817e+120) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838120, new PRCDouble(1.0328999512347634e+121) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838121, new PRCDouble(2.065799902469527e+121) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838122, new PRCDouble(4.131599804939054e+121) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838123, new PRCDouble(8.263199609878108e+121) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838124, new PRCDouble(1.6526399219756215e+122) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838125, new PRCDouble(3.305279843951243e+122) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838126, new PRCDouble(6.610559687902486e+122) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838127, new PRCDouble(1.3221119375804972e+123) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838128, new PRCDouble(2.6442238751609944e+123) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838129, new PRCDouble(5.288447750321989e+123) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838130, new PRCDouble(1.0576895500643978e+124) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838131, new PRCDouble(2.1153791001287955e+124) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838132, new PRCDouble(4.230758200257591e+124) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838133, new PRCDouble(8.461516400515182e+124) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838134, new PRCDouble(1.6923032801030364e+125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838135, new PRCDouble(3.384606560206073e+125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838136, new PRCDouble(6.769213120412146e+125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838137, new PRCDouble(1.3538426240824291e+126) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838138, new PRCDouble(2.7076852481648583e+126) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838139, new PRCDouble(5.415370496329717e+126) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838140, new PRCDouble(1.0830740992659433e+127) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838141, new PRCDouble(2.1661481985318866e+127) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838142, new PRCDouble(4.332296397063773e+127) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838143, new PRCDouble(8.664592794127546e+127) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838144, new PRCDouble(1.7329185588255093e+128) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838145, new PRCDouble(3.4658371176510186e+128) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838146, new PRCDouble(6.931674235302037e+128) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838147, new PRCDouble(1.3863348470604074e+129) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838148, new PRCDouble(2.772669694120815e+129) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838149, new PRCDouble(5.54533938824163e+129) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838150, new PRCDouble(1.109067877648326e+130) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838151, new PRCDouble(2.218135755296652e+130) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838152, new PRCDouble(4.436271510593304e+130) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838153, new PRCDouble(8.872543021186608e+130) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838154, new PRCDouble(1.7745086042373215e+131) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838155, new PRCDouble(3.549017208474643e+131) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838156, new PRCDouble(7.098034416949286e+131) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838157, new PRCDouble(1.4196068833898572e+132) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838158, new PRCDouble(2.8392137667797144e+132) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838159, new PRCDouble(5.678427533559429e+132) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838160, new PRCDouble(1.1356855067118858e+133) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838161, new PRCDouble(2.2713710134237715e+133) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838162, new PRCDouble(4.542742026847543e+133) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838163, new PRCDouble(9.085484053695086e+133) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838164, new PRCDouble(1.8170968107390172e+134) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838165, new PRCDouble(3.6341936214780345e+134) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838166, new PRCDouble(7.268387242956069e+134) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838167, new PRCDouble(1.4536774485912138e+135) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838168, new PRCDouble(2.9073548971824276e+135) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838169, new PRCDouble(5.814709794364855e+135) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838170, new PRCDouble(1.162941958872971e+136) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838171, new PRCDouble(2.325883917745942e+136) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838172, new PRCDouble(4.651767835491884e+136) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838173, new PRCDouble(9.303535670983768e+136) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838174, new PRCDouble(1.8607071341967536e+137) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838175, new PRCDouble(3.7214142683935073e+137) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838176, new PRCDouble(7.442828536787015e+137) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838177, new PRCDouble(1.488565707357403e+138) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838178, new PRCDouble(2.977131414714806e+138) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838179, new PRCDouble(5.954262829429612e+138) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838180, new PRCDouble(1.1908525658859223e+139) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838181, new PRCDouble(2.3817051317718447e+139) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838182, new PRCDouble(4.7634102635436893e+139) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838183, new PRCDouble(9.526820527087379e+139) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838184, new PRCDouble(1.9053641054174757e+140) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838185, new PRCDouble(3.8107282108349515e+140) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838186, new PRCDouble(7.621456421669903e+140) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838187, new PRCDouble(1.5242912843339806e+141) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838188, new PRCDouble(3.048582568667961e+141) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838189, new PRCDouble(6.097165137335922e+141) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838190, new PRCDouble(1.2194330274671845e+142) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838191, new PRCDouble(2.438866054934369e+142) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838192, new PRCDouble(4.877732109868738e+142) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838193, new PRCDouble(9.755464219737476e+142) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838194, new PRCDouble(1.9510928439474951e+143) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838195, new PRCDouble(3.9021856878949903e+143) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838196, new PRCDouble(7.804371375789981e+143) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838197, new PRCDouble(1.5608742751579961e+144) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838198, new PRCDouble(3.1217485503159922e+144) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838199, new PRCDouble(6.243497100631985e+144) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838200, new PRCDouble(1.248699420126397e+145) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838201, new PRCDouble(2.497398840252794e+145) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838202, new PRCDouble(4.994797680505588e+145) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838203, new PRCDouble(9.989595361011175e+145) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838204, new PRCDouble(1.997919072202235e+146) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838205, new PRCDouble(3.99583814440447e+146) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838206, new PRCDouble(7.99167628880894e+146) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838207, new PRCDouble(1.598335257761788e+147) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838208, new PRCDouble(3.196670515523576e+147) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838209, new PRCDouble(6.393341031047152e+147) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838210, new PRCDouble(1.2786682062094304e+148) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838211, new PRCDouble(2.557336412418861e+148) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838212, new PRCDouble(5.114672824837722e+148) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838213, new PRCDouble(1.0229345649675443e+149) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838214, new PRCDouble(2.0458691299350887e+149) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838215, new PRCDouble(4.0917382598701773e+149) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838216, new PRCDouble(8.183476519740355e+149) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838217, new PRCDouble(1.636695303948071e+150) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838218, new PRCDouble(3.273390607896142e+150) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838219, new PRCDouble(6.546781215792284e+150) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838220, new PRCDouble(1.3093562431584567e+151) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838221, new PRCDouble(2.6187124863169135e+151) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838222, new PRCDouble(5.237424972633827e+151) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838223, new PRCDouble(1.0474849945267654e+152) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838224, new PRCDouble(2.094969989053531e+152) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838225, new PRCDouble(4.189939978107062e+152) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838226, new PRCDouble(8.379879956214123e+152) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838227, new PRCDouble(1.6759759912428246e+153) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838228, new PRCDouble(3.3519519824856493e+153) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838229, new PRCDouble(6.703903964971299e+153) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838230, new PRCDouble(1.3407807929942597e+154) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838231, new PRCDouble(2.6815615859885194e+154) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838232, new PRCDouble(5.363123171977039e+154) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838233, new PRCDouble(1.0726246343954078e+155) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838234, new PRCDouble(2.1452492687908155e+155) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838235, new PRCDouble(4.290498537581631e+155) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838236, new PRCDouble(8.580997075163262e+155) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838237, new PRCDouble(1.7161994150326524e+156) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838238, new PRCDouble(3.432398830065305e+156) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838239, new PRCDouble(6.86479766013061e+156) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838240, new PRCDouble(1.372959532026122e+157) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838241, new PRCDouble(2.745919064052244e+157) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838242, new PRCDouble(5.491838128104488e+157) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838243, new PRCDouble(1.0983676256208976e+158) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838244, new PRCDouble(2.196735251241795e+158) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838245, new PRCDouble(4.39347050248359e+158) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838246, new PRCDouble(8.78694100496718e+158) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838247, new PRCDouble(1.757388200993436e+159) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838248, new PRCDouble(3.514776401986872e+159) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838249, new PRCDouble(7.029552803973744e+159) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838250, new PRCDouble(1.405910560794749e+160) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838251, new PRCDouble(2.811821121589498e+160) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838252, new PRCDouble(5.623642243178996e+160) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838253, new PRCDouble(1.1247284486357991e+161) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838254, new PRCDouble(2.2494568972715982e+161) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838255, new PRCDouble(4.4989137945431964e+161) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838256, new PRCDouble(8.997827589086393e+161) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838257, new PRCDouble(1.7995655178172786e+162) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838258, new PRCDouble(3.599131035634557e+162) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838259, new PRCDouble(7.198262071269114e+162) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838260, new PRCDouble(1.439652414253823e+163) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838261, new PRCDouble(2.879304828507646e+163) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838262, new PRCDouble(5.758609657015292e+163) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838263, new PRCDouble(1.1517219314030583e+164) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838264, new PRCDouble(2.3034438628061165e+164) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838265, new PRCDouble(4.606887725612233e+164) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838266, new PRCDouble(9.213775451224466e+164) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838267, new PRCDouble(1.8427550902448932e+165) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838268, new PRCDouble(3.6855101804897865e+165) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838269, new PRCDouble(7.371020360979573e+165) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838270, new PRCDouble(1.4742040721959146e+166) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838271, new PRCDouble(2.9484081443918292e+166) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838272, new PRCDouble(5.896816288783659e+166) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838273, new PRCDouble(1.1793632577567317e+167) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838274, new PRCDouble(2.3587265155134633e+167) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838275, new PRCDouble(4.717453031026927e+167) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838276, new PRCDouble(9.434906062053853e+167) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838277, new PRCDouble(1.8869812124107707e+168) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838278, new PRCDouble(3.7739624248215414e+168) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838279, new PRCDouble(7.547924849643083e+168) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838280, new PRCDouble(1.5095849699286165e+169) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838281, new PRCDouble(3.019169939857233e+169) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838282, new PRCDouble(6.038339879714466e+169) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838283, new PRCDouble(1.2076679759428932e+170) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838284, new PRCDouble(2.4153359518857865e+170) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838285, new PRCDouble(4.830671903771573e+170) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838286, new PRCDouble(9.661343807543146e+170) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838287, new PRCDouble(1.9322687615086292e+171) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838288, new PRCDouble(3.8645375230172583e+171) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838289, new PRCDouble(7.729075046034517e+171) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838290, new PRCDouble(1.5458150092069033e+172) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838291, new PRCDouble(3.091630018413807e+172) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838292, new PRCDouble(6.183260036827614e+172) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838293, new PRCDouble(1.2366520073655227e+173) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838294, new PRCDouble(2.4733040147310453e+173) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838295, new PRCDouble(4.946608029462091e+173) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838296, new PRCDouble(9.893216058924181e+173) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838297, new PRCDouble(1.9786432117848363e+174) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838298, new PRCDouble(3.9572864235696725e+174) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838299, new PRCDouble(7.914572847139345e+174) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838300, new PRCDouble(1.582914569427869e+175) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838301, new PRCDouble(3.165829138855738e+175) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838302, new PRCDouble(6.331658277711476e+175) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838303, new PRCDouble(1.2663316555422952e+176) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838304, new PRCDouble(2.5326633110845904e+176) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838305, new PRCDouble(5.065326622169181e+176) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838306, new PRCDouble(1.0130653244338362e+177) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838307, new PRCDouble(2.0261306488676723e+177) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838308, new PRCDouble(4.052261297735345e+177) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838309, new PRCDouble(8.10452259547069e+177) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838310, new PRCDouble(1.620904519094138e+178) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838311, new PRCDouble(3.241809038188276e+178) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838312, new PRCDouble(6.483618076376552e+178) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838313, new PRCDouble(1.2967236152753103e+179) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838314, new PRCDouble(2.5934472305506206e+179) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838315, new PRCDouble(5.186894461101241e+179) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838316, new PRCDouble(1.0373788922202482e+180) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838317, new PRCDouble(2.0747577844404965e+180) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838318, new PRCDouble(4.149515568880993e+180) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838319, new PRCDouble(8.299031137761986e+180) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838320, new PRCDouble(1.6598062275523972e+181) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838321, new PRCDouble(3.3196124551047944e+181) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838322, new PRCDouble(6.639224910209589e+181) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838323, new PRCDouble(1.3278449820419177e+182) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838324, new PRCDouble(2.6556899640838355e+182) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838325, new PRCDouble(5.311379928167671e+182) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838326, new PRCDouble(1.0622759856335342e+183) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838327, new PRCDouble(2.1245519712670684e+183) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838328, new PRCDouble(4.249103942534137e+183) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838329, new PRCDouble(8.498207885068274e+183) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838330, new PRCDouble(1.6996415770136547e+184) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838331, new PRCDouble(3.3992831540273094e+184) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838332, new PRCDouble(6.798566308054619e+184) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838333, new PRCDouble(1.3597132616109238e+185) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838334, new PRCDouble(2.7194265232218475e+185) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838335, new PRCDouble(5.438853046443695e+185) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838336, new PRCDouble(1.087770609288739e+186) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838337, new PRCDouble(2.175541218577478e+186) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838338, new PRCDouble(4.351082437154956e+186) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838339, new PRCDouble(8.702164874309912e+186) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838340, new PRCDouble(1.7404329748619824e+187) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838341, new PRCDouble(3.480865949723965e+187) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838342, new PRCDouble(6.96173189944793e+187) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838343, new PRCDouble(1.392346379889586e+188) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838344, new PRCDouble(2.784692759779172e+188) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838345, new PRCDouble(5.569385519558344e+188) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838346, new PRCDouble(1.1138771039116688e+189) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838347, new PRCDouble(2.2277542078233375e+189) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838348, new PRCDouble(4.455508415646675e+189) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838349, new PRCDouble(8.91101683129335e+189) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838350, new PRCDouble(1.78220336625867e+190) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838351, new PRCDouble(3.56440673251734e+190) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838352, new PRCDouble(7.12881346503468e+190) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838353, new PRCDouble(1.425762693006936e+191) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838354, new PRCDouble(2.851525386013872e+191) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838355, new PRCDouble(5.703050772027744e+191) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838356, new PRCDouble(1.1406101544055488e+192) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838357, new PRCDouble(2.2812203088110976e+192) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838358, new PRCDouble(4.562440617622195e+192) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838359, new PRCDouble(9.12488123524439e+192) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838360, new PRCDouble(1.824976247048878e+193) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838361, new PRCDouble(3.649952494097756e+193) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838362, new PRCDouble(7.299904988195512e+193) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838363, new PRCDouble(1.4599809976391025e+194) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838364, new PRCDouble(2.919961995278205e+194) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838365, new PRCDouble(5.83992399055641e+194) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838366, new PRCDouble(1.167984798111282e+195) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838367, new PRCDouble(2.335969596222564e+195) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838368, new PRCDouble(4.671939192445128e+195) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838369, new PRCDouble(9.343878384890256e+195) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838370, new PRCDouble(1.8687756769780512e+196) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838371, new PRCDouble(3.7375513539561023e+196) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838372, new PRCDouble(7.475102707912205e+196) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838373, new PRCDouble(1.495020541582441e+197) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838374, new PRCDouble(2.990041083164882e+197) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838375, new PRCDouble(5.980082166329764e+197) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838376, new PRCDouble(1.1960164332659527e+198) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838377, new PRCDouble(2.3920328665319055e+198) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838378, new PRCDouble(4.784065733063811e+198) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838379, new PRCDouble(9.568131466127622e+198) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838380, new PRCDouble(1.9136262932255244e+199) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838381, new PRCDouble(3.827252586451049e+199) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838382, new PRCDouble(7.654505172902098e+199) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838383, new PRCDouble(1.5309010345804195e+200) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838384, new PRCDouble(3.061802069160839e+200) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838385, new PRCDouble(6.123604138321678e+200) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838386, new PRCDouble(1.2247208276643356e+201) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838387, new PRCDouble(2.4494416553286712e+201) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838388, new PRCDouble(4.8988833106573424e+201) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838389, new PRCDouble(9.797766621314685e+201) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838390, new PRCDouble(1.959553324262937e+202) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838391, new PRCDouble(3.919106648525874e+202) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838392, new PRCDouble(7.838213297051748e+202) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838393, new PRCDouble(1.5676426594103496e+203) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838394, new PRCDouble(3.135285318820699e+203) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838395, new PRCDouble(6.270570637641398e+203) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838396, new PRCDouble(1.2541141275282797e+204) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838397, new PRCDouble(2.5082282550565593e+204) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838398, new PRCDouble(5.016456510113119e+204) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838399, new PRCDouble(1.0032913020226237e+205) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838400, new PRCDouble(2.0065826040452475e+205) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838401, new PRCDouble(4.013165208090495e+205) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838402, new PRCDouble(8.02633041618099e+205) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838403, new PRCDouble(1.605266083236198e+206) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838404, new PRCDouble(3.210532166472396e+206) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838405, new PRCDouble(6.421064332944792e+206) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838406, new PRCDouble(1.2842128665889584e+207) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838407, new PRCDouble(2.568425733177917e+207) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838408, new PRCDouble(5.136851466355834e+207) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838409, new PRCDouble(1.0273702932711667e+208) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838410, new PRCDouble(2.0547405865423334e+208) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838411, new PRCDouble(4.109481173084667e+208) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838412, new PRCDouble(8.218962346169334e+208) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838413, new PRCDouble(1.6437924692338667e+209) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838414, new PRCDouble(3.2875849384677334e+209) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838415, new PRCDouble(6.575169876935467e+209) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838416, new PRCDouble(1.3150339753870934e+210) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838417, new PRCDouble(2.630067950774187e+210) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838418, new PRCDouble(5.260135901548374e+210) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838419, new PRCDouble(1.0520271803096747e+211) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838420, new PRCDouble(2.1040543606193494e+211) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838421, new PRCDouble(4.208108721238699e+211) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838422, new PRCDouble(8.416217442477398e+211) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838423, new PRCDouble(1.6832434884954795e+212) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838424, new PRCDouble(3.366486976990959e+212) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838425, new PRCDouble(6.732973953981918e+212) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838426, new PRCDouble(1.3465947907963836e+213) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838427, new PRCDouble(2.6931895815927672e+213) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838428, new PRCDouble(5.386379163185535e+213) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838429, new PRCDouble(1.077275832637107e+214) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838430, new PRCDouble(2.154551665274214e+214) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838431, new PRCDouble(4.309103330548428e+214) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838432, new PRCDouble(8.618206661096855e+214) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838433, new PRCDouble(1.723641332219371e+215) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838434, new PRCDouble(3.447282664438742e+215) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838435, new PRCDouble(6.894565328877484e+215) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838436, new PRCDouble(1.3789130657754968e+216) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838437, new PRCDouble(2.7578261315509936e+216) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838438, new PRCDouble(5.515652263101987e+216) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838439, new PRCDouble(1.1031304526203975e+217) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838440, new PRCDouble(2.206260905240795e+217) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838441, new PRCDouble(4.41252181048159e+217) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838442, new PRCDouble(8.82504362096318e+217) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838443, new PRCDouble(1.765008724192636e+218) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838444, new PRCDouble(3.530017448385272e+218) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838445, new PRCDouble(7.060034896770544e+218) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838446, new PRCDouble(1.4120069793541087e+219) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838447, new PRCDouble(2.8240139587082175e+219) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838448, new PRCDouble(5.648027917416435e+219) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838449, new PRCDouble(1.129605583483287e+220) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838450, new PRCDouble(2.259211166966574e+220) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838451, new PRCDouble(4.518422333933148e+220) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838452, new PRCDouble(9.036844667866296e+220) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838453, new PRCDouble(1.8073689335732592e+221) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838454, new PRCDouble(3.6147378671465184e+221) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838455, new PRCDouble(7.229475734293037e+221) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838456, new PRCDouble(1.4458951468586074e+222) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838457, new PRCDouble(2.891790293717215e+222) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838458, new PRCDouble(5.78358058743443e+222) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838459, new PRCDouble(1.156716117486886e+223) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838460, new PRCDouble(2.313432234973772e+223) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838461, new PRCDouble(4.626864469947544e+223) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838462, new PRCDouble(9.253728939895087e+223) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838463, new PRCDouble(1.8507457879790174e+224) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838464, new PRCDouble(3.701491575958035e+224) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838465, new PRCDouble(7.40298315191607e+224) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838466, new PRCDouble(1.480596630383214e+225) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838467, new PRCDouble(2.961193260766428e+225) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838468, new PRCDouble(5.922386521532856e+225) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838469, new PRCDouble(1.1844773043065711e+226) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838470, new PRCDouble(2.3689546086131423e+226) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838471, new PRCDouble(4.737909217226285e+226) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838472, new PRCDouble(9.47581843445257e+226) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838473, new PRCDouble(1.895163686890514e+227) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838474, new PRCDouble(3.790327373781028e+227) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838475, new PRCDouble(7.580654747562055e+227) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838476, new PRCDouble(1.516130949512411e+228) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838477, new PRCDouble(3.032261899024822e+228) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838478, new PRCDouble(6.064523798049644e+228) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838479, new PRCDouble(1.2129047596099289e+229) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838480, new PRCDouble(2.4258095192198577e+229) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838481, new PRCDouble(4.8516190384397154e+229) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838482, new PRCDouble(9.703238076879431e+229) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838483, new PRCDouble(1.9406476153758862e+230) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838484, new PRCDouble(3.8812952307517723e+230) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838485, new PRCDouble(7.762590461503545e+230) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838486, new PRCDouble(1.552518092300709e+231) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838487, new PRCDouble(3.105036184601418e+231) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838488, new PRCDouble(6.210072369202836e+231) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838489, new PRCDouble(1.2420144738405671e+232) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838490, new PRCDouble(2.4840289476811343e+232) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838491, new PRCDouble(4.968057895362269e+232) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838492, new PRCDouble(9.936115790724537e+232) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838493, new PRCDouble(1.9872231581449074e+233) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838494, new PRCDouble(3.974446316289815e+233) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838495, new PRCDouble(7.94889263257963e+233) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838496, new PRCDouble(1.589778526515926e+234) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838497, new PRCDouble(3.179557053031852e+234) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838498, new PRCDouble(6.359114106063704e+234) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838499, new PRCDouble(1.2718228212127408e+235) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838500, new PRCDouble(2.5436456424254815e+235) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838501, new PRCDouble(5.087291284850963e+235) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838502, new PRCDouble(1.0174582569701926e+236) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838503, new PRCDouble(2.0349165139403852e+236) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838504, new PRCDouble(4.0698330278807704e+236) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838505, new PRCDouble(8.139666055761541e+236) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838506, new PRCDouble(1.6279332111523082e+237) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838507, new PRCDouble(3.2558664223046163e+237) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838508, new PRCDouble(6.511732844609233e+237) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838509, new PRCDouble(1.3023465689218465e+238) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838510, new PRCDouble(2.604693137843693e+238) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838511, new PRCDouble(5.209386275687386e+238) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838512, new PRCDouble(1.0418772551374772e+239) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838513, new PRCDouble(2.0837545102749545e+239) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838514, new PRCDouble(4.167509020549909e+239) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838515, new PRCDouble(8.335018041099818e+239) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838516, new PRCDouble(1.6670036082199636e+240) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838517, new PRCDouble(3.334007216439927e+240) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838518, new PRCDouble(6.668014432879854e+240) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838519, new PRCDouble(1.333602886575971e+241) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838520, new PRCDouble(2.667205773151942e+241) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838521, new PRCDouble(5.334411546303884e+241) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838522, new PRCDouble(1.0668823092607767e+242) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838523, new PRCDouble(2.1337646185215534e+242) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838524, new PRCDouble(4.267529237043107e+242) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838525, new PRCDouble(8.535058474086213e+242) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838526, new PRCDouble(1.7070116948172427e+243) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838527, new PRCDouble(3.4140233896344854e+243) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838528, new PRCDouble(6.828046779268971e+243) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838529, new PRCDouble(1.3656093558537942e+244) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838530, new PRCDouble(2.7312187117075883e+244) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838531, new PRCDouble(5.462437423415177e+244) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838532, new PRCDouble(1.0924874846830353e+245) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838533, new PRCDouble(2.1849749693660706e+245) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838534, new PRCDouble(4.3699499387321413e+245) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838535, new PRCDouble(8.739899877464283e+245) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838536, new PRCDouble(1.7479799754928565e+246) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838537, new PRCDouble(3.495959950985713e+246) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838538, new PRCDouble(6.991919901971426e+246) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838539, new PRCDouble(1.3983839803942852e+247) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838540, new PRCDouble(2.7967679607885704e+247) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838541, new PRCDouble(5.593535921577141e+247) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838542, new PRCDouble(1.1187071843154282e+248) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838543, new PRCDouble(2.2374143686308563e+248) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838544, new PRCDouble(4.474828737261713e+248) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838545, new PRCDouble(8.949657474523425e+248) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838546, new PRCDouble(1.789931494904685e+249) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838547, new PRCDouble(3.57986298980937e+249) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838548, new PRCDouble(7.15972597961874e+249) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838549, new PRCDouble(1.431945195923748e+250) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838550, new PRCDouble(2.863890391847496e+250) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838551, new PRCDouble(5.727780783694992e+250) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838552, new PRCDouble(1.1455561567389984e+251) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838553, new PRCDouble(2.291112313477997e+251) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838554, new PRCDouble(4.582224626955994e+251) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838555, new PRCDouble(9.164449253911988e+251) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838556, new PRCDouble(1.8328898507823975e+252) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838557, new PRCDouble(3.665779701564795e+252) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838558, new PRCDouble(7.33155940312959e+252) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838559, new PRCDouble(1.466311880625918e+253) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838560, new PRCDouble(2.932623761251836e+253) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838561, new PRCDouble(5.865247522503672e+253) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838562, new PRCDouble(1.1730495045007344e+254) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838563, new PRCDouble(2.346099009001469e+254) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838564, new PRCDouble(4.692198018002938e+254) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838565, new PRCDouble(9.384396036005875e+254) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838566, new PRCDouble(1.876879207201175e+255) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838567, new PRCDouble(3.75375841440235e+255) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838568, new PRCDouble(7.5075168288047e+255) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838569, new PRCDouble(1.50150336576094e+256) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838570, new PRCDouble(3.00300673152188e+256) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838571, new PRCDouble(6.00601346304376e+256) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838572, new PRCDouble(1.201202692608752e+257) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838573, new PRCDouble(2.402405385217504e+257) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838574, new PRCDouble(4.804810770435008e+257) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838575, new PRCDouble(9.609621540870016e+257) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838576, new PRCDouble(1.9219243081740033e+258) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838577, new PRCDouble(3.8438486163480065e+258) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838578, new PRCDouble(7.687697232696013e+258) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838579, new PRCDouble(1.5375394465392026e+259) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838580, new PRCDouble(3.0750788930784052e+259) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838581, new PRCDouble(6.150157786156811e+259) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838582, new PRCDouble(1.2300315572313621e+260) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838583, new PRCDouble(2.4600631144627242e+260) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838584, new PRCDouble(4.9201262289254483e+260) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838585, new PRCDouble(9.840252457850897e+260) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838586, new PRCDouble(1.9680504915701793e+261) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838587, new PRCDouble(3.936100983140359e+261) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838588, new PRCDouble(7.872201966280717e+261) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838589, new PRCDouble(1.5744403932561435e+262) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838590, new PRCDouble(3.148880786512287e+262) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838591, new PRCDouble(6.297761573024574e+262) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838592, new PRCDouble(1.2595523146049148e+263) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838593, new PRCDouble(2.5191046292098296e+263) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838594, new PRCDouble(5.038209258419659e+263) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838595, new PRCDouble(1.0076418516839318e+264) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838596, new PRCDouble(2.0152837033678636e+264) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838597, new PRCDouble(4.0305674067357273e+264) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838598, new PRCDouble(8.061134813471455e+264) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838599, new PRCDouble(1.612226962694291e+265) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838600, new PRCDouble(3.224453925388582e+265) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838601, new PRCDouble(6.448907850777164e+265) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838602, new PRCDouble(1.2897815701554327e+266) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838603, new PRCDouble(2.5795631403108655e+266) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838604, new PRCDouble(5.159126280621731e+266) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838605, new PRCDouble(1.0318252561243462e+267) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838606, new PRCDouble(2.0636505122486924e+267) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838607, new PRCDouble(4.127301024497385e+267) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838608, new PRCDouble(8.25460204899477e+267) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838609, new PRCDouble(1.650920409798954e+268) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838610, new PRCDouble(3.301840819597908e+268) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838611, new PRCDouble(6.603681639195816e+268) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838612, new PRCDouble(1.3207363278391631e+269) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838613, new PRCDouble(2.6414726556783262e+269) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838614, new PRCDouble(5.282945311356653e+269) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838615, new PRCDouble(1.0565890622713305e+270) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838616, new PRCDouble(2.113178124542661e+270) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838617, new PRCDouble(4.226356249085322e+270) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838618, new PRCDouble(8.452712498170644e+270) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838619, new PRCDouble(1.6905424996341288e+271) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838620, new PRCDouble(3.3810849992682576e+271) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838621, new PRCDouble(6.762169998536515e+271) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838622, new PRCDouble(1.352433999707303e+272) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838623, new PRCDouble(2.704867999414606e+272) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838624, new PRCDouble(5.409735998829212e+272) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838625, new PRCDouble(1.0819471997658424e+273) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838626, new PRCDouble(2.163894399531685e+273) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838627, new PRCDouble(4.32778879906337e+273) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838628, new PRCDouble(8.65557759812674e+273) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838629, new PRCDouble(1.731115519625348e+274) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838630, new PRCDouble(3.462231039250696e+274) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838631, new PRCDouble(6.924462078501392e+274) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838632, new PRCDouble(1.3848924157002783e+275) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838633, new PRCDouble(2.7697848314005566e+275) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838634, new PRCDouble(5.539569662801113e+275) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838635, new PRCDouble(1.1079139325602226e+276) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838636, new PRCDouble(2.2158278651204453e+276) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838637, new PRCDouble(4.431655730240891e+276) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838638, new PRCDouble(8.863311460481781e+276) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838639, new PRCDouble(1.7726622920963562e+277) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838640, new PRCDouble(3.5453245841927125e+277) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838641, new PRCDouble(7.090649168385425e+277) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838642, new PRCDouble(1.418129833677085e+278) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838643, new PRCDouble(2.83625966735417e+278) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838644, new PRCDouble(5.67251933470834e+278) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838645, new PRCDouble(1.134503866941668e+279) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838646, new PRCDouble(2.269007733883336e+279) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838647, new PRCDouble(4.538015467766672e+279) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838648, new PRCDouble(9.076030935533344e+279) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838649, new PRCDouble(1.8152061871066688e+280) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838650, new PRCDouble(3.6304123742133376e+280) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838651, new PRCDouble(7.260824748426675e+280) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838652, new PRCDouble(1.452164949685335e+281) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838653, new PRCDouble(2.90432989937067e+281) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838654, new PRCDouble(5.80865979874134e+281) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838655, new PRCDouble(1.161731959748268e+282) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838656, new PRCDouble(2.323463919496536e+282) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838657, new PRCDouble(4.646927838993072e+282) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838658, new PRCDouble(9.293855677986144e+282) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838659, new PRCDouble(1.858771135597229e+283) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838660, new PRCDouble(3.717542271194458e+283) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838661, new PRCDouble(7.435084542388915e+283) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838662, new PRCDouble(1.487016908477783e+284) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838663, new PRCDouble(2.974033816955566e+284) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838664, new PRCDouble(5.948067633911132e+284) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838665, new PRCDouble(1.1896135267822265e+285) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838666, new PRCDouble(2.379227053564453e+285) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838667, new PRCDouble(4.758454107128906e+285) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838668, new PRCDouble(9.516908214257812e+285) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838669, new PRCDouble(1.9033816428515623e+286) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838670, new PRCDouble(3.806763285703125e+286) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838671, new PRCDouble(7.61352657140625e+286) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838672, new PRCDouble(1.52270531428125e+287) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838673, new PRCDouble(3.0454106285625e+287) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838674, new PRCDouble(6.090821257125e+287) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838675, new PRCDouble(1.218164251425e+288) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838676, new PRCDouble(2.43632850285e+288) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838677, new PRCDouble(4.8726570057e+288) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838678, new PRCDouble(9.7453140114e+288) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838679, new PRCDouble(1.94906280228e+289) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838680, new PRCDouble(3.89812560456e+289) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838681, new PRCDouble(7.79625120912e+289) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838682, new PRCDouble(1.559250241824e+290) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838683, new PRCDouble(3.118500483648e+290) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838684, new PRCDouble(6.237000967296e+290) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838685, new PRCDouble(1.2474001934592e+291) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838686, new PRCDouble(2.4948003869184e+291) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838687, new PRCDouble(4.9896007738368e+291) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838688, new PRCDouble(9.9792015476736e+291) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838689, new PRCDouble(1.99584030953472e+292) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838690, new PRCDouble(3.99168061906944e+292) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838691, new PRCDouble(7.98336123813888e+292) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838692, new PRCDouble(1.596672247627776e+293) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838693, new PRCDouble(3.193344495255552e+293) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838694, new PRCDouble(6.386688990511104e+293) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838695, new PRCDouble(1.2773377981022207e+294) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838696, new PRCDouble(2.5546755962044414e+294) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838697, new PRCDouble(5.109351192408883e+294) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838698, new PRCDouble(1.0218702384817765e+295) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838699, new PRCDouble(2.043740476963553e+295) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838700, new PRCDouble(4.087480953927106e+295) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838701, new PRCDouble(8.174961907854212e+295) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838702, new PRCDouble(1.6349923815708425e+296) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838703, new PRCDouble(3.269984763141685e+296) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838704, new PRCDouble(6.53996952628337e+296) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838705, new PRCDouble(1.307993905256674e+297) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838706, new PRCDouble(2.615987810513348e+297) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838707, new PRCDouble(5.231975621026696e+297) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838708, new PRCDouble(1.0463951242053392e+298) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838709, new PRCDouble(2.0927902484106784e+298) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838710, new PRCDouble(4.185580496821357e+298) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838711, new PRCDouble(8.371160993642713e+298) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838712, new PRCDouble(1.6742321987285427e+299) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838713, new PRCDouble(3.3484643974570854e+299) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838714, new PRCDouble(6.696928794914171e+299) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838715, new PRCDouble(1.3393857589828342e+300) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838716, new PRCDouble(2.6787715179656683e+300) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838717, new PRCDouble(5.357543035931337e+300) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838718, new PRCDouble(1.0715086071862673e+301) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3838719, new PRCDouble(2.1430172143725346e+301) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839392, new PRCDouble(4.2860344287450693e+301) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839393, new PRCDouble(8.572068857490139e+301) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839394, new PRCDouble(1.7144137714980277e+302) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839395, new PRCDouble(3.4288275429960554e+302) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839396, new PRCDouble(6.857655085992111e+302) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839397, new PRCDouble(1.3715310171984222e+303) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839398, new PRCDouble(2.7430620343968443e+303) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839399, new PRCDouble(5.486124068793689e+303) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839400, new PRCDouble(1.0972248137587377e+304) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839401, new PRCDouble(2.1944496275174755e+304) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839402, new PRCDouble(4.388899255034951e+304) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839403, new PRCDouble(8.777798510069902e+304) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839404, new PRCDouble(1.7555597020139804e+305) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839405, new PRCDouble(3.511119404027961e+305) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839406, new PRCDouble(7.022238808055922e+305) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3839407, new PRCDouble(1.4044477616111843e+306) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3903456, new PRCDouble(2.8088955232223686e+306) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3903457, new PRCDouble(5.617791046444737e+306) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3903458, new PRCDouble(1.1235582092889474e+307) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 22, 3903459, new PRCDouble(2.247116418577895e+307) ),
        };
        #region properties
        /// <summary>
        /// File structure being decoded. ReadGraphicContext reads AuthoringVersion from its header,
        /// so it must be assigned before graphics are read. CreatePRCReader copies the reference to
        /// sub-readers.
        /// </summary>
        public PRCFileStructure CurrentFileStructure { get; set; }
        /// <summary>
        /// Index of the current file structure. It is carried, together with the other two context
        /// properties, into readers made by CreatePRCReader. The methods shown here only copy it.
        /// </summary>
        public int CurrentFileStructureIndex { get; set; }
        /// <summary>
        /// File being assembled from the decoded data. It is copied unchanged into readers made by
        /// CreatePRCReader, so a sub-reader refers to the same file object.
        /// </summary>
        public PRCFile CurrentFile { get; set; }

        #endregion

        #region constructors

        /// <summary>
        /// Reads from a caller's stream after passing it through BBMemoryStream.ToBBMemoryStream.
        /// The bit buffer starts empty (iRemainderBits 0), so the first bit read fetches a fresh
        /// byte. The UTF8 encoding only affects BinaryReader's character methods, and this class
        /// never calls those on m_oBinaryReader.
        /// </summary>
        public PRCReader(Stream pStream)
        {
            m_oBinaryReader = new BinaryReader(Mirilix.Core.Utilities.IO.BBMemoryStream.ToBBMemoryStream(pStream), Encoding.UTF8);

            // Starting graphics, set the same way by all three constructors. If the first
            // ReadGraphicContext call finds the "same graphics" bit set, it returns this object as
            // it stands.
            m_oCurrentGraphics = new PRCGraphicsData();
            m_oCurrentGraphics.LayerIndex = -1;
            m_oCurrentGraphics.IndexOfLineStyle = -1;
            // Starts with all sixteen low bits set (65535 is 0xFFFF); LayerIndex and
            // IndexOfLineStyle start at -1.
            m_oCurrentGraphics.BehaviourBitField = 65535;
        }

        /// <summary>
        /// Opens the named file read-only and lets other readers open it at the same time
        /// (FileShare.Read). Errors such as a missing file come straight from the FileStream
        /// constructor. The stream belongs to this reader: disposing the BinaryReader in Close also
        /// closes the file.
        /// </summary>
        public PRCReader(String fileName)
        {
            var lStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            // The BinaryReader reads the FileStream directly, with no intermediate copy, so reads
            // go through the file at the current offset.
            m_oBinaryReader = new BinaryReader(lStream, Encoding.UTF8);

            // Same starting graphics as the stream constructor, so behaviour does not depend on
            // which constructor was used.
            m_oCurrentGraphics = new PRCGraphicsData();
            m_oCurrentGraphics.LayerIndex = -1;
            m_oCurrentGraphics.IndexOfLineStyle = -1;
            m_oCurrentGraphics.BehaviourBitField = 65535;
        }

        /// <summary>
        /// Reads an in-memory buffer. The decompressed sections handed to CreatePRCReader arrive
        /// this way.
        /// </summary>
        public PRCReader(byte[] buffer)
        {
            // MemoryStream(byte[]) uses the array itself rather than a copy, so the reader sees
            // the caller's buffer. The stream has a fixed length, which EnsureAvailableBytes
            // relies on.
            var stream = new MemoryStream(buffer);
            m_oBinaryReader = new BinaryReader(stream, Encoding.UTF8);

            m_oCurrentGraphics = new PRCGraphicsData();
            m_oCurrentGraphics.LayerIndex = -1;
            m_oCurrentGraphics.IndexOfLineStyle = -1;
            m_oCurrentGraphics.BehaviourBitField = 65535;
        }
        #endregion

        /// <summary>
        /// This is used when only some data is compressed in the <see cref="PRCFile"/>.
        /// </summary>
        public PRCReader CreatePRCReader(byte[] inputBuffer)
        {
            // The sub-reader gets its own bit cursor, starting at the first bit of inputBuffer,
            // and its own name and graphics state; only the three context properties are shared. A
            // "same name" or "same graphics" flag read through it therefore refers to what the
            // sub-reader itself has read, not to this reader's last values.
            return new PRCReader(inputBuffer) {
                CurrentFileStructure = this.CurrentFileStructure,
                CurrentFileStructureIndex = this.CurrentFileStructureIndex,
                CurrentFile = this.CurrentFile
            };
        }

        #region methods
        /// <summary>
        /// Reads one byte straight from the BinaryReader, bypassing uRemainder and iRemainderBits.
        /// The byte cursor and the bit cursor agree only when iRemainderBits is 0 or 8. Call it
        /// only on a byte boundary, for example right after Position. Throws EndOfStreamException
        /// at the end of the data.
        /// </summary>
        public byte ReadByte()
        {
            byte lByte = m_oBinaryReader.ReadByte();

            return lByte;
        }

        /// <summary>
        /// Same bypass of the bit buffer as ReadByte, so it too should be used only on a byte
        /// boundary. If the stream ends early, BinaryReader.ReadBytes returns fewer than count
        /// bytes rather than throwing, so callers needing exactly count bytes must check the
        /// length.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            return m_oBinaryReader.ReadBytes(count);
        }

        /// <summary>
        /// Four bytes taken as a little-endian value straight from BinaryReader. Unlike
        /// ReadUncompressedUnsignedInteger, it ignores the bit buffer, so it is correct only on a
        /// byte boundary. Throws EndOfStreamException if fewer than four bytes remain.
        /// </summary>
        public UInt32 ReadUInt32(String pName = null)
        {
            UInt32 lValue = m_oBinaryReader.ReadUInt32();
            
            // When a name is given, the value goes to WriteString as a "name: value" line; the
            // value returned is the same either way. The other read methods follow this same
            // pattern.
            if (pName != null)
            {
                WriteString(pName + ": " + lValue);
            }

            return lValue;
        }

        #region position utilities
        /// <summary>
        /// Seeks to an absolute byte offset and drops any buffered bits. Storing 8 rather than 0 in
        /// iRemainderBits still makes the next ReadBits fetch the byte at the new offset: its diff
        /// &gt; 0 branch first runs once with nothing left to take, then resets the count to 0.
        /// GetBitPosition reports position * 8 in both states.
        /// </summary>
        public void Position(int position)
        {
            m_oBinaryReader.BaseStream.Position = position;
            // Clearing uRemainder is required because that empty pass ORs uRemainder << diff into
            // the result. ReadBits' diff == 0 branch leaves the old byte in uRemainder, so without
            // this line a stale byte would leak into the first value read after the seek.
            uRemainder = 0;
            iRemainderBits = 8;
        }

        /// <summary>
        /// Moves to an absolute bit offset from the start of the stream, counting the high bit of
        /// each byte first. Example: 13 seeks to byte 1 and reads 5 bits, leaving 3 unread.
        /// GetBitPosition then returns (2 - 1) * 8 + 5 = 13. This makes PositionToBit the inverse
        /// of GetBitPosition.
        /// </summary>
        public void PositionToBit(int pBitPosition)
        {
            // Splits the bit offset into whole bytes to seek over and a number of leading bits to
            // skip in the next byte.
            int lCompleteBytes = pBitPosition / 8;
            int lRemainingBits = pBitPosition % 8;

            Position(lCompleteBytes);

            // Zero makes the first ReadBit fetch the byte at lCompleteBytes at once. When
            // lRemainingBits is 0, nothing is read here, and the next read of any kind starts at
            // that byte.
            iRemainderBits = 0;
            // Skips the leading bits one at a time through the normal path, so uRemainder and
            // iRemainderBits end up exactly as they would after ordinary reads.
            for (int i = 0; i < lRemainingBits; i++) ReadBit();
        }

        #endregion

        /// <summary>
        /// Little-endian 32-bit value built from four ReadCharacter calls, so it works at any bit
        /// alignment, unlike ReadUInt32. Example: characters 0x01, 0x02, 0x03, 0x04 give
        /// 0x04030201. It always consumes exactly 32 bits, whatever the value.
        /// </summary>
        public UInt32 ReadUncompressedUnsignedInteger( String pName = null )
        {
            UInt32 lBuffer = 0;

            // The first character is the least significant byte; each later one is shifted 8 bits
            // further left. The UInt32 casts keep the shift by 24 from producing a negative int.
            lBuffer |= ReadCharacter();
            lBuffer |= (UInt32)ReadCharacter() << 8;
            lBuffer |= (UInt32)ReadCharacter() << 16;
            lBuffer |= (UInt32)ReadCharacter() << 24;

            if (pName != null)
            {
                WriteString(pName + ": " + lBuffer);
            }

            return lBuffer;
        }

        /// <summary>
        /// Returns the next bits_count bits, most significant first, right-aligned in a byte.
        /// Because the result is a byte, callers pass 1 or 8. Each pass of the loop takes what it
        /// can from uRemainder and fetches a new byte whenever iRemainderBits is 0.
        /// DebuggerStepThrough stops the debugger from stepping into this hot path.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private byte ReadBits(int bits_count)
        {
            // The result is built up by ORing pieces into this byte, so it must start at zero.
            byte m_uCharacter = 0;
            while (bits_count > 0)
            {
                if (iRemainderBits == 0)
                {
                    // A fetch happens only when the previous byte is fully consumed. An
                    // EndOfStreamException from BinaryReader.ReadByte ends any read that runs past
                    // the data, possibly after part of a value has been read.
                    uRemainder = m_oBinaryReader.ReadByte();
                }

                // diff compares the bits wanted with the bits left in uRemainder (8 -
                // iRemainderBits). Zero means they are equal, negative means some bits remain
                // afterwards, and positive means the byte runs out first.
                int diff = bits_count + iRemainderBits - 8;
                if (diff == 0)
                {
                    // The request uses up the byte exactly. uRemainder already has its consumed
                    // bits cleared, so it equals the wanted bits. It is not cleared, because
                    // iRemainderBits 0 forces a fresh fetch before it is read again.
                    m_uCharacter = uRemainder;
                    iRemainderBits = 0;
                    bits_count = 0;
                }
                else if (diff < 0)
                {
                    // The byte has more bits than requested. Shifting right by -diff drops the
                    // bits that stay for later and keeps the top bits_count unread ones. Example:
                    // with 3 bits consumed and 2 wanted, diff is -3, and the two bits just below
                    // the consumed ones are returned.
                    m_uCharacter |= (byte)(uRemainder >> -diff);
                    // Clears the bits just taken. Because + binds tighter than >>, this computes
                    // 0xFF >> (8 + diff), a mask of the -diff low bits. With diff -3 the mask is
                    // 0x07, keeping the three bits still unread.
                    uRemainder &= (byte)(0xFF >> 8 + diff);
                    // The consumed count grows by the number of bits taken, and stays below 8
                    // because diff was negative.
                    iRemainderBits += bits_count;
                    bits_count = 0;
                }
                else
                {
                    // The byte runs out. Its remaining bits go to the high end of the result,
                    // shifted left by diff to leave room for the diff bits still needed from the
                    // next byte. The byte cast drops nothing, because the consumed high bits of
                    // uRemainder are already zero.
                    byte Mask = (byte)(uRemainder << diff);
                    m_uCharacter |= Mask;

                    // Worked case: with 5 bits consumed and 8 wanted, diff is 5. The 3 remaining
                    // bits land at the top of the result, and bits_count drops to 5. The next pass
                    // fetches a byte and takes its top 5 bits through the diff -3 branch, leaving
                    // iRemainderBits at 5.
                    bits_count -= (8 - iRemainderBits);
                    iRemainderBits = 0;
                }
            }
            return m_uCharacter;
        }

        /// <summary>
        /// One bit as 0 or 1. Flags, sign bits and the prefix codes of ReadDouble are all read
        /// through this, so it shares the cursor with every other read.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public byte ReadBit()
        {
            return ReadBits(1);
        }

        /// <summary>
        /// Reads one bit; 0 gives false and 1 gives true. It always consumes exactly one bit,
        /// including when it is used as a presence or compression flag.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public bool ReadBoolean(String pName = null)
        {
            UInt32 lBuffer = 0;

            lBuffer = ReadBit();

            if (pName != null)
            {
                WriteString(pName + ": " + ((lBuffer == 0) ? "false" : "true"));
            }

            if (lBuffer == 0) return false; 
            return true;
        }

        /// <summary>
        /// Eight bits from the current bit cursor. When the cursor is not on a byte boundary, the
        /// value takes its high bits from one stream byte and its low bits from the next. The
        /// multi-byte readers build on this, so they work at any alignment.
        /// </summary>
        public byte ReadCharacter(String pName = null)
        {
            byte lValue = ReadBits(8);
            if (pName != null)
            {
                WriteString(pName + ": " + lValue);
            }

            return lValue;
        }

        /// <summary>
        /// Reads the compression flag bit itself, then decodes the array. pBitCount goes to the
        /// Huffman decoder when the flag is set and is ignored otherwise.
        /// </summary>
        public byte[] ReadCharacterArray( UInt32 pBitCount, String pName = null )
        {
            // The flag bit has to come off the stream before the array's count. Evaluating
            // ReadBoolean as an argument reads it at that point, before the delegate reads
            // anything else.
            byte[] lCharArray = ReadCharacterArrayCompressedOverride( pBitCount, ReadBoolean( null ), pName );

            return lCharArray;
        }

        /// <summary>
        /// Decodes a byte array whose compression flag was read by the caller or is known in
        /// advance. The compressed form is a word count, then word count * 4 bit-reversed bytes for
        /// the Huffman decoder, then one more unsigned integer. The plain form is a byte count
        /// followed by that many characters. Both branches check the remaining data before
        /// allocating.
        /// </summary>
        public byte[] ReadCharacterArrayCompressedOverride( UInt32 pBitCount, bool pIsCompressed, String pName = null )
        {
            byte[] lCharArray = null;

            // The trace text starts as the name, or stays null when no name is given. Every later
            // append to it is guarded by the same null test.
            String lOperationString = pName;
            if (pName != null)
            {
                lOperationString += "{";
            }

            // Compressed branch. Its fields must be read in exactly this order, or the cursor is
            // misaligned for everything that follows in the file.
            if( pIsCompressed )
            {
                UInt32 lWordCount = ReadUnsignedInteger( null );
                // The check uses the ulong product, so a word count whose UInt32 product would
                // wrap still has to pass the length test against the real stream. The array is
                // allocated only after this check, so a corrupt count throws EndOfStreamException
                // instead of causing an allocation.
                EnsureAvailableBytes( (ulong)lWordCount * 4 );
                UInt32 lCharCount = lWordCount * 4;
                byte[] mBuffer = new byte[ (Int32)lCharCount ];
                for( int i = 0; i < lCharCount; i++ )
                    mBuffer[ i ] = ReverseBits(ReadCharacter());

                // The decoder gets the buffer and pBitCount. The length of the decoded array comes
                // from the count stored inside the buffer, not from lCharCount.
                lCharArray = Huffman( mBuffer, pBitCount );

                // This trailing unsigned integer is part of the stored layout and must be consumed
                // to keep the cursor aligned. Its value is used only in the trace text.
                UInt32 s = ReadUnsignedInteger( null );

                // Trace text lists the decoded length, the trailing value and every decoded byte.
                if (pName != null)
                {
                    lOperationString += lCharArray.Length + "}[ ";
                    lOperationString += "huffman " + s + " | ";

                    for (int j = 0; j < lCharArray.Length; j++)
                    {
                        lOperationString += lCharArray[j] + " ";
                    }

                }
            }
            else
            {
                // Plain branch: a count, then that many 8-bit characters with no padding, so the
                // next field may start in the middle of a byte.
                UInt32 lCharCount = ReadUnsignedInteger(null);
                if (pName != null)
                {
                    lOperationString += lCharCount + "}[";
                }
                // The count converts implicitly to ulong for the check, which runs before the
                // array is allocated. A count larger than the remaining data fails here instead of
                // allocating.
                EnsureAvailableBytes( lCharCount );
                lCharArray = new byte[ (Int32)lCharCount ];
                for( int i = 0; i < lCharCount; i++ )
                {
                    // Read through ReadCharacter, so the characters follow the bit cursor even
                    // when it is not on a byte boundary.
                    lCharArray[ i ] = ReadCharacter();

                    if (pName != null)
                    {
                        lOperationString += lCharArray[i] + " ";
                    }
                }
            }

            if (pName != null)
            {
                WriteString(lOperationString + "]");
            }

            return lCharArray;
        }

        /// <summary>
        /// Same two layouts as ReadCharacterArrayCompressedOverride, but producing 16-bit values,
        /// and the compression flag is read here rather than supplied. In the plain form each value
        /// is stored as two characters, low byte first.
        /// </summary>
        public short[] ReadShortArray(UInt32 pBitCount, String pName = null)
        {
            short[] lCharArray = null;

            String lOperationString = pName;

            if (pName != null)
            {
                lOperationString += "{";
            }

            // A set compression flag selects the Huffman layout. A clear flag selects the plain
            // count-and-values layout.
            if (ReadBoolean(null))
            {
                UInt32 lWordCount = ReadUnsignedInteger(null);
                // Length check on the ulong product of the word count, done before the (Int32)
                // cast and the allocation, as in the character version.
                EnsureAvailableBytes((ulong)lWordCount * 4);
                UInt32 lCharCount = lWordCount * 4;
                byte[] mBuffer = new byte[(Int32)lCharCount];
                // Bytes are bit-reversed exactly as in ReadCharacterArrayCompressedOverride before
                // being handed to the decoder.
                for (int i = 0; i < lCharCount; i++)
                    mBuffer[i] = ReverseBits(ReadCharacter());

                // HuffmanShort decodes the reversed buffer straight into shorts, using pBitCount
                // as its bit width.
                lCharArray = HuffmanShort(mBuffer, pBitCount);

                // Trailing unsigned integer of the compressed layout. It is read to keep the
                // cursor aligned and otherwise appears only in the trace.
                UInt32 s = ReadUnsignedInteger(null);

                if (pName != null)
                {
                    lOperationString += lCharArray.Length + "}[ ";
                    lOperationString += "huffman " + s + " | ";

                    for (int j = 0; j < lCharArray.Length; j++)
                    {
                        lOperationString += lCharArray[j] + " ";
                    }
                }
            }
            else
            {
                UInt32 lCharCount = ReadUnsignedInteger(null);
                if (pName != null)
                {
                    lOperationString += lCharCount + "}[";
                }
                // Two bytes per value. The product is formed in ulong before the check, so a count
                // whose doubled size exceeds the UInt32 range cannot wrap into a small number.
                EnsureAvailableBytes((ulong)lCharCount * 2);
                lCharArray = new short[(Int32)lCharCount];
                for (int i = 0; i < lCharCount; i++)
                {
                    // The two reads happen in statement order: byte1 is the first character in the
                    // stream.
                    byte byte1 = ReadCharacter();
                    byte byte2 = ReadCharacter();
                    // Little-endian: byte1 is the low byte. Example: 0x34 then 0x12 gives 0x1234,
                    // which is 4660.
                    int lVal = byte2 << 8 | byte1;

                    // The cast keeps the low 16 bits as a signed value, so 0xFF, 0xFF (65535 in
                    // lVal) becomes -1.
                    lCharArray[i] = (short)lVal;

                    if (pName != null)
                    {
                        lOperationString += lCharArray[i] + " ";
                    }
                }
            }

            if (pName != null)
            {
                WriteString(lOperationString + "]");
            }

            return lCharArray;
        }

        /// <summary>
        /// Four characters from the bit cursor, reinterpreted as a single-precision float. This is
        /// always 32 bits, unlike the prefix-coded ReadDouble.
        /// </summary>
        public float ReadFloatAsBytes(String pName = null)
        {
            // C# evaluates array initializer elements left to right, so the first character read
            // becomes element 0. BitConverter.ToSingle reads the array in the machine's byte
            // order; on little-endian hardware, element 0 is the lowest byte.
            float lValue = System.BitConverter.ToSingle(new byte[] { ReadCharacter(), ReadCharacter(), ReadCharacter(), ReadCharacter() }, 0);

            if (pName != null)
            {
                WriteString(pName + ": " + lValue);
            }

            return lValue;
        }

        /// <summary>
        /// Layout: a presence bit, then an unsigned length, then that many bytes decoded as UTF-8.
        /// A clear presence bit gives null, which stays distinct from the empty string returned for
        /// length 0.
        /// </summary>
        public String ReadString(String pName = null)
        {
            // The presence bit is consumed even when the string is absent, and nothing else is
            // read in that case.
            if (!ReadBoolean(null))
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + "null");
                }

                // null, not string.Empty, so callers can tell an absent string from a zero-length
                // one.
                return null;
            }

            String lValue = null;

            // Length in the flag-and-byte unsigned layout of ReadUnsignedInteger.
            UInt32 lStoredLength = ReadUnsignedInteger(null);
            // The check runs before the cast and the allocation, so a stored length beyond the
            // remaining data throws EndOfStreamException.
            EnsureAvailableBytes(lStoredLength);
            int lLength = (Int32)lStoredLength;
            byte[] lBuffer = new byte[lLength];
            // Bytes come through ReadCharacter, so the string may start in the middle of a byte.
            for (int i = 0; i < lLength; ++i)
                lBuffer[i] = ReadCharacter();
            // A separate BinaryReader, with its default UTF-8 encoding, decodes the buffer. The
            // using block disposes it together with its MemoryStream, leaving m_oBinaryReader
            // untouched.
            using (BinaryReader lUTF8StringReader = new BinaryReader(new MemoryStream(lBuffer)))
            {
                // A zero length skips ReadChars and yields string.Empty.
                if (lLength > 0)
                {
                    // ReadChars asks for lLength characters. When the bytes hold multi-byte UTF-8
                    // sequences, there are fewer characters than bytes, and ReadChars returns as
                    // many as the buffer holds. Trim then drops NUL characters at both ends, so
                    // the bytes 'A', 'B', 0 give "AB".
                    lValue = new String(lUTF8StringReader.ReadChars(lLength)).Trim(new char[] {'\0'});
                }
                else
                {
                    lValue = string.Empty;
                }
            }

            if (pName != null)
            {
                WriteString(pName + ": " + lValue);
            }

            return lValue;
        }

        /// <summary>
        /// Decodes a compact double. A prefix code of 1 to 22 bits picks a table entry, and a sign
        /// bit follows every code except the one for 0.0. Exponent entries may then be followed by
        /// mantissa bytes, each stored as a literal, copied from a higher byte, or repeated.
        /// Example: the 4-bit code 0000 plus the sign bit encodes 1.0 with its sign in five bits.
        /// </summary>
        public double ReadDouble(String pName = null)
        {
            // pi64 holds the result as a double and gives the byte-level access that the mantissa
            // steps below rely on.
            PRCIEEE754_Double pi64 = new PRCIEEE754_Double();
            pi64.d = 0.0;

            // Replaced by the first table hit in the loop below.
            PRCCodageOfFrequentDoubleOrExponent cofdoe = new PRCCodageOfFrequentDoubleOrExponent();

            // The code bits read so far, accumulated most significant bit first.
            UInt32 lReadBits = 0;

            // Grows the code one bit at a time and stops at the first length whose (code, length)
            // pair is in the table; 22 is the longest NumberOfBits in acofdoeReader. Example: 1.0
            // as an exponent entry is code 19 in 5 bits, 10011. None of its prefixes 1, 10, 100 or
            // 1001 is in the table at its own length.
            for (int i = 1; i <= 22; i++)
            {
                lReadBits <<= 1;
                lReadBits |= ReadBit();
                // The code and its length are both part of the key, because one code value appears
                // with different lengths. Code 0 as a 4-bit code is the entry for 1.0, while code
                // 0 as a 1-, 2- or 3-bit code is not a complete code.
                cofdoe = getcofdoe(lReadBits, (Int16)(i));
                // getcofdoe returns a table entry on a hit and a Type -1 entry otherwise. The loop
                // stops as soon as IsEmpty reports false.
                if (!cofdoe.IsEmpty())
                {
                    break;
                }
            }

            // Value of the matched entry: the finished double for VT_double, or a power of two for
            // VT_exponent.
            pi64.d = cofdoe.u2uod.Value;

            // The 2-bit code 1 (value 0) carries no sign bit. Every other code is followed by one.
            if ((cofdoe.NumberOfBits == 2) && (cofdoe.Bits == 1) && (cofdoe.Type == VT_double))
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + pi64.d);
                }
                return pi64.d;
            }

            // A sign bit follows every code other than the 0.0 code, and Negative applies it to
            // pi64.
            byte sign_bit = ReadBit();
            pi64.Negative(sign_bit);

            // Finished for plain doubles: the code plus the sign bit make up the whole encoding.
            if (cofdoe.Type == VT_double)
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + pi64.d);
                }
                return pi64.d;
            }

            // Exponent entries: a clear bit means the value is the table's power of two as it
            // stands, with the sign applied. Example: 10011, the sign bit and then 0 give 1.0 with
            // its sign in seven bits.
            byte bit = ReadBit();
            if (bit == (0))
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + pi64.d);
                }
                return pi64.d;
            }

            // Four bits, read most significant first, are passed to OrByte for byte index 6 before
            // the lower bytes are decoded.
            byte iByte = 0;
            for (int i = 0; i < 4; i++)
            {
                iByte <<= 1;
                iByte |= ReadBit();
            }

            pi64.OrByte(6, iByte);
            // i1 is the lowest byte index still to be filled. The semi-compacted case raises it to
            // 1, so its copy loop stops above byte 0.
            int i1 = 0;
            // Fills bytes 5 down to i1. Each byte starts with one bit: 1 means a literal 8-bit
            // character follows, and 0 means a 3-bit code says how the byte is derived from bytes
            // already set.
            for (int i = 5; i >= i1; i--)
            {
                if (ReadBit() != 0)
                {
                    // Literal byte stored with SetByte. A mantissa byte stored this way costs 9
                    // bits.
                    byte iVal = ReadCharacter();
                    pi64.SetByte(i, iVal);
                }
                else
                {
                    // The 3-bit code is read most significant bit first; for example, bits 110
                    // give 6.
                    UInt32 type = 0;
                    type |= (UInt32)ReadBit() << 2;
                    type |= (UInt32)ReadBit() << 1;
                    type |= ReadBit();

                    switch (type)
                    {
                        // Code 0: the byte above (i + 1) is repeated into this byte and every
                        // lower one. The inner loop leaves i at i1 - 1, so the outer loop ends as
                        // well. Example: at i = 3, bytes 3, 2, 1 and 0 all take the value of byte
                        // 4.
                        case 0:
                            {
                                //uncompacted
                                byte lByte = pi64.GetByteAt(i + 1);
                                for (; i >= i1; i--)
                                    pi64.SetByte(i, lByte);
                                break;
                            }
                        // Code 6: byte i + 1 is repeated down to byte 1, then a literal character
                        // is read for byte 0. Raising i1 to 1 makes the copy loop stop with i at
                        // 0. Because i1 stays 1, the outer loop ends after its next decrement.
                        case 6:
                            {
                                //semi compacted
                                byte lByte = pi64.GetByteAt(i + 1);
                                i1++;
                                for (; i >= i1; i--)
                                    pi64.SetByte(i, lByte);

                                lByte = ReadCharacter();
                                pi64.SetByte(i, lByte);
                                break;
                            }
                        // Any other code copies the byte that sits type positions above i.
                        // Example: at i = 2, code 3 copies byte 5.
                        default:
                            {
                                byte lByte = pi64.GetByteAt((int)(i + type));
                                pi64.SetByte(i, lByte);
                                break;
                            }
                    }
                }
            }
            if (pName != null)
            {
                WriteString(pName + ": " + pi64.d);
            }
            // Every exit path returns pi64.d, after whichever bits that path needed have been
            // consumed.
            return pi64.d;
        }

        /// <summary>
        /// Fixed-width sign-magnitude value scaled by pTolerance: one sign bit, then pBitNumber - 1
        /// magnitude bits, most significant first. Example: with tolerance 0.001 and width 4, the
        /// bits 1 101 give -5 * 0.001 = -0.005. Width 1 reads only the sign bit and returns 0.
        /// </summary>
        public double ReadDoubleWithVariableBitNumber(double pTolerance, UInt32 pBitNumber, String pName = null)
        {
            // The sign comes first, ahead of the magnitude bits.
            bool lSign = ReadBoolean(null);
            UInt32 lReadBits = 0;

            // Bit i is placed at position pBitNumber - 2 - i, so the first magnitude bit read is
            // the highest.
            for (UInt32 i = 0; i < pBitNumber - 1; ++i)
                lReadBits = (lReadBits) + ((UInt32)ReadBit() << (byte)(pBitNumber - 2 - i));

            // (lSign ? -1 : 1) is an int and lReadBits is a uint, so C# multiplies them as long. A
            // magnitude near 2^32 therefore does not overflow before it is scaled by the
            // tolerance.
            double lValue = ((lSign ? -1 : 1) * lReadBits) * pTolerance;

            if (pName != null)
            {
                WriteString(pName + ": " + lValue);
            }

            return lValue;
        }

        /// <summary>
        /// Signed variable-length integer: while a flag bit is 1, another 8-bit byte follows, least
        /// significant byte first, and a 0 flag ends it. The value is then sign-extended from the
        /// bytes read. Examples: a single 0 bit gives 0; 1, 0xFF, 0 gives -1; and 1, 0x80, 1, 0x00,
        /// 0 gives 128.
        /// </summary>
        public int ReadInteger(String pName = null)
        {
            int i0 = 0;

            int lInt = 0;
            uint lReadBits = 0;
            while (true)
            {
                // Continuation flag. Zero costs just this one bit.
                lReadBits = ReadBits(1);
                if (lReadBits == 0)
                    break;
                lReadBits = ReadBits(8);
                // Byte i0 lands at bit 8 * i0 and upward.
                lInt |= (int)lReadBits << (8 * i0);
                i0++;
            }
            // Sign extension: the left shift moves the top byte read into the int's top byte, and
            // the arithmetic right shift copies its high bit back down. For the single byte 0xFF
            // that is 0xFF000000 >> 24 = -1. With no byte read, the shift count is 32, which C#
            // masks to 0 for int, so the value stays 0.
            lInt <<= (4 - i0) * 8;
            lInt >>= (4 - i0) * 8;

            if (pName != null)
            {
                WriteString(pName + ": " + lInt);
            }

            return lInt;
        }

        /// <summary>
        /// Width 1 is a single unsigned bit giving 0 or 1. Wider values are a sign bit followed by
        /// a (pBitNumber - 1)-bit magnitude, so width 5 with the bits 1 0110 gives -6. Width 0 is
        /// clamped by Math.Max to a one-bit magnitude, so it reads two bits.
        /// </summary>
        public int ReadIntegerWithVariableBitNumber(UInt32 pBitNumber)
        {
            // No sign bit at width 1, so that width can hold only 0 and 1.
            if (pBitNumber == 1)
                return (ReadBoolean(null) ? 1 : 0);

            bool lSign = ReadBoolean(null);
            uint lReadBits = ReadUnsignedIntegerWithVariableBitNumber((uint)Math.Max(1, (int)pBitNumber - 1));

            // Sign-magnitude, not two's complement: a set sign with magnitude 0 still yields 0.
            return (lSign ? -(int)lReadBits : (int)lReadBits);
        }

        /// <summary>
        /// Reads the per-element bit widths as a character array, with 6 passed as pBitCount, then
        /// one value per width with ReadIntegerWithVariableBitNumber. Example: widths 3 and 1
        /// followed by the bits 1 01 and 1 give -1 and 1.
        /// </summary>
        public int[] ReadCompressedIntegerArray(String pName = null)
        {
            int[] lCharArray = null;
            String lOperationString = pName;
            if (pName != null)
            {
                lOperationString += "{";
            }

            // ReadCharacterArray reads its own compression flag, so the widths may be stored
            // either plain or Huffman-packed.
            byte[] lBitSetting = ReadCharacterArray(6);

            // Guards the loop below by throwing an exception with this message in place of a
            // NullReferenceException.
            if(lBitSetting == null)
            {
                throw new Exception("null character array returned to readcompressedintegerarray");
            }
            if (pName != null)
            {
                lOperationString += lBitSetting.Length + "}[";
            }
                
            // One result per width. An empty width array gives an empty result and reads no
            // values.
            lCharArray = new int[lBitSetting.Length];
            for (int i = 0; i < lBitSetting.Length; i++)
            {
                // Each element is read with its own width, in array order, directly after the
                // width array.
                lCharArray[i] = ReadIntegerWithVariableBitNumber(lBitSetting[i]);

                if (pName != null)
                {
                    lOperationString += lCharArray[i] + " ";
                }
            }

            if (pName != null)
            {
                WriteString(lOperationString + "]");
            }
            return lCharArray;
        }

        /// <summary>
        /// Reads the compression flag bit, then the delta-coded index array that follows it.
        /// </summary>
        public int[] ReadCompressedIndiceArray(String pName = null)
        {
            return ReadCompressedIndiceArrayCompressedOverride(ReadBoolean(null), pName);
        }

        /// <summary>
        /// Indices are delta-coded in both value and width. The first width is absolute; each later
        /// width entry is a signed 8-bit change to the running width, and each value read is added
        /// to the previous result. Example: widths 4, 0, 0xFF with raw reads 3, -1, 2 give running
        /// widths 4, 4, 3 and indices 3, 2, 4.
        /// </summary>
        public int[] ReadCompressedIndiceArrayCompressedOverride(bool pIsCompressed, String pName = null)
        {
            int[] lCharArray = null;

            string lOperationString = pName;
            if (pName != null)
            {
                lOperationString += "{";
            }

            // The width array uses the same character-array layout, with 6 as pBitCount and the
            // compression flag supplied by the caller.
            byte[] lBitSetting = ReadCharacterArrayCompressedOverride(6, pIsCompressed);

            if (pName != null)
            {
                lOperationString += lBitSetting.Length + "}[";
            }
            // The result has one index per width entry.
            lCharArray = new int[lBitSetting.Length];

            // Empty array: nothing else is read, so lBitSetting[0] below is never reached.
            if (lCharArray.Length == 0)
            {
                if (pName != null)
                {
                    WriteString(lOperationString + "]");
                }
                return lCharArray;
            }
            // The first value is absolute, read with the first width as it stands.
            lCharArray[0] = ReadIntegerWithVariableBitNumber(lBitSetting[0]);

            if (pName != null)
            {
                lOperationString += "(" + lBitSetting[0] + ")" + lCharArray[0] + " ";
            }

            // Running width, kept as a byte so each change wraps modulo 256.
            byte i2 = lBitSetting[0];
            for (int i = 1; i < lBitSetting.Length; i++)
            {
                int bitSettingElement = (int)lBitSetting[i];
                // Entries from 128 to 255 are negative changes. Shifting left 24 and then
                // arithmetically right 24 sign-extends bit 7, so 0xFE becomes -2 and 0x80 becomes
                // -128.
                if ((bitSettingElement & 0x80) > 0)
                {
                    bitSettingElement = (bitSettingElement << 24) >> 24;
                }

                // Adds the change to the running width; for example, 6 + (-2) gives 4.
                i2 = (byte)(i2 + bitSettingElement);
                // Delta decoding: the value read is the difference from the previous index, so a
                // run of equal indices costs only a few bits per element.
                lCharArray[i] = ReadIntegerWithVariableBitNumber(i2) + lCharArray[i - 1];

                if (pName != null)
                {
                    lOperationString += "(" + i2 + ")" + lCharArray[i] + " ";
                }
            }

            if (pName != null)
            {
                WriteString(lOperationString + "]");
            }
            return lCharArray;
        }

        /// <summary>
        /// Same flag-and-byte layout as ReadInteger, without sign extension. Each byte adds 9 bits,
        /// and 0 costs one bit. Example: 300 (0x012C) is stored as 1, 0x2C, 1, 0x01, 0, which is 19
        /// bits in all.
        /// </summary>
        public uint ReadUnsignedInteger(String pName = null)
        {
            uint lInt = 0;
            uint lReadBits = 0;
            int i0 = 0;

            while (true)
            {
                // Continuation flag; a 0 ends the value.
                lReadBits = ReadBits(1);

                if (lReadBits == 0)
                    break;

                // Next value byte, taken through the bit cursor so it may straddle two stream
                // bytes.
                lReadBits = ReadBits(8);

                // Byte i0 fills bit 8 * i0 and upward, least significant byte first.
                lInt |= lReadBits << (8 * i0);

                i0++;
            }

            if (pName != null)
            {
                WriteString(pName + ": " + lInt);
            }

            return lInt;
        }

        /// <summary>
        /// Fixed-width unsigned value, most significant bit first, with no sign bit. Example: width
        /// 5 with the bits 10010 gives 18.
        /// </summary>
        public uint ReadUnsignedIntegerWithVariableBitNumber(UInt32 pBitNumber, String pName = null)
        {
            UInt32 lReadBits = 0;

            // One bit per pass; a set bit adds its weight to the result.
            for (UInt16 i = 0; i < pBitNumber; ++i)
            {
                if (ReadBit() > 0)
                {
                    // f is the bit's weight exponent, pBitNumber - 1 - i, so the first bit read
                    // carries the highest weight.
                    UInt16 f = (UInt16)pBitNumber;
                    f--;
                    f -= i;
                    lReadBits += ((uint)1 << f);
                }
            }

            // Width 0 still consumes one bit, and the value stays 0.
            // ReadNumberOfBitsThenUnsignedInteger depends on this when it reads a stored width of
            // 0.
            if (pBitNumber == 0)
            {
                ReadBit();
            }

            if (pName != null)
            {
                WriteString(pName + "(" + pBitNumber + "): " + lReadBits);
            }

            return lReadBits;
        }

        /// <summary>
        /// A 5-bit width (0 to 31) followed by a value of that width. Example: 00011 then 101 gives
        /// 5. A stored width of 0 consumes one more bit and gives 0.
        /// </summary>
        public uint ReadNumberOfBitsThenUnsignedInteger(String pName = null)
        {
            uint lNumberOfBits = ReadUnsignedIntegerWithVariableBitNumber(5);
            return ReadUnsignedIntegerWithVariableBitNumber(lNumberOfBits, pName);
        }

        /// <summary>
        /// Entity type in one of two forms, picked by a flag bit. With flag 1, two bits give 0, 1
        /// or 2, while 3 is extended by two more bits to give 12 to 15; for example, 1 11 01 gives
        /// 13. With flag 0, a plain 4-bit value from 0 to 15 follows.
        /// </summary>
        public uint ReadCompressedEntityType(String pName = null)
        {
            UInt32 lEntityType = 0;

            if (ReadBoolean(null))
            {
                lEntityType = ReadUnsignedIntegerWithVariableBitNumber(2);
                if (lEntityType == 3)
                    lEntityType = (uint)(lEntityType << 2 | ReadUnsignedIntegerWithVariableBitNumber(2));

                if (pName != null)
                {
                    WriteString(pName + ": " + lEntityType);
                }

                return lEntityType;
            }

            // Long form: five bits in all, including the flag.
            return ReadUnsignedIntegerWithVariableBitNumber(4, pName);
        }

        /// <summary>
        /// Three scaled fixed-width values, X then Y then Z, all with the same tolerance and width.
        /// The read order must match the stored order, and each coordinate costs exactly pBitNumber
        /// bits.
        /// </summary>
        public BBVector3 ReadPoint3DWithVariableBitNumber(double pTolerance, UInt32 pBitNumber, String pName = null)
        {
            BBVector3 lValue = new BBVector3();

            lValue.X = ReadDoubleWithVariableBitNumber(pTolerance, pBitNumber);
            lValue.Y = ReadDoubleWithVariableBitNumber(pTolerance, pBitNumber);
            lValue.Z = ReadDoubleWithVariableBitNumber(pTolerance, pBitNumber);

            if (pName != null)
            {
                WriteString(pName + "(" + pBitNumber + "): <" + lValue.X + ", " + lValue.Y + ", " + lValue.Z + ">");
            }

            return lValue;
        }

        /// <summary>
        /// Three compact doubles in X, Y, Z order. Each may use a different code length, so the
        /// size of the point varies with its values.
        /// </summary>
        public BBVector3 ReadPoint3D(String pName = null)
        {
            BBVector3 lValue = new BBVector3();

            lValue.X = ReadDouble();
            lValue.Y = ReadDouble();
            lValue.Z = ReadDouble();

            if (pName != null)
            {
                WriteString(pName + ": <" + lValue.X + ", " + lValue.Y + ", " + lValue.Z + ">");
            }

            return lValue;
        }

        /// <summary>
        /// A set flag bit means the name is the same as the previous one read by this reader, and
        /// nothing more is read. A clear bit is followed by a string, which may itself be null. A
        /// first name whose flag is set comes back as null.
        /// </summary>
        public String ReadName()
        {
            // Flag bit: true reuses m_sCurrentName, false reads a new one.
            if (!ReadBoolean(null))
            {
                m_sCurrentName = ReadString();
            }

            // The trace line is written on both paths, whether or not the name was reused.
            WriteString("Name: " + m_sCurrentName);

            return m_sCurrentName;
        }

        /// <summary>
        /// Same reuse pattern as ReadName, applied to graphics. A set "same graphics" bit keeps
        /// m_oCurrentGraphics, and a clear one reads a new PRCGraphicsData. The starting values
        /// from the constructor are returned if the very first flag is set.
        /// </summary>
        public PRCGraphicsData ReadGraphicContext()
        {
            if (!ReadBoolean("same graphics"))
            {
                // PRCGraphicsData.Read receives this reader, so it continues from the current bit
                // cursor.
                m_oCurrentGraphics = PRCGraphicsData.Read(this);
            }

            // CurrentFileStructure must be assigned before this call, since it is dereferenced
            // unconditionally. For the two listed AuthoringVersion values, one more bit is read
            // after the graphics and discarded; other versions read nothing extra.
            if (CurrentFileStructure.FileStructureHeader.AuthoringVersion == 15216 ||
                CurrentFileStructure.FileStructureHeader.AuthoringVersion == 15083)
            {
                ReadBoolean("mystery bit");
            }

            return m_oCurrentGraphics;
        }

        /// <summary>
        /// Reverses the bit order of a byte with multiplications and masks rather than a loop.
        /// Example: 0x01 gives 0x80, and 0xB4 (10110100) gives 0x2D (00101101). The LU suffixes
        /// make the arithmetic 64-bit; the final product exceeds the 32-bit range before the shift
        /// by 16 brings the result down.
        /// </summary>
        public static byte ReverseBits(byte b)
        {
            return (byte)((((b * 0x0802LU & 0x22110LU) | (b * 0x8020LU & 0x88440LU)) * 0x10101LU >> 16));
        }

        /// <summary>
        /// Splits each word into four bytes, most significant first, and decodes them. Unlike the
        /// array readers above, it does not bit-reverse the bytes. Example: 0x11223344 becomes 11
        /// 22 33 44.
        /// </summary>
        public byte[] Huffman(UInt32[] pUintArray, UInt32 pNumberOfBits)
        {
            byte[] lBufArray = new byte[pUintArray.Length * 4];

            for (int i = 0; i < pUintArray.Length; i++)
            {
                // Big-endian split: the top byte of each word goes to the lowest index of its
                // group of four.
                lBufArray[4 * i] = (byte)((pUintArray[i] >> 24) & 0xFF);
                lBufArray[4 * i + 1] = (byte)((pUintArray[i] >> 16) & 0xFF);
                lBufArray[4 * i + 2] = (byte)((pUintArray[i] >> 8) & 0xFF);
                lBufArray[4 * i + 3] = (byte)(pUintArray[i] & 0xFF);
            }

            return Huffman(lBufArray, pNumberOfBits);
        }

        /// <summary>
        /// Decodes a buffer holding a Huffman tree, a 32-bit value count and the encoded values,
        /// taken from HuffmanReader in that order. pNumberOfBits goes to the HuffmanReader
        /// constructor.
        /// </summary>
        public byte[] Huffman(byte[] pBuffer, UInt32 pNumberOfBits)
        {
            byte[] lBufArray = null;

            HuffmanReader lHuffmanReader = new HuffmanReader(pBuffer, pNumberOfBits);
            // The tree must be read first, because the count and the values follow it in the
            // buffer.
            lHuffmanReader.ReadTree();
            lHuffmanReader.PrintTree(this);

            // The count comes after the tree and decides how many values are decoded, so the
            // output length does not depend on the size of the input buffer.
            UInt32 lValuesToRead = lHuffmanReader.ReadBits(32);

            lBufArray = lHuffmanReader.ReadEncodedValueArray(lValuesToRead);
            // Releases the HuffmanReader once the values are read.
            lHuffmanReader.Close();

            return lBufArray;
        }

        /// <summary>
        /// Same sequence as Huffman(byte[]), but it produces 16-bit values and has no PrintTree
        /// step.
        /// </summary>
        public short[] HuffmanShort(byte[] pBuffer, uint pNumberOfBits)
        {
            short[] lBufArray = null;

            HuffmanReader lHuffmanReader = new HuffmanReader(pBuffer, pNumberOfBits);
            lHuffmanReader.ReadTree();

            // Value count read after the tree, as in Huffman(byte[]).
            uint lValuesToRead = lHuffmanReader.ReadBits(32);

            lBufArray = lHuffmanReader.ReadEncodedShortArray(lValuesToRead);
            lHuffmanReader.Close();
            return lBufArray;
        }

        /// <summary>
        /// Disposes the BinaryReader, which also closes the stream it wraps, including the
        /// FileStream opened by the file-name constructor. No read works after this call.
        /// </summary>
        public void Close()
        {
            if (m_oBinaryReader != null)
            {
                m_oBinaryReader.Dispose();
            }
        }

        /// <summary>
        /// Writes a labelled vector as one trace line, using the vector's ToString.
        /// </summary>
        public void Print(string pName, BBVector3 pValue)
        {
            WriteString(pName + "; " + pValue.ToString());
        }

        /// <summary>
        /// Finds the table entry with exactly this code and length. If there is none, it returns an
        /// entry with Type -1, which ReadDouble detects with IsEmpty. Only the Bits and
        /// NumberOfBits of the probe carry the lookup key.
        /// </summary>
        protected PRCCodageOfFrequentDoubleOrExponent getcofdoe(UInt32 Bits, Int16 NumberOfBits)
        {
            PRCCodageOfFrequentDoubleOrExponent lTemp = new PRCCodageOfFrequentDoubleOrExponent(0, (short)NumberOfBits, Bits, new PRCDouble());

            // BinarySearch may land on any of several entries that share Bits, hence the two
            // corrections below. A negative result means the comparer found no equal entry.
            int lLocation = Array.BinarySearch<PRCCodageOfFrequentDoubleOrExponent>(acofdoeReader, lTemp, new PRCcofdeComparer());

            // A found index is also checked against the array bounds before it is used.
            if (lLocation >= 0 && lLocation < acofdoeReader.Length)
            {
                // go first element in cofdoe stable with same numBits and bits
                while (lLocation > 0 && acofdoeReader[lLocation].Bits == acofdoeReader[lLocation - 1].Bits)
                {
                    lLocation--;
                }

                //Correct location of binary Search if number of bits in found variable is not the same in found variable
                while ((acofdoeReader[lLocation].NumberOfBits != NumberOfBits)
                    && (acofdoeReader[lLocation].Bits == Bits))
                {
                    lLocation++;
                }

                // Final check, because the loop also stops when it leaves the run. Example: code 0
                // with length 1 walks from the 4-bit entry for 1.0 onto the entry for code 1 and
                // fails here.
                if ((acofdoeReader[lLocation].NumberOfBits == NumberOfBits)
                    && (acofdoeReader[lLocation].Bits == Bits))
                {
                    return acofdoeReader[lLocation];
                }
            }

            // Not-found marker: a fresh entry with Type -1.
            return new PRCCodageOfFrequentDoubleOrExponent() { Type = -1 };
        }

        public void Indent(string pStructName)
        {
        }

        public void Dedent(string pStructName)
        {
        }

        public void WriteString(string message)
        {
        }

        /// <summary>
        /// Absolute offset of the next bit to read. When iRemainderBits is 0, the cursor is at the
        /// start of the byte at Position. Otherwise Position is already past the buffered byte, so
        /// one byte is subtracted and the consumed bits are added. Example: Position 3 with 2 bits
        /// consumed gives 2 * 8 + 2 = 18, and PositionToBit(18) restores that state.
        /// </summary>
        public UInt32 GetBitPosition()
        {
            return iRemainderBits == 0
                ? (UInt32)(m_oBinaryReader.BaseStream.Position * 8)
                : (UInt32)((m_oBinaryReader.BaseStream.Position - 1) * 8 + iRemainderBits);
        }

        internal uint GetIndentation() { return 0; }

        /// <summary>
        /// Throws EndOfStreamException unless at least pByteCount whole bytes remain at the bit
        /// cursor. The remaining data is the unread stream bytes plus the unread bits of the
        /// buffered byte, rounded down to whole bytes. Example: Length 10, Position 7 and 3 bits
        /// consumed give 24 + 5 = 29 bits, so 3 bytes pass and 4 throw.
        /// </summary>
        private void EnsureAvailableBytes(ulong pByteCount)
        {
            Stream lStream = m_oBinaryReader.BaseStream;
            // After Position, iRemainderBits is 8, so the buffered byte adds 8 - 8 = 0 bits. A
            // fetched byte whose bits are only partly consumed adds its unread low bits.
            long lAvailableBits = (lStream.Length - lStream.Position) * 8
                + (iRemainderBits == 0 ? 0 : 8 - iRemainderBits);
            // lAvailableBits is negative only when Position lies beyond Length, and that case
            // throws too. The division rounds down, so a partial byte never counts as available.
            if (lAvailableBits < 0 || pByteCount > (ulong)(lAvailableBits / 8))
            {
                throw new EndOfStreamException();
            }
        }

        internal void ResetIndentation( UInt32 pIndentCount = 0 )
        {
        }
        #endregion
    }
}
