using Mirilix.Fonts;
using DradeZa.Fonts.Cache.FontItem;

namespace Mirilix.Revu.Model.PDF.Core.ProjectModels.Fonts
{
    /// <summary>
    /// Base for font models: Name always reflects the current FontItem's ToString, and IsRequired
    /// tells the page model whether the font must stay available for annotation content to be
    /// regenerated.
    /// </summary>
    public abstract class BaseFontModel : IFontModel
    {
        public string Name => FontItem.ToString();

        public abstract IFontItem FontItem { get; }

        /// <summary>
        /// True if the font is required in order for the PDF page model to regenerate content for annotations. Virtual fonts are never required.
        /// </summary>
        public abstract bool IsRequired { get; }
        
        /// <summary>
        /// Model of standard 14 font.
        /// </summary>
        public class Standard14 : BaseFontModel
        {
            private readonly Standard14FontItem standard14FontItem;

            public override IFontItem FontItem => standard14FontItem;

            /// <summary>
            /// For Standard14, the font is required if any of the input annotations are of type Free Text.
            /// </summary>
            public override bool IsRequired => standard14FontItem.Required;
        }

        /// <summary>
        /// Model of virtual font.
        /// </summary>
        public class Virtual : BaseFontModel
        {
            private readonly VirtualFontItem virtualFontItem;

            /// <summary>
            /// Even though this item is exposed as FontItem, IsRequired stays false for every
            /// virtual font.
            /// </summary>
            public override IFontItem FontItem => virtualFontItem;

            /// <summary>
            /// For virtual fonts, the font is never required, even if it is present in the input annotations.
            /// </summary>
            public override bool IsRequired => false;
        }
    }
}
