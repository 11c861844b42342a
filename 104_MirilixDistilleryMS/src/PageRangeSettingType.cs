/*
 * Three page-range modes, valued 0 to 2 in declared order.
 */
namespace Mirilix.DistilleryMS
{
    public enum PageRangeSettingType { Page, All, Ranges };
}
