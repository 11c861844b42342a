/*
 * Builds the character-code map for a Type0 font from a PDF object and defines the lookup and
 * encoding contract that every map implements. FromObject picks the map: a name gives a built-in
 * identity map for "Identity-H" or "Identity-V", or a CMapFile built from that name. A stream is
 * trimmed, decompressed and parsed into a CMapFile, and its writing mode comes from WMode. Any
 * other object gives null. CMapIdentityV maps codes, CIDs and characters to themselves and encodes
 * text as two bytes per character.
 */
using System.Linq;
using System.Text;
using DradeZa.PDFTypes;
using DradeZa;
using DradeZa.Controls.DocumentControl.Rendering;
using DradeZa.Controls.DocumentControl;
using DradeZa.FDF;
using DradeZa.Util;
using DradeZa.WordIndex;
using DradeZa.ContentStreams;
using DradeZa.ContentStreams.Operators;
using DradeZa.Controls.DocumentControl.Tools;
using DradeZa.Controls.DocumentControl.Events;
using DradeZa.Annots;
using Mirilix;
using System.IO;
using DradeZa.BB3D;

namespace DradeZa.Fonts.Type0.CMap
{
    // Module has to be internal (modifier not allowed on namespace element) so we make the class contents internal.
    abstract class ACMap
    {
        #region Member Vars

        /// <summary>
        /// Kind of map reported by CMAPType; both identity maps report Identity rather than CMap.
        /// </summary>
        internal enum CMAPTypeEnum
        {
            CMap = 0,
            ToUnicode = 1,
            Identity = 2
        }

        protected const string CMAP_IDENTITYH = "Identity-H";
        protected const string CMAP_IDENTITYV = "Identity-V";

        /// <summary>
        /// Shared by subclasses; set either in a subclass constructor or by FromObject through the
        /// internal WritingMode setter.
        /// </summary>
        protected WritingModeEnum m_eWritingMode;

        #endregion

        #region Properties

        public abstract CMAPTypeEnum CMAPType { get; }

        #endregion

        #region Abstract Methods

        public abstract int LookupCID(int pCode);
        public abstract int LookupCharFromCID(int pCode);
        public abstract string LookupChar(int pCode);
        public abstract int LookupUnicode(char pChar);
        public abstract string Encode(string pText);

        public abstract PDFFont.FontByteStyleEnu ByteStyle { get; }
        #endregion

        #region Public Static Methods

        /// <summary>
        /// Returns null when pCmapObj is neither a PDFName nor a PDFStream, so callers must handle
        /// a missing map.
        /// </summary>
        public static ACMap FromObject(Document pDoc, PDFObject pCmapObj)
        {
            if (pCmapObj is PDFName)
            {
                string sValue = (pCmapObj as PDFName).Value;
                switch (sValue)
                {
                    case CMAP_IDENTITYH:
                        return new CMapIdentityH();
                    case CMAP_IDENTITYV:
                        return new CMapIdentityV();
                    // Any name other than the two identity names is handed to CMapFile unchanged.
                    default:
                        return new CMapFile(sValue);
                }
            }

            if (pCmapObj is PDFStream)
            {
                PDFStream cmapStream    = pCmapObj as PDFStream;
                PDFName   cmapName      = cmapStream["CMapName"] as PDFName;
                // CMapName is optional; null is passed on when the entry is missing or is not a
                // name.
                string    sCMapName     = cmapName != null ? cmapName.Value : null;
                PDFObject useCMap       = cmapStream["UseCMap"];
                
                WritingModeEnum eWriteMode = WritingModeEnum.Horizontal;
                PDFNumber wmode = cmapStream["WMode"] as PDFNumber;
                if ( wmode != null)
                {
                    // Only 0 means horizontal; any other value, such as 1, is treated as vertical.
                    eWriteMode = wmode.ValueInt == 0 ? WritingModeEnum.Horizontal : WritingModeEnum.Vertical;
                }
              
              	if ( useCMap != null )
                {
                	PDFUtil.Report.MsgSilent("Embedded CMAP", "Found UseCMap");
				}
				
                cmapStream.TrimToLength(pDoc, false);
                
                Stream embedded = cmapStream.DeCompress(pDoc);
                
                ACMap result = new CMapFile(embedded, sCMapName);
                
                // Assigned after construction so the stream's WMode entry decides the mode,
                // defaulting to horizontal when WMode is absent.
                result.WritingMode = eWriteMode;
                return result;
            }
                        
            return null;
        }

        public WritingModeEnum WritingMode
        {
            get { return m_eWritingMode; }
            internal set { m_eWritingMode = value; }
        }

        /// <summary>
        /// The base version accepts every code and length; subclasses may override it to restrict
        /// codes.
        /// </summary>
        public virtual bool InRange(int pCode, int pLength)
        {
            return true;
        }
        #endregion
    }

	internal class CMapIdentityV : ACMap
	{
		public CMapIdentityV()
		{
			// Fixed as vertical here because FromObject sets no writing mode on the name path.
			m_eWritingMode = WritingModeEnum.Vertical;
		}

		public override CMAPTypeEnum CMAPType
		{
			get { return CMAPTypeEnum.Identity; }
		}

		public override PDFFont.FontByteStyleEnu ByteStyle
		{
			// Codes are two bytes wide, matching the byte pairs produced by Encode.
			get { return PDFFont.FontByteStyleEnu.Two; }
		}

		public override int LookupCID(int pCode)
		{
			return pCode;
		}

		public override int LookupCharFromCID(int pCode)
		{
			return pCode;
		}

		public override string LookupChar(int pCode)
		{
			// The cast keeps only the low 16 bits of pCode, so the result is always a single
			// UTF-16 char.
			return new string((char)pCode, 1);
		}

		public override int LookupUnicode(char pChar)
		{
			return pChar;
		}

		public override string Encode(string pText)
		{
			// Each char becomes two chars holding its high byte then its low byte; for example 'A'
			// (0x0041) becomes 0x00, 0x41 and U+20AC becomes 0x20, 0xAC.
			StringBuilder cFontData = new StringBuilder();
			
			foreach (char cChar in pText)
			{
				int nCharcode = cChar;
				byte nByte0 = (byte)((nCharcode >> 0 ) & 0xff); // Lowest byte here
				byte nByte1 = (byte)((nCharcode >> 8 ) & 0xff);

				// High byte first gives the big-endian order of a two-byte code.
				cFontData.Append((char)nByte1);
				cFontData.Append((char)nByte0);
			}

			return cFontData.ToString();
		}
	}
}
