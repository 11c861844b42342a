/*
 * Declares the COM interface for a reading-information UI element, the window that shows a reading
 * string while text is composed. The first four members follow the generic UI element layout and
 * the rest are specific to reading information. Each member fills an out value, so a caller
 * typically checks GetUpdatedFlags and then re-reads only the values that changed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support
{
	namespace TSF
	{
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("ea1ea139-19df-11d7-a6d2-00065b84435c")]
		public interface ITfReadingInformationUIElement : ITfUIElement
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetDescription([MarshalAs(UnmanagedType.BStr)] out string pbstrDescription);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetGUID(out Guid pguid);

			/// <summary>
			/// The flag crosses as a plain int (a BOOL), while IsShown marshals its result to a
			/// managed bool.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void Show([In] int bShow);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void IsShown([MarshalAs(UnmanagedType.Bool)] out bool pbShow);

			/// <summary>
			/// The returned TF_RIUIE bits say which of the string, maximum length, error index and
			/// orientation changed since the element last reported.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetUpdatedFlags(out TF_RIUIE pdwFlags);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetContext([MarshalAs(UnmanagedType.Interface)] out ITfContext ppic);

			/// <summary>
			/// The BSTR is converted to a managed string and the native copy is freed by the
			/// marshaller.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetString([MarshalAs(UnmanagedType.BStr)] out string pstr);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetMaxReadingStringLength(out uint pcchMax);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetErrorIndex(out uint pErrorIndex);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void IsVerticalOrderPreferred([MarshalAs(UnmanagedType.Bool)] out bool pfVertical);
		}
	}
}
