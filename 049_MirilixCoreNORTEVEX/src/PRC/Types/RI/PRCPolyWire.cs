/*
 * A poly-wire item (type 238) that holds only base fields and user data. Write reproduces what
 * Read consumes.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.RI
{
    public class PRCPolyWire : APRCRepresentationItem
    {
        public PRCUserData UserData { get; private set; }
        
        public PRCPolyWire() : base(238u)
        {
            this.UserData = null;
        }

        internal static PRCPolyWire Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && 238u != prcReader.ReadUnsignedInteger())
                return null;
            prcReader.Indent("PolyWire");
            PRCPolyWire retPolyWire = new PRCPolyWire();
            retPolyWire.ReadBase(prcReader);
            retPolyWire.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("PolyWire");
            return retPolyWire;
        }

        /// <summary>
        /// Emits the 238 code, then the base fields, then user data, which must be set.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(238u);
            this.WriteBase(pWriter);
            this.UserData.Write(pWriter);
        }
    }
}
