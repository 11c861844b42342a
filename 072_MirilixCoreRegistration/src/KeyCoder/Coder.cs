using System.Text;

namespace Mirilix.Core.Registration.KeyCoder
{
	/// <summary>
	/// This class contains methods for encoding and decoding keys (product keys and computer keys).  The purpose
	/// of this is to make the output more human-readable.
	/// </summary>
    internal class Coder
    {   
		#region internal
		/// <summary> Encodes the key, by splitting it into blocks and converting these from binary to base35.
		/// </summary>
		/// <param name="pKey"> Key to encode
		/// </param>
		/// <returns> The human-readable form of the key
		/// </returns>
		internal static string EncodeKey(uint pKey, int pDigits)
		{
			StringBuilder lCode = new StringBuilder();
			uint lDigit = 0;
			for (int i = 0 ; i < pDigits ; i++)
			{
				lDigit = pKey % CODE_SIZE;
				pKey /= CODE_SIZE;
				lCode.Append(CodeLetters[(int)lDigit]);
			}

			return lCode.ToString();
		}

		/// <summary> Decodes the key, by converting the input from base35 to binary
		/// </summary>
		/// <param name="pCode"> Human-readable key to decode
		/// </param>
		/// <returns> The internal form of the key
		/// </returns>
		internal static uint DecodeKey(string pCode)
		{			
			uint lKey = 0;
			uint lDigit = 0;
			for (int i = pCode.Length - 1 ; i >= 0 ; i--)
			{
				if (pCode[i] >= '0' && pCode[i] <= '9')
				{
					lDigit = (uint)pCode[i] - (uint)'0';
				}
				else if (pCode[i] >= 'A' && pCode[i] <= 'N')
				{
					lDigit = (uint)pCode[i] - (uint)'A' + 10;
				}
				else if (pCode[i] >= 'P' && pCode[i] <= 'Z')
				{
					lDigit = (uint)pCode[i] - (uint)'A' + 10 - 1;
				}
				
				lKey = lKey * CODE_SIZE + lDigit;				
			}

			return lKey;
		}
		#endregion

		#region private
		// Prevent instantiation of this class
		private Coder()	{ }

		private static char[] CodeLetters = new char[] {
			'0', '1', '2', '3', '4', '5', '6',
			'7', '8', '9', 'A', 'B', 'C', 'D',
			'E', 'F', 'G', 'H', 'I', 'J', 'K',
			'L', 'M', 'N', 'P', 'Q', 'R', 'S',
			'T', 'U', 'V', 'W', 'X', 'Y', 'Z'
		};

		private const uint CODE_SIZE = 35;
		#endregion
    }
}
