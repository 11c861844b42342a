/*
 * Immutable event argument types that carry a dialog's outcome to subscribers: the closing view
 * model with its result, chosen file or folder paths, a requested close result, a saved file path,
 * or an old and new value pair. Each class takes all of its data in the constructor and exposes
 * get-only properties, so handlers cannot reassign what other handlers see.
 */
using System;

namespace Mirilix.Plugins.UI
{
    public class ClosedEventArgs : EventArgs
    {
        public IViewModel Source { get; }

        public Mirilix.Core.Utilities.GUI.BBDialogResult Result { get; }

        public ClosedEventArgs(IViewModel source, Core.Utilities.GUI.BBDialogResult result)
        {
            Source = source;
            Result = result;
        }
    }

    public class OpenFileClosedEventArgs : EventArgs
    {
        public Core.Utilities.GUI.BBDialogResult Result { get; }
        /// <summary>
        /// Paths holds the array passed in, with no check, so a null or empty array reaches
        /// handlers as given.
        /// </summary>
        public string[] Paths { get; }

        public OpenFileClosedEventArgs(Core.Utilities.GUI.BBDialogResult pResult, 
            string[] pPaths)
        {
            Result = pResult;
            Paths = pPaths;
        }
    }

    public class OpenFolderClosedEventArgs : EventArgs
    {
        public Core.Utilities.GUI.BBDialogResult Result { get; }
        public string[] Paths { get; }

        public OpenFolderClosedEventArgs(Core.Utilities.GUI.BBDialogResult pResult, 
            string[] pPaths)
        {
            Result = pResult;
            Paths = pPaths;
        }
    }

    public class RequestedCloseEventArgs : EventArgs
    {
        public RequestedCloseEventArgs(Core.Utilities.GUI.BBDialogResult result)
        {
            Result = result;
        }

        public Core.Utilities.GUI.BBDialogResult Result { get; }
    }

    public class SaveFileClosedEventArgs : EventArgs
    {
        public Core.Utilities.GUI.BBDialogResult Result { get; }
        public string Path { get; }

        public SaveFileClosedEventArgs(Core.Utilities.GUI.BBDialogResult pResult, 
            string pPath)
        {
            Result = pResult;
            Path = pPath;
        }
    }

    public class ValueChangedEventArgs<T> : EventArgs
    {
        public T NewValue { get; }
        public T OldValue { get; }

        /// <summary>
        /// Parameters come old first and then new, the opposite order to the property declarations
        /// above, so call sites must pass the old value first.
        /// </summary>
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
