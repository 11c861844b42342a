using System.Security.Cryptography;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// <c>TaskManager</c> is a static class, with methods that can be used to
	/// create new Tasks for the conversion engine.
	/// </summary>
	public class TaskManager
	{
		/// <summary>
		/// <para>Tasks are created by calling the CreateNewTask() function with no parameters:</para>
		/// <code>
		/// ITask task = TaskManager.CreateNewTask();
		/// </code>
		/// <para>The function will return a new, empty task that can have its
		/// parameters set and then be processed by calling its <c>Run</c>
		/// function.</para>
		/// </summary>
		public static ITask CreateNewTask()
		{
			ITask task;
			
			task = new Task();
			
			return task;
		}
		
		/// <summary>
		/// The TaskManager constructor is private to prevent it being run.
		/// </summary>
		private TaskManager()
		{
		}
	}
}
