// Written for the build: CleanseConstants stands nowhere in the tree. PDFContentCleanseRedaction reads "CleanseConstants.cmdw.Bin" as case labels and operator codes, and the resource / Subtype names below.
// Each value is a content-stream operator (PDF 32000-1, Annex A) with its characters packed into
// an int, high byte first, as the command items store them (ParseCommandItem.m_iCmd; e.g.
// re = ('r' << 8) + 'e' = 29285). The odd names were checked against the numeric case labels of
// the older generation's copy of the same code (033_DradeZa).
namespace DradeZa.PDFGraphics.Cleanse
{
    internal static class CleanseConstants
    {
        /// <summary>w</summary>
        internal static class cmdw { public const int Bin = 119; }
        /// <summary>J</summary>
        internal static class cmdJ { public const int Bin = 74; }
        /// <summary>j</summary>
        internal static class cmdj { public const int Bin = 106; }
        /// <summary>M</summary>
        internal static class cmdM { public const int Bin = 77; }
        /// <summary>d</summary>
        internal static class cmdd { public const int Bin = 100; }
        /// <summary>ri</summary>
        internal static class cmdri { public const int Bin = 29289; }
        /// <summary>i</summary>
        internal static class cmdi { public const int Bin = 105; }
        /// <summary>gs</summary>
        internal static class cmdgs { public const int Bin = 26483; }
        /// <summary>MP</summary>
        internal static class cmdMP { public const int Bin = 19792; }
        /// <summary>sh</summary>
        internal static class cmdsh { public const int Bin = 29544; }
        /// <summary>BMC</summary>
        internal static class cmdBMC { public const int Bin = 4345155; }
        /// <summary>DP</summary>
        internal static class cmdDP { public const int Bin = 17488; }
        /// <summary>BDC</summary>
        internal static class cmdBDC { public const int Bin = 4342851; }
        /// <summary>BX</summary>
        internal static class cmdBX { public const int Bin = 16984; }
        /// <summary>EX</summary>
        internal static class cmdEX { public const int Bin = 17752; }
        /// <summary>EMC</summary>
        internal static class cmdEMC { public const int Bin = 4541763; }
        /// <summary>q</summary>
        internal static class cmdq { public const int Bin = 113; }
        /// <summary>Q</summary>
        internal static class cmdQ { public const int Bin = 81; }
        /// <summary>cm</summary>
        internal static class cmdcm { public const int Bin = 25453; }
        /// <summary>m</summary>
        internal static class cmdm { public const int Bin = 109; }
        /// <summary>l</summary>
        internal static class cmdl { public const int Bin = 108; }
        /// <summary>c</summary>
        internal static class cmdc { public const int Bin = 99; }
        /// <summary>v</summary>
        internal static class cmdv { public const int Bin = 118; }
        /// <summary>y</summary>
        internal static class cmdy { public const int Bin = 121; }
        /// <summary>re</summary>
        internal static class cmdre { public const int Bin = 29285; }
        /// <summary>h</summary>
        internal static class cmdh { public const int Bin = 104; }
        /// <summary>F</summary>
        internal static class cmdF { public const int Bin = 70; }
        /// <summary>S</summary>
        internal static class cmdS { public const int Bin = 83; }
        /// <summary>s</summary>
        internal static class cmds { public const int Bin = 115; }
        /// <summary>f</summary>
        internal static class cmdf { public const int Bin = 102; }
        /// <summary>f*</summary>
        internal static class cmdfstar { public const int Bin = 26154; }
        /// <summary>B</summary>
        internal static class cmdB { public const int Bin = 66; }
        /// <summary>B*</summary>
        internal static class cmdBstar { public const int Bin = 16938; }
        /// <summary>b</summary>
        internal static class cmdb { public const int Bin = 98; }
        /// <summary>b*</summary>
        internal static class cmdbstar { public const int Bin = 25130; }
        /// <summary>n</summary>
        internal static class cmdn { public const int Bin = 110; }
        /// <summary>W</summary>
        internal static class cmdW { public const int Bin = 87; }
        /// <summary>W*</summary>
        internal static class cmdWstar { public const int Bin = 22314; }
        /// <summary>BT</summary>
        internal static class cmdBT { public const int Bin = 16980; }
        /// <summary>ET</summary>
        internal static class cmdET { public const int Bin = 17748; }
        /// <summary>Tc</summary>
        internal static class cmdTc { public const int Bin = 21603; }
        /// <summary>Tw</summary>
        internal static class cmdTw { public const int Bin = 21623; }
        /// <summary>Tz</summary>
        internal static class cmdTz { public const int Bin = 21626; }
        /// <summary>TL</summary>
        internal static class cmdTL { public const int Bin = 21580; }
        /// <summary>Tf</summary>
        internal static class cmdTf { public const int Bin = 21606; }
        /// <summary>Tr</summary>
        internal static class cmdTr { public const int Bin = 21618; }
        /// <summary>Ts</summary>
        internal static class cmdTs { public const int Bin = 21619; }
        /// <summary>Td</summary>
        internal static class cmdTd { public const int Bin = 21604; }
        /// <summary>TD</summary>
        internal static class cmdTD { public const int Bin = 21572; }
        /// <summary>Tm</summary>
        internal static class cmdTm { public const int Bin = 21613; }
        /// <summary>T*</summary>
        internal static class cmdTstar { public const int Bin = 21546; }
        /// <summary>Tj</summary>
        internal static class cmdTj { public const int Bin = 21610; }
        /// <summary>TJ</summary>
        internal static class cmdTJ { public const int Bin = 21578; }
        /// <summary>&apos;</summary>
        internal static class cmdSingleQuote { public const int Bin = 39; }
        /// <summary>&quot;</summary>
        internal static class cmdQuote { public const int Bin = 34; }
        /// <summary>CS</summary>
        internal static class cmdCS { public const int Bin = 17235; }
        /// <summary>cs</summary>
        internal static class cmdcs { public const int Bin = 25459; }
        /// <summary>SC</summary>
        internal static class cmdSC { public const int Bin = 21315; }
        /// <summary>SCN</summary>
        internal static class cmdSCN { public const int Bin = 5456718; }
        /// <summary>sc</summary>
        internal static class cmdsc { public const int Bin = 29539; }
        /// <summary>scn</summary>
        internal static class cmdscn { public const int Bin = 7562094; }
        /// <summary>G</summary>
        internal static class cmdG { public const int Bin = 71; }
        /// <summary>g</summary>
        internal static class cmdg { public const int Bin = 103; }
        /// <summary>RG</summary>
        internal static class cmdRG { public const int Bin = 21063; }
        /// <summary>rg</summary>
        internal static class cmdrg { public const int Bin = 29287; }
        /// <summary>K</summary>
        internal static class cmdK { public const int Bin = 75; }
        /// <summary>k</summary>
        internal static class cmdk { public const int Bin = 107; }
        /// <summary>BI</summary>
        internal static class cmdBI { public const int Bin = 16969; }
        /// <summary>Do</summary>
        internal static class cmdDo { public const int Bin = 17519; }
        /// <summary>Resource dictionary key of the extended graphics states.</summary>
        public const string resource_ExtGState = "ExtGState";
        /// <summary>Stream dictionary key of an XObject's subtype, and its two values.</summary>
        public const string Subtype_Key = "Subtype";
        public const string Subtype_Image = "Image";
        public const string Subtype_Form = "Form";
    }
}
