/*
 * Keeps a static, lock-guarded registry of drawing processors keyed by case-insensitive task name,
 * separate for each T.
 */
using System;
using System.Collections.Generic;
using Mirilix.Windows.Utilities.Plugin;

namespace Mirilix.Core.Utilities
{
	public class TaskFactory<T>
	{
		static Dictionary<string, IDrawingProcessor<T>> s_oTasks = new Dictionary<string, IDrawingProcessor<T>>(StringComparer.CurrentCultureIgnoreCase);

		public static void Clear()
		{
			lock (s_oTasks) s_oTasks.Clear();
		}

		public static void AddTask(string task, IDrawingProcessor<T> processor)
		{
			lock (s_oTasks)
			{
				// Removing first makes AddTask replace an existing entry instead of throwing on a
				// duplicate key.
				s_oTasks.Remove(task);
				s_oTasks.Add(task, processor);
			}
		}

		public static void RemoveTask(string task)
		{
			lock (s_oTasks) s_oTasks.Remove(task);
		}

		public static IDrawingProcessor<T> GetTask(string task)
		{
			IDrawingProcessor<T> processor = null;

			// An unknown task name leaves processor null.
			lock (s_oTasks) s_oTasks.TryGetValue(task, out processor);

			return processor;
		}
	}
}
