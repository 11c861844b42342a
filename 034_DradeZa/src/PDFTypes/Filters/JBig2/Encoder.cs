using Mirilix.Core.Utilities.IO;
using DradeZa.PDFGraphics.Rendering;
using System;
using System.Runtime.InteropServices;

namespace DradeZa.PDFTypes.Filters.JBig2
{
    /// <summary>
    /// Encodes one bitmap into a PDF-ready JBIG2 stream entirely inside the constructor; OutStream
    /// holds the result, rewound to position 0, once construction returns.
    /// </summary>
    internal class Encoder
    {
        /// <summary>
        /// One lock shared by every instance, so only one compression runs in the native library at
        /// a time across the whole process.
        /// </summary>
        private static object s_oSyncRoot = new object(); // Because Mirilix JBIG2 Library.dll is NOT thread safe
        private PDFBitmap m_oPDFBitmap;
        private JBig2EncoderAPI.JB2_Compress m_oCompressData;
        private int m_iDPI;
        public BBMemoryStream OutStream;

        /// <summary>
        /// pDPI drives both the resolution written into the stream and whether symbol matching is
        /// switched on, at 300 and above.
        /// </summary>
        public Encoder(PDFBitmap pPDFBitmap, int pDPI)
        {
            OutStream = new BBMemoryStream();
            m_oPDFBitmap = pPDFBitmap;
            m_iDPI = pDPI;

            BeginEncode();
        }

        /// <summary>
        /// Any failing native call throws at once; the compression handle is ended before the error
        /// propagates.
        /// </summary>
        private void BeginEncode()
        {
            lock (s_oSyncRoot)
            {
                // The callback delegates are registered with the compress object so they stay
                // referenced while native code can still call them.
                JBig2EncoderAPI.JB2_Error oRetVal = JBig2EncoderAPI.JB2_Compress_Start(out m_oCompressData, Malloc, IntPtr.Zero, Free, IntPtr.Zero, Message, IntPtr.Zero);
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JPX Error (Compress Start): " + oRetVal);

                try
                {
                oRetVal = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle, JBig2EncoderAPI.JB2_Property_Key.Page_Width, (uint)m_oPDFBitmap.Width);
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JB2 Error (Set Width): " + oRetVal);

                oRetVal = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle, JBig2EncoderAPI.JB2_Property_Key.Page_Height, (uint)m_oPDFBitmap.Height);
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JB2 Error (Set Height): " + oRetVal);

                // The library expects pixels per meter, so DPI is multiplied by inches per meter:
                // 300 DPI gives 300 * 39.37008 = 11811 after truncation.
                oRetVal = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle, JBig2EncoderAPI.JB2_Property_Key.Page_Resolution_X, (uint)(m_iDPI * 39.37008f));
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JB2 Error (Set Resolution X): " + oRetVal);

                oRetVal = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle, JBig2EncoderAPI.JB2_Property_Key.Page_Resolution_Y, (uint)(m_iDPI * 39.37008f));
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JB2 Error (Set Resolution Y): " + oRetVal);

                oRetVal = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle, JBig2EncoderAPI.JB2_Property_Key.Generic_Coder, (uint)JBig2EncoderAPI.JB2_Bitmap_Coder.Arithmetic);
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JB2 Error (Set Generic Coder): " + oRetVal);

                oRetVal = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle, JBig2EncoderAPI.JB2_Property_Key.Generic_Template, 0);
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JB2 Error (Set Generic Template): " + oRetVal);

                // Symbol matching and the extended feature set are enabled together at 300 DPI and
                // above; below that the page is coded as a single generic region.
                bool bEnableLossyCompression = m_iDPI >= 300;
                // SPM_Class is marked lossless in the enum; PMS_Fast, the lossy method, is never
                // selected here.
                JBig2EncoderAPI.JB2_Match_Method tMatchingMethod = bEnableLossyCompression ? JBig2EncoderAPI.JB2_Match_Method.SPM_Class : JBig2EncoderAPI.JB2_Match_Method.None;
                oRetVal = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle, JBig2EncoderAPI.JB2_Property_Key.Symbol_Matching, (uint)tMatchingMethod);
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JB2 Error (Set Symbol Matching): " + oRetVal);

                // Quality is set even when matching is None; the value is passed to the library as
                // is.
                oRetVal = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle, JBig2EncoderAPI.JB2_Property_Key.Symbol_Matching_Quality, 5);
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JB2 Error (Set Symbol Matching Quality): " + oRetVal);

                oRetVal = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle, JBig2EncoderAPI.JB2_Property_Key.Symbol_Template, 0);
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JB2 Error (Set Symbol Template): " + oRetVal);

                // Encoding mode 1 is the extended JBIG2 feature set and 0 is flat JBIG2, matching
                // the Encoding_Mode key.
                int iEncodingMode = bEnableLossyCompression ? 1 : 0;                
                oRetVal = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle, JBig2EncoderAPI.JB2_Property_Key.Encoding_Mode, (uint)iEncodingMode);
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JB2 Error (Set Encoding Mode): " + oRetVal);

                //Color 1 is black. And since we inverted colors, this will also be black
                int iLStride = PDFBitmap.StrideSize(m_oPDFBitmap.Width, PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed);
                // One unmanaged row buffer of a single stride is reused for every line and freed
                // only after the last line is passed.
                IntPtr iBitmap = Marshal.AllocHGlobal(iLStride);
                try
                {
                    byte[] oBitmapData = new byte[iLStride];

                    for (int i = 0; i < m_oPDFBitmap.Height; i++)
                    {
                        // The returned array is kept because the conversion may hand back a different
                        // array than the one passed in.
                        oBitmapData = m_oPDFBitmap.ConvertPixelFormatRow(oBitmapData, PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed, i);
                        // Each byte is inverted so that set bits become black, the polarity JBIG2 uses
                        // for 1.
                        for (int j = 0; j < oBitmapData.Length; j++)
                        {
                            oBitmapData[j] = (byte)~oBitmapData[j];
                        }
                        // Exactly one stride is copied; the library reads a full row from this pointer
                        // on each call.
                        Marshal.Copy(oBitmapData, 0, iBitmap, iLStride);

                        oRetVal = JBig2EncoderAPI.JB2_Compress_Line(m_oCompressData.Handle, iBitmap);
                        if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                            throw new Exception("JB2 Error (Compress Line): " + oRetVal);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(iBitmap);
                }
                }
                catch
                {
                    JBig2EncoderAPI.JB2_Compress_End(m_oCompressData, out JBig2EncoderAPI.JB2_Compress oFailedDocument);
                    JBig2EncoderAPI.JB2_Document_End(oFailedDocument);
                    throw;
                }

                // The compress handle is finished and a separate document handle comes back, and
                // the export and end calls use that handle.
                oRetVal = JBig2EncoderAPI.JB2_Compress_End(m_oCompressData, out JBig2EncoderAPI.JB2_Compress oDocument);
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JB2 Error (Compress End): " + oRetVal);

                // Write is passed as an instance delegate that is not stored anywhere, so it is
                // referenced only for the duration of this call.
                oRetVal = JBig2EncoderAPI.JB2_Document_Export_Document(oDocument, Write, IntPtr.Zero, JBig2EncoderAPI.JB2_Export_Format.Stream_For_PDF);
                JBig2EncoderAPI.JB2_Document_End(oDocument);
                if (oRetVal != JBig2EncoderAPI.JB2_Error.OK)
                    throw new Exception("JB2 Error (Export Document): " + oRetVal);

                oDocument.Close();
            }

            // This only drops the delegate references; it runs after the native work is done, so
            // no callback can still be pending.
            m_oCompressData.Close();
            // Rewound so callers read the encoded stream from its start.
            OutStream.Seek(0, System.IO.SeekOrigin.Begin);
        }

        // ---------- JBIG2EncoderAPI CALLBACK METHODS ---------- //

        private static IntPtr Malloc(uint ulSize, IntPtr lMallocParam)
        {
            // The size is cast to int, so a request above int.MaxValue becomes negative.
            return Marshal.AllocHGlobal((int)ulSize);
        }


        private static JBig2EncoderAPI.JB2_Error Free(IntPtr pMemory, IntPtr lFreeParam)
        {
            // Pairs with Malloc: all library memory comes from and goes back to the HGlobal heap.
            Marshal.FreeHGlobal(pMemory);
            return JBig2EncoderAPI.JB2_Error.OK;
        }

        private static void Message(IntPtr pcMessage, JBig2EncoderAPI.JB2_Message_Level tLevel, IntPtr pMessageParam)
        {
            //Just empty
        }

        /// <summary>
        /// The library supplies an absolute position, so each chunk is written at szPos, not
        /// appended. The count returned is the number of bytes actually written; after an exception
        /// it is smaller than szSize.
        /// </summary>
        private unsafe uint Write(IntPtr pucBuffer, uint szPos, uint szSize, IntPtr pWriteParam)
        {
            uint ulReturn = 0;
            try
            {
                byte* pBuffer = (byte*)pucBuffer.ToPointer();
                OutStream.Seek(szPos, System.IO.SeekOrigin.Begin);
                for (ulong ul = 0; ul < szSize; ul++)
                {
                    OutStream.WriteByte(*pBuffer++);
                    ulReturn++;
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed here, because an exception must not cross back
                // into native code; the short count signals the failure instead.
                Util.PDFUtil.Report.Err(ex);
            }
            return ulReturn;
        }

        #region JBig2EncoderAPI Helper Class

        /// <summary>
        /// P/Invoke declarations for the native codec along with typed wrappers. The native handles
        /// are plain IntPtr values.
        /// </summary>
        internal static class JBig2EncoderAPI
        {
            private const string JB2_LIB = "Mirilix JBIG2 Library.dll";

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Common_Get_License_Expiry_Date(uint ulNum1, uint ulNum2, IntPtr pucDay, IntPtr pucMonth, IntPtr pusYear);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Common_Get_License_Level(uint ulNum1, uint ulNum2, IntPtr pucLevel);

            /// <summary>
            /// Raw entry point; the managed overload below turns delegates into function pointers
            /// and keeps the delegates referenced.
            /// </summary>
            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Compress_Start(out IntPtr ptCompress, IntPtr refAllocFunction, IntPtr pAllocParam, IntPtr refFreeFunction, IntPtr pFreeParam, IntPtr refMessageFunction, IntPtr pMessageParam);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Compress_Set_License(IntPtr tCompress, uint ulNum1, uint ulNum2);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Compress_Set_Property(IntPtr tCompress, JB2_Property_Key tProperty, uint ulValue);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Compress_Get_Property(IntPtr tCompress, JB2_Property_Key tProperty, ref IntPtr pulValue);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Compress_Line(IntPtr tCompress, IntPtr pucBuffer);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Compress_End(ref IntPtr ptCompress, ref IntPtr ptDocument);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Document_Start(ref IntPtr ptDocument, IntPtr refAllocFunction, IntPtr pAllocParam, IntPtr refFreeFunction, IntPtr pFreeParam, IntPtr refReadFunction, IntPtr pReadParam, IntPtr refMessageFunction, IntPtr pMessageParam);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Document_Set_License(IntPtr tDocument, uint ulNum1, uint ulNum2);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Document_Set_Page(IntPtr tDocument, uint ulPageIndex);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Document_Get_Property(IntPtr tDocument, JB2_Property_Key tProperty, ref IntPtr pulValue);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Document_Decompress_Page(IntPtr tDocument, JB2_Scaling_Factor tScale, JB2_Rect tRect, IntPtr refPageOutputFunction, IntPtr pPageOutputParam);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Document_Export_Document(IntPtr tDocument, IntPtr refExportWriteFunction, IntPtr pExportWriteParam, JB2_Export_Format tExportFormat);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Document_Export_Page(IntPtr tDocument, uint ulPageIndex, IntPtr refExportWriteFunction, IntPtr pExportWriteParam, JB2_Export_Format tExportFormat);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Document_Insert_Page(IntPtr tDocument, uint ulIndex, IntPtr tSource, uint ulSourceIndex);

            [DllImport(JB2_LIB)]
            public static extern JB2_Error JB2_Document_End(ref IntPtr ptDocument);

            //Wrappers

            public static JB2_Error JB2_Compress_Start(out JB2_Compress ptCompress, JB2_Memory_Alloc_Callback refAllocFunction, IntPtr pAllocParam, JB2_Memory_Free_Callback refFreeFunction, IntPtr pFreeParam, JB2_Message_Callback refMessageFunction, IntPtr pMessageParam)
            {
                IntPtr pAllocCallback = IntPtr.Zero;
                if (refAllocFunction != null)
                    pAllocCallback = Marshal.GetFunctionPointerForDelegate(refAllocFunction);

                IntPtr pFreeCallback = IntPtr.Zero;
                if (refFreeFunction != null)
                    pFreeCallback = Marshal.GetFunctionPointerForDelegate(refFreeFunction);

                IntPtr pMessageCallback = IntPtr.Zero;
                if (refMessageFunction != null)
                    pMessageCallback = Marshal.GetFunctionPointerForDelegate(refMessageFunction);

                IntPtr pHandle = IntPtr.Zero;
                // Callback pointers can be null when the matching delegate is null; the error code
                // is handed back unchecked so the caller can test it.
                JB2_Error tError = JB2_Compress_Start(out pHandle, pAllocCallback, pAllocParam, pFreeCallback, pFreeParam, pMessageCallback, pMessageParam);
                ptCompress = new JB2_Compress(pHandle);

                // The delegates are stored on the wrapper; without a live reference the GC could
                // collect them while native code holds their pointers.
                if (refAllocFunction != null)
                    ptCompress.AddGCSafeObject(refAllocFunction);

                if (refFreeFunction != null)
                    ptCompress.AddGCSafeObject(refFreeFunction);

                if (refMessageFunction != null)
                    ptCompress.AddGCSafeObject(refMessageFunction);

                return tError;
            }

            /// <summary>
            /// The compress handle is passed by ref but the native call's update to it is thrown
            /// away, so the returned wrapper holds only the document handle.
            /// </summary>
            public static JB2_Error JB2_Compress_End(JB2_Compress ptCompress, out JB2_Compress ptDocument)
            {
                IntPtr pDocument = IntPtr.Zero;
                IntPtr pCompress = ptCompress.Handle;
                JB2_Error tError = JB2_Compress_End(ref pCompress, ref pDocument);
                // The document handle reuses JB2_Compress as its wrapper type, and its delegate
                // list starts empty.
                ptDocument = new JB2_Compress(pDocument);
                return tError;
            }

            public static JB2_Error JB2_Document_Export_Document(JB2_Compress tDocument, JB2_Write_Callback refExportWriteFunction, IntPtr pExportWriteParam, JB2_Export_Format tExportFormat)
            {
                IntPtr pWriteCallback = IntPtr.Zero;
                if (refExportWriteFunction != null)
                    pWriteCallback = Marshal.GetFunctionPointerForDelegate(refExportWriteFunction);

                JB2_Error tError = JB2_Document_Export_Document(tDocument.Handle, pWriteCallback, pExportWriteParam, tExportFormat);
                GC.KeepAlive(refExportWriteFunction);
                return tError;
            }

            /// <summary>
            /// The native call may clear its local copy of the handle; the wrapper keeps the old
            /// value.
            /// </summary>
            public static JB2_Error JB2_Document_End(JB2_Compress ptDocument)
            {
                IntPtr pDocument = ptDocument.Handle;
                return JB2_Document_End(ref pDocument);
            }

            //Helper classes

            public class JB2_Compress
            {
                private IntPtr m_iHandle;
                private System.Collections.Generic.List<object> m_oGCSafeObjects;

                internal JB2_Compress(IntPtr pHandle)
                {
                    m_iHandle = pHandle;
                    m_oGCSafeObjects = new System.Collections.Generic.List<object>();
                }

                public IntPtr Handle
                {
                    get
                    {
                        return m_iHandle;
                    }
                }
                internal void AddGCSafeObject(object pObj)
                {
                    m_oGCSafeObjects.Add(pObj);
                }
                public void Close()
                {
                    m_oGCSafeObjects.Clear();
                }
            }

            public enum JB2_Bitmap_Coder : uint
            {
                MMR = 10,  // MMR bitmap cocding
                Arithmetic = 20  // Arithmetic bitmap coding
            }

            public enum JB2_Error
            {
                OK = 0,                         // no error

                Invalid_Handle = -1,            // the appropriate handle is invalid
                Callback_No_Alloc = -2,         // no allocation function has been defined
                Callback_No_Free = -3,          // no memory free function has been defined
                Callback_No_Read = -4,          // no read function has been defined
                Failure_Alloc = -5,             // the memory allocation callback function returned with an error
                Failure_Free = -6,              // the memory free callback function returned with an error
                Invalid_Pointer = -7,           // passing a null pointer
                Invalid_Property_Key = -8,      // a property has been used, which does not exist in the respective context
                Invalid_License = -9,           // the license is invalid
                Evaluation_Time_Expired = -10,  // the evaluation time for the function is expired (see api-design.chm)
                Invalid_Property_Value = -11,   // an invalid property value has been set
                Failure_Write = -12,            // the write callback function returned with an error
                Failure_Read = -13,             // the read callback function returned with an error
                Invalid_File = -14,             // an input file is malfomred
                Invalid_Number_Of_Pages = -15,  // an input file contains no or too many pages
                Invalid_Index = -16,            // an invalid index, 
                Invalid_Cache_Style = -17,      // an invalid caching style has been selected
                Invalid_Export_Format = -18,    // an invalid export format has been selected
                Invalid_Segment_Data = -19,     // invalid input or input data for a  segment
                Compression_Started = -20,      // compression is started for given image already
                Compression_Finished = -21,     // compression is finished (no lines can be passed to the library anymore)
                Not_Yet_Supported = -22,        // If you got this error code (only seen on extraordinary circumstance), please contact technical support
                Failure_Output = -23,           // the output callback function returned with an error
                Invalid_Huffman_Table_Data = -24, // invalid data for a standard huffman table

                Failure_MMR_During_Decoding = -50, // error during MMR decoding detected, results may be invalid
                Fatal = -500                    // there is an internal fatal error, if this occurs, please do contact our technical support
                                                // and tell them about this incidence 
            }

            public enum JB2_Export_Format : uint
            {
                JB2 = 10,                       // the standard stream organization according the JB2 standard
                PDF = 20,                       // the stream is organized as a PDF stream object of type "/JBIG2Decode"
                Stream_For_PDF = 100            //  the stream is organized as a JBIG2 (not JB2) file, but special so, that it can be used in PDF
            }

            public enum JB2_Match_Method : uint
            {
                None = 0,                       // no pattern matching is used (lossles)
                SPM_Class = 1,                  // strict pattern matching with classification is used (lossless)
                PMS_Fast = 2                    // pattern match and substitution is used in a very fast variant (lossy)
            }

            /// <summary>
            /// StdCall matches the library's callback convention; a mismatch would corrupt the
            /// stack.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate IntPtr JB2_Memory_Alloc_Callback(uint ulSize, IntPtr pAllocParam);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate JB2_Error JB2_Memory_Free_Callback(IntPtr pMemory, IntPtr pFreeParam);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate void JB2_Message_Callback(IntPtr pcMessage, JB2_Message_Level tLevel, IntPtr pMessageParam);
            public enum JB2_Message_Level : uint
            {
                Information = 1,
                Warning = 11,
                Error = 91
            };

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate JB2_Error JB2_Output_Callback(IntPtr pucBuffer, uint ulRow, uint ulWidth, uint ulBps, IntPtr pOutputParam);

            public enum JB2_Property_Key
            {
                Number_Of_Pages = 10,           // number of pages in the document, read-only, single page documents will return 1
                Page_Width = 11,                // width of a specific page 
                Page_Height = 12,               // height of a specific page 
                Page_Resolution_X = 13,         // resolution in x-direction of a specific page in pixel per meter 
                Page_Resolution_Y = 14,         // resolution in y-direction of a specific page in pixel per meter 
                Generic_Coder = 30,             // bitmap coding of generic regions, see JB2_Bitmap_Coder
                Generic_Template = 40,          // template of generic bitmap coding 
                Symbol_Template = 41,           // template of symbol matching and refinement 
                Symbol_Matching = 50,           // symbol matching method, see JB2_Match_Method
                Symbol_Matching_Quality = 51,   // desired quality of symbol matching, see manual
                Encoding_Mode = 60,             // JBIG2 feature set, 0=flat JBIG2, 1=extended feature set
                All_Regions_Supported = 70      // a progressively decodable file contains all regions on every level, always "true" on first layer, 
                                                // false otherwise (read only)

            }

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate uint JB2_Read_Callback(IntPtr pucBuffer, uint szPos, uint szSize, IntPtr pReadParam);

            public struct JB2_Rect
            {
                public uint ulLeft;
                public uint ulRight;
                public uint ulTop;
                public uint ulBottom;
            }

            public struct JB2_Scaling_Factor
            {
                public uint ulScaleUpFactor;
                public uint ulScaleDownFactor;
            }

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate uint JB2_Write_Callback(IntPtr pucBuffer, uint szPos, uint szSize, IntPtr pWriteParam);
        }

        #endregion

    }
}
