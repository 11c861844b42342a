/*
 * Holds a machine identifier as two 32-bit halves: the high half is a name hash, and the low half
 * packs a minor version, a second 16-bit hash and a product code. It is built by Initialize or
 * read from bytes, a reader or a dashed string, and written as eight bytes (high half first) or
 * two seven-digit base-35 groups (low half first).
 */
using System;
using System.IO;
using Mirilix.Core.Utilities;
using Demeanor;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Registration.KeyCoder
{
	internal class ComputerID
	{
		internal ComputerID()
		{
			this.m_hiComputerID = 0U;
			this.m_loComputerID = 0U;
		}

		internal ComputerID(byte[] pData)
		{
			this.m_hiComputerID = BitConverter.ToUInt32(pData, 0);
			this.m_loComputerID = BitConverter.ToUInt32(pData, 4);
		}

		internal ComputerID(BinaryReader pBR)
		{
			this.m_hiComputerID = pBR.ReadUInt32();
			this.m_loComputerID = pBR.ReadUInt32();
		}

		internal void Clear()
		{
			this.m_hiComputerID = 0U;
			this.m_loComputerID = 0U;
		}

		internal byte[] GetByteArray()
		{
			MemoryStream output = new MemoryStream(8);
			BinaryWriter binaryWriter = new BinaryWriter(output);
			binaryWriter.Write(this.m_hiComputerID);
			binaryWriter.Write(this.m_loComputerID);
			binaryWriter.Close();
			return output.ToArray();
		}

		internal void Initialize(ProductCodeEnum pProductCode, ushort pMinorVersion)
		{
			string text = String.Empty;
			if (pProductCode == ProductCodeEnum.Reader || pProductCode == ProductCodeEnum.ServerNode)
			{
				text = StringEncryptor.Decrypt("ᒫᒵᒾᒮᒫᒮᒪᒶ");
			}
			else
			{
				text = Environment.MachineName;
			}
			if (text != null)
			{
				// Reader and ServerNode hash a fixed string instead of the machine name, so their
				// identifier does not depend on the computer; the second hash is cut to 16 bits.
				this.Initialize(pProductCode, pMinorVersion, (uint)StringUtil.GetHashCode(text), (uint)((ushort)StringUtil.GetHashCode(text + StringEncryptor.Decrypt("ᓥ"))));
				return;
			}
			Random random = new Random();
			this.Initialize(pProductCode, pMinorVersion, (uint)random.Next(int.MaxValue), (uint)((ushort)random.Next(65535)));
		}

		/// <summary>
		/// Swaps each hash's lowest bit into bit 31 of the high half and bit 15 of the low half,
		/// then puts the 16-bit low value in bits 10–25, the minor version in bits 26–31 and the
		/// product code in bits 0–9. Example: hashes 3 and 4, minor 2, product 5 give high 1 and
		/// low 167774213, from which Hashcode2 returns 32770.
		/// </summary>
		internal void Initialize(ProductCodeEnum pProductCode, ushort pMinorVersion, uint pHashcode, uint pHashcode2)
		{
			this.m_hiComputerID = pHashcode;
			this.m_loComputerID = pHashcode2;
			uint num = this.m_hiComputerID % 2U;
			uint num2 = this.m_loComputerID % 2U;
			this.m_hiComputerID = (num2 << 31) + (this.m_hiComputerID >> 1);
			this.m_loComputerID = (num << 15) + (this.m_loComputerID >> 1);
			this.m_loComputerID = (uint)((pMinorVersion << 26) + (long)(this.m_loComputerID << 10) + (long)(ushort)pProductCode);
		}

		internal bool FromString(string pDashedComputerID)
		{
			if (pDashedComputerID.Length != 15)
			{
				return false;
			}
			// The character at index 7 is not checked; the first group is the low half, matching
			// GetDashedString.
			string str = pDashedComputerID.Substring(0, 7);
			string str2 = pDashedComputerID.Substring(8, 7);
			this.m_hiComputerID = Coder.StringToNumber(str2);
			this.m_loComputerID = Coder.StringToNumber(str);
			return true;
		}

		internal string GetDashedString()
		{
			return Coder.NumberToString(this.m_loComputerID, 7) + StringEncryptor.Decrypt("ᒖ") + Coder.NumberToString(this.m_hiComputerID, 7);
		}

		internal ushort MinorVersion
		{
			get
			{
				return (ushort)(this.m_loComputerID >> 26);
			}
		}

		internal ushort ProductCode
		{
			get
			{
				return (ushort)(this.m_loComputerID % 1024U);
			}
		}

		internal uint Hashcode
		{
			get
			{
				return this.m_hiComputerID;
			}
		}

		internal uint Hashcode2
		{
			get
			{
				return this.m_loComputerID << 6 >> 16;
			}
		}

		internal bool MatchesKey(ushort pVersion, ushort pRevision)
		{
			return pVersion == this.ProductCode && pRevision == this.MinorVersion;
		}

		private uint m_hiComputerID;

		private uint m_loComputerID;
	}
}
