using System;
using System.Collections.Generic;
using Mirilix.Windows.Utilities.Plugin;

namespace Mirilix.Core.Utilities.Plugin
{
    /// <summary>
    /// Per-type registry of drawing processors keyed by task name, with case-insensitive names
    /// under the current culture; shared across threads under a lock.
    /// </summary>
    public class TaskFactory<T>
    {
        static Dictionary<string, IDrawingProcessor<T>> s_oTasks;

        static TaskFactory()
        {
            s_oTasks = new Dictionary<string, IDrawingProcessor<T>>(StringComparer.CurrentCultureIgnoreCase);
        }

        public static void Clear()
        {
            lock (s_oTasks) s_oTasks.Clear();
        }

        public static void AddTask(string task, IDrawingProcessor<T> processor)
        {
            // Removing first lets a later registration replace an earlier one instead of throwing
            // on a duplicate key.
            lock (s_oTasks)
            {
                s_oTasks.Remove(task);//Just in case there is a task already registered, overwrite
                s_oTasks.Add(task, processor);
            }
        }

        public static void RemoveTask(string task)
        {
            lock (s_oTasks) s_oTasks.Remove(task);
        }

        /// <summary>
        /// Returns null for an unregistered task.
        /// </summary>
        public static IDrawingProcessor<T> GetTask(string task)
        {
            IDrawingProcessor<T> processor = null;
            lock (s_oTasks) s_oTasks.TryGetValue(task, out processor);
            return processor;
        }
    }
}
