/*
 * COM-visible integer load states: Loading, then Loaded or Failed.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Tabs.Studio
{
    [ComVisible(true)]
    public enum LoadStateEnum : int
    {
        Loading = 0,
        Loaded = 1,
        Failed = 2
    }
}
