/*
 * Implements RC4: SetKey builds a 256-byte permutation from the key, and ComputeData XORs a buffer
 * in place with a keystream drawn from a copy of it, so each call restarts the keystream; SetKey
 * must run first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using DradeZa.PDFTypes;

namespace DradeZa
{
	internal class RC4CryptoServiceProvider
	{
		private byte[] keyState = new byte[256L];

		public RC4CryptoServiceProvider()
		{
		}

		public void ComputeData(byte[] pInput)
		{
            byte num = 0;
            byte num2 = 0;
            byte[] array = new byte[256L];
            // Copying leaves keyState untouched for later calls.
            this.keyState.CopyTo(array, 0);
            var num3 = pInput.Length;
            for (long num4 = 0L; num4 < num3; num4 += 1L)
            {
                // Byte arithmetic wraps at 256, so indices stay in range without a modulo.
                num += 1;
                num2 += array[num];
                byte b = array[num];
                array[num] = array[num2];
                array[num2] = b;
                byte b2 = pInput[num4];
                byte b3 = array[(byte)(array[num] + array[num2])];
                pInput[num4] = (byte)(b2 ^ b3);
            }
        }

		public void ComputeData(PDFBlock pInput)
		{
			pInput.ᐂ(this.keyState);
        }

		public void SetKey(byte[] pKey)
		{
            long num = pKey.Length;
            long num2;
            for (num2 = 0L; num2 < 256L; num2 += 1L)
            {
                this.keyState[num2] = (byte)num2;
            }
            long num3 = 0L;
            for (long num4 = 0L; num4 < 256L; num4 += 1L)
            {
                // An empty key makes num zero, and this modulo throws DivideByZeroException.
                num3 = (num3 + this.keyState[num4] + pKey[num4 % num]) % 256L;
                byte b = this.keyState[num4];
                this.keyState[num4] = this.keyState[num3];
                this.keyState[num3] = b;
            }
        }
	}
}
