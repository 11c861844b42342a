/*
 * Supplies a rich text host nested in the XFA factory whose settings are fixed: each of its four
 * boolean properties returns false and the line leading ratio is always 1.0.
 */
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Forms;

namespace DradeZa.Forms.XFA
{
    #region PDFXFAFactory

    internal partial class PDFXFAFactory : Mirilix.Core.XFA.PDFXFAFactory.IPDFXFAFactory
    {
        #region Types

        private partial class PDFXFAFActoryRichTextHost : IPDFRichTextHost
        {
            #region IPDFRichTextHost Members

            public bool DeprecatedForceHelvetica
            {
                get { return false; }
                // The assigned value is discarded, so reading the property still returns false
                // after any assignment.
                set { }
            }

            public bool RichTextForceCenterJustify
            {
                get { return false; }
            }

            public bool CheckForMarginMigration
            {
                get { return false; }
            }

            public bool IsFlag
            {
                get { return false; }
            }

            public float LineLeadingRatio
            {
                get { return 1.0f; }
            }
            #endregion
        }

        #endregion
    }

    #endregion
}
