namespace Mirilix.Core.NORTEVEX.PRC.Types.RI
{
    public class PRCPolyWire : APRCRepresentationItem
    {
        public PRCUserData UserData { get; private set; }
        
        public PRCPolyWire() : base(APRCType.REPITEM_POLYWIRE)
        {
            this.UserData = null;
        }

        internal static PRCPolyWire Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && APRCType.REPITEM_POLYWIRE != prcReader.ReadUnsignedInteger())
                return null;
            prcReader.Indent("PolyWire");
            PRCPolyWire retPolyWire = new PRCPolyWire();
            retPolyWire.ReadBase(prcReader);
            retPolyWire.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("PolyWire");
            return retPolyWire;
        }

        internal override void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(APRCType.REPITEM_POLYWIRE);
            this.WriteBase(pWriter);
            this.UserData.Write(pWriter);
        }
    }
}
