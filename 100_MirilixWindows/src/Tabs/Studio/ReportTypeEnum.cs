/*
 * Three report layouts: summary only, package, or combined files.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    public enum ReportTypeEnum
    {
        SummaryOnly,
        Package,
        CombineFiles
    }
}
