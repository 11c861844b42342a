/*
 * Implements the colour space factory by forwarding each argument unchanged to the constructor of
 * the matching colour space, shading or tiling pattern. No state is kept, and every call builds a
 * new instance. Reading the PDF dictionary, array or stream is left to those constructors, along
 * with any use of the pointer and resource resolvers.
 */
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.ColorSpace
{
    internal class WinColorSpaceFactory : Dependencies.IColorspaceFactory
    {
        public CIECalGray CreateCIECalGray(PDFDictionary pDict)
        {
            return new CIECalGray(pDict);
        }

        public CIECalRGB CreateCIECalRGB(PDFDictionary pDict)
        {
            return new CIECalRGB(pDict);
        }

        public CIELab CreateCIELab(PDFDictionary pDict)
        {
            return new CIELab(pDict);
        }

        /// <summary>
        /// The device spaces take no arguments, yet each call still returns a separate object.
        /// </summary>
        public DeviceCMYK CreateDeviceCMYK()
        {
            return new DeviceCMYK();
        }

        public DeviceGray CreateDeviceGray()
        {
            return new DeviceGray();
        }

        public DeviceN CreateDeviceN(IXRefPtrResolver pPtrResolver, PDFArray pArray)
        {
            return new DeviceN(pPtrResolver, pArray);
        }

        public DeviceRGB CreateDeviceRGB()
        {
            return new DeviceRGB();
        }

        public ICCBased CreateICCBased(IXRefPtrResolver pPtrResolver, PDFDictionary pDict)
        {
            return new ICCBased(pPtrResolver, pDict);
        }

        public Indexed CreateIndexed(IXRefPtrResolver pPtrResolver, PDFArray pArray)
        {
            return new Indexed(pPtrResolver, pArray);
        }

        public Separation CreateSeparation(IXRefPtrResolver pPtrResolver, PDFArray pArray)
        {
            return new Separation(pPtrResolver, pArray);
        }

        public Patterns.Shading.ShadingAxial CreateShadingAxial(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream)
        {
            return new Patterns.Shading.ShadingAxial(pPtrResolver, pResourceResolver, pDict, pStream);
        }

        public Patterns.Shading.ShadingRadial CreateShadingRadial(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream)
        {
            return new Patterns.Shading.ShadingRadial(pPtrResolver, pResourceResolver, pDict, pStream);
        }

        /// <summary>
        /// pReleaseStream is passed through untouched; its effect is decided inside PatternTiling.
        /// </summary>
        public Patterns.PatternTiling CreateTilingPattern(CSPattern pCSPattern, DocObject pDocObj, PDFObject pObj, bool pReleaseStream)
        {
            return new Patterns.PatternTiling(pCSPattern, pDocObj, pObj, pReleaseStream);
        }
    }
}
