/*
 * Three page view modes; FitPage is set explicitly to 0, so it is the enum's default value.
 */
using System.Windows;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Events;
using Mirilix.Core.Logger;

namespace Mirilix.Preview
{
    public enum PageViewModeEnum
    {
        FitPage = 0,
        ScalePage,
        ScrollPage,
    }
}
