/*
 * Supplies the Windows implementations behind the core's internal factory: colour spaces, DCT
 * decode streams, and copy items for pages and rich text. The colour space factory is created on
 * first request and the same instance is returned after that, while every other method builds a
 * new object per call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.PDFGraphics.ColorSpace;

namespace DradeZa
{
    internal class WinCoreInternalFactory : Dependencies.CoreInternalFactory
    {
        /// <summary>
        /// Lazy's default thread-safe mode builds the factory once, even under concurrent first
        /// calls.
        /// </summary>
        private readonly Lazy<WinColorSpaceFactory> m_oWinColorSpaceFactory = new Lazy<WinColorSpaceFactory>(() => new WinColorSpaceFactory());

        public override Dependencies.IColorspaceFactory GetColorSpaceFactory() =>
            m_oWinColorSpaceFactory.Value;

        public override PDFTypes.Filters.AFilterDCT.ADCTDecodeStream CreateDCTDecodeStream(Stream pStream) =>
            new PDFTypes.Filters.DCTDecodeStream(pStream);

        public override Util.ICopyItem CreateCopyItem(Page page) =>
            new Util.CopyItem(page);

        /// <summary>
        /// A null group list selects the parameterless constructor instead of passing null on.
        /// </summary>
        public override Fonts.RichText.IRichTextCopyItem CreateRichTextCopyItem(List<List<Fonts.RichText.RTChar>> groups) =>
            groups == null
                ? new Util.RichTextCopyItem()
                : new Util.RichTextCopyItem(groups);

        public override Fonts.RichText.IRichTextCopyItemItem CreateRichTextCopyItemItem(string text) =>
            new Util.RichTextCopyItem.RichTextCopyItemItem(text);
    }
}
