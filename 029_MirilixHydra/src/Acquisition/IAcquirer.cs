/*
 * Defines a configurable acquirer contract that starts acquiring, raises NotifyOfJob with an IJob,
 * and disposes.
 */
using Mirilix.Configuration;
using Mirilix.Converters;

namespace Mirilix.Hydra.Acquisition
{
	public delegate void AcquisitionJobEventHandler(IJob job);
	
	public interface IAcquirer : IConfigurable
	{
		void Dispose();
		void StartAcquiring();
		event AcquisitionJobEventHandler NotifyOfJob;
	}
}
