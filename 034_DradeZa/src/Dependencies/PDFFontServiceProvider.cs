using Mirilix.Fonts;
using DradeZa.Fonts;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// An injected class that is used when fonts needs to be resolved
    /// </summary>
    class PDFFontServiceProvider : Dependencies.FontServiceProvider
    {

        /// <summary>
        /// The font that decides the symbol flag. It must not be null, since SourceSymbolFlag reads
        /// it.
        /// </summary>
        PDFFont m_oPDFFont;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pPDFFont"></param>
        public PDFFontServiceProvider(PDFFont pPDFFont)
            : base()
        {
            m_oPDFFont = pPDFFont;
        }


        /// <summary>
        /// Gets the FlagValue for the source that we are using to call the font service.
        /// 1 = non symbolic, 0 = symbolic, 2 don't know
        /// </summary>
        public override SymbolFlagEnum SourceSymbolFlag
        {
            // Never returns Neither. The PDF font's flag always picks one of Symbol and NonSymbol.
            get { return m_oPDFFont.SymbolicFlag ? SymbolFlagEnum.Symbolic : SymbolFlagEnum.NotSymbolic; }
        }




    }
}
