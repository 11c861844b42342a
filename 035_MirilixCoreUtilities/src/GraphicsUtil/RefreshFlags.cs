using System;

namespace Mirilix.Core.Utilities.GraphicsUtil
{
    /// <summary>
    /// Refresh options that can be passed to the viewer in order
    /// to specify how the refresh should be performed.
    /// </summary>
    [Flags]
    public enum RefreshFlags
    {
        /// <summary>
        /// No specified refresh flags.
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Indicates that annotations on a drawing should be refreshed.
        /// </summary>
        Annotations = 0x00000001,

        /// <summary>
        /// Refresh the page content as well as the annotations.
        /// </summary>
        PageContent = 0x00000002 | Annotations,
    }
}
