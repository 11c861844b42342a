/*
 * Converts four-component colour samples into 24-bit blue-green-red pixels, 8-bit palettes and
 * single Color or ARGB values. It has two modes: an inversion formula, or interpolation in a
 * 9×9×9×9 RGB grid that the static constructor loads once from an embedded resource, with results
 * cached in a dictionary shared by all instances. GetImage and GetImageIndexed read image rows
 * from a stream and write them, stripe by stripe, into an ADrawImage. The ParseColor methods
 * convert one colour each. Every entry point reloads the static NONCALIBRATE_CMYK from the
 * preference before converting, and CalibratePixel reads that flag to choose the mode.
 */
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System;

namespace DradeZa.PDFGraphics.ColorSpace {
  internal class DeviceCMYK : AColorSpace {
    /// <summary>
    /// Cache shared across all instances. The key packs the four input bytes as pC&lt;&lt;24 |
    /// pY&lt;&lt;16 | pM&lt;&lt;8 | pK. The value is red&lt;&lt;16 | green&lt;&lt;8 | blue. The
    /// interpolation step empties it once it grows past 65535 entries.
    /// </summary>
    private static Dictionary<int, int> s_ccmap;
    /// <summary>
    /// Nine grid points per component, 9^4 = 6561 entries, addressed as k + 9*m + 81*y + 729*c with
    /// each index in 0..8.
    /// </summary>
    private static ColorStruct[] s_rgbTable;
    /// <summary>
    /// Every conversion entry point below sets this to true, and nothing here sets it back to
    /// false.
    /// </summary>
    public static bool USES_CMYK = false;
    /// <summary>
    /// When true, CalibratePixel uses the inversion formula instead of the grid. Entry points set
    /// it to the negation of PreferenceKeg.CMYKColorCalibration before converting.
    /// </summary>
    public static bool NONCALIBRATE_CMYK = false;
    /// <summary>
    /// One 0..1 range pair for each of the four components, given to the base class as the default
    /// decode array.
    /// </summary>
    public static float[] DEFAULT_DECODEARRAY = { 0.0f, 1.0f, 0.0f, 1.0f, 0.0f, 1.0f, 0.0f, 1.0f };

    /// <summary>
    /// One grid entry, filled from three consecutive resource bytes in red, green, blue order.
    /// </summary>
    struct ColorStruct {
      public byte Red;
      public byte Green;
      public byte Blue;

      public ColorStruct(byte pRed, byte pGreen, byte pBlue) {
        Red = pRed;
        Green = pGreen;
        Blue = pBlue;
      }
    }

    /// <summary>
    /// Runs once, before the type is first used, and reads three resource bytes per entry. A
    /// resource shorter than 6561*3 = 19683 bytes leaves the remaining entries zero. A longer one
    /// runs past the array and throws during type initialization.
    /// </summary>
    static DeviceCMYK() {
      s_ccmap = new Dictionary<int, int>(65535);
      s_rgbTable = new ColorStruct[6561];
      Stream rgbStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
        "DradeZa.PDFGraphics.ColorSpace.CMYKTable.bin");
      byte[] rgbData = Util.PDFUtil.StreamToBuffer(rgbStream);
      int j = 0;
      for (int i = 0; i < rgbData.Length; i += 3) {
        s_rgbTable[j++] = new ColorStruct(rgbData[i], rgbData[i + 1], rgbData[i + 2]);
      }
    }

    /// <summary>
    /// Fixes the depth at 8 bits per component, uses the default decode ranges and marks the space
    /// simple.
    /// </summary>
    public DeviceCMYK()
      : base(null, DEFAULT_DECODEARRAY) {
      m_iComponentCount = 4;
      SetFillMode(8, m_iComponentCount);
      m_bSimple = true;
    }
    /// <summary>
    /// Takes the decode array from the document and leaves fill mode and simplicity to be set in
    /// GetImage.
    /// </summary>
    public DeviceCMYK(PDFTypes.PDFArray pDecodeArray)
      : base(pDecodeArray, DEFAULT_DECODEARRAY) {
      m_iComponentCount = 4;
    }

    public override string Name {
      get { return "DeviceCMYK"; }
    }

    /// <summary>
    /// Reads rows of packed samples from pStream and writes them into a Format24bppRgb image,
    /// unlocking each stripe before the next one is built.
    /// </summary>
    public override unsafe PDFGraphics.DrawImage.ADrawImage GetImage(Page pPage, System.IO.Stream pStream, PDFContent pPDFContent, int pWidth, int pHeight, int pBitsPerComponent, bool pAllowStripping, bool pInterpolate) {
      USES_CMYK = true;
      // The simple path treats each component as one whole byte per sample. The other path unpacks
      // samples bit by bit.
      bool simple = IsSimple(pBitsPerComponent);
      if (simple == false) {
        SetFillMode(pBitsPerComponent, 4);
      } else {
        InitializeSimple(4);
      }
      // Row size is ceil(width * bpc * 4 / 8), computed in 64 bits. The checked cast throws
      // OverflowException past int range. For example, width 10 at 8 bits gives 40, and width 3 at
      // 1 bit gives (12+7)/8 = 2.
      int lineBytes = checked((int)(((long)pWidth * pBitsPerComponent * m_iComponentCount + 7) / 8));
      byte[] data = new byte[lineBytes];
      PDFGraphics.DrawImage.ADrawImage result = PDFGraphics.DrawImage.ADrawImage.Build(pPage, pPDFContent, pWidth, pHeight, pAllowStripping, PixelFormat.Format24bppRgb, pInterpolate);
      int stripeCount = result.StripeCount;
      int pos = 0;
      // Read once per image, so every pixel of the image uses the same mode.
      NONCALIBRATE_CMYK = !PreferenceKeg.CMYKColorCalibration;
      int k = 0;
      int m = 0;
      int y = 0;
      int c = 0;
      for (int stripeNum = 0; stripeNum < stripeCount; stripeNum++) {
        // The finally block unlocks each stripe's bitmap even when reading the stream throws part
        // way.
        try {
          int stripeHeight;
          fixed (byte* pBmpLockedBits = result.BuildNextBitmapLockBits(PixelFormat.Format24bppRgb, out stripeHeight))
          fixed (byte* lineFixed = data) {
            if (simple) {
              for (int row = 0; row < stripeHeight; row++) {
                byte* dest = result.GetScanLinePtr(pBmpLockedBits, row);
                ReadImageLine(pStream, data);
                pos = 0;
                // src views the row as one int per pixel, so src[pos] holds that pixel's four
                // component bytes. On a little-endian machine the first byte is the low byte,
                // which makes each int equal the cache key CalibratePixel would compute. This lets
                // the cache be probed without unpacking the bytes.
                int* src = (int*)lineFixed;
                if (NONCALIBRATE_CMYK) {
                  for (int col = 0; col < pWidth; col++) {
                    // C# evaluates arguments left to right, so the four pos++ pass bytes
                    // pos..pos+3 in order. pCheck false skips MinMax because raw bytes are already
                    // 0..255.
                    CalibratePixel(data[pos++], data[pos++], data[pos++], data[pos++], dest, col * 3, false);
                  }
                } else {
                  int val, cached;
                  for (int col = 0; col < pWidth; col++) {
                    val = src[pos++];
                    int loc = col * 3; //location
                    // On a hit, cached is red<<16|green<<8|blue and is written low byte first,
                    // giving blue, green, red as a Format24bppRgb scan line expects. For example,
                    // 0x0A141E writes 1E, 14, 0A. On a miss, val goes straight to interpolation as
                    // the key, again without MinMax.
                    if (s_ccmap.TryGetValue(val, out cached)) {
                      dest[loc++] = (byte)cached;
                      dest[loc++] = (byte)(cached >>= 8);
                      dest[loc] = (byte)(cached >> 8);
                    } else {
                      //build new pixel
                      CalibratePixel((byte)val, (byte)(val >> 8), (byte)(val >> 16), (byte)(val >> 24), val, dest, loc);
                    }
                  }
                }
              }
            } else {
              for (int row = 0; row < stripeHeight; row++) {
                byte* dest = result.GetScanLinePtr(pBmpLockedBits, row);
                ReadImageLine(pStream, data);
                pos = 0;
                for (int col = 0; col < pWidth; col++) {
                  switch (pBitsPerComponent) {
                    case 1: {
                        // For depths below 8, pos counts samples rather than bytes, and samples
                        // are packed high bits first. For example, at 2 bits, pos 5 reads byte 1
                        // shifted right by 2*(3-1) = 2.
                        k = (data[pos / 8] >> (7 - (pos % 8))) & 1; pos++;
                        m = (data[pos / 8] >> (7 - (pos % 8))) & 1; pos++;
                        y = (data[pos / 8] >> (7 - (pos % 8))) & 1; pos++;
                        c = (data[pos / 8] >> (7 - (pos % 8))) & 1; pos++;
                      }
                      break;

                    case 2: {
                        k = (data[pos / 4] >> (2 * (3 - (pos % 4)))) & 3; pos++;
                        m = (data[pos / 4] >> (2 * (3 - (pos % 4)))) & 3; pos++;
                        y = (data[pos / 4] >> (2 * (3 - (pos % 4)))) & 3; pos++;
                        c = (data[pos / 4] >> (2 * (3 - (pos % 4)))) & 3; pos++;
                      }
                      break;

                    case 4: {
                        k = (data[pos / 2] >> (4 * (1 - (pos % 2)))) & 0xf; pos++;
                        m = (data[pos / 2] >> (4 * (1 - (pos % 2)))) & 0xf; pos++;
                        y = (data[pos / 2] >> (4 * (1 - (pos % 2)))) & 0xf; pos++;
                        c = (data[pos / 2] >> (4 * (1 - (pos % 2)))) & 0xf; pos++;
                      }
                      break;

                    case 8: {
                        k = data[pos++];
                        m = data[pos++];
                        y = data[pos++];
                        c = data[pos++];
                      }
                      break;

                    case 16: {
                        // At 16 bits only the first, high-order byte of each sample is kept, and
                        // the second byte is skipped.
                        k = data[pos++]; pos++;
                        m = data[pos++]; pos++;
                        y = data[pos++]; pos++;
                        c = data[pos++]; pos++;
                      }
                      break;
                  }
                  // pCheck true runs each unpacked value through MinMax with its component index
                  // before conversion.
                  CalibratePixel(k, m, y, c, dest, col * 3, true);
                }
              }
            }
          }
        } finally {
          result.UnlockBits();
        }
      }
      data = null;
      return result;
    }

    /// <summary>
    /// Builds an 8bpp indexed image whose palette is converted from pLookup, and copies each
    /// pixel's index into it unchanged.
    /// </summary>
    internal override unsafe PDFGraphics.DrawImage.ADrawImage GetImageIndexed(Page pPage, System.IO.Stream pStream, PDFContent pPDFContent,
      int pWidth, int pHeight, int pBitsPerComponent, byte[] pLookup, bool pInterpolateColor, bool pAllowStripping, bool pInterpolateImage) {
      USES_CMYK = true;
      SetFillMode(8, 4);
      // Each pixel is a single index, so a row is ceil(width * bpc / 8) bytes. For example, width
      // 10 at 4 bits gives (40+7)/8 = 5.
      int len = checked((int)(((long)pWidth * pBitsPerComponent + 7) / 8));
      byte[] data = new byte[len];
      PDFGraphics.DrawImage.ADrawImage result = PDFGraphics.DrawImage.ADrawImage.Build(pPage, pPDFContent, pWidth, pHeight, pAllowStripping, PixelFormat.Format8bppIndexed, pInterpolateImage);

      int stripeCount = result.StripeCount;
      int pos = 0;
      int tmp;
      int[] entries = null;
      NONCALIBRATE_CMYK = !PreferenceKeg.CMYKColorCalibration;
      for (int stripeNum = 0; stripeNum < stripeCount; stripeNum++) {
        try {
          int stripeHeight;
          fixed (byte* pBmpLockedBits = result.BuildNextBitmapLockBits(PixelFormat.Format8bppIndexed, out stripeHeight))
          fixed (byte* lineFixed = data) {
            // The palette is computed only on the first stripe. The same entries array is then
            // applied to every stripe by PaletteEntriesSet.
            if (stripeNum == 0) { // first stripe reset
              entries = result.PaletteEntriesReset();
              // pLookup holds four bytes per palette entry. Conversion stops at the shorter of the
              // palette and the lookup, so later entries keep whatever PaletteEntriesReset
              // returned.
              int pLookupLength = pLookup.Length / m_iComponentCount;
              int entriesLength = entries.Length;
              byte[] pixel = new byte[3];
              fixed (byte* pixelFixed = pixel) {
                for (int k = 0; k < entriesLength && k < pLookupLength; k++) {
                  int l = m_iComponentCount * k;
                  CalibratePixel(pLookup[l++], pLookup[l++], pLookup[l++], pLookup[l++], pixelFixed, 0, true);
                  // CalibratePixel fills pixel in blue, green, red order, so the bytes are
                  // reversed for BuildArgb.
                  entries[k] = AColorSpace.BuildArgb(pixel[2], pixel[1], pixel[0]);
                }
              }
            }
            result.PaletteEntriesSet(entries);
            for (int i = 0; i < stripeHeight; i++) {
              byte* dest = result.GetScanLinePtr(pBmpLockedBits, i);
              ReadImageLine(pStream, data);
              pos = 0;
              for (int j = 0; j < pWidth; j++) {
                tmp = 0;
                // Depths other than 1, 2, 4 and 8 leave tmp at 0, which writes index 0.
                switch (pBitsPerComponent) {
                  case 1: {
                      tmp = (data[pos / 8] >> (7 - (pos % 8))) & 1;
                    }
                    break;

                  case 2: {
                      tmp = (data[pos / 4] >> (2 * (3 - (pos % 4)))) & 3;
                    }
                    break;

                  case 4: {
                      tmp = (data[pos / 2] >> (4 * (1 - (pos % 2)))) & 0xf;
                    }
                    break;

                  case 8: {
                      tmp = data[pos];
                    }
                    break;
                }
                // pos counts pixels at every depth, so the 8-bit case reads byte j.
                pos++;
                dest[j] = (byte)tmp;
              }
            }
          }
        } finally {
          result.UnlockBits();
        }
      }
      data = null;
      return result;
    }

    /// <summary>
    /// Needs at least four strings, parsed with PDFUtil.NFI. Fewer strings throw
    /// IndexOutOfRangeException, and unparseable text throws FormatException.
    /// </summary>
    public override Color ParseColor(params string[] pComponents) {
      USES_CMYK = true;
      return ParseColor(
        float.Parse(pComponents[0], Util.PDFUtil.NFI),
        float.Parse(pComponents[1], Util.PDFUtil.NFI),
        float.Parse(pComponents[2], Util.PDFUtil.NFI),
        float.Parse(pComponents[3], Util.PDFUtil.NFI));
    }

    /// <summary>
    /// Pins pRgbArray and writes three bytes from index 0, with MinMax applied. The array must hold
    /// at least three bytes.
    /// </summary>
    private unsafe void CalibratePixel(int pK, int pM, int pY, int pC, byte[] pRgbArray) {
      fixed (byte* data = pRgbArray) {
        CalibratePixel(pK, pM, pY, pC, data, 0, true);
      }
    }

    /// <summary>
    /// Writes three bytes at data + pos. In formula mode they are derived from pY, pM and pK in
    /// that order; in grid mode they are the interpolated blue, green and red.
    /// </summary>
    private unsafe void CalibratePixel(int pK, int pM, int pY, int pC, byte* data, int pos, bool pCheck) {
      if (pCheck) {
        pK = MinMax(0, pK);
        pM = MinMax(1, pM);
        pY = MinMax(2, pY);
        pC = MinMax(3, pC);
      }
      byte red, blue, green;
      int ret, hash;
      // The formula depends on pC. When pC is 0..2, it is ignored and each output is 255 minus its
      // component. When pC is 254 or 255, all three outputs are 255 - pC. Otherwise each output is
      // 255 - min(255, component + pC); for example, pK=50 with pC=100 gives 105, and pK=200 gives
      // 0.
      if (NONCALIBRATE_CMYK) {
        switch (pC) {
          case 0:
          case 1:
          case 2: {
              red = (byte)~pK;
              blue = (byte)~pM;
              green = (byte)~pY;
            }
            break;

          case 254:
          case 255: {
              red = (byte)~pC;
              blue = (byte)~pC;
              green = (byte)~pC;
            }
            break;

          default: {
              red = (byte)(255 - Math.Min(255, pK + pC));
              blue = (byte)(255 - Math.Min(255, pM + pC));
              green = (byte)(255 - Math.Min(255, pY + pC));
            }
            break;
        }
        *(data + pos++) = (byte)(green > 255 ? 255 : (green < 0 ? 0 : green));
        *(data + pos++) = (byte)(blue > 255 ? 255 : (blue < 0 ? 0 : blue));
        *(data + pos) = (byte)(red > 255 ? 255 : (red < 0 ? 0 : red));
        return;
      }

      // Addition binds tighter than shifting, so for inputs in 0..255 this is pC<<24 | pY<<16 |
      // pM<<8 | pK, the same key GetImage probes.
      hash = ((((pC << 8) + pY << 8) + pM << 8) + pK);
      if (s_ccmap.TryGetValue(hash, out ret)) {
        data[pos++] = (byte)ret;
        data[pos++] = (byte)(ret >>= 8);
        data[pos] = (byte)(ret >> 8);
      } else {
        //build new pixel
        CalibratePixel(pK, pM, pY, pC, hash, data, pos);
      }
    }

    /// <summary>
    /// Blends the 16 grid corners surrounding the input. Each component must lie in 0..255; 256
    /// would pick low index 8 and high index 9, past the grid.
    /// </summary>
    private unsafe void CalibratePixel(int pK, int pM, int pY, int pC, int pHash, byte* pData, int pPos) {
      // Each component selects grid cell value>>5 (0..7) and the next one up, scaled by its stride
      // of 1, 9, 81 or 729. For example, pK=100, pM=40, pY=0, pC=255 gives k 3/4, m 9/18, y 0/81
      // and c 5103/5832. The top corner for all-255 input is 8+72+648+5832 = 6560, the last entry.
      int kLow = (pK >> 5);
      int kHigh = kLow + 1;
      int mPad = (pM >> 5) * 9;
      int mHigh = mPad + 9;
      int yPad = (pY >> 5) * 81;
      int yHigh = yPad + 81;
      int cPad = (pC >> 5) * 729;
      int cHigh = cPad + 729;
      int cMix1 = (yPad + cPad);
      int cMix2 = (yHigh + cPad);
      int cMixHigh1 = (yPad + cHigh);
      int cMixHigh2 = (yHigh + cHigh);
      int kmLocationLL = kLow + mPad;
      int kmLocationHL = kHigh + mPad;
      int kmLocationLH = kLow + mHigh;
      int kmLocationHH = kHigh + mHigh;
      // corner colors, digits are k, m, y, c (0 = low, 1 = high)
      ColorStruct color0000 = s_rgbTable[kmLocationLL + cMix1];
      ColorStruct color1000 = s_rgbTable[kmLocationHL + cMix1];
      ColorStruct color0100 = s_rgbTable[kmLocationLH + cMix1];
      ColorStruct color1100 = s_rgbTable[kmLocationHH + cMix1];
      ColorStruct color0010 = s_rgbTable[kmLocationLL + cMix2];
      ColorStruct color1010 = s_rgbTable[kmLocationHL + cMix2];
      ColorStruct color0110 = s_rgbTable[kmLocationLH + cMix2];
      ColorStruct color1110 = s_rgbTable[kmLocationHH + cMix2];
      ColorStruct color0001 = s_rgbTable[kmLocationLL + cMixHigh1];
      ColorStruct color1001 = s_rgbTable[kmLocationHL + cMixHigh1];
      ColorStruct color0101 = s_rgbTable[kmLocationLH + cMixHigh1];
      ColorStruct color1101 = s_rgbTable[kmLocationHH + cMixHigh1];
      ColorStruct color0011 = s_rgbTable[kmLocationLL + cMixHigh2];
      ColorStruct color1011 = s_rgbTable[kmLocationHL + cMixHigh2];
      ColorStruct color0111 = s_rgbTable[kmLocationLH + cMixHigh2];
      ColorStruct color1111 = s_rgbTable[kmLocationHH + cMixHigh2];
      int kHighFactor, mHighFactor, yHighFactor, cHighFactor;
      // On each axis the high factor is value%32 and the low factor is 31 minus it, so each pair
      // sums to 31; pK=100 gives 4 and 27. pK=64 weights grid point 2 alone, and pK=95 weights
      // grid point 3 alone.
      int kLowFactor = 31 - (kHighFactor = pK % 32);
      int mLowFactor = 31 - (mHighFactor = pM % 32);
      int yLowFactor = 31 - (yHighFactor = pY % 32);
      int cLowFactor = 31 - (cHighFactor = pC % 32);
      int kmWeightLL = kLowFactor * mLowFactor;
      int kmWeightHL = kHighFactor * mLowFactor;
      int kmWeightLH = kLowFactor * mHighFactor;
      int kmWeightHH = kHighFactor * mHighFactor;
      int ycWeightLL = yLowFactor * cLowFactor;
      int ycWeightHH = yHighFactor * cHighFactor;
      int ycWeightLH = yLowFactor * cHighFactor;
      int ycWeightHL = yHighFactor * cLowFactor;
      // Each corner weight is the product of its four axis factors, so all 16 weights sum to 31^4
      // = 923521, the divisor below. The largest numerator, 255 * 923521 = 235,497,855, still fits
      // in an int.
      int weight0000 = kmWeightLL * ycWeightLL;
      int weight1000 = kmWeightHL * ycWeightLL;
      int weight0100 = kmWeightLH * ycWeightLL;
      int weight1100 = kmWeightHH * ycWeightLL;
      int weight0010 = kmWeightLL * ycWeightHL;
      int weight1010 = kmWeightHL * ycWeightHL;
      int weight0110 = kmWeightLH * ycWeightHL;
      int weight1110 = kmWeightHH * ycWeightHL;
      int weight0001 = kmWeightLL * ycWeightLH;
      int weight1001 = kmWeightHL * ycWeightLH;
      int weight0101 = kmWeightLH * ycWeightLH;
      int weight1101 = kmWeightHH * ycWeightLH;
      int weight0011 = kmWeightLL * ycWeightHH;
      int weight1011 = kmWeightHL * ycWeightHH;
      int weight0111 = kmWeightLH * ycWeightHH;
      int weight1111 = kmWeightHH * ycWeightHH;
      byte redValue, greenValue, blueValue;
      // Written in blue, green, red order, matching the Format24bppRgb byte layout.
      pData[pPos++] = blueValue = (byte)((color0000.Blue * weight0000 + color1000.Blue * weight1000 +
        color0100.Blue * weight0100 + color1100.Blue * weight1100 +
        color0010.Blue * weight0010 + color1010.Blue * weight1010 +
        color0110.Blue * weight0110 + color1110.Blue * weight1110 +
        color0001.Blue * weight0001 + color1001.Blue * weight1001 +
        color0101.Blue * weight0101 + color1101.Blue * weight1101 +
        color0011.Blue * weight0011 + color1011.Blue * weight1011 +
        color0111.Blue * weight0111 + color1111.Blue * weight1111) / 923521);
      pData[pPos++] = greenValue = (byte)((color0000.Green * weight0000 + color1000.Green * weight1000 +
        color0100.Green * weight0100 + color1100.Green * weight1100 +
        color0010.Green * weight0010 + color1010.Green * weight1010 +
        color0110.Green * weight0110 + color1110.Green * weight1110 +
        color0001.Green * weight0001 + color1001.Green * weight1001 +
        color0101.Green * weight0101 + color1101.Green * weight1101 +
        color0011.Green * weight0011 + color1011.Green * weight1011 +
        color0111.Green * weight0111 + color1111.Green * weight1111) / 923521);
      pData[pPos] = redValue = (byte)((color0000.Red * weight0000 + color1000.Red * weight1000 +
        color0100.Red * weight0100 + color1100.Red * weight1100 +
        color0010.Red * weight0010 + color1010.Red * weight1010 +
        color0110.Red * weight0110 + color1110.Red * weight1110 +
        color0001.Red * weight0001 + color1001.Red * weight1001 +
        color0101.Red * weight0101 + color1101.Red * weight1101 +
        color0011.Red * weight0011 + color1011.Red * weight1011 +
        color0111.Red * weight0111 + color1111.Red * weight1111) / 923521);
      // Once the cache holds more than 65535 entries it is emptied completely before the new entry
      // is added.
      if (s_ccmap.Count > 65535) {
        s_ccmap.Clear();
      }
      // Packed as red<<16 | green<<8 | blue, the layout GetImage and the lookup above unpack.
      s_ccmap[pHash] = ((redValue << 8) + greenValue << 8) + blueValue;
    }

    private unsafe void NonCalibratePixel(int pK, int pM, int pY, int pC, byte* pData, int pPos) {
      int red, blue, green;
      float threshold, nPixelR, nPixelG, nPixelB;
      switch (pC) {
        case 0:
        case 1:
        case 2: {
            red = (byte)~pK;
            blue = (byte)~pM;
            green = (byte)~pY;
          }
          break;

        case 254:
        case 255: {
            red = (byte)~pC;
            blue = (byte)~pC;
            green = (byte)~pC;
          }
          break;

        default: {
            red = (byte)(255 - Math.Min(255, pK + pC));
            blue = (byte)(255 - Math.Min(255, pM + pC));
            green = (byte)(255 - Math.Min(255, pY + pC));
          }
          break;
      }
      threshold = 255f;
      if (NONCALIBRATE_CMYK && pC < 220) {
        nPixelR = (float)pK / 255;
        nPixelG = (float)pM / 255;
        nPixelB = (float)pY / 255;
        if (pC > 120) {
          threshold = 2.55f * (100 - (pC - 120));
        }
        red = red + (int)((-nPixelG * (1 - nPixelR) * .07f + nPixelR * nPixelG * .18f) * threshold);
        blue = blue + (int)((-nPixelR * (1 - nPixelG) * .32f + nPixelR * nPixelG * .19f + nPixelG * nPixelB * .11f) * threshold);
        green = green + (int)((-nPixelR * .03f - nPixelG * (1 - nPixelB) * .40f + nPixelB * nPixelR * .33f + nPixelG * nPixelB * .14f) * threshold);
      }
      red += (int)(pC * .137f);
      blue += (int)(pC * .1220f);
      green += (int)(pC * .12570f);

      *(pData + pPos++) = (byte)(green > 255 ? 255 : (green < 0 ? 0 : green));
      *(pData + pPos++) = (byte)(blue > 255 ? 255 : (blue < 0 ? 0 : blue));
      *(pData + pPos) = (byte)(red > 255 ? 255 : (red < 0 ? 0 : red));
    }

    /// <summary>
    /// Scales each 0..1 component to 0..255 by truncation, so 0.5 becomes 127, then converts one
    /// colour in the mode the current preference selects.
    /// </summary>
    public override Color ParseColor(params float[] pComponents) {
      USES_CMYK = true;
      NONCALIBRATE_CMYK = !PreferenceKeg.CMYKColorCalibration;
      int K = (int)(255 * pComponents[0]);
      int M = (int)(255 * pComponents[1]);
      int Y = (int)(255 * pComponents[2]);
      int C = (int)(255 * pComponents[3]);
      byte[] rgbArray = new byte[3];
      CalibratePixel(K, M, Y, C, rgbArray);
      // rgbArray holds blue, green, red, so it is reversed for FromArgb.
      return Color.FromArgb(rgbArray[2], rgbArray[1], rgbArray[0]);
    }

    public override int ParseColorInt(params float[] pComponents) {
      USES_CMYK = true;
      NONCALIBRATE_CMYK = !PreferenceKeg.CMYKColorCalibration;
      int K = (int)(255 * pComponents[0]);
      int M = (int)(255 * pComponents[1]);
      int Y = (int)(255 * pComponents[2]);
      int C = (int)(255 * pComponents[3]);
      byte[] rgbArray = new byte[3];
      CalibratePixel(K, M, Y, C, rgbArray);
      // -16777216 is 0xFF000000, an opaque alpha byte, so the result is 0xFFRRGGBB. For example,
      // red 10, green 20, blue 30 gives 0xFF0A141E.
      return unchecked((int)(-16777216)) | ((rgbArray[2] << 8 | rgbArray[1]) << 8 | rgbArray[0]);
    }

    /// <summary>
    /// Components are used as given, without scaling from 0..1; the array overload still applies
    /// MinMax.
    /// </summary>
    public override int ParseColorSimpleInt(params int[] pComponents) {
      USES_CMYK = true;
      NONCALIBRATE_CMYK = !PreferenceKeg.CMYKColorCalibration;
      byte[] rgbArray = new byte[3];
      CalibratePixel(
        pComponents[0],
        pComponents[1],
        pComponents[2],
        pComponents[3],
        rgbArray);

      return unchecked((int)(-16777216)) | ((rgbArray[2] << 8 | rgbArray[1]) << 8 | rgbArray[0]);
    }
  }
}
