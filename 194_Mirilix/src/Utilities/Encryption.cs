/*
 * Scrambles and unscrambles strings one character at a time by bit shifting; Decrypt undoes
 * Encrypt for characters below 0x4000, so 'A' (0x41) becomes 0x82 and back.
 */
namespace Mirilix.Utilities
{
	public class Encryption
	{
		public Encryption()
		{
		}

		/// <summary>
		/// Shifts each character left one bit, keeps its old bit 15 set, and leaves bit 0 clear.
		/// </summary>
		public static string Encrypt(string pw)
		{
			char[] arrTemp = pw.ToCharArray();
			for (int i = 0; i < pw.Length; i++)
			{
				int temp = arrTemp[i];
				int temp2 = temp & 0x8000;
				temp <<= 1;
				temp |= temp2;
				arrTemp[i] = (char)temp;
			}
			return new string(arrTemp);
		}
		/// <summary>
		/// Shifts each character right one bit and moves its low bit into bit 15.
		/// </summary>
		public static string Decrypt(string pw)
		{
			char[] arrTemp = pw.ToCharArray();
			for (int i = 0; i < pw.Length; i++)
			{
				int temp = arrTemp[i];
				int temp2 = temp & 0x1;
				temp >>= 1;
				temp |= (temp2 << 15);
				arrTemp[i] = (char)temp;
			}
			return new string(arrTemp);
		}
	};
}
