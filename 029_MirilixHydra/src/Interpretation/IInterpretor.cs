using System;
using System.Collections.Generic;

using Mirilix.Configuration;
using Mirilix.Converters;

namespace Mirilix.Hydra.Interpretation
{
	/// <summary>
	/// Delegate type for conversion events.
	/// </summary>
	/// <param name="job">The conversion job this event corresponds to.</param>
	public delegate void InterpretationJobEventHandler(IJob job);

	/// <summary>
	/// Delegate type for conversion thread save events.
	/// </summary>
	/// <param name="job">The job we emit save events for.</param>
	/// <param name="files">Auxilliary files to emit.</param>
	public delegate void InterpretationSaveJobEventHandler(IJob job, params string[] files);

	/// <summary>
	/// Provides an interface for converting data from one document format to another.
	/// </summary>
	public interface IInterpreter : IConfigurable
	{
        /// <summary>
        /// The unique name that this interpreter is known by.
        /// </summary>
        string Name { get; }

		/// <summary>
		/// Adds the specified conversion job to the backlog.  Returns true if the job was accepted.
		/// Files in the conversion job are attempted to be converted to a set of provided middle
		/// types surfaced in the deliverables arraylist.  Successes are given to the caller via
		/// notification of success events.
		/// </summary>
		/// <param name="job">The job to interpret.</param>
		/// <returns>True if the conversion job is part of a set that can be handled, false otherwise</returns>
		bool Interpret(IJob job, List<string> pConverters, List<string> pMiddleTypes);

		/// <summary>
		/// Finishes everything off.
		/// </summary>
		void Dispose();
	}
}
