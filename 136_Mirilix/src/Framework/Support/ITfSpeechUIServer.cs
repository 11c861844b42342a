/*
 * Declares the COM interface to the speech UI server. It starts the server, shows or hides its UI,
 * and updates its balloon text with a style.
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
		[Guid("90e9a944-9244-489f-a78f-de67afc013a7")]
		public interface ITfSpeechUIServer
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			void Initialize();

			[MethodImpl(MethodImplOptions.InternalCall)]
			void ShowUI([In] int fShow);

			/// <summary>
			/// pch is a reference to the first UTF-16 unit of the balloon text, and cch is how many
			/// units the server reads from there.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void UpdateBalloon([In][ComAliasName("TSF.TfLBBalloonStyle")] TfLBBalloonStyle style, [In] ref ushort pch, [In] uint cch);
		}
	}
}
