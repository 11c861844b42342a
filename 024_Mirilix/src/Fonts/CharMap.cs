/*
 * Holds a name with four byte codes (STD, MAC, WIN, PDF), all set by one constructor.
 */
namespace Mirilix.Fonts
{
	internal struct CharMap
	{
		public string Name;
		public byte STD;
		public byte MAC;
		public byte WIN;
		public byte PDF;
		public CharMap(string pName, byte pSTD, byte pMAC, byte pWIN, byte pPDF)
		{
			Name = pName;
			STD = pSTD;
			MAC = pMAC;
			WIN = pWIN;
			PDF = pPDF;
		}
	}
}
