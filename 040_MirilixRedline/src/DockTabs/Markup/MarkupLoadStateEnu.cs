/*
 * Names the states of loading markup, keeping a finished load (Loaded) apart from a stopped one
 * (Canceled); None is 0, so it is the default.
 */
using System.Diagnostics.CodeAnalysis;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.RichText;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Redline.Support.Annotations;

namespace Mirilix.Redline.DockTabs.Markup
{
    internal enum MarkupLoadStateEnu
    {
        None,
        Loading,
        Loaded,
        Canceled
    }
}
