/*
 * Reads a network adapter's physical address through the Windows IP Helper API. GetAdapterAddress
 * asks GetAdaptersInfo for the adapter list; when that call reports it is not supported, it falls
 * back to GetIfTable and scans interface rows instead. The private structs mirror the native
 * records so Marshal.PtrToStructure can read them from unmanaged buffers, which are freed in a
 * finally block.
 */
using System;
using System.Runtime.InteropServices;
using Demeanor;

namespace Mirilix.Registration
{
	internal class HardwareID
	{
		[DllImport("iphlpapi.dll", CharSet = CharSet.Auto)]
		private static extern uint GetAdaptersInfo(IntPtr p0, ref int p1);

		[DllImport("iphlpapi.dll")]
		private static extern uint GetIfTable(IntPtr p0, ref int p1, bool p2);

		internal HardwareID()
		{
		}

		/// <summary>
		/// Returns true once an address was copied into physicalAddress and false when no adapter
		/// data exists, leaving physicalAddress untouched. Any other native error becomes an
		/// InvalidOperationException carrying the code.
		/// </summary>
		internal static bool GetAdapterAddress(ref byte[] physicalAddress)
		{
			bool result = false;
			IntPtr intPtr = IntPtr.Zero;
			IntPtr intPtr2 = IntPtr.Zero;
			int num = 0;
			uint num2;
			try
			{
				// The first buffer holds exactly one record; if more space is needed,
				// GetAdaptersInfo writes the required size back into num.
				num = Marshal.SizeOf(typeof(HardwareID.IP_ADAPTER_INFO));
				intPtr = Marshal.AllocHGlobal(num);
				num2 = HardwareID.GetAdaptersInfo(intPtr, ref num);
				// 111 is ERROR_BUFFER_OVERFLOW, so the buffer is replaced by one of the reported
				// size and the call repeated.
				if (num2 == 111U)
				{
					Marshal.FreeHGlobal(intPtr);
					intPtr = Marshal.AllocHGlobal(num);
					num2 = HardwareID.GetAdaptersInfo(intPtr, ref num);
				}
				if (num2 == 0U)
				{
					HardwareID.IP_ADAPTER_INFO ip_ADAPTER_INFO = (HardwareID.IP_ADAPTER_INFO)Marshal.PtrToStructure(intPtr, typeof(HardwareID.IP_ADAPTER_INFO));
					physicalAddress = (byte[])ip_ADAPTER_INFO.Address.Clone();
					result = true;
					// Each step follows Next and overwrites physicalAddress, so the result is the
					// last adapter's address, not the first.
					while (ip_ADAPTER_INFO.Next != 0)
					{
						ip_ADAPTER_INFO = (HardwareID.IP_ADAPTER_INFO)Marshal.PtrToStructure((IntPtr)((long)ip_ADAPTER_INFO.Next), typeof(HardwareID.IP_ADAPTER_INFO));
						physicalAddress = (byte[])ip_ADAPTER_INFO.Address.Clone();
					}
				}
				else if (num2 == 50U)
				{
					// The call with a zero size only reports the needed size in num; the second
					// call fills the buffer.
					num = 0;
					num2 = HardwareID.GetIfTable(IntPtr.Zero, ref num, false);
					intPtr2 = Marshal.AllocHGlobal(num);
					num2 = HardwareID.GetIfTable(intPtr2, ref num, false);
					if (num2 == 0U)
					{
						int num3 = Marshal.ReadInt32(intPtr2);
						// The table begins with a 4-byte entry count followed by the rows back to
						// back, so rows are read from offset 4 and advanced by the size of
						// MIB_IFROW.
						int num4 = 4 + (int)intPtr2;
						HardwareID.MIB_IFROW mib_IFROW = default(HardwareID.MIB_IFROW);
						for (int i = 0; i < num3; i++)
						{
							mib_IFROW = (HardwareID.MIB_IFROW)Marshal.PtrToStructure((IntPtr)num4, typeof(HardwareID.MIB_IFROW));
							num4 += Marshal.SizeOf(typeof(HardwareID.MIB_IFROW));
							// Type 6 is the Ethernet interface type; the last matching row wins.
							if (mib_IFROW.Type == 6U)
							{
								physicalAddress = (byte[])mib_IFROW.PhysAddr.Clone();
								result = true;
							}
						}
					}
				}
				else if (num2 == 232U)
				{
					// 232 is ERROR_NO_DATA, meaning no adapters, and is reported as false instead
					// of thrown.
					result = false;
				}
				else
				{
					throw new InvalidOperationException(StringEncryptor.Decrypt("ᒰᓎᓝᒪᓍᓊᓙᓝᓎᓛᓜᒲᓗᓏᓘᒉᓏᓊᓒᓕᓎᓍᒣᒉ") + num2);
				}
			}
			finally
			{
				// Both pointers start at IntPtr.Zero, so only buffers that were allocated get
				// freed, including when an exception is thrown.
				if (intPtr != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(intPtr);
				}
				if (intPtr2 != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(intPtr2);
				}
			}
			return result;
		}

		[ComVisible(false)]
		private struct IP_ADAPTER_INFO
		{
			internal int Next;

			internal uint ComboIndex;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			internal string AdapterName;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			internal string Description;

			internal uint AddressLength;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			internal byte[] Address;

			internal uint Index;

			internal uint Type;

			internal uint DhcpEnabled;

			internal uint CurrentIpAddress;

			internal HardwareID.IP_ADDR_STRING IpAddressList;

			internal HardwareID.IP_ADDR_STRING GatewayList;

			internal HardwareID.IP_ADDR_STRING DhcpServer;

			[MarshalAs(UnmanagedType.Bool)]
			internal bool HaveWins;

			internal HardwareID.IP_ADDR_STRING PrimaryWinsServer;

			internal HardwareID.IP_ADDR_STRING SecondaryWinsServer;

			internal uint LeaseObtained;

			internal uint LeaseExpires;
		}

		[ComVisible(false)]
		private struct IP_ADDRESS_STRING
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			internal string Address;
		}

		[ComVisible(false)]
		private struct IP_ADDR_STRING
		{
			internal int Next;

			internal HardwareID.IP_ADDRESS_STRING IpAddress;

			internal HardwareID.IP_MASK_STRING IpMask;

			internal uint Context;
		}

		[ComVisible(false)]
		private struct IP_MASK_STRING
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			internal string Address;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct MIB_IFROW
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
			internal string Name;

			internal uint Index;

			internal uint Type;

			internal uint Mtu;

			internal uint Speed;

			internal uint PhysAddrLen;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			internal byte[] PhysAddr;

			internal uint AdminStatus;

			internal uint OperStatus;

			internal uint LastChange;

			internal uint InOctets;

			internal uint InUcastPkts;

			internal uint InNUcastPkts;

			internal uint InDiscards;

			internal uint InErrors;

			internal uint InUnknownProtos;

			internal uint OutOctets;

			internal uint OutUcastPkts;

			internal uint OutNUcastPkts;

			internal uint OutDiscards;

			internal uint OutErrors;

			internal uint OutQLen;

			internal uint DescrLen;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
			internal byte[] Descr;
		}

		private struct MIB_IFTABLE
		{
			internal uint NumEntries;

			internal HardwareID.MIB_IFROW[] Table;
		}
	}
}
