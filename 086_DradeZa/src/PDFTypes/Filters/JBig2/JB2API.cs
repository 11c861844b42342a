/*
 * Declares P/Invoke bindings to a native JBIG2 library, along with the enums, structs and callback
 * delegate types that match its interface. Most imports take raw IntPtr handles and function
 * pointers. A few managed overloads accept delegates and the JB2_Compress wrapper instead, and
 * convert each delegate with Marshal.GetFunctionPointerForDelegate. JB2_Compress_End takes the
 * compressor handle and yields a document handle, which the export and JB2_Document_End overloads
 * then consume. Delegates handed to native code are kept reachable either by storing them in the
 * wrapper or by GC.KeepAlive around the call.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace DradeZa.PDFTypes.Filters.JBIG2 {
	static class JB2API {
		/// <summary>
		/// Wraps a native handle and holds references to the delegates whose function pointers were
		/// given to native code, so the garbage collector can't reclaim them while the wrapper is
		/// reachable. The same type also wraps document handles returned by JB2_Compress_End.
		/// </summary>
		public class JB2_Compress {
			private IntPtr m_iHandle;
			/// <summary>
			/// Holds delegates only to keep them alive; nothing reads them back.
			/// </summary>
			private List<object> m_oGCSafeObjects;

			internal JB2_Compress(IntPtr pHandle) {
				m_iHandle = pHandle;
				m_oGCSafeObjects = new List<object>();
			}

			public IntPtr Handle {
				get { return m_iHandle; }
			}

			/// <summary>
			/// Called by JB2_Compress_Start for each non-null callback after the native start call.
			/// </summary>
			internal void AddGCSafeObject(object pObj) {
				m_oGCSafeObjects.Add(pObj);
			}

			/// <summary>
			/// Only drops the delegate references; it doesn't release the native handle, which is
			/// done through JB2_Compress_End or JB2_Document_End.
			/// </summary>
			public void Close() {
				m_oGCSafeObjects.Clear();
			}
		}

		/// <summary>
		/// Resolved by the runtime on the first call to any import below; a missing DLL surfaces as
		/// DllNotFoundException at that point.
		/// </summary>
		private const string JB2_LIB = "Mirilix JBIG2 Library.dll";

		[DllImport(JB2_LIB, EntryPoint = "JB2_Common_Get_License_Expiry_Date")]
		public static extern JB2_Error JB2_Common_Get_License_Expiry_Date(
			uint ulNum1, uint ulNum2, IntPtr pucDay, IntPtr pucMonth, IntPtr pusYear);

		[DllImport(JB2_LIB, EntryPoint = "JB2_Common_Get_License_Level")]
		public static extern JB2_Error JB2_Common_Get_License_Level(
			uint ulNum1, uint ulNum2, IntPtr pucLevel);

		/// <summary>
		/// Raw form, where each callback is a function pointer and IntPtr.Zero stands for no
		/// callback.
		/// </summary>
		[DllImport(JB2_LIB, EntryPoint = "JB2_Compress_Start")]
		public static extern JB2_Error JB2_Compress_Start(
			out IntPtr ptCompress, IntPtr refAllocFunction, IntPtr pAllocParam,
			IntPtr refFreeFunction, IntPtr pFreeParam, IntPtr refMessageFunction, IntPtr pMessageParam);

		/// <summary>
		/// Managed form of the start call: converts the delegates, calls the raw import, and wraps
		/// the returned handle.
		/// </summary>
		public static JB2_Error JB2_Compress_Start(out JB2_Compress ptCompress,
			JB2_Memory_Alloc_Callback refAllocFunction, IntPtr pAllocParam,
			JB2_Memory_Free_Callback refFreeFunction, IntPtr pFreeParam,
			JB2_Message_Callback refMessageFunction, IntPtr pMessageParam) {
			
			// A null delegate is passed to native code as IntPtr.Zero.
			IntPtr iAlloc = IntPtr.Zero;
			if(refAllocFunction != null) {
				iAlloc = Marshal.GetFunctionPointerForDelegate(refAllocFunction);
			}
			
			IntPtr iFree = IntPtr.Zero;
			if(refFreeFunction != null) {
				iFree = Marshal.GetFunctionPointerForDelegate(refFreeFunction);
			}
			
			IntPtr iMessage = IntPtr.Zero;
			if(refMessageFunction != null) {
				iMessage = Marshal.GetFunctionPointerForDelegate(refMessageFunction);
			}
			
			IntPtr iHandle = IntPtr.Zero;
			JB2_Error retVal = JB2_Compress_Start(out iHandle, 
				iAlloc, pAllocParam, 
				iFree, pFreeParam, 
				iMessage, pMessageParam
			);

			// The wrapper is built even when retVal isn't OK, so callers must check the returned
			// error before trusting Handle.
			ptCompress = new JB2_Compress(iHandle);
			// A function pointer alone doesn't keep its delegate alive, so each non-null delegate
			// is stored in the wrapper for the wrapper's lifetime.
			if (refAllocFunction != null) { ptCompress.AddGCSafeObject(refAllocFunction); }
			if (refFreeFunction != null) { ptCompress.AddGCSafeObject(refFreeFunction); }
			if (refMessageFunction != null) { ptCompress.AddGCSafeObject(refMessageFunction); }

			return retVal;
		}
		[DllImport(JB2_LIB, EntryPoint = "JB2_Compress_Set_License")]
		public static extern JB2_Error JB2_Compress_Set_License(
			IntPtr tCompress, uint ulNum1, uint ulNum2);

		[DllImport(JB2_LIB, EntryPoint = "JB2_Compress_Set_Property")]
		public static extern JB2_Error JB2_Compress_Set_Property(
			IntPtr tCompress, JB2_Property_Key tProperty, uint ulValue);

		[DllImport(JB2_LIB, EntryPoint = "JB2_Compress_Get_Property")]
		public static extern JB2_Error JB2_Compress_Get_Property(
			IntPtr tCompress, JB2_Property_Key tProperty, ref IntPtr pulValue);

		[DllImport(JB2_LIB, EntryPoint = "JB2_Compress_Line")]
		public static extern JB2_Error JB2_Compress_Line(
			IntPtr tCompress, IntPtr pucBuffer);

		[DllImport(JB2_LIB, EntryPoint = "JB2_Compress_End")]
		public static extern JB2_Error JB2_Compress_End(ref IntPtr ptCompress, ref IntPtr ptDocument);

		/// <summary>
		/// The compressor handle is copied into a local for the ref call, so any value the native
		/// side writes back stays local and ptCompress.Handle is unchanged. The document handle
		/// comes back in a new wrapper that holds no delegates.
		/// </summary>
		public static JB2_Error JB2_Compress_End(JB2_Compress ptCompress, out JB2_Compress ptDocument) {
			IntPtr iDocument = IntPtr.Zero;
			IntPtr iHandle = ptCompress.Handle;
			JB2_Error retVal = JB2_Compress_End(ref iHandle, ref iDocument);
			
			ptDocument = new JB2_Compress(iDocument);

			return retVal;
		}

		[DllImport(JB2_LIB, EntryPoint = "JB2_Document_Start")]
		public static extern JB2_Error JB2_Document_Start(
			ref IntPtr ptDocument, IntPtr refAllocFunction, IntPtr pAllocParam,
			IntPtr refFreeFunction, IntPtr pFreeParam, IntPtr refReadFunction,
			IntPtr pReadParam, IntPtr refMessageFunction, IntPtr pMessageParam);

		[DllImport(JB2_LIB, EntryPoint = "JB2_Document_Set_License")]
		public static extern JB2_Error JB2_Document_Set_License(
			IntPtr tDocument, uint ulNum1, uint ulNum2);

		[DllImport(JB2_LIB, EntryPoint = "JB2_Document_Set_Page")]
		public static extern JB2_Error JB2_Document_Set_Page(
			IntPtr tDocument, uint ulPageIndex);

		[DllImport(JB2_LIB, EntryPoint = "JB2_Document_Get_Property")]
		public static extern JB2_Error JB2_Document_Get_Property(
			IntPtr tDocument, JB2_Property_Key tProperty, ref IntPtr pulValue);

		[DllImport(JB2_LIB, EntryPoint = "JB2_Document_Decompress_Page")]
		public static extern JB2_Error JB2_Document_Decompress_Page(
			IntPtr tDocument, JB2_Scaling_Factor tScale, JB2_Rect tRect,
			IntPtr refPageOutputFunction, IntPtr pPageOutputParam);

		[DllImport(JB2_LIB, EntryPoint = "JB2_Document_Export_Document")]
		public static extern JB2_Error JB2_Document_Export_Document(
			IntPtr tDocument, IntPtr refExportWriteFunction,
			IntPtr pExportWriteParam, JB2_Export_Format tExportFormat);

		/// <summary>
		/// Managed export overload taking a wrapped document and a write delegate.
		/// </summary>
		public static JB2_Error JB2_Document_Export_Document(
			JB2_Compress tDocument, JB2_Write_Callback refExportWriteFunction,
			IntPtr pExportWriteParam, JB2_Export_Format tExportFormat)
		{
			IntPtr writeCallback = IntPtr.Zero;
			if (refExportWriteFunction != null) {
				writeCallback = Marshal.GetFunctionPointerForDelegate(refExportWriteFunction);
			}

			JB2_Error retVal = JB2_Document_Export_Document(
				tDocument.Handle, writeCallback,
				pExportWriteParam, tExportFormat
			);
			// Keeps the write delegate reachable until the native export returns, since only its
			// function pointer was passed in.
			GC.KeepAlive(refExportWriteFunction);

			return retVal;
		}

		[DllImport(JB2_LIB, EntryPoint = "JB2_Document_Export_Page")]
		public static extern JB2_Error JB2_Document_Export_Page(
			IntPtr tDocument, uint ulPageIndex, IntPtr refExportWriteFunction,
			IntPtr pExportWriteParam, JB2_Export_Format tExportFormat);

		[DllImport(JB2_LIB, EntryPoint = "JB2_Document_Insert_Page")]
		public static extern JB2_Error JB2_Document_Insert_Page(
			IntPtr tDocument, uint ulIndex, IntPtr tSource, uint ulSourceIndex);

		[DllImport(JB2_LIB, EntryPoint = "JB2_Document_End")]
		public static extern JB2_Error JB2_Document_End(ref IntPtr ptDocument);

		/// <summary>
		/// Copies the handle into a local for the ref parameter; the wrapper's Handle isn't updated
		/// by the call.
		/// </summary>
		public static JB2_Error JB2_Document_End(JB2_Compress ptDocument) {
			IntPtr iHandle = ptDocument.Handle;
			return JB2_Document_End(ref iHandle);
		}

		public enum JB2_Bitmap_Coder : uint
		{
			MMR = 10,
			Arithmetic = 20,
		};

		/// <summary>
		/// Zero means success and every other value is a negative failure code, so comparing
		/// against OK is enough to detect errors.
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
		};

		public enum JB2_Export_Format : uint
		{
			JB2 = 10,
			PDF = 20,
			Stream_For_PDF = 100,
		};

		public enum JB2_Match_Method : uint
		{
			None = 0,
			SPM_Class = 1,
			PMS_Fast = 2,
		};

		/// <summary>
		/// StdCall makes the generated function pointers use the calling convention the native
		/// imports are declared to expect.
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
			Error = 91,
		};

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate JB2_Error JB2_Output_Callback(
			IntPtr pucBuffer, uint ulRow, uint ulWidth, uint ulBps, IntPtr pOutputParam);

		public enum JB2_Property_Key : int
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
			All_Regions_Supported = 70,
		};

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate uint JB2_Read_Callback(IntPtr pucBuffer, uint szPos, uint szSize, IntPtr pReadParam);

		/// <summary>
		/// Passed by value to JB2_Document_Decompress_Page; as a struct it gets sequential layout,
		/// so field order here is the native field order.
		/// </summary>
		public struct JB2_Rect
		{
			public uint ulLeft;
			public uint ulRight;
			public uint ulTop;
			public uint ulBottom;
		};

		public struct JB2_Scaling_Factor
		{
			public uint ulScaleUpFactor;
			public uint ulScaleDownFactor;
		};

		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate uint JB2_Write_Callback(IntPtr pucBuffer, uint szPos, uint szSize, IntPtr pWriteParam);
	}
}
