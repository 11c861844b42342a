/*
 * Abstract internal factory for the platform-specific pieces of the core: the colour-space
 * factory, DCT decode streams over a given stream, and copy items for a page or for grouped
 * rich-text characters. An instance can be registered with PDFFactory.CreateInternalFactory.
 */
using System.Collections.Generic;
using System.IO;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using static DradeZa.PDFTypes.Filters.AFilterDCT;
using DradeZa.Util;

namespace DradeZa.Dependencies
{
    internal abstract class CoreInternalFactory : ICoreInternalFactory
    {
        public abstract IColorspaceFactory GetColorSpaceFactory();

        public abstract ADCTDecodeStream CreateDCTDecodeStream(Stream pStream);
        public abstract ICopyItem CreateCopyItem(Page page);

        public abstract IRichTextCopyItem CreateRichTextCopyItem(List<List<RTChar>> groups);
        public abstract IRichTextCopyItemItem CreateRichTextCopyItemItem(string text);
    }
}
