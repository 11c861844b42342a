/*
 * Turns a PDF soft-mask dictionary into a one-byte-per-pixel mask the size of a graphics target's
 * background rectangle. The constructor resolves the subtype and parses the G form stream into
 * PDFContent right away, so a mask object is ready to use once it exists. BuildSMask then draws
 * that content into a temporary layer of the buffered source graphics. It composites the layer
 * onto a bitmap cleared to the backdrop colour and reduces each pixel to one byte, using either
 * its alpha or its luminosity minus the backdrop. Finally it remaps those bytes through the TR
 * function when one is given.
 */
using System;
using System.Text;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFTypes.Functions;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.ColorSpace;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphics
{
    internal class PDFContentSMask
    {
        private const string KEY_TYPE = "Type";
        private const string KEY_S = "S";
        private const string KEY_G = "G";
        private const string KEY_BC = "BC";
        private const string KEY_TR = "TR";

        //subtypes
        private const string KEY_S_ALPHA = "Alpha";
        private const string KEY_S_LUMINOSITY = "Luminosity";

        /// <summary>
        /// Parse maps every S value other than the exact Luminosity name, including a missing or
        /// non-name S, to alpha.
        /// </summary>
        internal enum SmaskSubtypeEnum
        {
            alpha,
            luminosity
        }

        private Document m_oDoc = null;
        private PDFTypes.PDFDictionary m_oDict = null;

        /// <summary>
        /// This default is always overwritten by Parse during construction.
        /// </summary>
        private SmaskSubtypeEnum m_eSubtype = SmaskSubtypeEnum.luminosity;

        /// <summary>
        /// Stays null when G does not resolve to a stream; BuildSMask then returns false.
        /// </summary>
        private PDFContent m_oSmaskContent = null;
        public PDFContent PDFContent { get { return m_oSmaskContent; } }

        /// <summary>
        /// Parsing happens inside the constructor, so the document and dictionary fields must be
        /// set before Parse runs.
        /// </summary>
        internal PDFContentSMask(Document pDoc, DocObject pParent, BBMatrix pCtm, PDFTypes.PDFDictionary pDict, bool pReleaseStream, IImageCache imageCache)
        {
            m_oDoc = pDoc;
            m_oDict = pDict;

            Parse(pParent, pCtm, pReleaseStream, imageCache);
        }

        private void Parse(DocObject pParent, BBMatrix pCtm, bool pReleaseStream, IImageCache imageCache)
        {
            // The entry is resolved through the document's xref so that both direct names and
            // indirect references work.
            PDFTypes.PDFName oS = m_oDoc.GetXRefItem(m_oDict["S"]) as PDFTypes.PDFName;
            m_eSubtype = (oS != null && oS.Value == KEY_S_LUMINOSITY) ? SmaskSubtypeEnum.luminosity : SmaskSubtypeEnum.alpha; // Only Alpha and Luminosity are valid Subtypes

            // A G entry that is missing or is not a stream leaves m_oSmaskContent null.
            PDFTypes.PDFStream oG = m_oDoc.GetXRefItem(m_oDict["G"]) as PDFTypes.PDFStream;
            if (oG != null)
            {
                oG.TrimToLength(m_oDoc, false);

                FormObject oForm = new FormObject(pParent, oG);
                // The mask content is parsed without cancellation; if G is missing or not a
                // stream, PDFContent stays null and BuildSMask builds no mask.
                m_oSmaskContent = PDFContent.ParseForm(oForm, pCtm, System.Threading.CancellationToken.None, pReleaseStream, imageCache);
            }
        }

        // BOC spec 1.7, 11.6.4 Example: the backdrop before drawing with the softmask is black, not white (e.g., [0 0 0])
        // EOC
        internal unsafe bool BuildSMask(APDFGraphics pSourceGraphics, System.Threading.CancellationToken cancel, out byte[] pSMask)
        {
            // Every early false return leaves pSMask null.
            pSMask = null;
            // Unbuffered source graphics are refused, and no mask is produced for them.
            if (!pSourceGraphics.IsBuffered)
            {
                return false; //Done for dependency cycle workaround - See PDF-397
            }

            if (this.PDFContent == null)
            {
                return false;
            }

            // The layer covers only the clip rectangle of the mask content. A null layer yields
            // true with a null mask, so callers get success but no mask bytes.
            APDFGraphics tmpgr = pSourceGraphics.NewGraphicsLayer(this.PDFContent.ClipRect, true);
            if (tmpgr == null)
            {
                pSMask = null;
                return true;
            }

            // BOC Spec 1.7 11.6.5.1: Get the backdrop color from the BC field in the soft mask dictionary and fill surface with it
            byte r = 0, g = 0, b = 0;

            // BOC PDF-2827 TR
            PDFTypes.Functions.AFunction oTransformationFunction = null;
            // A TR of Identity leaves the function null, so the lookup remap at the end is
            // skipped. Any other object is turned into a function that later remaps every mask
            // byte.
            if (m_oDict.ContainsKey(KEY_TR))
            {
                PDFTypes.PDFObject pFunc = m_oDoc.GetXRefItem(m_oDict[KEY_TR]);
                if (pFunc is PDFTypes.PDFName && (pFunc as PDFTypes.PDFName).Value == "Identity")
                {
                    oTransformationFunction = null; // The Identity name indicate a transformation function generating a gray value directly from the luminosity of the associated form's group colour
                }
                else
                {
                    oTransformationFunction = AFunction.FromPDFObject(m_oDoc, pFunc);
                }
            }

            // Normal blending at full opacity keeps the mask content from being altered by the
            // surrounding transparency state while it is drawn.
            tmpgr.SetTransparencyState(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal, 255, 255);
            
            // The factory supplies the DeviceCMYK parser used to convert a CMYK or forced-black
            // backdrop to ARGB.
            Dependencies.IColorspaceFactory oColorspaceFactory = PDFFactory.Internal.GetColorSpaceFactory();

            // BOC PDF-5837 DeviceCMYK.USES_CMYK
            DeviceCMYK.USES_CMYK = false; // Give DeviceColorspaces a chance to identify a CMYK producer
            // EOC PDF-5837
            PDFContent.Draw(tmpgr, BBRectangleF.Empty, cancel, null, new DrawParams(), null);;
            // Give the DeviceColorspaces a chance to identify a CMYK producer
            bool usesCMYK = DeviceCMYK.USES_CMYK;
            // EOC PDF-2827

            BBRectangleF rect = pSourceGraphics.ReClip(this.PDFContent.ClipRect); //reclip with updated opacity

            // Apply the soft mask using the luminosity value of the transparency group XObject as a mask to the backdrop color
            PDFTypes.PDFArray oBackdropArray = m_oDoc.GetXRefItem(m_oDict[KEY_BC]) as PDFTypes.PDFArray;
            // Only two BC cases set argb: four CMYK components, or a single 0 gray when the drawn
            // content used CMYK. Three-component and other gray backdrops leave argb at 0, so r, g
            // and b stay 0 and nothing is subtracted in the luminosity pass.
            if (oBackdropArray != null)
            {
                int argb = 0;
                switch (oBackdropArray.Length)
                {
                    case 4:
                        argb = oColorspaceFactory.CreateDeviceCMYK().ParseColor(new float[]{
                            (oBackdropArray[0] as PDFTypes.PDFNumber).ValueFloat,
                            (oBackdropArray[1] as PDFTypes.PDFNumber).ValueFloat,
                            (oBackdropArray[2] as PDFTypes.PDFNumber).ValueFloat,
                            (oBackdropArray[3] as PDFTypes.PDFNumber).ValueFloat}).ToArgb();
                        break;

                    case 1:
                        // USES_CMYK is reset just before the mask content is drawn, so this branch
                        // fires only if that drawing set it. A gray backdrop of 0 is then replaced
                        // by CMYK black (0,0,0,1).
                        if (usesCMYK && (oBackdropArray[0] as PDFTypes.PDFNumber).ValueInt == 0)
                        {
                            PDFUtil.Report.Msg("SMask BC", "Grayscale");
                            argb = oColorspaceFactory.CreateDeviceCMYK().ParseColor(new float[] { 0, 0, 0, 1 }).ToArgb();
                        }
                        break;
                }

                // The byte at bits 16–23 goes into b, bits 8–15 into g and bits 0–7 into r. The
                // pixel loop subtracts each value from the same bit position of every pixel.
                b = (byte)(argb >> 16);
                g = (byte)(argb >> 8);
                r = (byte)(argb);
            }

            if (pSourceGraphics != null)
            {
                Rendering.PDFGraphicsTypes.IRenderSurface pRs = pSourceGraphics.GetRenderSurface();

                // Mask dimensions come from the source's background rectangle, not the content
                // clip, so the mask covers the whole target surface.
                int width = pSourceGraphics.BackgroundRectangle.Width;
                int height = pSourceGraphics.BackgroundRectangle.Height;

                // Pixels are four bytes each, which the later int-pointer reads and the
                // Stride-based row offset rely on.
                PDFBitmap bitmap = new PDFBitmap(width, height, Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);

                unsafe
                {
                    // Pinning lets the render surface draw straight into the managed byte array,
                    // and the array is read back after the graphics is disposed.
                    fixed (byte* pBytes = bitmap.GetBytes())
                    {

                        Rendering.PDFGraphicsTypes.IRenderSurface maskSurface = bitmap.GetRenderSurface(pSourceGraphics.PDFGraphicsFactory, new IntPtr(pBytes));
                        APDFGraphics pBitmapGraphics = APDFGraphics.FromImage(maskSurface, APDFGraphicsType.Normal, 1.0f);

                        // The alpha mask starts fully transparent. The luminosity mask starts
                        // opaque in the backdrop colour when BC is present, so uncovered pixels
                        // carry the backdrop.
                        switch(m_eSubtype)
                        {
                            case SmaskSubtypeEnum.alpha:
                                pBitmapGraphics.Clear(BBColor.FromArgb(0, 0, 0, 0));
                                break;

                            case SmaskSubtypeEnum.luminosity:
                                if (oBackdropArray == null)
                                {
                                    pBitmapGraphics.Clear(BBColor.FromArgb(0, 0, 0, 0));
                                }
                                else
                                {
                                    switch (oBackdropArray.Length)
                                    {
                                        case 4:
                                            float c = (oBackdropArray[0] as PDFTypes.PDFNumber).ValueFloat;
                                            float m = (oBackdropArray[1] as PDFTypes.PDFNumber).ValueFloat;
                                            float y = (oBackdropArray[2] as PDFTypes.PDFNumber).ValueFloat;
                                            float k = (oBackdropArray[3] as PDFTypes.PDFNumber).ValueFloat;
                                            // CMYK is converted with R = 255(1-c)(1-k). For
                                            // example c=1, m=0, y=0, k=0 gives (0,255,255), and
                                            // k=1 gives black regardless of c, m and y.
                                            pBitmapGraphics.Clear(BBColor.FromArgb(255, (int)(255 * (1.0f - c) * (1.0f - k)), (int)(255 * (1.0f - m) * (1.0f - k)), (int)(255 * (1.0f - y) * (1.0f - k))));
                                            break;

                                        case 3:
                                            // Components in 0..1 are scaled to 0..255 and
                                            // truncated, so 0.5 becomes 127.
                                            pBitmapGraphics.Clear(BBColor.FromArgb(255, (int)((oBackdropArray[0] as PDFTypes.PDFNumber).ValueFloat * 255), (int)((oBackdropArray[1] as PDFTypes.PDFNumber).ValueFloat * 255), (int)((oBackdropArray[2] as PDFTypes.PDFNumber).ValueFloat * 255)));
                                            break;

                                        case 1:
                                            // One gray value is copied to all three channels, so
                                            // 0.2 gives (51,51,51).
                                            pBitmapGraphics.Clear(BBColor.FromArgb(255, (int)((oBackdropArray[0] as PDFTypes.PDFNumber).ValueFloat * 255), (int)((oBackdropArray[0] as PDFTypes.PDFNumber).ValueFloat * 255), (int)((oBackdropArray[0] as PDFTypes.PDFNumber).ValueFloat * 255)));
                                            break;
                                    }
                                }

                                break;
                        }
                        // EOC PDF-5838
                        pBitmapGraphics.Transform = pSourceGraphics.Transform;
                        // The transform, clip and rendering modes are copied from the source so
                        // the layer lands on the same device pixels it would occupy on the source.
                        pBitmapGraphics.IntersectClip(pSourceGraphics.ClipBounds);
                        pBitmapGraphics.InterpolationMode = pSourceGraphics.InterpolationMode;
                        pBitmapGraphics.PixelOffsetMode = pSourceGraphics.PixelOffsetMode;
                        pBitmapGraphics.SmoothingMode = pSourceGraphics.SmoothingMode;
                        // The layer is drawn into the rectangle returned by ReClip, with positions
                        // rounded to whole pixels.
                        pBitmapGraphics.DrawRenderSurface(tmpgr.GetRenderSurface(), rect, PDFTypes.Extended.PixelSnapMode.Round);
                        // Disposing the bitmap graphics and flushing the surface before the bytes
                        // are re-pinned ensures every drawn pixel is in the array when it is read.
                        pBitmapGraphics.Dispose();
                        maskSurface.Flush();
                        tmpgr.Dispose(true);
                    }

                    // The mask holds one byte per pixel with no row padding, whereas bitmap rows
                    // are Stride bytes long.
                    pSMask = new byte[height * width];
                    fixed (byte* bgr24bytes = bitmap.GetBytes())
                    {
                        int* bmpBytes = (int*)bgr24bytes;

                        int row = -1, col = -1;
                        // Stride is in bytes and pixels are ints, so the row offset is stride/4;
                        // for example a stride of 400 gives 100 ints per row.
                        int cstride = bitmap.Stride >> 2;

                        switch(m_eSubtype)
                        {
                            case SmaskSubtypeEnum.alpha:
                                // Each row is independent, so walking bottom to top still writes
                                // every mask byte exactly once.
                                for (int i = height - 1; i >= 0; i--)
                                {
                                    row = i * cstride; col = i * width;

                                    for (int j = 0; j < width; j++)
                                        pSMask[col + j] = (byte)((bmpBytes[row + j]) >> 24); // narrow down to 8bit conserving the leftmost bits on an int
                                }
                                break;

                            case SmaskSubtypeEnum.luminosity:
                                int argb;
  
                                for (int i = height - 1; i >= 0; i--)
                                {
                                    row = i * cstride; col = i * width;
  
                                    for (int j = 0; j < width; j++)
                                    {
                                        // Pixels with zero alpha produce 0 directly, and the
                                        // backdrop subtraction is skipped for them.
                                        if (((argb = bmpBytes[row + j]) & (255 << 24)) == 0)
                                            pSMask[col + j] = 0;
                                        else
                                        {
                                            byte B, G, R, A;
                                            // Backdrop removal source: https://stackoverflow.com/questions/14494257/how-to-subtract-each-color-in-rgb-individually
                                            R = (byte)Math.Max((argb & 0xFF) - r, 0);

                                            // argb is shifted in place, so each step reads the
                                            // next higher byte. After two shifts the last >>8
                                            // reaches the original top byte, the alpha.
                                            G = (byte)Math.Max(((argb = argb >> 8) & 0xFF) - g, 0);

                                            // Each channel is clamped at 0, so a pixel equal to
                                            // the backdrop gives 0 in that channel.
                                            B = (byte)Math.Max(((argb = argb >> 8) & 0xFF) - b, 0);

                                            A = (byte)((argb >> 8) & 0xFF);
       
                                            // Opaque pixels use the weighted sum directly; partly
                                            // transparent ones are scaled by A/256.
                                            switch (A)
                                            {
                                                case 0: // Completely transparent
                                                    pSMask[col + j] = 0;
                                                    break;

                                                case 255: //Solid
                                                    // A white pixel with a zero backdrop gives
                                                    // (255·256)>>8 = 255.
                                                    pSMask[col + j] = (byte)(((int)B * 77 + (int)G * 151 + (int)R * 28) >> 8); // Sum of RGB weights is 256 (linear range)
                                                    break;

                                                default:                                                    
                                                    argb = ((int)B * 77 + (int)G * 151 + (int)R * 28) >> 8; // Sum of RGB weights is 256 (linear range)
                                                    // For example, a weighted value of 200 with A = 128
                                                    // gives (200·128)>>8 = 100.
                                                    pSMask[col + j] = (byte)((argb * A) >> 8);
                                                    break;
                                            }
                                        }
                                    }
                                }
                                break;
                        }

                        // The function is evaluated only 256 times to build a lookup table,
                        // instead of once per pixel.
                        if (oTransformationFunction != null)
                        {
                            byte[] oTranformedValues = new byte[256];
                            for (int i = 0 ; i < 256; i++)
                            {
                                // Input i/255 maps the byte onto 0..1. Output is clamped to 0..1
                                // and truncated, so z = 0.5 becomes 127.
                                float z = oTransformationFunction.Calculate(new float[] { i/(float)255 })[0];
                                if (z < 0)
                                {
                                    oTranformedValues[i] = 0;
                                }
                                else
                                {
                                    if (z > 1)
                                    {
                                        oTranformedValues[i] = 255;
                                    }
                                    else
                                    {
                                        oTranformedValues[i] = (byte)(z * 255);
                                    }
                                }
                            }

                            // Every mask byte is replaced by its table entry, row by row.
                            for (int en = height - 1; en >= 0; en--)
                            {
                                col = en * width;
                                for (int em = col + width; col < em; col++)
                                {
                                    pSMask[col] = oTranformedValues[pSMask[col]];
                                }
                            }
                        }
                    }
                    // The bitmap is disposed only after both the drawing and the read-back,
                    // because the mask bytes are copied out of it first.
                    bitmap.Dispose();
                }
                // Success here means pSMask holds width·height bytes.
                return true;
            }

            return false;
        }
    }
}
