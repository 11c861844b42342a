namespace DradeZa.Fonts.Type1.MultipleMaster
{
    using Mirilix.Fonts;
    using Mirilix.Fonts.Type1;
    using DradeZa.Util;
    using Mirilix.PostScript;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    /// <summary>
    /// Provides facilities to interact and create fonts.
    /// </summary>
    internal static class MMManager
    {
        /// <summary>
        /// MultipleMaster font types.
        /// </summary>
        public enum MMTypeEnu
        {
            /// <summary>
            /// Sans MultipleMaster font.
            /// </summary>
            Sans = 0,

            /// <summary>
            /// Serif MultipleMaster font.
            /// </summary>
            Serif,
        }

        /// <summary>
        /// Loads a MM instance from the Embedded MM Fonts.
        /// </summary>
        /// <param name="pType">The Typeface family we want, one of the MMTypeEnu values.</param>
        /// <param name="pWeight">The weight as a CSS value, must be between 5 and 950.</param>
        /// <param name="pWidth">The width as a percent, from 10 to 250.</param>
        /// <param name="pItalicAngle">Angle in degrees at which to skew the glyphs. Negative values skew to the right.</param>
        /// <returns>An AFont already skewed and weighted.</returns>
        public static AFont LoadMMInstance(IFontServiceProvider pServiceProvider, MMTypeEnu pType, int pWeight, int pWidth, float pItalicAngle)
        {
            // A fresh interpreter is made for each load and reset in the finally block, so its
            // state never carries over between instances.
            PSInterpreter noInterpreter = new PSInterpreter();
            Type1Font type1font;
            AFont instance;
            try
            {
                type1font = null;
                switch (pType)
                {
                    case MMTypeEnu.Sans:
                        // Each template is an embedded resource; see LoadStreamResource.
                        type1font = new Type1Font(pServiceProvider, noInterpreter, LoadStreamResource("bsansmm.zip"));
                        break;

                    case MMTypeEnu.Serif:
                        type1font = new Type1Font(pServiceProvider, noInterpreter, LoadStreamResource("bserifmm.zip"));
                        break;
                }

                // Design coordinates are passed in axis order: weight first, then width. An
                // unknown pType leaves type1font null, and this call then throws.
                instance = type1font.GenerateMultipleMasterInstance(pItalicAngle, new int[] { pWeight, pWidth });
            }
            finally
            {
                noInterpreter.Reset();
            }             

            return instance;
        }

        private static Stream LoadStreamResource(string pFile)
        {
            // The prefix must match the namespace path that the resource was embedded under, or
            // the lookup fails.
            string resource = "DradeZa.Fonts.Type1.MultipleMaster." + pFile;
            return PDFUtil.LoadEmbeddedZipResource(resource);
        }
    }
}
