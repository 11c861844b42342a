/*
 * Holds two enums: where studio data is stored, each labelled with a plain Description, and the
 * client's modes from logged off through offline.
 */
using System.ComponentModel;

namespace Mirilix.Windows.Tabs.Studio
{
    public enum StorageLocationType
    {
        [Description("Studio Server Database")]
        StudioServerDB,

        [Description("Amazon S3 Cloud")]
        AmazonS3Cloud
    }

    public enum StudioClientMode
    {
        LoggedOffMode,
        LoggingInMode,
        OnlineMode,
        OfflineMode,
        GODMODE
    }
}
