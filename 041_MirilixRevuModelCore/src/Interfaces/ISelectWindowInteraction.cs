/*
 * Starts a window-selection interaction that completes asynchronously with its event args.
 */
using System.Threading.Tasks;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	public interface ISelectWindowInteraction
	{
		Task<SelectWindowEventArgs> BeginInteraction();
	}
}
