/*
 * Holds a unit, a one-byte flag field and an integer load status for a product, read from and
 * written to a PRC stream. Read and Write handle the same three fields in the same order (unit,
 * then flags, then status), so a change to one must be mirrored in the other.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types
{
    public class PRCProductInformation
    {

        #region Properties

        public PRCUnit Unit { get; private set; }
        public byte InformationFlags { get; private set; }
        public int LoadStatus { get; private set; }

        #endregion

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
            PRCProductInformation currentType = new PRCProductInformation();
            currentType.Unit = PRCUnit.Read(prcReader);
            currentType.InformationFlags = prcReader.ReadCharacter("InformationFlags");
            currentType.LoadStatus = prcReader.ReadInteger("LoadStatus");
            prcReader.Dedent("ProductInformation");
            return currentType;
        }

        /// <summary>
        /// Writes only raw values, without the labels Read passes for logging. Unit must be set,
        /// which holds after Read or the three-argument constructor but not after the parameterless
        /// one.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            Unit.Write(pWriter);
            pWriter.WriteByte(InformationFlags);
            pWriter.WriteInteger(LoadStatus);
        }
    }
}
