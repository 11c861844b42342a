/*
 * Contract giving an interpreter the lists of converters and notifiers, a lookup for a converter
 * chain from one type to another that also returns the intermediate types, a call that converts a
 * job, and a call that saves a job to files.
 */
using System;
using Mirilix.Converters; // the job (181)
using Mirilix.Hydra.Conversion;

namespace Mirilix.Hydra.Interpretation
{
	public interface IInterpreterUtility
	{
		ConverterList Converters{ get;}
		NotifierList Notifiers{ get;}


		ConverterList getConvertChain(string inputType, string outputType, out string[] middleTypes);
		bool Convert(IJob job);

		void interpreterSaveJob(IJob job, params string[] filenames);
	}
}
