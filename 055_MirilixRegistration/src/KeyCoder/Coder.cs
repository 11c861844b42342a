/*
 * Converts between unsigned integers and fixed-length base-35 strings made of digits and capital
 * letters without 'O', with the least significant digit first; StringToNumber reads from the end,
 * so the two round-trip.
 */
using System.Text;

namespace Mirilix.Registration.KeyCoder
{
	internal class Coder
	{
		private Coder()
		{
		}

		/// <summary>
		/// Seven digits cover every uint because 35^7 exceeds 2^32; for example 36 with pLength 2
		/// gives "11".
		/// </summary>
		internal static string NumberToString(uint number, int pLength)
		{
			StringBuilder str = new StringBuilder();
			uint num = 0U;
			for (int i = 0; i < pLength; i++)
			{
				num = number % 35U;
				number /= 35U;
				str.Append(Coder.s_ALPHA_NUM_SUBSET[(int)num]);
			}
			return str.ToString();
		}

		internal static uint StringToNumber(string str)
		{
			uint num = 0U;
			uint num2 = 0U;
			for (int i = str.Length - 1; i >= 0; i--)
			{
				char c = str[i];
				if (c >= '0' && c <= '9')
				{
					num2 = (uint)(str[i] - '0');
				}
				else if (c >= 'A' && c <= 'N')
				{
					num2 = (uint)(str[i] - 'A' + '\n');
				}
				else if (c >= 'P' && c <= 'Z')
				{
					num2 = (uint)(str[i] - 'A' + '\n' - '\u0001');
				}
				num = num * 35U + num2;
			}
			return num;
		}

		private static char[] s_ALPHA_NUM_SUBSET = new char[]
		{
			'0',
			'1',
			'2',
			'3',
			'4',
			'5',
			'6',
			'7',
			'8',
			'9',
			'A',
			'B',
			'C',
			'D',
			'E',
			'F',
			'G',
			'H',
			'I',
			'J',
			'K',
			'L',
			'M',
			'N',
			'P',
			'Q',
			'R',
			'S',
			'T',
			'U',
			'V',
			'W',
			'X',
			'Y',
			'Z'
		};
	}
}
