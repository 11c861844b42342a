using System;
using System.IO;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.Registration.KeyCoder
{
	/// <summary>
	/// This class is used to generate and load computer IDs.  These represent a specific installation of one of the products
	/// on a computer. This can be customized for different uses, so as to determine which items to incorporate into the key.  This determines
	/// the way in which the computer is identified, and therefore the way in which the product is associated with a computer.
	/// </summary>
    internal class ComputerID
    {
		#region internal
		/// <summary>Initializes a new instance of the <see cref="ComputerID"/> class.</summary>
		internal ComputerID()
		{
			compID1 = 0;
			compID2 = 0;
		}

		/// <summary>Initializes a new instance of the <see cref="ComputerID"/> class.</summary>
		/// <param name="pData">The data from which to create this instance.</param>
		internal ComputerID(byte[] pData)
		{
			compID1 = BitConverter.ToUInt32(pData, 0);
			compID2 = BitConverter.ToUInt32(pData, 4);			
		}

		/// <summary>Initializes a new instance of the <see cref="ComputerID"/> class.</summary>
		/// <param name="pBR">The reader from which to create this instance.</param>
		internal ComputerID(BinaryReader pBR)
		{
			compID1 = pBR.ReadUInt32();
			compID2 = pBR.ReadUInt32();			
		}

		/// <summary>Resets this instance.</summary>
		internal void Reset()
		{
			compID1 = 0;
			compID2 = 0;
		}
		
		
		/// <summary>Converts this instance to an array.</summary>
		/// <returns>The byte array representation of this instance</returns>
		internal byte[] ToArray()
		{
			using(MemoryStream lMs = new MemoryStream(8))
			{
				using(BinaryWriter lBW = new BinaryWriter(lMs))
				{
					lBW.Write(compID1);
					lBW.Write(compID2);					
				}

				return lMs.ToArray();
			}
		}

		/// <summary>Sets this computer ID's component values</summary>
		/// <param name="pProductCode">The code for the product on this computer.</param>
		/// <param name="pVersionMajor">The major version of the product on this computer.</param>
		internal void Set(ProductCodeEnum pProductCode, ushort pVersionMajor)
		{
			string s = pProductCode == ProductCodeEnum.ServerNode ? "MIRILIX" : Environment.MachineName;
			if (s != null)
			{
				Set(pProductCode, pVersionMajor, (uint)StringUtil.GetHashCode(s), (uint)(ushort)StringUtil.GetHashCode(s + "|"));
			}
			else
			{
				Random lRand = new Random();
				Set(pProductCode, pVersionMajor, (uint)lRand.Next(Int32.MaxValue), (uint)lRand.Next(UInt16.MaxValue));
			}
		}

		/// <summary>Sets this computer ID's component values</summary>
		/// <param name="pProductCode">The code for the product on this computer.</param>
		/// <param name="pVersionMajor">The major version of the product on this computer.</param>
		/// <param name="pMac1">The first 32 bits from the MAC address.</param>
		/// <param name="pMac2">The second 16 bits from the MAC address.</param>
		internal void Set(ProductCodeEnum pProductCode, ushort pVersionMajor, uint pMac1, uint pMac2)
		{
			compID1 = pMac1;
			compID2 = pMac2;
			uint lMac1lsb = compID1 % 2; //get lsb of low order bytes
			uint lMac2lsb = compID2 % 2;

			//stu macs around so that flags are in msb
			compID1 = (lMac2lsb<<31) + (compID1>>1);
			compID2 = (lMac1lsb<<15) + (compID2>>1);

			//encode flags
			compID2 = (uint)((pVersionMajor<<26) + ((compID2<<10)) + (ushort)pProductCode);			
		}

		/// <summary> This method checks to see whether or not the computer ID is valid.</summary>
		/// <param name="pComputerID">Human-readable ID of the computer (generally received by client)</param>
		/// <returns>Whether or not the method was successful</returns>
		internal bool Set(string pComputerID)
		{
			if (pComputerID.Length != COMPUTER_ID_LENGTH)
			{
				return false;
			}

			string lDigits0, lDigits1;

			lDigits0 = pComputerID.Substring(0, 7);
			lDigits1 = pComputerID.Substring(8, 7);

			compID1 = Coder.DecodeKey(lDigits1);
			compID2 = Coder.DecodeKey(lDigits0);

			return true;
		}

		/// <summary> This method converts the computer ID into a human-readable string.</summary>
		/// <returns>Human-readable ID of the computer</returns>
		internal string Get()
		{
			// The output will have the format ABCDEFG-HIJKLMN for a total of 15 digits
			return Coder.EncodeKey(compID2, 7) + "-" + Coder.EncodeKey(compID1, 7);
		}

		internal ushort VersionNumber
		{
			get { return (ushort)(compID2 >> 26); }
		}

		internal ushort ProductCode
		{
			get { return (ushort)(compID2 % 1024); }
		}

		internal uint MAC1
		{
			get { return compID1; }
		}

		internal uint MAC2
		{
			get { return (compID2 << 6) >> 16; }
		}

		/// <summary> This method checks whether the computer ID matches the input product code and major version.</summary>
		/// <param name="pProductCode">The product code to compare against.</param>
		/// <param name="pVersionMajor">The major version to compare against.</param>
		/// <returns>Whether or not the computer ID matches</returns>
		internal bool Check(ushort pProductCode, ushort pVersionMajor)
		{
			return (pProductCode == ProductCode && pVersionMajor == VersionNumber);
		}
		#endregion

		#region private data members
		private uint compID1;
		private uint compID2;

		private const int COMPUTER_ID_LENGTH = 15;
		#endregion
    }
}
