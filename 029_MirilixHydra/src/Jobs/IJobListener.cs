using Mirilix.Converters;
using Mirilix.Configuration;


namespace Mirilix.Hydra.Jobs
{
	/// <summary>
	/// The Job Listener interface is an alternative to providing a Job Listener, in the case that you
	/// are running in a different address space than the Mirilix.Hydra.Jobs.dll file, then use this
	/// and have the instantiator ask the job listener stuff to get constructed.
	/// </summary>
	public interface IJobListener : IConfigurable
	{
		/// <summary>
		/// This is the first offer of a new job to the listener. The legacy variant below is
		/// documented as being called only when this call fails, so listeners that implement both
		/// should return consistent answers for the same job.
		/// </summary>
		bool BeforeJobCreated( IJob j );
        /// <summary>
        /// Called by the Hydra if the BeforeJobCreated call fails, maintained to support legacy Hydra use.
        /// </summary>
        /// <param name="j">The job being offered.</param>
        /// <returns>Returns true if the listener will accept</returns>
        bool BeforeJobCreatedLegacy(IJob j);

		/// <summary>
		/// Called by Hydra to let all loaded listeners that a new job was created
		/// and it is going to be passed to all of the notification engines who
		/// are listening on the specified job tokens.
		/// </summary>
		/// <param name="j">The job being passed to conversion.</param>
		void JobCreated(IJob j);

		/// <summary>
		/// Called by Hydra at the end of the program to allow for cleanup.
		/// </summary>
		void Dispose();
	}
}
