/*
 * COM-visible integer load states, numbered from Start at zero to Failed at three.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Tabs.Studio {
    [ComVisible(true)]
    public enum StudioClientLoadStateEnum: int {
        Start = 0,
        Loading = 1,
        Success = 2,
        Failed = 3
    }
}
