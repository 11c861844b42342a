using System.Diagnostics.CodeAnalysis;

using DradeZa;
using DradeZa.Attachments;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.RichText;
using DradeZa.Util;
using Mirilix.Stamp.resx;
using Mirilix.Utilities;
using Mirilix.Redline.Security;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.View.Input.Filter;
using ColorManagement=DradeZa.ColorManagement;

using PSLayout = DradeZa.Annotations.PSLayout;
using PSMeasure = DradeZa.Annotations.PSMeasure;
using PSTypewriter = DradeZa.Annotations.PSTypewriter;
using PSGeom = DradeZa.Annotations.PSGeom;
using CryptoInfo = Mirilix.Redline.Support.Security.CryptoInfo;

namespace Mirilix.Redline.DockTabs.Markup
{
    /// <summary>
    /// Zero is None, so a newly created holder reads as not yet started. Loading and Canceled are
    /// separate states, so a cancelled load never reads as Loaded. A consumer must treat Canceled
    /// as a final state alongside Loaded.
    /// </summary>
    internal enum MarkupLoadStateEnu
    {
        None,
        Loading,
        Loaded,
        Canceled
    }
}
