/*
 * Defines the common contract for CMaps and builds one from a font's encoding object. A name
 * selects the built-in Identity-H or Identity-V map or a named CMap file. A stream is decompressed
 * into a CMapFile that takes its name and writing mode from the stream dictionary. Subclasses
 * supply CID, character and Unicode lookups, content-stream formatting and byte style.
 */
using System.Collections.Generic;
using DradeZa.PDFTypes;
using DradeZa.Fonts.Type0;
using Mirilix.Fonts;
using DradeZa.Util;

namespace DradeZa.Fonts.Type0.CMap
{
	abstract class ACMap
	{
		internal enum CMAPTypeEnum
		{
			CMap,
			ToUnicode,
			Identity,
		}

		private const string KEY_CMAPNAME = "CMapName";
		private const string KEY_USECMAP = "UseCMap";
		private const string KEY_WMODE = "WMode";

		protected const string CMAP_IDENTITYH = "Identity-H";
		protected const string CMAP_IDENTITYV = "Identity-V";

		protected WritingModeEnum m_eWritingMode;

		public abstract CMAPTypeEnum CMAPType { get; }

		public abstract int LookupCID(int pCode);
        public abstract int LookupCharFromCID(int pCode);
        public abstract string LookupChar(int pCode);

		public abstract bool TryLookupUnicode(char pUnicodeChar, out int pCode);

        public abstract List<int> LookupUnicodeCollisions(char pChar);

        public abstract string FormatForContentStream(string pText);
        public abstract DradeZa.Fonts.PDFFont.FontByteStyleEnu ByteStyle { get; }

		public static ACMap FromObject(Document pDoc, PDFObject pCmapObj)
		{
			if (pCmapObj is PDFName) {
				string cmapName = ((PDFName) pCmapObj).Value;
				switch (cmapName) {
					case CMAP_IDENTITYH:
						return new CMapIdentityH();
					case CMAP_IDENTITYV:
						return new CMapIdentityV();
					default:
						return new CMapFile(cmapName);
				}
			} else if (pCmapObj is PDFStream) {
				PDFStream stm = (PDFStream) pCmapObj;

				PDFName cmapNameObj = stm[KEY_CMAPNAME] as PDFName;
				string name = cmapNameObj != null ? cmapNameObj.Value : null;

				PDFObject inheritedCMap = stm[KEY_USECMAP];

				WritingModeEnum mode = WritingModeEnum.Horizontal;
				PDFNumber wModeObj = stm[KEY_WMODE] as PDFNumber;
				// WMode 0 gives horizontal writing and any other number gives vertical; a missing
				// or non-numeric entry stays horizontal.
				if (wModeObj != null)
					mode = wModeObj.ValueInt == 0 ? WritingModeEnum.Horizontal : WritingModeEnum.Vertical;

				if (inheritedCMap != null) {
					// Inherited CMaps are not merged; the occurrence is only reported.
                    PDFUtil.Report.Msg("Embedded CMAP", "Found UseCMap");
				}

				stm.TrimToLength(pDoc, false);
				return new CMapFile(stm.DeCompress(pDoc), name) {
					WritingMode = mode
				};
			}
			// Any other object type, including null, yields no CMap.
			return null;
		}


		public WritingModeEnum WritingMode {
			get {
				return m_eWritingMode;
			}
            internal set {
                m_eWritingMode = value;
            }
		}

		/// <summary>
		/// By default every code is accepted for every byte length; subclasses can narrow this.
		/// </summary>
		public virtual bool InRange(int pCode, int pLength) { return true; }

	}
}
