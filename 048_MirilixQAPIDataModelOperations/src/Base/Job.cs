using System.Collections.Generic;

namespace Mirilix.Q.API.DataModel.Operations.Base
{
	/// <summary>
	/// The job class for the SDK. A job groups the tasks that are sent to the server.
	/// </summary>
	public class Job
	{
		#region Private Members

		/// <summary>
		/// Local only; it is set once by the constructor or a subclass through the protected
		/// setter.
		/// </summary>
		private int _id;
		/// <summary>
		/// Filled through AddTask; a subclass can replace the list through the protected setter.
		/// </summary>
		private List<QTask> _tasks;

		private string _inputFilePath;
		private string _outputFilePath;

		#endregion
		
		#region Public Methods
		/// <summary>
		/// The Job Id of the job. This is only used as a way to differentiate jobs in a batch
		/// The value does not get sent to the Server and is used locally by <see cref="QClient(IJobProcessor, ILogger, string, string, string)" />
		/// </summary>
		public int Id
		{
			get
			{
				return _id;
			}
			protected set
			{
				_id = value;
			}
		}

		/// <summary>
		/// A Collection of QTasks, which are the simple unit of work that represents a single 
		/// operation on the activity service.
		/// A Job is made up of Tasks.
		/// </summary>
		public List<QTask> Tasks
		{
			get
			{
				return _tasks;
			}
			protected set
			{
				_tasks = value;
			}
		}

		/// <summary>
		/// The Input file path - the "raw" full path to the file used. 
		/// QLib auto-fills this value if the operation has this property, so 
		/// this value should not need to be set.
		/// </summary>
		public string InputFilePath
		{
			get
			{
				return _inputFilePath;
			}
			set
			{
				_inputFilePath = value;
			}
		}


		/// <summary>
		/// The output file path - the "raw" full path to the output file. 
		/// QLib auto-fills this value if the operation has this property, so 
		/// this value should not need to be set.
		/// </summary>
		public string OutputFilePath
		{
			get
			{
				return _outputFilePath;
			}
			set
			{
				_outputFilePath = value;
			}
		}

		#endregion
		
		/// <summary>
		/// Constructor that simply sets the Id (an id of 0 is possible).
		/// </summary>
		/// <param name="id"></param>
		public Job(int id)
		{
			Id = id;
			// Starts empty, so a new job never has a null task list.
			Tasks = new List<QTask>();
		}

		/// <summary>
		/// Adds a task to a job to perform work on a document
		/// </summary>
		/// <param name="task">a QBlib task, e.g. ExtractTextTask</param>
		public void AddTask(QTask task)
		{
			// A subclass may have set Tasks to null, so the list is rebuilt before adding.
			if (Tasks == null)
			{
				Tasks = new List<QTask>();
			}

			// Tasks run in the order they are added, and nothing stops the same task being added
			// twice.
			Tasks.Add(task);
		}
	}
}
