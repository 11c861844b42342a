/*
 * Three report choices with implicit values: SummaryOnly 0, Package 1, CombineFiles 2.
 */
namespace Mirilix.Studio.Client
{
    public enum ReportTypeEnum
    {
        SummaryOnly,
        Package,
        CombineFiles
    }
}
