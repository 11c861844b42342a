/*
 * Creates PDF colour space objects for the core by forwarding each request to the constructor of
 * the matching colour space type. Nothing is cached or shared: every call returns a new instance
 * built from exactly the arguments given. Most types come in pairs of overloads, one of which also
 * takes a decode array.
 */
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
using DradeZa;

namespace Mirilix.Windows.PDF.Dependencies
{
    internal class WinColorSpaceFactory : IColorspaceFactory
    {
        /// <inheritdoc />
        public CIECalGray CreateCIECalGray(PDFDictionary pDict)
        {
            return new CIECalGray(pDict);
        }

        /// <inheritdoc />
        public CIECalGray CreateCIECalGray(PDFDictionary pDict, PDFArray pDecodeArray)
        {
            // The decode-array overloads pass the array straight to the constructor alongside the
            // dictionary.
            return new CIECalGray(pDict, pDecodeArray);
        }

        /// <inheritdoc />
        public CIECalRGB CreateCIECalRGB(PDFDictionary pDict)
        {
            return new CIECalRGB(pDict);
        }

        /// <inheritdoc />
        public CIECalRGB CreateCIECalRGB(PDFDictionary pDict, PDFArray pDecodeArray)
        {
            return new CIECalRGB(pDict, pDecodeArray);
        }

        /// <inheritdoc />
        public CIELab CreateCIELab(PDFDictionary pDict)
        {
            return new CIELab(pDict);
        }

        /// <inheritdoc />
        public CIELab CreateCIELab(PDFDictionary pDict, PDFArray pDecodeArray)
        {
            return new CIELab(pDict, pDecodeArray);
        }

        /// <inheritdoc />
        public DeviceCMYK CreateDeviceCMYK()
        {
            // DeviceCMYK, DeviceGray and DeviceRGB need no dictionary, so their simplest forms
            // take no PDF input at all.
            return new DeviceCMYK();
        }

        /// <inheritdoc />
        public DeviceCMYK CreateDeviceCMYK(PDFArray pDecodeArray)
        {
            return new DeviceCMYK(pDecodeArray);
        }

        /// <inheritdoc />
        public DeviceGray CreateDeviceGray(int pBitDepth = 8)
        {
            // With no argument the bit depth is 8; any other depth is passed through unchecked
            // here.
            return new DeviceGray(pBitDepth);
        }

        /// <inheritdoc />
        public DeviceGray CreateDeviceGray(PDFArray pDecodeArray)
        {
            return new DeviceGray(pDecodeArray);
        }

        /// <inheritdoc />
        public DeviceN CreateDeviceN(Document pDoc, PDFArray pArray)
        {
            // DeviceN, ICCBased, Indexed and Separation also receive the owning Document along
            // with their array or dictionary.
            return new DeviceN(pDoc, pArray);
        }

        /// <inheritdoc />
        public DeviceRGB CreateDeviceRGB()
        {
            return new DeviceRGB();
        }

        /// <inheritdoc />
        public DeviceRGB CreateDeviceRGB(PDFArray pDecodeArray)
        {
            return new DeviceRGB(pDecodeArray);
        }

        /// <inheritdoc />
        public ICCBased CreateICCBased(Document pDoc, PDFDictionary pDict)
        {
            return new ICCBased(pDoc, pDict);
        }

        /// <inheritdoc />
        public ICCBased CreateICCBased(Document pDoc, PDFDictionary pDict, PDFArray pDecodeArray)
        {
            return new ICCBased(pDoc, pDict, pDecodeArray);
        }

        /// <inheritdoc />
        public Indexed CreateIndexed(Document pDoc, PDFArray pArray)
        {
            // The shorter Indexed and Separation overloads omit bits per component and the decode
            // array, building the colour space from the array alone.
            return new Indexed(pDoc, pArray);
        }

        /// <inheritdoc />
        public Indexed CreateIndexed(Document pDoc, PDFArray pArray, int pBitsPerComponent, PDFArray pDecodeArray)
        {
            // Bits per component and the decode array are forwarded in the same order they are
            // received.
            return new Indexed(pDoc, pArray, pBitsPerComponent, pDecodeArray);
        }

        /// <inheritdoc />
        public Separation CreateSeparation(Document pDoc, PDFArray pArray)
        {
            return new Separation(pDoc, pArray);
        }

        /// <inheritdoc />
        public Separation CreateSeparation(Document pDoc, PDFArray pArray, int pBitsPerComponent, PDFArray pDecodeArray)
        {
            return new Separation(pDoc, pArray, pBitsPerComponent, pDecodeArray);
        }
    }
}
