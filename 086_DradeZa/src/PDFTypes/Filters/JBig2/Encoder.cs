/*
 * Encodes one bitmap page as a JBIG2 stream for embedding in a PDF by driving a native JBIG2
 * library through P/Invoke. Construction runs the whole job: a compression session is started with
 * managed allocation callbacks, page properties are set, every row is converted to 1 bit per pixel
 * and fed in, and the finished document is exported through the Write callback into OutStream. The
 * JB2_Compress wrapper holds the delegates handed to native code so they stay reachable while
 * native code may call them. Work on the native library is serialised through one static lock
 * shared by every instance.
 */
using System;
using System.Runtime.InteropServices;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Filters.JBig2
{
  /// <summary>
  /// Single-use encoder: the result is ready in OutStream as soon as the constructor returns, and
  /// nothing else needs to be called.
  /// </summary>
  internal class Encoder
  {
    private PDFGraphics.Rendering.PDFBitmap m_oPDFBitmap;
    /// <summary>
    /// Session handle from JB2_Compress_Start; it also keeps the Malloc, Free and Message delegates
    /// alive until it is closed after encoding.
    /// </summary>
    private JBig2EncoderAPI.JB2_Compress m_oCompressData;
    /// <summary>
    /// Resolution in dots per inch; it sets the page resolution and chooses whether symbol matching
    /// is used.
    /// </summary>
    private int m_iDPI;

    /// <summary>
    /// Receives the exported bytes through Write; it is rewound to position 0 once encoding
    /// finishes.
    /// </summary>
    public Mirilix.Core.Utilities.IO.BBMemoryStream OutStream;

    public Encoder(PDFGraphics.Rendering.PDFBitmap pPDFBitmap,
                   int pDPI)
    {
      OutStream = new Mirilix.Core.Utilities.IO.BBMemoryStream();
      m_oPDFBitmap = pPDFBitmap;
      m_iDPI = pDPI;
      // The stream and fields must be assigned before this call, because BeginEncode reads the
      // bitmap and DPI and Write writes into OutStream.
      BeginEncode();
    }


    #region JBIG

    /// <summary>
    /// Encodes the bitmap as JBIG2 into OutStream.
    /// </summary>
    private void BeginEncode()
    {
      // JBIG does not play nice in a multithreaded environment.
      lock (s_oSyncRoot)
      {
        // A failure here throws before the try block, so the End calls in the catch below run only
        // for failures after the session exists.
        var tErr = JBig2EncoderAPI.JB2_Compress_Start(out m_oCompressData,
                Malloc, IntPtr.Zero, Free, IntPtr.Zero, Message, IntPtr.Zero);
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          throw new Exception("JPX Error (Compress Start): " + tErr.ToString());
        }

        // From here on, any exception ends the compression and its document before being rethrown,
        // so the native session is released on failure.
        try
        {
        tErr = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle,
          JBig2EncoderAPI.JB2_Property_Key.Page_Width, (uint)m_oPDFBitmap.Width);
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          throw new Exception("JB2 Error (Set Width): " + tErr.ToString());
        }

        tErr = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle,
          JBig2EncoderAPI.JB2_Property_Key.Page_Height, (uint)m_oPDFBitmap.Height);
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          throw new Exception("JB2 Error (Set Height): " + tErr.ToString());
        }

        // The library takes resolution per metre, so DPI is multiplied by the number of inches in
        // a metre; for 300 DPI that is 300 * 39.37008 = 11811.024, truncated to 11811.
        tErr = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle,
          JBig2EncoderAPI.JB2_Property_Key.Page_Resolution_X,
          (uint)(m_iDPI * 39.37008f));
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          throw new Exception("JB2 Error (Set Resolution X): " + tErr.ToString());
        }

        tErr = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle,
          JBig2EncoderAPI.JB2_Property_Key.Page_Resolution_Y,
          (uint)(m_iDPI * 39.37008f));
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          throw new Exception("JB2 Error (Set Resolution Y): " + tErr.ToString());
        }

        tErr = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle,
          JBig2EncoderAPI.JB2_Property_Key.Generic_Coder,
          (uint)JBig2EncoderAPI.JB2_Bitmap_Coder.Arithmetic);
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          throw new Exception("JB2 Error (Set Generic Coder): " + tErr.ToString());
        }

        tErr = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle,
          JBig2EncoderAPI.JB2_Property_Key.Generic_Template, 0);
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          throw new Exception("JB2 Error (Set Generic Template): " + tErr.ToString());
        }

        // The 300 DPI threshold picks both the match method and the encoding mode below: 300 gives
        // SPM_Class with mode 1, while 299 gives None with mode 0.
        var useMatching = m_iDPI >= 300;
        var match = useMatching ? JBig2EncoderAPI.JB2_Match_Method.SPM_Class : JBig2EncoderAPI.JB2_Match_Method.None;

        tErr = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle,
          JBig2EncoderAPI.JB2_Property_Key.Symbol_Matching, (uint)match);
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          throw new Exception("JB2 Error (Set Symbol Matching): " + tErr.ToString());
        }

        tErr = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle,
          JBig2EncoderAPI.JB2_Property_Key.Symbol_Matching_Quality, (uint)5);
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          throw new Exception("JB2 Error (Set Symbol Matching Quality): " + tErr.ToString());
        }

        tErr = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle,
          JBig2EncoderAPI.JB2_Property_Key.Symbol_Template, 0);
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          throw new Exception("JB2 Error (Set Symbol Template): " + tErr.ToString());
        }

        var encodingMode = useMatching ? 1 : 0;
        tErr = JBig2EncoderAPI.JB2_Compress_Set_Property(m_oCompressData.Handle,
          JBig2EncoderAPI.JB2_Property_Key.Encoding_Mode, (uint)encodingMode);
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          throw new Exception("JB2 Error (Set Encoding Mode): " + tErr.ToString());
        }

        // One unmanaged row buffer of this stride is reused for every line and freed in the
        // finally block even if a line fails.
        int lStride = PDFGraphics.Rendering.PDFBitmap.StrideSize(m_oPDFBitmap.Width,
          PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed);
        IntPtr lRow = Marshal.AllocHGlobal(lStride);
        try
        {
          byte[] lBytes = new byte[lStride];

          for (int i = 0; i < m_oPDFBitmap.Height; i++)
          {
            // The returned array replaces lBytes and must hold at least lStride bytes, because
            // Marshal.Copy copies exactly lStride bytes from it.
            lBytes = m_oPDFBitmap.ConvertPixelFormatRow(lBytes, PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed, i);
            for (int j = 0; j < lBytes.Length; j++)
            {
              // Every bit of the converted row is flipped, so set and clear pixels swap before the
              // row reaches the encoder.
              lBytes[j] = (byte)(~lBytes[j]);
            }
            Marshal.Copy(lBytes, 0, lRow, lStride);
            // Rows are passed top to bottom, one call per row, so the library receives exactly
            // Height lines.
            tErr = JBig2EncoderAPI.JB2_Compress_Line(m_oCompressData.Handle, lRow);
            if (tErr != JBig2EncoderAPI.JB2_Error.OK)
            {
              throw new Exception("JB2 Error (Compress Line): " + tErr.ToString());
            }
          }
        }
        finally
        {
          Marshal.FreeHGlobal(lRow);
        }
        }
        catch
        {
          // Ending the compression yields a document handle that must also be ended; both release
          // native state before the original exception propagates.
          JBig2EncoderAPI.JB2_Compress_End(m_oCompressData, out JBig2EncoderAPI.JB2_Compress lFailedDocument);
          JBig2EncoderAPI.JB2_Document_End(lFailedDocument);
          throw;
        }

        // Ending the compression turns the session into a document that can be exported; after
        // this the session handle is no longer used for compression.
        tErr = JBig2EncoderAPI.JB2_Compress_End(m_oCompressData,
                                                out JBig2EncoderAPI.JB2_Compress lDocument);
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          throw new Exception("JB2 Error (Compress End): " + tErr.ToString());
        }

        // Stream_For_PDF asks for the export form meant for a PDF stream; the library pushes bytes
        // through Write, which places each chunk at the position it gives.
        tErr = JBig2EncoderAPI.JB2_Document_Export_Document(lDocument, Write,
          IntPtr.Zero, JBig2EncoderAPI.JB2_Export_Format.Stream_For_PDF);
        if (tErr != JBig2EncoderAPI.JB2_Error.OK)
        {
          // The document is ended before throwing so its native memory is released on a failed
          // export.
          JBig2EncoderAPI.JB2_Document_End(lDocument);
          throw new Exception("JB2 Error (Export Document): " + tErr.ToString());
        }

        JBig2EncoderAPI.JB2_Document_End(lDocument);
        // Close only clears the kept delegates; the native document was already ended on the
        // previous line.
        lDocument.Close();
      }

      // Runs after the lock is released and only on success; once cleared, the Malloc, Free and
      // Message delegates are no longer held by the session.
      m_oCompressData.Close();

      //Seek back to the beginning of the stream
      OutStream.Seek(0, System.IO.SeekOrigin.Begin);
    }

    /// <summary>
    /// Static, so encoders on different threads never call into the native library at the same
    /// time.
    /// </summary>
    private static object s_oSyncRoot = new object();

    /// <summary>
    /// Allocation callback for the library; memory comes from the process heap and must be returned
    /// through Free.
    /// </summary>
    private static IntPtr Malloc(uint ulSize, IntPtr lMallocParam)
    {
      return Marshal.AllocHGlobal((int)ulSize);
    }

    /// <summary>
    /// Releases memory handed out by Malloc and always reports success to the library.
    /// </summary>
    private static JBig2EncoderAPI.JB2_Error Free(IntPtr pMemory, IntPtr lFreeParam)
    {
      Marshal.FreeHGlobal(pMemory);

      return JBig2EncoderAPI.JB2_Error.OK;
    }

    /// <summary>
    /// Library messages are accepted and discarded, so information, warnings and errors from the
    /// native side are not reported.
    /// </summary>
    private static void Message(IntPtr pcMessage, JBig2EncoderAPI.JB2_Message_Level tLevel, IntPtr pMessageParam)
    {
    }

    /// <summary>
    /// Instance method so the delegate made from it writes into this encoder's OutStream; the
    /// library may give any position, and the stream seeks there before writing.
    /// </summary>
    private unsafe uint Write(IntPtr pucBuffer, uint szPos, uint szSize, IntPtr pWriteParam)
    {
      uint ulBytesWritten = 0;
      try
      {
        var bptr = (byte*)pucBuffer.ToPointer();
        // Seeking before each chunk lets the library write chunks out of order or overwrite
        // earlier bytes.
        OutStream.Seek(szPos, System.IO.SeekOrigin.Begin);
        for (ulong i = 0; i < szSize; i++)
        {
          OutStream.WriteByte(*bptr++);
          ulBytesWritten++;
        }
      }
      catch (Exception e)
      {
        PDFUtil.Report.Err(e);
      }
      // After an exception only the bytes written so far are counted, so the library sees fewer
      // bytes than szSize and the error is logged rather than thrown.
      return ulBytesWritten;
    }

    /// <summary>
    /// Raw externs take IntPtr for handles and callbacks; the managed overloads with the same names
    /// wrap them, turning delegates into function pointers and handles into JB2_Compress objects.
    /// </summary>
    internal static class JBig2EncoderAPI
    {
      /// <summary>
      /// Name of the native DLL that DllImport loads at the first call into any of these functions.
      /// </summary>
      const string JB2_LIB = "Mirilix JBIG2 Library.dll";

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Common_Get_License_Expiry_Date(UInt32 ulNum1, UInt32 ulNum2, IntPtr pucDay, IntPtr pucMonth, IntPtr pusYear);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Common_Get_License_Level(UInt32 ulNum1, UInt32 ulNum2, IntPtr pucLevel);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Compress_Start(out IntPtr ptCompress, IntPtr refAllocFunction, IntPtr pAllocParam, IntPtr refFreeFunction, IntPtr pFreeParam, IntPtr refMessageFunction, IntPtr pMessageParam);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Compress_Set_License(IntPtr tCompress, UInt32 ulNum1, UInt32 ulNum2);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Compress_Set_Property(IntPtr tCompress, JB2_Property_Key tProperty, UInt32 ulValue);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Compress_Get_Property(IntPtr tCompress, JB2_Property_Key tProperty, ref IntPtr pulValue);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Compress_Line(IntPtr tCompress, IntPtr pucBuffer);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Compress_End(ref IntPtr ptCompress, ref IntPtr ptDocument);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Document_Start(ref IntPtr ptDocument, IntPtr refAllocFunction, IntPtr pAllocParam, IntPtr refFreeFunction, IntPtr pFreeParam, IntPtr refReadFunction, IntPtr pReadParam, IntPtr refMessageFunction, IntPtr pMessageParam);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Document_Set_License(IntPtr tDocument, UInt32 ulNum1, UInt32 ulNum2);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Document_Set_Page(IntPtr tDocument, UInt32 ulPageIndex);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Document_Get_Property(IntPtr tDocument, JB2_Property_Key tProperty, ref IntPtr pulValue);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Document_Decompress_Page(IntPtr tDocument, JB2_Scaling_Factor tScale, JB2_Rect tRect, IntPtr refPageOutputFunction, IntPtr pPageOutputParam);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Document_Export_Document(IntPtr tDocument, IntPtr refExportWriteFunction, IntPtr pExportWriteParam, JB2_Export_Format tExportFormat);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Document_Export_Page(IntPtr tDocument, UInt32 ulPageIndex, IntPtr refExportWriteFunction, IntPtr pExportWriteParam, JB2_Export_Format tExportFormat);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Document_Insert_Page(IntPtr tDocument, UInt32 ulIndex, IntPtr tSource, UInt32 ulSourceIndex);

      [DllImport(JB2_LIB, CallingConvention = CallingConvention.Winapi)]
      public static extern JB2_Error JB2_Document_End(ref IntPtr ptDocument);

      /// <summary>
      /// A null delegate becomes IntPtr.Zero; each non-null delegate is added to the returned
      /// wrapper so it stays reachable for as long as that wrapper keeps it.
      /// </summary>
      public static JB2_Error JB2_Compress_Start(out JB2_Compress ptCompress, JB2_Memory_Alloc_Callback refAllocFunction, IntPtr pAllocParam, JB2_Memory_Free_Callback refFreeFunction, IntPtr pFreeParam, JB2_Message_Callback refMessageFunction, IntPtr pMessageParam)
      {
        IntPtr refAllocFunctionPtr = IntPtr.Zero;
        if (refAllocFunction != null)
        {
          refAllocFunctionPtr = Marshal.GetFunctionPointerForDelegate<JB2_Memory_Alloc_Callback>(refAllocFunction);
        }
        IntPtr refFreeFunctionPtr = IntPtr.Zero;
        if (refFreeFunction != null)
        {
          refFreeFunctionPtr = Marshal.GetFunctionPointerForDelegate<JB2_Memory_Free_Callback>(refFreeFunction);
        }
        IntPtr refMessageFunctionPtr = IntPtr.Zero;
        if (refMessageFunction != null)
        {
          refMessageFunctionPtr = Marshal.GetFunctionPointerForDelegate<JB2_Message_Callback>(refMessageFunction);
        }

        // The native call writes the session pointer here, and the wrapper is built from it
        // whatever error code comes back.
        IntPtr compressPointer = IntPtr.Zero;
        var oRet = JB2_Compress_Start(out compressPointer, refAllocFunctionPtr, pAllocParam, refFreeFunctionPtr, pFreeParam, refMessageFunctionPtr, pMessageParam);
        ptCompress = new JB2_Compress(compressPointer);
        if (refAllocFunction != null)
        {
          ptCompress.AddGCSafeObject(refAllocFunction);
        }
        if (refFreeFunction != null)
        {
          ptCompress.AddGCSafeObject(refFreeFunction);
        }
        if (refMessageFunction != null)
        {
          ptCompress.AddGCSafeObject(refMessageFunction);
        }
        return oRet;
      }

      /// <summary>
      /// Used for both success and failure paths; the returned document shares the JB2_Compress
      /// wrapper type but starts with an empty keep-alive list.
      /// </summary>
      public static JB2_Error JB2_Compress_End(JB2_Compress ptCompress, out JB2_Compress ptDocument)
      {
        IntPtr documentPtr = IntPtr.Zero;
        IntPtr compressPtr = ptCompress.Handle;
        // compressPtr is a local copy, so any value the native call writes back into it is not
        // passed to the caller; only the document pointer is returned.
        var oRet = JB2_Compress_End(ref compressPtr, ref documentPtr);
        ptDocument = new JB2_Compress(documentPtr);
        return oRet;
      }

      /// <summary>
      /// The write delegate is not stored in any wrapper, so it only needs to survive this single
      /// export call.
      /// </summary>
      public static JB2_Error JB2_Document_Export_Document(JB2_Compress tDocument, JB2_Write_Callback refExportWriteFunction, IntPtr pExportWriteParam, JB2_Export_Format tExportFormat)
      {
        IntPtr refExportWriteFunctionPtr = IntPtr.Zero;
        if (refExportWriteFunction != null)
        {
          refExportWriteFunctionPtr = Marshal.GetFunctionPointerForDelegate<JB2_Write_Callback>(refExportWriteFunction);
        }

        var oRet = JB2_Document_Export_Document(tDocument.Handle, refExportWriteFunctionPtr, pExportWriteParam, tExportFormat);
        // Keeps the delegate reachable until the native export has returned, so its function
        // pointer stays valid while the library may still call it.
        GC.KeepAlive(refExportWriteFunction);
        return oRet;
      }

      /// <summary>
      /// Passes a copy of the handle by reference, so the JB2_Compress object keeps its old handle
      /// value after the document is ended.
      /// </summary>
      public static JB2_Error JB2_Document_End(JB2_Compress ptDocument)
      {
        IntPtr documentPtr = ptDocument.Handle;
        return JB2_Document_End(ref documentPtr);
      }

      /// <summary>
      /// Wraps either a compression session or a document handle; it does not release native memory
      /// itself.
      /// </summary>
      public class JB2_Compress
      {
        private IntPtr m_iHandle;
        /// <summary>
        /// Delegates whose function pointers were given to native code; holding them here stops the
        /// garbage collector from collecting them.
        /// </summary>
        private System.Collections.Generic.List<Object> m_oGCSafeObjects;

        internal JB2_Compress(IntPtr pHandle)
        {
          m_iHandle = pHandle;
          m_oGCSafeObjects = new System.Collections.Generic.List<Object>();
        }

        public IntPtr Handle
        {
          get { return m_iHandle; }
        }

        internal void AddGCSafeObject(Object pObj)
        {
          m_oGCSafeObjects.Add(pObj);
        }

        /// <summary>
        /// Only drops the kept delegates; the native handle must be ended through the API
        /// functions, and Close should come after the library no longer calls back.
        /// </summary>
        public void Close()
        {
          m_oGCSafeObjects.Clear();
        }
      }

      public enum JB2_Bitmap_Coder : uint
      {
        MMR = 10,
        Arithmetic = 20,
      }

      /// <summary>
      /// Numeric values must match the codes returned by the native library; every value except OK
      /// is an error.
      /// </summary>
      public enum JB2_Error : int
      {
        OK = 0,
        Invalid_Handle = -1,
        Callback_No_Alloc = -2,
        Callback_No_Free = -3,
        Callback_No_Read = -4,
        Failure_Alloc = -5,
        Failure_Free = -6,
        Invalid_Pointer = -7,
        Invalid_Property_Key = -8,
        Invalid_License = -9,
        Evaluation_Time_Expired = -10,
        Invalid_Property_Value = -11,
        Failure_Write = -12,
        Failure_Read = -13,
        Invalid_File = -14,
        Invalid_Number_Of_Pages = -15,
        Invalid_Index = -16,
        Invalid_Cache_Style = -17,
        Invalid_Export_Format = -18,
        Invalid_Segment_Data = -19,
        Compression_Started = -20,
        Compression_Finished = -21,
        Not_Yet_Supported = -22,
        Failure_Output = -23,
        Invalid_Huffman_Table_Data = -24,

        Failure_MMR_During_Decoding = -50,

        Fatal = -500,
      }

      public enum JB2_Export_Format : uint
      {
        JB2 = 10,
        PDF = 20,
        Stream_For_PDF = 100,
      }

      public enum JB2_Match_Method : uint
      {
        None = 0,
        SPM_Class = 1,
        PMS_Fast = 2,
      }

      /// <summary>
      /// Callback delegates use StdCall to match the Winapi convention declared on the imports.
      /// </summary>
      [UnmanagedFunctionPointer(CallingConvention.StdCall)]
      public delegate IntPtr JB2_Memory_Alloc_Callback(UInt32 ulSize, IntPtr pAllocParam);

      [UnmanagedFunctionPointer(CallingConvention.StdCall)]
      public delegate JB2_Error JB2_Memory_Free_Callback(IntPtr pMemory, IntPtr pFreeParam);

      [UnmanagedFunctionPointer(CallingConvention.StdCall)]
      public delegate void JB2_Message_Callback(IntPtr pcMessage, JB2_Message_Level tLevel, IntPtr pMessageParam);

      public enum JB2_Message_Level : uint
      {
        Information = 1,
        Warning = 11,
        Error = 91,
      }

      [UnmanagedFunctionPointer(CallingConvention.StdCall)]
      public delegate JB2_Error JB2_Output_Callback(IntPtr pucBuffer, UInt32 ulRow, UInt32 ulWidth, UInt32 ulBps, IntPtr pOutputParam);

      public enum JB2_Property_Key
      {
        Number_Of_Pages = 10,
        Page_Width = 11,
        Page_Height = 12,
        Page_Resolution_X = 13,
        Page_Resolution_Y = 14,
        Generic_Coder = 30,
        Generic_Template = 40,
        Symbol_Template = 41,
        Symbol_Matching = 50,
        Symbol_Matching_Quality = 51,
        Encoding_Mode = 60,
        All_Regions_Supported = 70
      }

      [UnmanagedFunctionPointer(CallingConvention.StdCall)]
      public delegate UInt32 JB2_Read_Callback(IntPtr pucBuffer, UInt32 szPos, UInt32 szSize, IntPtr pReadParam);

      /// <summary>
      /// Passed by value to Decompress_Page, so field order and the 32-bit field types define the
      /// layout the native side reads.
      /// </summary>
      public struct JB2_Rect
      {
        public UInt32 ulLeft;
        public UInt32 ulRight;
        public UInt32 ulTop;
        public UInt32 ulBottom;
      }

      public struct JB2_Scaling_Factor
      {
        public UInt32 ulScaleUpFactor;
        public UInt32 ulScaleDownFactor;
      };

      /// <summary>
      /// Same signature as the read callback; the return value is the number of bytes actually
      /// written.
      /// </summary>
      [UnmanagedFunctionPointer(CallingConvention.StdCall)]
      public delegate UInt32 JB2_Write_Callback(IntPtr pucBuffer, UInt32 szPos, UInt32 szSize, IntPtr pWriteParam);
    }
    #endregion
  }
}
