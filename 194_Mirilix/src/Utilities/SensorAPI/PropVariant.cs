/*
 * Mirrors the native PROPVARIANT layout: a 2-byte type tag, three reserved words, then a
 * pointer-sized slot and a 4-byte slot that together hold the value. The accessors rebuild the
 * value's bytes from those slots. Clear frees native contents through ole32's PropVariantClear and
 * then zeroes the managed fields.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.SensorAPI
{
	public struct PropVariant
	{
		public ushort vt;
		private ushort m_Reserved1;
		private ushort m_Reserved2;
		private ushort m_Reserved3;
		private IntPtr m_Pointer;
		private int m_Value;

		[DllImport("ole32.dll", EntryPoint = "PropVariantClear")]
		private static extern int PropVariantClear(ref PropVariant pVariant);

		public float fltVal
		{
			get
			{
				return BitConverter.ToSingle(GetDataBytes(), 0);
			}
		}

		public ulong ulVal
		{
			get
			{
				return BitConverter.ToUInt64(GetDataBytes(), 0);
			}
		}

		/// <summary>
		/// Places the pointer bytes first and m_Value after them, giving 12 bytes on 64-bit; fltVal
		/// reads the first 4 bytes and ulVal the first 8.
		/// </summary>
		private byte[] GetDataBytes()
		{
			byte[] bytes = new byte[IntPtr.Size + 4];
			if (IntPtr.Size == 4)
			{
				BitConverter.GetBytes(m_Pointer.ToInt32()).CopyTo(bytes, 0);
			}
			else if (IntPtr.Size == 8)
			{
				BitConverter.GetBytes(m_Pointer.ToInt64()).CopyTo(bytes, 0);
			}
			BitConverter.GetBytes(m_Value).CopyTo(bytes, IntPtr.Size);
			return bytes;
		}

		public void Clear()
		{
			// PropVariantClear is given a copy, and then every field of this instance is zeroed
			// directly.
			PropVariant copy = this;
			PropVariantClear(ref copy);

			vt = 0;
			m_Reserved1 = m_Reserved2 = m_Reserved3 = 0;
			m_Pointer = IntPtr.Zero;
			m_Value = 0;
		}
	}
}
