/*
 * Holds a name with four byte codes, labeled STD, MAC, WIN and PDF, all set together by the
 * constructor.
 */
namespace DradeZa.Fonts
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
