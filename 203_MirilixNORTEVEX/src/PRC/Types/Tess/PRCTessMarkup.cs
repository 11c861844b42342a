/*
 * Reads a PRC markup tessellation in stream order: the shared tessellation base, a counted list of
 * integer codes, a counted list of strings, a label, and a one-byte behaviour.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Tess {
	public class PRCTessMarkup : APRCTessBase {
		public uint CodeCount { get; private set; }
		public uint[] CodeNumbers { get; private set; }
		public uint TextStringCount { get; private set; }
		public string[] TextStrings { get; private set; }
		public string TessellationLabel { get; private set; }
		public byte Behavior { get; private set; } //only one byte, didn't need a conditional

		/// <summary>
		/// Covers bit 27 for a matrix, bit 26 for extra data, bits 21 to 25 for the extra data
		/// type, and bits 0 to 19 for an integer value. Read does not apply these masks and stores
		/// codes raw.
		/// </summary>
		public static uint IsMatrixMask = 0x8000000;
		public static uint IsExtraDataMask = 0x4000000;
		public static uint IntegerMask = 0x000FFFFF;
		public static uint ExtraDataTypeMask = 0x3E00000;

		public PRCTessMarkup()
			: base((uint)PRCType.PRC_TYPE_TESS_Markup) {
		}

		internal static PRCTessMarkup Read(PRCReader prcReader, bool readType = true) {
			// Pass readType false when the caller has already consumed the type tag. On a mismatch
			// the tag is consumed and null is returned.
			if (readType && prcReader.ReadUnsignedInteger("TessMarkupType(" + (uint)PRCType.PRC_TYPE_TESS_Markup + ")") != (uint)PRCType.PRC_TYPE_TESS_Markup) return null;

			prcReader.Indent("TessMarkup");
			PRCTessMarkup tessMarkup = new PRCTessMarkup();
			tessMarkup.ReadBase(prcReader);

			tessMarkup.CodeCount = prcReader.ReadUnsignedInteger("CodeCount");
			tessMarkup.CodeNumbers = new uint[tessMarkup.CodeCount];
			for (int i = 0; i < tessMarkup.CodeCount; ++i) {
				tessMarkup.CodeNumbers[i] = prcReader.ReadUnsignedInteger("CodeNumber[" + i + "]");
			}

			tessMarkup.TextStringCount = prcReader.ReadUnsignedInteger("TextStringCount");
			tessMarkup.TextStrings = new string[tessMarkup.TextStringCount];
			for (int i = 0; i < tessMarkup.TextStringCount; ++i) {
				tessMarkup.TextStrings[i] = prcReader.ReadString("TextStrings[" + i + "]");
			}

			tessMarkup.TessellationLabel = prcReader.ReadString("TessellationLabel");
			tessMarkup.Behavior = prcReader.ReadCharacter("Behavior");

			prcReader.Dedent("TessMarkup");
			return tessMarkup;
		}
	}
}
