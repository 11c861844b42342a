using System;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// ITaskConverter - a converter that performs one step of a task.
	/// </summary>
	public interface ITaskConverter
	{
		/// <summary>
		/// The name of the ITaskConverter.
		/// </summary>
		/// <value>
		/// The name of the ITaskConverter.
		/// 
		/// </value>
		string Name
		{
			get;
		}

		/// <summary>
		/// Gets the IPluginAdaptor of the ITaskConverter.
		/// </summary>
		/// <value>
		/// The IPluginAdaptor.
		/// 
		/// </value>
		IPluginAdaptor Adaptor
		{
			get;
		}

		/// <summary>
		/// Performs the conversion for the the ITaskConverter.
		/// </summary>
		/// <returns>
		/// True, if no error occurred. False otherwise.
		/// </returns>
		bool Convert();

		string Type
		{
			get;
		}
	}
}
