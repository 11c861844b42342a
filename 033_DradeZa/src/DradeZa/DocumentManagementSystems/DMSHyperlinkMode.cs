/*
 * Flag values, so Absolute and Relative can be combined into 3.
 */
using System;
namespace DradeZa.DocumentManagementSystems
{
    [Flags]
    public enum DMSHyperlinkMode
    {
        None = 0,
        Absolute = 1,
        Relative = 2,
    }
}
