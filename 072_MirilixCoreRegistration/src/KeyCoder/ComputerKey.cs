using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Registration.KeyCoder
{
	/// <summary>
	/// This class is used to generate and load computer keys.  These represent a specific installation of one of the products
	/// on a computer.  This can be customized for different uses, so as to determine which MAC addresses to incorporate into the computer key.
	/// This determines the way in which the computer is identified, and therefore the way in which the product is associated with a computer.
	/// </summary>
    internal class ComputerKey
    {
		#region internal
		/// <summary>Initializes a new instance of the <see cref="ComputerKey"/> class.</summary>
		internal ComputerKey()
		{
			compKey = new ComputerKeyData();
		}

		/// <summary>Initializes a new instance of the <see cref="ComputerKey"/> class.</summary>
		/// <param name="pBR">The reader from which to create this instance.</param>
		internal ComputerKey(BinaryReader pBR)
		{
			byte[] lData = pBR.ReadBytes(COMP_KEY_SIZE);
			compKey = new ComputerKeyData();
			compKey.Set(lData);
		}

		/// <summary>Converts this instance to an array.</summary>
		/// <returns>The byte array representation of this instance</returns>
		internal byte[] ToArray()
		{
			return compKey.Get();
		}

		/// <summary>Sets each of the data members of this key in accordance with the input parameters.</summary>
		/// <param name="pProductCode">The code for the product on this computer.</param>
		/// <param name="pVersionMajor">The major version of the product on this computer.</param>
		/// <param name="pMac1">The first 32 bits from the MAC address.</param>
		/// <param name="pMac2">The second 16 bits from the MAC address.</param>
		internal void Set(uint pProductCode, ushort pVersionMajor, uint pMac1, uint pMac2)
		{
			Random lRand = new Random();
			compKey.key = 0;

			// key must be less than 65535 and greater than 0
			ushort lKey;
			do
			{
				compKey.key = lKey = (ushort)lRand.Next(UInt16.MaxValue);
			}
			while(lKey == 0);

			compKey.code = (byte)((compKey.key >> 4) ^ 0xFFFF);
			compKey.code1a = (ushort) pMac1;
			compKey.code1b = (ushort) (pMac1 >> 16);
			compKey.code2a = (ushort) ((pVersionMajor << 27) + (pMac2 << 10) + pProductCode);
			compKey.code2b = (ushort) ((pVersionMajor << 27) + (pMac2 << 10) + pProductCode >> 16);

			// Compute the checksum
			byte[] lCompKey = compKey.Get();
			lCompKey[11] = 0;
			for (int i = 0 ; i < 11 ; i++)
			{
				lCompKey[11] += lCompKey[i];
			}
			compKey.Set(lCompKey);

			//Now xor all of the key's letters with the first one, to mask the key further
			ushort[] lShortArray = compKey.GetSData();
			for (int i = 1 ; i < 6 ; i++)
			{
				lShortArray[i] = (ushort)(lShortArray[i] ^ lShortArray[0]);
			}
			compKey.Set(lShortArray);
			
			//now rotate the letters obtained from the mac address
			uint[] lLongArray = compKey.GetLData();
			uint[] lRotateArray = new uint[3] {0, 0, 0};
			for(int i = 0 ; i < 3 ; i++)
			{
				lRotateArray[i] = lLongArray[i] >> (32-5);
				lLongArray[i] = lLongArray[i] << 5;
			}

			lLongArray[0] += lRotateArray[1];
			lLongArray[1] += lRotateArray[2];
			lLongArray[2] += lRotateArray[0];
			compKey.Set(lLongArray);
		}

		/// <summary>Sets each of the data members of this key in accordance with the input parameters.</summary>
		/// <param name="pCompKey0">The first segment of the computer key.</param>
		/// <param name="pCompKey1">The second segment of the computer key.</param>
		/// <param name="pCompKey2">The third segment of the computer key.</param>
		/// <returns>Whether or not the method was successful</returns>
		internal bool Set(uint pCompKey0, uint pCompKey1, uint pCompKey2)
		{
			using(MemoryStream lMs = new MemoryStream(COMP_KEY_SIZE))
			{
				using(BinaryWriter lBW = new BinaryWriter(lMs))
				{
					lBW.Write(pCompKey0);
					lBW.Write(pCompKey1);
					lBW.Write(pCompKey2);
				}
			
				// These three values correspond to the the 7, 7, and 7 human-readable digits
				// which form the first part of the computer key
				int i = 0;
				byte[] lInputByteArray = lMs.ToArray();
				byte[] lTempByteArray = new byte[COMP_KEY_SIZE];

				//reverse the process from above, since were attempting to verify

				//restore the shifting
				for(i = 0 ; i < COMP_KEY_SIZE ; i++)
				{
					lTempByteArray[i] = (byte)(lInputByteArray[i] << 3);
					lInputByteArray[i] = (byte)(lInputByteArray[i] >> 5);
				}

				for(i = 0 ; i < COMP_KEY_SIZE ; i++)
				{
					if(i % 4 != 3)
						lInputByteArray[i] += lTempByteArray[(i+1) % COMP_KEY_SIZE];
					else
						lInputByteArray[i] += lTempByteArray[(i+5) % COMP_KEY_SIZE];
				}

				// revert back to original state
				for (i = 1 ; i < 6 ; i++)
				{
					int j = i*2;
					lInputByteArray[j] = (byte)((lInputByteArray[j]) ^ (lInputByteArray[0]));
					lInputByteArray[j+1] = (byte)((lInputByteArray[j+1]) ^ (lInputByteArray[1]));
				}

				compKey.Set(lInputByteArray);

				//verify checksum
				byte lCkSumComp = 0;			//to hold checksum
				for (i = 0 ; i < 11 ; i++)
				{
					lCkSumComp += lInputByteArray[i];
				}

				return ((byte)(compKey.key >> 4) ^ 0xFFFF) == compKey.code && lCkSumComp == compKey.checksum;
			}
		}

		/// <summary>Sets this key's data members from the input computer ID.</summary>
		/// <param name="pCompID">The computer ID from which to initialize this instance's data members.</param>
		internal void Set(ComputerID pCompID)
		{
			Set(pCompID.ProductCode, pCompID.VersionNumber, pCompID.MAC1, pCompID.MAC2);			
		}

		/// <summary>Sets each of the data members of this computer key in accordance with the input parameters.
		/// This is a human-readable form of the key (generally received by client)</summary>
		/// <param name="pComputerKey">The human-readable computer key.</param>
		/// <returns>Whether or not the method was successful</returns>
		internal bool Set(string pComputerKey)
		{
			if (pComputerKey.Length != COMPUTER_KEY_LENGTH)
			{
				return false;
			}

			string[] lDigits = new string[3];

			lDigits[0] = pComputerKey.Substring(0, 7);
			lDigits[1] = pComputerKey.Substring(8, 7);
			lDigits[2] = pComputerKey.Substring(16, 7);

			return Set(Coder.DecodeKey(lDigits[0]), Coder.DecodeKey(lDigits[1]), Coder.DecodeKey(lDigits[2]));
		}
		
		/// <summary> This method converts the computer key into a human-readable string.</summary>
		/// <returns>Human-readable form of the computer key</returns>
		internal string Get()
		{
			byte[] lKeyBytes = compKey.Get();

			uint pCompKey0, pCompKey1, pCompKey2;
			pCompKey0 = BitConverter.ToUInt32(lKeyBytes, 0);
			pCompKey1 = BitConverter.ToUInt32(lKeyBytes, 4);
			pCompKey2 = BitConverter.ToUInt32(lKeyBytes, 8);

			// The output will have the format ABCDEFG-HIJKLMN-PQRSTUV for a total of 23 digits
			return Coder.EncodeKey(pCompKey0, 7) + "-" +
				Coder.EncodeKey(pCompKey1, 7) + "-" +
				Coder.EncodeKey(pCompKey2, 7);
		}
		
		/// <summary> This method checks whether this key corresponds to the input computer ID.</summary>
		/// <param name="pCompID">Computer ID to check which this key corresponds</param>
		/// <returns>Whether or not this key is associated with the input computer ID</returns>
		internal bool Check(ComputerID pCompID)
		{
			// Extract the zero extensions used to facilitate decoding
			ushort code2a = (ushort) (compKey.code2a % 1024);
			ushort code2b = (ushort) (compKey.code2b >> 11);
			uint lMac1, lMac2;
			lMac2 = (uint)((compKey.code2a>>10) + ((compKey.code2b%2048)<<6));
			lMac1 = (uint)(compKey.code1a + ((uint)compKey.code1b << 16));
			return (pCompID.ProductCode == code2a && pCompID.VersionNumber == code2b && pCompID.MAC1 == lMac1 && pCompID.MAC2 == lMac2);
		}
		#endregion


		#region private classes, variables, and methods
		[StructLayout(LayoutKind.Sequential)]
		internal class ComputerKeyData
		{
			internal ushort key;
			internal ushort code2a;
			internal ushort code2b;
			internal ushort code1a;
			internal ushort code1b;
			internal byte code;
			internal byte checksum;

			#region internal
			internal ComputerKeyData()
			{
				key = 0;
				code2a = 0;
				code2b = 0;
				code1a = 0;
				code1b = 0;
				code = 0;
				checksum = 0;
			}

			/// <summary>Sets the data of this instance.</summary>
			/// <param name="pBytes">The source byte array from which to initialize to this instance</param>
			internal void Set(byte[] pBytes)
			{
				key = BitConverter.ToUInt16(pBytes, 0);
				code2a = BitConverter.ToUInt16(pBytes, 2);
				code2b = BitConverter.ToUInt16(pBytes, 4);
				code1a = BitConverter.ToUInt16(pBytes, 6);
				code1b = BitConverter.ToUInt16(pBytes, 8);
				code = (byte)pBytes[10];
				checksum = (byte)pBytes[11];
			}

			/// <summary>Gets short data of this instance.</summary>
			/// <returns>Short data of this instance</returns>
			internal ushort[] GetSData()
			{
				byte[] lData = Get();
				return new ushort[]{BitConverter.ToUInt16(lData, 0),
									   BitConverter.ToUInt16(lData, 2),
									   BitConverter.ToUInt16(lData, 4),
									   BitConverter.ToUInt16(lData, 6),
									   BitConverter.ToUInt16(lData, 8),
									   BitConverter.ToUInt16(lData, 10)};
			}

			/// <summary>Gets long data of this instance.</summary>
			/// <returns>Long (uint) data of this instance</returns>
			internal uint[] GetLData()
			{
				byte[] lData = Get();
				return new uint[]{BitConverter.ToUInt32(lData, 0),
									   BitConverter.ToUInt32(lData, 4),
									   BitConverter.ToUInt32(lData, 8)
									   };
			}

			/// <summary>Gets this instance's data as bytes.</summary>
			/// <returns>Byte array of this instance's data</returns>
			internal byte[] Get()
			{
				using(MemoryStream lMs = new MemoryStream(COMP_KEY_SIZE))
				{
					using(BinaryWriter lBW = new BinaryWriter(lMs))
					{
						lBW.Write(key);
						lBW.Write(code2a);
						lBW.Write(code2b);
						lBW.Write(code1a);
						lBW.Write(code1b);
						lBW.Write(code);
						lBW.Write(checksum);
					}

					return lMs.ToArray();
				}
			}

			/// <summary>Sets the data of this instance using an array of short data.</summary>
			/// <param name="sData">The array of short data used to initialize the instance.</param>
			internal void Set(ushort[] sData)
			{
				using(MemoryStream lMs = new MemoryStream(COMP_KEY_SIZE))
				{
					using(BinaryWriter lBW = new BinaryWriter(lMs))
					{
						lBW.Write(sData[0]);
						lBW.Write(sData[1]);
						lBW.Write(sData[2]);
						lBW.Write(sData[3]);
						lBW.Write(sData[4]);
						lBW.Write(sData[5]);
					}

					Set(lMs.ToArray());
				}
			}

			/// <summary>Sets the data of this instance using an array of long data.</summary>
			/// <param name="lData">The array of long data used to initialize the instance.</param>
			internal void Set(uint[] lData)
			{
				using(MemoryStream lMs = new MemoryStream(COMP_KEY_SIZE))
				{
					using(BinaryWriter lBW = new BinaryWriter(lMs))
					{
						lBW.Write(lData[0]);
						lBW.Write(lData[1]);
						lBW.Write(lData[2]);
					}

					Set(lMs.ToArray());
				}
			}
			#endregion
		}

		private ComputerKeyData compKey;

		private const int COMPUTER_KEY_LENGTH = 23;
		private const int COMP_KEY_SIZE = 12;
		#endregion
    }
}
