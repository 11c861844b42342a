/*
 * Internal repeat counts: minimum, maximum and initial number of instances.
 */
namespace Mirilix.Core.XFA.Interfaces
{
	interface IRepeatable
	{
		int MinInstances { get; }
		int MaxInstances { get; }
		int InitialInstances { get; }		
	}
}
