namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// The IInputFile describes a file that is to be converted.
	/// </summary>
	public interface IInputFile
	{
		/// <summary>
		/// <para>The StampList for the InputFile object. Stamps in this list
		/// are overlain on the pages of this file.</para>
		/// </summary>
		StampList Stamps
		{
			get;
			set;
		}

		/// <summary>
		/// <para>The path of the input file. This filepath may be any local filename or
		/// any UNC path.</para>
		/// </summary>
		string Path
		{
			get;
			set;
		}
	}
}
