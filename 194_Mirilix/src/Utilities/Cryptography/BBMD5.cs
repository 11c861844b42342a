/*
 * Computes the 16-byte MD5 digest of a byte array or of a range within one. The input is copied
 * into a new buffer padded to a multiple of 64 bytes that ends with the input's bit length, so the
 * caller's array is only read. Each 64-byte block runs through 64 steps driven by the ShiftAmounts
 * and Constants tables and is added into four running state words, which are returned low byte
 * first.
 */
using System;

namespace Mirilix.Utilities.Cryptography
{
    public class BBMD5
    {
        /// <summary>
        /// Left-rotation amount for each of the 64 steps; each group of 16 steps repeats its own
        /// four values.
        /// </summary>
        private static readonly int[] ShiftAmounts = new int[]
        {
            7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22,

            5, 9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20,

            4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23,

            6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21
        };

        private static readonly uint[] Constants = new uint[]
        {
            0xd76aa478, 0xe8c7b756, 0x242070db, 0xc1bdceee,
            0xf57c0faf, 0x4787c62a, 0xa8304613, 0xfd469501,
            0x698098d8, 0x8b44f7af, 0xffff5bb1, 0x895cd7be,
            0x6b901122, 0xfd987193, 0xa679438e, 0x49b40821,
            0xf61e2562, 0xc040b340, 0x265e5a51, 0xe9b6c7aa,
            0xd62f105d, 0x02441453, 0xd8a1e681, 0xe7d3fbc8,
            0x21e1cde6, 0xc33707d6, 0xf4d50d87, 0x455a14ed,
            0xa9e3e905, 0xfcefa3f8, 0x676f02d9, 0x8d2a4c8a,
            0xfffa3942, 0x8771f681, 0x6d9d6122, 0xfde5380c,
            0xa4beea44, 0x4bdecfa9, 0xf6bb4b60, 0xbebfbc70,
            0x289b7ec6, 0xeaa127fa, 0xd4ef3085, 0x04881d05,
            0xd9d4d039, 0xe6db99e5, 0x1fa27cf8, 0xc4ac5665,
            0xf4292244, 0x432aff97, 0xab9423a7, 0xfc93a039,
            0x655b59c3, 0x8f0ccc92, 0xffeff47d, 0x85845dd1,
            0x6fa87e4f, 0xfe2ce6e0, 0xa3014314, 0x4e0811a1,
            0xf7537e82, 0xbd3af235, 0x2ad7d2bb, 0xeb86d391
        };

        /// <summary>
        /// Copies the range into its own array and hashes that; Buffer.BlockCopy throws if offset
        /// and length reach outside buffer.
        /// </summary>
        public static byte[] ComputeHash(byte[] buffer, int offset, int length)
        {
            byte[] tmpBuff = new byte[length];

            Buffer.BlockCopy(buffer, offset, tmpBuff, 0, length);
            return ComputeHash(tmpBuff);
        }

        /// <summary>
        /// Marked unsafe because the padded copy is pinned and read as 32-bit words through a
        /// pointer.
        /// </summary>
        public static unsafe byte[] ComputeHash(byte[] buffer)
        {
            //## Pre-processing.
            //## -> Make sure incoming buffer is on a 64byte boundary.
            long len = buffer.Length;

            int r = (int)(len % 64);
            // l pads the length to 56 modulo 64, leaving room for 8 length bytes, and is always at
            // least 1, so the 128 marker fits. Example: length 10 gives l 46 and 64 bytes; length
            // 56 gives l 64 and 128 bytes; length 0 gives l 56.
            int l = r < 56 ? 56 - r : 120 - r;
            byte[] tmpBuff = new byte[len + l + 8];
            Buffer.BlockCopy(buffer, 0, tmpBuff, 0, (int)len);

            if (l > 0)
            {
                //## Append '1' to the end of the array.
                //## This is for MD5 to work properly.
                tmpBuff[len] = 128;

                //## Pad out the rest with trailing 0's.
                for (int i = 1; i < l; i++)
                {
                    tmpBuff[len + i] = 0;
                }
            }

            // Bit length, written low byte first into the last 8 bytes: len += l moves to the
            // first of them and each ++len steps one on, so length 10 fills indexes 56 to 63.
            long digits = len * 8;

            //## This probably isn't the most efficient way,
            //## but assum the appended bytes are in little-endian order.
            tmpBuff[len += l] = (byte)digits;
            tmpBuff[++len] = (byte)(digits >>= 8);
            tmpBuff[++len] = (byte)(digits >>= 8);
            tmpBuff[++len] = (byte)(digits >>= 8);
            tmpBuff[++len] = (byte)(digits >>= 8);
            tmpBuff[++len] = (byte)(digits >>= 8);
            tmpBuff[++len] = (byte)(digits >>= 8);
            tmpBuff[++len] = (byte)(digits >>= 8);

            //## Setup the hash state.
            uint a0 = 0x67452301; //## A
            uint b0 = 0xefcdab89; //## B
            uint c0 = 0x98badcfe; //## C
            uint d0 = 0x10325476; //## D

            fixed (byte* ptrBuffer = tmpBuff)
            {
                //## Perform calculation on all 512 bit segments.
                int numSegments = tmpBuff.Length >> 2;
                uint[] words = new uint[16];

                // numSegments counts 32-bit words, not blocks, and segment advances 16 words per
                // pass, so each pass loads one 64-byte block; a 128-byte buffer has 32 words and
                // runs passes at 0 and 16.
                for (int segment = 0; segment < numSegments; segment += 16)
                {
                    for (int j = 0; j < 16; j++)
                    {
                        words[j] = ((uint*)ptrBuffer)[segment + j];
                    }

                    uint a = a0;
                    uint b = b0;
                    uint c = c0;
                    uint d = d0;

                    for (int i = 0; i < 64; i++)
                    {
                        uint F;
                        int  G;

                        // Each quarter of the 64 steps has its own mixing function F and its own
                        // order G for picking words. Example: step 17 gives 86 & 15 = 6, step 33
                        // gives 104 & 15 = 8, step 50 gives 350 & 15 = 14.
                        if (i < 16)
                        {
                            F = ((b & c) | ((~b) & d));
                            G = i;
                        }
                        else if (i < 32)
                        {
                            F = ((d & b) | ((~d) & c));
                            G = ((i * 5) + 1) & 0xf;
                        }
                        else if (i < 48)
                        {
                            F = (b ^ c ^ d);
                            G = ((i * 3) + 5) & 0xf;
                        }
                        else
                        {
                            F = (c ^ (b | (~d)));
                            G = (i * 7) & 0xf;
                        }

                        // The words rotate one place per step: old d becomes a, c moves to d, b to
                        // c, and b takes the new value.
                        uint tmp = d;

                        d = c;
                        c = b;

                        // uint sums wrap modulo 2^32 in the default unchecked context; a checked
                        // build would throw here.
                        uint addVal =  F + a + Constants[i] + words[G];

                        // Shift amounts run from 4 to 23, so neither shift count is 0 or 32.
                        b = b + ((addVal << ShiftAmounts[i]) | (addVal >> (32 - ShiftAmounts[i])));

                        a = tmp;
                    }

                    a0 += a;
                    b0 += b;
                    c0 += c;
                    d0 += d;
                }
            }

            // Relies on array initializer elements being evaluated left to right, since each >>=
            // shifts the variable for the next byte.
            return new byte[] { (byte)a0, (byte)(a0 >>= 8), (byte)(a0 >>= 8), (byte)(a0 >> 8),
                                (byte)b0, (byte)(b0 >>= 8), (byte)(b0 >>= 8), (byte)(b0 >> 8),
                                (byte)c0, (byte)(c0 >>= 8), (byte)(c0 >>= 8), (byte)(c0 >> 8),
                                (byte)d0, (byte)(d0 >>= 8), (byte)(d0 >>= 8), (byte)(d0 >> 8) };
        }
    }
}
