/*
 * Click codes for a language-bar item, with left set to 0x02 and right to 0x01.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("8FB5F0CE-DFDD-4F0A-85B9-8988D8DD8FF2")]
    public enum TfLBIClick
    {
        /// <summary/>
        TF_LBI_CLK_LEFT = 0x02,
        /// <summary/>
        TF_LBI_CLK_RIGHT = 0x01,
    }
}
