namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// ITaskController - controls the conversion of a task on the server.
	/// </summary>
	public interface ITaskController
	{
		/// <summary>
		/// Gets the name of the current ITaskConverter.
		/// </summary>
		/// <value>
		/// The name of the current ITaskConverter.
		/// 
		/// </value>
		string CurrentConverterName
		{
			get;
		}

		/// <summary>
		/// Gets the current ITaskConverter
		/// </summary>
		/// <value>
		/// The current ITaskConverter.
		/// 
		/// </value>
		ITaskConverter CurrentConverter
		{
			get;
		}

		/// <summary>
		/// Connects ths ITaskController to the specified Task.
		/// </summary>
		/// <param name="task">The ITask to connect to.</param>
		/// <returns>
		/// True, if the controller could connect to the specified Task.
		/// False otherwise.
		/// </returns>
		bool Connect(ITask task);

		/// <summary>
		/// Moves the ITaskController to the next ITaskConverter in the chain.
		/// <seealso cref="CurrentConverter" />
		/// <seealso cref="Connect" />
		/// </summary>
		/// <example>
		/// Conversion code follows this pattern:
		/// <code>
		/// while(c.MoveNext());
		/// </code>
		/// </example>
		/// <returns>
		/// True, if there is another ITaskConverter. False, otherwise.
		/// </returns>
		bool MoveNext();

		/// <summary>
		/// Gets a new IBrxStamp object.
		/// </summary>
		/// <param name="pWidth">Width of the IBrxStamp.</param>
		/// <param name="pHeight">Height of the IBrxStamp.</param>
		/// <returns>The new IBrxStamp object.</returns>
		IBrxStamp GetNewBrxStamp(float pWidth, float pHeight);

		/// <summary>
		/// Gets the current IPluginAdaptor for this task.
		/// </summary>
		/// <returns>The current IPluginAdaptor for this task.</returns>
		object GetCurrentConverterAPluginAdaptor();

		/// <summary>
		/// Gets the value of the specified setting of the current ITaskConverter.
		/// </summary>
		/// <param name="name">The name of the setting to get.</param>
		/// <returns>The value of the settings, or null if the setting is undefined.</returns>
		string CurrentConverterGet(string name);

		/// <summary>
		/// Sets the value of the specified setting of the current ITaskConverter.
		/// </summary>
		/// <param name="name">The name of the setting to set.</param>
		/// <param name="value">The value to set to the specified setting.</param>
		void CurrentConverterSet(string name, string value);

		/// <summary>
		/// The method that the current ITaskConverter will execute to perform its internal conversion.
		/// </summary>
		/// <returns>True, if no error occurred. False otherwise.</returns>
		bool CurrentConverterConvert();
		
		string CurrentConverterType
		{
			set;
			get;
		}
	}
}
