/*
 * Declares the COM sink that lets code extend a system language bar item's menu. InitMenu receives
 * the menu to add items to. OnMenuSelect later reports the id of the item the user chose.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support
{
	namespace TSF
	{
		[ComImport]
		[Guid("1449d9ab-13cf-4687-aa3e-8d8b18574396")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface ITfSystemLangBarItemSink
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			void InitMenu([In][MarshalAs(UnmanagedType.Interface)] ITfMenu pMenu);

			/// <summary>
			/// wID is the id given to the item when it was added in InitMenu.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void OnMenuSelect([In] uint wID);
		}
	}
}
