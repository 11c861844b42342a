/*
 * Builds a Multiple Master Type 1 font instance. The chosen sans or serif master is read from a
 * zip resource embedded in the assembly and parsed with a new PostScript interpreter. It is then
 * interpolated at the given weight, width and italic angle. The interpreter is reset in a finally
 * block whether or not generation succeeds.
 */
using System.IO;
using Mirilix.Fonts;
using Mirilix.Fonts.Type1;
using DradeZa.Util;
using Mirilix.PostScript;

namespace DradeZa.Fonts.Type1.MultipleMaster
{
	internal static class MMManager
	{

		public enum MMTypeEnu
		{
			Sans,
			Serif
		}

		public static AFont LoadMMInstance(IFontServiceProvider pServiceProvider, MMTypeEnu pType, int pWeight, int pWidth, float pItalicAngle)
		{
			PSInterpreter interpreter = new PSInterpreter();
			try {
				Type1Font mmInstanceBaseFont = null;
					switch (pType) {
						case MMTypeEnu.Sans:
							mmInstanceBaseFont = new Type1Font(pServiceProvider, interpreter, LoadFont(SANS));
							break;
						case MMTypeEnu.Serif:
							mmInstanceBaseFont = new Type1Font(pServiceProvider, interpreter, LoadFont(SERIF));
							break;
					}
					// Weight and width are passed in that order as the design vector.
					return mmInstanceBaseFont.GenerateMultipleMasterInstance(pItalicAngle, new int[] { pWeight, pWidth });
			} finally {
				interpreter.Reset();
			}
		}

		private static Stream LoadFont(string pFontFile)
		{
			return PDFUtil.LoadEmbeddedZipResource("DradeZa.Fonts.Type1.MultipleMaster." + pFontFile);
		}

		private const string SANS = "bsansmm.zip";
		private const string SERIF = "bserifmm.zip";

	}
}
