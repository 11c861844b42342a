using System.Runtime.InteropServices;
using System;
using System.IO;

namespace Mirilix.Registration.KeyCoder
{
	//  Purpose   : Declare and encode/decode a computer key.
	//
	//  Note: The methods, constants, fields and records defined in this module are not thread safe.
	/// <summary>
	/// Class ComputerKey
	/// </summary>
	internal class ComputerKey
	{
		/// <summary>
		/// Defines the ComputerKeyData declare.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class ComputerKeyData
		{
			internal ushort seed;
			internal ushort idLow;
			internal ushort idHigh;
			internal ushort valueLow;
			internal ushort valueHigh;
			internal byte seedCheck;
			internal byte checksum;

			internal ComputerKeyData()
			{
				seed = 0;
				idLow = 0;
				idHigh = 0;
				valueLow = 0;
				valueHigh = 0;
				seedCheck = 0;
				checksum = 0;
			}

			internal void FromBytes(byte[] pData)
			{
				seed = System.BitConverter.ToUInt16(pData, 0);
				idLow = System.BitConverter.ToUInt16(pData, 2);
				idHigh = System.BitConverter.ToUInt16(pData, 4);
				valueLow = System.BitConverter.ToUInt16(pData, 6);
				valueHigh = System.BitConverter.ToUInt16(pData, 8);
				seedCheck = pData[10];
				checksum = pData[11];
			}

			internal ushort[] ToWords()
			{
				byte[] bytes;
				ushort[] words = new ushort[6];

				bytes = this.ToBytes();
				words[0] = System.BitConverter.ToUInt16(bytes, 0);
				words[1] = System.BitConverter.ToUInt16(bytes, 2);
				words[2] = System.BitConverter.ToUInt16(bytes, 4);
				words[3] = System.BitConverter.ToUInt16(bytes, 6);
				words[4] = System.BitConverter.ToUInt16(bytes, 8);
				words[5] = System.BitConverter.ToUInt16(bytes, 10);
			    return words;
			}

			internal uint[] ToDoubleWords()
			{
				byte[] bytes;
				uint[] dwords = new uint[3];

			    bytes = this.ToBytes();
				dwords[0] = System.BitConverter.ToUInt32(bytes, 0);
				dwords[1] = System.BitConverter.ToUInt32(bytes, 4);
				dwords[2] = System.BitConverter.ToUInt32(bytes, 8);
				return dwords;
			}

			internal byte[] ToBytes()
			{
				MemoryStream ms = new MemoryStream(12);
				BinaryWriter bw = new System.IO.BinaryWriter(ms);
				
				bw.Write(seed);
				bw.Write(idLow);
				bw.Write(idHigh);
				bw.Write(valueLow);
				bw.Write(valueHigh);
				bw.Write(seedCheck);
				bw.Write(checksum);
				bw.Close();
				return ms.ToArray();
			}

			internal void FromWords(ushort[] pData)
			{
				MemoryStream ms = new MemoryStream(12);
				BinaryWriter bw = new System.IO.BinaryWriter(ms);
				byte[] bytes;
			    
				bw.Write(pData[0]);
				bw.Write(pData[1]);
				bw.Write(pData[2]);
				bw.Write(pData[3]);
				bw.Write(pData[4]);
				bw.Write(pData[5]);
				bw.Close();
			    bytes = ms.ToArray();
				this.FromBytes(bytes);
				return;
			}

			internal void FromDoubleWords(uint[] pData)
			{
				MemoryStream ms = new MemoryStream(12);
				BinaryWriter bw = new System.IO.BinaryWriter(ms);
				byte[] bytes;

				bw.Write(pData[0]);
				bw.Write(pData[1]);
				bw.Write(pData[2]);
				bw.Close();
				bytes = ms.ToArray();
				this.FromBytes(bytes);
				return;
			}
		}

		private ComputerKeyData keyData;

		internal ComputerKey()
		{
			keyData = new ComputerKeyData();
		}

		//  Purpose   : Build a ComputerKey from a binary reader.
		//  Inputs    : pBR - Reader positioned at the 12 bytes of key data.
		//  Outputs   : <none>
		//  Modifies  : Sets the key.
		//  Error     : Not handled.
		internal ComputerKey(BinaryReader pBR)
		{
			byte[] data;

			data = pBR.ReadBytes(12);
			this.keyData = new ComputerKeyData();
			keyData.FromBytes(data);
			return;
		}

		internal byte[] ToBytes()
		{
			return (keyData.ToBytes());
		}

		//  Purpose   : Encode a computer ID as a serial number or computer key.
		internal void Encode(uint pA, ushort pB, uint pC, uint pD)
		{
			Random Rndm = new Random();
			byte[] bytes;
			int i;
			ushort[] words;
			int j;
			uint[] dwords;
			uint[] carry;
			int k;
			ushort seed;
			keyData.seed = 0;
			do
			{
				keyData.seed = seed = (ushort)(Rndm.Next(65535));
			} while (seed == 0);
			keyData.seedCheck = (byte)((keyData.seed >> 4) ^ 0xFFFF);
			keyData.valueLow = (ushort)(pC);
			keyData.valueHigh = (ushort)(pC >> 16);
			keyData.idLow = (ushort)((pB << 27) + (pD << 10) + (pA));
			keyData.idHigh = (ushort)(((pB << 27) + (pD << 10) + (pA)) >> 16);
			bytes = keyData.ToBytes();
			bytes[11] = 0;
			for (i=0; i<11; i++)
			{
				bytes[11] += bytes[i];
			}
			keyData.FromBytes(bytes);
		 	words = keyData.ToWords();
		 	for (j=1; j<6; j++)
			 	words[j] = (ushort)(words[j] ^ words[0]);
			keyData.FromWords(words);
		 	dwords = keyData.ToDoubleWords();
		 	carry = new uint[3];
		 	for (k=0; k<3; k++)
		 	{
		 	 	carry[k] = dwords[k] >> 27;
		 	 	dwords[k] = dwords[k] << 5;
		 	}
		 	dwords[0] += carry[1];
		 	dwords[1] += carry[2];
		 	dwords[2] += carry[0];
			keyData.FromDoubleWords(dwords);
		}

		//  Purpose   : Test if a computer key is valid.
		internal bool IsValid(uint pA, uint pB, uint pC)
		{
			MemoryStream ms = new MemoryStream(12);
			BinaryWriter bw = new System.IO.BinaryWriter(ms);
			int i = 0;
			byte[] bytes;
			byte[] shifted = new byte[12];
			byte sum = 0;
			byte check;

			bw.Write(pA);
			bw.Write(pB);
			bw.Write(pC);
			bw.Close();
			bytes = ms.ToArray();
			for (i=0; i<12; i++)
			{
				shifted[i] = (byte)(bytes[i] << 3);
				bytes[i] = (byte)(bytes[i] >> 5);
			}
		 	for (i=0; i<12; i++)
			{
				if ((i % 4) != 3)
					bytes[i] += shifted[(i+1) % 12];
				else
					bytes[i] += shifted[(i+5) % 12];
	 		}
		 	for (i=1; i<6; i++)
		 	{
				int j = i*2;
		 	 	bytes[j]   = (byte)(bytes[j] ^ bytes[0]);
		 	 	bytes[j+1] = (byte)(bytes[j+1] ^ bytes[1]);
		 	}
		 	keyData.FromBytes(bytes);
		 	for (i=0; i<11; i++)
		 	 	sum += bytes[i];
			check = (byte)((keyData.seed >> 4) ^ 0xFFFF);
		 	if ((check == keyData.seedCheck) && (sum == keyData.checksum) )
				return (true);	
			return (false);	
		}

		internal void Encode(ComputerID pCID)
		{
			Encode((uint)(pCID.ProductCode), pCID.MinorVersion, pCID.Hashcode, pCID.Hashcode2);
		}

		//  Purpose   : Test if a key string passes or not.
		//  Inputs    : pS - Computer key string of three 7-character groups.
		//  Outputs   : True if the key is valid, false otherwise.
		internal bool IsValid(string pS)
		{
			uint l1;
			uint l2;
			uint l3;
			string s1;
			string s2;
			string s3;
			if (pS.Length != 23)
				return (false);
			s1 = pS.Substring(0,7);
			s2 = pS.Substring(8,7);
			s3 = pS.Substring(16,7);
			l1 = Coder.StringToNumber(s1);
			l2 = Coder.StringToNumber(s2);
			l3 = Coder.StringToNumber(s3);
			return (this.IsValid(l1, l2, l3));
		}

		//  Purpose   : Dump ComputerKeyData to a string.
		internal string ToKeyString()
		{
			byte[] bs;
			uint l1;
			uint l2;
			uint l3;

			bs = this.keyData.ToBytes();
			l1 = BitConverter.ToUInt32(bs,0);
			l2 = BitConverter.ToUInt32(bs,4);
			l3 = BitConverter.ToUInt32(bs,8);
			return (Coder.NumberToString(l1, 7) + Demeanor.StringEncryptor.Decrypt("ᒖ")  + Coder.NumberToString(l2, 7) + Demeanor.StringEncryptor.Decrypt("ᒖ") +  Coder.NumberToString(l3, 7));
		}

		//  Purpose   : Compare ComputerID to a ComputerKeyData.
		//  Inputs    : pCID - Computer ID data to compare with the internal key.
		//  Outputs   : Returns true if pCID and the key match, false otherwise.
		internal bool Matches(ComputerID pCID)
		{
			ushort D;
			ushort A;
			uint C;
			uint B;

			A = (ushort)(this.keyData.idLow % 1024);
			D = (ushort)(this.keyData.idHigh >> 11);
			B = (uint)((this.keyData.idLow >> 10) + ((this.keyData.idHigh % 2048) << 6));
			C = this.keyData.valueLow + (((uint)this.keyData.valueHigh) << 16);

			if ((pCID.ProductCode == A) && (pCID.MinorVersion == D) && (pCID.Hashcode == C) && (pCID.Hashcode2 == B))
				return (true);
			return (false);	
		}
	}

}
