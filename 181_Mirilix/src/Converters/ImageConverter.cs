/*
 * Converts raster and metafile images loaded through System.Drawing either into other image
 * formats or into EPS-style PostScript. Convert loads the input into the shared m_oImage field,
 * picks a path from the input and output extensions, and disposes the image in its finally block,
 * so every private helper that reads m_oImage must run inside that call. PostScript output
 * interleaves template text written through a StreamWriter with raw pixel bytes that
 * SerializeAndEncode passes to an ASCII85 encoder. JPEG input is instead embedded as re-encoded
 * JPEG data for the printer to decode. PreConvert runs the conversion and stores its file list for
 * DoConvert and PostConvert.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.Core.SharedUtilities;
using System.Drawing;
using DradeZa.PDFTypes.Filters;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

namespace Mirilix.Converters
{
     internal class ImageConverter : MarshalByRefObject, IConverter, IDisposable
     {
          public string ClassName { get { return "ImageConverter"; } }
          /// <summary>
          /// Static, so the creator passed to the most recently constructed instance is the one
          /// every instance writes into the Creator comment of its PostScript output.
          /// </summary>
          private static String s_sCreator;

          /// <summary>
          /// Extension names without the leading dot, shared by all instances and returned directly
          /// by InputTypes, OutputTypes and the factory, so a caller that modifies a returned list
          /// changes it for every converter.
          /// </summary>
          internal static List<String> sInputTypes;
          internal static List<String> sOutputTypes;
          /// <summary>
          /// Image loaded by Convert and read by every conversion helper; Convert disposes it and
          /// resets it to null when it finishes.
          /// </summary>
          private Image m_oImage;

          static ImageConverter()
          {
                 sInputTypes = new List<String>();
                    sInputTypes.Add("bmp");
                    sInputTypes.Add("png");
                    sInputTypes.Add("pne");
                    sInputTypes.Add("tif");
                    sInputTypes.Add("tiff");
                    sInputTypes.Add("gif");
                    sInputTypes.Add("jpg");
                    sInputTypes.Add("jfif");
                    sInputTypes.Add("jpe");
                    sInputTypes.Add("jpeg");
                    sInputTypes.Add("emf");
                    sInputTypes.Add("exif");
                    sInputTypes.Add("wmf");
                    sInputTypes.Add("ico");

                sOutputTypes = new List<String>();

                foreach (String type in sInputTypes)
                     sOutputTypes.Add(type);

                // The output types are the 14 input types plus "ps" placed first, giving 15
                // entries.
                sOutputTypes.Insert(0, "ps");
          }

          /// <summary>
          /// Only stores the creator; no image is loaded until Convert.
          /// </summary>
          public ImageConverter(String Creator)
          {
               s_sCreator = Creator;
          }
          public void Dispose()
          {

          }

          /// <summary>
          /// The type is lowercased before lookup and must be given without a dot: "PNG" matches
          /// but ".png" does not, and a null type throws.
          /// </summary>
          public bool SupportsOutputType(String type)
          {
               return sOutputTypes.Contains(type.ToLower());
          }
          public bool SupportsInputType(String type)
          {
               return sInputTypes.Contains(type.ToLower());
          }

          public List<String> InputTypes()
          {
               return sInputTypes;
          }

          public List<String> OutputTypes()
          {
               return sOutputTypes;
          }

          /// <summary>
          /// Works on a single input file and returns the list of files written: one name for most
          /// paths, one per frame when a multi-page TIFF is split, and an empty list when the
          /// input/output pair has no matching case, such as an .emf input with .ps output.
          /// </summary>
          public List<String> Convert(String inputFileName, String outputFileName, IJob job, int subJobIndex)
          {
               List<String> ret = new List<String>();

               // Image.FromFile raises OutOfMemoryException for files it cannot decode; that
               // exception is caught and swallowed, so the caller gets the list as it stood, empty
               // unless a helper had already added its name. Other exceptions propagate after the
               // finally block has disposed the image.
               try
               {
                    // The second argument tells GDI+ to apply the embedded colour management
                    // information when loading.
                    m_oImage = Image.FromFile(inputFileName, true);
                    String ext = Path.GetExtension(inputFileName).ToLower();
                    String outExt = Path.GetExtension(outputFileName).ToLower();
                    // Extensions from Path.GetExtension keep the dot and are lowercased here, so
                    // ".PS" and ".ps" both take the PostScript path.
                    if (outExt == ".ps")
                    {
                        switch (ext)
                        {
                            case ".tif":
                            case ".tiff":
                                createPsAsTiff(ref ret, inputFileName, outputFileName);
                                break;

                            case ".bmp":
                            case ".png":
                            case ".pne":
                            case ".gif":
                            case ".ico":
                            case ".exif":
                                // PNG, GIF, icon and similar inputs go through the same
                                // uncompressed pixel path as BMP.
                                createPsAsBMP(ref ret, inputFileName, outputFileName);
                                break;


                            case ".jpg":
                            case ".jpeg":
                            case ".jpe":
                            case ".jfif":
                                // JPEG inputs keep JPEG compression: the image is re-encoded and
                                // embedded for the printer's DCTDecode filter instead of being
                                // expanded to raw pixels.
                                createPsAsJpeg(ref ret, inputFileName, outputFileName);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // TIFF input may hold several pages, so it is handled frame by frame;
                        // every other input is saved once through ConvertImage, in the format
                        // chosen by the output extension.
                        if (ext == ".tif" || ext == ".tiff")
                        {
                        ret = ConvertTiffImage(outputFileName);
                    }
                        else ret.Add(ConvertImage(outputFileName));
                    }
               }
               catch (OutOfMemoryException)
               {
               }
               finally
               {

                    // Disposing here frees the GDI+ image even when a helper throws, and nulling
                    // the field lets the next Convert start with no image.
                    if (m_oImage != null)
                         m_oImage.Dispose();
                    m_oImage = null;
               }
               return ret;
          }
          /// <summary>
          /// Writes every page of the multi-page TIFF in m_oImage into one PostScript file: one
          /// header, one writePage block per frame, then the footer.
          /// </summary>
          private void createPsAsTiff(ref List<String> ret, String inputFileName, String outputFileName)
          {
               Image image = (Bitmap)m_oImage;


               // Frames are counted along the page dimension; a single-page TIFF gives 1 and
               // produces one page block.
               int pageCount = image.GetFrameCount(FrameDimension.Page);

               using (Stream outstream = File.Open(outputFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
               {

                    writeHeader(outstream);
                    for (int i = 0; i < pageCount; i++)
                    {
                         // Selecting a frame changes which page the same Bitmap exposes, so
                         // writePage must finish reading the pixels before the next frame is
                         // selected.
                         image.SelectActiveFrame(FrameDimension.Page, i);
                         writePage(outstream, (Bitmap)image);
                    }
                    writeFooter(outstream);
               }

               ret.Add(outputFileName);
          }

          /// <summary>
          /// Formats the header with the shared creator string and writes it through a StreamWriter
          /// that is flushed but not disposed, so the underlying stream stays open for the page
          /// blocks that follow.
          /// </summary>
          private static void writeHeader(Stream fs)
          {
               const String headerTemplate =
                    "%%!PS-Adobe-3.0 EPSF-3.0\r\n" +
                    "%%Creator: {0}\r\n" +
                    "%%LanguageLevel: 2\r\n" +
                    "%%Pages: 1\r\n" +
                    "%%Page: 1\r\n" +
                    "%%DocumentData: Clean7Bit\r\n\r\n";

               var sb = new StringBuilder();
               sb.AppendFormat(headerTemplate, s_sCreator);
               var sw = new StreamWriter(fs);
               sw.Write(sb.ToString());
               sw.Flush();
          }

          /// <summary>
          /// Emits one image page: a page-size feature, a colour space and a Level 2 image
          /// dictionary whose samples follow inline as ASCII85 text produced by SerializeAndEncode,
          /// then showpage.
          /// </summary>
          private static void writePage(Stream fs, Bitmap image)
          {
               const String pageTemplate =
                    "%%BeginFeature: *Custom Pagesize\r\n" +
                    "2 dict dup /PageSize [{2} {3}] put dup /ImagingBBox null put setpagedevice\r\n" +
                    "%%EndFeature\r\n\r\n\r\n" +
                    "/{6} setcolorspace\r\n\r\n" +
                    "{2} {3} scale\r\n" +
                    "{0} {1} 8 \r\n" +
                    "<<\r\n" +
                    "  /ImageType 1\r\n" +
                    "  /Width {0}\r\n" +
                    "  /Height {1}\r\n" +
                    "  /BitsPerComponent {4}\r\n" +
                    "  /Decode {5}\r\n" +
                    "  /ImageMatrix [{0} 0 0 -{1} 0 {1}]\r\n" +
                    "  /DataSource currentfile /ASCII85Decode filter\r\n" +
                    ">>\r\n" +
                    "image\r\n";

               // Pixels are converted to points at 72 per inch using each axis' own resolution;
               // for example, a 2550 x 3300 image at 300 dpi gives a scale of 0.24 and a 612 x 792
               // point page.
               float hScale = (float)(72.0 / image.HorizontalResolution);
               float vScale = (float)(72.0 / image.VerticalResolution);
               int imgHeight = image.Height;
               int imgWidth = image.Width;
               int bboxWidth = (int)(imgWidth * hScale);
               int bboxHeight = (int)(imgHeight * vScale);
               // The defaults describe 8-bit RGB samples, which match the byte triplets
               // SerializeAndEncode writes for every format other than the two handled below.
               int bitsPerComponent = 8;
               string decodeArray = "[0 1 0 1 0 1]";
               string colorSpace = "DeviceRGB";
               bool pseudoGray = false;
               PixelFormat pf = image.PixelFormat;


               // One-bit images become 1-bit DeviceGray samples with no palette lookup, so the
               // Decode array must say whether sample 0 is black or white.
               if (pf == PixelFormat.Format1bppIndexed)
               {
                    bitsPerComponent = 1;
                    decodeArray = "[0 1]";
                    colorSpace = "DeviceGray";

                    // When palette entry 0 is white, the Decode array is inverted so that a 0 bit
                    // still prints white.
                    if (IsPaletteReversed(image.Palette))
                    {
                         decodeArray = "[1 0]";
                    }
               }
               else if (pf == PixelFormat.Format8bppIndexed && IsPaletteGrayscale(image.Palette))
               {
                    // An 8-bit indexed image whose palette holds only greys has its index bytes
                    // written directly as grey levels, so no RGB expansion is needed.
                    pseudoGray = true;
                    bitsPerComponent = 8;
                    decodeArray = "[0 1]";
                    colorSpace = "DeviceGray";
               }

               // In all other cases, assume that the color data is RGB...

               var sb = new StringBuilder();
               // Placeholders: {0} and {1} are the pixel width and height, {2} and {3} the page
               // size in points that the unit image square is scaled to, {4} bits per component,
               // {5} the Decode array and {6} the colour space. The ImageMatrix with -{1} and
               // offset {1} makes the first scan line print at the top.
               sb.AppendFormat(pageTemplate, imgWidth, imgHeight, bboxWidth, bboxHeight, bitsPerComponent,
                    decodeArray, colorSpace);

               // The writer is flushed before SerializeAndEncode writes to the raw stream;
               // otherwise buffered header text could land after the pixel data.
               var sw = new StreamWriter(fs);
               sw.Write(sb.ToString());
               sw.Flush();

               SerializeAndEncode(fs, image, imgHeight, imgWidth, pf, pseudoGray);

               // The same writer is reused only after the encoder has finished and flushed fs, so
               // showpage follows the encoded data.
               sw.Write("\nshowpage\n");
               sw.Flush();
          }

          /// <summary>
          /// Returns true when every entry has equal red, green and blue; an empty palette also
          /// returns true because the loop never runs.
          /// </summary>
          private static Boolean IsPaletteGrayscale(ColorPalette colorPalette)
          {
               foreach (Color color in colorPalette.Entries)
               {
                    if (color.R != color.G || color.R != color.B)
                         return false;
               }
               return true;
          }

          /// <summary>
          /// Decides from entry 0 alone whether the 1-bit palette maps index 0 to white; alpha is
          /// ignored, and an empty palette throws on the index.
          /// </summary>
          private static Boolean IsPaletteReversed(ColorPalette colorPalette)
          {
               Color color = colorPalette.Entries[0];

               // Color equality compares more than the ARGB value, so these known-colour checks
               // only catch named colours. The RGB test below covers palette entries that are
               // white without being named.
               if (color.IsKnownColor)
               {
                    if (color == System.Drawing.Color.White)
                         return true;

                    if (color == System.Drawing.Color.Black)
                         return false;
               }

               if (color.R == 0xFF && color.G == 0xFF && color.B == 0xFF)
                    return true;

               return false;
          }

          /// <summary>
          /// Streams the pixels of image into an ASCII85 encoder bound to fs, in the sample layout
          /// that writePage or createPsAsBMP declared: packed 1-bit rows, 8-bit grey indices, or R,
          /// G, B bytes for every other format. The image is locked and read in horizontal bands
          /// rather than in one piece.
          /// </summary>
          unsafe private static void SerializeAndEncode(Stream fs, Bitmap image, int iHeight, int iWidth, PixelFormat pf, Boolean pGray)
          {
               FilterASCII85 f85 = new FilterASCII85();

               f85.BeginEncode(fs);

               // Up to 32 bands are used. For a height of 100 the step is 100 / 32 = 3, so bands 0
               // to 30 cover three rows each and the last band takes rows 93 to 99. Heights under
               // 32 use a single band.
               int iParts = 32;

               if (iHeight < iParts)
                    iParts = 1;

               int iStep = Math.Max(1, iHeight / iParts);
               int iEnd = 0;
               int iStart = 0;
               BitmapData srcData;
               ColorPalette pal = image.Palette;

               for (int i = 0; i < iParts; i++)
               {
                    // The last band ends at the full height, so the rows left over by the integer
                    // division are not lost.
                    if (i == (iParts - 1))
                         iEnd = iHeight;
                    else
                         iEnd += iStep;

                    if (pf == PixelFormat.Format1bppIndexed)
                    {
                         // Locking in the source format gives direct access to the packed bits.
                         // Stride, not the width, steps between rows because GDI+ pads each row.
                         srcData = image.LockBits(new Rectangle(0, iStart, iWidth, iEnd - iStart), System.Drawing.Imaging.ImageLockMode.ReadOnly, PixelFormat.Format1bppIndexed);

                         byte* pSrc = (byte*)(void*)srcData.Scan0;

                         for (int iHScan = 0; iHScan < iEnd - iStart; iHScan++)
                         {
                              // Steps 8 pixels at a time and emits the byte holding them, so each
                              // row yields ceil(width / 8) bytes; a 10-pixel row gives bytes 0 and
                              // 1. PostScript also pads 1-bit rows to whole bytes, so the two
                              // layouts agree.
                              for (int iWScan = 0; iWScan < iWidth; iWScan += 8)
                              {
                                   f85.EncodeByte(pSrc[(iWScan >> 3) + iHScan * srcData.Stride]);
                              }
                         }
                    }
                    else if (pf == PixelFormat.Format8bppIndexed & pGray)
                    {
                         srcData = image.LockBits(new Rectangle(0, iStart, iWidth, iEnd - iStart), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);

                         byte* pSrc = (byte*)(void*)srcData.Scan0;

                         for (int iHScan = 0; iHScan < iEnd - iStart; iHScan++)
                         {
                              // One byte per pixel: the palette index that writePage or
                              // createPsAsBMP declared as a grey level.
                              for (int iWScan = 0; iWScan < iWidth; iWScan++)
                              {
                                   f85.EncodeByte(pSrc[iWScan + iHScan * srcData.Stride]);
                              }
                         }
                    }
                    else if (pf == PixelFormat.Format32bppArgb)
                    {
                        srcData = image.LockBits(new Rectangle(0, iStart, iWidth, iEnd - iStart), System.Drawing.Imaging.ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

                        byte* pSrc = (byte*)(void*)srcData.Scan0;

                        for (int iHScan = 0; iHScan < iEnd - iStart; iHScan++)
                        {
                            for (int iWScan = 0; iWScan < iWidth * 4; iWScan+=4)
                            {

                                // Format32bppArgb stores each pixel in memory as blue, green, red,
                                // alpha, hence offsets 2, 1 and 0 for red, green and blue, and 3
                                // for alpha.
                                byte a = pSrc[iWScan + iHScan * srcData.Stride + 3];
                                byte red = pSrc[iWScan + iHScan * srcData.Stride + 2];
                                byte green = pSrc[iWScan + iHScan * srcData.Stride + 1];
                                byte blue = pSrc[iWScan + iHScan * srcData.Stride];

                                if (a == 0) // Make the values white if there is no alpha.
                                {
                                    const int whiteNumber = 255;
                                    blue = (byte) whiteNumber;
                                    green = (byte) whiteNumber;
                                    red = (byte) whiteNumber;
                                }
                                else if (a != 255) // if alpha is 255, it is a solid color- don't mix.
                                {
                                    // blend with white.
                                    float fMix = (float)(255 - a) / 255;
                                    // Each channel moves toward 255 by the transparent share; with
                                    // alpha 128, a red of 0 becomes 0 + 255 * 127 / 255 = 127.
                                    // Math.Min keeps float rounding from exceeding a byte.
                                    red = (byte)Math.Min(255f, red + (255 - red) * fMix);
                                    green = (byte)Math.Min(255f, green + (255 - green) * fMix);
                                    blue = (byte)Math.Min(255f, blue + (255 - blue) * fMix);
                                }

                                // Only three bytes per pixel are emitted, matching the 8-bit
                                // DeviceRGB dictionary; alpha never reaches the output.
                                f85.EncodeByte(red);
                                f85.EncodeByte(green);
                                f85.EncodeByte(blue);

                            }
                        }
                    }
                    else  // We'll just make everything RGB
                    {
                         // Any other format, including 8-bit indexed colour and 32-bit formats
                         // without straight alpha, is locked as Format24bppRgb, so GDI+ converts
                         // it to blue, green, red triplets.
                         srcData = image.LockBits(new Rectangle(0, iStart, iWidth, iEnd - iStart), System.Drawing.Imaging.ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

                         byte* pSrc = (byte*)(void*)srcData.Scan0;

                         for (int iHScan = 0; iHScan < iEnd - iStart; iHScan++)
                         {
                              for (int iWScan = 0; iWScan < iWidth * 3; iWScan += 3)
                              {
                                   // Bytes are read at offsets 2, 1 and 0 to reorder the stored
                                   // blue, green, red into red, green, blue.
                                   f85.EncodeByte(pSrc[iWScan + (iHScan * srcData.Stride) + 2]);
                                   f85.EncodeByte(pSrc[iWScan + (iHScan * srcData.Stride) + 1]);
                                   f85.EncodeByte(pSrc[iWScan + (iHScan * srcData.Stride) ]);
                              }
                         }
                    }
                    // Each band is unlocked before the next one is locked; every branch assigns
                    // srcData, so it is always set here.
                    image.UnlockBits(srcData);
                    iStart = iEnd;
               }

               // EndEncode finishes the ASCII85 data before the caller writes showpage through its
               // own writer.
               f85.EndEncode();
               fs.Flush();
          }

          /// <summary>
          /// Writes the end marker byte by byte straight to the stream; every character is ASCII,
          /// so casting to byte keeps it intact.
          /// </summary>
          private static void writeFooter(Stream fs)
          {
               String footer = "\n%%EOF";
               for (int ii = 0; ii < footer.Length; ii++)
                    fs.WriteByte((Byte)footer[ii]);
          }

          /// <summary>
          /// Embeds a JPEG rendition of m_oImage in a single-page PostScript file that decodes it
          /// with DCTDecode. Before that, 8-bit indexed images and CMYK or YCCK images are
          /// re-encoded through memory streams.
          /// </summary>
          private void createPsAsJpeg(ref List<String> ret, String inputFileName, String outputFileName)
          {
               FileStream fs;
               StringBuilder sb = new StringBuilder();
               StreamWriter sw;

               Image pImage = (Bitmap)m_oImage;

               MemoryStream memstm1 = null;
               MemoryStream memstm2 = null;

               bool bConvertTo = false;

               // An 8-bit indexed image is round-tripped through BMP and then JPEG in memory, so
               // pImage becomes a JPEG-decoded image. Both streams stay open because
               // Image.FromStream needs its stream for the image's lifetime; they are closed near
               // the end.
               if ((pImage.PixelFormat == PixelFormat.Format8bppIndexed))
               {
                    bConvertTo = true;
                    memstm1 = new MemoryStream();
                    pImage.Save(memstm1, ImageFormat.Bmp);
                    pImage = Image.FromStream(memstm1);
                    memstm2 = new MemoryStream();
                    pImage.Save(memstm2, ImageFormat.Jpeg);
                    pImage = Image.FromStream(memstm2);
               }

               String color = "RGB";
               String decode = "0 1 0 1 0 1";

               // CMYK or YCCK images go through PNG and back to JPEG, so the embedded data is
               // re-encoded from the decoded pixels and matches the DeviceRGB colour space the
               // template declares.
               if ((pImage.Flags & (Int32)(ImageFlags.ColorSpaceCmyk | ImageFlags.ColorSpaceYcck)) > 0)
               {
                    memstm2 = new MemoryStream();
                    MemoryStream memstm3 = new MemoryStream();

                    pImage.Save(memstm2, ImageFormat.Png);

                    pImage = Image.FromStream(memstm2);

                    pImage.Save(memstm3, ImageFormat.Jpeg);

                    pImage = Image.FromStream(memstm3);
               }

               // The file is opened only after any conversion. The writer stays open across the
               // JPEG bytes so that the trailing EOF comment can follow them.
               fs = File.Open(outputFileName, FileMode.Create, FileAccess.Write, FileShare.Read);

               sw = new StreamWriter(fs);

               // hScale comes from VerticalResolution and scales both width and height into
               // points; at 96 dpi, a 960 x 480 image becomes a 720 x 360 point page.
               float hScale = (float)(72.0 / pImage.VerticalResolution);
               int iWidth = pImage.Width;
               int iHeight = pImage.Height;
               int iDestWidth = (int)(iWidth * hScale);
               int iDestHeight = (int)(iHeight * hScale);

               // Placeholders: {0} creator, {1} input file name, {2} date, {3} and {4} pixel size,
               // {5} DocumentData, {6} colour space suffix, {7} bits per component, {8} Decode
               // values, {9} and {10} page size in points. Doubled braces are literal PostScript
               // braces for String.Format. The program stops with a message on interpreters below
               // Level 2, then chains ASCII85Decode and DCTDecode over the inline data.
               const string jpegPSTemplate =
                    "%!PS-Adobe-3.0 EPSF-3.0\r\n" +
                    "%%Creator: {0}\r\n" +
                    "%%Title: {1}\r\n" +
                    "%%CreationDate: {2}\r\n" +
                    "%%BoundingBox: 0 0 {9} {10}\r\n" +
                    "%%DocumentData: {5}\r\n" +
                    "%%LanguageLevel: 2\r\n" +
                    "%%EndComments\r\n" +
                    "%%BeginProlog\r\n" +
                    "%%EndProlog\r\n" +
                    "%%Page: 1 1\r\n\r\n" +
                    "%%BeginFeature: *Custom Pagesize\r\n" +
                    "2 dict dup /PageSize [{9} {10}] put dup /ImagingBBox null put setpagedevice\r\n" +
                    "%%EndFeature\r\n\r\n" +

                    "/languagelevel where {{pop languagelevel 2 lt}}{{true}} ifelse {{\r\n" +
                    "  (JPEG file '{1}' needs PostScript Level 2!\\\\n) dup print flush\r\n" +
                    "  /Helvetica findfont 20 scalefont setfont 100 100 moveto show showpage stop\r\n" +
                    "}} if\r\n" +
                    "save\r\n" +
                    "/RawData currentfile /ASCII85Decode filter def\r\n" +
                    "/Data RawData << >> /DCTDecode filter def\r\n" +
                    "0 0 translate\r\n" +
                    "{9}.00 {10}.00 scale\r\n" +
                    "/Device{6} setcolorspace\r\n" +
                    "{{ << /ImageType 1\r\n" +
                    "     /Width {3}\r\n" +
                    "     /Height {4}\r\n" +
                    "     /ImageMatrix [ {3} 0 0 -{4} 0 {4} ]\r\n" +
                    "     /DataSource Data\r\n" +
                    "     /BitsPerComponent {7}\r\n" +
                    "     /Decode [{8}]\r\n" +
                    "  >> image\r\n" +
                    "  Data closefile\r\n" +
                    "  RawData flushfile\r\n" +
                    "  showpage\r\n" +
                    "  restore\r\n" +
                    "}} exec ";

               const string jpegEOFTemplate = "\r\n%%EOF\r\n";

               sb.Remove(0, sb.Length);
               // Arguments follow the placeholder order above; the date uses the current culture's
               // long date pattern.
               sb.AppendFormat(jpegPSTemplate,
                    s_sCreator,
                    Path.GetFileName(inputFileName),
                    DateTime.Now.ToLongDateString(),
                    iWidth, iHeight,
                    "Clean7Bit",
                    color,
                    8, decode, iDestWidth, iDestHeight);

               sw.Write(sb.ToString());
               sw.Flush();

               // pImage is saved as a fresh JPEG rather than copying the input file's bytes, so
               // any conversion above is what gets embedded.
               using (MemoryStream memstm = new MemoryStream())
               {
                    pImage.Save(memstm, ImageFormat.Jpeg);

                    // The position is rewound so that the encoder reads the whole JPEG from its
                    // first byte.
                    memstm.Position = 0;

                    FilterASCII85 f85 = new FilterASCII85();

                    using (Stream outStm = f85.Encode(memstm))
                    {
                         // Copies the encoded stream byte by byte into fs after the header, which
                         // the writer has already flushed.
                         for (; outStm.Position < outStm.Length; ) fs.WriteByte((Byte)outStm.ReadByte());
                    }
               }

               if (bConvertTo)
               {
                    if (memstm1 != null)
                         memstm1.Close();
                    if (memstm2 != null)
                         memstm2.Close();
               }

               fs.Flush();

               // The EOF comment goes through the writer after fs is flushed; closing the writer
               // also closes fs.
               sw.Write(jpegEOFTemplate);
               sw.Flush();
               sw.Close();
               fs.Close();

               ret.Add(outputFileName);

               // Disposes the image used for output, which is m_oImage itself when no conversion
               // happened.
               pImage.Dispose();

          }

          /// <summary>
          /// Writes m_oImage as an uncompressed single-page PostScript image: the header and image
          /// dictionary come from one template, followed by the ASCII85 pixel data from
          /// SerializeAndEncode.
          /// </summary>
          private void createPsAsBMP(ref List<String> ret, String inputFileName, String outputFileName)
          {
               // Placeholders: {0} creator, {1} and {2} bounding box origin, {3} and {4} pixel
               // size, {5} and {6} page size in points, {7} bits per component, {8} Decode array,
               // {9} colour space.
               const string psTemplate =
                    "%!PS-Adobe-3.0 EPSF-3.0\r\n" +
                    "%%Creator: {0}\r\n" +
                    "%%BoundingBox: {1} {2} {5} {6}\r\n" +
                    "%%LanguageLevel: 2\r\n" +
                    "%%Pages: 1\r\n" +
                    "%%Page: 1\r\n" +
                    "%%DocumentData: Clean7Bit\r\n\r\n" +

                    "%%BeginFeature: *Custom Pagesize\r\n" +
                    "2 dict dup /PageSize [{5} {6}] put dup /ImagingBBox null put setpagedevice\r\n" +
                    "%%EndFeature\r\n\r\n\r\n" +

                    "/{9} setcolorspace\r\n\r\n" +

                    "{5} {6} scale\r\n" +
                    "{3} {4} 8 \r\n" +
                    "<<\r\n" +
                    "  /ImageType 1\r\n" +
                    "  /Width {3}\r\n" +
                    "  /Height {4}\r\n" +
                    "  /BitsPerComponent {7}\r\n" +
                    "  /Decode {8}\r\n" +
                    "  /ImageMatrix [{3} 0 0 -{4} 0 {4}]\r\n" +
                    "  /DataSource currentfile /ASCII85Decode filter\r\n" +
                    ">>\r\n" +
                    "image\r\n";

               Bitmap pImage = (Bitmap)m_oImage;
               StringBuilder sb = new StringBuilder();

               // Caclulate points per pixel using resolution
               float hScale = (float)(72.0 / pImage.VerticalResolution);
               int imgWidth = pImage.Width;
               int imgHeight = pImage.Height;
               // Both dimensions use the vertical resolution, as in createPsAsJpeg; at 300 dpi, a
               // 1200-pixel width becomes 288 points.
               int destWidth = (int)(imgWidth * hScale);
               int destHeight = (int)(imgHeight * hScale);

               int iBitsPerComponent = 8;
               string szDecodeArray = "[0 1 0 1 0 1]";
               string szColorSpace = "DeviceRGB";
               bool bPsuedoGray = false;
               PixelFormat pf = pImage.PixelFormat;

               // Same sample rules as writePage: 1-bit images become DeviceGray, with a Decode
               // array inverted when palette entry 0 is white.
               if (pf == PixelFormat.Format1bppIndexed)
               {
                    iBitsPerComponent = 1;
                    szDecodeArray = "[0 1]";
                    szColorSpace = "DeviceGray";

                    if (IsPaletteReversed(pImage.Palette))
                    {
                         szDecodeArray = "[1 0]";
                    }
               }

               // This test is separate from the 1-bit one, but the two pixel formats exclude each
               // other, so at most one applies.
               if (pf == PixelFormat.Format8bppIndexed && IsPaletteGrayscale(pImage.Palette))
               {
                    bPsuedoGray = true;
                    iBitsPerComponent = 8;
                    szDecodeArray = "[0 1]";
                    szColorSpace = "DeviceGray";
               }

               sb.AppendFormat(psTemplate,
                    s_sCreator, 0, 0, imgWidth, imgHeight, destWidth, destHeight,
                    iBitsPerComponent, szDecodeArray, szColorSpace);

               // FileMode.Create truncates an existing file, and FileShare.None keeps other
               // openers out while it is written.
               using (FileStream fs = File.Open(outputFileName, FileMode.Create, FileAccess.Write, FileShare.None))
               {

                    StreamWriter sw = new StreamWriter(fs);
                    sw.Write(sb.ToString());
                    sb = null;
                    sw.Flush();

                    // The writer was flushed above, so the encoded pixels follow the template text
                    // in order.
                    SerializeAndEncode(fs, pImage, imgHeight, imgWidth, pf, bPsuedoGray);

                    // Closing the writer closes fs too, and the using block's own dispose then
                    // finds it already closed.
                    sw.Write("\nshowpage\n%%EOF");

                    sw.Flush();
                    sw.Close();
               }

               ret.Add(outputFileName);
          }

          /// <summary>
          /// Saves m_oImage in the format named by the output extension; for a TIFF this is the
          /// frame currently selected. It returns the name it was given.
          /// </summary>
          private String ConvertImage(String outputFileName)
          {
               switch( Path.GetExtension(outputFileName).ToLower())
               {
               case ".bmp":
                    m_oImage.Save(outputFileName, ImageFormat.Bmp);
               break;
               case ".png":
               case ".pne":
                    m_oImage.Save(outputFileName, ImageFormat.Png);
               break;
               case ".tif":
               case ".tiff":
                    m_oImage.Save(outputFileName, ImageFormat.Tiff);
               break;
               case ".gif":
                    m_oImage.Save(outputFileName, ImageFormat.Gif);
               break;
               
               case ".jpg":
               case ".jpe":
               case ".jfif":
               case ".jpeg":
                    m_oImage.Save(outputFileName, ImageFormat.Jpeg);
               break;
               case ".exif":
                    m_oImage.Save(outputFileName, ImageFormat.Exif);
               break;
               case ".ico":
                    m_oImage.Save(outputFileName, ImageFormat.Icon);
               break;
               }
               return outputFileName;
          }

          /// <summary>
          /// TIFF output keeps all pages in one multi-frame file, while any other output format
          /// gets one file per page.
          /// </summary>
          private List<String> ConvertTiffImage(String outputFileName)
          {
               List<String> convertedFileNames = new List<string>();
               int numFrames = 0;
               Image oTiff = m_oImage;

               oTiff = (Image)m_oImage;
               numFrames = oTiff.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);

               String ext = Path.GetExtension(outputFileName).ToLower();
               if (ext == ".tif" || ext == ".tiff")
                    {

                    EncoderParameters encoderParams = new EncoderParameters(1);
                    // The first Save with SaveFlag MultiFrame writes the active frame, which is
                    // page 0 after loading, and opens the file for further pages.
                    encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (Int64)EncoderValue.MultiFrame);

                    ImageCodecInfo encoderInfo=null;

                    ImageCodecInfo[] imageCoders = ImageCodecInfo.GetImageEncoders();

                    // The TIFF encoder is looked up by MIME type because Save with encoder
                    // parameters needs an ImageCodecInfo.
                    foreach (ImageCodecInfo codec in imageCoders)
                    {
                         if (codec.MimeType == "image/tiff")
                         {
                              encoderInfo = codec;
                              break;
                         }
                    }

                    oTiff.Save(outputFileName, encoderInfo, encoderParams);

                    // Later pages are appended with FrameDimensionPage, starting at index 1
                    // because frame 0 was written by Save.
                    encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (Int64)EncoderValue.FrameDimensionPage);

                    for (int i = 1; i < numFrames; i++)
                    {
                         // SaveAdd with only parameters appends the image's currently active
                         // frame, which is why each page is selected first.
                         oTiff.SelectActiveFrame(FrameDimension.Page, i);
                         oTiff.SaveAdd(encoderParams);
                    }

                    convertedFileNames.Add(outputFileName);
                    }
               else
               {
                    // Save as other image formats
                    String folderName = Path.GetDirectoryName(outputFileName);
                    String fileName = Path.GetFileNameWithoutExtension(outputFileName);
                    String fileNameTemplate = Path.Combine(folderName, fileName);

                    // With several frames, each file gets a 1-based suffix before the extension:
                    // out/scan.png with 3 pages becomes out/scan-1.png, out/scan-2.png and
                    // out/scan-3.png. A single page keeps the given name.
                    for (int i = 0; i < numFrames; i++)
                         {
                              String newFileName;
                         if (numFrames > 1)
                                   newFileName = fileNameTemplate + "-" + (i + 1) + ext;
                              else
                                   newFileName = outputFileName;

                         oTiff.SelectActiveFrame(FrameDimension.Page, i);
                         convertedFileNames.Add(ConvertImage(newFileName));
                         }
                    }

               return convertedFileNames;
          }

          /// <summary>
          /// This converter offers no merging of several inputs; callers must use the single-file
          /// overload.
          /// </summary>
          public List<string> Convert(List<string> inputFileNames, String outputFileName, IJob job, int subJobIndex)
          {
               throw new NotSupportedException();
          }

          /// <summary>
          /// Result of the last PreConvert, read by DoConvert and PostConvert.
          /// </summary>
          private List<String> ret;

          /// <summary>
          /// The whole conversion runs here, so PreConvert must be called before DoConvert or
          /// PostConvert. Before that, those two only report the empty field and return false or
          /// null.
          /// </summary>
          public bool PreConvert(String inputFileName, String outputFileName, IJob job, int subJobIndex)
          {
               ret = Convert(inputFileName, outputFileName, job, subJobIndex);
               return (ret != null && ret.Count > 0);
          }

          public bool DoConvert()
          {
               return (ret != null && ret.Count > 0);
          }

          public List<String> PostConvert()
          {
               return ret;
          }

          /// <summary>
          /// No variables or settings are supported: Get returns null, and Set and
          /// UpdatePluginSettings return false.
          /// </summary>
          public string Get(string variable)
          {
               return null;
          }

          public bool Set(string variable, string value)
          {
               return false;
          }

          public bool UpdatePluginSettings()
          {
               return false;
          }

          public String Name { get { return "ImageConverter"; } }
     }
}
