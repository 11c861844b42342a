/*
 * Gives global access to one Const and one Translated, each built on first read through Lazy<T>
 * and reused afterwards.
 */
using System;

namespace Mirilix.Plugin.Localization
{
    public static class CoreLoc
    {
        private static readonly Lazy<Const> _const = new Lazy<Const>();
        private static readonly Lazy<Translated> _translated = new Lazy<Translated>();

        public static Const Const => _const.Value;
        public static Translated Translated => _translated.Value;
    }
}
