namespace Mirilix.Hydra
{
	public interface IFactory
	{
		Mirilix.Configuration.IConfigurable Create();
		void Dispose();
	}
	/// <summary>
	/// A stage callback takes the job's param record, which StageManager hands it from its queues.
	/// </summary>
	internal delegate void StageCallback(param obj); // the stages (Sequencer.FirstStep, ...) take the job's param, as StageManager passes it
	internal delegate void StageCallback2(param obj, Mirilix.Converters.IConverterFactory icf);
}
