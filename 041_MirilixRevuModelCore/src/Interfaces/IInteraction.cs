/*
 * Declares an asynchronous interaction that yields a reference-type result when awaited.
 */
using System.Threading.Tasks;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    public interface IInteraction<T> where T : class
    {
        Task<T> BeginInteraction();
    }
}
