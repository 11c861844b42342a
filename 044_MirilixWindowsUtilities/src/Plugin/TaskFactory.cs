/*
 * Keeps a static registry of named processors for each type argument, and each TaskFactory<T> has
 * its own dictionary. Every access locks that dictionary, and names compare case-insensitively in
 * the current culture.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Windows.Utilities.Plugin
{
    public class TaskFactory<T>
    {
        private static Dictionary<string, IDrawingProcessor<T>> s_oTasks = new Dictionary<string, IDrawingProcessor<T>>(StringComparer.CurrentCultureIgnoreCase);

        public static void Clear()
        {
            lock (s_oTasks) s_oTasks.Clear();
        }

        public static void AddTask(string task, IDrawingProcessor<T> processor)
        {
            lock (s_oTasks)
            {
                // Removing first lets a duplicate name replace the old processor instead of
                // throwing.
                s_oTasks.Remove(task);
                s_oTasks.Add(task, processor);
            }
        }

        public static void RemoveTask(String task)
        {
            lock (s_oTasks) s_oTasks.Remove(task);
        }

        public static IDrawingProcessor<T> GetTask(string task)
        {
            IDrawingProcessor<T> oProcessor = null;
            // Unknown names return null.
            lock (s_oTasks) s_oTasks.TryGetValue(task, out oProcessor);
            return oProcessor;
        }
    }
}
