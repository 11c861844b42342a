/*
 * Holds a unit, a one-byte flags value and a load status, and reads and writes them in the PRC
 * stream in exactly that order.
 */
namespace Mirilix.NORTEVEX.PRC.Types
{
    public class PRCProductInformation
    {
        public PRCUnit Unit { get; private set; }

        public byte InformationFlags { get; private set; }

        public int LoadStatus { get; private set; }


        public PRCProductInformation()
        {
            Unit = null;
            InformationFlags = 0;
            LoadStatus = 0;
        }

        public PRCProductInformation(PRCUnit pUnit, byte pInformationFlags, int pLoadStatus)
        {
            Unit = pUnit;
            InformationFlags = pInformationFlags;
            LoadStatus = pLoadStatus;
        }

        public static PRCProductInformation Read(PRCReader prcReader)
        {
            prcReader.Indent("ProductInformation");

            var result = new PRCProductInformation();

            result.Unit = PRCUnit.Read(prcReader);
            // The flags take a single character-sized field, which Write puts back with WriteByte.
            result.InformationFlags = prcReader.ReadCharacter("InformationFlags");
            result.LoadStatus = prcReader.ReadInteger("LoadStatus");

            prcReader.Dedent("ProductInformation");
            return result;
        }

        internal void Write(PRCWriter pWriter)
        {
            // Unit must be non-null here; the parameterless constructor leaves it null until Read
            // fills it.
            Unit.Write(pWriter);
            pWriter.WriteByte(InformationFlags);
            pWriter.WriteInteger(LoadStatus);
        }
    }
}
