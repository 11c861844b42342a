using System;

namespace Mirilix.Registration.KeyCoder
{
	//  Purpose   : Declare a product key.
	//
	//  Note: The methods, constants, fields and records defined in this module are not thread safe.
	/// <summary>
	/// Class ProductKey
	/// </summary>
	internal class ProductKey
	{
		//  Variables
		private ushort seed;
		private byte seedCheck;
		private ushort code;
		private uint dateValue;
		private uint divisor;
			
		//  Purpose   : Initialize the ProductKey.
		internal ProductKey()
		{
			seed = 0;
			seedCheck = 0;
			code = 0;
			dateValue = 0;
			divisor = 1;	//  Start at 1 so that PK = date * 1 in the case of days.
		}
		
		//  Purpose   : Build a ProductKey from parts for generating key codes.
		//  Inputs    : pCode - The code of the serial number this key is for.
		//              pDisplay - The display code of the serial number this key is for.
		//              pDate - The date to embed in the key again the serial number.
		//              pDivisor - The divisor to embed in the key.
		//  Outputs   : True if the date is in range, false otherwise.
		internal bool Build(ProductCodeEnum pCode, ushort pDisplay, ushort pType, string pDate, uint pDivisor)
		{
			Random Rndm = new Random();
		
			dateValue = Convert.ToUInt32(pDate);
			if ((dateValue >= 10000000) || (dateValue < 1000000) )
				return (false);
			seed = (ushort)Rndm.Next(65535);
			seedCheck = (byte)((seed >> 0x0004) ^ 0xFFFF);
			ushort Salt = 0;
			code = (ushort)(((ushort)pCode) ^ (pDisplay + (Salt*100)));
			divisor = pDivisor;
			return (true);
		}
		
		//  Purpose   : Set internals for validating product keys.
		internal bool Load(uint pA, uint pB, uint pC)
		{
			seed = (ushort)(pA);
			seedCheck = (byte)(pA >> 16);
			dateValue = (pC ^ pA);
			code = (ushort)pB;
			uint check = (ushort)((seed >> 0x0004) ^ 0xFFFF);
			if (seedCheck != (byte)check)
				return (false);
			return (true);
		}
		
		//  Purpose   : Read a product key string into the internals.
		//  Inputs    : pS - Product key string.
		//  Outputs   : True if the product key is valid, false otherwise.
		internal bool Load(string pS)
		{
			uint l1;
			uint l2;
			uint l3;
			string s1;
			string s2;
			string s3;
			if (pS.Length != 13)
				return (false);
			s1 = pS.Substring(0,5);
			s2 = pS.Substring(6,2);
			s3 = pS.Substring(8,5);
			l1 = Coder.StringToNumber(s1);
			l2 = Coder.StringToNumber(s2);
			l3 = Coder.StringToNumber(s3);
			return (this.Load(l1, l2, l3));
		}

		//  Purpose   : Dump a product key.
		internal string ToKeyString()
		{
			uint head;
			string s1;
			string s2;
			string s3;
			
			head = seedCheck;				//  Upper byte = 16 bits of byte.
			head = (head << 16) + seed;	//  Lower two bytes = 16 bits of ushort.
		 	s1 = Coder.NumberToString(head, 5);				//  5-Char conversion.
			s2 = Coder.NumberToString(code, 2);		//  2-Char conversion.
			s3 = Coder.NumberToString(((dateValue * divisor) ^ head), 5);	//  5-Char conversion.
			return (s1 + Demeanor.StringEncryptor.Decrypt("ᒖ") + s2 + s3);
		}
		
		internal uint Divisor
		{
			get
			{
				return (divisor);
			}
		}
		
		//  Purpose   : Compute and compare divisor using salt and product type and product code..
		internal bool Validate(ProductCodeEnum pCode, ushort pDisplay, ushort pType, string pDate, out bool pContinue)
		{
			pContinue = true;
			uint date = Convert.ToUInt32(pDate);
			if ((date >= 10000000) || (date < 1000000) )
				return (false);
			else
				divisor = ((dateValue / date) % 5);
			if (dateValue != (date * divisor))
				return (false);
			ushort Salt = 0;
			uint l2;
			l2 = (ushort)(((ushort)pCode) ^ (pDisplay + (Salt*100)));
			if (code != l2)
			{
				if (((code >> 5) == (((ushort)pCode) >> 5)) && ((code ^ (ushort)pCode) < pDisplay))
					pContinue = false;
				return (false);
			}
			return (true);
		}

		/// <summary>
		/// Checks the date against the key and returns the display code for the given product code.
		/// </summary>
		/// <param name="pA">The product code.</param>
		/// <param name="pB">The date.</param>
		/// <returns>The display code, or -1 if the date does not match.</returns>
		internal int DisplayCode(int pA, string pB)
		{
			uint date = Convert.ToUInt32(pB);
		    if (date >= 10000000 || date < 1000000)
		        return - 1;
		    divisor = ((dateValue / date) % 5);
		    if (dateValue != (date * divisor))
		        return - 1;
			return ((ushort)(code ^ pA));
		}
	}
}
