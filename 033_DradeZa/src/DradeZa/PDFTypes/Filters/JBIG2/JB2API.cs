using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace DradeZa.PDFTypes.Filters.JBIG2
{
    /// <summary>
    /// Contains definitions and functions to interact with "Mirilix JBIG2 Library.dll"
    /// </summary>
    internal static class JB2API
    {
        #region Nested Types

        #region Enums

        /// <summary>
        /// This enumeration defines the available bitmap coders for compression and decompression.
        /// </summary>
        public enum JB2_Bitmap_Coder : uint
        {
            /// <summary>
            /// Fast & standardized.
            /// </summary>
            MMR = 10,
            /// <summary>
            /// Slow & inofficial.
            /// NOTE: The encoding mode must be "Lossless_System" or "Lossy_System" if used in conjunction with a symbol matching method.
            /// </summary>
            Arithmetic = 20
        }

        /// <summary>
        /// This enumeration is used to judge the error types of returned JBIG2 errors.
        /// </summary>
        public enum JB2_Error : int
        {
            /// <summary>
            /// The numeric values must match the native library's error codes exactly, because
            /// results are returned straight from native calls.
            /// </summary>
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
            Fatal = -500
        }

        /// <summary>
        /// This enumeration defines the available file export formats.
        /// </summary>
        public enum JB2_Export_Format : uint
        {
            /// <summary>
            /// Passed to the native export functions as is, so the values must not be renumbered.
            /// </summary>
            JB2 = 10,
            PDF = 20,
            Stream_For_PDF = 100
        }

        /// <summary>
        /// This enumeration defines the available symbol matching methods while compressing.
        /// </summary>
        public enum JB2_Match_Method : uint
        {
            /// <summary>
            /// Values are passed to the native library through JB2_Compress_Set_Property, so they
            /// must keep these numbers.
            /// </summary>
            None = 0,
            SPM_Class = 1,
            PMS_Fast = 2
        }

        /// <summary>
        /// This are the available message types sent by the message callback.
        /// </summary>
        public enum JB2_Message_Level : uint
        {
            /// <summary>
            /// Received from the native message callback, so the values must match the library's
            /// levels.
            /// </summary>
            Information = 1,
            Warning = 11,
            Error = 91
        }

        /// <summary>
        /// This enumeration defines the available document propert keys which are available for the compression and decompression API functions
        /// and specifies the data type to be used for the pointers of these functions API.
        /// For document properties of number type the data type is a pointer to a 32 bit unsigned integer. For document properties of boolean type the data type is a pointer
        /// to a 32 bit signed integer which is incremented for every true value and decremented for every false value.
        /// </summary>
        public enum JB2_Property_Key : int
        {
            /// <summary>
            /// Attention: Read-only, supported by information system and the decompressor.
            /// </summary>
            Number_Of_Pages = 10,

            /// <summary>
            /// Attention: Read-only, supported by information system, the decompressor, and the compressor.
            /// </summary>
            Page_Width = 11,

            /// <summary>
            /// Attention: Read-only, supported by information system, the decompressor, and the compressor.
            /// </summary>
            Page_Height = 12,

            /// <summary>
            /// Attention: Read-only, supported the decompressor, and the compressor.
            /// </summary>
            Page_Resolution_X = 13,

            /// <summary>
            /// Attention: Read-only, supported, the decompressor, and the compressor.
            /// </summary>
            Page_Resolution_Y = 14,

            /// <summary>
            /// Attention: Read/Write, used to force the generic coder to use (See the JB2_Bitmap_Coder enumeration).
            /// </summary>
            Generic_Coder = 30,

            /// <summary>
            /// Attention: Read/Write, used to determine the generic template to use for the arithmetic generic coder.
            /// </summary>
            Generic_Template = 40,

            /// <summary>
            /// Attention: Read/Write, used to determine the generic template to use for symbol matching.
            /// </summary>
            Symbol_Template = 41,

            /// <summary>
            /// Attention: Read/Write, used to force the compressor to use a specific
            /// repeated-symbols method (see the JB2_Match_Method enumeration).
            /// </summary>
            Symbol_Matching = 50,

            /// <summary>
            /// Attention: Read/Write, used to set the similarity measure for the repeated-symbols method.
            /// </summary>
            Symbol_Matching_Quality = 51,

            /// <summary>
            /// Attention: Read/Write, used to set the encoding mode as defined in JBIG2 (i.e. 'Generic',
            /// 'Lossless Symbol', 'Lossy Symbol'). You can also use Lossless_System and
            /// Lossy_System for additional generic algorithms, provided by the JB2 Compress library.
            /// MMR and Arithmetic encoding are considered as 'Generic'.
            /// </summary>
            Encoding_Mode = 60,

            /// <summary>
            /// Attention: Read-only; 'true' for all supported features. 'false' for watermarked DLLs: many
            /// API functions will still return 'Invalid License' for unsupported features.
            /// </summary>
            All_Regions_Supported = 70
        }
        #endregion Enums

        #region Structures
        /// <summary>
        /// A rectangular region of a page.
        /// </summary>
        public struct JB2_Rect
        {
            /// <summary>
            /// The fields are laid out sequentially and passed by value to native code. Their order
            /// and uint size must match the native rectangle.
            /// </summary>
            public uint ulLeft;
            public uint ulRight;
            public uint ulTop;
            public uint ulBottom;
        }

        /// <summary>
        /// The scaling applied while decompressing a page.
        /// </summary>
        public struct JB2_Scaling_Factor
        {
            /// <summary>
            /// Passed by value to JB2_Document_Decompress_Page, so the field order must match the
            /// native structure.
            /// </summary>
            public uint ulScaleUpFactor;
            public uint ulScaleDownFactor;
        }
        #endregion Structures

        #region Special Types
        /// <summary>
        /// Collects meta data and objects related to JBIG2 compression.
        /// </summary>
        public class JB2_Compress
        {
            #region Fields
            /// <summary>
            /// The native handle is stored as given. This class never frees it, so ending the
            /// handle is up to the caller through the End functions.
            /// </summary>
            private IntPtr m_Handle;
            /// <summary>
            /// Holds references to the delegates whose function pointers were passed to native
            /// code. Marshal.GetFunctionPointerForDelegate does not keep a delegate alive, so
            /// without this list the garbage collector could collect a delegate while the library
            /// can still call it.
            /// </summary>
            private List<object> m_objKeepalive;
            #endregion Fields

            #region Constructors
            internal JB2_Compress(IntPtr pHandle)
            {
                this.m_Handle = pHandle;
                this.m_objKeepalive = new List<object>();
            }
            #endregion Constructors

            #region Properties
            /// <summary>
            /// Pointer to a opaque pointer to the compression state.
            /// </summary>
            public IntPtr Handle
            {
                get { return this.m_Handle; }
            }
            #endregion Properties

            #region Methods

            /// <summary>
            /// Call this for every delegate handed to native code through this handle.
            /// </summary>
            internal void Add(object objObject)
            {
                this.m_objKeepalive.Add(objObject);
            }
            #endregion Methods

            #region Functions
            /// <summary>
            /// Only releases the kept delegates. It does not end the native handle. After Close,
            /// the library must not call any callback registered through this handle, so end the
            /// native handle first.
            /// </summary>
            public void Close()
            {
                this.m_objKeepalive.Clear();
            }
            #endregion Functions
        }
        #endregion Special Types

        #region Delegates
        /// <summary>
        /// This callback should allocate memory. It should only call function allowed by the JBIG2
        /// library - not the ANSI C library and definetely not any file operations!
        /// </summary>
        /// <param name="ulSize">The size in bytes the function is asked to allocate</param>
        /// <param name="pAllocParam">A pointer to a user defined object, such as an object for application state.</param>
        /// <returns>PTR to memory</returns>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate IntPtr JB2_Memory_Alloc_Callback(UInt32 ulSize, IntPtr pAllocParam);

        /// <summary>
        /// This callback should free memory. It should only call functions allowed by the JBIG2
        /// library - not the ANSI C library.
        /// </summary>
        /// <param name="pMemory">The memory to be freed.</param>
        /// <param name="pFreeParam">A pointer to a user defined object, such as an object for application state.</param>
        /// <returns></returns>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate JB2_Error JB2_Memory_Free_Callback(IntPtr pMemory, IntPtr pFreeParam);

        /// <summary>
        /// JBIG2 messages will be delivered to this callback function; they indicate functional
        /// or technical problems that were encountered while using the API.
        /// Since nested function calls can be performed it is discourage to call JB2 API functions from this callback.
        /// </summary>
        /// <param name="pcMessage">Message string in SBYTE format.</param>
        /// <param name="tLevel">The message's level / severity.</param>
        /// <param name="pMessageParam">A pointer to a user defined object, such as an object for application state.</param>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void JB2_Message_Callback(IntPtr pcMessage, JB2_Message_Level tLevel, IntPtr pMessageParam);

        /// <summary>
        /// A function to output decompressed, uncompressed or compressed data to.
        /// </summary>
        /// <param name="pucBuffer">Pointer to the current row of data (1:48.25k:1, 1: 16k:8, or 3:88k:24 depending on the buffer, and the actual data position).</param>
        /// <param name="ulRow">The row to be decompressed. Rows can only be read sequentially.</param>
        /// <param name="ulWidth">Width (1:48.25k:1, 1:16k:8, or 3:88k:24 depending on the buffer).</param>
        /// <param name="ulBps">Bits per sample. Either 1 (portable bitmap, 88k), 8 (portable gray map 16k), or 24 (portable pixel map, 48.25k).</param>
        /// <param name="pOutputParam">A user defined pointer which was supplied to the function that lead to this callback.</param>
        /// <returns>OK (JB2_Error_Code.OK) if no error occurred; or Failure_Output
        /// (JB2_Error_Code.Failure_Output) if during the execution of output callback an error occurred.</returns>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate JB2_Error JB2_Output_Callback(IntPtr pucBuffer, UInt32 ulRow, UInt32 ulWidth, UInt32 ulBps, IntPtr pOutputParam);

        /// <summary>
        ///This callback should read data from some kind of device. The data is read at the
        ///byte offset within the device or data stream specified by %szPos. The number of
        ///bytes read should be the same as the number of bytes requested - unless the end
        ///of the device or data stream is encountered or an error occurs.
        ///It is possible that the engine requests an offset out of bounds.
        ///</summary>
        ///<param name="pucBuffer">The buffer where data must be copied.</param>
        ///<param name="szPos">Read position. The starting offset from where data must be read.</param>
        ///<param name="szSize">Size. The number of bytes to read (needs to be > 0).</param>
        ///<param name="pReadParam">A pointer to a user defined object, such as an object for
        ///application state. For example, callbacks could use this parameter to
        ///give the largest possible stream size.</param>
        ///
        ///<returns>
        ///Causes:
        ///     * The requested number of bytes could be read.
        ///     * The end of the device or data stream was reached, rendering the request
        ///        unpossible.
        ///     * An error occurred in which case the return code has to be zero.
        ///Code:
        ///The number of bytes read (either size or less).
        ///Zero (0) on end of stream or an error occurred.
        ///</returns>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate UInt32 JB2_Read_Callback(IntPtr pucBuffer, UInt32 szPos, UInt32 szSize, IntPtr pReadParam);

        /// <summary>
        /// A callback to write data from some kind of device.
        /// Attention: The write callback specified in Decompress_Firstpage muster support
        /// arbitrary write operations, i.e. data may be written multiple times in
        /// order to get results such as in "Per-segment decoding of segmented
        /// JBIG2 Code Streams".
        /// </summary>
        /// <param name="pucBuffer">The buffer where the data resides.</param>
        /// <param name="szPos">The byte where to start writing (from 0 to end).</param>
        /// <param name="szSize">The total length of the data to write.</param>
        /// <param name="pWriteParam">
        /// A pointer to an integer in memory where the supplied write function increments
        /// its value by the number of bytes written. The pointer is a good place to point to a document
        /// object that tracks the user's progress in outputting the stream. (Please note that the data
        /// might be exported in arbitrary chunks.) In the case of exporting JBIG2 streams, the export
        /// engine no longer needs the pWriteParam pointer and may place anything there. The user has the
        /// chance to "reinterpret" this pointer later via double dereferencing the program code for
        /// the return function.
        /// </param>
        /// <returns></returns>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate UInt32 JB2_Write_Callback(IntPtr pucBuffer, UInt32 szPos, UInt32 szSize, IntPtr pWriteParam);
        #endregion Delegates

        #endregion Nested Types

        #region API Functions

        #region System functions
        /// <summary>
        /// Gets the expiry time license key, if it has been set.
        /// This may be useful to software developers in conjunction with automatic
        /// license renewal mechanisms in product installations. For higher levels it
        /// may be required to fully process a given product's documents to see
        /// whether features are still supported in the future beyond a nearby renewal.
        /// </summary>
        /// <param name="ulNum1">The first decimal part of the license key to query.</param>
        /// <param name="ulNum2">The second decimal part of the license key to query.</param>
        /// <param name="pucDay">The pointer to unsigned char which receives the day.</param>
        /// <param name="pucMonth">The pointer to unsigned char which receives the month.</param>
        /// <param name="pusYear">The pointer to unsigned short which receives the year (complete form excl. mod 1 4 0).</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Common_Get_License_Expiry_Date(UInt32 ulNum1, UInt32 ulNum2, IntPtr pucDay, IntPtr pucMonth, IntPtr pusYear);

        /// <summary>
        /// Gets the license level (power of license key) of a specific license key.
        /// Attention: This function does not support liceses with major revision 0 and unexpired licenses beginning 2008. In this case, the
        /// function will return the ERR_INVALID_LICENSE code. Please, use the new JB2_Common_Get_License_Expiry_Date and the
        /// new licenses.
        /// </summary>
        /// <param name="ulNum1">The first decimal part of the license key to query.</param>
        /// <param name="ulNum2">The second decimal part of the license key to query.</param>
        /// <param name="pucLevel">The pointer to unsigned char which receives the license level (0 = Invalid, 1 = Basic, 3 = Pro, 4 = Server).</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Common_Get_License_Level(UInt32 ulNum1, UInt32 ulNum2, IntPtr pucLevel);
        #endregion System functions

        #region Compression functions

        /// <summary>
        /// Starts the generation of a new JBIG2 document using the supplied callbacks
        /// for memory management (alloc/free), messages, and maybe other callbacks.
        /// Attention: If you provide a write_callback routine, it is registered automatically with
        /// the API functions for writing data between the start.
        /// </summary>
        /// <param name="ptCompress">Pointer to the compression handle.</param>
        /// <param name="refAllocFunction">The pointer of the alloc callback function used by the library to allocate memory.</param>
        /// <param name="pAllocParam">A user defined pointer to an object that could stand for example for the application state</param>
        /// <param name="refFreeFunction">The pointer of the free callback function used by the library to free an allocated memory space.</param>
        /// <param name="pFreeParam">A user defined pointer to an object that could stand for example for the application state.</param>
        /// <param name="refMessageFunction">The pointer of the message callback function used to deliver error messages from the library (pass handle NULL to discard messages).</param>
        /// <param name="pMessageParam">A user defined pointer to an object that could stand for example for the application state</param>
        /// <returns>See JB2_Error_Code enum for success or error code on error.</returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Compress_Start(out IntPtr ptCompress, IntPtr refAllocFunction, IntPtr pAllocParam, IntPtr refFreeFunction, IntPtr pFreeParam, IntPtr refMessageFunction, IntPtr pMessageParam);

        /// <summary>
        /// Starts the generation of a new JBIG2 document using the supplied callbacks
        /// for memory management (alloc/free), messages, and maybe other callbacks.
        /// Attention: If you provide a write_callback routine, it is registered automatically with
        /// the API functions for writing data between the start.
        /// </summary>
        /// <param name="ptCompress">Pointer to the compression handle.</param>
        /// <param name="refAllocFunction">The reference of the alloc callback function used by the library to allocate memory.</param>
        /// <param name="pAllocParam">A user defined pointer to an object that could stand for example for the application state</param>
        /// <param name="refFreeFunction">The reference of the free callback function used by the library to free an allocated memory space.</param>
        /// <param name="pFreeParam">A user defined pointer to an object that could stand for example for the application state.</param>
        /// <param name="refMessageFunction">The reference of the message callback function used to deliver error messages from the library (pass handle NULL to discard messages).</param>
        /// <param name="pMessageParam">A user defined pointer to an object that could stand for example for the application state</param>
        /// <returns>See JB2_Error_Code enum for success or error code on error.</returns>
        public static JB2_Error JB2_Compress_Start(out JB2_Compress ptCompress, JB2_Memory_Alloc_Callback refAllocFunction, IntPtr pAllocParam, JB2_Memory_Free_Callback refFreeFunction, IntPtr pFreeParam, JB2_Message_Callback refMessageFunction, IntPtr pMessageParam)
        {
            #region Pointer Resolution
            // A null delegate is passed as a null function pointer, which the library accepts
            // where a callback is optional.
            IntPtr ptrAllocFunction = IntPtr.Zero;
            if (refAllocFunction != null)
            { ptrAllocFunction = Marshal.GetFunctionPointerForDelegate(refAllocFunction); }

            IntPtr ptrFreeFunction = IntPtr.Zero;
            if (refFreeFunction != null)
            { ptrFreeFunction = Marshal.GetFunctionPointerForDelegate(refFreeFunction); }

            IntPtr ptrMessageFunction = IntPtr.Zero;
            if (refMessageFunction != null)
            { ptrMessageFunction = Marshal.GetFunctionPointerForDelegate(refMessageFunction); }
            #endregion Pointer Resolution

            IntPtr ptrCompress = IntPtr.Zero;
            // The wrapper is built whether or not the call succeeded. On failure, check the result
            // before using the handle.
            JB2_Error result = JB2_Compress_Start(out ptrCompress, ptrAllocFunction, pAllocParam, ptrFreeFunction, pFreeParam, ptrMessageFunction, pMessageParam);
            ptCompress = new JB2_Compress(ptrCompress);
            // The delegates are stored on the wrapper only after the native call. The caller's
            // arguments keep them alive during the call itself.
            if (refAllocFunction != null)
            { ptCompress.Add(refAllocFunction); }
            if (refFreeFunction != null)
            { ptCompress.Add(refFreeFunction); }
            if (refMessageFunction != null)
            { ptCompress.Add(refMessageFunction); }

            return result;
        }

        /// <summary>
        /// Sets the license key for the compression handle.
        /// </summary>
        /// <param name="tCompress">The compression handle.</param>
        /// <param name="ulNum1">The first decimal part of the license key.</param>
        /// <param name="ulNum2">The second decimal part of the license key.</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Compress_Set_License(IntPtr tCompress, UInt32 ulNum1, UInt32 ulNum2);

        /// <summary>
        /// Sets a property of the compression handle.
        /// </summary>
        /// <param name="tCompress">The compression handle.</param>
        /// <param name="tProperty">The property to set.</param>
        /// <param name="ulValue">The value of the property.</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Compress_Set_Property(IntPtr tCompress, JB2_Property_Key tProperty, UInt32 ulValue);

        /// <summary>
        /// Gets a property of the compression handle.
        /// </summary>
        /// <param name="tCompress">The compression handle.</param>
        /// <param name="tProperty">The property to query.</param>
        /// <param name="pulValue">Receives the value of the property.</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Compress_Get_Property(IntPtr tCompress, JB2_Property_Key tProperty, ref IntPtr pulValue);

        /// <summary>
        /// Passes the next line of the page to the compressor.
        /// </summary>
        /// <param name="tCompress">The compression handle.</param>
        /// <param name="pucBuffer">The line data.</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Compress_Line(IntPtr tCompress, IntPtr pucBuffer);

        /// <summary>
        /// Terminates processing on a handle generated with JB2_Compress_Start and
        /// queries any remaining data that has not been exported to the program of the
        /// user yet. (Use JB2_Compress_Export_Format for obtaining extra data between
        /// start and end.)
        /// </summary>
        /// <param name="ptCompress">Pointer to the compression handle</param>
        /// <param name="ptDocument">Handle to recently compressed document (normal handle, query uses the same callback functions as compress 'Start')</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Compress_End(ref IntPtr ptCompress, ref IntPtr ptDocument);

        /// <summary>
        /// Terminates processing on a handle generated with JB2_Compress_Start and
        /// queries any remaining data that has not been exported to the program of the
        /// user yet. (Use JB2_Compress_Export_Format for obtaining extra data between
        /// start and end.)
        /// </summary>
        /// <param name="ptCompress">Pointer to the compression handle</param>
        /// <param name="ptDocument">Handle to recently compressed document (normal handle, query uses the same callback functions as compress 'Start')</param>
        /// <returns></returns>
        public static JB2_Error JB2_Compress_End(JB2_Compress ptCompress, out JB2_Compress ptDocument)
        {
            // The native call receives a local copy of the handle. Any change it makes to that
            // copy is not written back to ptCompress.
            IntPtr ptrTmp = IntPtr.Zero;
            IntPtr ptrCompress = ptCompress.Handle;

            JB2_Error result = JB2_Compress_End(ref ptrCompress, ref ptrTmp);

            // The document wrapper starts with an empty keep-alive list. The callbacks registered
            // at JB2_Compress_Start stay on ptCompress only, so do not Close ptCompress while the
            // document can still call them.
            ptDocument = new JB2_Compress(ptrTmp);

            return result;
        }

        #endregion Compression functions

        #region Decompression functions

        /// <summary>
        /// Starts the decompression of a JBIG2 document using the supplied callbacks
        /// for memory management (alloc/free), reading, and messages.
        /// </summary>
        /// <param name="ptDocument">Pointer to the document handle.</param>
        /// <param name="refAllocFunction">The pointer of the alloc callback function.</param>
        /// <param name="pAllocParam">A user defined pointer passed to the alloc callback.</param>
        /// <param name="refFreeFunction">The pointer of the free callback function.</param>
        /// <param name="pFreeParam">A user defined pointer passed to the free callback.</param>
        /// <param name="refReadFunction">The pointer of the read callback function.</param>
        /// <param name="pReadParam">A user defined pointer passed to the read callback.</param>
        /// <param name="refMessageFunction">The pointer of the message callback function.</param>
        /// <param name="pMessageParam">A user defined pointer passed to the message callback.</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Document_Start(ref IntPtr ptDocument, IntPtr refAllocFunction, IntPtr pAllocParam, IntPtr refFreeFunction, IntPtr pFreeParam, IntPtr refReadFunction, IntPtr pReadParam, IntPtr refMessageFunction, IntPtr pMessageParam);

        /// <summary>
        /// Sets the license key for the document handle.
        /// </summary>
        /// <param name="tDocument">The document handle.</param>
        /// <param name="ulNum1">The first decimal part of the license key.</param>
        /// <param name="ulNum2">The second decimal part of the license key.</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Document_Set_License(IntPtr tDocument, UInt32 ulNum1, UInt32 ulNum2);

        /// <summary>
        /// Selects the page of the document to work on.
        /// </summary>
        /// <param name="tDocument">The document handle.</param>
        /// <param name="ulPageIndex">The index of the page.</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Document_Set_Page(IntPtr tDocument, UInt32 ulPageIndex);

        /// <summary>
        /// Gets a property of the document handle.
        /// </summary>
        /// <param name="tDocument">The document handle.</param>
        /// <param name="tProperty">The property to query.</param>
        /// <param name="pulValue">Receives the value of the property.</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Document_Get_Property(IntPtr tDocument, JB2_Property_Key tProperty, ref IntPtr pulValue);

        /// <summary>
        /// Decompresses a region of the current page and delivers the rows to the output callback.
        /// </summary>
        /// <param name="tDocument">The document handle.</param>
        /// <param name="tScale">The scaling to apply.</param>
        /// <param name="tRect">The region of the page to decompress.</param>
        /// <param name="refPageOutputFunction">The pointer of the output callback function.</param>
        /// <param name="pPageOutputParam">A user defined pointer passed to the output callback.</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Document_Decompress_Page(IntPtr tDocument, JB2_Scaling_Factor tScale, JB2_Rect tRect, IntPtr refPageOutputFunction, IntPtr pPageOutputParam);

        /// <summary>
        /// Export decoded document to callback. Caller has to free document afterwards.
        /// </summary>
        /// <param name="tDocument">Document compression object initialized using the compression function <see cref="JB2_Compress_Start()"/></param>
        /// <param name="refExportWriteFunction">The write callback function used to write the output formated document.</param>
        /// <param name="pExportWriteParam">A user defined pointer to an object that could stand for example for the application state#</param>
        /// <param name="tExportFormat"> The format to be used for the output, a value by the Export_Format enum</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Document_Export_Document(IntPtr tDocument, IntPtr refExportWriteFunction, IntPtr pExportWriteParam, JB2_Export_Format tExportFormat);

        /// <summary>
        /// Export decoded document to callback. Caller has to free document afterwards.
        /// </summary>
        /// <param name="tDocument">Document compression object initialized using the compression function <see cref="JB2_Compress_Start()"/></param>
        /// <param name="refExportWriteFunction">The write callback function used to write the output formated document.</param>
        /// <param name="pExportWriteParam">A user defined pointer to an object that could stand for example for the application state#</param>
        /// <param name="tExportFormat"> The format to be used for the output, a value by the Export_Format enum</param>
        /// <returns></returns>
        public static JB2_Error JB2_Document_Export_Document(JB2_Compress tDocument, JB2_Write_Callback refExportWriteFunction, IntPtr pExportWriteParam, JB2_Export_Format tExportFormat)
        {
            #region Pointer Resolution
            // The write delegate is not added to any keep-alive list. It is kept alive until this
            // call returns; after that the caller must keep it referenced for as long as the
            // library may still call it.
            IntPtr ptrExportWriteFunction = IntPtr.Zero;
            if (refExportWriteFunction != null)
            { ptrExportWriteFunction = Marshal.GetFunctionPointerForDelegate(refExportWriteFunction); }
            #endregion Pointer Resolution

            // The export runs synchronously through the write callback, which may receive data in
            // any order and in chunks.
            JB2_Error result = JB2_Document_Export_Document(tDocument.Handle, ptrExportWriteFunction, pExportWriteParam, tExportFormat);
            GC.KeepAlive(refExportWriteFunction);
            return result;
        }

        /// <summary>
        /// Export a single page of the document to callback.
        /// </summary>
        /// <param name="tDocument">The document handle.</param>
        /// <param name="ulPageIndex">The index of the page to export.</param>
        /// <param name="refExportWriteFunction">The pointer of the write callback function.</param>
        /// <param name="pExportWriteParam">A user defined pointer passed to the write callback.</param>
        /// <param name="tExportFormat">The format to be used for the output.</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Document_Export_Page(IntPtr tDocument, UInt32 ulPageIndex, IntPtr refExportWriteFunction, IntPtr pExportWriteParam, JB2_Export_Format tExportFormat);

        /// <summary>
        /// Inserts a page of a source document into the document.
        /// </summary>
        /// <param name="tDocument">The target document handle.</param>
        /// <param name="ulIndex">The index where the page is inserted.</param>
        /// <param name="tSource">The source document handle.</param>
        /// <param name="ulSourceIndex">The index of the page in the source document.</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Document_Insert_Page(IntPtr tDocument, UInt32 ulIndex, IntPtr tSource, UInt32 ulSourceIndex);
        #endregion Decompression functions

        #region Common document functions
        /// <summary>
        /// Terminates processing on a handle created with the JB2_Document_Start
        /// or JB2_Document_Start_Info or JB2_Document_Start_Dimension-functions.
        /// </summary>
        /// <param name="ptDocument">Pointer to handle (if handle is invalid, nothing should happen).</param>
        /// <returns></returns>
        [DllImport("Mirilix JBIG2 Library.dll")]
        public static extern JB2_Error JB2_Document_End(ref IntPtr ptDocument);

        /// <summary>
        /// Terminates processing on a handle created with the JB2_Document_Start
        /// or JB2_Document_Start_Info or JB2_Document_Start_Dimension-functions.
        /// </summary>
        /// <param name="ptDocument">Pointer to handle (if handle is invalid, nothing should happen).</param>
        /// <returns></returns>
        public static JB2_Error JB2_Document_End(JB2_Compress ptDocument)
        {
            // The handle is passed by a local copy. The wrapper still holds the old value
            // afterwards, so do not use it again once this returns.
            IntPtr ptrDocument = ptDocument.Handle;
            return JB2_Document_End(ref ptrDocument);
        }
        #endregion Common document functions
        #endregion API Functions
    }
}
