using System.Collections;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// The ITask interface allows a task to be constructed and submitted to a Hydra
	/// Server for processing. The server will interpret the task using the 
	/// converters and settings specified. 
	/// 
	/// A <c>Task</c> object is constructed by three different calls:
	///  <ul>
	///    InputFiles,
	///    OutputFullPath,
	///    OutputType
	///  </ul>
	///  The InputFile, OutputFullPath, and OutputType calls specify the input and 
	/// output files of the task and the output type of this task.
	/// </summary>
	public interface ITask
	{
		/// <summary>
		/// Gets a new IBrxStamp object.
		/// </summary>
		/// <param name="pWidth">The width of the new stamp, in points (1/72 of an inch)</param>
		/// <param name="pHeight">The height of the new stamp, in points (1/72 of an inch)</param>
		/// <returns>A new IBrxStamp object for the specified size</returns>
		IBrxStamp GetNewBrxStamp(float pWidth, float pHeight);

		/// <summary>
		/// Connects to the server specified. This method used internally by the Hydra.
		/// </summary>
		/// <param name="hostname">The server to connect to</param>
		void ConnectToServer(string hostname);

		/// <summary>
		/// Gets the ITaskController for this Task.
		/// </summary>
		/// <param name="hostname">The server to connect to</param>
		/// <returns>
		/// The ITaskController for this Task. This method is deprecated.
		/// See <see cref="Controller"/> instead.
		/// </returns>
  		ITaskController GetController(string hostname);

		/// <summary>
		/// Gets the ITaskController for this Task.
		/// </summary>
		/// <value>
		/// The ITaskController for this Task.
		/// 
		/// </value>
		ITaskController Controller { get; }

		/// <summary>
		/// <para>The InputFileList for the Task. This
		/// is where filenames to process are entered.</para>
		/// </summary>
		/// 
		/// <value>
		/// The InputFileList.
		/// 
		/// </value>
		InputFileList InputFiles
		{
			get;
			set;
		}

		/// <summary>
		/// <para>The output filename for the task. This filename should include
		/// the folder paths, specifications, but should not include an
		/// extension.</para>
		/// </summary>
		string OutputFullPath
		{
			get;
			set;
		}

		/// <summary>
		/// <para>The StampsList for  the Task. Stamps in this list
		/// are overlain on <b>all</b> pages.</para>
		/// </summary>
		StampList StampsOnAllPages
		{
			get;
			set;
		}
		
		/// <summary>
		/// The output file type for each file in the Task, for example:
		/// 
		///   pdf     PDF output
		///   tif     TIFF output
		///   jpg     jpeg output
		/// </summary>
		string OutputType
		{
			get;
			set;
		}

		/// <summary>
		/// Runs the task and returns its RunResultEnum.
		/// </summary>
		RunResultEnum Run();

		/// <summary>
		/// Gets a string representation of the specified RunResultEnum
		/// </summary>
		string RunResultToString(RunResultEnum value);
		
		/// <summary>
		/// <para>Creates an IInputFile object in the InputFileList:
		/// a structure to identify each file to be processed. </para>
		/// </summary>
		/// <param name="filename">The name of the file to process.</param>
		/// <returns>The new IInputFile object.</returns>
		IInputFile AddInputFile(string filename);

		/// <summary>
		/// Gets or sets the resolution (DPI) of the output to produce.
		/// </summary>
		int DPI
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the color depth of the output to produce.
		/// </summary>
		BbColorDepth ColorDepth
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the BlendModeEnum for the Task.
		/// </summary>
		BlendModeEnum BlendMode
		{
			get;
			set;
		}

		StringList Layouts
		{
			get;
			set;
		}

		Hashtable PropertySets
		{
			get;
			set;
		}

		Hashtable MethodSets
		{
			get;
			set;
		}
		
		string JobOption
		{
			get;
			set;
		}

		bool SolidWorksViewOnlyMode
		{
			get;
			set;
		}

		Sign ClientSign { get; }
	}
}
