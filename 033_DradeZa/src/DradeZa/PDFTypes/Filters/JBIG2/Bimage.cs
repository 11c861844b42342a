/*
 * Holds a 1-bit-per-pixel image as rows of whole bytes with the leftmost pixel in the most
 * significant bit. The row stride is ColumnBytes, Width / 8 rounded up, with rows stored back to
 * back. Pixel methods address single bits, while Clear, XOR, Clone and GetImage work on the whole
 * byte buffer, and DrawBimage combines another Bimage into this one by an operator. The mCleared
 * flag marks the buffer as all zero; pixel writes and XOR reset it. While it holds, DrawBimage can
 * turn a full-width overlay at the origin into a block copy.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;

namespace DradeZa.PDFTypes.Filters.JBIG2
{
    internal partial class Bimage : ICloneable
    {
        static Bimage()
        {
            // bittab[i] is the byte with only bit i set (1 << i), and revbittab[i] is its
            // complement, with every bit but i set.
            bittab = new byte[] { 1, 2, 4, 8, 16, 32, 64, 128 };
            revbittab = new byte[] { 254, 253, 251, 247, 239, 223, 191, 127 };
        }
        internal enum CombinationOperatorEnu
        {
           OR = 0,
           AND = 1,
           XOR = 2,
           XNOR = 3,
           REPLACE = 4
        };
        internal static Byte[] bittab;
        internal static Byte[] revbittab;
        
        private Int32 mWidth, mHeight;
        private Int32 mColumnByteLength;
        private Byte[] mBuffer;
        private Boolean mCleared;

        public Bimage(Int32 pWidth, Int32 pHeight)
	    {
            Int32 mLength = RequiredBufferLength(pWidth, pHeight);
            mWidth = pWidth;
            mHeight = pHeight;
            // Example: width 13 gives 13 / 8 = 1, plus 1 for the 5 leftover pixels, so 2 bytes per
            // row; a 13 x 4 image needs 8 bytes.
            mColumnByteLength = pWidth / 8  +  (((pWidth % 8)== 0) ? 0 : 1);
            mBuffer = new Byte[mLength];
            mCleared = true;
	    }

        /// <summary>
        /// The caller's array becomes the pixel buffer itself, not a copy, and may be longer than
        /// needed; later pixel writes land in it.
        /// </summary>
        public Bimage(Int32 pWidth, Int32 pHeight, Byte[] pOptimizedBuffer)
        {
            Int32 mLength = RequiredBufferLength(pWidth, pHeight);
            if ((pOptimizedBuffer == null) || (pOptimizedBuffer.Length < mLength))
                throw new ArgumentException("Buffer is smaller than the image size", "pOptimizedBuffer");
            mWidth = pWidth;
            mHeight = pHeight;
            mColumnByteLength = pWidth / 8 + (((pWidth % 8) == 0) ? 0 : 1);
            mBuffer = pOptimizedBuffer;
            mCleared = true;
        }

        /// <summary>
        /// mCleared starts false because the buffer is filled from the stream.
        /// </summary>
        public Bimage(Int32 pWidth, Int32 pHeight, Stream pStream)
        {
            Int32 mLength = RequiredBufferLength(pWidth, pHeight);
            mWidth = pWidth;
            mHeight = pHeight;
            mColumnByteLength = pWidth / 8 + (((pWidth % 8) == 0) ? 0 : 1);
            mBuffer = new Byte[mLength];
            mCleared = false;
            StreamToByteBuffer(pStream);
        }

        /// <summary>
        /// Negative sizes throw, and the checked product throws OverflowException instead of
        /// wrapping when bytes per row times height exceed Int32.
        /// </summary>
        private static Int32 RequiredBufferLength(Int32 pWidth, Int32 pHeight)
        {
            if (pWidth < 0)
                throw new ArgumentOutOfRangeException("pWidth");
            if (pHeight < 0)
                throw new ArgumentOutOfRangeException("pHeight");
            Int32 mColumns = pWidth / 8 + (((pWidth % 8) == 0) ? 0 : 1);
            return checked(mColumns * pHeight);
        }
        
        /// <summary>
        /// Backs Clone. The buffer is duplicated, but mCleared keeps its default of false, so the
        /// copy takes the block-copy path in DrawBimage only after Cleared is set or Clear(0) runs.
        /// </summary>
        private Bimage(Bimage pBaseObj)
        {
            mWidth = pBaseObj.mWidth;
            mHeight = pBaseObj.mHeight;
            mColumnByteLength = pBaseObj.mColumnByteLength;
            mBuffer = (Byte[])(pBaseObj.mBuffer.Clone());
        }
        
        /// <summary>
        /// Reads one byte per buffer byte, in row order. If the stream ends early, ReadByte's -1 is
        /// cast to 0xFF for each missing byte.
        /// </summary>
        private void StreamToByteBuffer(Stream pStream)
        {
            for (Int32 i = 0; i < mBuffer.Length; i++)
            {
                mBuffer[i] = (Byte)(pStream.ReadByte());
            }
        }

        

        public Int32 Width
        {
            get { return mWidth; }
        }

        public Int32 Height
        {
            get { return mHeight; }
        }

        public Int32 ColumnBytes
        {
            get { return mColumnByteLength; }
        }

        public Boolean Cleared
        {
            get { return mCleared; }
            internal set { mCleared = value; }
        }

        internal Byte[] DataBuffer
        {
            get { return mBuffer; }
        }

        /// <summary>
        /// Returns the Data buffer, but doesn't reference it any longer.
        /// This method is used to optimize the buffer returned in a normal
        /// image where the pdf is NOT encoded or dithered, and allows the 
        /// Bimage class to dispose of itself, and free memory for subsequent
        /// allocations.
        /// </summary>
        internal Byte[] ReleaseBuffer()
        {
            Byte[] mRet = mBuffer;
            // After this, any method touching mBuffer on this instance throws, since the field is
            // null.
            mBuffer = null;
            return (mRet);
        }

        #region --- Pixel Commands ---

        /// <summary>
        /// Colour 0 zeroes the buffer and sets mCleared. Any other value sets every bit, including
        /// the padding bits at row ends.
        /// </summary>
        public void Clear(Int32 pColor)
        {
            if (pColor == 0)
            {
                mCleared = true;
                Array.Clear(mBuffer, 0, mBuffer.Length);
            }
            else
            {
                mCleared = false;
                for (Int32 i = 0; i < mBuffer.Length; i++)
                {
                    mBuffer[i] = 0xFF;
                }
            }
        }

        /// <summary>
        /// Duplicates row pY - 1 into row pY. For pY 0 nothing is copied, yet mCleared still
        /// becomes false.
        /// </summary>
        public void CopyRowAbove(Int32 pY)
        {
            mCleared = false;
            if (pY > 0)
            {
                Int32 mOffset = mColumnByteLength * (pY - 1);
                Int32 mNewOffset = mColumnByteLength * pY;
                for (Int32 i = 0; i < mColumnByteLength; i++)
                    mBuffer[mNewOffset + i] = mBuffer[mOffset + i];
            }
        }

        /// <summary>
        /// Bits run from the most significant down: x = 10 is byte 1, shift 7 - 2 = 5, mask 0x20.
        /// There is no bounds check, so callers must stay inside the image or use GetPixelSafe.
        /// </summary>
        public Int32 GetPixel(Int32 pX, Int32 pY)
        {
            Int32 mByte = pX / 8;
            Int32 mRShift = 7 - (pX % 8);
            Byte mCompByte = (Byte)(mBuffer[pY * mColumnByteLength + mByte]);
            return ((mCompByte >> mRShift) & 1);
        }

        /// <summary>
        /// Pixels outside the image read as 0.
        /// </summary>
        public Int32 GetPixelSafe(Int32 pX, Int32 pY)
        {
            if ((pX >= 0) && (pX < mWidth) && (pY >= 0) && (pY < mHeight))
                return (GetPixel(pX, pY));
            return (0);
        }

        /// <summary>
        /// The source rectangle from (pX, pY) of size pWidth x pHeight is read with unchecked
        /// GetPixel, so it must lie inside this image.
        /// </summary>
        public Bimage SubImage(Int32 pX, Int32 pY, Int32 pWidth, Int32 pHeight)
        {
            Bimage mNewImage = new Bimage(pWidth, pHeight);
            for (Int32 i = 0; i < pHeight; i++)
            {
                for (Int32 j = 0; j < pWidth; j++)
                {
                    mNewImage.SetPixel(j, i, GetPixel(j + pX, i + pY));
                }
            }
            return (mNewImage);
        }

        /// <summary>
        /// Any nonzero pC sets the bit, and zero clears it with the inverted mask.
        /// </summary>
        public void SetPixel(Int32 pX, Int32 pY, Int32 pC)
        {
            mCleared = false;
            Int32 mByte = pX / 8;
            Int32 mShift = 7 - (pX % 8);
            Int32 mByteOffset = (pY * mColumnByteLength) + mByte;
            Byte mCompByte = (Byte)(mBuffer[mByteOffset]);
            Byte mShifted = ((Byte)(1 << mShift));
            if (pC == 0)
                mCompByte &= (Byte)(~mShifted);
            else
                mCompByte |= mShifted;
            mBuffer[mByteOffset] = mCompByte;
        }

        #endregion

        #region --- Bimage Commands ---
        
        /// <summary>
        /// Pins mBuffer so its address stays fixed while OverlayBitmap combines pImage at (pX, pY)
        /// using pCombEnu.
        /// </summary>
        public unsafe void DrawBimage(Bimage pImage, Int32 pX, Int32 pY, CombinationOperatorEnu pCombEnu)
        {
            fixed (Byte* mSelfBuff = mBuffer)
            {
                OverlayBitmap(mSelfBuff, pImage, pX, pY, pCombEnu);
            }
        }

        /// <summary>
        /// Shortcut for a cleared target. At the origin with equal width both images share one
        /// stride, so source bytes line up with the target's first rows. On all-zero bits OR, XOR
        /// and REPLACE each leave exactly the source bits, so a block copy gives the same result.
        /// AND gives zero and XNOR the inverted source, so they, like every other case, fall
        /// through to the full combine.
        /// </summary>
        public void DrawBimage(Bimage pImage, Int32 pX, Int32 pY, CombinationOperatorEnu pCombEnu, Boolean pAllowReplace)
        {
            if (pAllowReplace && mCleared)
                if (((pX == 0) && (pY == 0)) && ((pImage.Width == mWidth) && (pImage.Height <= mHeight)))
                    switch (pCombEnu)
                    {
                        case CombinationOperatorEnu.OR:
                        case CombinationOperatorEnu.XOR:
                        case CombinationOperatorEnu.REPLACE:
                            Buffer.BlockCopy(pImage.mBuffer, 0, mBuffer, 0, pImage.mBuffer.Length);
                            mCleared = false;
                            return;
                    }
            DrawBimage(pImage, pX, pY, pCombEnu);
        }

        #endregion

        #region --- Image Access ---

        /// <summary>
        /// Copies row by row because the Bitmap's Stride is padded to a multiple of four bytes,
        /// while this buffer's rows are only ColumnBytes long. Padding bits within each row's last
        /// byte are copied as they are.
        /// </summary>
        public unsafe Image GetImage()
        {
            Bitmap bmp = new Bitmap(mWidth, mHeight, PixelFormat.Format1bppIndexed);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);

            try
            {
                Byte* dstData = (Byte*)data.Scan0;

                for (Int32 y = 0; y < mHeight; y++)
                    for (Int32 x = 0; x < mColumnByteLength; x++)
                        dstData[y * data.Stride + x] = mBuffer[y * mColumnByteLength + x];
            }
            finally
            {
                if (bmp != null)
                    bmp.UnlockBits(data);
            }

            return (bmp);
        }

        /// <summary>
        /// 'O' marks a set pixel and a space a clear one, with CRLF between rows and none after the
        /// last.
        /// </summary>
        public String GetImageAscii()
        {
            System.Text.StringBuilder mTxt = new System.Text.StringBuilder();
            for (Int32 i = 0; i < mHeight; i++)
            {
                for (Int32 j = 0; j < mWidth; j++)
                {
                    if ((GetPixel(j, i)) == 1)
                        mTxt.Append("O");
                    else
                        mTxt.Append(" ");
                }
                if (i != (mHeight - 1))
                    mTxt.Append("\r\n");
            }

            return (mTxt.ToString());
        }

        #endregion

        /// <summary>
        /// Both images must have equal width and height, since the buffers are XORed byte for byte,
        /// padding included. mCleared is set false before the size check, so it is false even when
        /// the call throws.
        /// </summary>
        public void XOR(Bimage pImage)
        {
            mCleared = false;
            if ((mWidth != pImage.Width) || (mHeight != pImage.Height))
                throw new InvalidProgramException(Mirilix.Properties.Resources.ErrMsgBitmapeXORSizesDoNotMatch);
            Int32 i;
            for (i = 0; i < mBuffer.Length; i++)
            {
                mBuffer[i] = (Byte)(mBuffer[i] ^ (pImage.mBuffer[i]));
            }
        }

        #region --- ICloneable Members ---

        public Object Clone()
        {
            return (new Bimage(this));
        }

        #endregion
    }
}
