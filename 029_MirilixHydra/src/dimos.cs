namespace Mirilix.Hydra
{
	public interface IFactory
	{
		Mirilix.Configuration.IConfigurable Create();
		void Dispose();
	}
	/// <summary>
	/// The params argument lets callers pass stage arguments without building an array.
	/// </summary>
	internal delegate void StageCallback(params object[] objs);
	internal delegate void StageCallback2(object[] objs, Mirilix.Converters.IConverterFactory icf);
}
