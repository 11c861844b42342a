/*
 * Four JPEG quality steps, valued 0 for Low up to 3 for Maximum.
 */
namespace Mirilix.DistilleryMS
{
    public enum JPEGQuality
    {
        Low,
        Medium,
        High,
        Maximum
    }
}
