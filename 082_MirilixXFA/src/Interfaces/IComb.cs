/*
 * Read-only comb setting exposing its cell count as an IInteger rather than a plain int.
 */
namespace Mirilix.XFA.Interfaces
{
    public interface IComb
    {
        IInteger NumberOfCells { get; }
    }
}
