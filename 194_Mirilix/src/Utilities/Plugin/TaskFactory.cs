/*
 * Holds a shared, case-insensitive registry of named drawing processors, one per type argument T,
 * with every access locked on the dictionary.
 */
using System.Collections.Generic;

namespace Mirilix.Utilities.Plugin {
	public class TaskFactory<T> {
		static Dictionary<string, IDrawingProcessor<T>> tasks;
		#region Constructors
		static TaskFactory() {
			tasks = new Dictionary<string, IDrawingProcessor<T>>(System.StringComparer.CurrentCultureIgnoreCase);
		}
		#endregion
		#region Methods
		public static void Clear() {
			lock (tasks) tasks.Clear();
		}
		public static void AddTask(string task, IDrawingProcessor<T> processor) {
			lock (tasks) {
				// Removing first lets a repeated name replace its processor instead of throwing on
				// a duplicate key.
				tasks.Remove(task);
				tasks.Add(task, processor);
			}
		}
		public static void RemoveTask(string task) {
			lock (tasks) tasks.Remove(task);
		}
		public static IDrawingProcessor<T> GetTask(string task) {
			IDrawingProcessor<T> retval = null;
			// Unknown names leave retval null, so callers get null.
			lock (tasks) tasks.TryGetValue(task, out retval);
			return retval;
		}
		#endregion
	}
}
