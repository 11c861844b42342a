/*
 * Empty base type returned by operation Execute methods and extended by concrete responses.
 */
namespace Mirilix.Studio.Data
{
    using System.Data.Entity.Spatial;

    public class StudioResponse
    {
    }
}
