/*
 * Gives the rest of the code one shared instance each of Const, Regional and Translated through
 * static properties. Each Lazy wrapper builds its instance on first read and reuses it afterwards.
 */
using System;

namespace Mirilix.Core.Localization
{
    public static class CoreLoc
    {
        private static readonly Lazy<Const> _const = new Lazy<Const>();
        private static readonly Lazy<Regional> _regional = new Lazy<Regional>();
        private static readonly Lazy<Translated> _translated = new Lazy<Translated>();

        public static Const Const => _const.Value;
        public static Regional Regional => _regional.Value;
        public static Translated Translated => _translated.Value;

        /// <summary>
        /// Names of translation tokens, where a constant is needed (attribute arguments).
        /// </summary>
        public static class TokenNames
        {
            /// <summary>
            /// nameof turns the member name into a compile-time constant, so attribute arguments
            /// can use it, and renaming Translated.StrLabel updates it.
            /// </summary>
            public const string StrLabel = nameof(Localization.Translated.StrLabel);
            public const string StrTooltipLavel = nameof(StrTooltipLavel);
        }
    }
}
